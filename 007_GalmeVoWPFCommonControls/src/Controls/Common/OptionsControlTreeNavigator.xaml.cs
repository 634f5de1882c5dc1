/*
 * Exposes the named parts of its XAML layout through read-only properties so other code can reach
 * them: a Syncfusion tree navigator, a popup, a details grid, a content host and a template text
 * block.
 */
using System.Windows.Controls;
using Syncfusion.Windows.Controls.Navigation;

namespace GalmeVo.WPF.CommonControls.Controls.Common
{
    public partial class OptionsControlTreeNavigator : UserControl
    {
        #region Constructors

        public OptionsControlTreeNavigator()
        {
            InitializeComponent();
        }        

        #endregion

        #region Properties

        public SfTreeNavigator TreeNavigator 
        {
            get { return CtlTreeNavigator; }
        }

        public System.Windows.Controls.Primitives.Popup Popup
        {
            get { return ctlPopup; }
        }

        public Grid GridOptionsDetails
        {
            get { return gridOptionsDetails; }
        }

        public ContentControl CtlContentControl
        {
            get { return ctlOptionsDetails; }
        }

        public TextBlock TextBlockTemplate
        {
            get { return tbTemplate; }
        }
        
        #endregion
    }
}
