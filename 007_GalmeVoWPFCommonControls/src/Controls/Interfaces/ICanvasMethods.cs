/*
 * Declares an empty class with no members.
 */
namespace GalmeVo.WPF.CommonControls.Controls.Interfaces
{
    public class ICanvasMethods
    {
    }
}
