/*
 * Result codes for a project load: undefined, success, a failure per stage, missing project, or ad
 * hoc only.
 */
namespace GalmeVo.WPF.Presentation.Helpers
{
    public enum EloadProjectResult
    {
        Undefined,
        OK,
        ProjectFailed,
        MetaInfosFailed,
        UserInfosFailed,
        ThemesFailed,
        ProjectMissing,
        NoProjectJustAdHoc
    }
}
