/*
 * Hosts the themes panel. It loads themes from the server connector, filters them by public flag
 * and user rights, caches the result in rtLanravanThemesList, and hands that list to a
 * ThemesCompositeControl placed in the Themes content area. Most navigation methods (show, reload,
 * open saved docs) first check that Themes.Content is that composite control and delegate to it,
 * so they do nothing until the parameterless Init() has run. Colors come from static brushes that
 * ApplyAppGuiAppearances overwrites from server appearance settings and pushes onto the tree, list
 * and toolbars. The reorder methods rewrite the sorted theme names in the themes config file and
 * re-initialize the tree, while the add methods send server actions and then reload.
 */
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Presentation.Server;
using GalmeVo.WPF.StaticHelpers;
using SolriNia.WPF.Helpers;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using BelveRio.Models;
using VelnoNia;
using VelnoNia.CtrlInterfaces;
using PrinoVia;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Appearance;
using CalvoVia.MetaInfos;
using CalvoVia.Server;
using CalvoVia.Themes;
using TalveTroLanguage;
using Syncfusion.Windows.Controls.Input;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Unity;
using StyleHelper = GalmeVo.WPF.StaticHelpers.StyleHelper;
using ServerActionHelper = SolriNia.WPF.Helpers.ServerActionHelper;

namespace SolriNia.WPF.Theme
{
    /// <summary>
    /// Interaction logic for ThemesPanel.xaml
    /// </summary>
    public partial class ThemesPanel : UserControl, IDisposable, IThemesPanel
    {
        /// <summary>
        /// Cached, filtered theme list, null until the first load. GetLanravanThemesList and the
        /// reorder methods replace it. The same reference is handed to the add dialogs as
        /// LanravanThemes, so Dispose clearing it also empties their view.
        /// </summary>
        private List<LanravanTheme> rtLanravanThemesList;

        /// <summary>
        /// Resolved in the constructor, re-resolved lazily in GetLanravanThemesList when null, and
        /// replaced by the Init overload that takes a connector.
        /// </summary>
        private WcfConnector rtWcfConnector;

        /// <summary>
        /// Static, so one set of brushes is shared by every panel instance. A change made by
        /// ApplyAppGuiAppearances affects all panels painted afterwards. Default is an opaque dark
        /// gray-blue.
        /// </summary>
        public static SolidColorBrush ThemePanelBackground = new SolidColorBrush(
            Color.FromArgb(255, 63, 79, 90));

        public static SolidColorBrush ThemePanelForeground = new SolidColorBrush(
            Color.FromArgb(255, 255, 255, 255));

        /// <summary>
        /// Used only for the grid splitter of the composite control. Replaced from the
        /// AdhocSplitterStyle appearance.
        /// </summary>
        public static SolidColorBrush ThemeSplitterBackground = new SolidColorBrush(
            Color.FromArgb(255, 63, 79, 90));

        /// <summary>
        /// Replaced from the AdhocDockingmanager appearance in ApplyAppGuiAppearances. This class
        /// does not paint any control with it.
        /// </summary>
        public static SolidColorBrush DockingManagerBackground = System.Windows.Media.Brushes.White;

        /// <summary>
        /// Taken from StaticInstances during field initialization, which runs before the
        /// constructor body, so the constructor can resolve services from it.
        /// </summary>
        private readonly IUnityContainer _container = StaticInstances.Container;

        public readonly IThemesConfigService _themeConfigService;

        private readonly IDialogService _dialogService;

        private readonly WcfServerFunctions _wcfServerFunctions;

        private readonly IAdhocConfigService _adHocConfigService;

        /// <summary>
        /// Set only by Init(WcfConnector, AdhocPageMdiController). GetSelectedDocumentControl,
        /// SynchronizeToSelectedDocument and the Next/Prev visibility check all depend on that call
        /// having happened.
        /// </summary>
        public AdhocPageMdiController rtAdhocPageMdiController
        {
            get;
            private set;
        }

        /// <summary>
        /// Created in the parameterless Init and also stored as Themes.Content.
        /// ApplyAppGuiAppearances repaints it only when it is non-null.
        /// </summary>
        public ThemesCompositeControl ThemesCompositeControl;

        /// <summary>
        /// Copy of the adhoc config ElementSettings, filled by HasPreSettings and read by
        /// GetPreSettingViewnodeId. Each entry is split on ';', and entries with at least four
        /// parts map database, dimension and view ids to a preselected element id.
        /// </summary>
        private List<string> preSettings;

        /// <summary>
        /// Initializes a new instance of the <see cref="ThemesPanel"/> class.
        /// </summary>
        public ThemesPanel()
        {
            // InitializeComponent must run first so that the toolbar controls exist before
            // SetToolBarButtons or ApplyAppGuiAppearances touch them.
            InitializeComponent();
            this._themeConfigService = this._container.Resolve<IThemesConfigService>();
            this._dialogService = this._container.Resolve<IDialogService>();
            this._wcfServerFunctions = this._container.Resolve<WcfServerFunctions>();
            this._adHocConfigService = this._container.Resolve<IAdhocConfigService>();
            this.rtWcfConnector = this._container.Resolve<IWcfConnector>() as WcfConnector;
            // The null-conditional Count makes a null list and an empty list both take the else
            // branch.
            if (this.rtWcfConnector.StarGenSettings.AppGuiAppearances?.Count > 0)
            {
                // At construction time ThemesCompositeControl is still null, so this only updates
                // the static brushes and the toolbar buttons. The reload it starts finds no
                // composite control and does nothing.
                this.ApplyAppGuiAppearances();
            }
            else
            {
                // Without any appearances, dark icons are switched off and the buttons are painted
                // with the default brushes.
                this.rtWcfConnector.StarGenSettings.AppGuiUseDarkIcons = false;
                this.SetToolBarButtons();
            }
        }

        /// <summary>
        /// Delegates to the controller, so it needs the Init overload that sets
        /// rtAdhocPageMdiController.
        /// </summary>
        public ContentControl GetSelectedDocumentControl()
        {
            return this.rtAdhocPageMdiController.GetSelectedDocumentControl();
        }

        /// <summary>
        /// Tri-state filter for GetLanravanThemesList. Null disables public filtering, false hides
        /// public themes and items unless the theme contains the chosen caption or resource id, and
        /// true shows everything.
        /// </summary>
        public bool? ShowPublicThemes
        {
            get;
            set;
        }

        public bool? OnlyObjectsIn
        {
            get;
            set;
        }

        /// <summary>
        /// Creates the composite control and wires both toolbars to it and to this panel. It must
        /// run before any method that tests Themes.Content, and before the Init overload that loads
        /// themes into the tree.
        /// </summary>
        public void Init()
        {
            this.ThemesCompositeControl = new ThemesCompositeControl();
            this.Themes.Content = this.ThemesCompositeControl;
            this.CtlToolBar.ThemesCompositeControl = this.ThemesCompositeControl;
            this.CtlToolBar.ThemesPanel = this;
            this.CtlToolBar.ThemeToolBarGrid.Background = ThemePanelBackground;
            this.CtlToolBarLeft.ThemesCompositeControl = this.ThemesCompositeControl;
            this.CtlToolBarLeft.ThemesPanel = this;
            this.CtlToolBarLeft.ThemeToolBarGrid.Background = ThemePanelBackground;
            this.Localize();
        }

        /// <summary>
        /// Looks up three appearance entries by AppKey and replaces a brush only when the matching
        /// color is not empty, so missing or empty colors keep the previous brush. It then repaints
        /// the composite control (if it exists) and the toolbars, and reloads the themes.
        /// </summary>
        public void ApplyAppGuiAppearances()
        {
            if (this.rtWcfConnector.StarGenSettings.AppGuiAppearances == null)
            {
                return;
            }

            // FirstOrDefault takes the first entry when several share the key, and yields null
            // when none does, which skips that block.
            PresAppearance lcAppearance =
                this.rtWcfConnector.StarGenSettings.AppGuiAppearances.Where(x => x.AppKey == "AdhocStyle")
                    .FirstOrDefault();
            if (lcAppearance != null)
            {
                if (!lcAppearance.BackColor.isEmpty)
                {
                    ThemePanelBackground = StyleHelper.GetSolidColorBrushFromArgbColor(lcAppearance.BackColor);
                }

                if (!lcAppearance.ForeColor.isEmpty)
                {
                    ThemePanelForeground = StyleHelper.GetSolidColorBrushFromArgbColor(lcAppearance.ForeColor);
                }
            }

            lcAppearance = this.rtWcfConnector.StarGenSettings.AppGuiAppearances
                .Where(x => x.AppKey == "AdhocSplitterStyle").FirstOrDefault();
            if (lcAppearance != null)
            {
                if (!lcAppearance.BackColor.isEmpty)
                {
                    ThemeSplitterBackground = StyleHelper.GetSolidColorBrushFromArgbColor(lcAppearance.BackColor);
                }
            }

            lcAppearance = this.rtWcfConnector.StarGenSettings.AppGuiAppearances
                .Where(x => x.AppKey == "AdhocDockingmanager").FirstOrDefault();
            if (lcAppearance != null)
            {
                if (!lcAppearance.BackColor.isEmpty)
                {
                    DockingManagerBackground = StyleHelper.GetSolidColorBrushFromArgbColor(lcAppearance.BackColor);
                }
            }

            if (this.ThemesCompositeControl != null)
            {
                this.ThemesCompositeControl.CtlThemeItemsTree.Background = ThemePanelBackground;
                this.ThemesCompositeControl.CtlThemeItemsTree.Foreground = ThemePanelForeground;
                this.ThemesCompositeControl.CtlGridSplitter.Background = ThemeSplitterBackground;
                var lcBrush = ThemePanelBackground as Brush;
                // Chained assignment gives GrdAll and CtlTreeGrid the same background brush.
                this.ThemesCompositeControl.CtlThemeItemsTree.GrdAll.Background = this.ThemesCompositeControl.CtlThemeItemsTree
                    .CtlTreeGrid.Background = lcBrush;
                this.ThemesCompositeControl.CtlThemeItemsTree.CtlTreeGrid.Foreground = ThemePanelForeground;
                this.ThemesCompositeControl.CtlThemeItemsTree.TblTheme.Foreground = ThemePanelForeground;
                this.CtlToolBar.ThemeToolBarGrid.Background = ThemePanelBackground;
                this.CtlToolBarLeft.ThemeToolBarGrid.Background = ThemePanelBackground;
                this.ThemesCompositeControl.CtlThemesListView.Background = ThemePanelBackground;
                this.ThemesCompositeControl.CtlThemesListView.Foreground = ThemePanelForeground;
            }

            this.SetToolBarButtons();
            // The returned Task is not awaited, so this method returns before the reload and
            // reselection have finished.
            this.ReloadAndReselectThemes();
        }

        /// <summary>
        /// This overload only enables or disables the two button stack panels of the left toolbar.
        /// The parameterless overload repaints them instead.
        /// </summary>
        public void SetToolBarButtons(bool isEnabled)
        {
            this.CtlToolBarLeft.spThemesToolBarButtons.IsEnabled = isEnabled;
            this.CtlToolBarLeft.spThemesToolBarButtons2.IsEnabled = isEnabled;
        }

        /// <summary>
        /// Repaints every left toolbar button with the current static brushes. It is called again
        /// after appearance changes, ClearSelection and OpenThemeAndThemeItem so the buttons follow
        /// the brushes.
        /// </summary>
        public void SetToolBarButtons()
        {
            var lcForeground = ThemePanelForeground as Brush;
            var lcBackground = ThemePanelBackground as Brush;

            // Chained assignments here and below give each group of buttons one shared brush.
            this.CtlToolBarLeft.BtnSearch.Background = this.CtlToolBarLeft.BtnSort.Background = lcBackground;
            this.CtlToolBarLeft.BtnRefresh.Background = ThemePanelBackground;
            this.CtlToolBarLeft.BtnOpenByType.Background = ThemePanelBackground;
            this.CtlToolBarLeft.BtnSearch.Foreground = this.CtlToolBarLeft.BtnSort.Foreground = lcForeground;
            this.CtlToolBarLeft.BtnRefresh.Foreground = lcForeground;
            this.CtlToolBarLeft.BtnOpenByType.Foreground = lcForeground;
            this.CtlToolBarLeft.BtnAddTheme.Background = this.CtlToolBarLeft.BtnSendMessage.Background = this.CtlToolBarLeft.BtnAddDocument.Background = lcBackground;
            this.CtlToolBarLeft.BtnAddDocument.Foreground = this.CtlToolBarLeft.BtnSendMessage.Foreground = this.CtlToolBarLeft.BtnAddTheme.Foreground = lcForeground;
            this.CtlToolBarLeft.BtnPre.Background = this.CtlToolBarLeft.BtnNext.Background = lcBackground;
            this.CtlToolBarLeft.BtnPre.Foreground = this.CtlToolBarLeft.BtnNext.Foreground = lcForeground;
        }

        /// <summary>
        /// Nothing happens while the cache is null or empty. The incoming theme's own ThemeItems
        /// collection is cleared and refilled, so the caller sees that change as well.
        /// </summary>
        public void AddTheme(LanravanTheme theme, string resourceCaption)
        {
            // A theme is added only when no theme with the same resource id is listed yet, so
            // the list never holds that theme twice. The added theme keeps just the item whose
            // caption matches; SingleOrDefault throws on duplicate captions and adds null when
            // none match.
            if (this.rtLanravanThemesList != null && this.rtLanravanThemesList.Any() &&
                !this.rtLanravanThemesList.Any(x => x.ResourceId.Equals(theme.ResourceId)))
            {
                // The matching item is read before Clear, because after Clear the collection would
                // be empty and the lookup would find nothing.
                var lcLanravanThemeItem = theme.ThemeItems.SingleOrDefault(x => x.Caption.Equals(resourceCaption));
                theme.ThemeItems.Clear();
                theme.ThemeItems.Add(lcLanravanThemeItem);
                this.rtLanravanThemesList.Add(theme);
            }
        }

        /// <summary>
        /// Clears the tree selection when the composite control is present, and repaints the
        /// toolbar buttons in either case.
        /// </summary>
        public void ClearSelection()
        {
            if (this.Themes.Content is ThemesCompositeControl lcThemesTreeControl)
            {
                lcThemesTreeControl.ClearSelection();
            }

            this.SetToolBarButtons();
        }

        /// <summary>
        /// Builds the autocomplete source for the toolbar search box. Each theme contributes its
        /// caption, and each of its items contributes "item » theme » type". For theme "Finance"
        /// with item "Sales" the result is ["Finance", "Sales » Finance » &lt;type text&gt;"]. The
        /// list is loaded through the cache only when it is still null.
        /// </summary>
        public async Task<List<string>> GetFilterResultAll()
        {
            List<string> lcList = new List<string>();
            if (this.rtLanravanThemesList == null)
            {
                this.rtLanravanThemesList = await this.GetLanravanThemesList(true);
            }

            foreach (var lcLanravanTheme in this.rtLanravanThemesList)
            {
                lcList.Add(lcLanravanTheme.Caption);
                foreach (var lcItm in lcLanravanTheme.ThemeItems)
                {
                    // OpenThemeAndThemeItem splits on '»' and parses the third part with
                    // Enum.Parse, so this format and the type text from EnumUtils.FirstName have
                    // to round-trip to an ELanravanThemeItemType name.
                    lcList.Add($"{lcItm.Caption} » {lcLanravanTheme.Caption} » {CalvoVia.Functions.EnumUtils.FirstName(lcItm.Type)}");
                }
            }

            return lcList;
        }

        /// <summary>
        /// Case-insensitive substring search over the cached list, which must already be loaded. An
        /// empty or null filter returns an empty list. Item hits use a bracket format without '»',
        /// so OpenThemeAndThemeItem treats such a string as a plain theme caption.
        /// </summary>
        public List<string> GetFilterResult(string pmFilterText)
        {
            List<string> lcList = new List<string>();

            if (!string.IsNullOrEmpty(pmFilterText))
            {
                // Both sides are upper-cased with the invariant culture. For example, "fin"
                // becomes "FIN" and matches "Finance" and "Refinance".
                string lcUpperText = pmFilterText.ToUpper(CultureInfo.InvariantCulture);

                foreach (var lcLanravanTheme in this.rtLanravanThemesList)
                {
                    if (lcLanravanTheme.Caption.ToUpper(CultureInfo.InvariantCulture).Contains(lcUpperText))
                    {
                        lcList.Add(lcLanravanTheme.Caption);
                    }

                    foreach (var lcItm in lcLanravanTheme.ThemeItems)
                    {
                        if (lcItm.Caption.ToUpper(CultureInfo.InvariantCulture).Contains(lcUpperText))
                        {
                            lcList.Add($"{lcItm.Caption} [{lcLanravanTheme.Caption}] [{CalvoVia.Functions.EnumUtils.FirstName(lcItm.Type)}]");
                        }
                    }
                }
            }

            return lcList;
        }

        /// <summary>
        /// Returns the cached list when pmUseCache is true and a list exists. Otherwise it fetches
        /// from the connector (passing pmUseCache on), drops invalid themes, applies the public
        /// filter and strips items the user's rights exclude. choosenCaption and resourceId keep a
        /// public theme visible when one of its items matches. Item collections of the server
        /// result are modified in place.
        /// </summary>
        public async Task<List<LanravanTheme>> GetLanravanThemesList(bool pmUseCache, string choosenCaption = "", string resourceId = "")
        {
            if (this.rtLanravanThemesList == null || !pmUseCache)
            {
                // The field is replaced by a new empty list before the await, so until the server
                // call returns any reader of the cache sees an empty list.
                this.rtLanravanThemesList = new List<LanravanTheme>();
                if (this.rtWcfConnector == null)
                {
                    this.rtWcfConnector = this._container.Resolve<IWcfConnector>() as WcfConnector;
                }

                if (this.rtWcfConnector != null)
                {
                    LanravanThemes lcLanravanThemes = await this.rtWcfConnector.GetAllThemesAsync(pmUseCache)
                        .ConfigureAwait(true);
                    if (lcLanravanThemes != null)
                    {
                        foreach (LanravanTheme lcLanravanTheme in lcLanravanThemes.Themes)
                        {
                            // With the default empty arguments, this is true only for items whose
                            // Caption or ResourceID equals the empty string.
                            var hasMatchingItem = lcLanravanTheme.ThemeItems.Any(x => x.Caption.Equals(choosenCaption) || x.ResourceID.Equals(resourceId));

                            // Only an explicit false hides public themes, and never one that has a
                            // matching item.
                            if (ShowPublicThemes != null)
                            {
                                if (this.ShowPublicThemes is false && lcLanravanTheme.IsPublic && !hasMatchingItem)
                                {
                                    continue;
                                }
                            }

                            if (this.IsValidTheme(lcLanravanTheme))
                            {
                                // Walking backwards lets RemoveAt(i) run without shifting items
                                // not yet visited. With four items, removing index 2 leaves
                                // indexes 0 and 1 untouched for the next steps.
                                for (int i = lcLanravanTheme.ThemeItems.Count - 1; i >= 0; i--)
                                {
                                    LanravanThemeItem lcLanravanThemeItem = lcLanravanTheme.ThemeItems[i];
                                    if (this.ShowPublicThemes != null)
                                    {
                                        // This continue moves on without removing the item, so the
                                        // rights checks below are skipped for it.
                                        if (this.ShowPublicThemes is false && lcLanravanThemeItem.ThemeIsPublic && !hasMatchingItem)
                                        {
                                            continue;
                                        }
                                    }

                                    // admin item kuckuck in normal mode
                                    if (lcLanravanThemeItem.UserRights == EStarUserRights.Admin &&
                                        !this.rtWcfConnector.ExtendedUserInfos.UserInfos.HasSyreVoAdmin)
                                    {
                                        lcLanravanTheme.ThemeItems.RemoveAt(i);
                                        continue;
                                    }

                                    // Table items are removed when the user lacks the table right.
                                    if (lcLanravanThemeItem.Type == ELanravanThemeItemType.ThemeItemTypeTable &&
                                        !this.rtWcfConnector.ExtendedUserInfos.UserInfos.HasSyreVoTable)
                                    {
                                        lcLanravanTheme.ThemeItems.RemoveAt(i);
                                        continue;
                                    }

                                    // Both report item types are removed for every user, whatever
                                    // the rights.
                                    if (lcLanravanThemeItem.Type is ELanravanThemeItemType.ThemeItemTypeStarReport or ELanravanThemeItemType.ThemeItemTypeSuperStarReport)
                                    {
                                        lcLanravanTheme.ThemeItems.RemoveAt(i);
                                        continue;
                                    }

                                    // Both graphic item types depend on the graphics right.
                                    if (lcLanravanThemeItem.Type == ELanravanThemeItemType.ThemeItemTypePresGraphic ||
                                        lcLanravanThemeItem.Type == ELanravanThemeItemType.ThemeItemTypeGraphic)
                                    {
                                        if (!this.rtWcfConnector.ExtendedUserInfos.UserInfos.HasSyreVoGraphics)
                                        {
                                            lcLanravanTheme.ThemeItems.RemoveAt(i);
                                            continue;
                                        }
                                    }

                                    // From here an else-if chain applies, so at most one of the
                                    // tacho, map or chart checks runs for an item. No continue is
                                    // needed because this is the end of the loop body.
                                    if (lcLanravanThemeItem.Type == ELanravanThemeItemType.ThemeItemTypeTacho &&
                                        !this.rtWcfConnector.ExtendedUserInfos.UserInfos.HasSyreVoTacho)
                                    {
                                        lcLanravanTheme.ThemeItems.RemoveAt(i);
                                    }
                                    else if (lcLanravanThemeItem.Type == ELanravanThemeItemType.ThemeItemTypeLanravanMap &&
                                             !this.rtWcfConnector.ExtendedUserInfos.UserInfos.HasSyreVoMaps)
                                    {
                                        lcLanravanTheme.ThemeItems.RemoveAt(i);
                                    }
                                    else if (lcLanravanThemeItem.Type == ELanravanThemeItemType.ThemeItemTypePresChart ||
                                             lcLanravanThemeItem.Type ==
                                             ELanravanThemeItemType.ThemeItemTypePresSunburstChart)
                                    {
                                        if (!this.rtWcfConnector.ExtendedUserInfos.UserInfos.HasXylona)
                                        {
                                            lcLanravanTheme.ThemeItems.RemoveAt(i);
                                        }
                                    }
                                }

                                // A valid theme is kept even if all its items were removed, so
                                // themes with zero items can appear in the list.
                                this.rtLanravanThemesList.Add(lcLanravanTheme);
                            }
                        }
                    }
                }

                return this.rtLanravanThemesList;
            }
            else
            {
                return this.rtLanravanThemesList;
            }
        }

        /// <summary>
        /// Loads the list through the cache and replaces every item in a valid theme whose
        /// ResourceID equals the incoming one. It returns how many were replaced; for example, the
        /// same item listed in two themes gives 2. The returned list is the cache itself, so the
        /// change reaches later readers.
        /// </summary>
        public async Task<int> UpdateLanravanThemeItem(LanravanThemeItem themeItemIn)
        {
            int lcCount = 0;
            List<LanravanTheme> lcLanravanThemesList = await this.GetLanravanThemesList(true);
            if (lcLanravanThemesList != null)
            {
                foreach (LanravanTheme lcLanravanTheme in lcLanravanThemesList)
                {
                    if (this.IsValidTheme(lcLanravanTheme))
                    {
                        for (int i = 0; i < lcLanravanTheme.ThemeItems.Count; i++)
                        {
                            if (lcLanravanTheme.ThemeItems[i].ResourceID.Equals(themeItemIn.ResourceID))
                            {
                                lcLanravanTheme.ThemeItems[i] = themeItemIn;
                                lcCount++;
                            }
                        }
                    }
                }
            }

            return lcCount;
        }

        /// <summary>
        /// Rejects null themes, themes with an empty caption and themes with either of two fixed
        /// captions. GetLanravanThemesList and UpdateLanravanThemeItem both rely on it.
        /// </summary>
        public bool IsValidTheme(LanravanTheme lcLanravanTheme)
        {
            return lcLanravanTheme != null && !string.IsNullOrEmpty(lcLanravanTheme.Caption) && !lcLanravanTheme.Caption.Equals("WebSpread") &&
                   !lcLanravanTheme.Caption.Equals("pseudo-dummy-notreferenced");
        }

        /// <summary>
        /// The connector and controller are stored before RefreshThemes because that call passes
        /// both on to the tree control. Next/Prev buttons are shown only when the controller allows
        /// a single document.
        /// </summary>
        public async Task Init(WcfConnector pmWcfConnector, AdhocPageMdiController pmAdhocPageMdiController)
        {
            this.rtWcfConnector = pmWcfConnector;
            this.rtAdhocPageMdiController = pmAdhocPageMdiController;
            await this.RefreshThemes(true, string.Empty, string.Empty, false);
            // The list was just loaded by RefreshThemes, so this call reads the cache rather than
            // asking the server again.
            this.CtlToolBar.AutoSuggestBox.AutoCompleteSource = await this.GetFilterResultAll();

            if (this.rtAdhocPageMdiController.MaxDocs == 1)
            {
                this.CtlToolBarLeft.BtnNext.Visibility = this.CtlToolBarLeft.BtnPre.Visibility = Visibility.Visible;
            }
            else
            {
                this.CtlToolBarLeft.BtnNext.Visibility = this.CtlToolBarLeft.BtnPre.Visibility = Visibility.Collapsed;
            }
        }

        public void Localize()
        {
            this.CtlToolBarLeft.Localize();
            // UpdateLayout forces a layout pass so the newly localized texts are measured at once.
            this.UpdateLayout();
        }

        public void NextPreChanged(Visibility visibilityIn)
        {
            // Forwards the visibility to the left toolbar's Next/Prev handling, then re-measures
            // the layout.
            this.CtlToolBarLeft.EnableDisableNextPrev(visibilityIn);
            this.UpdateLayout();
        }

        /// <summary>
        /// Delegates to the composite control, and does nothing if Themes does not hold one.
        /// </summary>
        public async Task OpenSavedDocs(bool forceReload = false)
        {
            if (this.Themes.Content is ThemesCompositeControl lcThemesTreeControl)
            {
                await lcThemesTreeControl.OpenSavedDocs(forceReload);
            }
        }

        /// <summary>
        /// Handles a string picked from the autosuggest box. A three-part "item » theme » type"
        /// string selects that item, and anything else is treated as a theme caption. For "Sales »
        /// Finance » X" the item caption is "Sales" and the theme caption is "Finance". The
        /// resource id is then looked up by caption and type.
        /// </summary>
        public async Task OpenThemeAndThemeItem(string pmSelectedText)
        {
            if (this.Themes.Content is ThemesCompositeControl lcThemesTreeControl)
            {
                string lcThemeCaption;
                string lcThemeItemCaption = string.Empty;
                LanravanThemeItem lcLanravanThemeItem = null;

                string[] lcSplitter = pmSelectedText.Split('»');
                if (lcSplitter.Length == 3)
                {
                    // Only trailing spaces are removed from the item caption.
                    // GetThemeItemResourceId also TrimEnds the cached captions before comparing.
                    lcThemeItemCaption = lcSplitter[0].TrimEnd();
                    lcThemeCaption = lcSplitter[1].Trim();
                    lcLanravanThemeItem = new LanravanThemeItem
                    {
                        Type = (ELanravanThemeItemType)Enum.Parse(typeof(ELanravanThemeItemType), lcSplitter[2])
                    };
                }
                else
                {
                    lcThemeCaption = pmSelectedText;
                }

                // If the theme is not found in the tree control, nothing is shown and the buttons
                // are not repainted.
                LanravanTheme lcLanravanTheme = lcThemesTreeControl.GetTheme(lcThemeCaption);
                if (lcLanravanTheme != null)
                {
                    // When no item matches, GetThemeItemResourceId returns an empty string and
                    // only the theme is shown.
                    await lcThemesTreeControl
                        .ShowThemeAndThemeTreeItem(lcThemeCaption,
                            this.GetThemeItemResourceId(lcLanravanTheme, lcThemeItemCaption, lcLanravanThemeItem), true).ConfigureAwait(true);
                    this.SetToolBarButtons();
                }
            }
        }

        /// <summary>
        /// Disables the search button and shows a wait cursor while the list loads (from cache or
        /// the server) and the tree is rebuilt with the requested selection. Both are restored
        /// afterwards, and the method returns true once the reload has finished.
        /// </summary>
        public async Task<bool> RefreshThemes(bool pmUseThemeCache, string pmThemeToSelectCaption,
            string pmThemeItemToSelectResourceId = "", bool openDoc = false)
        {
            // Dispatcher.Invoke runs the change synchronously on the UI thread, so the button is
            // already disabled before loading starts.
            this.Dispatcher.Invoke(() => this.CtlToolBarLeft.BtnSearch.IsEnabled = false);
            Mouse.OverrideCursor = Cursors.Wait;
            List<LanravanTheme> lcLanravanThemesList = await this.GetLanravanThemesList(pmUseThemeCache).ConfigureAwait(true);
            if (this.Themes.Content is ThemesCompositeControl lcThemesTreeControl)
            {
                await lcThemesTreeControl.Init(this, lcLanravanThemesList, this.rtWcfConnector, this.rtAdhocPageMdiController,
                    pmThemeToSelectCaption, pmThemeItemToSelectResourceId, openDoc).ConfigureAwait(true);
            }

            Mouse.OverrideCursor = null;
            this.Dispatcher.Invoke(() => this.CtlToolBarLeft.BtnSearch.IsEnabled = true);
            return true;
        }

        /// <summary>
        /// Saves the tree's sorted theme names and reads the current selection before reloading
        /// without the cache. The selected theme and item are then passed on as the selection
        /// targets for the rebuilt tree.
        /// </summary>
        public async Task ReloadAndReselectThemes()
        {
            if (this.Themes.Content is ThemesCompositeControl lcThemesTreeControl)
            {
                lcThemesTreeControl.SaveSortedThemeNames(true);

                string pmThemeCaption, pmThemeItemCaption;
                lcThemesTreeControl.GetSelectedThemeAndItem(out pmThemeCaption, out pmThemeItemCaption);
                await this.RefreshThemes(false, pmThemeCaption, pmThemeItemCaption, false);
            }
        }

        /// <summary>
        /// reloads the themes and shows the given theme and theme item
        /// </summary>
        /// <returns></returns>
        public async Task ReloadAndShow(string pmThemeName, string pmThemeItemName, bool openDoc = false)
        {
            await this.RefreshThemes(false, pmThemeName, pmThemeItemName, false);
            await this.ShowThemeAndItem(pmThemeName, pmThemeItemName, openDoc);
            this.CtlToolBar.AutoSuggestBox.AutoCompleteSource = await this.GetFilterResultAll().ConfigureAwait(true);
        }

        /// <summary>
        /// Does nothing unless both the theme caption and the item resource id are non-empty, and
        /// unless Themes holds the composite control.
        /// </summary>
        public async Task ShowThemeAndItem(string pmThemeCaption, string pmThemeItemResourceId, bool pmOpenDoc, AllPowerResult pmAllpowerResult = null)
        {
            Logger.LogDebug(
                $"ThemesPanel ShowThemeAndItem themecaption =  {pmThemeCaption} resId = {pmThemeItemResourceId} openDoc = {pmOpenDoc}");
            if (this.Themes.Content is ThemesCompositeControl lcThemesTreeControl)
            {
                if (!string.IsNullOrEmpty(pmThemeCaption) && !string.IsNullOrEmpty(pmThemeItemResourceId))
                {
                    Logger.LogDebug("ThemesPanel ShowThemeAndItem -> lcThemesTreeControl.ShowThemeAndThemeTreeItem");
                    await lcThemesTreeControl
                        .ShowThemeAndThemeTreeItem(pmThemeCaption, pmThemeItemResourceId, pmOpenDoc, pmAllpowerResult).ConfigureAwait(true);
                    Logger.LogDebug("ThemesPanel ShowThemeAndItem <- lcThemesTreeControl.ShowThemeAndThemeTreeItem");
                }
            }
        }

        /// <summary>
        /// show adhoc doc
        /// </summary>
        public async Task ShowAdhocDocument(IViewControl viewControlIn, string pmThemeItemResourceId, bool pmOpenDoc, AllPowerResult pmAllpowerResult)
        {
            Logger.LogDebug(
                $"ThemesPanel ShowAdhocDocument Id = {pmAllpowerResult?.ActiveAllPowerControlID} openDoc = {pmOpenDoc}");
            if (viewControlIn != null && pmAllpowerResult != null)
            {
                if (this.Themes.Content is ThemesCompositeControl lcThemesTreeControl)
                {
                    Logger.LogDebug("ThemesPanel ShowAdhocDocument -> lcThemesTreeControl.ShowThemeAndThemeTreeItem");
                    await lcThemesTreeControl
                        .ShowThemeAndThemeTreeItem(string.Empty, pmThemeItemResourceId, pmOpenDoc, pmAllpowerResult, viewControlIn.PresBaseObject.LanguageText).ConfigureAwait(true);
                    Logger.LogDebug("ThemesPanel ShowThemeAndItem <- lcThemesTreeControl.ShowThemeAndThemeTreeItem");
                }
            }
        }

        /// <summary>
        /// Reads the active document's theme caption and resource id from the controller and
        /// selects them in the tree with document opening enabled. Empty values make
        /// ShowThemeAndItem do nothing.
        /// </summary>
        public async Task SynchronizeToSelectedDocument()
        {
            string pmThemeCaption, pmThemeItemResourceId;
            this.rtAdhocPageMdiController.GetSelectedDocumentInfos(out pmThemeCaption, out pmThemeItemResourceId);
            await this.ShowThemeAndItem(pmThemeCaption, pmThemeItemResourceId, true);
        }

        /// <summary>
        /// Returns the ResourceID of the first item whose caption, with trailing spaces removed,
        /// equals the given caption. When item is given, its Type must match too. If a theme holds
        /// "Sales" as a table and as a graphic, passing the graphic type yields the graphic's id.
        /// Returns an empty string when nothing matches.
        /// </summary>
        private string GetThemeItemResourceId(LanravanTheme pmLanravanTheme, string pmLanravanThemeItemCaption, LanravanThemeItem item = null)
        {
            foreach (LanravanThemeItem lcItem in pmLanravanTheme.ThemeItems)
            {
                if (item != null)
                {
                    if (lcItem.Type != item.Type)
                    {
                        continue;
                    }
                }

                if (lcItem.Caption.TrimEnd().Equals(pmLanravanThemeItemCaption))
                {
                    return lcItem.ResourceID;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// reorders all existing program opened tree items asc by caption
        /// reloads the themes after saving the new order in the config file
        /// </summary>
        /// <returns></returns>
        public async Task ReorderAscendingThemesAsync()
        {
            this.rtLanravanThemesList = this.rtLanravanThemesList.OrderBy(o => o.Caption).ToList();
            ThemesConfigModel lcThemesConfig = this._themeConfigService.Read(this._themeConfigService.ThemesFileConfigPath, false, false);
            // The saved list is rebuilt from scratch, so themes missing from the cache drop out of
            // the stored order.
            lcThemesConfig.ThemesConfig.SortedThemeNames = new List<SimpleTheme>();
            foreach (LanravanTheme lcLanravanTheme in this.rtLanravanThemesList)
            {
                lcThemesConfig.ThemesConfig.SortedThemeNames.Add(new SimpleTheme(lcLanravanTheme));
            }

            this._themeConfigService.Write(lcThemesConfig, this._themeConfigService.ThemesFileConfigPath);
            if (this.Themes.Content is ThemesCompositeControl lcThemesTreeControl)
            {
                await lcThemesTreeControl.Init(this, this.rtLanravanThemesList, this.rtWcfConnector, this.rtAdhocPageMdiController, string.Empty, string.Empty).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// reorders all existing program opened tree items asc by public setting and afterwards caption
        /// reloads the themes after saving the new order in the config file
        /// </summary>
        /// <returns></returns>
        public async Task ReorderPrivateFirstThemesAsync()
        {
            this.rtLanravanThemesList = this.PutPrivateThemesFirst(this.rtLanravanThemesList);
            ThemesConfigModel lcThemesConfig = this._themeConfigService.Read(this._themeConfigService.ThemesFileConfigPath, false, false);
            lcThemesConfig.ThemesConfig.SortedThemeNames = new List<SimpleTheme>();
            foreach (LanravanTheme lcLanravanTheme in this.rtLanravanThemesList)
            {
                lcThemesConfig.ThemesConfig.SortedThemeNames.Add(new SimpleTheme(lcLanravanTheme));
            }

            this._themeConfigService.Write(lcThemesConfig, this._themeConfigService.ThemesFileConfigPath);
            if (this.Themes.Content is ThemesCompositeControl lcThemesTreeControl)
            {
                await lcThemesTreeControl.Init(this, this.rtLanravanThemesList, this.rtWcfConnector, this.rtAdhocPageMdiController, string.Empty, string.Empty).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Stable split on IsPublic. [A public, B private, C public, D private] becomes [B, D, A,
        /// C].
        /// </summary>
        private List<LanravanTheme> PutPrivateThemesFirst(List<LanravanTheme> themesListIn)
        {
            List<LanravanTheme> lcPrivateThemes = new List<LanravanTheme>();
            List<LanravanTheme> lcPublicThemes = new List<LanravanTheme>();
            foreach (LanravanTheme lcLanravanTheme in themesListIn)
            {
                if (lcLanravanTheme.IsPublic)
                {
                    lcPublicThemes.Add(lcLanravanTheme);
                }
                else
                {
                    lcPrivateThemes.Add(lcLanravanTheme);
                }
            }

            lcPrivateThemes.AddRange(lcPublicThemes);
            return lcPrivateThemes;
        }

        /// <summary>
        /// reorders all existing program opened tree items asc by predefined configuration (server filled Sortkey in result)
        /// reloads the themes after saving the new order in the config file
        /// </summary>
        /// <returns></returns>
        public async Task ReorderThemesAsPredefinedAsync()
        {
            // Reloads the list in the order the server returns it, which is then saved as
            // the sort order.
            this.rtLanravanThemesList = await this.GetLanravanThemesList(false);
            // The reloaded list keeps the server's order, and that order is what gets written as
            // SortedThemeNames.
            ThemesConfigModel lcThemesConfig = this._themeConfigService.Read(this._themeConfigService.ThemesFileConfigPath, false, false);
            lcThemesConfig.ThemesConfig.SortedThemeNames = new List<SimpleTheme>();
            foreach (LanravanTheme lcLanravanTheme in this.rtLanravanThemesList)
            {
                lcThemesConfig.ThemesConfig.SortedThemeNames.Add(new SimpleTheme(lcLanravanTheme));
            }

            this._themeConfigService.Write(lcThemesConfig, this._themeConfigService.ThemesFileConfigPath);
            if (this.Themes.Content is ThemesCompositeControl lcThemesTreeControl)
            {
                await lcThemesTreeControl.Init(this, this.rtLanravanThemesList, this.rtWcfConnector, this.rtAdhocPageMdiController, string.Empty, string.Empty).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// reorders all existing program opened tree items desc by caption
        /// reloads the themes after saving the new order in the config file
        /// </summary>
        /// <returns></returns>
        public async Task ReorderDescendingThemesAsync()
        {
            this.rtLanravanThemesList = this.rtLanravanThemesList.OrderByDescending(o => o.Caption).ToList();
            ThemesConfigModel lcThemesConfig = this._themeConfigService.Read(this._themeConfigService.ThemesFileConfigPath, false, false);
            lcThemesConfig.ThemesConfig.SortedThemeNames = new List<SimpleTheme>();
            foreach (LanravanTheme lcLanravanTheme in this.rtLanravanThemesList)
            {
                lcThemesConfig.ThemesConfig.SortedThemeNames.Add(new SimpleTheme(lcLanravanTheme));
            }

            this._themeConfigService.Write(lcThemesConfig, this._themeConfigService.ThemesFileConfigPath);
            if (this.Themes.Content is ThemesCompositeControl lcThemesTreeControl)
            {
                await lcThemesTreeControl.Init(this, this.rtLanravanThemesList, this.rtWcfConnector, this.rtAdhocPageMdiController, string.Empty, string.Empty).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Opens the add-theme dialog with a blank private theme and the cached list. On OK it
        /// sends a create-theme server action, then reloads without the cache, selecting the new
        /// caption with opening enabled. It returns true whether or not the dialog was confirmed.
        /// </summary>
        public async Task<bool> NewAddThemeAsync()
        {
            ThemeAdd lcTheme = new ThemeAdd(
                new LanravanTheme { IsPublic = false, Caption = string.Empty, CaptionList = LanguagesHelper.CreateEmptyStrings(0), Description = string.Empty, UserRights = EStarUserRights.Public }, this.rtWcfConnector, this._dialogService, false);
            lcTheme.LanravanThemes = this.rtLanravanThemesList;

            // The dialog task is waited for with GetAwaiter().GetResult(), so this line blocks
            // until the dialog closes.
            if (this._dialogService.ShowDialogWithResultAsync(new DialogPar { Content = lcTheme, DialogType = DialogType.OkClose, CanDownSize = false, CanMaximize = false, Width = 450, Height = 320 ,CanExecuteOkFunc = lcTheme.canExecute, Validate4OK = lcTheme.validate4Ok}).ConfigureAwait(true).GetAwaiter().GetResult() ==
                DialogResult.OK)
            {
                LanravanTheme newTheme = lcTheme.GetData();
                // neues theme erzeugen
                ServerAction lcServerAction = ServerActionHelper.CreateNewThemeServerAction(newTheme);
                await this.rtWcfConnector.GetAllPowerResultByServerActionAsync(lcServerAction,
                    new CancellationToken()).ConfigureAwait(true);
                await this.RefreshThemes(false, newTheme.Caption, string.Empty, true).ConfigureAwait(true);
            }

            return true;
        }
        /// <summary>
        /// Creates an adhoc document item. The theme comes from the left toolbar's combo box, while
        /// language, cube, row and column come from the dialog. All five must be set, or nothing is
        /// sent. The cube's dims, the caption copies and the save parameters go into one server
        /// action, and the themes are then reloaded.
        /// </summary>
        public async Task<bool> NewAddDocument()
        {
            ThemeAddDocument lcThemeAdd = new ThemeAddDocument(
                new LanravanTheme { IsPublic = false, Caption = string.Empty, CaptionList = LanguagesHelper.CreateEmptyStrings(0), Description = string.Empty, UserRights = EStarUserRights.Public }, this.rtWcfConnector, this._dialogService);
            lcThemeAdd.LanravanThemes = rtLanravanThemesList;

            if (this._dialogService.ShowDialogWithResultAsync(new DialogPar { Content = lcThemeAdd, DialogType = DialogType.OkClose, CanDownSize = false, CanMaximize = false, Width = 420, Height = 250, CanExecuteOkFunc = lcThemeAdd.canExecute, Validate4OK = lcThemeAdd.validate4Ok }).ConfigureAwait(true).GetAwaiter().GetResult() == DialogResult.OK)
            {
                var selectedTheme = CtlToolBarLeft.CbTheme.SelectedItem as LanravanTheme;
                var selectedLanguage = lcThemeAdd.CbLanguage.SelectedValue as string;
                var selectedCube = lcThemeAdd.CbServerItem.SelectedValue as StarCube;
                var selectedRow = lcThemeAdd.CbRow.SelectedValue as StarDim;
                var selectedCol = lcThemeAdd.CbColumn.SelectedValue as StarDim;

                if (selectedTheme != null && selectedLanguage != null && selectedCube != null && selectedRow != null && selectedCol != null)
                {
                    var lcCube = selectedCube;
                    // Looks the theme up in the cache by caption, so the action uses the cached
                    // theme's ResourceId.
                    LanravanTheme lcLanravanTheme = GetTheme(selectedTheme.Caption);
                    // The selected cube object itself gets a new Dims collection: the column
                    // first, then the row, then any extra metadata dims.
                    lcCube.Dims = new StarDims();
                    lcCube.Dims.Add(selectedCol);
                    // When row and column are the same dimension according to EqualsWoView, it is
                    // added only once.
                    if (!selectedCol.DimId.EqualsWoView(selectedRow.DimId))
                    {
                        lcCube.Dims.Add(selectedRow);
                    }

                    if (lcThemeAdd.HasAdditionalDims)
                    {
                        List<StarDim> metaDims = lcThemeAdd.CubeMetaData.Result.Dims;
                        foreach (var lcDim in metaDims)
                        {
                            lcCube.Dims.Add(lcDim);
                        }
                    }

                    ObservableCollection<LanguageCaptionsModel> lcNames = new ObservableCollection<LanguageCaptionsModel>();
                    foreach (LanguageCaptionsModel lcLanguageModel in lcThemeAdd.CtlNames.LanguageCaptions)
                    {
                        // Each caption model is copied into a new instance carrying the same
                        // language code, caption and translation text.
                        LanguageCaptionsModel lcLanguageValue = new LanguageCaptionsModel(lcLanguageModel.LanguageCode, lcLanguageModel.LanguageCaption, string.Empty);
                        lcLanguageValue.TranslationText = lcLanguageModel.TranslationText;
                        lcNames.Add(lcLanguageValue);
                    }

                    string lcServerActionResult = string.Empty;
                    if (this.rtWcfConnector != null)
                    {
                        ServerAction newItemServerAction = ServerActionHelper.CreateNewItemServerAction(lcLanravanTheme.ResourceId, ELanravanThemeItemType.ThemeItemTypeAdhocDoc, selectedLanguage, lcCube, lcNames);
                        SetDocparamsForNewDocument(lcCube, selectedCol, selectedRow, newItemServerAction);
                        AllPowerResult lcAllPowerResult = await this.rtWcfConnector.GetAllPowerResultByServerActionAsync(newItemServerAction, default(CancellationToken), string.Empty);
                        // The literal "<NO RESOURCE ID>" is passed as the item to select, together
                        // with the theme caption.
                        await this.RefreshThemes(false, lcLanravanTheme.Caption, "<NO RESOURCE ID>", true).ConfigureAwait(true);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// returns a (LanravanTheme) theme object filled with its theme items
        /// </summary>
        private LanravanTheme GetTheme(string caption)
        {
            foreach (LanravanTheme lcLanravanTheme in this.rtLanravanThemesList)
            {
                if (lcLanravanTheme.Caption.Equals(caption))
                {
                    return lcLanravanTheme;
                }
            }

            return null;
        }

        /// <summary>
        /// Builds the save parameters for a new document as a RecalcStarAllPower. These hold the
        /// cube and database ids, one column subset and one row subset (each with a preset element
        /// when one is configured), and slicers for the other dims when presettings exist. The
        /// result is appended to the action's SaveList, which is created if null.
        /// </summary>
        private void SetDocparamsForNewDocument(StarCube cubeIn, StarDim colDimIn, StarDim rowDimIn, ServerAction serveraction)
        {
            if (serveraction != null && cubeIn != null)
            {
                RecalcStarAllPower lcAllpower = new RecalcStarAllPower
                { RecalcType = RecalcStarAllPower.ERecalcStarAllPower.AllPowerCalcObject };
                if (lcAllpower.DataSource == null)
                {
                    lcAllpower.DataSource = new StarDataSource();
                }

                lcAllpower.DataSource.CubeId = cubeIn.CubeId.ID;
                lcAllpower.DataSource.DataBaseId = cubeIn.CubeId.DatabaseCaption;
                // This also refreshes preSettings, which GetPreSettingViewnodeId reads in the
                // steps below.
                bool hasPreSettings = this.HasPreSettings(cubeIn);

                // ColSubsets
                StarDimSubsets lcColSubsets = new StarDimSubsets();
                StarDimSubset lcColSubset = new StarDimSubset { DimId = colDimIn.DimId };
                if (hasPreSettings)
                {
                    string lcPreSettinColId = this.GetPreSettingViewnodeId(colDimIn.DimId);
                    if (!string.IsNullOrEmpty(lcPreSettinColId))
                    {
                        this.AddSubsetElement(null, lcColSubset, lcPreSettinColId);
                    }
                }

                lcColSubsets.Subsets.Add(lcColSubset);
                lcAllpower.DataSource.ColSubsets = lcColSubsets;

                // RowSubsets
                StarDimSubsets lcRowSubsets = new StarDimSubsets();
                StarDimSubset lcRowSubset = new StarDimSubset { DimId = rowDimIn.DimId };
                if (hasPreSettings)
                {
                    string lcPreSettinRowId = this.GetPreSettingViewnodeId(rowDimIn.DimId);
                    if (!string.IsNullOrEmpty(lcPreSettinRowId))
                    {
                        this.AddSubsetElement(null, lcRowSubset, lcPreSettinRowId);
                    }
                }

                lcRowSubsets.Subsets.Add(lcRowSubset);
                lcAllpower.DataSource.RowSubsets = lcRowSubsets;

                // Slicers
                if (hasPreSettings)
                {                    
                    // With distinct row and column dims there is one slicer per remaining dim. A
                    // cube with column, row and three further dims gets three slicers.
                    lcAllpower.DataSource.Slicers = new StarElement[cubeIn.Dims.Count - 2];
                    int lcIndex = 0;
                    foreach (StarDim lcDim in cubeIn.Dims)
                    {
                        if (!lcDim.DimId.EqualsWoView(colDimIn.DimId) && !lcDim.DimId.EqualsWoView(rowDimIn.DimId))
                        {
                            // A null id makes GetSlicerElement fall back to the dimension's first
                            // non-abstract element.
                            string lcViewnodeId = this.GetPreSettingViewnodeId(lcDim.DimId);
                            lcAllpower.DataSource.Slicers[lcIndex] = this.GetSlicerElement(lcDim, lcViewnodeId);
                            lcIndex++;
                        }
                    }
                }

                if (serveraction.SaveList == null)
                {
                    serveraction.SaveList = new List<RecalcStarAllPower>();
                }

                serveraction.SaveList.Add(lcAllpower);
            }
        }

        /// <summary>
        /// Reads the adhoc config on every call and copies its ElementSettings into preSettings.
        /// Without a cube it is true whenever settings exist; with a cube it is true only if some
        /// cube dim has an entry. A null config or empty settings give false.
        /// </summary>
        private bool HasPreSettings(StarCube cubeIn = null)
        {
            AdhocConfigModel lcAdhocConfig = this._adHocConfigService.Read();
            if (lcAdhocConfig?.ElementSettings?.Count > 0)
            {
                this.preSettings = new List<string>(lcAdhocConfig.ElementSettings);

                if (cubeIn != null)
                {
                    foreach (StarDim lcDim in cubeIn.Dims)
                    {
                        var x = this.GetPreSettingViewnodeId(lcDim.DimId);
                        if (!string.IsNullOrEmpty(x))
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    return true;
                }
            }

            return false;
        }

        private string GetPreSettingViewnodeId(DimId dimIdIn)
        {
            // The MasterId is passed as the dimension part of the lookup key.
            return this.GetPreSettingViewnodeId(dimIdIn.DatabaseId, dimIdIn.MasterId, dimIdIn.ViewId);
        }

        /// <summary>
        /// Entries have the form "database;dimension;view;element". For example,
        /// "DB1;Region;Default;North" looked up with DB1, Region and Default yields "North".
        /// Entries with fewer than four parts are skipped, comparisons are exact and
        /// case-sensitive, the first match wins, and null means no match.
        /// </summary>
        private string GetPreSettingViewnodeId(string databaseIdIn, string dimIdIn, string viewIdIn)
        {
            if (this.preSettings?.Count > 0)
            {
                foreach (string lcStrg in this.preSettings)
                {
                    string[] lcTmpArray = lcStrg.Split(';');
                    if (lcTmpArray.Length > 3)
                    {
                        if (lcTmpArray[0].Equals(databaseIdIn))
                        {
                            if (lcTmpArray[1].Equals(dimIdIn))
                            {
                                if (lcTmpArray[2].Equals(viewIdIn))
                                {
                                    return lcTmpArray[3];
                                }
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Appends one element to the subset and creates the list if it is null. The element object
        /// is resolved only when a dimension is given; SetDocparamsForNewDocument passes null, so
        /// only the ids are filled.
        /// </summary>
        private void AddSubsetElement(StarDim dimIn, StarDimSubset subsetIn, string elementIdIn)
        {
            if (subsetIn.SubsetElements == null)
            {
                subsetIn.SubsetElements = new List<StarSubsetElement>();
            }

            StarSubsetElement lcSubsetElement = new StarSubsetElement { DimId = subsetIn.DimId, ElementId = elementIdIn };
            if (dimIn != null) { lcSubsetElement.Element = dimIn.GetElementById(elementIdIn); };
            subsetIn.SubsetElements.Add(lcSubsetElement);
        }

        /// <summary>
        /// receive slicer element
        /// </summary>
        /// <param name="dimIn">is the real object with filled elements</param>
        /// <param name="elementIdIn">if this value is given it will be preferred to select</param>
        /// <returns></returns>
        private StarElement GetSlicerElement(StarDim dimIn, string elementIdIn)
        {
            StarDim lcSlicerDim = dimIn.Elements == null
                ? AsyncHelpers.RunSync(() =>
                    this.rtWcfConnector.StarHelper.AssureMetaData(dimIn.DimId.MasterId,
                        dimIn.DimId.ViewId,dimIn.DimId.DatabaseId))
                : dimIn;
            StarElement lcSlicerEl = string.IsNullOrEmpty(elementIdIn)
                ? lcSlicerDim.FirstNonAbstractElement
                : lcSlicerDim.GetElementById(elementIdIn);
            lcSlicerEl.Dim = dimIn;
            return lcSlicerEl;
        }

        public byte[] ReadFile(string fileName)
        {
            // The byte array is sized from the stream length, and the content is read with a
            // single Read call.
            FileStream lcFileStream = File.OpenRead(fileName);
            byte[] lcBytes = new byte[lcFileStream.Length];
            lcFileStream.Read(lcBytes, 0, lcBytes.Length);
            lcFileStream.Close();
            return lcBytes;
        }

        #region IDisposable implementation

        #region Private Members

        /// <summary>
        /// Set at the end of Dispose(bool) so that repeated Dispose calls return at once.
        /// </summary>
        private bool rtDisposed = false;
        /// <summary>
        /// SafeFileHandle over IntPtr.Zero with ownsHandle true. It is disposed in Dispose(true).
        /// </summary>
        private readonly SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);

        /// <summary>
        /// Managed cleanup runs only when pmDisposing is true. It disposes the handle, both
        /// toolbars and the document controller, and clears the cached theme list. The disposed
        /// flag is set in both cases.
        /// </summary>
        private void Dispose(bool pmDisposing)
        {
            if (this.rtDisposed)
                return;

            if (pmDisposing)
            {
                this.rtHandle.Dispose();

                this.CtlToolBar?.Dispose();
                this.CtlToolBarLeft?.Dispose();
                if (this.rtAdhocPageMdiController != null)
                {
                    this.rtAdhocPageMdiController.Dispose();
                }

                if (this.rtLanravanThemesList != null)
                {
                    this.rtLanravanThemesList.Clear();
                }
            }

            this.rtDisposed = true;
        }

        #endregion

        public void Dispose()
        {
            this.Dispose(true);
            // SuppressFinalize tells the runtime not to call a finalizer for this object, since
            // cleanup has already run.
            GC.SuppressFinalize(this);
        }

        #endregion IDisposable implementation
    }
}
