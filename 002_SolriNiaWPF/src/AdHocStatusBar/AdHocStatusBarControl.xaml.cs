/*
 * Hosts the application's ad hoc status bar: a row of themed buttons with a username label, a
 * message badge, a user picture preview and an update notice. The constructor builds the visuals
 * and tooltips, then pulls the connector, dialog service and view model from the shared container.
 * It fills the message badge and starts a background version check that may reveal the update
 * button. InitThemes must run before any theme is opened, because opening message themes and the
 * OpenDocument callback both go through the stored ThemesCompositeControl. Clicking the preview
 * opens a user-info dialog whose accepted result is written back and redrawn in the preview.
 */
using Microsoft.Win32.SafeHandles;
using GalmeVo.WPF.CommonControls.Dialogs;
using GalmeVo.WPF.CommonModels;
using GalmeVo.WPF.Dialog;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using SolriNia.WPF.Helpers;
using SolriNia.WPF.Theme;
using BelveRio.CommonControls;
using BelveRio.Infrastructure;
using BelveRio.Models;
using BelveRio.ViewModels;
using VelnoNia;
using VelnoNia.PresInterfaces;
using PrinoVia;
using PrinoVia.Helpers;
using CalvoVia.MetaInfos;
using CalvoVia.Themes;
using System;
using System.Diagnostics;
using System.Net.Http;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Unity;

namespace SolriNia.WPF.AdHocStatusBar
{
    /// <summary>
    /// Interaction logic for AdHocStatusBarControl.xaml
    /// </summary>
    public partial class AdHocStatusBarControl : System.Windows.Controls.UserControl, IDisposable
    {
        /// <summary>
        /// Resolved through an "as" cast, so it is null when the registered IWcfConnector is
        /// another type; IndicateNumberMessages and CheckUpdate reach it only through
        /// null-conditional access.
        /// </summary>
        private WcfConnector _wcfConnector;
        private readonly IDialogService _dialogService;
        private AdHocStatusBarViewModel _adHocStatusBarViewModel;
        /// <summary>
        /// Set once by Dispose(bool), so any later Dispose call returns at once.
        /// </summary>
        private bool rtDisposed;
        /// <summary>
        /// Created around a zero pointer with ownsHandle true; it is released only on the Dispose()
        /// path.
        /// </summary>
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);

        #region constructor 

        public AdHocStatusBarControl()
        {
            // InitializeComponent must come first, because SetTooltips and every handler use the
            // named elements it creates.
            this.InitializeComponent();
            SetTooltips();

            this._wcfConnector = StaticInstances.Container.Resolve<IWcfConnector>() as WcfConnector;
            this._dialogService = StaticInstances.Container.Resolve<IDialogService>();
            // Resolved before IndicateNumberMessages and CheckUpdate, both of which write to this
            // view model.
            _adHocStatusBarViewModel = StaticInstances.Container.Resolve<AdHocStatusBarViewModel>();

            IndicateNumberMessages();
            // CheckUpdate is async void, so the constructor goes on at its first await and does
            // not wait for the network request.
            CheckUpdate();
        }
        #endregion

        #region public methods

        /// <summary>
        /// Stores the theme control used later by OpenDocument and the messages dialog, then
        /// applies the colours; until this runs, those paths have no theme control to call.
        /// </summary>
        public void InitThemes(ThemesCompositeControl themesCompositeControl, SolidColorBrush themePanelBackground, SolidColorBrush themePanelForeground)
        {
            this._themesCompositeControl = themesCompositeControl;
            SetColors(themePanelBackground, themePanelForeground);
        }

        public void SetColors(SolidColorBrush themePanelBackground, SolidColorBrush themePanelForeground)
        {

            // The one background and one foreground brush are shared by the border and every
            // button through chained assignment.
            this.borderAdhocStatusBar.Background = themePanelBackground;
            this.BtnPrivatePassword.Background = this.tbUsername.Background = this.TbLog.Background = this.BtnMessages.Background = this.BtnHelp.Background 
                = this.BtnSettings.Background = this.BtnShortcuts.Background = this.BtnUpdateAvailable.Background = this.BtnTraffic.Background = this.BtnInfo.Background = themePanelBackground;

            this.BtnPrivatePassword.Foreground = this.tbUsername.Foreground = this.TbLog.Foreground = this.BtnMessages.Foreground = this.BtnHelp.Foreground 
                = this.BtnSettings.Foreground = this.BtnShortcuts.Foreground = this.BtnTraffic.Foreground = this.BtnInfo.Foreground = themePanelForeground;

            // With AppGuiUseDarkIcons set, the lettering image uses its black variant; otherwise
            // the white one.
            string iconColor = _wcfConnector.StarGenSettings.AppGuiUseDarkIcons ? "black" : "white";

            var starSettings = StaticInstances.Container.Resolve<IStarSettings>();
            // Shows the connector's user when it is non-null; otherwise falls back to the name in
            // the star settings.
            this.tbUsername.Text = _wcfConnector.User ?? starSettings.Name;
            imageStarlight.Source = StyleHelper.GetThemeBitmapIcon("../Images/LANRAVAN.starlight+_Lettering_" + iconColor + "_210125.png").Source;

        }

        public void SetTooltips()
        {
            // If one localization lookup throws, the exception is logged and the tooltips after it
            // stay unset.
            try
            {
                System.Windows.Controls.ToolTipService.SetToolTip(BtnError, "ShowErrorLog".GetLocalized());
                System.Windows.Controls.ToolTipService.SetToolTip(BtnInfo, "ShowInfoLog".GetLocalized());
                System.Windows.Controls.ToolTipService.SetToolTip(BtnTraffic, "ShowTrafficLog".GetLocalized());
                System.Windows.Controls.ToolTipService.SetToolTip(BtnSettings, "SettingsDotDotDot".GetLocalized());
                System.Windows.Controls.ToolTipService.SetToolTip(BtnShortcuts, "ShortcutsDotDotDot".GetLocalized());
                System.Windows.Controls.ToolTipService.SetToolTip(BtnMessages, "Messages".GetLocalized());
                System.Windows.Controls.ToolTipService.SetToolTip(BtnPrivatePassword, "PrivatePasswordBtnToolTip".GetLocalized());
                System.Windows.Controls.ToolTipService.SetToolTip(BtnHelp, "HelpDotDotDot".GetLocalized());

            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Assigned by InitThemes; OpenDocument and the OK path of BtnMessages_Click dereference it
        /// without a null check.
        /// </summary>
        public SolriNia.WPF.Theme.ThemesCompositeControl _themesCompositeControl { get; set; }

        /// <summary>
        /// Handed to ShowLanravanMessages as its DoOpenDocument callback. It returns true and shows
        /// the theme when the lookup by ResourceID gives a non-empty theme string, and false
        /// otherwise.
        /// </summary>
        public bool OpenDocument(LanravanThemeItem themeItem)
        {
            string lanravanTheme = this._themesCompositeControl.GetLanravanTheme(themeItem.ResourceID);
            if (!string.IsNullOrEmpty(lanravanTheme))
            {
                this._themesCompositeControl.ShowThemeAndThemeTreeItem(lanravanTheme, themeItem.ResourceID, true);
                return true;
            }
            return false;
        }

        private void IndicateNumberMessages()
        {
            // With a null connector or message list, the lifted comparison on a null count is
            // false, so the badge is left untouched; this method never hides it.
            if (_wcfConnector?.LanravanMessages?.Count > 0)
            {
                // The count is prefixed with a space, so three messages give the badge text " 3".
                _adHocStatusBarViewModel.MessageBadgeText = $" {_wcfConnector.LanravanMessages.Count}";
                _adHocStatusBarViewModel.IsMessageBadgeVisibility = Visibility.Visible;
            }

        }

        private async void CheckUpdate()
        {
            // Collapsed before any check, so the button stays hidden on every early return or
            // failure.
            BtnUpdateAvailable.Visibility = Visibility.Collapsed;

            // The check runs only when enabled in settings and, further, only for users with
            // HasSyreVoAdmin; everyone else returns with the button collapsed.
            if (_wcfConnector?.StarGenSettings.EnableUpdateCheck ?? false)
            {
                bool hasSyreVoAdmin = _wcfConnector?.ExtendedUserInfos.UserInfos.HasSyreVoAdmin ?? false;
                if (!hasSyreVoAdmin)
                {
                    return;
                }

                await CheckForUpdateAsync();
            }
        }

        /// <summary>
        /// Fetches the published version text, compares it with this assembly's product version,
        /// and when the online one is newer it shows the update button with a hotfix or release
        /// tooltip; every failure is logged and leaves the button as it was.
        /// </summary>
        public async Task CheckForUpdateAsync()
        {
            // URL zur Textdatei, die die neueste Versionsnummer enthält
            string onlineVersionificationUrl = "https://updates.example/version.txt";
            
            // The three-second timeout turns a slow server into a TaskCanceledException, which the
            // first catch handles.
            using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(3) })
            {
                try
                {
                    // Wir versuchen, die Versionsnummer abzurufen
                    string onlineVersionificationString = (await client.GetStringAsync(onlineVersionificationUrl)).Trim();
                    // The Version constructor throws on malformed text; that lands in the general
                    // catch and is logged.
                    var onlineVersion = new Version(onlineVersionificationString);

                    // ProductVersion aus den Eigenschaften lesen und "+" entfernen
                    string currentVersionString = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductVersion?.Trim();
                    // A product version such as "2.3.0+abc" has '+' at index 5 and is cut to
                    // "2.3.0". A null ProductVersion gives -1 here and stays null, so TryParse
                    // fails and nothing is shown.
                    int plusIndex = currentVersionString?.IndexOf('+') ?? -1;
                    currentVersionString = (plusIndex >= 0) ? currentVersionString.Substring(0, plusIndex) : currentVersionString;

                    if (Version.TryParse(currentVersionString, out Version currentVersion))
                    {
                        // Version compares component by component, so online "2.4" beats current
                        // "2.3.9".
                        if (onlineVersion > currentVersion)
                        {
                            _adHocStatusBarViewModel._onlineversion = onlineVersionificationString;
                            BtnUpdateAvailable.Visibility = Visibility.Visible;
                            // A third component above zero counts as a hotfix: "2.3.1" has Build 1
                            // and gets the hotfix tooltip, while "2.3" (Build -1) and "2.3.0"
                            // (Build 0) get the release tooltip.
                            if (onlineVersion.Build != -1 && onlineVersion.Build > 0)
                            {
                                BtnUpdateAvailable.ToolTip = $"{"HotfixAvailable".GetLocalized()}: {onlineVersion}";
                                Logger.Log($"A new hotfix version {onlineVersion} is available at Community4U");
                            }
                            else
                            {
                                BtnUpdateAvailable.ToolTip = $"{"ReleaseAvailable".GetLocalized()}: {onlineVersion}";
                                Logger.Log($"A new release version {onlineVersion} is available at Community4U");
                            }
                        }
                    }
                }
                catch (TaskCanceledException ex)
                {
                    Logger.LogError("Die Verbindung zum Update-Server hat zu lange gedauert (Timeout).");
                }
                catch (HttpRequestException ex)
                {
                    Logger.LogError("Verbindungsfehler beim Abrufen der Version: " + ex.Message);
                }
                catch (Exception ex)
                {
                    Logger.LogError("Allgemeiner Fehler bei der Update-Prüfung: " + ex.Message);
                }
            }
        }

        #endregion

        #region event handling

        private void BtnMessages_Click(object sender, RoutedEventArgs e)
        {
            // With no messages, an OK dialog shows the "NoMessages" content and the handler
            // returns without waiting for it to close.
            if (this._wcfConnector.LanravanMessages.Count == 0)
            {
                var dialogPar = new DialogPar()
                {
                    Content = "NoMessages",
                    DialogType = DialogType.Ok,
                    PrimaryButtonText = "ThemeDoOpen".GetLocalized(),
                    CancelButtonText = "Cancel".GetLocalized(),
                    Width = 450,
                    CanDownSize = false,
                    CanMaximize = false,
                    ShowInTaskbar = true,
                };
                _dialogService.ShowDialogWithResultAsync(dialogPar).ConfigureAwait(true);
                return;
            }

            // The dialog content gets OpenDocument as its callback, so it can open a theme itself
            // through the same lookup.
            var showLanravanMessages = new ShowLanravanMessages(this._wcfConnector.LanravanMessages, true, _dialogService) { DoOpenDocument = this.OpenDocument };

            _adHocStatusBarViewModel.ShowLanravanMessageIsOpen = true;

            // CanExecuteOkFunc lets the message list decide when OK is enabled, and the height
            // follows its PreferHeight.
            var dialogTask = _dialogService.ShowDialogWithResultAsync(new DialogPar()
            {
                Content = showLanravanMessages,
                DialogType = DialogType.Ok,
                PrimaryButtonText = "ThemeDoOpen".GetLocalized(),
                CancelButtonText = "Cancel".GetLocalized(),
                Width = 450,
                CanDownSize = false,
                CanMaximize = false,
                ShowInTaskbar = true,
                Height = showLanravanMessages.PreferHeight,
                CanExecuteOkFunc = showLanravanMessages.canExecute,
            }).ConfigureAwait(true);
            _adHocStatusBarViewModel.ShowLanravanMessageIsOpen = false;

            // GetResult blocks the handler until the dialog ends; only an Ok result opens the
            // selected item.
            if (dialogTask.GetAwaiter().GetResult() == DialogResult.Ok)
            {
                var themeItem = showLanravanMessages.SelectedThemeItem;
                // Same lookup as in OpenDocument, but a missing theme shows a "ThemeItemNotFound"
                // info dialog instead of returning false.
                string lanravanTheme = this._themesCompositeControl.GetLanravanTheme(themeItem.ResourceID);
                if (!string.IsNullOrEmpty(lanravanTheme))
                {
                    this._themesCompositeControl.ShowThemeAndThemeTreeItem(lanravanTheme, themeItem.ResourceID, true);
                }
                else
                {
                    var notFoundDialogPar = new DialogPar()
                    {
                        Content = "ThemeItemNotFound",
                        DialogIcon = DialogIcon.Info,
                        DialogType = DialogType.OkOnly,
                    };
                    _dialogService.ShowDialogWithResultAsync(notFoundDialogPar).ConfigureAwait(true);
                }
            }
        }

        /// <summary>
        /// Rebuilds the picture preview from the stored ad hoc config: image bytes become a 30 by
        /// 30 ellipse filled with a UniformToFill brush, and a null image clears the preview.
        /// </summary>
        private void UpdatePreviewRectangle(IAdhocConfigService adhocServiceIn)
        {
            var adhocConfigModel = adhocServiceIn.Read(false, false);

            if (adhocConfigModel.UserImage != null)
            {
                var source = GalmeVo.WPF.StaticHelpers.BitmapImageHelper.ByteArrayToBitmapSource(adhocConfigModel.UserImage);
                ImageBrush brush = new ImageBrush { Stretch = Stretch.UniformToFill, ImageSource = source };

                ImagePreviewRect.Child = new System.Windows.Shapes.Ellipse()
                {
                    Fill = brush,
                    Margin = new Thickness(1),
                    Width = 30,
                    Height = 30,
                };
            }
            else
            {
                ImagePreviewRect.Child = null;
            }
        }

        /// <summary>
        /// The preview is filled once the image element loads; when the container returns no config
        /// service, the preview keeps its current child.
        /// </summary>
        private void vbImage_Loaded(object sender, RoutedEventArgs e)
        {
            IAdhocConfigService adhocConfigService = StaticInstances.Container.Resolve<IAdhocConfigService>();
            if (adhocConfigService != null)
            {
                UpdatePreviewRectangle(adhocConfigService);
            }

        }

        private void ImagePreviewRect_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ConfiguratorControlMasterDetailViewModel configuratorControlMasterDetailViewModel = StaticInstances.Container.Resolve<ConfiguratorControlMasterDetailViewModel>();
            if (configuratorControlMasterDetailViewModel == null)
                return;

            // The user-info dialog opens when ShowUserInformation is off, or for users with
            // HasSyreVoAdmin regardless of that setting.
            if (!configuratorControlMasterDetailViewModel.StarGenSettings.ShowUserInformation || (_wcfConnector?.ExtendedUserInfos.UserInfos.HasSyreVoAdmin ?? false))
            {
                IConfiguratorUserInfo configuratorUserInfo = StaticInstances.Container.Resolve<IConfiguratorUserInfo>();

                // The user-info control gets its settings, config model and helper before Init,
                // which runs last.
                configuratorUserInfo.SetData(configuratorControlMasterDetailViewModel.StarGenSettings);

                IAdhocConfigService adhocConfigService = StaticInstances.Container.Resolve<IAdhocConfigService>();
                AdhocConfigModel adhocConfigModel = adhocConfigService.Read(false, false);
                configuratorUserInfo.SetAdhocConfigModel(adhocConfigModel);
                configuratorUserInfo.SetStarHelper(configuratorControlMasterDetailViewModel?.StarHelper);
                configuratorUserInfo.Init();

                // Blocks on an 800 by 730 OK/Cancel dialog; on Cancel, nothing is written.
                var dialogResult = _dialogService.ShowDialogWithResultAsync(
                    new DialogPar()
                    {
                        Content = configuratorUserInfo,
                        DialogType = DialogType.OkCancel,
                        Width = 800,
                        Height = 730,
                        CanDownSize = false,
                        CanMaximize = false,
                    }).ConfigureAwait(true).GetAwaiter().GetResult();

                if (dialogResult == DialogResult.Ok)
                {
                    // The edited model is written back, then the preview is rebuilt from the
                    // service so it shows the stored data.
                    adhocConfigModel = configuratorUserInfo.GetAdhocConfigModel();
                    adhocConfigService.Write(adhocConfigModel, false);
                    UpdatePreviewRectangle(adhocConfigService);

                    // reload image
                    if ((this.DataContext is GalmeVo.WPF.CommonModels.AdHocStatusBarViewModel syrevoAdHocStatusBarViewModel))
                    {
                        // Only a DataContext of this view model type is asked to refresh its user
                        // image; any other DataContext is left as it is.
                        syrevoAdHocStatusBarViewModel.UserImageVisibility();
                    }                    
                }
            }
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Releases the handle and suppresses finalization; a second call does nothing because of
        /// rtDisposed.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool pmDisposing)
        {
            if (rtDisposed)
                return;
            // The handle is disposed only when pmDisposing is true, that is, on the Dispose()
            // path.
            if (pmDisposing)
                rtHandle.Dispose();
            rtDisposed = true;
        }
        #endregion IDisposable
    }
}
