/*
 * Behaves exactly like StackPanel; it adds only an empty constructor.
 */
using System.Windows.Controls;

namespace GalmeVo.WPF.CommonControls.Controls.Panels
{
    public class StarHyperPanel : StackPanel
    {
        public StarHyperPanel()
        {
        }
    }
}
