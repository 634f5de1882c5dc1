/*
 * Shows a result message under a localized title, offers copying it to the clipboard and, when
 * action parameter text is present, offers a button that opens that text in a dialog through the
 * supplied dialog service. The parameter button starts collapsed and becomes visible whenever
 * non-empty parameter text is set through the full constructor or through ActionParameterText.
 */
using System.Windows;
using GalmeVo.WPF.Localization;
using BelveRio.Infrastructure;

namespace GalmeVo.WPF.CommonControls.Controls.Common
{
    /// <summary>
    /// Interaction logic for ShowActionResult.xaml
    /// </summary>
    public partial class ShowActionResult
    {
        public ShowActionResult()
        {
            InitializeComponent();
            this.bnShowParameterInfo.Visibility = Visibility.Collapsed;
            this.TbTitle.Text = "ResultImport".GetLocalized();
        }

        /// <summary>
        /// The default constructor runs first, so the parameter button starts collapsed.
        /// _dialogService is assigned only here, and ShowActionParameterText calls through it.
        /// </summary>
        public ShowActionResult(IDialogService _dialogServiceIn, string messageTextIn, string actionParameterTextIn) : this()
        {
            this._dialogService = _dialogServiceIn;
            this.MessageText = messageTextIn;
            this.actionParameterText = actionParameterTextIn;
            this.bnShowParameterInfo.Visibility = !string.IsNullOrEmpty(this.actionParameterText) ? Visibility.Visible : Visibility.Collapsed;
        }

        private void BnShowParameterInfo_OnClick(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(this.actionParameterText))
            {
                this.ShowActionParameterText();
            }
        }


        /// <summary>
        /// Builds a resizable, maximizable information dialog, 500 wide by 600 high, that wraps a
        /// ShowProtocolText holding the parameter text. The task from ShowDialogWithResultAsync is
        /// not awaited, so the click returns without waiting for the dialog to close.
        /// </summary>
        private void ShowActionParameterText()
        {
            ShowProtocolText controlToShow = new ShowProtocolText(this.ActionParameterText);
            DialogPar dialogPar = new DialogPar
            {
                Content = controlToShow,
                Height = 600,
                Width = 500,
                CanResize = true,
                CanMaximize = true,
                DialogType = DialogType.Information
            };
            this._dialogService.ShowDialogWithResultAsync(dialogPar);
        }

        private void BnCopyToClipboard_OnClick(object sender, RoutedEventArgs e)
        {
            Clipboard.SetText(this.MessageText);
        }

        /// <summary>
        /// The message has no separate field and lives only in the text block, so the copy button
        /// copies exactly what is displayed.
        /// </summary>
        public string MessageText
        {
            get
            {
                return this.tbResultMessage.Text;
            }

            set
            {
                this.tbResultMessage.Text = value;
            }
        }

        public string ActionParameterText
        {
            get
            {
                return this.actionParameterText;
            }

            set
            {
                this.actionParameterText = value;
                this.bnShowParameterInfo.Visibility = !string.IsNullOrEmpty(value) ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        private IDialogService _dialogService;
        private string actionParameterText;
    }
}
