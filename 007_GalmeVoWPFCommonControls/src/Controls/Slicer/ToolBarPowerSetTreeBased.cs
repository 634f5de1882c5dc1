using System.Windows;
using System.Windows.Controls;

namespace GalmeVo.WPF.CommonControls.Controls.Slicer
{
    /// <summary>
    /// The toolbar of the tree based slicer; IsDarkMode tells which variant of the theme its
    /// buttons take their colours from.
    /// </summary>
    public class ToolBarPowerSetTreeBased : ToolBar
    {
        public static readonly DependencyProperty IsDarkModeProperty = DependencyProperty.Register(
            nameof(IsDarkMode), typeof(bool), typeof(ToolBarPowerSetTreeBased), new PropertyMetadata(false));

        public bool IsDarkMode
        {
            get { return (bool)GetValue(IsDarkModeProperty); }
            set { SetValue(IsDarkModeProperty, value); }
        }
    }
}
