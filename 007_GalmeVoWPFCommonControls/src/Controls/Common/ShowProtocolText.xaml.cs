/*
 * Displays a block of text under the localized "Protocol" title, and its copy button puts that
 * text on the clipboard. The text is supplied through the constructor.
 */
using System.Windows;
using GalmeVo.WPF.Localization;

namespace GalmeVo.WPF.CommonControls.Controls.Common
{
    /// <summary>
    /// Interaction logic for ShowProtocolText.xaml
    /// </summary>
    public partial class ShowProtocolText
    {
        public ShowProtocolText()
        {
            this.InitializeComponent();
            this.TbTitle.Text = "Protocol".GetLocalized();
        }

        public ShowProtocolText(string textIn) : this()
        {
            this.TbText.Text = textIn;
        }

        private void BnCopyToClipboard_OnClick(object sender, RoutedEventArgs e)
        {
            Clipboard.SetText(this.TbText.Text);
        }
    }
}
