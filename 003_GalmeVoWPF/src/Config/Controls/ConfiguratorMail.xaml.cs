/*
 * WPF code-behind for the mail settings page, working alongside a view model taken from
 * DataContext. The SMTP password is copied by hand between the PasswordBox and the view model: in
 * Init after loading, and in UpdateData before saving. Drag, drop, copy, cut, paste and
 * right-click on that box are all swallowed. SetStarHelper supplies the user's e-mail address,
 * which connLnk_Click uses as the recipient of a test mail built from the values currently on
 * screen. Two buttons check the SMTP host, one by ICMP ping and one by TCP connect to the port.
 * Each shows a localized result, puts the detail in a tooltip and colours the text green or coral.
 */
using CalvoVia.MetaInfos;
using PrinoVia.Helpers;
using BelveRio.CommonControls;
using BelveRio.Config.ViewModels;
using BelveRio.Infrastructure;
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using GalmeVo.WPF.Localization;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;


namespace GalmeVo.WPF.Config.Controls
{
    /// <summary>
    /// Logique d'interaction pour ConfiguratorMail.xaml
    /// </summary>
    public partial class ConfiguratorMail : UserControl, IConfiguratorMail, IInitializableSettingsView
    {
        #region "Declarations"
        /// <summary>
        /// Set only by SetStarHelper. connLnk_Click reads it, so SetStarHelper must have been
        /// called before the test-mail link is used.
        /// </summary>
        StarHelper rtStarHelper;
        bool rtDisposed = false;
        
        readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);
        #endregion
        #region "Constructor"

        public ConfiguratorMail()
        {
            
            InitializeComponent();
        }
        #endregion
        #region "Eventhandler"
             
        /// <summary>
        /// Marking the preview event handled stops the drag from reaching the password box.
        /// </summary>
        private void PasswordBox_PreviewDragOver(object sender, DragEventArgs e)
        {
          // block this drag operation
          e.Handled = true;
        }
        
        private void PasswordBox_PreviewDrop(object sender, DragEventArgs e)
        {
          // block this drop
          e.Handled = true;
        }
        
        /// <summary>
        /// Only copy, cut and paste are refused. Other commands are left unhandled and keep routing
        /// normally.
        /// </summary>
        private void DisableCopyPaste(object sender, CanExecuteRoutedEventArgs e)
        {
          if (e.Command == ApplicationCommands.Copy ||
               e.Command == ApplicationCommands.Cut ||
               e.Command == ApplicationCommands.Paste)
          {
            e.CanExecute = false;
            e.Handled = true;
          }
        }
        #endregion        

        #region "Properties"

        public ConfiguratorMailViewModel ViewModel => (ConfiguratorMailViewModel)DataContext;

        #endregion

        #region "IConfiguratorMail"

        public void UpdateData(Action<StarGenSettings> afterUpdateAction)
        {
            // PasswordBox.Password is not a dependency property, so it is copied into the view
            // model here. This must happen before UpdateData, or the saved settings would hold the
            // old password.
            ViewModel.MailTextboxSmptPassword = MailTextBoxSmtpPassword.Password;
            ViewModel.UpdateData();
            afterUpdateAction(ViewModel.StarGenSettings);
        }

        public void UpdateDataTileControl()
        {
            //nothing to do, data is updated by datacontext
        }

        /// <summary>
        /// With a null or empty address, a localized "missing" text is shown and the send link is
        /// disabled. Otherwise the localized format string gets the address as its argument.
        /// </summary>
        public void SetStarHelper(StarHelper pmStarHelper)
        {
            rtStarHelper = pmStarHelper;
            string EmailAdress = rtStarHelper.WcfConnector.ExtendedUserInfos.UserInfos.EmailAdress;

            if (String.IsNullOrEmpty(EmailAdress))
            {
                tbSendTestMail.Text = "EmailMissing".GetLocalized();
                connLnk.IsEnabled = false;
            }
            else
                tbSendTestMail.Text = String.Format("SendtestMailTo".GetLocalized(), EmailAdress);
        }
        public void SetData(StarGenSettings starGenSettings)
        {
            ViewModel.SetStarGenSettings(starGenSettings);
        }

        public void Init()
        {
            ViewModel.FillConfigurator();
            // This runs after FillConfigurator so the box shows the loaded password. A null value
            // becomes an empty box.
            MailTextBoxSmtpPassword.Password = ViewModel.MailTextboxSmptPassword ?? string.Empty;
        }     
        #endregion

        #region "Methods"       
        /// <summary>
        /// res receives a localized summary and res2 the detail. The result is true only when the
        /// reply status is Success. A non-success status such as TimedOut goes into res2 as its
        /// enum name. Exceptions are mapped by type: E01 for PingException, E02 for SocketException
        /// and E03 for anything else.
        /// </summary>
        bool PingServer(string host, out string res, out string res2)
        {
          res = "";
          res2 = "";

          try
          {
            using (Ping pingSender = new Ping())
            {
              // Ping.Send is synchronous, so the calling UI thread waits until a reply or the
              // timeout.
              PingReply reply = pingSender.Send(host);

              if (reply != null)
              {
                if (reply.Status == IPStatus.Success)
                  res = "ServerPingOK".GetLocalized();
                else
                {
                  res = "ServerPingError".GetLocalized();
                  res2 = reply.Status.ToString();
                }
              }

              return (reply.Status == IPStatus.Success);
            }
          }
          catch (PingException pe)
          {
            res2 = "E01: " + pe.Message;
            res = "ServerPingError".GetLocalized();
            return (false);
          }
          catch (SocketException soe)
          {
            res2 = "E02: " + soe.Message;
            res = "ServerPingError".GetLocalized();
            return (false);
          }
          catch (Exception e)
          {
            res2 = "E03: " + e.Message;
            res = "ServerPingError".GetLocalized();
            return (false);
          }
        }

        /// <summary>
        /// A successful TCP connect means something accepts connections on that port. The using
        /// block closes the connection at once.
        /// </summary>
        bool PingServerWithPort(string host, int port, out string res, out string res2)
        {
          res2 = "";

          try
          {
            using (TcpClient tcpClient = new TcpClient())
            {
              tcpClient.Connect(host,port);
              res = "ServerPingOK".GetLocalized();
              return true;
            }
          }
          catch (PingException pe)
          {
            res = "ServerPingError".GetLocalized();
            res2 = "E01: " + pe.Message;
            return (false);
          }
          catch (SocketException soe)
          {
            res = "ServerPingError".GetLocalized();
            res2 = "E02: " + soe.Message;
            return (false);
          }
          catch (Exception e)
          {
            res = "ServerPingError".GetLocalized();
            res2 = "E03: " + e.Message;
            return (false);
          }
        }

        void CheckServerAvailability(string host)
        {

          // The wait cursor covers the blocking ping. PingServer catches every exception, so the
          // reset at the end is reached.
          System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
          string res, res2;
          bool ok = PingServer(host, out res, out res2);
          servercheckSrv.Text = res;
          servercheckSrv.ToolTip = res2;

          // Green marks success and coral marks failure; the tooltip keeps the detail from res2.
          if (ok)
            servercheckSrv.Foreground = new SolidColorBrush(Colors.LightGreen);
          else
            servercheckSrv.Foreground = new SolidColorBrush(Colors.Coral);

          System.Windows.Input.Mouse.OverrideCursor = null;
        }

        void CheckServerPortAvailability(string host, int port)
        {
          // The same flow as CheckServerAvailability, but it reports on servercheckPort using the
          // TCP connect result.
          System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
          string res, res2;
          bool ok = PingServerWithPort(host, port, out res, out res2);
          servercheckPort.Text = res;
          servercheckPort.ToolTip = res2;

          if (ok)
            servercheckPort.Foreground = new SolidColorBrush(Colors.LightGreen);
          else
            servercheckPort.Foreground = new SolidColorBrush(Colors.Coral);

          System.Windows.Input.Mouse.OverrideCursor = null;
        }
        #endregion


        public void OnNavigatedTo(object param)
        {
            ViewModel.OnNavigatedTo(param);
        }

        public void OnNavigatedFrom(object param)
        {
            ViewModel.OnNavigatedFrom(param);

        }

        public bool CheckUpdateData()
        {
            // This always returns true, so this page never blocks saving.
            return true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        void Dispose(bool pmDisposing)
        {
            // Makes a second Dispose call return without doing anything.
            if (rtDisposed)
                return;

            if (pmDisposing)
                rtHandle.Dispose();

            rtDisposed = true;
        }
        #region "Eventhandler"
        private void connLnk_Click(object sender, RoutedEventArgs e)
        {
          Mouse.OverrideCursor = Cursors.Wait;
          // The status starts coral with a localized "no data" text. It turns green only when a
          // send is attempted and SendTestMail returns true.
          tbMailStatus.Foreground = new SolidColorBrush(Colors.Coral);
          string statusText = "NoDataDefined".GetLocalized();
          // A send is attempted only when SMTP is checked active and both the server and sender
          // boxes hold text.
          if ((cbSmtpActive.IsChecked == true) && (!string.IsNullOrEmpty(MailTextBoxSmtpServer.Text)) && (!string.IsNullOrEmpty(MailTextBoxSmtpSender.Text)))
          {
            string recipient = rtStarHelper.WcfConnector.ExtendedUserInfos.UserInfos.EmailAdress;

            // If the control holds a fractional value, Convert.ToInt32 rounds to the nearest
            // integer with halves to even, so 30.5 becomes 30.
            int timeOut = Convert.ToInt32(MailTimeoutSeconds.Value);
            int port = Convert.ToInt32(MailNumericSmptPort.Value);
            var to = new List<System.Net.Mail.MailAddress>();
            // MailAddress throws FormatException for a malformed address, and nothing in this
            // handler catches it.
            var toItem = new System.Net.Mail.MailAddress(recipient);
            to.Add(toItem);

            // The status header, text and copy button are shown only once a send is actually
            // attempted.
            tbMailStatus.Visibility = Visibility.Visible;
            lblStatusHeader.Visibility = Visibility.Visible;
            btnCopyResult.Visibility = Visibility.Visible;

            // Values are read straight from the controls, not the view model, so the test uses
            // what is on screen even before it is saved; the result text comes back through statusText
            // and replaces the default message.
            if (GalmeVo.WPF.StaticHelpers.SmtpClass.SendTestMail(rtStarHelper.StarGenSettings,this.MailTextBoxSmtpServer.Text, port, timeOut,
                           this.MailTextBoxSmtpUser.Text, this.MailTextBoxSmtpPassword.Password,
                           "LANRAVAN.starlight+ .NET TestMail",
                           "This is a test mail sent by LANRAVAN.starlight+ .NET",
                           to, (bool)this.cbUseAuth.IsChecked, out statusText))
              tbMailStatus.Foreground = new SolidColorBrush(Colors.LightGreen);

          }
          // The default message is shown when the preconditions fail; otherwise the text comes
          // back from SendTestMail.
          tbMailStatus.Text = statusText;
          Mouse.OverrideCursor = null;
        }

        private void btnServerTest_Click(object sender, RoutedEventArgs e)
        {
        
          // An empty server box makes the button do nothing, leaving the earlier result on screen.
          if (!string.IsNullOrEmpty(MailTextBoxSmtpServer.Text))
            CheckServerAvailability( MailTextBoxSmtpServer.Text);
          
        }


        private void btnServerTestPort_Click(object sender, RoutedEventArgs e)
        {

          // Uses the same host as the ping test, with the port from the SMTP port control.
          if (!string.IsNullOrEmpty(MailTextBoxSmtpServer.Text))
            CheckServerPortAvailability(MailTextBoxSmtpServer.Text, Convert.ToInt32(MailNumericSmptPort.Value));
          
        }
        
        private void btnCopyResult_Click(object sender, RoutedEventArgs e)
        {
            // Copies the shown status text so the full result can be pasted elsewhere.
            Clipboard.SetText(tbMailStatus.Text);
        }
        
        private void MailTextBoxSmtpPassword_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Handling the right-button press stops the context menu, so copy and paste can't be
            // reached through it either.
            e.Handled = true;
        }

        private void MailTextBoxSmtpServer_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        private void MailTextBoxSmtpServer_LostFocus(object sender, RoutedEventArgs e)
        {
        }


        #endregion             
    }
}
