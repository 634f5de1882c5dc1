/*
 * Hosts the main window. It restores and saves the window's Win32 placement through user settings,
 * shows its own context menu when the caption is right-clicked (caught by a window-message hook),
 * and forwards keyboard commands to the view model. The constructor resolves services and wires
 * events. Loaded installs the hook and navigates the view model in, and OnClosing stores the
 * placement while a separate closing handler ends the WCF session. Both Closed and the view
 * model's close request end in Dispose, whose flag turns repeat calls into no-ops.
 */
using GalmeVo.WPF.CommonControls.Structures;
using GalmeVo.WPF.Properties;
using GalmeVo.WPF.StaticHelpers;
using GalmeVo.WPF.ViewModels;
using GalmeVo.WPF.Wiring;
using BelveRio.CommonControls;
using VelnoNia;
using PrinoVia.Helpers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using Microsoft.Win32.SafeHandles;
using Unity;

namespace GalmeVo.WPF.Windowses
{
    /// <summary>
    /// Interaction logic for HomeWindow.xaml
    /// </summary>
    public partial class HomeWindow : Window, IHomeWindow, IDisposable
    {
        /// <summary>
        /// Taken from the window resources; items 0 and 2 are enabled and disabled to match the
        /// window state.
        /// </summary>
        private ContextMenu contextMenu;
        private readonly IResourcesService _resourcesService;
        /// <summary>
        /// Win32 show commands; a saved minimized state is replaced by the normal one on restore.
        /// </summary>
        private const int SwShownormal = 1;
        private const int SwShowminimized = 2;
        /// <summary>
        /// Win32 right-button-down message for the non-client area and the caption hit-test code,
        /// matched together in WndProc.
        /// </summary>
        private const uint WM_NCRBUTTONDOWN = 0x00A4;
        private const uint HTCAPTION = 0x0002;
        /// <summary>
        /// Set at the end of Dispose(bool) so later calls return at once.
        /// </summary>
        private bool rtDisposed;

        /// <summary>
        /// Win32 calls that read and apply the window's restored bounds and show state as one
        /// WindowPlacement structure.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool SetWindowPlacement(IntPtr hWnd, [In] ref WindowPlacement lpwndpl);

        [DllImport("user32.dll")]
        private static extern bool GetWindowPlacement(IntPtr hWnd, out WindowPlacement lpwndpl);

        public HomeWindow()
        {
            _resourcesService = WpfContainerManager.Container.Resolve<IResourcesService>();
            this.InitializeComponent();
            this.Loaded += HomePage_Loaded;
            this.DataContext = ViewModel;
            this.Closed += HomeWindow_Closed;
            // Null if the resource is missing or isn't a ContextMenu; the state and menu handlers
            // then throw.
            contextMenu = Resources["contextMenu"] as ContextMenu;
            this.StateChanged += HomeWindow_StateChanged;
            TopBarWindowViewModel = new MainWindowTopBarViewModel(this);
            ViewModel.TopBarWindowViewModel = TopBarWindowViewModel;
        }


        /// <summary>
        /// Item 0 is enabled only while maximized and item 2 only while not, so the menu offers
        /// only the command that fits the current state.
        /// </summary>
        private void HomeWindow_StateChanged(object sender, EventArgs e)
        {
            if(this.WindowState == WindowState.Maximized)
            {
                ((MenuItem)contextMenu.Items[0]).IsEnabled = true;
                ((MenuItem)contextMenu.Items[2]).IsEnabled = false;
            }
            else
            {
                ((MenuItem)contextMenu.Items[0]).IsEnabled = false;
                ((MenuItem)contextMenu.Items[2]).IsEnabled = true;
            }
        }

        public HomeWindowViewModel ViewModel => (HomeWindowViewModel)this.DataContext;
        public MainWindowTopBarViewModel TopBarWindowViewModel { get; private set; }

        private void HomePage_Loaded(object sender, RoutedEventArgs e)
        {
            // After NetworkHelpers flags an RDP reconnect, this load clears the flag and skips the
            // hook and navigation, so they run only on loads where the flag is clear.
            if (NetworkHelpers.ReconnectedRDP)
            {
                e.Handled = true;
                NetworkHelpers.ReconnectedRDP = false;
                return;
            }

            // The Win32 handle exists by now, so the hook can be attached to its message source.
            var hw = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
            hw.AddHook(WndProc);
            ViewModel.Width = this.Width;
            ViewModel.OnNavigatedTo(null);
            // Removed again in HomeWindow_Closed and Dispose(bool).
            ViewModel.CloseRequestHandler += CloseRequestHandler;
        }

        /// <summary>
        /// Runs once the handle exists, so SetWindowPlacement has a real window to act on.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            // Any failure while reading settings or applying the placement is swallowed, and the
            // window keeps the position WPF gave it.
            try
            {
                var placement = Settings.Default.WindowPlacement;
                // Win32 expects length to hold the structure size before the call.
                placement.length = Marshal.SizeOf(typeof(WindowPlacement));
                placement.flags = 0;
                placement.showCmd = (placement.showCmd == SwShowminimized ? SwShownormal : placement.showCmd);
                IntPtr hWnd = new WindowInteropHelper(this).Handle;
                // Check if the restored size is valid
                int width = placement.normalPosition.Right - placement.normalPosition.Left;
                int height = placement.normalPosition.Bottom - placement.normalPosition.Top;
                // Empty settings give zero size (Left 0, Right 0) and are skipped; Left 100 and
                // Right 900 give a width of 800, so that placement is applied.
                if (width > 0 && height > 0)
                {
                    SetWindowPlacement(hWnd, ref placement);
                }
            }
            catch
            {

            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Placement is saved on every close attempt, whether or not a Closing handler cancels
            // it.
            base.OnClosing(e);
            SaveWindowState();
        }

        /// <summary>
        /// The normal position holds the restored bounds, so a window closed while maximized still
        /// comes back with its earlier size.
        /// </summary>
        private void SaveWindowState()
        {
            IntPtr hWnd = new WindowInteropHelper(this).Handle;
            GetWindowPlacement(hWnd, out WindowPlacement placement);
            Settings.Default.WindowPlacement = placement;
            Settings.Default.Save();
        }


        /// <summary>
        /// Consumes caption right-clicks so that only this window's context menu reacts; every
        /// other message passes through untouched.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Check if the message is WM_NCRBUTTONDOWN and the hit test result is HTCAPTION
            if (msg == WM_NCRBUTTONDOWN && wParam.ToInt32() == HTCAPTION)
            {
                ShowContextMenu();
                handled = true;
            }
            return IntPtr.Zero;
        }

        private void ShowContextMenu()
        {
            contextMenu.IsOpen = true;
        }

        private void MinimizeMenuItemClick(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        private void MaximizeMenuItemClick(object sender, RoutedEventArgs e)
        {
            // Only item 0's type is checked before both casts.
            if(contextMenu.Items[0] is MenuItem)
            {
                ((MenuItem)contextMenu.Items[0]).IsEnabled = true;
                ((MenuItem)contextMenu.Items[2]).IsEnabled = false;
            }
            this.WindowState = WindowState.Maximized;
        }

        /// <summary>
        /// The window closes only when the top bar view model's async check returns true.
        /// </summary>
        private async void CloseMenuItemClick(object sender, RoutedEventArgs e)
        {
            if (await TopBarWindowViewModel.OnWindowClose())
            {
                this.Close();
            }
  
        }

        private void RestoreMenuItemClick(object sender, RoutedEventArgs e)
        {
            if (contextMenu.Items[0] is MenuItem)
            {
                // Restore operation
                ((MenuItem)contextMenu.Items[0]).IsEnabled = false;
                ((MenuItem)contextMenu.Items[2]).IsEnabled = true;
            }
            this.WindowState = WindowState.Normal;
        }

        private void CloseRequestHandler(object pmSender, EventArgs pmE)
        {
            // When the close goes through, Closed has already disposed the window, so this call
            // stops at the rtDisposed guard.
            this.Close();
            this.Dispose();
        }

        private void HomeWindow_Closed(object sender, EventArgs e)
        {
            if (ViewModel != null)
            {
                ViewModel.OnNavigatedFrom(null);
                ViewModel.CloseRequestHandler -= CloseRequestHandler;
            }
            this.Dispose();
        }

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            // UI automation gets the reduced peer defined below in place of the default window
            // peer.
            return new FakeWindowsPeer(this);
        }


        /// <summary>
        /// Because the method is async void, Closing does not wait for CloseSessionAsync, and the
        /// window can finish closing while it runs; failures are only logged.
        /// </summary>
        private async void HomeWindow_OnClosing(object sender, CancelEventArgs e)
        {
            try
            {
                var connector = WcfStaticInstances.Container.Resolve<IWcfConnector>();
                if (connector.IsInitialized)
                {
                    await connector.CloseSessionAsync();
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
            }

        }


        /// <summary>
        /// Released in Dispose(bool).
        /// </summary>
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);

        /// <summary>
        /// This and the command handlers below run only when a view model is present, and each
        /// awaits the matching document action on it.
        /// </summary>
        private async void CtrlSRoutedUiCommandExecute(object sender, ExecutedRoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                await ViewModel?.TrySaveActiveDocumentAsync();
            }
        }


        private async void PauseUiCommandExecute(object sender, ExecutedRoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                await ViewModel?.TryBlurActiveDocumentAsync();
            }
        }

        private void F1RoutedUiCommandExecute(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The home help key is the default; an ad hoc view overrides it, and a
                // presentation view overrides both because its check comes last.
                var path = _resourcesService.GetLocalized("HelpUrlHomeView");
                if (ViewModel != null && ViewModel.IsAdhocViewLoaded)
                {
                    path = _resourcesService.GetLocalized("HelpUrlAdhoc");
                }

                if (ViewModel != null && ViewModel.ContentViewModel is PresentationViewModel)
                {
                    path = _resourcesService.GetLocalized("HelpUrlDashboard");
                }

                // Shell execution opens the localized value with its registered handler instead of
                // treating it as an executable path.
                var startInfo = new ProcessStartInfo
                {
                    UseShellExecute = true,
                    FileName = path
                };
                Process.Start(startInfo);
            }
            catch (Exception ex)
            {
                // A missing handler or an invalid value is logged and no help opens.
                Logger.Log(ex);
            }
        }

        /// <summary>
        /// Each refresh handler passes its own character to TryRefreshActiveDocumentAsync, and the
        /// view model decides what that character means.
        /// </summary>
        private async void F9RoutedUiCommandExecute(object sender, ExecutedRoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                await ViewModel?.TryRefreshActiveDocumentAsync('%');
            }
        }

        private async void CtrlPlusRoutedUiCommandExecute(object sender, ExecutedRoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                await ViewModel?.TryRefreshActiveDocumentAsync('+');
            }
        }

        private async void AltLeftRoutedUiCommandExecute(object sender, ExecutedRoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                await ViewModel?.TryRefreshActiveDocumentAsync('L');
            }
        }

        private async void CtrlMinusRoutedUiCommandExecute(object sender, ExecutedRoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                await ViewModel?.TryRefreshActiveDocumentAsync('-');
            }
        }

        private async void CtrlXRoutedUiCommandExecute(object sender, ExecutedRoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                await ViewModel?.TryRefreshActiveDocumentAsync('x');
            }
        }

        #region IDisposable Support

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Disposes the object
        /// </summary>
        /// <param name="pmDisposing"></param>
        private void Dispose(bool pmDisposing)
        {
            if (this.rtDisposed)
            {
                return;
            }

            // Managed members are released only on the explicit path, and the flag below is set
            // either way.
            if (pmDisposing)
            {
                this.rtHandle.Dispose();

                // The top bar view model was created in the constructor, so the window owns it and
                // disposes it.
                this.TopBarWindowViewModel?.Dispose();
                // must be unsubscribed
                // otherwise tuning off the view.
                if (ViewModel != null)
                {
                    ViewModel.OnNavigatedFrom(null);
                    ViewModel.CloseRequestHandler -= CloseRequestHandler;
                    ViewModel?.Dispose();
                }
            }

            this.rtDisposed = true;
        }

        #endregion IDisposable Support

        private void HomeWindow_OnLoaded(object sender, RoutedEventArgs e)
        {
            
        }
    }



    /// <summary>
    /// A window automation peer whose child list is null, so automation clients see the window but
    /// none of the controls inside it.
    /// </summary>
    public class FakeWindowsPeer : WindowAutomationPeer
    {
        public FakeWindowsPeer(Window window)
            : base(window)
            {
            }
            protected override List<AutomationPeer> GetChildrenCore()
            {
                return null;
            }
    }
}
