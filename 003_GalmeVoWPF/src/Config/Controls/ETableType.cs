/*
 * Names three table kinds: dynamic, input and static.
 */
namespace GalmeVo.WPF.Config.Controls
{

    internal enum ETableType
    {
        Dynamic,
        Input,
        Static
    }
}
