/*
 * Code-behind for the left tool bar of the themes view. The constructor resolves the config,
 * dialog and server connection services from the shared container, localizes the button captions,
 * and enables or hides buttons according to the current user's rights. It then applies the stored
 * theme order. Sort buttons in a popup reorder the themes through ThemesPanel and then call
 * UpdateSortButtonIcon, which marks the chosen order, saves it in the adhoc config and reloads the
 * list. Open-by-type buttons check a right for each type, then either show a no-right message or
 * run OpenbyType, which shows a themes grid in a dialog and, on OK, jumps to the chosen theme and
 * item. The owner must set ThemesPanel and ThemesCompositeControl before any click handler runs,
 * because the handlers use them without a null check.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Win32.SafeHandles;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Presentation.Server;
using SolriNia.WPF.Controls;
using SolriNia.WPF.Helpers;
using BelveRio.Infrastructure;
using BelveRio.Models;
using VelnoNia;
using PrinoVia;
using CalvoVia.Themes;
using Unity;

namespace SolriNia.WPF.Theme
{
    /// <summary>
    ///     Interaction logic for ThemesLeftToolBar.xaml
    /// </summary>
    public partial class ThemesLeftToolBar : IDisposable
    {
        /// <summary>
        /// Holds the saved ThemesOrder. The constructor and Localize read it, and
        /// UpdateSortButtonIcon writes it back.
        /// </summary>
        private readonly IAdhocConfigService _adHocConfigService;
        private readonly IDialogService _dialogService;
        /// <summary>
        /// Resolved as IWcfConnector and cast with "as", so the registration must be a WcfConnector
        /// for the rights checks to work. Its ExtendedUserInfos.UserInfos flags drive every rights
        /// check in this class.
        /// </summary>
        private readonly WcfConnector _wcfConnector;
        private readonly WcfServerFunctions _wcfServerFunctions;
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);
        /// <summary>
        /// Set once Dispose(bool) has run, so later Dispose calls do nothing.
        /// </summary>
        private bool rtDisposed;
        List<string> productSource = new List<string>();
        string actualSearch = string.Empty;

        /// <summary>
        /// Must run on the UI thread after the static container is filled, because it resolves
        /// services and reads the user rights right away.
        /// </summary>
        public ThemesLeftToolBar()
        {
            InitializeComponent();

            // Clears any context menu set on this control.
            ContextMenu = null;
            BtnCustomSort.Content = "Custom".GetLocalized();
            BtnAscendingSort.Content = "Ascending".GetLocalized();
            BtnDescending.Content = "Descending".GetLocalized();
            BtnPrivateFirst.Content = "PrivateFirst".GetLocalized();
            BtnPredefined.Content = "Predefined".GetLocalized();

            _adHocConfigService = StaticInstances.Container.Resolve<IAdhocConfigService>();
            _dialogService = StaticInstances.Container.Resolve<IDialogService>();
            _wcfConnector = StaticInstances.Container.Resolve<IWcfConnector>() as WcfConnector;
            _wcfServerFunctions = StaticInstances.Container.Resolve<WcfServerFunctions>();

            // True only for a user who has BlockPrivateThemes and is not an admin. An admin is
            // never counted as blocked.
            var blockThemes = _wcfConnector.ExtendedUserInfos.UserInfos.BlockPrivateThemes && !_wcfConnector.ExtendedUserInfos.UserInfos.HasSyreVoAdmin;

            // Both add buttons are disabled only when all three conditions hold: no right to
            // change public themes, not an admin, and private themes blocked. Example: a non-admin
            // with AllowChangePublicThemes false and BlockPrivateThemes true gets both buttons
            // disabled. Turn either flag the other way and both stay enabled.
            if (!_wcfConnector.ExtendedUserInfos.UserInfos.AllowChangePublicThemes &&
                !_wcfConnector.ExtendedUserInfos.UserInfos.HasSyreVoAdmin &&
                blockThemes)
            {
                BtnAddDocument.IsEnabled = false;
                BtnAddTheme.IsEnabled = false;
            }

            // Search is for admins only. Collapsed takes the button out of the layout instead of
            // just greying it.
            if (!_wcfConnector.ExtendedUserInfos.UserInfos.HasSyreVoAdmin)
            {
                BtnSearch.Visibility = Visibility.Collapsed;
            }

            // Shown for admins and for users with the mail right, and collapsed for everyone else.
            BtnSendMessage.Visibility = _wcfConnector.ExtendedUserInfos.UserInfos.HasSyreVoAdmin || _wcfConnector.ExtendedUserInfos.UserInfos.AllowMailSystem ? Visibility.Visible : Visibility.Collapsed;

            // Falls back to Predefined when no order has been saved. ThemesPanel is still null
            // here, so the call only sets the icon, check marks and tooltip and writes the order
            // back to config, with no reload. With no await reached, the method finishes
            // synchronously inside the constructor.
            UpdateSortButtonIcon(_adHocConfigService.Read().ThemesOrder ?? ThemesOrder.Predefined).ConfigureAwait(true);

            SizeChanged += ThemesToolBar_SizeChanged;
        }

        private void ThemesToolBar_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }

        /// <summary>
        /// Set by the owning view. The search and open-by-type dialogs use it to navigate,
        /// BtnAddDocument uses it to count themes, and Dispose disposes it.
        /// </summary>
        public ThemesCompositeControl ThemesCompositeControl { get; set; }

        /// <summary>
        /// Set by the owning view, and does the loading, reordering and document opening.
        /// UpdateSortButtonIcon accepts it being null, but the click handlers do not.
        /// </summary>
        public ThemesPanel ThemesPanel { get; set; }

        /// <summary>
        /// The theme box beside this tool bar: the themes list, whose selected item is the theme shown.
        /// </summary>
        public System.Windows.Controls.Primitives.Selector CbTheme => ThemesCompositeControl.CtlThemesListView;

        public void ExitSearch()
        {
        }

        /// <summary>
        /// Re-reads the saved order on each call, so the sort tooltip matches the current config.
        /// Its key is the name EnumUtils.FirstName gives for that order, with Predefined as the
        /// default.
        /// </summary>
        public void Localize()
        {
            ToolTipService.SetToolTip(BtnRefresh, "ReloadThemes".GetLocalized());
            ToolTipService.SetToolTip(BtnSearch, "SearchDocs".GetLocalized());
            ToolTipService.SetToolTip(BtnAddTheme, "AddTheme".GetLocalized());
            ToolTipService.SetToolTip(BtnAddDocument, "AddDocumentDotDotDot".GetLocalized());
            ToolTipService.SetToolTip(BtnSort, CalvoVia.Functions.EnumUtils.FirstName(_adHocConfigService.Read().ThemesOrder ?? ThemesOrder.Predefined).GetLocalized());
            ToolTipService.SetToolTip(BtnSendMessage, "SendMessage".GetLocalized());
            ToolTipService.SetToolTip(BtnOpenByType, "OpenExplorer".GetLocalized());
            ToolTipService.SetToolTip(BtnTable, "Table".GetLocalized());
            ToolTipService.SetToolTip(BtnTableRel, "TableRelational".GetLocalized());
            ToolTipService.SetToolTip(BtnGauge, "Gauge".GetLocalized());
            ToolTipService.SetToolTip(BtnGraph, "Graphic".GetLocalized());
            ToolTipService.SetToolTip(BtnGraphMulti, "MultiGraph".GetLocalized());
            ToolTipService.SetToolTip(BtnMap, "Map".GetLocalized());
            ToolTipService.SetToolTip(BtnXylona, "XylonaFile".GetLocalized());
            ToolTipService.SetToolTip(BtnXylonaLocal, "XylonaFileLocal".GetLocalized());
            ToolTipService.SetToolTip(BtnFile, "File".GetLocalized());
            ToolTipService.SetToolTip(BtnFileLocal, "FileLocal".GetLocalized());
        }

        /// <summary>
        /// Disables the button and shows the wait cursor during the reload, so a second click
        /// cannot start an overlapping reload. ConfigureAwait(true) resumes on the UI thread so the
        /// button and cursor can be reset. If the reload throws, these two resets are not reached.
        /// </summary>
        private async void BtnRefreshOnClick(object sender, RoutedEventArgs e)
        {
            BtnRefresh.IsEnabled = false;
            Mouse.OverrideCursor = Cursors.Wait;
            await ThemesPanel.ReloadAndReselectThemes().ConfigureAwait(true);
            BtnRefresh.IsEnabled = true;
            Mouse.OverrideCursor = null;
        }

        private void BtnSortClick(object sender, RoutedEventArgs e)
        {
            // Opens the sort-order popup. Each sort button inside it closes the popup again.
            exportPopup.IsOpen = true;
        }

        /// <summary>
        /// Shows or hides the next and previous document buttons together, using the same
        /// visibility.
        /// </summary>
        public void EnableDisableNextPrev(Visibility visibilityIn)
        {
            BtnNext.Visibility = visibilityIn;
            BtnPre.Visibility = visibilityIn;
        }

        /// <summary>
        /// Loads the full themes list into a new grid and shows it in a modal 1200 by 700 dialog
        /// whose OK button is enabled through grd.canExecute. GetAwaiter().GetResult() makes this
        /// handler block until the list has loaded and the dialog has closed. Only on OK are the
        /// grid's selected theme name and item id passed to the composite control for navigation.
        /// </summary>
        private void BtnSearchOnChecked(object sender, RoutedEventArgs e)
        {
            ThemesGridControl grd = new ThemesGridControl();
            var themesList = ThemesPanel.GetLanravanThemesList(true, "", "").ConfigureAwait(true);
            grd.Init(null, null, themesList.GetAwaiter().GetResult(), _wcfConnector, "", "");
            var dialogTask = _dialogService.ShowDialogWithResultAsync(new DialogPar
            {
                Content = grd,
                DialogType = DialogType.TopLeftMiddleButtonAndBlockMainWindow,
                PrimaryButtonText = "ThemeDoOpen".GetLocalized(),
                CanMaximize = true,
                CanDownSize = false,
                Height = 700,
                Width = 1200,
                CanExecuteOkFunc = grd.canExecute
            }).ConfigureAwait(true);
            if (dialogTask.GetAwaiter().GetResult() == DialogResult.OK)
            {
                grd.GetSelectedThemeAndItem(out var themeName, out var itemid);
                ThemesCompositeControl.ShowThemeAndThemeTreeItem(themeName, itemid);
            }
        }

        /// <summary>
        /// Marks the given order in the UI and saves it. When a panel is attached and needRefresh
        /// is true, it then reloads the themes so the order takes effect. A value outside the five
        /// cases leaves the glyph, check marks and tooltip as they were, but is still saved.
        /// </summary>
        public async Task UpdateSortButtonIcon(ThemesOrder themesOrder, bool needRefresh = true)
        {
            switch (themesOrder)
            {
                case ThemesOrder.Predefined:
                    // Each case sets the button glyph, hides the other four check marks, shows
                    // this order's mark and sets the sort tooltip from the order's enum name.
                    tbBtnReset.Text = "\uE8CB"; 
                    HideAllThemesOrderCheks(ThemesOrder.Predefined);
                    tbPredefinedCheck.Visibility = Visibility.Visible;
                    ToolTipService.SetToolTip(BtnSort, CalvoVia.Functions.EnumUtils.FirstName(ThemesOrder.Predefined).GetLocalized());
                    break;
                case ThemesOrder.Custom:
                    tbBtnReset.Text = "\uE779";
                    HideAllThemesOrderCheks(ThemesOrder.Custom);
                    tbCustomSortCheck.Visibility = Visibility.Visible;
                    ToolTipService.SetToolTip(BtnSort, CalvoVia.Functions.EnumUtils.FirstName(ThemesOrder.Custom).GetLocalized());
                    break;
                case ThemesOrder.Ascending:
                    tbBtnReset.Text = "\uE74B";
                    HideAllThemesOrderCheks(ThemesOrder.Ascending);
                    tbAscendingCheck.Visibility = Visibility.Visible;
                    ToolTipService.SetToolTip(BtnSort, CalvoVia.Functions.EnumUtils.FirstName(ThemesOrder.Ascending).GetLocalized());
                    break;
                case ThemesOrder.PrivateFirst:
                    tbBtnReset.Text = "\uE77B";
                    HideAllThemesOrderCheks(ThemesOrder.PrivateFirst);
                    tbPrivateFirstCheck.Visibility = Visibility.Visible;
                    ToolTipService.SetToolTip(BtnSort, CalvoVia.Functions.EnumUtils.FirstName(ThemesOrder.PrivateFirst).GetLocalized());
                    break;
                case ThemesOrder.Descending:
                    tbBtnReset.Text = "\uE74A";
                    HideAllThemesOrderCheks(ThemesOrder.Descending);
                    tbDescendingCheck.Visibility = Visibility.Visible;
                    ToolTipService.SetToolTip(BtnSort, CalvoVia.Functions.EnumUtils.FirstName(ThemesOrder.Descending).GetLocalized());
                    break;
            }

            // The read-modify-write keeps the other config values. It runs on every call,
            // including the one from the constructor, even when the order has not changed.
            var adhocConfig = _adHocConfigService.Read();
            adhocConfig.ThemesOrder = themesOrder;
            _adHocConfigService.Write(adhocConfig);

            if (ThemesPanel != null && needRefresh)
            {
                await ThemesPanel.ReloadAndReselectThemes();
            }
        }
        /// <summary>
        /// Collapses every check mark except the one for themesOrder, which is left as it was for
        /// the caller to show. Example: Ascending collapses Custom, Descending, PrivateFirst and
        /// Predefined.
        /// </summary>
        private void HideAllThemesOrderCheks( ThemesOrder themesOrder)
        {
            if (themesOrder != ThemesOrder.Custom)
            {
                tbCustomSortCheck.Visibility = Visibility.Collapsed;
            }
            if (themesOrder != ThemesOrder.Ascending)
            {
                tbAscendingCheck.Visibility = Visibility.Collapsed;
            }
            if (themesOrder != ThemesOrder.Descending)
            {
                tbDescendingCheck.Visibility = Visibility.Collapsed;
            }
            if (themesOrder != ThemesOrder.PrivateFirst)
            {
                tbPrivateFirstCheck.Visibility = Visibility.Collapsed;
            }
            if (themesOrder != ThemesOrder.Predefined)
            {
                tbPredefinedCheck.Visibility = Visibility.Collapsed;
            }
        }

        #region Implementation of IDisposable

        /// <summary>
        /// Disposes the managed members once, then tells the GC that no finalization is needed for
        /// this object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool pmDisposing)
        {
            // Makes a repeated Dispose a no-op, so the composite control is disposed at most once
            // from here.
            if (rtDisposed)
            {
                return;
            }

            // Managed members are released only on the Dispose() path. The composite control
            // reference is cleared afterwards, so CbTheme and the handlers that use it cannot be
            // used after disposal.
            if (pmDisposing)
            {
                rtHandle.Dispose();
                if (ThemesCompositeControl != null)
                {
                    ThemesCompositeControl.Dispose();
                }
                ThemesCompositeControl = null;
            }

            rtDisposed = true;
        }

        #endregion
        /// <summary>
        /// Unlike the other sort buttons, Custom makes no reorder call. It only closes the popup
        /// and records the order, and recording the order reloads the themes.
        /// </summary>
        private async void BtnCustomSort_Click(object sender, RoutedEventArgs e)
        {
            exportPopup.IsOpen = false;
            await UpdateSortButtonIcon(ThemesOrder.Custom);
        }

        /// <summary>
        /// Each sort button first reorders through ThemesPanel, then closes the popup and records
        /// the order. UpdateSortButtonIcon then reloads, so the reload always follows the reorder.
        /// </summary>
        private async void BtnAscendingSort_Click(object sender, RoutedEventArgs e)
        {
            await ThemesPanel.ReorderAscendingThemesAsync();
            exportPopup.IsOpen = false;
            await UpdateSortButtonIcon(ThemesOrder.Ascending);
        }

        private async void BtnPrivateSort_Click(object sender, RoutedEventArgs e)
        {
            await ThemesPanel.ReorderPrivateFirstThemesAsync();
            exportPopup.IsOpen = false;
            await UpdateSortButtonIcon(ThemesOrder.PrivateFirst);
        }

        private async void BtnPredefinedSort_Click(object sender, RoutedEventArgs e)
        {
            await ThemesPanel.ReorderThemesAsPredefinedAsync();
            exportPopup.IsOpen = false;
            await UpdateSortButtonIcon(ThemesOrder.Predefined);
        }

        private async void BtnDescendingSort_Click(object sender, RoutedEventArgs e)
        {
            await ThemesPanel.ReorderDescendingThemesAsync();
            exportPopup.IsOpen = false;
            await UpdateSortButtonIcon(ThemesOrder.Descending);
        }

        /// <summary>
        /// Adds a document only when at least one theme exists. With an empty list it shows a
        /// no-theme message instead.
        /// </summary>
        public async void BtnAddDocument_Click(object sender, RoutedEventArgs e)
        {
            if (ThemesCompositeControl.RtLanravanThemesList.Count > 0)
            {
                await ThemesPanel.NewAddDocument();
            }
            else
            {
                // The dialog task is not awaited, so the handler returns while the message is
                // still open.
                _dialogService.ShowDialogWithResultAsync(new DialogPar
                                                         {
                                                             Content = "NoThemeAvailable".GetLocalized(),
                                                             DialogType = DialogType.MessageBoxCancelCloseAbort,
                                                             CanMaximize = false,
                                                             CanResize = false
                                                         }).ConfigureAwait(true);
                }
        }

        /// <summary>
        /// Adding a theme is left to the panel. The constructor's rights check may already have
        /// disabled this button.
        /// </summary>
        public async void BtnAddTheme_Click(object sender, RoutedEventArgs e)
        {
            await ThemesPanel.NewAddThemeAsync();
        }

        private void BtnSendMessage_Click(object sender, RoutedEventArgs e)
        {
            // Builds the message dialog from the composite control's current themes list. The
            // dialog is then shown without waiting for it to close.
            var res = new SendLanravanMessage(ThemesCompositeControl.rtLanravanThemesList, _dialogService);
            _dialogService.ShowDialogWithResultAsync(new DialogPar
            {
                Content = res,
                DialogType = DialogType.MessageBoxCancelCloseAbort,
                CanMaximize = false,
                CanResize = true,
                CanDownSize = false,
                PrimaryButtonText = "Close".GetLocalized(),
                Height = 650,
                Width = 600
            }).ConfigureAwait(true);
        }

        private void BtnNext_Click(object sender, RoutedEventArgs e)
        {
            // Moving to the next document is allowed only when the MDI controller allows one
            // document and exactly one tab is open. A null controller makes both ?. comparisons
            // false, so it goes to the message branch.
            if (ThemesPanel.rtAdhocPageMdiController?.MaxDocs == 1 &&
                    ThemesPanel.rtAdhocPageMdiController?.CountOpenTabs() == 1)
            {
                ThemesPanel.OpenNextDocument();
            }
            else
            {
                // The default message is the max-one text. It switches to the tab-count text when
                // the open tab count is not one, which includes a null controller. Example:
                // MaxDocs 3 with one tab open gives the max-one text, and MaxDocs 1 with no tabs
                // gives the tab-count text.
                var msg = "NoOpenDocMaxOne".GetLocalized();
                if (ThemesPanel.rtAdhocPageMdiController?.CountOpenTabs() != 1)
                {
                    msg = "NoNextOpenDocCountOpenTabs0".GetLocalized();
                }

                _dialogService.ShowDialogWithResultAsync(new DialogPar
                {
                    Content = msg,
                    DialogType = DialogType.MessageBoxCancelCloseAbort,
                    CanMaximize = false,
                    CanResize = false
                }).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Same rule as BtnNext_Click, but for the previous document, and with its own tab-count
        /// message key.
        /// </summary>
        private void BtnPre_Click(object sender, RoutedEventArgs e)
        {
            if (ThemesPanel.rtAdhocPageMdiController?.MaxDocs == 1 &&
                    ThemesPanel.rtAdhocPageMdiController?.CountOpenTabs() == 1)
            {
                ThemesPanel.OpenPreDocument();
            }
            else
            {
                var msg = "NoOpenDocMaxOne".GetLocalized();
                if (ThemesPanel.rtAdhocPageMdiController?.CountOpenTabs() != 1)
                {
                    msg = "NoPrevOpenDocCountOpenTabs0".GetLocalized();
                }

                _dialogService.ShowDialogWithResultAsync(new DialogPar
                {
                    Content = msg,
                    DialogType = DialogType.MessageBoxCancelCloseAbort,
                    CanMaximize = false,
                    CanResize = false
                }).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Uses the same disable-and-wait-cursor guard as refresh and disables BtnRefresh, so a
        /// reload cannot start while the saved documents load.
        /// </summary>
        private async void BtnLoadSavedDocuments_Click(object sender, RoutedEventArgs e)
        {
            BtnRefresh.IsEnabled = false;
            Mouse.OverrideCursor = Cursors.Wait;
            await ThemesPanel.OpenSavedDocs(true);
            BtnRefresh.IsEnabled = true;
            Mouse.OverrideCursor = null;
        }

        private void BtnOpenByType_Click(object sender, RoutedEventArgs e)
        {
            // Opens the popup that holds the open-by-type buttons.
            doctypePopup.IsOpen = true;
        }

        private void BtnTable_Click(object sender, RoutedEventArgs e)
        {
            // Each open-by-type handler checks its user right first. Without the right, a message
            // that is not awaited tells the user to ask an admin. With it, OpenbyType shows the
            // grid set up for that item type.
            if (!_wcfConnector.ExtendedUserInfos.UserInfos.HasSyreVoTable)
            {
                var msgnoright = "NoTableRightAskAdmin".GetLocalized();
                _dialogService.ShowDialogWithResultAsync(new DialogPar
                {
                    Content = msgnoright,
                    DialogType = DialogType.MessageBoxCancelCloseAbort,
                    CanMaximize = false,
                    CanResize = false
                }).ConfigureAwait(true);
            }
            else
            {
                OpenbyType(ELanravanThemeItemType.Table);
            }
        }

        private void BtnGraph_Click(object sender, RoutedEventArgs e)
        {
            // Single graphics and multi-charts both need the HasSyreVoGraphics right.
            if (!_wcfConnector.ExtendedUserInfos.UserInfos.HasSyreVoGraphics)
            {
                var msgnoright = "NoGraphRightAskAdmin".GetLocalized();
                _dialogService.ShowDialogWithResultAsync(new DialogPar
                {
                    Content = msgnoright,
                    DialogType = DialogType.MessageBoxCancelCloseAbort,
                    CanMaximize = false,
                    CanResize = false
                }).ConfigureAwait(true);
            }
            else
            {
                OpenbyType(ELanravanThemeItemType.Graphics);
            }
        }

        private void BtnGauge_Click(object sender, RoutedEventArgs e)
        {
            // Gauge items need the HasSyreVoTacho right.
            if (!_wcfConnector.ExtendedUserInfos.UserInfos.HasSyreVoTacho)
            {
                var msgnoright = "NoGaugeRightAskAdmin".GetLocalized();
                _dialogService.ShowDialogWithResultAsync(new DialogPar
                {
                    Content = msgnoright,
                    DialogType = DialogType.MessageBoxCancelCloseAbort,
                    CanMaximize = false,
                    CanResize = false
                }).ConfigureAwait(true);
            }
            else
            {
                OpenbyType(ELanravanThemeItemType.Gauge);
            }
        }

        private void BtnMap_Click(object sender, RoutedEventArgs e)
        {
            // Map items need the HasSyreVoMaps right.
            if (!_wcfConnector.ExtendedUserInfos.UserInfos.HasSyreVoMaps)
            {
                var msgnoright = "NoMapRightAskAdmin".GetLocalized();
                _dialogService.ShowDialogWithResultAsync(new DialogPar
                {
                    Content = msgnoright,
                    DialogType = DialogType.MessageBoxCancelCloseAbort,
                    CanMaximize = false,
                    CanResize = false
                }).ConfigureAwait(true);
            }
            else
            {
                OpenbyType(ELanravanThemeItemType.Map);
            }
        }

        /// <summary>
        /// Same flow as the search dialog, except the grid is set up with InitByType for typeIn. It
        /// blocks until the list has loaded and the dialog has returned, and navigates only on OK.
        /// </summary>
        private void OpenbyType(ELanravanThemeItemType typeIn)
        {
            ThemesGridControl grd = new ThemesGridControl();
            var themesList = ThemesPanel.GetLanravanThemesList(true, "", "").ConfigureAwait(true);
            grd.InitByType(null, null, themesList.GetAwaiter().GetResult(), _wcfConnector, "", "", typeIn);
            var dialogTask = _dialogService.ShowDialogWithResultAsync(new DialogPar
            {
                Content = grd,
                DialogType = DialogType.TopLeftMiddleButtonAndBlockMainWindow,
                PrimaryButtonText = "ThemeDoOpen".GetLocalized(),
                CanMaximize = true,
                CanDownSize = false,
                Height = 700,
                Width = 1200,
                CanExecuteOkFunc = grd.canExecute
            }).ConfigureAwait(true);
            if (dialogTask.GetAwaiter().GetResult() == DialogResult.OK)
            {
                grd.GetSelectedThemeAndItem(out var themeName, out var itemid);
                ThemesCompositeControl.ShowThemeAndThemeTreeItem(themeName, itemid);
            }
        }

        private void BtnTableRel_Click(object sender, RoutedEventArgs e)
        {
            // Relational tables need the same HasSyreVoTable right as plain tables.
            if (!_wcfConnector.ExtendedUserInfos.UserInfos.HasSyreVoTable)
            {
                var msgnoright = "NoTableRightAskAdmin".GetLocalized();
                _dialogService.ShowDialogWithResultAsync(new DialogPar
                {
                    Content = msgnoright,
                    DialogType = DialogType.MessageBoxCancelCloseAbort,
                    CanMaximize = false,
                    CanResize = false
                }).ConfigureAwait(true);
            }
            else
            {
                OpenbyType(ELanravanThemeItemType.TableRelational);
            }
        }

        private void BtnXylona_Click(object sender, RoutedEventArgs e)
        {
            // Both Xylona buttons need HasXylona. This one opens Report items, and the local one
            // opens ReportLocal items.
            if (!_wcfConnector.ExtendedUserInfos.UserInfos.HasXylona)
            {
                var msgnoright = "NoXylonaRightAskAdmin".GetLocalized();
                _dialogService.ShowDialogWithResultAsync(new DialogPar
                {
                    Content = msgnoright,
                    DialogType = DialogType.MessageBoxCancelCloseAbort,
                    CanMaximize = false,
                    CanResize = false
                }).ConfigureAwait(true);
            }
            else
            {
                OpenbyType(ELanravanThemeItemType.Report);
            }
        }

        private void BtnXylonaLocal_Click(object sender, RoutedEventArgs e)
        {
            if (!_wcfConnector.ExtendedUserInfos.UserInfos.HasXylona)
            {
                var msgnoright = "NoXylonaRightAskAdmin".GetLocalized(); 
                _dialogService.ShowDialogWithResultAsync(new DialogPar
                {
                    Content = msgnoright,
                    DialogType = DialogType.MessageBoxCancelCloseAbort,
                    CanMaximize = false,
                    CanResize = false
                }).ConfigureAwait(true);
            }
            else
            {
                OpenbyType(ELanravanThemeItemType.ReportLocal);
            }
        }
        /// <summary>
        /// File and local file items open with no rights check.
        /// </summary>
        private void BtnFile_Click(object sender, RoutedEventArgs e)
        {
            OpenbyType(ELanravanThemeItemType.File);
                   }
        private void BtnFileLocal_Click(object sender, RoutedEventArgs e)
        {
            OpenbyType(ELanravanThemeItemType.FileLocal);
        }
        private void BtnGraphMulti_Click(object sender, RoutedEventArgs e)
        {
            // Multi-charts need the same graphics right as single graphics, and open as
            // Multicharts items.
            if (!_wcfConnector.ExtendedUserInfos.UserInfos.HasSyreVoGraphics)
            {
                var msgnoright = "NoGraphRightAskAdmin".GetLocalized();
                _dialogService.ShowDialogWithResultAsync(new DialogPar
                {
                    Content = msgnoright,
                    DialogType = DialogType.MessageBoxCancelCloseAbort,
                    CanMaximize = false,
                    CanResize = false
                }).ConfigureAwait(true);
            }
            else
            {
                OpenbyType(ELanravanThemeItemType.Multicharts);
            }
        }
    }
}
