using System.Windows.Controls;

namespace GalmeVo.WPF.Views.DashboardDesigner.Tabs
{
    /// <summary>
    /// Interaction logic for ExtendedPagesTab.xaml
    /// </summary>
    public partial class ExtendedPagesTab : UserControl
    {
        /// <summary>
        /// This tab has no logic beyond loading its markup.
        /// </summary>
        public ExtendedPagesTab()
        {
            InitializeComponent();
        }
    }
}
