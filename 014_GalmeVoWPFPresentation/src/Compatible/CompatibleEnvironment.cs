/*
 * Supplies a static MachineName whose getter returns an empty string on both its normal and its
 * catch path.
 */
namespace GalmeVo.WPF.Presentation.Compatible
{
    public static class CompatibleEnvironment
    {
        public static string MachineName
        {
            get
            {
                try
                {
                    return "";
                }
                catch
                {
                    return "";
                }
            }
        }
    }
}
