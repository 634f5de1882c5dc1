/*
 * Hosts the preview panel. It does nothing beyond building the controls declared in its XAML.
 */
using Syncfusion.Windows.Shared;


namespace GalmeVo.WPF.CommonControls.UltimateDesigner
{
    /// <summary>
    /// Interaction logic for PreviewPanelView.xaml
    /// </summary>
    public partial class PreviewPanelView : System.Windows.Controls.UserControl
    {
        public PreviewPanelView()
        {
            InitializeComponent();
        }
    }
}
