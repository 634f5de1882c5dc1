/*
 * Collects a web URL and checks it before the dialog can be accepted. CanExecute runs Validate4OK,
 * which accepts only an absolute http or https URI whose host resolves through DNS, and puts the
 * reason for any rejection in tbMessage. SetData fills the text box from an existing browser
 * object, and BrowserUrl is copied from the text box when it loses focus.
 */
using System;
using CalvoVia.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Net;
using System.Windows.Input;
using GalmeVo.WPF.Localization;

namespace GalmeVo.WPF.Views.DashboardDesigner.Dialogs
{
    /// <summary>
    /// Interaction logic for AddBrowserDialog.xaml.
    /// </summary>
    public partial class AddBrowserDialog : UserControl
    {
        private string browserUrl;

        public AddBrowserDialog()
        {
            InitializeComponent();
            this.tbUrl.CaretIndex = tbUrl.Text.Length;
            CanExecute = () => Validate4OK();
        }

        public string BrowserUrl
        {
            get { return browserUrl; } set { browserUrl = value; }
        }

        public Func<bool> CanExecute;

        /// <summary>
        /// Because binder work only at the end of the dialog, somethimes URL is not set !!
        /// </summary>
        private bool Validate4OK()
        {
            // Default message.
            tbMessage.Text = ResourceExtensions.GetLocalized("URLNote");
            // The check reads tbUrl.Text directly, not BrowserUrl. A host name typed without a
            // scheme parses as a relative URI and is rejected with the absolute-URI message.
            if (Uri.TryCreate(tbUrl.Text, UriKind.RelativeOrAbsolute, out Uri myUri))
            {
                if (!myUri.IsAbsoluteUri)
                {
                    tbMessage.Text = ResourceExtensions.GetLocalized("PleaseUseAbsoluteUri");
                    tbUrl.Focus();
                    return false;
                }
                // Any scheme other than http or https is rejected; for example, an ftp address
                // shows BadScheme with "ftp".
                if (myUri.Scheme != Uri.UriSchemeHttps && myUri.Scheme != Uri.UriSchemeHttp)
                {
                    tbMessage.Text = string.Format(ResourceExtensions.GetLocalized("BadScheme"), myUri.Scheme);
                    tbUrl.Focus();
                    return false;
                }
                Mouse.OverrideCursor = Cursors.Wait;
                try
                {
                    // The DNS lookup blocks while the wait cursor is shown. A failed lookup shows
                    // the exception message, and the finally block always restores the cursor.
                    _ = Dns.GetHostAddresses(myUri.Host);
                }
                catch (Exception ex)
                {
                    tbMessage.Text = ex.Message;
                    return false;
                }
                finally
                {
                    Mouse.OverrideCursor = null;
                }
            }
            else
            {
                tbMessage.Text = ResourceExtensions.GetLocalized("IsNotAValidUrl");
                tbUrl.Focus();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Coerce URL: If user has not click on the Ok button, the URL text property is empty.
        /// </summary>
        private void TbUrl_LostFocus(object sender, RoutedEventArgs e)
        {
            BrowserUrl = tbUrl.Text;
        }

        internal void SetData(WebBrowserBaseObj webBrowserBaseObj)
        {
            // A null object leaves the text unchanged, but the box is still focused and its text
            // selected.
            if(webBrowserBaseObj != null)
                this.tbUrl.Text = webBrowserBaseObj.URL;
            this.tbUrl.Focus();
            this.tbUrl.SelectAll();
        }
    }
}
