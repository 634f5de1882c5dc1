using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.Localization;
using SolriNia.WPF.Document;
using SolriNia.WPF.Helpers;
using BelveRio.Infrastructure;
using BelveRio.Models;
using PrinoVia;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Server;
using CalvoVia.Themes;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using Unity;

namespace SolriNia.WPF.Theme
{
    /// <summary>
    /// The themes panel's content: the list of themes above the item tree of the selected theme.
    /// Opens theme items as documents through the page controller.
    /// </summary>
    public partial class ThemesCompositeControl : UserControl, IDisposable
    {
        /// <summary>
        /// The themes shown in the list, in the order the panel passed them.
        /// </summary>
        public ObservableCollection<LanravanTheme> rtLanravanThemesList = new ObservableCollection<LanravanTheme>();

        private WcfConnector rtWcfConnector;

        private AdhocPageMdiController rtAdhocPageMdiController;

        private LanravanTheme rtSelectedTheme;

        private string rtSelectedThemeItemResourceId = string.Empty;

        private bool rtInitializing;

        private bool rtDisposed;

        private LanravanThemeItem rtCopiedThemeItem;

        private LanravanTheme rtCopiedThemeItemTheme;

        public ThemesCompositeControl()
        {
            InitializeComponent();
            CtlThemeItemsTree.DeleteEventHandler = DeleteThemeItem;
            CtlThemeItemsTree.ShowPropsEventHandler = ShowThemeItemProperties;
            CtlThemeItemsTree.CopyEventHandler = CopyThemeItem;
            CtlThemeItemsTree.PasteEventHandler = PasteThemeItem;
            // A double-click opens a document as Enter does; the tree itself only toggles chapters on it.
            CtlThemeItemsTree.TreeGrid.CellDoubleTapped += (pmSender, pmE) => _ = ShowThemeItem(pmE.Record as LanravanThemeItem, rtSelectedTheme, rtSelectedTheme?.ThemeItems.IndexOf(pmE.Record as LanravanThemeItem) ?? -1);
        }

        public ThemesPanel ThemesPanel { get; private set; }

        public ObservableCollection<LanravanTheme> RtLanravanThemesList
        {
            get { return rtLanravanThemesList; }
        }

        /// <summary>
        /// Fills the list with the themes and shows the theme and item asked for; with pmOpenDoc
        /// the item is opened as a document too.
        /// </summary>
        public async Task Init(ThemesPanel pmThemesPanel, List<LanravanTheme> pmLanravanThemesList, WcfConnector pmWcfConnector,
            AdhocPageMdiController pmAdhocPageMdiController, string pmThemeToSelectCaption, string pmThemeItemToSelectResourceId, bool pmOpenDoc = false)
        {
            ThemesPanel = pmThemesPanel;
            rtWcfConnector = pmWcfConnector;
            rtAdhocPageMdiController = pmAdhocPageMdiController;
            rtLanravanThemesList = new ObservableCollection<LanravanTheme>(pmLanravanThemesList ?? new List<LanravanTheme>());

            rtInitializing = true;
            CtlThemesListView.ItemsSource = null;
            CtlThemesListView.ItemsSource = rtLanravanThemesList;
            rtInitializing = false;

            // Without a caption the theme selected before stays selected, else the first theme.
            string lcThemeCaption = !string.IsNullOrEmpty(pmThemeToSelectCaption)
                ? pmThemeToSelectCaption
                : rtSelectedTheme?.Caption ?? rtLanravanThemesList.FirstOrDefault()?.Caption;

            if (!string.IsNullOrEmpty(lcThemeCaption))
            {
                await ShowThemeAndThemeTreeItem(lcThemeCaption, pmThemeItemToSelectResourceId, pmOpenDoc).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Returns the theme with the caption, or null.
        /// </summary>
        public LanravanTheme GetTheme(string pmCaption)
        {
            return rtLanravanThemesList.FirstOrDefault(x => x.Caption != null && x.Caption.Equals(pmCaption));
        }

        public LanravanTheme GetSelectedTheme()
        {
            return rtSelectedTheme;
        }

        /// <summary>
        /// Returns the theme item with the resource id from any theme, or null.
        /// </summary>
        public LanravanThemeItem GetThemeItem(string pmResourceId)
        {
            foreach (LanravanTheme lcTheme in rtLanravanThemesList)
            {
                LanravanThemeItem lcItem = lcTheme.ThemeItems?.FirstOrDefault(x => x.ResourceID != null && x.ResourceID.Equals(pmResourceId));
                if (lcItem != null)
                {
                    return lcItem;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the caption of the theme that holds the item with the resource id, or an empty
        /// string.
        /// </summary>
        public string GetLanravanTheme(string pmResourceId)
        {
            foreach (LanravanTheme lcTheme in rtLanravanThemesList)
            {
                if (lcTheme.ThemeItems != null && lcTheme.ThemeItems.Any(x => x.ResourceID != null && x.ResourceID.Equals(pmResourceId)))
                {
                    return lcTheme.Caption;
                }
            }

            return string.Empty;
        }

        public void GetSelectedThemeAndItem(out string pmThemeCaption, out string pmThemeItemResourceId)
        {
            pmThemeCaption = rtSelectedTheme?.Caption ?? string.Empty;
            pmThemeItemResourceId = (CtlThemeItemsTree.TreeGrid.SelectedItem as LanravanThemeItem)?.ResourceID ?? rtSelectedThemeItemResourceId;
        }

        public void ClearSelection()
        {
            CtlThemeItemsTree.TreeGrid.SelectedItem = null;
            rtSelectedThemeItemResourceId = string.Empty;
        }

        /// <summary>
        /// Writes the current order of the themes to the themes config file, and with
        /// pmSaveExpanded the expanded nodes and scroll positions of the trees as well.
        /// </summary>
        public void SaveSortedThemeNames(bool pmSaveExpanded)
        {
            IThemesConfigService lcThemesConfigService = StaticInstances.Container.Resolve<IThemesConfigService>();
            ThemesConfigModel lcThemesConfig = lcThemesConfigService.Read(lcThemesConfigService.ThemesFileConfigPath, false, false);
            lcThemesConfig.ThemesConfig.SortedThemeNames = rtLanravanThemesList.Select(x => new SimpleTheme(x)).ToList();
            if (pmSaveExpanded && lcThemesConfig.ThemesConfig.LanravanThemesExpanded != null)
            {
                lcThemesConfig.ThemesConfig.LanravanThemesExpanded.RemoveUnknownThemes(rtLanravanThemesList.ToList());
                lcThemesConfig.ThemesConfig.LanravanThemesExpanded.RemoveEmptyThemes();
            }

            lcThemesConfigService.Write(lcThemesConfig, lcThemesConfigService.ThemesFileConfigPath);
        }

        /// <summary>
        /// Opens again the documents that were open when the program was closed, if the adhoc
        /// configuration asks for it or pmForceReload is set.
        /// </summary>
        public async Task OpenSavedDocs(bool pmForceReload = false)
        {
            AdhocConfigModel lcAdhocConfig = StaticInstances.Container.Resolve<IAdhocConfigService>().Read(false);
            if (lcAdhocConfig?.OpenDocs == null || (!lcAdhocConfig.ReOpenDocs && !pmForceReload))
            {
                return;
            }

            foreach (string lcKey in lcAdhocConfig.OpenDocs.ToList())
            {
                if (AdhocPageMdiController.IsValidDocumentKey(lcKey))
                {
                    await ShowThemeAndThemeTreeItem(AdhocPageMdiController.GetThemeFromDocumentKey(lcKey),
                        AdhocPageMdiController.GetResourceIDFromDocumentKey(lcKey), true).ConfigureAwait(true);
                }
            }
        }

        /// <summary>
        /// Selects the theme in the list, shows its item tree with the item selected and, with
        /// pmOpenDoc, opens the item. Without a theme caption the theme is found by the item's
        /// resource id.
        /// </summary>
        public async Task ShowThemeAndThemeTreeItem(string pmThemeCaption, string pmThemeItemResourceId, bool pmOpenDoc = true,
            AllPowerResult pmAllPowerResult = null, string pmLanguageText = null)
        {
            if (string.IsNullOrEmpty(pmThemeCaption) && !string.IsNullOrEmpty(pmThemeItemResourceId))
            {
                pmThemeCaption = GetLanravanTheme(pmThemeItemResourceId);
            }

            LanravanTheme lcTheme = GetTheme(pmThemeCaption);
            if (lcTheme == null)
            {
                return;
            }

            ShowTheme(lcTheme, pmThemeItemResourceId);

            if (pmOpenDoc && !string.IsNullOrEmpty(pmThemeItemResourceId))
            {
                LanravanThemeItem lcItem = lcTheme.ThemeItems.FirstOrDefault(x => x.ResourceID != null && x.ResourceID.Equals(pmThemeItemResourceId));
                if (lcItem != null)
                {
                    await ShowThemeItem(lcItem, lcTheme, lcTheme.ThemeItems.IndexOf(lcItem), pmAllPowerResult).ConfigureAwait(true);
                }
            }
        }

        /// <summary>
        /// Opens the theme item in its document tab; a tab already open for the item is
        /// activated. With pmAllPowerResult the document shows that result instead of loading it.
        /// </summary>
        public async Task ShowThemeItem(LanravanThemeItem pmLanravanThemeItem, LanravanTheme pmLanravanTheme, int pmThemeItemIndex,
            AllPowerResult pmAllPowerResult = null)
        {
            if (pmLanravanThemeItem == null || pmLanravanTheme == null || rtAdhocPageMdiController == null
                || pmLanravanThemeItem.Type == ELanravanThemeItemType.Chapter)
            {
                return;
            }

            rtSelectedThemeItemResourceId = pmLanravanThemeItem.ResourceID;
            string lcKey = AdhocPageMdiController.CreateDocumentKey(pmLanravanTheme.Caption, pmLanravanThemeItem.ResourceID);
            ContentControl lcContainer = rtAdhocPageMdiController.GetDocumentContainer(lcKey, pmLanravanThemeItem.Caption,
                pmLanravanThemeItem.Type, pmLanravanThemeItem.GroupId ?? string.Empty, pmLanravanThemeItem.ResourceID ?? string.Empty);
            if (lcContainer == null || lcContainer.Content is DocumentViewControl)
            {
                return;
            }

            DocumentViewControl lcDocumentViewControl = new DocumentViewControl();
            lcContainer.Content = lcDocumentViewControl;
            bool lcReadOnly = !UserInfosAcessHelper.AllowChangingDocProps(pmLanravanTheme, rtWcfConnector.ExtendedUserInfos.UserInfos);
            if (pmAllPowerResult != null)
            {
                await lcDocumentViewControl.InitAsync(pmAllPowerResult, pmLanravanThemeItem.Type, this, pmLanravanTheme, pmLanravanThemeItem).ConfigureAwait(true);
            }
            else
            {
                await lcDocumentViewControl.InitAsync(this, pmLanravanTheme, pmLanravanThemeItem, rtWcfConnector, rtAdhocPageMdiController, lcReadOnly).ConfigureAwait(true);
            }
        }

        public async Task<AllPowerResult> GetAllPowerResultByServerActionAsync(ServerAction pmServerAction)
        {
            return await rtWcfConnector.GetAllPowerResultByServerActionAsync(pmServerAction).ConfigureAwait(true);
        }

        /// <summary>
        /// Reloads the themes after a document was saved and selects the saved item again.
        /// </summary>
        public async Task RefreshAfterSave(bool pmReloadThemes, string pmThemeItemResourceId)
        {
            string lcThemeCaption = GetLanravanTheme(pmThemeItemResourceId);
            if (string.IsNullOrEmpty(lcThemeCaption))
            {
                lcThemeCaption = rtSelectedTheme?.Caption ?? string.Empty;
            }

            if (pmReloadThemes && ThemesPanel != null)
            {
                await ThemesPanel.RefreshThemes(false, lcThemeCaption, pmThemeItemResourceId, false).ConfigureAwait(true);
            }
            else
            {
                await ShowThemeAndThemeTreeItem(lcThemeCaption, pmThemeItemResourceId, false).ConfigureAwait(true);
            }
        }

        private void ShowTheme(LanravanTheme pmLanravanTheme, string pmThemeItemResourceId)
        {
            rtSelectedTheme = pmLanravanTheme;
            rtSelectedThemeItemResourceId = pmThemeItemResourceId ?? string.Empty;

            rtInitializing = true;
            CtlThemesListView.SelectedItem = pmLanravanTheme;
            rtInitializing = false;
            CtlThemesListView.ScrollIntoView(pmLanravanTheme);

            IThemesConfigService lcThemesConfigService = StaticInstances.Container.Resolve<IThemesConfigService>();
            ThemesConfigModel lcThemesConfig = lcThemesConfigService.Read(lcThemesConfigService.ThemesFileConfigPath, false, false);
            if (lcThemesConfig.ThemesConfig.LanravanThemesExpanded == null)
            {
                lcThemesConfig.ThemesConfig.LanravanThemesExpanded = new LanravanThemesExpanded();
            }

            LanravanThemeItemExpanded lcExpanded = lcThemesConfig.ThemesConfig.LanravanThemesExpanded.GetLanravanThemeItemExpanded(pmLanravanTheme.Caption);
            CtlThemeItemsTree.Init(this, pmLanravanTheme, rtSelectedThemeItemResourceId, lcExpanded);
        }

        private bool AllowChangingSelectedTheme()
        {
            return rtSelectedTheme != null && UserInfosAcessHelper.AllowChangingDocProps(rtSelectedTheme, rtWcfConnector.ExtendedUserInfos.UserInfos);
        }

        /// <summary>
        /// Deletes the selected theme item on the server after the user confirms, then reloads the themes.
        /// </summary>
        private async void DeleteThemeItem(object pmSender, EventArgs pmE)
        {
            if (CtlThemeItemsTree.TreeGrid.SelectedItem is not LanravanThemeItem lcItem || !AllowChangingSelectedTheme())
            {
                return;
            }

            IDialogService lcDialogService = StaticInstances.Container.Resolve<IDialogService>();
            if (await lcDialogService.ShowContentDialogWithResultAsync(lcItem.Caption, "Delete".GetLocalized(), "Delete".GetLocalized(),
                    "cancel".GetLocalized(), 400, 200).ConfigureAwait(true) != DialogResult.Ok)
            {
                return;
            }

            await GetAllPowerResultByServerActionAsync(ServerActionHelper.CreateDeleteDocServerAction(lcItem, rtSelectedTheme)).ConfigureAwait(true);
            await RefreshAfterSave(true, string.Empty).ConfigureAwait(true);
        }

        /// <summary>
        /// Shows the properties of the selected theme item; where the user may change them, the changes are
        /// sent to the server and the themes reloaded.
        /// </summary>
        private async void ShowThemeItemProperties(object pmSender, EventArgs pmE)
        {
            if (CtlThemeItemsTree.TreeGrid.SelectedItem is not LanravanThemeItem lcItem || rtSelectedTheme == null)
            {
                return;
            }

            bool lcReadOnly = !AllowChangingSelectedTheme();
            var lcEditDocument = new ThemeEditDocument(lcItem, rtSelectedTheme, !string.IsNullOrEmpty(lcItem.FileName), null, rtWcfConnector);
            await lcEditDocument.SetDataAsync(rtWcfConnector, lcReadOnly).ConfigureAwait(true);

            DialogResult lcResult = await StaticInstances.Container.Resolve<IDialogService>().ShowDialogWithResultAsync(new DialogPar
            {
                Content = lcEditDocument,
                DialogType = lcReadOnly ? DialogType.Ok : DialogType.OkCancel,
                CanDownSize = false,
                CanMaximize = false,
                Width = 600,
                Height = 300,
                CanExecuteOkFunc = lcReadOnly ? null : lcEditDocument.canExecute
            }).ConfigureAwait(true);

            if (lcResult == DialogResult.Ok && !lcReadOnly)
            {
                await GetAllPowerResultByServerActionAsync(ServerActionHelper.CreateChangeThemeItemPropertiesServerAction(lcEditDocument.GetData(), rtSelectedTheme)).ConfigureAwait(true);
                await RefreshAfterSave(true, lcItem.ResourceID).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Remembers the selected theme item and its theme for a later paste.
        /// </summary>
        private void CopyThemeItem(object pmSender, EventArgs pmE)
        {
            if (CtlThemeItemsTree.TreeGrid.SelectedItem is LanravanThemeItem lcItem && rtSelectedTheme != null)
            {
                rtCopiedThemeItem = lcItem;
                rtCopiedThemeItemTheme = rtSelectedTheme;
            }
        }

        /// <summary>
        /// Copies the remembered theme item on the server behind the selected item of the shown theme, then
        /// reloads the themes.
        /// </summary>
        private async void PasteThemeItem(object pmSender, EventArgs pmE)
        {
            if (rtCopiedThemeItem == null || !AllowChangingSelectedTheme())
            {
                return;
            }

            var lcDestItem = CtlThemeItemsTree.TreeGrid.SelectedItem as LanravanThemeItem;
            await GetAllPowerResultByServerActionAsync(ServerActionHelper.CreateCopyOrMoveThemeItemServerAction(rtCopiedThemeItem, rtSelectedTheme,
                rtCopiedThemeItemTheme, lcDestItem, false, false)).ConfigureAwait(true);
            await RefreshAfterSave(true, string.Empty).ConfigureAwait(true);
        }

        private void CtlThemesListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!rtInitializing && CtlThemesListView.SelectedItem is LanravanTheme lcTheme && lcTheme != rtSelectedTheme)
            {
                ShowTheme(lcTheme, string.Empty);
            }
        }

        public void Dispose()
        {
            if (rtDisposed)
            {
                return;
            }

            CtlThemeItemsTree?.Dispose();
            rtLanravanThemesList = new ObservableCollection<LanravanTheme>();
            rtDisposed = true;
            GC.SuppressFinalize(this);
        }
    }
}
