/*
 * Code-behind for a login window that takes its LoginWindowViewModel from DataContext and copies
 * page type and version data into a container-resolved IStarSettings. Once the window is loaded,
 * it applies ConnectionHelper options such as size, colors, logo and which controls are enabled. A
 * Win32 hook added in OnSourceInitialized keeps WINDOWPOSCHANGING sizes at or above
 * MinWidth/MinHeight, measured in device pixels. The password box blocks drag, drop and
 * right-click, and the user name box gets a cut/copy/paste context menu built in code. The view
 * model's close request is subscribed on Loaded and removed on Closed or Dispose.
 */
using log4net;
using Microsoft.Win32.SafeHandles;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using GalmeVo.WPF.ViewModels;
using SolriNia.WPF.Helpers;
using BelveRio.CommonControls;
using BelveRio.Models;
using VelnoNia.PresInterfaces;
using System;
using Unity;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using static GalmeVo.WPF.CommonControls.Helpers.ConnectionHelper;
using GeneralHelper = GalmeVo.WPF.CommonControls.Helpers.GeneralHelper;

namespace GalmeVo.WPF.Windowses
{
    /// <summary>
    /// Interaktionslogik für LoginWindow.xaml
    /// </summary>
    public partial class LoginWindow : Window, ILoginWindowView, IDisposable
    {
        #region Fields

        /// <summary>
        /// Last WINDOWPOS that DragHook got through its early returns. It is static, so it is
        /// shared by every window using the hook; a nonzero hwnd means an earlier message was
        /// already recorded.
        /// </summary>
        private static WINDOWPOS _prevPos = default;
        /// <summary>
        /// The logger is taken for typeof(App), not LoginWindow, so output and level checks follow
        /// App's logger configuration.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(App));

        /// <summary>
        /// Set once by Dispose(bool) so that later calls return at once.
        /// </summary>
        private bool rtDisposed;

        /// <summary>
        /// Field order and types match the native WINDOWPOS layout that Marshal.PtrToStructure and
        /// StructureToPtr copy to and from lParam.
        /// </summary>
        internal struct WINDOWPOS
        {
            public IntPtr hwnd;
            public IntPtr hwndInsertAfter;
            public int x, y, cx, cy;
            public int flags;
        }

        internal enum WM : int
        {
            WINDOWPOSCHANGING = 0x0046
        }

        #endregion Fields

        #region Methods

        /// <summary>
        /// Window-procedure hook for WM_WINDOWPOSCHANGING that raises a too-small proposed size to
        /// the WPF minimums. It writes back and sets handled only when it changed something, and it
        /// always returns IntPtr.Zero.
        /// </summary>
        private static IntPtr DragHook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handeled)
        {
            if (msg == (int)WM.WINDOWPOSCHANGING)
            {
                var pos = (WINDOWPOS)Marshal.PtrToStructure(lParam, typeof(WINDOWPOS));

                // Flag 0x0002 is SWP_NOMOVE; such messages are ignored and not stored in _prevPos.
                if ((pos.flags & 0x0002) != 0)
                    return IntPtr.Zero;

                var source = HwndSource.FromHwnd(hwnd);

                if (source == null)
                    return IntPtr.Zero;

                var window = source.RootVisual as Window;
                bool changed = false;

                if (window == null)
                    return IntPtr.Zero;

                // TransformToDevice scales device-independent units to device pixels. Example:
                // MinWidth 400 at 150% scaling gives M11 = 1.5, so any proposed cx below 600
                // becomes 600.
                var m = PresentationSource.FromVisual(window).CompositionTarget.TransformToDevice;

                if (pos.cx < window.MinWidth * m.M11)
                {
                    pos.cx = (int)(window.MinWidth * m.M11);

                    // When the width is clamped, x goes back to the last recorded x so the window
                    // does not follow the dragged edge past its minimum.
                    if (_prevPos.hwnd != IntPtr.Zero)
                        pos.x = _prevPos.x;
                    changed = true;
                }

                if (pos.cy < window.MinHeight * m.M22)
                {
                    pos.cy = (int)(window.MinHeight * m.M22);
                    changed = true;
                }
                // Stored whether or not anything was clamped, so the next clamp restores the most
                // recent accepted position.
                _prevPos = pos;

                if (!changed)
                    return IntPtr.Zero;

                // Writing back into lParam makes the OS apply the corrected size and position.
                Marshal.StructureToPtr(pos, lParam, true);
                handeled = true;
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Handle over IntPtr.Zero that owns its handle; it is released only in Dispose(bool).
        /// </summary>
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);

        #endregion Methods

        #region Constructors

        public LoginWindow()
        {
            // InitStarSettings dereferences ViewModel, so DataContext must already hold a
            // LoginWindowViewModel here. It runs again in LoginWindow_Loaded.
            InitializeComponent();
            InitStarSettings();
            link.Inlines.Add("SL Classic @IE");
            Loaded += LoginWindow_Loaded;
            Closed += OnClosed;

            TopBarWindowViewModel = new TopBarWindowViewModel(this);
        }

        /// <summary>
        /// Marking the drag event handled stops anything from being dragged into the password box.
        /// </summary>
        private void PasswordBox_PreviewDragOver(object sender, DragEventArgs e)
                    {
            e.Handled = true;
        }

        private void PasswordBox_PreviewDrop(object sender, DragEventArgs e)
                    {
            e.Handled = true;
        }

        /// <summary>
        /// CanExecute handler that vetoes Copy, Cut and Paste on whatever element wires it. Setting
        /// Handled stops other handlers from enabling those commands again.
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

        #endregion Constructors

        #region Properties

        public TopBarWindowViewModel? TopBarWindowViewModel { get; private set; }

        /// <summary>
        /// A direct cast: a DataContext of another type throws InvalidCastException, and a null
        /// DataContext yields null.
        /// </summary>
        public LoginWindowViewModel ViewModel => (LoginWindowViewModel)DataContext;

        #endregion Properties

        #region Methods

        /// <summary>
        /// Marks the page type as AdHoc and copies both version strings from the view model into
        /// the shared settings instance.
        /// </summary>
        private void InitStarSettings()
        {
            IStarSettings starSettings = StaticInstances.Container.Resolve<IStarSettings>();
            starSettings.ActualPageType = EActualPageType.AdHoc;
            starSettings.ApplicationVersion = ViewModel.ApplicationVersion;
            starSettings.ProductVersion = ViewModel.ProductVersion;
        }

        private void CloseRequestHandler(object pmSender, EventArgs pmE)
        {
            Close();
        }

        private void CopyFromTextBoxUserName(object pmSender, RoutedEventArgs pmE)
        {
            TbUserName.SelectAll();
            TbUserName.Copy();
        }

        private void CutFromTextBoxUserName(object pmSender, RoutedEventArgs pmE)
        {
            TbUserName.SelectAll();
            TbUserName.Cut();
        }

        /// <summary>
        /// Builds a URL from the selected connection, the typed credentials and the culture
        /// settings, then passes it as the argument to iexplore.exe.
        /// </summary>
        private void LinkClick(object sender, RoutedEventArgs e)
        {
            IStarSettings starSettings = StaticInstances.Container.Resolve<IStarSettings>();
            string? server = ViewModel?.SelectedLoginConnection?.ServerName;
            string? port = ViewModel?.SelectedLoginConnection?.Port.ToString();
            string? project = ViewModel?.SelectedLoginConnection?.DefaultProjectName;
            string? servicePostfix = ViewModel?.SelectedLoginConnection?.ServicePostfix;
            string culture = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
            string cultureNumberFormat = LanguageHelper.ArgumentCultureNumberFormat;
            string user = TbUserName.Text;
            string password = TbUserPwd.Password;
            // True only when both user name and password are empty; this keeps &sso=true and, for
            // application index 1, keeps &ssoadhoc=true.
            bool openInIa = string.IsNullOrEmpty(user) && string.IsNullOrEmpty(password);
            // Default form is host:port, for example server "srv" and port 8080 give
            // "&server=srv:8080".
            string serverModis = $"&server={server}:{port}";
            string sso = "&sso=true";
            string ssoadhoc = "&ssoadhoc=true";
            string adhoc = "&adhoc=true";
            // Only name and password are URL-escaped; project, culture and languages go in as they
            // are.
            string userUrl = $"&name={Uri.EscapeDataString(user ?? string.Empty)}";
            string passwordUrl = $"&password={Uri.EscapeDataString(password ?? string.Empty)}";
            string projectUrl = $"&project={project}";
            string cultureUrl = $"&culture={culture}";
            string cultureNumberFormatUrl = $"&culturenumberdate={cultureNumberFormat}";
            string languages;
            // The comparison with false means a null connection keeps the host:port form, which
            // then reads "&server=:".
            if (ViewModel?.SelectedLoginConnection?.IsPortOn == false)
            {
                serverModis = $"&server={ViewModel?.SelectedLoginConnection?.Protocol}://{server}/{servicePostfix}";
            }
            if (string.IsNullOrEmpty(user))
            {
                userUrl = string.Empty;
            }
            if (string.IsNullOrEmpty(project))
            {
                projectUrl = string.Empty;
            }
            if (string.IsNullOrEmpty(password))
            {
                passwordUrl = string.Empty;
            }
            if (string.IsNullOrEmpty(culture))
            {
                cultureUrl = string.Empty;
            }
            if (string.IsNullOrEmpty(cultureNumberFormat))
            {
                cultureNumberFormatUrl = string.Empty;
            }
            if (!openInIa)
            {
                sso = "&nosso=true";
            }
            // Index 0 drops both adhoc parameters. Index 1 keeps &adhoc=true and keeps
            // &ssoadhoc=true only with empty credentials. Any other index keeps both.
            if (CbxApplication.SelectedIndex == 0)
            {
                adhoc = string.Empty;
                ssoadhoc = string.Empty;
            }
            else if (CbxApplication.SelectedIndex == 1)
            {
                if (!openInIa)
                {
                    ssoadhoc = string.Empty;
                }
            }

            languages = string.Empty;
            if (starSettings != null)
            {
                if (starSettings.LoginLanguages?.Count > 0)
                {
                    // Languages are numbered from 1, so ["de","en"] gives
                    // "&Language1=de&Language2=en".
                    int i = 1;
                    foreach (string lang in starSettings.LoginLanguages)
                    {
                        languages += $"&Language{i}={lang}";
                        i++;
                    }
                }
            }

            var developmentServer = "devserver.example";
            // ToUpper makes the test case-insensitive, so "LocalHost" also switches the host to
            // localhost.
            if (!string.IsNullOrEmpty(server) && server.ToUpper().Equals("LOCALHOST"))
            {
                developmentServer = "localhost";
            }

            // The base query already starts with application=true, so every part appended later
            // begins with '&'.
            var url = $"http://{developmentServer}/starlightdev/talvetro.html?application=true&admin=true&developer=true&ShowErrors=true&ShowWarnings=true&ShowScriptErrors=true&ShowAdhocbutton=true";
            var iaUrl = $"{url}{serverModis}{userUrl}{passwordUrl}{projectUrl}{sso}{cultureUrl}{cultureNumberFormatUrl}{adhoc}{ssoadhoc}{languages}";
            // UseShellExecute lets the shell resolve iexplore.exe without a full path.
            Process.Start(new ProcessStartInfo { UseShellExecute = true, FileName = "iexplore.exe", Arguments = iaUrl });
        }

        /// <summary>
        /// Builds a Cut, Copy and Paste menu. For a TextBox, the items call the user-name handlers.
        /// For a PasswordBox, they are disabled. Any other control gets enabled items with no
        /// handler.
        /// </summary>
        private ContextMenu GetContextMenuForTextBoxUserName(Control control)
        {
            // In the shown code it is only attached to TbUserName, in LoginWindow_Loaded.
            ContextMenu contextMenu = new ContextMenu();
            MenuItem cutMenuItem = new MenuItem()
            {
                Header = GetHeaderForContxetMenu("Cut".GetLocalized()),
                Icon = GeneralHelper.TextBlockSegoe("\uE8C6"),
                InputGestureText = "CtrlX".GetLocalized()
            };
            // Cut and Copy select all text first, so they always act on the whole user name,
            // whatever was selected.
            if (control is TextBox tbUserName)
            {
                cutMenuItem.Click += CutFromTextBoxUserName;
            }
            else if (control is PasswordBox tbUserPwd)
            {
                cutMenuItem.IsEnabled = false;
            }
            contextMenu.Items.Add(cutMenuItem);

            MenuItem copyMenuItem = new MenuItem()
            {
                Header = GetHeaderForContxetMenu("Copy".GetLocalized()),
                Icon = GeneralHelper.TextBlockSegoe("\uE8C8"),
                InputGestureText = "CtrlC".GetLocalized()
            };
            if (control is TextBox taUserName)
            {
                copyMenuItem.Click += CopyFromTextBoxUserName;
            }
            else if (control is PasswordBox tbUserPwd)
            {
                copyMenuItem.IsEnabled = false;
            }
            contextMenu.Items.Add(copyMenuItem);

            MenuItem pasteMenuItem = new MenuItem()
            {
                Header = GetHeaderForContxetMenu("Paste".GetLocalized()),
                Icon = GeneralHelper.TextBlockSegoe("\uE77F"),
                InputGestureText = "CtrlV".GetLocalized()
            };
            if (control is TextBox tbxUserName)
            {
                pasteMenuItem.Click += PasteFromTextBoxUserName;
            }
            else if (control is PasswordBox tbxUserPwd)
            {
                pasteMenuItem.IsEnabled = false;
            }
            contextMenu.Items.Add(pasteMenuItem);
            return contextMenu;
        }

        /// <summary>
        /// The header is a left-aligned TextBlock rather than a plain string.
        /// </summary>
        private TextBlock GetHeaderForContxetMenu(string header)
        {
            TextBlock textBlock = new TextBlock() { Text = header };
            textBlock.HorizontalAlignment = HorizontalAlignment.Left;
            return textBlock;
        }

        /// <summary>
        /// Applies ConnectionHelper options after load. The unqualified IndivBgColor, IndivFgColor
        /// and IndivImage come from the using static import and are the same ConnectionHelper
        /// members.
        /// </summary>
        private void CheckConnectionParameter()
        {
            if (ConnectionHelper.NoUserList)
            {
                BtnUserNamesList.IsEnabled = false;
            }
            if (ConnectionHelper.NoApplicationSelection || ConnectionHelper.LoginType != ConnectionHelper.LoginTypes.Normal)
            {
                CbxApplication.Visibility = Visibility.Collapsed;
                TblApplication.Visibility = Visibility.Collapsed;
            }
            // Only widths from 400 to 1499 are applied, and heights from 450 to 1199; other values
            // keep the XAML size.
            if (ConnectionHelper.WindowWidth > 399 && ConnectionHelper.WindowWidth < 1500)
            {
                Width = ConnectionHelper.WindowWidth;
            }
            if (ConnectionHelper.WindowHeight > 449 && ConnectionHelper.WindowHeight < 1200)
            {
                Height = ConnectionHelper.WindowHeight;
            }
            // Runs after the size is set, so the configured size becomes the restore size.
            if (ConnectionHelper.IsMaximized)
            {
                this.WindowState = WindowState.Maximized;
            }
            if (ConnectionHelper.NoResize)
            {
                ResizeMode = ResizeMode.NoResize;
            }
            if (!string.IsNullOrEmpty(ConnectionHelper.IndivBgColor))
            {
                // Each control gets its own brush from a separate ConvertFromString call on the
                // same color string.
                loginGrid.Background = (Brush?)(new BrushConverter()).ConvertFromString(IndivBgColor);
                mainGrid.Background = (Brush?)(new BrushConverter()).ConvertFromString(IndivBgColor);
            }
            if (!string.IsNullOrEmpty(ConnectionHelper.IndivFgColor))
            {
                LoginWindowControl.Foreground = (Brush?)(new BrushConverter()).ConvertFromString(IndivFgColor);
                info.Foreground = (Brush?)(new BrushConverter()).ConvertFromString(IndivFgColor);
                tbUriHelper.Foreground = (Brush?)(new BrushConverter()).ConvertFromString(IndivFgColor);
            }
            // The ReadOnly role disables the URI helper and the user list, whatever NoUserList
            // says.
            if (ConnectionHelper.UserRole == ConnectionHelper.UserRoles.ReadOnly)
            {
                BtnUriHelper.IsEnabled = false;
                BtnUserNamesList.IsEnabled = false;
            }
            // Hiding the logo takes priority; IndivImage is only loaded from
            // BaseDirectory/Images/Logo when the logo is shown.
            if (ConnectionHelper.NoLanravanLogo)
            {
                imgLanravanLogo.Visibility = Visibility.Collapsed;
                imgLanravanLogoWhite.Visibility = Visibility.Collapsed;
            }
            else
            if (!string.IsNullOrEmpty(ConnectionHelper.IndivImage))
            {
                string imagePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Images", "Logo", IndivImage);
                SetLogoImages(imagePath);
            }
        }

        /// <summary>
        /// Debug is tested first because a logger with Debug enabled also reports Info enabled.
        /// When neither is enabled, it returns an empty string.
        /// </summary>
        private string GetCurrentLogLevel()
        {
            if (log.IsDebugEnabled)
                return "DEBUG";
            if (log.IsInfoEnabled)
                return "INFO";
            return string.Empty;
        }

        /// <summary>
        /// Runs in this order: navigation, close subscription, settings, context menu, focus, then
        /// connection options, so those options override whatever the earlier steps set.
        /// </summary>
        private void LoginWindow_Loaded(object sender, RoutedEventArgs e)
        {
            ViewModel.OnNavigatedTo(e);
            ViewModel.CloseRequestHandler += CloseRequestHandler;
            InitStarSettings();
            TbUserName.ContextMenu = GetContextMenuForTextBoxUserName(TbUserName);

            // A prefilled user name moves focus straight to the password.
            if (TbUserName.Text.Length > 0)
            {
                TbUserPwd.Focus();
            }
            else
            {
                TbUserName.Focus();
            }

            CheckConnectionParameter();
        }

        private void PasswordBox_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
                    {
            e.Handled = true;
        }

        /// <summary>
        /// PasswordBox.Password cannot be data-bound, so each change is copied into the view model
        /// by hand.
        /// </summary>
        private void TbUserPwd_PasswordChanged(object sender, RoutedEventArgs e)
        {
            ViewModel.Password = TbUserPwd.Password;
        }

        /// <summary>
        /// The hook needs the HwndSource, which exists from this point on. Any failure is
        /// swallowed, so the window still opens without the size clamp.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            try
            {
                ((HwndSource)PresentationSource.FromVisual(this)).AddHook(DragHook);
            }
            catch { }
        }

        private void LoginWindowControl_KeyUp(object sender, KeyEventArgs e)
        {
            // F8 only acts when NetworkHelpers.IsLanravanDomain() returns true.
            if (e.Key == Key.F8 && NetworkHelpers.IsLanravanDomain())
            {
                CopyUserName();
            }
        }

        /// <summary>
        /// An empty user name leaves the password unchanged. Setting Password raises
        /// PasswordChanged, which also updates ViewModel.Password.
        /// </summary>
        private void CopyUserName()
        {
            string user = TbUserName.Text;
            if (!string.IsNullOrEmpty(user))
            {
                TbUserPwd.Password = user;
            }
        }

        /// <summary>
        /// Dispose also removes this handler; removing a handler that is not attached does nothing,
        /// so both paths can run.
        /// </summary>
        private void OnClosed(object pmSender, EventArgs pmE)
        {
            ViewModel.OnNavigatedFrom(null);
            ViewModel.CloseRequestHandler -= CloseRequestHandler;
        }

        /// <summary>
        /// Any exception while building a BitmapImage from the path counts as invalid, and a
        /// message box naming the path is shown.
        /// </summary>
        private bool IsImageValid(string fileNameIn)
        {
            try
            {
                Image test = new Image();
                test.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(fileNameIn));
                return true;
            }
            catch (Exception)
            {
                MessageBox.Show("Image not valid: " + fileNameIn);
            }
            return false;
        }

        /// <summary>
        /// Only the Developer role gets this picker. It starts in BaseDirectory/images/logo, limits
        /// the choice to jpg, jpeg and png, and clears any earlier error before applying the file.
        /// </summary>
        private void imgLanravanLogo_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (ConnectionHelper.UserRole == ConnectionHelper.UserRoles.Developer)
            {
                using var dialog = new System.Windows.Forms.OpenFileDialog();
                dialog.RestoreDirectory = true;
                dialog.InitialDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "images", "logo");
                dialog.Filter = "Image Files|*.jpg;*.jpeg;*.png;";
                dialog.Title = "PleaseSelectAnImageFile".GetLocalized();
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    errors.Visibility = Visibility.Collapsed;
                    SetLogoImages(dialog.FileName);
                }
            }
        }

        private void PasteFromPasswordBox(object pmSender, RoutedEventArgs pmE)
        {
            TbUserPwd.Paste();
        }

        private void PasteFromTextBoxUserName(object pmSender, RoutedEventArgs pmE)
        {
            TbUserName.Paste();
        }

        private void ShowErrorText(string textIn)
        {
            errors.Visibility = Visibility.Visible;
            errors.Text = textIn;
        }

        /// <summary>
        /// A missing file shows a localized error with only the file name. Otherwise, Stretch is
        /// chosen from substrings of the lower-cased path, and a failed image load is ignored.
        /// </summary>
        private void SetLogoImages(string fileNameIn)
        {
            if (System.IO.File.Exists(fileNameIn))
            {
                if (IsImageValid(fileNameIn))
                {
                    // "uniformtofill" is tested before "uniform" and "fill" because it contains
                    // both. For example, "logo_UniformToFill.png" gives UniformToFill and
                    // "logo_fill.png" gives Fill. A name matching none keeps the current Stretch.
                    if (fileNameIn.ToLower().Contains("uniformtofill"))
                    {
                        imgLanravanLogo.Stretch = imgLanravanLogoWhite.Stretch = Stretch.UniformToFill;
                    }
                    else if (fileNameIn.ToLower().Contains("uniform"))
                    {
                        imgLanravanLogo.Stretch = imgLanravanLogoWhite.Stretch = Stretch.Uniform;
                    }
                    else if (fileNameIn.ToLower().Contains("none"))
                    {
                        imgLanravanLogo.Stretch = imgLanravanLogoWhite.Stretch = Stretch.None;
                    }
                    else if (fileNameIn.ToLower().Contains("fill"))
                    {
                        imgLanravanLogo.Stretch = imgLanravanLogoWhite.Stretch = Stretch.Fill;
                    }
                    try
                    {
                        // Each of the two logo images gets its own BitmapImage from the same file.
                        imgLanravanLogo.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(fileNameIn));
                        imgLanravanLogoWhite.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(fileNameIn));
                    }
                    catch (Exception)
                    {

                    }
                }
            }
            else
            {
                ShowErrorText(string.Format("LogoImageNotFound0".GetLocalized(), Path.GetFileName(fileNameIn)));
            }
        }
        #region IDisposable
        /// <summary>
        /// Standard dispose pattern; SuppressFinalize is called after the managed cleanup.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Managed cleanup, meaning the handle and the close-request subscription, runs only when
        /// disposing is true. The flag is set in either case.
        /// </summary>
        private void Dispose(bool pmDisposing)
        {
            if (rtDisposed == true)
            {
                return;
            }

            if (pmDisposing == true)
            {
                rtHandle.Dispose();
                if (ViewModel != null)
                {
                    ViewModel.CloseRequestHandler -= CloseRequestHandler;
                }
            }
            rtDisposed = true;
        }
        #endregion
        #endregion Methods

    }
}
