using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.Mail;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using Microsoft.Win32;
using Microsoft.Win32.SafeHandles;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using SolriNia.WPF.Graphic;
using SolriNia.WPF.Result;
using SolriNia.WPF.Table;
using SolriNia.WPF.Tacho;
using SolriNia.WPF.Helpers;
using UiHelper = GalmeVo.WPF.CommonControls.Helpers.UiHelper;
using SolriNia.WPF.Map;
using SolriNia.WPF.MapSidebar;
using SolriNia.WPF.Theme;
using PrinoVia;
using PrinoVia.Helpers;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using VelnoNia;
using VelnoNia.CtrlInterfaces;
using VelnoNia.PresInterfaces;
using CalvoVia.AllPower;
using CalvoVia.Controls;
using CalvoVia.Controls.MultiDoc;
using CalvoVia.Controls.Table;
using CalvoVia.MetaInfos;
using CalvoVia.Server;
using CalvoVia.Themes;
using Syncfusion.Windows.Controls.Input;
using Syncfusion.Windows.Controls.Layout;
using Unity;

namespace SolriNia.WPF.Document
{
    /// <summary>
    /// Interaction logic for DocumentToolBar.xaml
    /// </summary>
    public partial class DocumentToolBar : UserControl, IDisposable, IDocumentToolBar
    {
        /// <summary>
        /// A SafeFileHandle over a zero pointer with ownsHandle set to true. Its only use in this
        /// class is to be released by Dispose(bool), which gives the IDisposable pattern a managed
        /// resource to free.
        /// </summary>
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true); // für IDisposable
        /// <summary>
        /// Resolved from the container in the constructor. Its Run and RunAsync calls wrap UI
        /// updates in property setters, completion callbacks and export handlers, so controls are
        /// touched through the dispatcher rather than from the calling context.
        /// </summary>
        private readonly IDispatcherHelper _dispatcher;
        /// <summary>
        /// Dialog service used by the export, mail and save-as paths. The public DialogService
        /// property is resolved separately from the same container, and some handlers use that
        /// property instead, so replacing the property does not affect the dialogs shown through
        /// this field.
        /// </summary>
        private readonly IDialogService _dialogService;

        /// <summary>
        /// Public field set by the owning document view. Most handlers dereference it without a
        /// null check; only SetHistoryButtonsVisibility, the UnsavedChanges setter and the guard in
        /// BtnSaveClick test it for null first.
        /// </summary>
        public DocumentViewControl DocumentViewControl;
        /// <summary>
        /// Set to true by ShowPopup when the user is asked to save or discard. The discard handler
        /// consumes it once, resetting it and closing the document, so a discard after that prompt
        /// also closes the document.
        /// </summary>
        private bool rtAutoCloseDocument;
        /// <summary>
        /// Comment list shown in the comments popup. ToolBarPopupClosed replaces it with the edited
        /// list when the two differ and the toolbar is not read-only.
        /// </summary>
        private List<DocumentComment> rtComments;
        private bool rtExitFullScreenMode;
        /// <summary>
        /// Re-entrancy guard for the table and graphic toggle handlers. While it is true, Checked
        /// and Unchecked events raised by those handlers' own IsChecked assignments return at once
        /// instead of starting another switch.
        /// </summary>
        private bool rtHandlerBusy;
        /// <summary>
        /// Backing field for ReadOnly. It decides whether Save is enabled, whether the comments
        /// control opens read-only and whether edits from the comments popup are taken over.
        /// </summary>
        private bool rtReadOnly;
        /// <summary>
        /// Source of StarGenSettings (white icons, privacy mode, SMTP settings, the table/graphic
        /// switch) and of the user infos that carry rights and the mail address.
        /// </summary>
        private IWcfConnector _wcfConnector;
        private AdhocObjectsBuilder _objBuilder;
        /// <summary>
        /// Set through the write-only AdhocPageMdiController property. The table/graphic switch
        /// only opens the other view when this controller is present and reports at least one
        /// unused container.
        /// </summary>
        private SolriNia.WPF.Helpers.AdhocPageMdiController rtAdhocPageMdiController;
        /// <summary>
        /// Raised while AdjustToolBoxToBtnState brings BtnToolBox.IsChecked into line with the
        /// sidebar, so BtnToolBoxOnChecked returns early instead of toggling the sidebar a second
        /// time.
        /// </summary>
        private bool disableChangeEvent;
        /// <summary>
        /// Set by InitForTableWithText; the next AdjustCmbResultDisplay call then hides the table
        /// and graphic buttons.
        /// </summary>
        private bool isTextTable;
        /// <summary>
        /// Multi-document definition handed to SaveDocAsAsync. SaveAsMultiOrSingleDoc sets it, and
        /// the plain save-as paths clear it to null before they open their dialog.
        /// </summary>
        private PresMultiDocDef rtSaveAsMultiDocDef;
        /// <summary>
        /// Resource types passed to SaveDocAsAsync along with rtSaveAsMultiDocDef. They are set and
        /// cleared at the same points as that field.
        /// </summary>
        private ELanravanThemeItemType[] rtMultiDocResourceTypes;
        /// <summary>
        /// Public result flag for save-as. SaveAsMultiOrSingleDoc resets it to false at its start,
        /// and every save-as path sets it to true only after SaveDocAsAsync returns an empty
        /// result, so callers can read it after awaiting the save.
        /// </summary>
        public bool rtSaveAsAccepted;
        /// <summary>
        /// Taken from the multi-document dialog in GetMultiGraphLayout and exposed read-only
        /// through CreateNewMultiDoc. It is reset to false at the start of each GetMultiGraphLayout
        /// call.
        /// </summary>
        private bool rtCreateNewMultiDoc;
        /// <summary>
        /// Set by Dispose(bool) so that a second Dispose call returns without releasing the handle
        /// again.
        /// </summary>
        private bool rtDisposed;

        /// <summary>
        /// Services are resolved before InitializeComponent, but the colour and privacy settings
        /// are applied after it, because the named icons and buttons do not exist until the XAML
        /// has been loaded.
        /// </summary>
        public DocumentToolBar()
        {
            _dispatcher = StaticInstances.Container.Resolve<IDispatcherHelper>();
            _dialogService = StaticInstances.Container.Resolve<IDialogService>();
            _wcfConnector = StaticInstances.Container.Resolve<IWcfConnector>();

            InitializeComponent();

            // When the connector or its settings are missing, the icons keep their XAML colours
            // and BtnPrivacy keeps its XAML visibility. AdjustCmbResultDisplay later reads the
            // same settings without this guard.
            if (_wcfConnector != null && _wcfConnector.StarGenSettings != null)
            {
                // With the white-foreground setting, each of the twelve icons gets its own new
                // white brush; icons not in this list keep their styled colour.
                if (_wcfConnector.StarGenSettings.AppGuiUseWhiteAsForegroundColor)
                {
                    IconDiscard.Foreground = new SolidColorBrush(Colors.White);
                    IconRedo.Foreground = new SolidColorBrush(Colors.White);
                    IconUndo.Foreground = new SolidColorBrush(Colors.White);
                    IconExportXylona.Foreground = new SolidColorBrush(Colors.White);
                    IconExport.Foreground = new SolidColorBrush(Colors.White);
                    IconTable.Foreground = new SolidColorBrush(Colors.White);
                    IconGraphic.Foreground = new SolidColorBrush(Colors.White);
                    IconReload.Foreground = new SolidColorBrush(Colors.White);
                    IconSave.Foreground = new SolidColorBrush(Colors.White);
                    IconPrivacy.Foreground = new SolidColorBrush(Colors.White);
                    IconSaveAs.Foreground = new SolidColorBrush(Colors.White);
                    IconSidebar.Foreground = new SolidColorBrush(Colors.White);
                }
                // The privacy button is shown only when the server settings allow privacy mode.
                // AdjustCmbResultDisplay repeats this test every time it runs.
                BtnPrivacy.Visibility = _wcfConnector.StarGenSettings.AllowPrivacyMode ? Visibility.Visible : Visibility.Collapsed;
            }

            // Tooltips come from GetLocalized keys. Save and reload append their shortcut text,
            // and Localize later switches the reload tooltip between the reload and recalculate
            // texts depending on unsaved changes.
            BtnComments.ToolTip = "Comments".GetLocalized();
            BtnExportXylona.ToolTip = "MIKxylonaExport".GetLocalized();
            BtnSave.ToolTip = "Save".GetLocalized() + " (" + "CtrlS".GetLocalized() + ")";
            BtnSaveAs.ToolTip = "SaveAsDotDotDot".GetLocalized();
            BtnExport.ToolTip = "ExportItem".GetLocalized();
            tbExportPdf.Text = "PrintPdf".GetLocalized();
            BtnReload.ToolTip = "Recalculate".GetLocalized() + " (F9)";
            BtnPrivacy.ToolTip = "PrivacyMode".GetLocalized();
            BtnUndo.ToolTip = "Undo".GetLocalized();
            BtnRedo.ToolTip = "Redo".GetLocalized();
            // Undo and redo start disabled. Only SetHistoryButtonsVisibility enables them, once it
            // finds a history that has entries before or after the current index.
            BtnUndo.IsEnabled = false;
            BtnRedo.IsEnabled = false;

            // The public DialogService is filled from the container here, so handlers that use the
            // property work even if the owner never assigns it.
            DialogService = StaticInstances.Container.Resolve<IDialogService>();
            _objBuilder = new AdhocObjectsBuilder(null);
        }

        /// <summary>
        /// The getter returns the stored list reference as is. The setter stores the new list and
        /// refreshes the comment button's colour and count through the dispatcher.
        /// </summary>
        public List<DocumentComment> Comments
        {
            get { return rtComments; }
            set
            {
                rtComments = value;
                _dispatcher.Run(RefreshCommentsButton);
            }
        }

        /// <summary>
        /// Write-only: the toolbar only reads the controller for its unused-container count when
        /// switching between table and graphic.
        /// </summary>
        public SolriNia.WPF.Helpers.AdhocPageMdiController AdhocPageMdiController
        {
            set { rtAdhocPageMdiController = value; }
        }

        /// <summary>
        /// DialogService for Message- und InfoBoxes
        /// </summary>
        public IDialogService DialogService { get; set; }

        /// <summary>
        /// IsChecked is a nullable bool; GetValueOrDefault reports an indeterminate (null) state as
        /// not checked. The same applies to IsPrivacyChecked.
        /// </summary>
        public bool IsFullScreenChecked => BtnFullScreen.IsChecked.GetValueOrDefault();

        public bool IsPrivacyChecked => BtnPrivacy.IsChecked.GetValueOrDefault();

        public ELanravanThemeItemType LanravanThemeItemType { get; set; }

        public LanravanTheme LanravanTheme { get; set; }

        public bool IsFromRuntime { get; set; }

        /// <summary>
        /// Setting ReadOnly to true disables Save through the dispatcher. The stored value is also
        /// read by the comments popup, both when it opens and when its edits are accepted.
        /// </summary>
        public bool ReadOnly
        {
            get { return rtReadOnly; }
            set
            {
                rtReadOnly = value;
                _dispatcher.Run(() => { BtnSave.IsEnabled = !value; });
            }
        }

        public ThemesCompositeControl ThemesCompositeControl { get; set; }

        public ToggleButton ToolboxToogleButton => BtnToolBox;

        /// <summary>
        /// There is no separate field for this state: it is held in the visibility of
        /// BtnDiscardChanges, so the getter reports true exactly when the discard button is
        /// visible.
        /// </summary>
        public bool UnsavedChanges
        {
            get { return BtnDiscardChanges.Visibility == Visibility.Visible; }
            set
            {
                // The setter runs on the dispatcher. It shows or hides the discard button and its
                // separator together, passes the flag to the document view when one is attached,
                // and calls Localize so that the reload tooltip matches the new state.
                _dispatcher.Run(() =>
                {
                    BtnDiscardChanges.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
                    SepAfterDiscardChanges.Visibility = BtnDiscardChanges.Visibility;
                    if (DocumentViewControl != null)
                    {
                        DocumentViewControl.UnsavedChanges = value;
                    }

                    Localize();
                });
            }
        }

        /// <summary>
        /// Disables both history buttons without looking at the history.
        /// </summary>
        public void SetHistoryUndoRedoButtonsDisabled()
        {
            BtnUndo.IsEnabled = false;
            BtnRedo.IsEnabled = false;
        }

        /// <summary>
        /// Despite its name, this method sets IsEnabled, not Visibility. Undo is enabled unless the
        /// histories report being at the first entry, and redo unless they report being at the
        /// last. Example: when the index is at the first entry of three, undo is off and redo is
        /// on.
        /// </summary>
        public void SetHistoryButtonsVisibility()
        {
            try
            {
                if (DocumentViewControl != null)
                {
                    IStarObj lcStarObj = DocumentViewControl.GetStarObjectForDocument(false);
                    // The histories are read through LanravanObj.StarObj here, while the undo and
                    // redo handlers use the Histories of the star object itself. If any link in
                    // that chain is null, both buttons are disabled.
                    if (lcStarObj != null && lcStarObj.LanravanObj != null && lcStarObj.LanravanObj.StarObj != null && lcStarObj.LanravanObj.StarObj.Histories != null)
                    {
                        bool isFirstHistory = lcStarObj.LanravanObj.StarObj.Histories.IsFirstHistory();
                        bool isLastHistory = lcStarObj.LanravanObj.StarObj.Histories.IsLastHistory();
                        if (!isFirstHistory)
                            BtnUndo.IsEnabled = true;
                        else
                            BtnUndo.IsEnabled = false;
                        if (!isLastHistory)
                            BtnRedo.IsEnabled = true;
                        else
                            BtnRedo.IsEnabled = false;
                    }
                    else
                    {
                        BtnUndo.IsEnabled = false;
                        BtnRedo.IsEnabled = false;
                    }
                }
                else
                {
                    // Without a document view the buttons keep their current state and only a
                    // debug line is logged.
                    Logger.LogDebug("!!!! SetHistoryButtonsVisibility DocumentViewControl = null");
                }
            }
            catch (NullReferenceException lcException)
            {
                // Only a NullReferenceException is caught and logged; any other exception reaches
                // the caller.
                Logger.LogError(lcException);
            }
        }

        /// <summary>
        /// The flag starts as true and becomes false when the multi star object's theme item is one
        /// of six container-like types: dashboard, realtime dashboard, folder, extended infodesk,
        /// link or page. The refreshAllIn parameter is not read in the shown body.
        /// </summary>
        internal void CheckToolbarVisibility(bool refreshAllIn)
        {
            var starObject = DocumentViewControl.GetMultiStarObj(true);
            bool toolBarVisibility = true;

            // A missing star object or theme item leaves the flag at true.
            if (starObject != null && starObject.ThemeItem != null)
            {
                if (starObject.ThemeItem.Type == ELanravanThemeItemType.Dashboard ||
                    starObject.ThemeItem.Type == ELanravanThemeItemType.DashboardRealtime ||
                    starObject.ThemeItem.Type == ELanravanThemeItemType.Folder ||
                    starObject.ThemeItem.Type == ELanravanThemeItemType.InfodeskExtended ||
                    starObject.ThemeItem.Type == ELanravanThemeItemType.Link ||
                    starObject.ThemeItem.Type == ELanravanThemeItemType.Page)
                {
                    toolBarVisibility = false;
                }
            }
        }

        /// <summary>
        /// Works out which toolbar buttons are shown and enabled. Defaults are reset first, then
        /// each document type adjusts them, then a rights check may hide the table/graphic switch,
        /// and a final dispatcher block sets the Excel, Xylona and Save states. The later block
        /// reads isRelationalTable, which the table branch sets inside its own dispatcher call, so
        /// the final result depends on that earlier call having already run.
        /// </summary>
        public void AdjustCmbResultDisplay()
        {
            // The connector is resolved again and cast to WcfConnector; its user infos decide
            // mail, export and edit rights for the rest of the method.
            IWcfConnector wcfConnector = StaticInstances.Container.Resolve<IWcfConnector>() as WcfConnector;
            // for right click menu
            ExtendedUserInfos extUserInfos = wcfConnector.ExtendedUserInfos;

            // Toolbar
            ExpanderAllItems.Visibility = ExpanderOnlySelectedItems.Visibility = LanravanThemeItemType == ELanravanThemeItemType.MultiDocDefinition ? Visibility.Visible : Visibility.Collapsed;
            // Multi-document definitions show the two expanders and hide the single-document PNG,
            // PDF and clipboard buttons; every other type does the reverse.
            BtnImagePng.Visibility = BtnExportPdf.Visibility = BtnClipboard.Visibility = LanravanThemeItemType == ELanravanThemeItemType.MultiDocDefinition ? Visibility.Collapsed : Visibility.Visible;
            if (LanravanThemeItemType == ELanravanThemeItemType.MultiDocDefinition)
            {
                BtnExportMail.Visibility = Visibility.Collapsed;
            }
            else
            {
                // Mail export needs a complete SMTP configuration (see IsSmtpConfigured) and
                // either the mail-system permission or admin rights. Example: SMTP configured,
                // AllowMailSystem false, HasSyreVoAdmin true gives a visible mail button.
                BtnExportMail.Visibility = IsSmtpConfigured() && (extUserInfos.UserInfos.AllowMailSystem || extUserInfos.UserInfos.HasSyreVoAdmin) ? Visibility.Visible : Visibility.Collapsed;
            }

            // Stays false unless the table branch finds a relational dataset; the final block uses
            // it to hide Excel and Xylona.
            bool isRelationalTable = false;
            // Each call resets these defaults first, so settings from an earlier relational or
            // multi-document state do not carry over.
            BtnExport.Visibility = Visibility.Visible;
            BtnExportExcel.Visibility = Visibility.Visible;
            BtnExportXylona.Visibility = Visibility.Visible;
            BtnClipboardMulti.Visibility = Visibility.Collapsed;
            BtnImagePngMulti.Visibility = Visibility.Collapsed;
            BtnExportPdfMulti.Visibility = Visibility.Collapsed;
            BtnExportCSV.Visibility = Visibility.Collapsed;

            // The null-conditional chain gives null when the connector or settings are missing,
            // and null == false is false. So only an explicit false in AppGuiAllowTableGraphSwitch
            // hides the switch, and a text table always hides it.
            if (isTextTable || _wcfConnector?.StarGenSettings?.AppGuiAllowTableGraphSwitch == false)
            {
                BtnGraphic.Visibility = Visibility.Collapsed;
                BtnTable.Visibility = Visibility.Collapsed;
            }
            else
            {
                BtnGraphic.Visibility = Visibility.Visible;
                BtnTable.Visibility = Visibility.Visible;
            }

            // Re-evaluated on every call; unlike the constructor, this line has no null guard on
            // the connector or its settings.
            BtnPrivacy.Visibility = _wcfConnector.StarGenSettings.AllowPrivacyMode ? Visibility.Visible : Visibility.Collapsed;

            // For tables, a relational dataset swaps the Excel and Xylona exports for CSV and PDF.
            // In every table case the table toggle is checked and the graphic toggle unchecked.
            if (LanravanThemeItemType == ELanravanThemeItemType.Table)
            {
                _dispatcher.Run(() =>
                {
                    ITableViewControl lcTbl = DocumentViewControl.ResultView?.ContentViewControl as ITableViewControl;
                    if (lcTbl != null)
                    {
                        // ActualAllPowerResult and its StarDataset are read without null checks
                        // once the content is known to be a table view.
                        if (lcTbl.ActualAllPowerResult.StarDataset.IsRelational)
                        {
                            isRelationalTable = true;
                            BtnExport.Visibility = Visibility.Visible;
                            BtnExportExcel.Visibility = Visibility.Collapsed;
                            BtnExportXylona.Visibility = Visibility.Collapsed;
                            BtnExportCSV.Visibility = Visibility.Visible;
                            BtnExportPdf.Visibility = Visibility.Visible;
                        }
                    }

                    // Each IsChecked assignment here can raise the toggle handlers. rtHandlerBusy
                    // is false at this point, so they may run; BtnTableUnchecked and
                    // BtnGraphicUnchecked only re-check their own button.
                    BtnTable.IsChecked = true;
                    BtnGraphic.IsChecked = false;
                });
            }
            else if (LanravanThemeItemType == ELanravanThemeItemType.Graphic)
            {
                // Graphics mirror the table case: graphic checked, table unchecked.
                _dispatcher.Run(() =>
                {
                    BtnGraphic.IsChecked = true;
                    BtnTable.IsChecked = false;
                });
            }
            else if (LanravanThemeItemType == ELanravanThemeItemType.MultiDocDefinition)
            {
                // Multi-document definitions use the Multi variants of mail, clipboard, PNG and
                // PDF, switch the three export texts to their "selected only" keys and always hide
                // the table/graphic switch.
                _dispatcher.Run(() =>
                {
                    BtnGraphic.IsChecked = true;
                    BtnTable.IsChecked = false;
                    BtnExportMailMulti.Visibility = BtnExportMail_1.Visibility = IsSmtpConfigured() && (extUserInfos.UserInfos.AllowMailSystem || extUserInfos.UserInfos.HasSyreVoAdmin) ?
                        Visibility.Visible : Visibility.Collapsed;
                    BtnClipboardMulti.Visibility = Visibility.Visible;
                    BtnImagePngMulti.Visibility = Visibility.Visible;
                    tbExportClipboard.Text = "ClipboardSelected".GetLocalized();
                    tbExportImagePng.Text = "ImagePngSelected".GetLocalized();
                    tbExportPdf.Text = "PDFPrintOnlySelected".GetLocalized();
                    BtnExportPdfMulti.Visibility = Visibility.Visible;
                    BtnGraphic.Visibility = Visibility.Collapsed;
                    BtnTable.Visibility = Visibility.Collapsed;
                });
            }
            else
            {
                // Any other type, such as tacho or map, has no table/graphic switch.
                _dispatcher.Run(() =>
                {
                    BtnGraphic.Visibility = Visibility.Collapsed;
                    BtnTable.Visibility = Visibility.Collapsed;
                });
            }

            // True when the theme is public and the user sees its group only through additional
            // visibility; such documents may not be saved in place (see the Save rule below).
            bool isAdditionalVisibility = LanravanTheme != null && LanravanTheme.IsPublic && UserInfosAcessHelper.IsAdditionalVisibilityTheme(LanravanTheme.GroupId, wcfConnector.ExtendedUserInfos);
            // Because && binds tighter than ||, this reads: additional visibility, or a non-null
            // theme without write rights, or missing graphics or table permission. Example: a
            // write-rights theme, not additional visibility, and a user with both permissions
            // leaves the switch as set above.
            if (isAdditionalVisibility || (LanravanTheme != null && LanravanTheme.UserRights != EStarUserRights.Write || (!extUserInfos.UserInfos.HasSyreVoGraphics || !extUserInfos.UserInfos.HasSyreVoTable)))
            {
                _dispatcher.Run(() =>
                {
                    BtnGraphic.Visibility = Visibility.Collapsed;
                    BtnTable.Visibility = Visibility.Collapsed;
                });
            }

            _dispatcher.Run(() =>
            {
                // BtnExcelExport / BtnXyona ------------------------------------------------
                BtnExportExcel.Visibility = (!extUserInfos.UserInfos.BlockExcel || extUserInfos.UserInfos.HasSyreVoAdmin) && !isRelationalTable ? Visibility.Visible : Visibility.Collapsed;
                // Xylona needs the same conditions as Excel plus the HasXylona permission.
                BtnExportXylona.Visibility = (!extUserInfos.UserInfos.BlockExcel || extUserInfos.UserInfos.HasSyreVoAdmin) && (!isRelationalTable && extUserInfos.UserInfos.HasXylona) ? Visibility.Visible : Visibility.Collapsed;

                // The table/graphic switch is enabled by the same document-property right that
                // Save needs.
                BtnTable.IsEnabled = BtnGraphic.IsEnabled = UserInfosAcessHelper.AllowChangingDocProps(DocumentViewControl.LanravanTheme, extUserInfos.UserInfos);
                // Save requires all four conditions: the document was not opened as an analysis
                // from the runtime, the user may change document properties, a theme is set, and
                // the theme is not additional visibility.
                BtnSave.IsEnabled = !NavigationTemporaryHelper.WasAnalyseDocumentLaunchedFromRuntime && UserInfosAcessHelper.AllowChangingDocProps(DocumentViewControl.LanravanTheme, extUserInfos.UserInfos)
                                        && LanravanTheme != null && !isAdditionalVisibility;
                // Save As is judged by theme-property rights with no theme (null) and false as the
                // last argument; the reload handler calls the same check without that last
                // argument.
                BtnSaveAs.IsEnabled = UserInfosAcessHelper.AllowChangingThemeProps(null, extUserInfos.UserInfos, false);
            });
        }

        /// <summary>
        /// True only when the sidebar content is a UserControl and currently Visible; any other
        /// content counts as hidden.
        /// </summary>
        private bool IsToolBoxVisible
        {
            get
            {
                if (DocumentViewControl.ToolBox.Content is UserControl lcUserControl)
                    return lcUserControl.Visibility == Visibility.Visible;
                return false;
            }
        }

        /// <summary>
        /// Aligns the visibility of the sidebar to the state of the BtnToolBox
        /// </summary>
        public void AdjustToolBoxToBtnState()
        {
            // The new state is the inverse of the sidebar content's current visibility, not the
            // button's IsChecked; the button is then brought into line. Example: a visible sidebar
            // is collapsed and BtnToolBox is unchecked.
            bool setToolBoxVisible;
            object toolBoxContent = DocumentViewControl.ToolBox.Content;
            if (toolBoxContent is UserControl lcUserControl)
            {
                // When the content is not a UserControl, nothing changes, including the button.
                setToolBoxVisible = lcUserControl.Visibility != Visibility.Visible;
                _dispatcher.Run(() =>
                {
                    lcUserControl.Visibility = setToolBoxVisible ? Visibility.Visible : Visibility.Collapsed;
                    if (BtnToolBox.IsChecked != setToolBoxVisible)
                    {
                        // Without this flag, setting IsChecked would raise BtnToolBoxOnChecked,
                        // which calls this method again and would flip the sidebar straight back.
                        disableChangeEvent = true;
                        BtnToolBox.IsChecked = setToolBoxVisible;
                        disableChangeEvent = false;
                    }

                    // When a graphic sidebar is hidden, OpenAccordionIndex is set to -1 before it
                    // is shown again.
                    GraphicToolBox lcGraphicToolBox = toolBoxContent as GraphicToolBox;
                    if (lcGraphicToolBox != null && !setToolBoxVisible)
                        lcGraphicToolBox.OpenAccordionIndex = -1;
                });
            }
        }

        /// <summary>
        /// Relational tables get no table/graphic switch and no sidebar toggle. The discard handler
        /// shows the sidebar toggle and its separator again when the reloaded dataset is
        /// non-relational.
        /// </summary>
        public void InitForRelationalTable()
        {
            _dispatcher.Run(() =>
            {
                BtnGraphic.Visibility = Visibility.Collapsed;
                BtnTable.Visibility = Visibility.Collapsed;
                BtnToolBox.Visibility = Visibility.Collapsed;
                SepBetweenSaveAsAndSidebar.Visibility = Visibility.Collapsed;
            });
        }

        /// <summary>
        /// Only shows the sidebar toggle; the table/graphic buttons keep whatever visibility they
        /// already have.
        /// </summary>
        public void InitForNonRelationalTable()
        {
            _dispatcher.Run(() =>
            {
                BtnToolBox.Visibility = Visibility.Visible;
            });
        }

        /// <summary>
        /// Only sets the flag (through the dispatcher); the buttons are hidden the next time
        /// AdjustCmbResultDisplay runs.
        /// </summary>
        public void InitForTableWithText()
        {
            _dispatcher.Run(() =>
            {
                isTextTable = true;
            });
        }

        /// <summary>
        /// The discard tooltip is fixed. The reload tooltip uses the "ReloadData" text while
        /// unsaved changes exist (discard button visible) and "Recalculate" otherwise, both with F9
        /// appended.
        /// </summary>
        public void Localize()
        {
            ToolTipService.SetToolTip(BtnDiscardChanges, "DiscardToolbar".GetLocalized());
            if (BtnDiscardChanges.Visibility == Visibility.Visible)
                ToolTipService.SetToolTip(BtnReload, "ReloadData".GetLocalized() + " (F9)");
            else
                ToolTipService.SetToolTip(BtnReload, "Recalculate".GetLocalized() + " (F9)");
        }

        /// <summary>
        /// Sets the toggle without entering full screen. Only the event that this assignment can
        /// raise is detached around it, because setting true raises Checked and setting false
        /// raises Unchecked, and the handler is attached again right after.
        /// </summary>
        public void SetFullScreenButton(bool pmChecked)
        {
            if (pmChecked) // full screen
            {
                // A user click while the handler is attached still runs BtnFullScreenOnChecked;
                // only this programmatic change skips it.
                BtnFullScreen.Checked -= BtnFullScreenOnChecked;
                BtnFullScreen.IsChecked = true;
                BtnFullScreen.Checked += BtnFullScreenOnChecked;
            }
            else // not full screen
            {
                BtnFullScreen.Unchecked -= BtnFullScreenOnUnchecked;
                BtnFullScreen.IsChecked = false;
                BtnFullScreen.Unchecked += BtnFullScreenOnUnchecked;
            }
        }

        /// <summary>
        /// Same pattern as SetFullScreenButton: the privacy toggle is updated without running the
        /// blur handlers, so the blur effect on the result stays as it was.
        /// </summary>
        public void SetPrivacyButton(bool pmChecked)
        {
            if (pmChecked)
            {
                BtnPrivacy.Checked -= BtnPrivacyOnChecked;
                BtnPrivacy.IsChecked = true;
                BtnPrivacy.Checked += BtnPrivacyOnChecked;
            }
            else
            {
                BtnPrivacy.Unchecked -= BtnPrivacyOnUnchecked;
                BtnPrivacy.IsChecked = false;
                BtnPrivacy.Unchecked += BtnPrivacyOnUnchecked;
            }
        }

        /// <summary>
        /// Returns the unsaved-changes state. When it is true, the save-or-discard popup is shown
        /// first, which also arms rtAutoCloseDocument so that the next discard closes the document.
        /// </summary>
        public bool UnsavedChangesInfoWithPopup(double pmHorizontalOffset)
        {
            if (UnsavedChanges)
            {
                ShowPopup(pmHorizontalOffset);
            }

            return UnsavedChanges;
        }

        /// <summary>
        /// Each click builds a new comments control from the current list at a fixed 700 by 400
        /// size, read-only when ReadOnly is set; ToolBarPopupClosed later compares its edited list
        /// with rtComments.
        /// </summary>
        private void BtnCommentsClick(object sender, RoutedEventArgs e)
        {
            var control = new DocumentCommentsMasterDetailControl(rtComments, "Comments".GetLocalized(), ReadOnly)
            {
                Height = 400,
                Width = 700
            };

            // The same ToolBarPopup can hold other content, which is why the close handler checks
            // the child's type before reading comments.
            ToolBarPopup.Child = control;

            ToolBarPopup.IsOpen = true;
        }

        /// <summary>
        /// Button to undo  => switch the the resource back 
        /// changes on the datasource are not undone right know
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void BtnUndo_Click(object sender, RoutedEventArgs e)
        {
            // Undo flow: move back in the history, clone the target entry, apply it to the view
            // type currently shown, then refresh the history buttons. When there is no star object
            // the method returns before the buttons are refreshed.
            IStarObj aktStarObj = DocumentViewControl.GetStarObjectForDocument(false);
            if (aktStarObj == null) return;

            if (aktStarObj.Histories != null)
            {
                LogHistory(aktStarObj.Histories);
                Logger.LogDebug($"------------------------BEFORE starObjIn.Histories.ActualHistoryIndex-{aktStarObj.Histories.ActualHistoryIndex}");

                // oldBackHistory is the entry at the current index before moving. HistoryBack
                // moves the index and returns the target entry, or null.
                var oldBackHistory = aktStarObj.Histories.ActualHistory();
                var newBackHistory = aktStarObj.Histories.HistoryBack();

                // When HistoryBack returns null, the current entry is applied again instead, so
                // the view is recalculated from the state it already shows.
                if (newBackHistory == null) newBackHistory = oldBackHistory;

                if (newBackHistory != null)
                {
                    // The entry returned by CloneInstance is what the undo helpers apply; a null
                    // clone leads to the info dialog instead.
                    StarHistory newHistory = HistoryHelper.CloneInstance(newBackHistory);

                    if (newHistory != null)
                    {
                        // A wait cursor is set for the undo and cleared afterwards. The Undo
                        // helpers catch and log their own exceptions, so the cursor reset is
                        // reached after a failed recalculation too.
                        Mouse.OverrideCursor = Cursors.Wait;

                        // A null SingleHistoryInMulti marks a single document. The handler then
                        // picks the helper by the content view's type, checking table, graphic,
                        // tacho and map in that order; other content types change nothing.
                        if (newHistory.SingleHistoryInMulti == null)
                        {
                            ITableViewControl lcTbl = DocumentViewControl.ResultView.ContentViewControl as ITableViewControl;

                            if (lcTbl != null)
                            {
                                await UndoTable(newHistory, lcTbl, aktStarObj, oldBackHistory).ConfigureAwait(true);
                            }
                            else
                            {
                                IGraphicViewControl lcGraph =
                                    DocumentViewControl.ResultView.ContentViewControl as IGraphicViewControl;

                                if (lcGraph != null)
                                {
                                    await UndoGraphic(newHistory, lcGraph, aktStarObj, oldBackHistory).ConfigureAwait(true);
                                }
                                else
                                {
                                    ITachoViewControl lcTacho =
                                        DocumentViewControl.ResultView.ContentViewControl as ITachoViewControl;

                                    if (lcTacho != null)
                                    {
                                        await UndoTacho(newHistory, lcTacho, aktStarObj, oldBackHistory).ConfigureAwait(true);
                                    }
                                    else
                                    {
                                        IMapViewControl lcMap =
                                            DocumentViewControl.ResultView.ContentViewControl as IMapViewControl;

                                        if (lcMap != null)
                                        {
                                            await UndoMap(newHistory, lcMap, aktStarObj).ConfigureAwait(true);
                                        }
                                    }
                                }
                            }

                            // Cleared only after whichever helper ran has finished awaiting its
                            // recalculation.
                            Mouse.OverrideCursor = null;
                        }
                        else
                        {
                            // Entries of a multi-document carry child histories; UndoSingleGraphic
                            // finds the changed child and applies it to its own graphic.
                            await UndoSingleGraphic(oldBackHistory, newBackHistory, aktStarObj);
                            Mouse.OverrideCursor = null;
                        }
                    }
                    else
                    {
                        // Reached when the clone is null; the same dialog is shown when neither
                        // HistoryBack nor the current entry is available.
                        await ShowWhenHistoryItemIsLastAsync(aktStarObj);
                    }

                    Logger.LogDebug($"------------------------AFTER starObjIn.Histories.ActualHistoryIndex-{aktStarObj.Histories.ActualHistoryIndex}");
                }
                else
                {
                    await ShowWhenHistoryItemIsLastAsync(aktStarObj);
                }
            }

            // Runs after every path except the early return, so the buttons reflect the new index,
            // for example disabling undo once the first entry is reached.
            SetHistoryButtonsVisibility();
        }

        /// <summary>
        /// True for four recalculation kinds (process drill-down, theme change, chart direct
        /// drill-down, chart drill switch) and false for all others.
        /// </summary>
        private bool IsDrillDownUpHistory(RecalcStarAllPower.ERecalcStarAllPower historyTypeIn)
        {
            switch (historyTypeIn)
            {
                case RecalcStarAllPower.ERecalcStarAllPower.ProcDrillDown:
                case RecalcStarAllPower.ERecalcStarAllPower.ProcThemeChanged:
                case RecalcStarAllPower.ERecalcStarAllPower.ChartDirectDrillDown:
                case RecalcStarAllPower.ERecalcStarAllPower.ChartDrillSwitch:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Applies one child of a multi-document history entry. Only graphic children are handled:
        /// when GetStarObjFromResId does not return a graphic view, nothing is applied.
        /// </summary>
        private async Task UndoSingleGraphic(StarHistory oldBackHistory, StarHistory newBackHistory, IStarObj aktStarObj)
        {
            // The child is chosen by the ObjectUid of the child flagged as modified in the current
            // (old) entry, looked up among the children of the target (new) entry.
            StarHistory lcHistory = FindSingleHistory(oldBackHistory, newBackHistory);
            if (lcHistory != null)
            {
                StarHistory newSingleHist = HistoryHelper.CloneInstance(lcHistory);

                if (newSingleHist.DataSource != null)
                {
                    Logger.Log($"aktuelle History {newSingleHist.ResourceId} {newSingleHist.HistoryType} {newSingleHist.DataSource.CubeId}");
                }

                Logger.Log($"aktuelle History Index {aktStarObj.Histories.ActualHistoryIndex}");

                IGraphicViewControl lcGraph;
                // GetStarObjFromResId returns the child's star object and, through the out
                // parameter, its graphic view; the child's star object, not the document's, is
                // updated.
                IStarObj lcObj = DocumentViewControl.GetStarObjFromResId(newSingleHist.ObjectUid, out lcGraph);
                if (lcGraph != null)
                {
                    // newBackHistory is passed as the multi-graph history so that UndoGraphic
                    // copies the restored layout definition onto every child result view.
                    await UndoGraphic(newSingleHist, lcGraph, lcObj, oldBackHistory, newBackHistory);
                }
            }
        }

        /// <summary>
        /// Applies a history entry to a map: the map definition and data source go into the current
        /// AllPower result and into the star object, then the map is recalculated from that entry.
        /// </summary>
        private async Task UndoMap(StarHistory newHistory, IMapViewControl map, IStarObj aktStarObj)
        {
            try
            {
                MapViewControl mapControl = map as MapViewControl;
                if (mapControl != null)
                {
                    // A null cube id in the history keeps the result's current CubeID, but
                    // TempDataSource is always replaced by the history's data source.
                    DocumentViewControl.ResultView.ActualAllPowerResult.MapDef = newHistory.MapDef;
                    if (newHistory.DataSource.CubeId != null)
                        DocumentViewControl.ResultView.ActualAllPowerResult.CubeID = newHistory.DataSource.CubeId;
                    DocumentViewControl.ResultView.ActualAllPowerResult.TempDataSource = newHistory.DataSource;

                    if (newHistory.DataSource.CubeId != null)
                        DocumentViewControl.ResultView.ActualAllPowerResult.CubeID = newHistory.DataSource.CubeId;
                    DocumentViewControl.ResultView.ActualAllPowerResult.TempDataSource = newHistory.DataSource;

                    // When the result has a cube id, the temporary data source is given that id.
                    // The star object's data source takes it only if it already had a cube id, so
                    // a data source without one stays without one.
                    if (DocumentViewControl.ResultView.ActualAllPowerResult.CubeID != null && DocumentViewControl.ResultView.ActualAllPowerResult.TempDataSource != null)
                    {
                        DocumentViewControl.ResultView.ActualAllPowerResult.TempDataSource.CubeId = DocumentViewControl.ResultView.ActualAllPowerResult.CubeID;

                        if (aktStarObj.LanravanObj.DataSource.CubeId != null)
                            aktStarObj.LanravanObj.DataSource.CubeId = DocumentViewControl.ResultView.ActualAllPowerResult.CubeID;
                    }

                    // The map definition is set on both the map and its base object so that the
                    // two stay the same, and the star object's data source is replaced by the
                    // history's.
                    aktStarObj.LanravanObj.Map.MapDef = newHistory.MapDef;
                    aktStarObj.LanravanObj.Map.MapBaseObj.MapDef = newHistory.MapDef;
                    aktStarObj.LanravanObj.DataSource = newHistory.DataSource;
                    aktStarObj.LanravanObj.DataSource.Slicers = newHistory.DataSource.Slicers;

                    // The recalculation gets no parent multi object and no multi-graph history,
                    // because a map is handled as a single document here.
                    await DocumentViewControl.QueryHelper.StartRecalcWithHistViewControls(mapControl, DocumentViewControl.ResultView.ActualAllPowerResult,
                        RecalcStarAllPower.ERecalcStarAllPower.StarObjectHelper_Start_Param, newHistory.DataSource, newHistory, aktStarObj, null, null);
                }
            }
            catch (Exception lcEx)
            {
                Logger.LogError(lcEx);
            }
        }

        /// <summary>
        /// Same sequence as UndoMap, for tacho definitions: result definition, cube id and data
        /// source first, then the star object's tacho definition and data source, then the
        /// recalculation.
        /// </summary>
        private async Task UndoTacho(StarHistory newHistory, ITachoViewControl tacho, IStarObj aktStarObj, StarHistory oldBackHistory)
        {
            try
            {
                TachoViewControl tachCtrl = tacho as TachoViewControl;
                if (tachCtrl != null)
                {
                    // Exceptions anywhere in this sequence are caught and logged below, so the
                    // caller's cursor reset still runs.
                    DocumentViewControl.ResultView.ActualAllPowerResult.TachoDef = newHistory.TachoDef;

                    if (newHistory.DataSource.CubeId != null)
                        DocumentViewControl.ResultView.ActualAllPowerResult.CubeID = newHistory.DataSource.CubeId;
                    DocumentViewControl.ResultView.ActualAllPowerResult.TempDataSource = newHistory.DataSource;

                    if (newHistory.DataSource.CubeId != null)
                        DocumentViewControl.ResultView.ActualAllPowerResult.CubeID = newHistory.DataSource.CubeId;
                    DocumentViewControl.ResultView.ActualAllPowerResult.TempDataSource = newHistory.DataSource;

                    if (DocumentViewControl.ResultView.ActualAllPowerResult.CubeID != null && DocumentViewControl.ResultView.ActualAllPowerResult.TempDataSource != null)
                    {
                        DocumentViewControl.ResultView.ActualAllPowerResult.TempDataSource.CubeId = DocumentViewControl.ResultView.ActualAllPowerResult.CubeID;

                        if (aktStarObj.LanravanObj.DataSource.CubeId != null)
                            aktStarObj.LanravanObj.DataSource.CubeId = DocumentViewControl.ResultView.ActualAllPowerResult.CubeID;
                    }

                    // Set on both the tacho and its base object, mirroring the map case.
                    aktStarObj.LanravanObj.Tacho.TachoDef = newHistory.TachoDef;
                    aktStarObj.LanravanObj.Tacho.TachoBaseObj.TachoDef = newHistory.TachoDef;
                    aktStarObj.LanravanObj.DataSource = newHistory.DataSource;
                    aktStarObj.LanravanObj.DataSource.Slicers = newHistory.DataSource.Slicers;

                    await DocumentViewControl.QueryHelper.StartRecalcWithHistViewControls(tachCtrl, DocumentViewControl.ResultView.ActualAllPowerResult,
                        RecalcStarAllPower.ERecalcStarAllPower.StarObjectHelper_Start_Param, newHistory.DataSource, newHistory, aktStarObj, null, null);
                }
            }
            catch (Exception lcEx)
            {
                Logger.LogError(lcEx);
            }
        }

        /// <summary>
        /// Applies a history entry to a graphic, which may be a child of a multi-document. When the
        /// view is not a GraphicViewControl, nothing happens.
        /// </summary>
        private async Task UndoGraphic(StarHistory newHistory, IGraphicViewControl graph, IStarObj aktStarObj,
            StarHistory oldBackHistory, StarHistory multiGraphHistoryIn = null)
        {
            GraphicViewControl graphicViewControl = graph as GraphicViewControl;
            if (graphicViewControl != null)
            {
                try
                {
                    // ergo not only graph but all
                    IResultViewControl resultViewControl = DocumentViewControl.GetResultView(newHistory.ResourceId);

                    // The result view is looked up by the history's ResourceId rather than taken
                    // from DocumentViewControl.ResultView, so a child graphic in a multi-document
                    // gets its own result updated.
                    resultViewControl.ActualAllPowerResult.GraphDef = newHistory.GraphDef;
                    if (newHistory.DataSource.CubeId != null)
                        resultViewControl.ActualAllPowerResult.CubeID = newHistory.DataSource.CubeId;
                    resultViewControl.ActualAllPowerResult.TempDataSource = newHistory.DataSource;

                    resultViewControl.ActualAllPowerResult.TempDataSource.Slicers = newHistory.DataSource.Slicers;

                    // The same cube id rule as the other helpers: copy it to the temporary data
                    // source, and to the star object's data source only when that already has one.
                    if (resultViewControl.ActualAllPowerResult.CubeID != null && resultViewControl.ActualAllPowerResult.TempDataSource != null)
                    {
                        resultViewControl.ActualAllPowerResult.TempDataSource.CubeId = resultViewControl.ActualAllPowerResult.CubeID;
                        if (aktStarObj.LanravanObj.DataSource.CubeId != null)
                        {
                            aktStarObj.LanravanObj.DataSource.CubeId = resultViewControl.ActualAllPowerResult.CubeID;
                        }
                    }

                    aktStarObj.LanravanObj.Graph.GraphDef = newHistory.GraphDef;
                    aktStarObj.LanravanObj.Graph.GraphBaseObj.GraphDef = newHistory.GraphDef;
                    aktStarObj.LanravanObj.DataSource = newHistory.DataSource;
                    aktStarObj.LanravanObj.DataSource.Slicers = newHistory.DataSource.Slicers;

                    // A parent multi star object exists only when the document sits in a
                    // multi-document panel; otherwise the layout steps below are skipped.
                    var parentStarObjectForDocument = DocumentViewControl.ParentDocumentPanel?.GetMultiStarObj(false);
                    if (parentStarObjectForDocument != null)
                    {
                        // The return value of MultiDocDefChanged is not read here; the history's
                        // layout definition is then assigned to the star object and to the result
                        // whether or not it differs.
                        MultiDocDefChanged(aktStarObj, parentStarObjectForDocument, newHistory);
                        Logger.LogTraffic($"UndoGraphic with MultiDocDef {aktStarObj.MultiDocDef} -> {newHistory.MultiDocDef}");
                        aktStarObj.MultiDocDef = newHistory.MultiDocDef;
                        resultViewControl.ActualAllPowerResult.MultiDocDef = newHistory.MultiDocDef;

                        // With a multi-graph history, every child result view found by ResourceId
                        // gets the same layout definition; children whose view is not found are
                        // skipped.
                        if (multiGraphHistoryIn != null)
                        {
                            if (multiGraphHistoryIn.SingleHistoryInMulti?.Count > 0)
                            {
                                foreach (var singleHist in multiGraphHistoryIn.SingleHistoryInMulti)
                                {
                                    IResultViewControl resultView = DocumentViewControl.GetResultView(singleHist.ResourceId);
                                    if (resultView != null)
                                        resultView.ActualAllPowerResult.MultiDocDef = newHistory.MultiDocDef;
                                }
                            }
                        }
                    }

                    // SuppressEvents stays on for the recalculation and is turned off in finally,
                    // so it is cleared again even when the recalculation throws.
                    graphicViewControl.SuppressEvents = true;
                    await DocumentViewControl.QueryHelper.StartRecalcWithHistViewControls(graphicViewControl, resultViewControl.ActualAllPowerResult,
                        RecalcStarAllPower.ERecalcStarAllPower.StarObjectHelper_Start_Param, newHistory.DataSource, newHistory, aktStarObj,
                        parentStarObjectForDocument, multiGraphHistoryIn);

                    // Rebuilds the multi-document layout from the applied definition after the
                    // recalculation.
                    DocumentViewControl.ReArrangeMultiDocument(newHistory.MultiDocDef);
                }
                catch (Exception lcEx)
                {
                    Logger.LogError(lcEx);
                }
                finally
                {
                    graphicViewControl.SuppressEvents = false;
                    Logger.Log(" -------------------------- UNDO DONE ");
                }
            }
        }

        /// <summary>
        /// Applies a history entry to the single table view: the table definition and data source
        /// go into the current AllPower result and the star object, then the table is recalculated
        /// with its events suppressed.
        /// </summary>
        private async Task UndoTable(StarHistory newHistory, ITableViewControl table, IStarObj aktStarObj, StarHistory oldBackHistory)
        {
            TableViewControl tableViewControl = table as TableViewControl;
            if (tableViewControl != null)
            {
                try
                {
                    // These lines assume the result and its TempDataSource are present; a null
                    // here throws, and the exception is caught and logged below.
                    DocumentViewControl.ResultView.ActualAllPowerResult.TableDef = newHistory.TableDef;
                    DocumentViewControl.ResultView.ActualAllPowerResult.TempDataSource.Slicers = newHistory.DataSource.Slicers;

                    if (newHistory.DataSource.CubeId != null)
                        DocumentViewControl.ResultView.ActualAllPowerResult.CubeID = newHistory.DataSource.CubeId;
                    DocumentViewControl.ResultView.ActualAllPowerResult.TempDataSource = newHistory.DataSource;

                    if (DocumentViewControl.ResultView.ActualAllPowerResult.CubeID != null && DocumentViewControl.ResultView.ActualAllPowerResult.TempDataSource != null)
                    {
                        DocumentViewControl.ResultView.ActualAllPowerResult.TempDataSource.CubeId = DocumentViewControl.ResultView.ActualAllPowerResult.CubeID;

                        if (aktStarObj.LanravanObj.DataSource.CubeId != null)
                            aktStarObj.LanravanObj.DataSource.CubeId = DocumentViewControl.ResultView.ActualAllPowerResult.CubeID;
                    }

                    // Set on both the table and its base object so that the two definitions match
                    // the history entry.
                    aktStarObj.LanravanObj.Table.TableDef = newHistory.TableDef;
                    aktStarObj.LanravanObj.Table.TableBaseObj.TableDef = newHistory.TableDef;
                    aktStarObj.LanravanObj.DataSource = newHistory.DataSource;
                    aktStarObj.LanravanObj.DataSource.Slicers = newHistory.DataSource.Slicers;

                    // The table view's flag is spelled SupressEvents; it is reset in finally just
                    // like the graphic's.
                    tableViewControl.SupressEvents = true;
                    Logger.Log(" -------------------------- UNDO DocumentViewControl.QueryHelper.StartRecalcWithHistViewControls  ");
                    await DocumentViewControl.QueryHelper.StartRecalcWithHistViewControls(tableViewControl, DocumentViewControl.ResultView.ActualAllPowerResult,
                        RecalcStarAllPower.ERecalcStarAllPower.StarObjectHelper_Start_Param, newHistory.DataSource, newHistory, aktStarObj, null, null);
                }
                catch (Exception lcEx)
                {
                    Logger.LogError(lcEx);
                }
                finally
                {
                    tableViewControl.SupressEvents = false;
                    Logger.Log(" -------------------------- UNDO DONE ");
                }
            }
        }

        /// <summary>
        /// Finds the metadata dimension for an element from its dotted ID and assigns it to the
        /// element's Dim. Without matching metadata the element is left unchanged.
        /// </summary>
        private void FindDimForStarElement(StarElement changedStarElement)
        {
            string dimMasterId = "";
            // Example: "a.b" splits into two parts and gives master id "a".
            string[] eles = changedStarElement.ID.Split('.');
            if (eles.Length == 2)
            {
                dimMasterId = eles[0];
            }

            // With any other part count, the first half of the parts is joined again. Example:
            // "a.b.c.d" gives "a.b"; "a.b.c" gives "a" because 3 / 2 is 1 in integer division.
            if (String.IsNullOrWhiteSpace(dimMasterId))
            {
                StringBuilder lcSb = new StringBuilder();
                for (int i = 0; i < (eles.Length / 2); i++)
                {
                    if (i > 0) lcSb.Append(".");
                    lcSb.Append(eles[i]);
                }
                dimMasterId = lcSb.ToString();
            }

            // Reads the metadata from the document view's connector, not from this toolbar's
            // _wcfConnector field.
            MetaData lcMetaData = DocumentViewControl.WcfConnector.ExtendedUserInfos.MetaData;
            if (lcMetaData != null)
            {
                // Linear search; the first dimension whose master id equals the derived value is
                // assigned and the method returns. Later matches are not considered.
                for (int i = 0, length = lcMetaData.Dims.Count; i < length; i++)
                {
                    StarDim starDim = lcMetaData.Dims[i];
                    if (starDim.DimId.MasterId.Equals(dimMasterId))
                    {
                        changedStarElement.Dim = starDim;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Delete last action in StarObject
        /// and switch unto fromer ResultView
        /// </summary>
        /// <returns></returns>
        private async Task UndoAction()
        {
            // Alternative undo that shows the previous entry through
            // HistoryHelper.ShowFromHistoryAsync rather than the per-view Undo helpers. It does
            // not update the history buttons itself.
            IStarObj starObjIn = DocumentViewControl.GetStarObjectForDocument(false);
            if (starObjIn == null) return;

            if (starObjIn.Histories != null)
            {
                LogHistory(starObjIn.Histories);

                // Unlike BtnUndo_Click, a null result from HistoryBack is not replaced by the
                // current entry: it leads to the info dialog.
                StarHistory preActHistory = starObjIn.Histories.ActualHistory();
                StarHistory lastAction = starObjIn.Histories.HistoryBack();

                if (lastAction != null)
                {
                    StarHistory newHistory = HistoryHelper.CloneInstance(lastAction);

                    if (newHistory != null)
                    {
                        // Both a null and an empty child list count as a single document here,
                        // while BtnUndo_Click only treats null that way.
                        if (newHistory.SingleHistoryInMulti == null || newHistory.SingleHistoryInMulti.Count == 0)
                        {
                            if (newHistory.DataSource != null)
                            {
                                Logger.Log($"aktuelle History {newHistory.ResourceId} {newHistory.HistoryType} {newHistory.DataSource.CubeId}");
                            }

                            Logger.Log($"aktuelle History Index {starObjIn.Histories.ActualHistoryIndex}");

                            await HistoryHelper.ShowFromHistoryAsync(DocumentViewControl, starObjIn, newHistory, false);
                        }
                        else
                        {
                            // For multi entries the modified child is found and cloned, and only
                            // its details are logged; nothing is shown for it in this method.
                            StarHistory lcHistory = FindSingleHistory(preActHistory, lastAction);
                            if (lcHistory != null)
                            {
                                StarHistory newSingleHist = HistoryHelper.CloneInstance(lcHistory);

                                if (newSingleHist.DataSource != null)
                                {
                                    Logger.Log($"aktuelle History {newSingleHist.ResourceId} {newSingleHist.HistoryType} {newSingleHist.DataSource.CubeId}");
                                }

                                Logger.Log($"aktuelle History Index {starObjIn.Histories.ActualHistoryIndex}");
                            }
                        }
                    }
                    else
                    {
                        await ShowWhenHistoryItemIsLastAsync(starObjIn);
                    }
                }
                else
                {
                    await ShowWhenHistoryItemIsLastAsync(starObjIn);
                }
            }
        }

        /// <summary>
        /// Shows one of two literal, unlocalized messages: one when the histories are at their
        /// first entry, one for any other case in which nothing could be applied.
        /// </summary>
        private async Task ShowWhenHistoryItemIsLastAsync(IStarObj aktStarObj)
        {
            // Reads Histories without a null check; the callers only reach this after testing
            // Histories for null.
            if (aktStarObj.Histories.IsFirstHistory())
            {
                string text = "Es gibt keine weitere History vor dieser.";
                await DialogService.ShowInfoDialogAsync(text, "OK", "LANRAVAN.starlight+");
            }
            else
            {
                string text = "newHistory ist null";
                await DialogService.ShowInfoDialogAsync(text, "OK", "LANRAVAN.starlight+");
            }
        }

        /// <summary>
        /// Redo flow: move forward in the history, clone that entry and apply it with the Redo
        /// helpers matching the current view.
        /// </summary>
        private async void BtnRedo_Click(object sender, RoutedEventArgs e)
        {
            // The static IsRedoClicked flag is set before the star object check, so it is set even
            // when the method returns early; it is not reset in this method.
            HistoryHelper.IsRedoClicked = true;
            IStarObj aktStarObj = DocumentViewControl.GetStarObjectForDocument(false);
            if (aktStarObj == null) return;

            if (aktStarObj.Histories != null)
            {
                LogHistory(aktStarObj.Histories);

                var beforeStarHistory = aktStarObj.Histories.ActualHistory();
                // HistoryForward returns the next entry or null; unlike undo, null is not replaced
                // by the current entry but leads to the info dialog.
                StarHistory lcStarHistory = aktStarObj.Histories.HistoryForward();

                // lcStarHistory is the uncloned forward entry; it is passed to the helpers
                // alongside the clone.
                if (lcStarHistory != null)
                {
                    StarHistory lastHistory = HistoryHelper.CloneInstance(lcStarHistory);

                    if (lastHistory != null)
                    {
                        // Single-document entries go to the helper for the current view, in the
                        // same table, graphic, tacho, map order as undo.
                        if (lastHistory.SingleHistoryInMulti == null)
                        {
                            Mouse.OverrideCursor = Cursors.Wait;

                            ITableViewControl lcTbl = DocumentViewControl.ResultView.ContentViewControl as ITableViewControl;
                            if (lcTbl != null)
                            {
                                await RedoTable(lastHistory, lcTbl, aktStarObj, lcStarHistory).ConfigureAwait(true);
                            }
                            else
                            {
                                IGraphicViewControl lcGraph = DocumentViewControl.ResultView.ContentViewControl as IGraphicViewControl;

                                if (lcGraph != null)
                                {
                                    await RedoGraphic(lastHistory, lcGraph, aktStarObj, lcStarHistory).ConfigureAwait(true);
                                }
                                else
                                {
                                    ITachoViewControl lcTacho = DocumentViewControl.ResultView.ContentViewControl as ITachoViewControl;

                                    if (lcTacho != null)
                                    {
                                        await RedoTacho(lastHistory, lcTacho, aktStarObj, lcStarHistory).ConfigureAwait(true);
                                    }
                                    else
                                    {
                                        IMapViewControl lcMap = DocumentViewControl.ResultView.ContentViewControl as IMapViewControl;

                                        if (lcMap != null)
                                        {
                                            await RedoMap(lastHistory, lcMap, aktStarObj, lcStarHistory).ConfigureAwait(true);
                                        }
                                    }
                                }
                            }

                            Mouse.OverrideCursor = null;
                        }
                        else
                        {
                            // isBack false makes FindSingleHistory read the modified flag from the
                            // forward entry's own children, because that entry records which child
                            // the redo changes.
                            StarHistory lcHistory = FindSingleHistory(beforeStarHistory, lcStarHistory, false);

                            if (lcHistory != null)
                            {
                                StarHistory newSingleHist = HistoryHelper.CloneInstance(lcHistory);

                                if (newSingleHist.DataSource != null)
                                {
                                    Logger.Log($"aktuelle History {newSingleHist.ResourceId} {newSingleHist.HistoryType} {newSingleHist.DataSource.CubeId}");
                                }

                                Logger.Log($"aktuelle History Index {aktStarObj.Histories.ActualHistoryIndex}");

                                IGraphicViewControl lcGraph;
                                // The forward entry is passed both as the entry and as the
                                // multi-graph history, so its layout definition reaches every
                                // child result view.
                                IStarObj lcObj = DocumentViewControl.GetStarObjFromResId(newSingleHist.ObjectUid, out lcGraph);
                                if (lcGraph != null)
                                {
                                    await RedoGraphic(newSingleHist, lcGraph, lcObj, lcStarHistory, lcStarHistory);
                                }
                            }
                        }
                    }
                    else
                    {
                        await ShowWhenHistoryItemIsLastAsync(aktStarObj);
                    }

                    Logger.LogDebug($"------------------------AFTER starObjIn.Histories.ActualHistoryIndex-{aktStarObj.Histories.ActualHistoryIndex}");
                }
                else
                {
                    await ShowWhenHistoryItemIsLastAsync(aktStarObj);
                }
            }
            // As in undo, the button states are refreshed after every path except the early return
            // for a missing star object.
            SetHistoryButtonsVisibility();
        }

        /// <summary>
        /// Mirrors UndoTable: oldHistory is the clone of the forward entry, and its table
        /// definition and data source are written to the result and the star object before the
        /// recalculation.
        /// </summary>
        private async Task RedoTable(StarHistory oldHistory, ITableViewControl table, IStarObj aktStarObj, StarHistory newForwardHistory)
        {
            TableViewControl tableViewControl = table as TableViewControl;
            if (tableViewControl != null)
            {
                try
                {
                    DocumentViewControl.ResultView.ActualAllPowerResult.TableDef = oldHistory.TableDef;
                    DocumentViewControl.ResultView.ActualAllPowerResult.TempDataSource.Slicers = oldHistory.DataSource.Slicers;

                    if (oldHistory.DataSource.CubeId != null)
                        DocumentViewControl.ResultView.ActualAllPowerResult.CubeID = oldHistory.DataSource.CubeId;
                    DocumentViewControl.ResultView.ActualAllPowerResult.TempDataSource = oldHistory.DataSource;

                    if (DocumentViewControl.ResultView.ActualAllPowerResult.CubeID != null && DocumentViewControl.ResultView.ActualAllPowerResult.TempDataSource != null)
                    {
                        DocumentViewControl.ResultView.ActualAllPowerResult.TempDataSource.CubeId = DocumentViewControl.ResultView.ActualAllPowerResult.CubeID;

                        if (aktStarObj.LanravanObj.DataSource.CubeId != null)
                            aktStarObj.LanravanObj.DataSource.CubeId = DocumentViewControl.ResultView.ActualAllPowerResult.CubeID;
                    }

                    aktStarObj.LanravanObj.Table.TableDef = oldHistory.TableDef;
                    aktStarObj.LanravanObj.Table.TableBaseObj.TableDef = oldHistory.TableDef;
                    aktStarObj.LanravanObj.DataSource = oldHistory.DataSource;
                    aktStarObj.LanravanObj.DataSource.Slicers = oldHistory.DataSource.Slicers;

                    tableViewControl.SupressEvents = true;
                    Logger.Log(" -------------------------- UNDO DocumentViewControl.QueryHelper.StartRecalcWithHistViewControls  ");
                    await DocumentViewControl.QueryHelper.StartRecalcWithHistViewControls(tableViewControl, DocumentViewControl.ResultView.ActualAllPowerResult,
                        RecalcStarAllPower.ERecalcStarAllPower.StarObjectHelper_Start_Param, oldHistory.DataSource, oldHistory, aktStarObj, null, null);
                }
                catch (Exception lcEx)
                {
                    Logger.LogError(lcEx);
                }
                finally
                {
                    tableViewControl.SupressEvents = false;
                    Logger.Log(" -------------------------- UNDO DONE ");
                }
            }
        }

        /// <summary>
        /// Mirrors UndoGraphic for redo: the result view is found by the entry's ResourceId, the
        /// definitions are copied, and the multi-document layout is restored after the
        /// recalculation.
        /// </summary>
        private async Task RedoGraphic(StarHistory oldHistory,
            IGraphicViewControl grapf, IStarObj aktStarObj, StarHistory newForwardHistory, StarHistory multiGraphHistoryIn = null)
        {
            var grapfViewControl = grapf as GraphicViewControl;
            if (grapfViewControl != null)
            {
                try
                {
                    // ergo not only graph but all
                    IResultViewControl resultView = DocumentViewControl.GetResultView(oldHistory.ResourceId);

                    // GraphDef and data source are written to the child's own result view, which
                    // may differ from DocumentViewControl.ResultView in a multi-document.
                    resultView.ActualAllPowerResult.GraphDef = oldHistory.GraphDef;
                    if (oldHistory.DataSource.CubeId != null)
                        resultView.ActualAllPowerResult.CubeID = oldHistory.DataSource.CubeId;
                    resultView.ActualAllPowerResult.TempDataSource = oldHistory.DataSource;

                    resultView.ActualAllPowerResult.TempDataSource.Slicers = oldHistory.DataSource.Slicers;

                    if (resultView.ActualAllPowerResult.CubeID != null && resultView.ActualAllPowerResult.TempDataSource != null)
                    {
                        resultView.ActualAllPowerResult.TempDataSource.CubeId = resultView.ActualAllPowerResult.CubeID;
                        if (aktStarObj.LanravanObj.DataSource.CubeId != null)
                        {
                            aktStarObj.LanravanObj.DataSource.CubeId = resultView.ActualAllPowerResult.CubeID;
                        }
                    }

                    aktStarObj.LanravanObj.Graph.GraphDef = oldHistory.GraphDef;
                    aktStarObj.LanravanObj.Graph.GraphBaseObj.GraphDef = oldHistory.GraphDef;
                    aktStarObj.LanravanObj.DataSource = oldHistory.DataSource;
                    aktStarObj.LanravanObj.DataSource.Slicers = oldHistory.DataSource.Slicers;

                    // In a multi-document the layout definition from the entry replaces the
                    // current one on the star object, the result and every child listed in the
                    // multi-graph history.
                    var parentStarObjectForDocument = DocumentViewControl.ParentDocumentPanel?.GetMultiStarObj(false);
                    if (parentStarObjectForDocument != null)
                    {
                        MultiDocDefChanged(aktStarObj, parentStarObjectForDocument, oldHistory);

                        Logger.Log($"RedoGraphic with MultiDocDef {aktStarObj.MultiDocDef} -> {oldHistory.MultiDocDef}");
                        aktStarObj.MultiDocDef = oldHistory.MultiDocDef;
                        resultView.ActualAllPowerResult.MultiDocDef = oldHistory.MultiDocDef;

                        // A null multi-graph history or an empty child list skips the per-child
                        // update; only the graphic's own result gets the layout.
                        if (multiGraphHistoryIn != null)
                        {
                            if (multiGraphHistoryIn.SingleHistoryInMulti?.Count > 0)
                            {
                                foreach (var singleHist in multiGraphHistoryIn.SingleHistoryInMulti)
                                {
                                    IResultViewControl resultViewControl = DocumentViewControl.GetResultView(singleHist.ResourceId);
                                    if (resultViewControl != null)
                                        resultViewControl.ActualAllPowerResult.MultiDocDef = oldHistory.MultiDocDef;
                                }
                            }
                        }
                    }

                    // Events are held back only for the duration of the recalculation; finally
                    // turns them on again.
                    grapfViewControl.SuppressEvents = true;
                    Logger.Log(" -------------------------- UNDO DocumentViewControl.QueryHelper.StartRecalcWithHistViewControls  ");
                    await DocumentViewControl.QueryHelper.StartRecalcWithHistViewControls(grapfViewControl, resultView.ActualAllPowerResult,
                        RecalcStarAllPower.ERecalcStarAllPower.StarObjectHelper_Start_Param, oldHistory.DataSource, oldHistory, aktStarObj,
                        parentStarObjectForDocument, multiGraphHistoryIn);

                    DocumentViewControl.ReArrangeMultiDocument(oldHistory.MultiDocDef);
                }
                catch (Exception lcEx)
                {
                    Logger.LogError(lcEx);
                }
                finally
                {
                    grapfViewControl.SuppressEvents = false;
                    Logger.Log(" -------------------------- UNDO DONE ");
                }
            }
        }

        /// <summary>
        /// True when either the graphic's own star object or the parent multi star object has a
        /// layout that differs from the history entry in any of the four fields compared below.
        /// </summary>
        private bool MultiDocDefChanged(IStarObj aktStarObjIn, IStarObj multiStarObjIn, StarHistory historyIn)
        {
            return multiDocDefChanged(aktStarObjIn, historyIn) || multiDocDefChanged(multiStarObjIn, historyIn);
        }

        /// <summary>
        /// A null star object counts as unchanged. Null layout definitions compare through the
        /// null-conditional reads, so two null definitions count as unchanged.
        /// </summary>
        private bool multiDocDefChanged(IStarObj starObjIn, StarHistory historyIn)
        {
            if (starObjIn != null)
            {
                // Example: the same style and position but a different HorizontalAlignment gives
                // true.
                if (starObjIn.MultiDocDef?.LastOf3Or5Position == historyIn.MultiDocDef?.LastOf3Or5Position &&
                    starObjIn.MultiDocDef?.HorizontalAlignment == historyIn.MultiDocDef?.HorizontalAlignment &&
                    starObjIn.MultiDocDef?.VerticalAlignment == historyIn.MultiDocDef?.VerticalAlignment &&
                    starObjIn.MultiDocDef?.MultiDocStyle == historyIn.MultiDocDef?.MultiDocStyle)
                {
                    return false;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Mirrors UndoTacho for redo. No event suppression is set around this recalculation;
        /// finally only logs.
        /// </summary>
        private async Task RedoTacho(StarHistory oldHistory, ITachoViewControl tacho, IStarObj aktStarObj, StarHistory newForwardHistory)
        {
            TachoViewControl tachCtrl = tacho as TachoViewControl;
            if (tachCtrl != null)
            {
                try
                {
                    DocumentViewControl.ResultView.ActualAllPowerResult.TachoDef = oldHistory.TachoDef;
                    DocumentViewControl.ResultView.ActualAllPowerResult.TempDataSource.Slicers = oldHistory.DataSource.Slicers;

                    if (oldHistory.DataSource.CubeId != null)
                        DocumentViewControl.ResultView.ActualAllPowerResult.CubeID = oldHistory.DataSource.CubeId;
                    DocumentViewControl.ResultView.ActualAllPowerResult.TempDataSource = oldHistory.DataSource;

                    if (DocumentViewControl.ResultView.ActualAllPowerResult.CubeID != null && DocumentViewControl.ResultView.ActualAllPowerResult.TempDataSource != null)
                    {
                        DocumentViewControl.ResultView.ActualAllPowerResult.TempDataSource.CubeId = DocumentViewControl.ResultView.ActualAllPowerResult.CubeID;

                        if (aktStarObj.LanravanObj.DataSource.CubeId != null)
                            aktStarObj.LanravanObj.DataSource.CubeId = DocumentViewControl.ResultView.ActualAllPowerResult.CubeID;
                    }

                    aktStarObj.LanravanObj.Tacho.TachoDef = oldHistory.TachoDef;
                    aktStarObj.LanravanObj.Tacho.TachoBaseObj.TachoDef = oldHistory.TachoDef;
                    aktStarObj.LanravanObj.DataSource = oldHistory.DataSource;
                    aktStarObj.LanravanObj.DataSource.Slicers = oldHistory.DataSource.Slicers;

                    // The log text says UNDO although this is the redo path.
                    Logger.Log(" -------------------------- UNDO DocumentViewControl.QueryHelper.StartRecalcWithHistViewControls  ");
                    await DocumentViewControl.QueryHelper.StartRecalcWithHistViewControls(tachCtrl, DocumentViewControl.ResultView.ActualAllPowerResult,
                        RecalcStarAllPower.ERecalcStarAllPower.StarObjectHelper_Start_Param, oldHistory.DataSource, oldHistory, aktStarObj, null, null);
                }
                catch (Exception lcEx)
                {
                    Logger.LogError(lcEx);
                }
                finally
                {
                    Logger.Log(" -------------------------- UNDO DONE ");
                }
            }
        }

        /// <summary>
        /// Mirrors UndoMap for redo; the map definition and data source of the forward entry are
        /// applied, then the map is recalculated.
        /// </summary>
        private async Task RedoMap(StarHistory oldHistory, IMapViewControl map, IStarObj aktStarObj, StarHistory newForwardHistory)
        {
            MapViewControl mapControl = map as MapViewControl;
            if (mapControl != null)
            {
                try
                {
                    DocumentViewControl.ResultView.ActualAllPowerResult.MapDef = oldHistory.MapDef;
                    DocumentViewControl.ResultView.ActualAllPowerResult.TempDataSource.Slicers = oldHistory.DataSource.Slicers;

                    if (oldHistory.DataSource.CubeId != null)
                        DocumentViewControl.ResultView.ActualAllPowerResult.CubeID = oldHistory.DataSource.CubeId;
                    DocumentViewControl.ResultView.ActualAllPowerResult.TempDataSource = oldHistory.DataSource;

                    if (DocumentViewControl.ResultView.ActualAllPowerResult.CubeID != null && DocumentViewControl.ResultView.ActualAllPowerResult.TempDataSource != null)
                    {
                        DocumentViewControl.ResultView.ActualAllPowerResult.TempDataSource.CubeId = DocumentViewControl.ResultView.ActualAllPowerResult.CubeID;

                        if (aktStarObj.LanravanObj.DataSource.CubeId != null)
                            aktStarObj.LanravanObj.DataSource.CubeId = DocumentViewControl.ResultView.ActualAllPowerResult.CubeID;
                    }

                    aktStarObj.LanravanObj.Map.MapDef = oldHistory.MapDef;
                    aktStarObj.LanravanObj.Map.MapBaseObj.MapDef = oldHistory.MapDef;
                    aktStarObj.LanravanObj.DataSource = oldHistory.DataSource;
                    aktStarObj.LanravanObj.DataSource.Slicers = oldHistory.DataSource.Slicers;

                    Logger.Log(" -------------------------- UNDO DocumentViewControl.QueryHelper.StartRecalcWithHistViewControls  ");
                    await DocumentViewControl.QueryHelper.StartRecalcWithHistViewControls(mapControl, DocumentViewControl.ResultView.ActualAllPowerResult,
                        RecalcStarAllPower.ERecalcStarAllPower.StarObjectHelper_Start_Param, oldHistory.DataSource, oldHistory, aktStarObj, null, null);
                }
                catch (Exception lcEx)
                {
                    Logger.LogError(lcEx);
                }
                finally
                {
                    Logger.Log(" -------------------------- UNDO DONE ");
                }
            }
        }

        /// <summary>
        /// Returns the child history that belongs to the modified child. The ObjectUid is taken
        /// from the old entry when isBack is true and from the new entry otherwise, and the match
        /// is always searched among the new entry's children.
        /// </summary>
        private StarHistory FindSingleHistory(StarHistory oldBackHistory, StarHistory newBackHistory, bool isBack = true)
        {
            string objectUidIn = null;
            // If more than one child is flagged as modified, the last one in the list wins.
            if (isBack)
            {
                foreach (StarHistory singleHistory in oldBackHistory.SingleHistoryInMulti)
                {
                    if (singleHistory.IsModifiedInMulti)
                        objectUidIn = singleHistory.ObjectUid;
                }
            }
            else
            {
                foreach (StarHistory singleHistory in newBackHistory.SingleHistoryInMulti)
                {
                    if (singleHistory.IsModifiedInMulti)
                        objectUidIn = singleHistory.ObjectUid;
                }
            }

            StarHistory retHistory = null;

            // With no modified child (or an empty uid) the result is null. Example: old children
            // [A modified, B] and new children [A', B'] give A'; if several children share the
            // uid, the last match is returned.
            if (!String.IsNullOrEmpty(objectUidIn))
            {
                foreach (var newBackSingleHistory in newBackHistory.SingleHistoryInMulti)
                {
                    if (!String.IsNullOrEmpty(newBackSingleHistory.ObjectUid) && newBackSingleHistory.ObjectUid.Equals(objectUidIn))
                    {
                        retHistory = newBackSingleHistory;
                    }
                }
            }

            return retHistory;
        }

        /// <summary>
        /// Discard: throw away the changes, then rebuild the star object's data and history from a
        /// freshly loaded result so that undo starts again from the discarded state.
        /// </summary>
        private async void BtnDiscardChangesClickAsync(object sender, RoutedEventArgs e)
        {
            // DiscardChangesAsync runs before the flag is cleared, so the discard button stays
            // visible while the discard is in progress.
            await DocumentViewControl.DiscardChangesAsync();
            UnsavedChanges = false;

            // Set by ShowPopup; the discard that follows that prompt also closes the document, and
            // the flag is consumed so that later discards do not close it.
            if (rtAutoCloseDocument)
            {
                rtAutoCloseDocument = false;
                DocumentViewControl.CloseDocument();
            }

            // These steps still run after CloseDocument, using whatever star object the document
            // view returns.
            var starObjIn = DocumentViewControl.GetStarObjectForDocument(false);
            if (starObjIn != null)
            {
                    // Falls back to the selected result when GetAllPowerAsync returns null; the
                    // next lines then read this result without a null check.
                    var allPowerResult = await DocumentViewControl.GetAllPowerAsync(DocumentViewControl.LanravanThemeItem) ?? DocumentViewControl.SelectedAllPowerResult;
                    // The result and its temporary data source are cloned with protobuf
                    // serialization before they are stored on the star object, and the data source
                    // gets the result's cube id.
                    starObjIn.LanravanObj.AllPowerData = ProtobufHelper.Clone(allPowerResult);
                    starObjIn.LanravanObj.DataSource = ProtobufHelper.Clone(allPowerResult.TempDataSource);
                    if (starObjIn.LanravanObj.DataSource != null)
                    {
                        starObjIn.LanravanObj.DataSource.CubeId = allPowerResult.CubeID;
                    }

                // A new history list replaces the old one and is seeded with a single ResetHistory
                // entry, so undo has nothing earlier to go back to.
                starObjIn.Histories = new StarHistories();
                StarNavigationUtilities.AddHistory(starObjIn, RecalcStarAllPower.ERecalcStarAllPower.ResetHistory);

                SetHistoryButtonsVisibility();
                // Both the document's general unsaved flag and its multi-document-layout flag are
                // cleared.
                DocumentViewControl.UnsavedChanges = DocumentViewControl.UnsavedChangesMultiDocDef = false;

                // Comparing the nullable result with false shows the sidebar toggle only for a
                // dataset that exists and is non-relational; a missing dataset leaves the toggle
                // as it was.
                if (allPowerResult?.StarDataset?.IsRelational == false)
                {
                    DocumentViewControl.CtlToolBar.BtnToolBox.Visibility = Visibility.Visible;
                    DocumentViewControl.CtlToolBar.SepBetweenSaveAsAndSidebar.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Toggles the six buttons that must not be used during a reload; undo and redo are handled
        /// separately by the reload handler.
        /// </summary>
        private void EnableToolbarButtons(bool isEnabled)
        {
            BtnExport.IsEnabled = isEnabled;
            BtnSave.IsEnabled = isEnabled;
            BtnSaveAs.IsEnabled = isEnabled;
            BtnTable.IsEnabled = isEnabled;
            BtnGraphic.IsEnabled = isEnabled;
            BtnReload.IsEnabled = isEnabled;
        }

        /// <summary>
        /// Reload or recalculate the document. The buttons are disabled for the duration and
        /// restored in finally, including after a failed reload.
        /// </summary>
        private async void BtnReloadOnClickAsync(object pmSender, RoutedEventArgs pmE)
        {
            // Without a current result nothing is disabled and nothing is reloaded.
            if (DocumentViewControl.ResultView.ActualAllPowerResult == null) return;

            EnableToolbarButtons(false);
            // The undo and redo states are remembered and restored as they were, not recomputed,
            // because the reload does not change the history.
            var undoStatus = BtnUndo.IsEnabled;
            var redoStatus = BtnRedo.IsEnabled;
            BtnUndo.IsEnabled = false;
            BtnRedo.IsEnabled = false;

            try
            {
                // The branch depends on BtnReload's visibility: when visible, the document is
                // refreshed with the '%' argument; otherwise ReloadDocumentAsync runs.
                if (BtnReload.Visibility == Visibility.Visible)
                {
                    await DocumentViewControl.RefreshDocumentAsync('%');
                }
                else
                {
                    await DocumentViewControl.ReloadDocumentAsync();
                }
            }
            catch (Exception lcEx)
            {
                Logger.Log(lcEx);
            }
            finally
            {
                // Exceptions from the reload are logged in the catch above and not rethrown, so
                // this block always restores the buttons.
                EnableToolbarButtons(true);
                BtnUndo.IsEnabled = undoStatus;
                BtnRedo.IsEnabled = redoStatus;

                // Save, Save As and the table/graphic switch are recomputed with the same rules as
                // in AdjustCmbResultDisplay, because EnableToolbarButtons(true) above enabled them
                // unconditionally.
                IWcfConnector wcfConnector = StaticInstances.Container.Resolve<IWcfConnector>() as WcfConnector;
                ExtendedUserInfos extUserInfos = wcfConnector.ExtendedUserInfos;
                bool isAdditionalVisibility = LanravanTheme != null && LanravanTheme.IsPublic && UserInfosAcessHelper.IsAdditionalVisibilityTheme(LanravanTheme.GroupId, wcfConnector.ExtendedUserInfos);
                BtnSave.IsEnabled = !NavigationTemporaryHelper.WasAnalyseDocumentLaunchedFromRuntime && !isAdditionalVisibility && UserInfosAcessHelper.AllowChangingDocProps(DocumentViewControl.LanravanTheme, extUserInfos.UserInfos)
                                        && LanravanTheme != null;
                BtnTable.IsEnabled = BtnGraphic.IsEnabled = UserInfosAcessHelper.AllowChangingDocProps(DocumentViewControl.LanravanTheme, extUserInfos.UserInfos);
                BtnSaveAs.IsEnabled = UserInfosAcessHelper.AllowChangingThemeProps(null, extUserInfos.UserInfos);
            }
        }

        /// <summary>
        /// Excel export. When the result content is a Grid (a multi-document layout), the selected
        /// child result view is exported, or the whole result view if none is selected.
        /// </summary>
        private async void BtnExcelExportOnClickAsync(object sender, RoutedEventArgs e)
        {
            BtnExport.IsEnabled = false;
            try
            {
                IResultViewControl resultViewControl = DocumentViewControl.ResultView;
                // The button is disabled during the export and re-enabled in finally, so a failed
                // export does not leave it disabled.
                if (resultViewControl.Content is Grid)
                {
                    resultViewControl = DocumentViewControl.GetSelectedResultViewControl() ?? DocumentViewControl.ResultView;
                }

                // The first argument true selects the Excel export; the Xylona handler calls the
                // same method with false.
                await resultViewControl.CallExcelAsync(true, sender);
            }
            catch (Exception lcEx)
            {
                Logger.Log(lcEx);
            }
            finally
            {
                BtnExport.IsEnabled = true;
            }
        }

        /// <summary>
        /// CSV export of the current result view. The catch logs and swallows errors, so the button
        /// is re-enabled after a failure as well.
        /// </summary>
        private async void BtnExportCSV_OnClick(object sender, RoutedEventArgs e)
        {
            BtnExportCSV.IsEnabled = false;
            try
            {
                await DocumentViewControl.ResultView.CallCSVExportAsync(true, sender);
            }
            catch (Exception lcEx)
            {
                Logger.Log(lcEx);
            }

            // Placed after the try/catch rather than in finally; because the catch does not
            // rethrow, this line is still reached after an exception.
            BtnExportCSV.IsEnabled = true;
        }

        /// <summary>
        /// PDF export. For each view type, the title and footer settings are temporarily switched
        /// to their print settings, the PDF is created, and the screen settings are restored, so
        /// the saved document keeps its own values.
        /// </summary>
        private async void BtnExportPdf_OnClick(object sender, RoutedEventArgs e)
        {
            if (DocumentViewControl.ResultView.ActualAllPowerResult == null) return;

            bool isMulti = false;

            // isMulti is true only when the sender is the multi PDF button. A sender that is not a
            // Button disables neither button, and BtnExportPdf is re-enabled at the end.
            Button button = sender as Button;
            if (button != null)
            {
                isMulti = button == this.BtnExportPdfMulti;
                if (isMulti == true)
                {
                    BtnExportPdfMulti.IsEnabled = false;
                }
                else
                {
                    BtnExportPdf.IsEnabled = false;
                }
            }

            // Tables are handled first; if the content is not a table, the graphic, tacho and map
            // branches are tried in that order.
            var tableTyp = DocumentViewControl.ResultView?.ContentViewControl as TableViewControl;
            if (tableTyp != null)
            {
                PresTableDef tableDef = DocumentViewControl.ResultView.ActualAllPowerResult.TableDef;

                // if ShowTitle has deviation of ShowTitlePrint --> temporarily change ShowTitle (Property is saved in document)
                bool oldShowTitle = tableDef.ShowTitle;
                bool printTitle = tableDef.ShowMainTitlePrint;
                // Only when ShowTitle and ShowMainTitlePrint differ is the title changed for
                // printing. Example: ShowTitle true, ShowMainTitlePrint false hides the title for
                // the PDF and restores it after.
                if ((oldShowTitle && printTitle == false) || (oldShowTitle == false && printTitle))
                {
                    DocumentViewControl.ResultView.ActualAllPowerResult.TableDef.ShowTitle = printTitle;
                    DocumentViewControl.SetTitle(DocumentViewControl.ResultView.ActualAllPowerResult, tableTyp.TblTitle, tableTyp.tbPdfTitle, tableTyp.vbImage,
                        tableTyp.bImagePreviewRect, null);
                }

                bool oldShowFooter = tableDef.ShowFootNote;
                bool printFooter = tableDef.PrintFootnote;
                // The footer is turned on for printing only when PrintFootnote is set and a foot
                // note text exists; otherwise the footer text block is collapsed for the PDF.
                if (printFooter == true && !string.IsNullOrEmpty(tableDef.FootNote))
                {
                    DocumentViewControl.ResultView.ActualAllPowerResult.TableDef.ShowFootNote = printFooter;
                    DocumentViewControl.SetFootnote(DocumentViewControl.ResultView.ActualAllPowerResult, tableTyp.tbFooter, tableTyp.tbPdfFooter, null);
                }
                else
                {
                    tableTyp.tbFooter.Visibility = Visibility.Collapsed;
                }

                // The table PDF is always a single export (false), even when the multi button was
                // the sender.
                await DocumentViewControl.ResultView.CallCreatePdf(sender, false).ConfigureAwait(true);

                if ((oldShowTitle && printTitle == false) || (oldShowTitle == false && printTitle))
                {
                    DocumentViewControl.ResultView.ActualAllPowerResult.TableDef.ShowTitle = oldShowTitle;
                    DocumentViewControl.SetTitle(DocumentViewControl.ResultView.ActualAllPowerResult, tableTyp.TblTitle, tableTyp.tbPdfTitle, tableTyp.vbImage,
                        tableTyp.bImagePreviewRect, null);
                }

                // The footer is restored when the screen and print flags differ. Example:
                // ShowFootNote false, PrintFootnote true and a non-empty note shows the footer in
                // the PDF and turns it off again here.
                if (oldShowFooter == false && printFooter == true || (oldShowFooter == true && printFooter == false))
                {
                    DocumentViewControl.ResultView.ActualAllPowerResult.TableDef.ShowFootNote = oldShowFooter;
                    DocumentViewControl.SetFootnote(DocumentViewControl.ResultView.ActualAllPowerResult, tableTyp.tbFooter, tableTyp.tbPdfFooter, null);
                }

                // The footer block is made visible again in every case, undoing the collapse done
                // for the PDF.
                tableTyp.tbFooter.Visibility = Visibility.Visible;
            }
            else
            {
                // For graphics, a multi export uses the whole result content, while a single
                // export uses the selected result view control.
                GraphicViewControl graphTyp = DocumentViewControl.ResultView?.ContentViewControl as GraphicViewControl;
                if (graphTyp != null)
                {
                    // All GraphicViewControls
                    // for Multigraph
                    object resultObj = isMulti ? this.DocumentViewControl.CtlResult.Content : this.DocumentViewControl.GetSelectedResultViewControl();
                    // A Grid means several graphics. Every child is cast to ResultViewControl with
                    // a GraphicViewControl inside, so other child types are not expected in that
                    // grid.
                    Grid grid = resultObj as Grid;
                    if (grid != null)
                    {
                        // Per child: when its main title is to be printed, the resolved-slicer
                        // title is set up and shown; otherwise it is hidden. Additional title and
                        // footer are hidden when their print flag is off and they have text.
                        foreach (object child in grid.Children)
                        {
                            GraphicViewControl graphTypGridChildren = (child as ResultViewControl).ContentViewControl as GraphicViewControl;
                            if (graphTypGridChildren.ActualAllPowerResult.GraphDef.ShowMainTitlePrint)
                            {
                                DocumentViewControl.SetTitle(graphTypGridChildren.ActualAllPowerResult, graphTypGridChildren.tbResolvedSlicers, null, null, null, null,
                                    true);

                                graphTypGridChildren.tbResolvedSlicers.Visibility = Visibility.Visible;
                            }
                            else
                            {
                                graphTypGridChildren.tbResolvedSlicers.Visibility = Visibility.Collapsed;
                            }

                            // Only non-empty texts whose print flag is off are collapsed; empty
                            // ones keep their visibility.
                            if (!graphTypGridChildren.ActualAllPowerResult.GraphDef.PrintAdditionalTitle && !string.IsNullOrEmpty(graphTypGridChildren.ActualAllPowerResult.GraphDef.TitleAdditional))
                            {
                                graphTypGridChildren.tbTitleAdditional.Visibility = Visibility.Collapsed;
                            }

                            if (!graphTypGridChildren.ActualAllPowerResult.GraphDef.PrintFootnote && !string.IsNullOrEmpty(graphTypGridChildren.ActualAllPowerResult.GraphDef.FootNote))
                            {
                                graphTypGridChildren.tbFooter.Visibility = Visibility.Collapsed;
                            }
                        }

                        // The PDF is created from DocumentViewControl.ResultView, with isMulti
                        // deciding whether all graphics or only the selected one go into it.
                        await DocumentViewControl.ResultView.CallCreatePdf(sender, isMulti).ConfigureAwait(true);

                        // The resolved-slicer title follows ShowTitle again, and additional title
                        // and footer are made visible for every child, whatever their state before
                        // the export.
                        foreach (object child in ((Grid)resultObj).Children)
                        {
                            GraphicViewControl graphTypGridChildren = (child as ResultViewControl).ContentViewControl as GraphicViewControl;

                            if (graphTypGridChildren.ActualAllPowerResult.GraphDef.ShowTitle)
                            {
                                graphTypGridChildren.tbResolvedSlicers.Visibility = Visibility.Visible;
                            }
                            else
                            {
                                graphTypGridChildren.tbResolvedSlicers.Visibility = Visibility.Collapsed;
                            }

                            graphTypGridChildren.tbTitleAdditional.Visibility = Visibility.Visible;
                            graphTypGridChildren.tbFooter.Visibility = Visibility.Visible;
                        }
                    }
                    else
                    {
                        // With no selected result control, the document's own graphic view is
                        // used. The flags are read from that view's GraphDef, while the changes
                        // are written to SelectedAllPowerResult.GraphDef.
                        GraphicViewControl action = resultObj == null ? graphTyp : (resultObj as ResultViewControl).ContentViewControl as GraphicViewControl;

                        // if ShowTitle has deviation of ShowTitlePrint --> temporarily change ShowTitle (Property is saved in document)
                        bool oldShowTitle = action.GraphDef.ShowTitle;
                        bool printTitle = action.GraphDef.ShowMainTitlePrint;
                        // The title and footer are handled like the table case: they change only
                        // when the screen and print flags differ, and are restored after the PDF
                        // is created.
                        if ((oldShowTitle && printTitle == false) || (oldShowTitle == false && printTitle))
                        {
                            this.DocumentViewControl.SelectedAllPowerResult.GraphDef.ShowTitle = printTitle;
                            DocumentViewControl.SetTitle(DocumentViewControl.SelectedAllPowerResult, action.tbResolvedSlicers, action.tbPdfTitle, action.vbImage,
                                action.bImagePreviewRect, null);
                        }

                        bool oldShowFooter = action.GraphDef.ShowFootNote;
                        bool printFooter = action.GraphDef.PrintFootnote;
                        if ((oldShowFooter && printFooter == false) || (oldShowFooter == false && printFooter))
                        {
                            this.DocumentViewControl.SelectedAllPowerResult.GraphDef.ShowFootNote = printFooter;
                            DocumentViewControl.SetFootnote(DocumentViewControl.SelectedAllPowerResult, action.tbFooter, action.tbPdfFooter, null);
                        }

                        if (action.GraphDef.PrintAdditionalTitle == false && string.IsNullOrEmpty(action.GraphDef.TitleAdditional) == false)
                        {
                            action.tbTitleAdditional.Visibility = Visibility.Collapsed;
                        }

                        // The PDF is produced by the document's result view when nothing is
                        // selected, and by the selected result view otherwise.
                        if (resultObj == null)
                        {
                            await this.DocumentViewControl.ResultView.CallCreatePdf(sender, isMulti).ConfigureAwait(true);
                        }
                        else
                        {
                            await (resultObj as ResultViewControl).CallCreatePdf(sender, isMulti).ConfigureAwait(true);
                        }

                        if ((oldShowTitle && printTitle == false) || (oldShowTitle == false && printTitle))
                        {
                            this.DocumentViewControl.SelectedAllPowerResult.GraphDef.ShowTitle = oldShowTitle;
                            DocumentViewControl.SetTitle(DocumentViewControl.SelectedAllPowerResult, action.tbResolvedSlicers, action.tbPdfTitle, action.vbImage,
                                action.bImagePreviewRect, null);
                        }

                        if (oldShowFooter == false && printFooter == true || (oldShowFooter == true && printFooter == false))
                        {
                            this.DocumentViewControl.SelectedAllPowerResult.GraphDef.ShowFootNote = oldShowFooter;
                            DocumentViewControl.SetFootnote(DocumentViewControl.SelectedAllPowerResult, action.tbFooter, action.tbPdfFooter, null);
                        }

                        action.tbTitleAdditional.Visibility = Visibility.Visible;
                    }
                }
                else
                {
                    // Tachos follow the same pattern: align title and footer with their print
                    // flags, hide a non-empty additional title that is not printed, create the
                    // PDF, then restore.
                    TachoViewControl tachoTyp = DocumentViewControl.ResultView?.ContentViewControl as TachoViewControl;
                    if (tachoTyp != null)
                    {
                        // if ShowTitle has deviation of ShowTitlePrint --> temporarily change ShowTitle (Property is saved in document)
                        bool oldShowTitle = DocumentViewControl.ResultView.ActualAllPowerResult.TachoDef.ShowTitle;
                        bool printTitle = DocumentViewControl.ResultView.ActualAllPowerResult.TachoDef.ShowMainTitlePrint;
                        if ((oldShowTitle && printTitle == false) || (oldShowTitle == false && printTitle))
                        {
                            DocumentViewControl.ResultView.ActualAllPowerResult.TachoDef.ShowTitle = printTitle;
                            DocumentViewControl.SetTitle(DocumentViewControl.ResultView.ActualAllPowerResult, tachoTyp.tbTitle, tachoTyp.tbPdfTitle, tachoTyp.vbImage,
                                tachoTyp.bImagePreviewRect, null);
                        }

                        bool oldShowFooter = DocumentViewControl.ResultView.ActualAllPowerResult.TachoDef.ShowFootNote;
                        bool printFooter = DocumentViewControl.ResultView.ActualAllPowerResult.TachoDef.PrintFootnote;
                        if ((oldShowFooter && printFooter == false) || (oldShowFooter == false && printFooter))
                        {
                            DocumentViewControl.ResultView.ActualAllPowerResult.TachoDef.ShowFootNote = printFooter;
                            DocumentViewControl.SetFootnote(DocumentViewControl.ResultView.ActualAllPowerResult, tachoTyp.tbFooter, tachoTyp.tbPdfFooter, null);
                        }

                        // The additional title is collapsed only for the export and made visible
                        // again after it, whatever its visibility was before.
                        if (DocumentViewControl.ResultView.ActualAllPowerResult.TachoDef.PrintAdditionalTitle == false
                            && string.IsNullOrEmpty(DocumentViewControl.ResultView.ActualAllPowerResult.TachoDef.TitleAdditional) == false)
                        {
                            tachoTyp.tbTitleAdditional.Visibility = Visibility.Collapsed;
                        }

                        await DocumentViewControl.ResultView.CallCreatePdf(sender, false).ConfigureAwait(true);

                        if ((oldShowTitle && printTitle == false) || (oldShowTitle == false && printTitle))
                        {
                            DocumentViewControl.ResultView.ActualAllPowerResult.TachoDef.ShowTitle = oldShowTitle;
                            DocumentViewControl.SetTitle(DocumentViewControl.ResultView.ActualAllPowerResult, tachoTyp.tbTitle, tachoTyp.tbPdfTitle, tachoTyp.vbImage,
                                tachoTyp.bImagePreviewRect, null);
                        }

                        if ((oldShowFooter && printFooter == false) || oldShowFooter == false && printFooter)
                        {
                            DocumentViewControl.ResultView.ActualAllPowerResult.TachoDef.ShowFootNote = oldShowFooter;
                            DocumentViewControl.SetFootnote(DocumentViewControl.ResultView.ActualAllPowerResult, tachoTyp.tbFooter, tachoTyp.tbPdfFooter, null);
                        }

                        tachoTyp.tbTitleAdditional.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        // Maps follow the tacho pattern; when the title is restored, the map's
                        // column information is passed to SetTitle.
                        MapViewControl mapTyp = DocumentViewControl.ResultView?.ContentViewControl as MapViewControl;
                        if (mapTyp != null)
                        {
                            // if ShowTitle has deviation of ShowTitlePrint --> temporarily change ShowTitle (Property is saved in document)
                            bool oldShowTitle = DocumentViewControl.ResultView.ActualAllPowerResult.MapDef.ShowTitle;
                            bool printTitle = DocumentViewControl.ResultView.ActualAllPowerResult.MapDef.ShowMainTitlePrint;
                            if ((oldShowTitle && printTitle == false) || (oldShowTitle == false && printTitle))
                            {
                                DocumentViewControl.ResultView.ActualAllPowerResult.MapDef.ShowTitle = printTitle;
                                DocumentViewControl.SetTitle(DocumentViewControl.ResultView.ActualAllPowerResult, mapTyp.tbTitle, mapTyp.tbPdfTitle, mapTyp.vbImage,
                                    mapTyp.bImagePreviewRect, null);
                            }

                            bool oldShowFooter = DocumentViewControl.ResultView.ActualAllPowerResult.MapDef.ShowFootNote;
                            bool printFooter = DocumentViewControl.ResultView.ActualAllPowerResult.MapDef.PrintFootnote;
                            if ((oldShowFooter && printFooter == false) || oldShowFooter == false && printFooter)
                            {
                                DocumentViewControl.ResultView.ActualAllPowerResult.MapDef.ShowFootNote = printFooter;
                                DocumentViewControl.SetFootnote(DocumentViewControl.ResultView.ActualAllPowerResult, mapTyp.tbFooter, mapTyp.tbPdfFooter, null);
                            }

                            if (DocumentViewControl.ResultView.ActualAllPowerResult.MapDef.PrintAdditionalTitle == false
                                && string.IsNullOrEmpty(DocumentViewControl.ResultView.ActualAllPowerResult.MapDef.TitleAdditional) == false)
                            {
                                mapTyp.tbTitleAdditional.Visibility = Visibility.Collapsed;
                            }

                            await DocumentViewControl.ResultView.CallCreatePdf(sender, false).ConfigureAwait(true);

                            if ((oldShowTitle && printTitle == false) || (oldShowTitle == false && printTitle))
                            {
                                DocumentViewControl.ResultView.ActualAllPowerResult.MapDef.ShowTitle = oldShowTitle;
                                DocumentViewControl.SetTitle(DocumentViewControl.ResultView.ActualAllPowerResult, mapTyp.tbTitle, mapTyp.tbPdfTitle, mapTyp.vbImage,
                                    mapTyp.bImagePreviewRect, mapTyp.colsInfo);
                            }

                            if ((oldShowFooter && printFooter == false) || (oldShowFooter == false && printFooter))
                            {
                                DocumentViewControl.ResultView.ActualAllPowerResult.MapDef.ShowFootNote = oldShowFooter;
                                DocumentViewControl.SetFootnote(DocumentViewControl.ResultView.ActualAllPowerResult, mapTyp.tbFooter, mapTyp.tbPdfFooter, null);
                            }

                            mapTyp.tbTitleAdditional.Visibility = Visibility.Visible;
                        }
                    }
                }
            }

            // The button that was disabled at the start (multi or single) is re-enabled.
            if (isMulti == true)
            {
                BtnExportPdfMulti.IsEnabled = true;
            }
            else
            {
                BtnExportPdf.IsEnabled = true;
            }
        }

        /// <summary>
        /// Copy to clipboard. The button is disabled, the copy starts after a short delay, and
        /// ClipboardCompletedAction re-enables the buttons and reports the outcome.
        /// </summary>
        private async void BtnClipboard_OnClick(object sender, RoutedEventArgs e)
        {
            // The sender's name picks single or multi: any button not named BtnClipboardMulti
            // copies a single document.
            bool exportOne = !((Button)sender).Name.Equals("BtnClipboardMulti");

            try
            {
                // Only the pressed button is disabled; the completion callback re-enables both.
                _dispatcher.Run(() =>
                {
                    if (exportOne == true)
                    {
                        BtnClipboard.IsEnabled = false;
                    }
                    else
                    {
                        BtnClipboardMulti.IsEnabled = false;
                    }
                });

                // The work waits 500 ms on a pool thread, then runs the copy back through the
                // dispatcher; the outer await finishes once that dispatched call completes.
                await Task.Run(async () =>
                {
                    await Task.Delay(500);
                    await _dispatcher.RunAsync(async () => { await DocumentViewControl.ResultView.CopyDocumentToClipboard(ClipboardCompletedAction, exportOne); });
                });
            }
            catch (Exception lcEx)
            {
                Logger.Log(lcEx);
                ClipboardCompletedAction(false);
            }
        }

        /// <summary>
        /// Export to PNG. The user chooses the target file; cancelling the dialog does nothing and
        /// leaves the buttons enabled.
        /// </summary>
        private async void BtnImagePng_Click(object sender, RoutedEventArgs e)
        {
            bool exportOne = !((Button)sender).Name.Equals("BtnImagePngMulti");
            // This default name is replaced by the chosen file name before use; it is not passed
            // to the dialog.
            string validFilename = this.DocumentViewControl.DocumentName ?? this.DocumentViewControl.ResultView.DocumentName;

            SaveFileDialog dia = new SaveFileDialog
            {
                Filter = ".png Files (*.png)|*.png",
                Title = "Export PNG"
            };
            var diaResult = dia.ShowDialog();
            // ShowDialog returns a nullable bool, and only an explicit true continues.
            if (diaResult == true)
            {
                validFilename = dia.FileName;
                try
                {
                    _dispatcher.Run(() =>
                    {
                        if (exportOne == true)
                        {
                            BtnImagePng.IsEnabled = false;
                        }
                        else
                        {
                            BtnImagePngMulti.IsEnabled = false;
                        }
                    });

                    await Task.Run(async () =>
                    {
                        await Task.Delay(500);
                        await _dispatcher.RunAsync(async () =>
                        {
                            await DocumentViewControl.ResultView.CopyDocumentToPngFileAsync(ExportImageCompletedAction, exportOne, validFilename);
                        });
                    });
                }
                catch (Exception lcEx)
                {
                    Logger.Log(lcEx);
                    ExportImageCompletedAction(false);
                }
            }
        }

        /// <summary>
        /// Completion callback for PNG export: both PNG buttons are re-enabled whatever was
        /// pressed, then a success or failure dialog is shown.
        /// </summary>
        private async void ExportImageCompletedAction(bool success)
        {
            _dispatcher.Run(() =>
            {
                BtnImagePng.IsEnabled = true;
                BtnImagePngMulti.IsEnabled = true;
            });

            if (success)
            {
                await _dialogService.ShowInfoDialogAsync("ImageExportSuccess".GetLocalized(), "OK", "LANRAVAN.starlight+", 350, 150);
            }
            else
            {
                await _dialogService.ShowInfoDialogAsync("ImageExportFailed".GetLocalized(), "OK", "LANRAVAN.starlight+", 350, 150);
            }
        }

        /// <summary>
        /// Completion callback for the clipboard copy: both clipboard buttons are re-enabled, then
        /// a success or failure dialog is shown.
        /// </summary>
        private async void ClipboardCompletedAction(bool success)
        {
            _dispatcher.Run(() =>
            {
                BtnClipboard.IsEnabled = true;
                BtnClipboardMulti.IsEnabled = true;
            });

            if (success)
                await _dialogService.ShowInfoDialogAsync("CopyToClipboardSuccess".GetLocalized(), "OK", "LANRAVAN.starlight+", 350, 150);
            else
                await _dialogService.ShowInfoDialogAsync("CopyToClipboardFailed".GetLocalized(), "OK", "LANRAVAN.starlight+", 350, 150);
        }

        /// <summary>
        /// Completion callback for mail export. Both mail buttons are re-enabled through the local
        /// function, then a success or failure message is shown.
        /// </summary>
        private async void ExportMailCompletedAction(bool success, string email)
        {
            void Erg()
            {
                BtnExportMail.IsEnabled = true;
                BtnExportMailMulti.IsEnabled = true;
            }

            _dispatcher.Run(Erg);
            // The message text is formatted with the mail address stored in the user infos.
            string mailAdress = _wcfConnector.ExtendedUserInfos.UserInfos.EmailAdress;

            if (success)
            {
                string text = string.Format("MailSuccess".GetLocalized(), mailAdress);
                await _dialogService.ShowInfoDialogAsync(text, "OK", "LANRAVAN.starlight+", 350, 150);
            }
            else
            {
                string text = string.Format("MailFailed".GetLocalized(), mailAdress);
                await _dialogService.ShowInfoDialogAsync(text, "OK", "LANRAVAN.starlight+", 350, 150);
            }
        }

        /// <summary>
        /// Entering full screen also maximizes the application's main window; leaving it sets the
        /// window back to Normal, not to the state it had before.
        /// </summary>
        private void BtnFullScreenOnChecked(object sender, RoutedEventArgs e)
        {
            this.DocumentViewControl.FullScreen(true);
            Application.Current.MainWindow.WindowState = WindowState.Maximized;
        }

        private void BtnFullScreenOnUnchecked(object sender, RoutedEventArgs e)
        {
            this.DocumentViewControl.FullScreen(false);
            Application.Current.MainWindow.WindowState = WindowState.Normal;
        }

        /// <summary>
        /// Unchecking privacy toggles the blur rather than forcing it off: with no effect on the
        /// result a blur of radius 15 is added, otherwise the effect is removed.
        /// </summary>
        private void BtnPrivacyOnUnchecked(object sender, RoutedEventArgs e)
        {
            if (DocumentViewControl.ResultView.ActualAllPowerResult == null) return;

            if (DocumentViewControl.CtlResult.Effect == null)
            {
                BlurEffect blurEffect = new BlurEffect { Radius = 15 };
                DocumentViewControl.CtlResult.Effect = blurEffect;
            }
            else
            {
                DocumentViewControl.CtlResult.Effect = null;
            }
        }

        /// <summary>
        /// Checking privacy toggles the blur the same way: a result without an effect gets a radius
        /// 15 blur, and an existing effect is removed. Without a current result nothing happens.
        /// </summary>
        private void BtnPrivacyOnChecked(object sender, RoutedEventArgs e)
        {
            if (DocumentViewControl.ResultView.ActualAllPowerResult == null) return;

            if (DocumentViewControl.CtlResult.Effect == null)
            {
                BlurEffect blurEffect = new BlurEffect { Radius = 15 };
                DocumentViewControl.CtlResult.Effect = blurEffect;
            }
            else
            {
                DocumentViewControl.CtlResult.Effect = null;
            }
        }

        /// <summary>
        /// Checking the graphic toggle while the table toggle is checked opens the graphic version
        /// of the document in a new container; the toggles are then put back so that this document
        /// still shows as a table.
        /// </summary>
        private async void BtnGraphicCheckedAsync(object sender, RoutedEventArgs e)
        {
            if (rtHandlerBusy == false)
            {
                rtHandlerBusy = true;

                // Nothing happens unless the table toggle is checked, so checking graphic on a
                // graphic document has no effect here.
                if (BtnTable.IsChecked.GetValueOrDefault())
                {
                    // The switch needs a free MDI container; without a controller or with none
                    // unused, a warning is shown and the graphic toggle is unchecked again.
                    if (rtAdhocPageMdiController != null && rtAdhocPageMdiController.GetUnusedContainersCount() > 0)
                    {
                        // The IsChecked assignments after this call raise the toggle handlers,
                        // which return at once because rtHandlerBusy is still true.
                        await DocumentViewControl.ChangeResultToAsync(ELanravanThemeItemType.Graphic);
                        BtnGraphic.IsChecked = false;
                        BtnTable.IsChecked = true;
                    }
                    else
                    {
                        // The warning is awaited while rtHandlerBusy is true, so toggle events
                        // raised meanwhile are ignored.
                        await DialogService.ShowInfoDialogAsync(
                            "MaxOpenDocumentWarrning".GetLocalized(), "OK", "LANRAVAN.starlight+");
                        BtnGraphic.IsChecked = false;
                    }
                }

                rtHandlerBusy = false;
            }
        }

        /// <summary>
        /// Makes the graphic toggle behave like a radio button: a user uncheck is undone at once.
        /// Unchecks done by the toolbar happen while rtHandlerBusy is true and are left as they
        /// are.
        /// </summary>
        private void BtnGraphicUnchecked(object sender, RoutedEventArgs e)
        {
            if (rtHandlerBusy == false)
            {
                rtHandlerBusy = true;
                BtnGraphic.IsChecked = true;
                rtHandlerBusy = false;
            }
        }

        /// <summary>
        /// Save As: builds a new theme item from the current document, lets the user complete it in
        /// a dialog, saves it and then reloads or refreshes the theme panel.
        /// </summary>
        private async void BtnSaveAsOnClick(object pmSender, RoutedEventArgs pmE)
        {
            rtSaveAsMultiDocDef = null;
            rtMultiDocResourceTypes = null;
            WcfConnector wcfConnector = StaticInstances.Container.Resolve<IWcfConnector>() as WcfConnector;
            LanravanTheme lcTheme = DocumentViewControl.LanravanTheme;

            // The caption defaults to the document name, or the result view's name when that is
            // null; the type is the currently shown type, with write rights.
            LanravanThemeItem newThemeItem = new LanravanThemeItem
            {
                Caption = (DocumentViewControl.DocumentName ?? DocumentViewControl.ResultView.DocumentName),
                Type = DocumentViewControl.ResultView.CurrentLanravanThemeItemType,
                UserRights = EStarUserRights.Write
            };

            // For tables the relational data source type of the current item is kept.
            if (newThemeItem.Type == ELanravanThemeItemType.Table && (DocumentViewControl.rtLanravanThemeItem != null))
            {
                newThemeItem.RelDatasourceType = DocumentViewControl.rtLanravanThemeItem.RelDatasourceType;
            }

            // The copy is private unless the document is viewed from the runtime and adhoc was
            // launched from the runtime. Example: viewed from runtime but adhoc not launched from
            // runtime gives private.
            bool isPrivate = !GeneralControlsHelper.DocumentViewedFromRuntime || !NavigationTemporaryHelper.WasAdhocLaunchedFromRuntime;
            var saveThemeItemUserControl = new ThemeSaveDocument(newThemeItem, lcTheme, true, isPrivate, null);
            await saveThemeItemUserControl.SetDataAsync(wcfConnector);

            // The OK button is enabled through the control's CanExecute; any result other than Ok
            // ends the method without saving.
            if (await _dialogService.ShowDialogWithResultAsync(new DialogPar
                {
                    Content = saveThemeItemUserControl,
                    DialogType = DialogType.OkCancel,
                    CanDownSize = false,
                    CanMaximize = false,
                    Width = 600,
                    Height = 300,
                    CanExecuteOkFunc = saveThemeItemUserControl.CanExecute
                }) == DialogResult.Ok)
            {
                DocumentViewControl.IsBusy = true;
                LanravanThemeItem newThemeItem1 = saveThemeItemUserControl.GetData();
                LanravanTheme lcTheme1 = saveThemeItemUserControl.GetTheme();
                string saveResult = await DocumentViewControl.SaveDocAsAsync(newThemeItem1, lcTheme1, rtSaveAsMultiDocDef, rtMultiDocResourceTypes);

                DocumentViewControl.IsBusy = false;
                // An empty or null result from SaveDocAsAsync means success; any other text is
                // shown to the user as the error.
                if (string.IsNullOrEmpty(saveResult))
                {
                    // OnlyObjectsIn is a nullable bool: null or false reloads the themes and may
                    // open the new document, while true refreshes the list, rebuilds the search
                    // suggestions and shows a confirmation.
                    if (ThemesCompositeControl.ThemesPanel.OnlyObjectsIn == null || ThemesCompositeControl.ThemesPanel.OnlyObjectsIn == false)
                    {
                        bool doOpen = saveThemeItemUserControl.GetDoOpen();
                        await ThemesCompositeControl.ThemesPanel.ReloadAndShow(lcTheme1.Caption, newThemeItem1.Caption, doOpen);
                    }
                    else
                    {
                        await ThemesCompositeControl.ThemesPanel.RefreshThemes(false, lcTheme1.Caption, DocumentViewControl.ResultView.DocumentName);

                        SfTextBoxExt txtBox = ThemesCompositeControl.ThemesPanel.CtlToolBar.AutoSuggestBox;
                        txtBox.AutoCompleteSource = await ThemesCompositeControl.ThemesPanel.GetFilterResultAll();

                        await DialogService.ShowInfoDialogAsync("DocumentSaved".GetLocalized(),
                            "OK".GetLocalized(), "LANRAVAN.starlight+", 500, 200);
                    }

                    // rtSaveAsAccepted is only set on success; a cancelled or failed save leaves
                    // it at its previous value.
                    rtSaveAsAccepted = true;
                }
                else
                {
                    string text = "DocumentNotSaved".GetLocalized() + ": " + saveResult;
                    await DialogService.ShowInfoDialogAsync(text, "Accept".GetLocalized(),
                        "LANRAVAN.starlight+:  " + "Error".GetLocalized());
                }
            }
        }

        public bool CreateNewMultiDoc
        {
            get { return rtCreateNewMultiDoc; }
        }

        /// <summary>
        /// Asks the user for a multi-document layout. The dialog result is awaited synchronously
        /// through GetAwaiter().GetResult(), so the call blocks the calling thread until the dialog
        /// closes.
        /// </summary>
        public async Task<List<int>> GetMultiGraphLayout(PresMultiDocDef.EMultiDocStyle pmOldMultiDocStyle, PresMultiDocDef.EMultiDocStyle pmNewMultiDocStyle,
            int initialMultiDocIndexIn)
        {
            rtCreateNewMultiDoc = false;
            var saveThemeItemUserControl = new ThemeSaveMultiDocument(DocumentViewControl.ResultView.DocumentName, pmOldMultiDocStyle, pmNewMultiDocStyle,
                initialMultiDocIndexIn);

            // On Ok the dialog's layout list is returned and CreateNewMultiDoc reports whether the
            // user chose a new multi-graph.
            if (_dialogService.ShowDialogWithResultAsync(new DialogPar
                {
                    Content = saveThemeItemUserControl,
                    DialogType = DialogType.OkCancel,
                    CanDownSize = false,
                    CanMaximize = false,
                    CanResize = false,
                    Width = 550,
                    Height = 350,
                    CanExecuteOkFunc = saveThemeItemUserControl.CanExecute
                })
                .ConfigureAwait(true).GetAwaiter().GetResult() == DialogResult.Ok)
            {
                var newportLayout = saveThemeItemUserControl.GetData();
                rtCreateNewMultiDoc = saveThemeItemUserControl.CreateNewMultiGraph;
                return newportLayout;
            }

            // Cancelling returns an empty list, and CreateNewMultiDoc stays false.
            return new List<int>();
        }

        /// <summary>
        /// Save-as for multi or single documents. The layout definition and resource types are
        /// stored so that SaveDocAsAsync receives them, and rtSaveAsAccepted reports the outcome to
        /// the caller.
        /// </summary>
        public async Task SaveAsMultiOrSingleDoc(ELanravanThemeItemType pmLanravanThemeItemType, string pmDocumentExtension, PresMultiDocDef.EMultiDocStyle pmOldMultiDocStyle,
            PresMultiDocDef pmMultiDocDefChanged,
            ELanravanThemeItemType[] pmResTypes, int selectedMultiDocIndexIn, LanravanThemeItem pmSourceLanravanThemeItem = null, LanravanTheme pmSourceTheme = null)
        {
            // These fields stay set after the call until the next plain save-as clears them or
            // this method overwrites them.
            rtSaveAsMultiDocDef = pmMultiDocDefChanged;
            rtMultiDocResourceTypes = pmResTypes;
            rtSaveAsAccepted = false;

            var docName = (this.DocumentViewControl.ResultView.DocumentName);
            WcfConnector wcfConnector = StaticInstances.Container.Resolve<IWcfConnector>() as WcfConnector;
            LanravanTheme lcTheme = DocumentViewControl.LanravanTheme;
            // The caption is the result view's document name with the given extension appended.
            LanravanThemeItem newThemeItem = new LanravanThemeItem
                { Caption = docName + pmDocumentExtension, Type = pmLanravanThemeItemType, UserRights = EStarUserRights.Write, };
            // This rule differs from BtnSaveAsOnClick: private when launched from the dashboard
            // designer or not launched from the runtime.
            bool isPrivate = NavigationTemporaryHelper.WasAdhocLaunchedFromDashboardDesigner || !NavigationTemporaryHelper.WasAdhocLaunchedFromRuntime;

            var saveThemeItemUserControl = new ThemeSaveDocument(newThemeItem, lcTheme, true, isPrivate, docName);
            await saveThemeItemUserControl.SetDataAsync(wcfConnector);

            if (await _dialogService.ShowDialogWithResultAsync(new DialogPar
                {
                    Content = saveThemeItemUserControl,
                    DialogType = DialogType.OkCancel,
                    CanDownSize = false,
                    CanMaximize = false,
                    Width = 600,
                    Height = 300,
                    CanExecuteOkFunc = saveThemeItemUserControl.CanExecute
                }) == DialogResult.Ok)
            {
                // When both a source theme and a source item are given, the current document is
                // saved first, before the copy is written.
                if (pmSourceTheme != null && pmSourceLanravanThemeItem != null)
                {
                    await DocumentViewControl.SaveDocAsync();
                }

                LanravanThemeItem newThemeItem1 = saveThemeItemUserControl.GetData();
                LanravanTheme lcTheme1 = saveThemeItemUserControl.GetTheme();
                string saveResult =
                    await DocumentViewControl.SaveDocAsAsync(newThemeItem1, lcTheme1, rtSaveAsMultiDocDef, rtMultiDocResourceTypes, false, selectedMultiDocIndexIn,
                        pmSourceLanravanThemeItem, pmSourceTheme);
                // An empty result means success, as in BtnSaveAsOnClick; on error the text from
                // the save is shown.
                if (string.IsNullOrEmpty(saveResult))
                {
                    if (ThemesCompositeControl.ThemesPanel.OnlyObjectsIn == null || ThemesCompositeControl.ThemesPanel.OnlyObjectsIn == false)
                    {
                        // Here the document is marked busy around the theme reload, while
                        // BtnSaveAsOnClick marks it busy around the save itself.
                        DocumentViewControl.IsBusy = true;
                        bool doOpen = saveThemeItemUserControl.GetDoOpen();
                        await ThemesCompositeControl.ThemesPanel.ReloadAndShow(lcTheme1.Caption, newThemeItem1.Caption, doOpen);
                        DocumentViewControl.IsBusy = false;
                    }
                    else
                    {
                        await DialogService.ShowInfoDialogAsync("DocumentSaved".GetLocalized(),
                            "OK".GetLocalized(), "LANRAVAN.starlight+", 500, 200);
                    }

                    rtSaveAsAccepted = true;
                }
                else
                {
                    string text = "DocumentNotSaved".GetLocalized() + ": " + saveResult;
                    await DialogService.ShowInfoDialogAsync(text, "Accept".GetLocalized(),
                        "LANRAVAN.starlight+:  " + "Error".GetLocalized());
                }
            }
        }

        /// <summary>
        /// Sets the navigation flag before navigating, so the designer can tell it was opened from
        /// adhoc; the document view is passed as the navigation parameter.
        /// </summary>
        private void BtnUltimateDesigner_OnClick(object sender, RoutedEventArgs e)
        {
            INavigationService lcNaviService = WcfStaticInstances.Container.Resolve<INavigationService>();
            NavigationTemporaryHelper.WasUltimateDesignerLaunchedFromAdhoc = true;
            lcNaviService.NavigateToView(NavigationConstants.PageKeysEnum.UltimateDesigner, new List<object> { DocumentViewControl });
        }

        /// <summary>
        /// Saves the document and clears its unsaved flag. The only return value is true;
        /// exceptions from the save reach the caller.
        /// </summary>
        public async Task<bool> RunBtnSave()
        {
            await DocumentViewControl.SaveDocAsync().ConfigureAwait(true);
            DocumentViewControl.UnsavedChanges = false;

            return true;
        }

        /// <summary>
        /// Save: after the document is saved, the history restarts, the theme list is refreshed,
        /// extended infos are taken over, and the sidebar sections are updated with the saved
        /// state.
        /// </summary>
        private async void BtnSaveClick(object pmSender, RoutedEventArgs pmE)
        {
            try
            {
                Logger.LogDebug($"START DocumentToolBar BtnSaveClick -> DocumentViewControl.SaveDocAsync");
                // Without a document view, result view or current result, nothing is saved.
                if (DocumentViewControl == null ||
                    DocumentViewControl.ResultView == null ||
                    DocumentViewControl.ResultView.ActualAllPowerResult == null)
                {
                    return;
                }

                // IsBusy is reset in finally, so a failed save also ends the busy state.
                DocumentViewControl.IsBusy = true;
                await DocumentViewControl.SaveDocAsync().ConfigureAwait(true);
                IStarObj starObjIn = DocumentViewControl.GetStarObjectForDocument(false);
                if (starObjIn != null)
                {
                    // The history restarts from a single ResetHistory entry, so undo cannot step
                    // back past the saved state.
                    starObjIn.Histories = new StarHistories();
                    StarNavigationUtilities.AddHistory(starObjIn, RecalcStarAllPower.ERecalcStarAllPower.ResetHistory);
                }

                // After the refresh, the theme item with the same ResourceID is looked up to copy
                // its ExtendedInfos onto the open document's item.
                await ThemesCompositeControl.RefreshAfterSave(true, DocumentViewControl.LanravanThemeItem.ResourceID).ConfigureAwait(true);
                SfAccordion lcAccordion = null;
                // If the item is not found, the document keeps its previous ExtendedInfos.
                LanravanThemeItem foundItem = ThemesCompositeControl.GetThemeItem(DocumentViewControl.LanravanThemeItem.ResourceID);
                if (foundItem != null)
                {
                    DocumentViewControl.LanravanThemeItem.ExtendedInfos = foundItem.ExtendedInfos;
                }

                // The sidebar accordion is taken from the toolbox of whichever view type is shown,
                // checked in the same table, graphic, tacho, map order; other types leave it null.
                ITableViewControl lcTable = DocumentViewControl.ResultView.ContentViewControl as ITableViewControl;
                if (lcTable != null)
                {
                    lcAccordion = ((TableViewControl)lcTable).rtTableToolBox.CtlTableAccordion.ctlTableAccordion;
                }
                else
                {
                    IGraphicViewControl lcGraph = DocumentViewControl.ResultView.ContentViewControl as IGraphicViewControl;
                    if (lcGraph != null)
                    {
                        lcAccordion = ((GraphicViewControl)lcGraph).rtGraphicToolBox.CtlGraphicAccordion.ctlAccordion;
                    }
                    else
                    {
                        ITachoViewControl lcTacho = DocumentViewControl.ResultView.ContentViewControl as ITachoViewControl;
                        if (lcTacho != null)
                        {
                            lcAccordion = ((TachoViewControl)lcTacho).rtTachoToolBox.CtlTachoAccordion.ctlTachoAccordion;
                        }
                        else
                        {
                            IMapViewControl lcMap = DocumentViewControl.ResultView.ContentViewControl as IMapViewControl;
                            if (lcMap != null)
                            {
                                lcAccordion = ((MapViewControl)lcMap).rtMapToolBox.CtlMapAccordion.ctlMapAccordion;
                            }
                        }
                    }
                }

                // Every accordion item is cast to SfAccordionItem; only items whose content is
                // SidebarInformation are updated, the others are skipped.
                if (lcAccordion != null)
                {
                    foreach (object item in lcAccordion.Items)
                    {
                        SidebarInformation lcSidebar = ((SfAccordionItem)item).Content as SidebarInformation;
                        if (lcSidebar != null)
                        {
                            lcSidebar.Update(DocumentViewControl);
                        }
                    }
                }

                Logger.LogDebug($"END DocumentToolBar BtnSaveClick");

                // Clearing the flag here also hides the discard button and resets the reload
                // tooltip through the UnsavedChanges setter.
                UnsavedChanges = false;
            }
            catch (Exception lcEx)
            {
                Logger.Log(lcEx);
            }
            finally
            {
                DocumentViewControl.IsBusy = false;
            }
        }

        /// <summary>
        /// Mirror of BtnGraphicCheckedAsync: checking table while graphic is checked opens the
        /// table version in a free container and puts the toggles back so this document still shows
        /// as a graphic.
        /// </summary>
        private async void BtnTableCheckedAsync(object sender, RoutedEventArgs e)
        {
            if (rtHandlerBusy == false)
            {
                rtHandlerBusy = true;

                // Only acts when the graphic toggle is checked; without a free container a warning
                // is shown and the table toggle is unchecked again.
                if (BtnGraphic.IsChecked.GetValueOrDefault())
                {
                    if (rtAdhocPageMdiController != null && rtAdhocPageMdiController.GetUnusedContainersCount() > 0)
                    {
                        await DocumentViewControl.ChangeResultToAsync(ELanravanThemeItemType.Table);
                        BtnGraphic.IsChecked = true;
                        BtnTable.IsChecked = false;
                    }
                    else
                    {
                        await DialogService.ShowInfoDialogAsync(
                            "MaxOpenDocumentWarrning".GetLocalized(), "OK", "LANRAVAN.starlight+");
                        BtnTable.IsChecked = false;
                    }
                }

                rtHandlerBusy = false;
            }
        }

        /// <summary>
        /// Variant of the table switch that, after opening the table version, immediately runs a
        /// save-as for it.
        /// </summary>
        private async void BtnTableCheckedToSaveAsAsync(object sender, RoutedEventArgs e)
        {
            if (rtHandlerBusy == false)
            {
                rtHandlerBusy = true;

                if (BtnGraphic.IsChecked.GetValueOrDefault())
                {
                    if (rtAdhocPageMdiController != null && rtAdhocPageMdiController.GetUnusedContainersCount() > 0)
                    {
                        await DocumentViewControl.ChangeResultToAsync(ELanravanThemeItemType.Table);

                        BtnGraphic.IsChecked = true;
                        BtnTable.IsChecked = false;

                        rtSaveAsMultiDocDef = null;
                        rtMultiDocResourceTypes = null;
                        WcfConnector wcfConnector = StaticInstances.Container.Resolve<IWcfConnector>() as WcfConnector;
                        LanravanTheme lcTheme = DocumentViewControl.LanravanTheme;

                        LanravanThemeItem newThemeItem = new LanravanThemeItem
                        {
                            Caption = (DocumentViewControl.DocumentName ?? DocumentViewControl.ResultView.DocumentName),
                            Type = ELanravanThemeItemType.Table,
                            UserRights = EStarUserRights.Write
                        };
                        // The suggested name gets "_asTable" appended. Example: a document named
                        // "Revenue" is offered as "Revenue_asTable".
                        newThemeItem.Caption += "_asTable";

                        // The type is always Table here, so this only depends on whether the
                        // current item exists.
                        if (newThemeItem.Type == ELanravanThemeItemType.Table && (DocumentViewControl.rtLanravanThemeItem != null))
                        {
                            newThemeItem.RelDatasourceType = DocumentViewControl.rtLanravanThemeItem.RelDatasourceType;
                        }

                        // Same privacy rule and dialog as BtnSaveAsOnClick. Cancelling the dialog
                        // keeps the opened table view but saves nothing.
                        bool isPrivate = !GeneralControlsHelper.DocumentViewedFromRuntime || !NavigationTemporaryHelper.WasAdhocLaunchedFromRuntime;
                        var saveThemeItemUserControl = new ThemeSaveDocument(newThemeItem, lcTheme, true, isPrivate, null);
                        await saveThemeItemUserControl.SetDataAsync(wcfConnector);

                        if (await _dialogService.ShowDialogWithResultAsync(new DialogPar
                        {
                            Content = saveThemeItemUserControl,
                            DialogType = DialogType.OkCancel,
                            CanDownSize = false,
                            CanMaximize = false,
                            Width = 600,
                            Height = 300,
                            CanExecuteOkFunc = saveThemeItemUserControl.CanExecute
                        }) == DialogResult.Ok)
                        {
                            DocumentViewControl.IsBusy = true;
                            LanravanThemeItem newThemeItem1 = saveThemeItemUserControl.GetData();
                            LanravanTheme lcTheme1 = saveThemeItemUserControl.GetTheme();
                            string saveResult = await DocumentViewControl.SaveDocAsAsync(newThemeItem1, lcTheme1, rtSaveAsMultiDocDef, rtMultiDocResourceTypes);

                            DocumentViewControl.IsBusy = false;
                            if (string.IsNullOrEmpty(saveResult))
                            {
                                if (ThemesCompositeControl.ThemesPanel.OnlyObjectsIn == null || ThemesCompositeControl.ThemesPanel.OnlyObjectsIn == false)
                                {
                                    bool doOpen = saveThemeItemUserControl.GetDoOpen();
                                    await ThemesCompositeControl.ThemesPanel.ReloadAndShow(lcTheme1.Caption, newThemeItem1.Caption, doOpen);
                                }
                                else
                                {
                                    await ThemesCompositeControl.ThemesPanel.RefreshThemes(false, lcTheme1.Caption, DocumentViewControl.ResultView.DocumentName);
                                    await DialogService.ShowInfoDialogAsync("DocumentSaved".GetLocalized(),
                                        "OK".GetLocalized(), "LANRAVAN.starlight+", 500, 200);
                                }

                                rtSaveAsAccepted = true;
                            }
                            else
                            {
                                string text = "DocumentNotSaved".GetLocalized() + ": " + saveResult;
                                await DialogService.ShowInfoDialogAsync(text, "Accept".GetLocalized(),
                                    "LANRAVAN.starlight+:  " + "Error".GetLocalized());
                            }
                        }
                    }
                    else
                    {
                        await DialogService.ShowInfoDialogAsync("MaxOpenDocumentWarrning".GetLocalized(), "OK", "LANRAVAN.starlight+");
                        BtnTable.IsChecked = false;
                    }
                }

                rtHandlerBusy = false;
            }
        }

        /// <summary>
        /// Mirror of BtnGraphicUnchecked: a user uncheck of the table toggle is undone at once
        /// unless a toolbar handler is running.
        /// </summary>
        private void BtnTableUnchecked(object sender, RoutedEventArgs e)
        {
            if (rtHandlerBusy == false)
            {
                rtHandlerBusy = true;
                BtnTable.IsChecked = true;
                rtHandlerBusy = false;
            }
        }

        /// <summary>
        /// Ignored while AdjustToolBoxToBtnState sets IsChecked itself; otherwise the sidebar is
        /// toggled.
        /// </summary>
        private void BtnToolBoxOnChecked(object sender, RoutedEventArgs e)
        {
            if (disableChangeEvent) return;
            Logger.LogDebug($"START DocumentToolBar BtnToolBoxOnChecked -> AdjustToolBoxToBtnState (Show/Hide sidebar)");
            AdjustToolBoxToBtnState();
            Logger.LogDebug($"END BtnToolBoxOnChecked");
        }

        /// <summary>
        /// Only opens the export popup; the export buttons inside it run their own handlers.
        /// </summary>
        private void BtnExport_Click(object sender, RoutedEventArgs e)
        {
            exportPopup.IsOpen = true;
        }

        /// <summary>
        /// Mail export to the user's own address. The pressed button is disabled, and the mail is
        /// built after a short delay through the dispatcher; ExportMailCompletedAction re-enables
        /// the buttons and reports the outcome.
        /// </summary>
        private async void BtnMail_Click(object sender, RoutedEventArgs e)
        {
            void PreResult()
            {
                if (((Button)sender).Name.Equals("BtnExportMailMulti") == false)
                {
                    BtnExportMail.IsEnabled = false;
                }
                else
                {
                    BtnExportMailMulti.IsEnabled = false;
                }
            }

            // The recipient is the address in the user infos, with the connector's user name as
            // display name.
            string mailAdress = _wcfConnector.ExtendedUserInfos.UserInfos.EmailAdress;

            // Without an address nothing is sent and a hint dialog is shown.
            if (string.IsNullOrEmpty(mailAdress) == false)
            {
                string userName = _wcfConnector.User;
                MailAddress receipeint = new MailAddress(mailAdress, userName);

                try
                {
                    _dispatcher.Run(PreResult);

                    // Waits 500 ms on a pool thread, then runs the mail export through the
                    // dispatcher, as the clipboard and PNG exports do.
                    await Task.Run(async () =>
                    {
                        await Task.Delay(500);
                        await _dispatcher.RunAsync(async () =>
                        {
                            // Any button not named BtnExportMailMulti exports a single document.
                            bool exportOne = ((Button)sender).Name.Equals("BtnExportMailMulti") == false;
                            await DocumentViewControl.ResultView.CopyDocumentToMailAttachment(ExportMailCompletedAction, exportOne, receipeint);
                        });
                    });
                }
                catch (Exception lcEx)
                {
                    Logger.Log(lcEx);
                    ExportMailCompletedAction(false, mailAdress);
                }
            }
            else
            {
                await _dialogService.ShowInfoDialogAsync("NoMailGiven".GetLocalized(), "OK", "LANRAVAN.starlight+", 350, 150);
            }
        }

        /// <summary>
        /// Xylona export: same target selection as the Excel export, but CallExcelAsync is called
        /// with false. Exceptions are logged and swallowed, so the button is re-enabled afterwards.
        /// </summary>
        private async void BtnXylonaExportOnClickAsync(object sender, RoutedEventArgs e)
        {
            BtnExportXylona.IsEnabled = false;

            try
            {
                IResultViewControl resultViewControl = DocumentViewControl.ResultView;
                // A Grid content means a multi-document; the selected child is exported, or the
                // whole result view when none is selected.
                if (resultViewControl.Content is Grid)
                {
                    resultViewControl = DocumentViewControl.GetSelectedResultViewControl() ?? DocumentViewControl.ResultView;
                }

                await resultViewControl.CallExcelAsync(false, sender);
            }
            catch (Exception lcEx)
            {
                Logger.Log(lcEx);
            }

            BtnExportXylona.IsEnabled = true;
        }

        /// <summary>
        /// Shows a fixed localized notice with an empty dialog title.
        /// </summary>
        private async void NotImplementedYetClick(object sender, RoutedEventArgs e)
        {
            await DialogService.ShowInfoDialogAsync(
                "NotYetImplemented".GetLocalized(), "Accept".GetLocalized(), "");
        }

        /// <summary>
        /// Colours the comment button by whether comments exist and shows their count. Example:
        /// three comments give the accent brush and the count "3". With a null list the button is
        /// left unchanged.
        /// </summary>
        private void RefreshCommentsButton()
        {
            if (rtComments != null)
            {
                if (rtComments.Count > 0)
                {
                    BtnComments.Foreground = UiHelper.SystemControlBackgroundAccentBrush;
                }
                else
                {
                    BtnComments.Foreground = UiHelper.SystemControlForegroundBrush;
                }

                // Count is a string property of the comment button, filled from the list size.
                if (BtnComments != null) BtnComments.Count = rtComments.Count.ToString();
            }
        }

        /// <summary>
        /// Shows the save-or-discard hint below the toolbar and arms rtAutoCloseDocument, so the
        /// next discard also closes the document.
        /// </summary>
        private void ShowPopup(double pmHorizontalOffset)
        {
            // The flag is set before the popup opens and is only cleared by the discard handler.
            rtAutoCloseDocument = true;
            var popup = new InfoPopup(string.Format("P0PleaseSaveOrDiscard".GetLocalized(), "OpenChanges".GetLocalized()));
            Popup.Child = popup;
            Popup.HorizontalOffset = pmHorizontalOffset;
            Popup.VerticalOffset = 30;
            Popup.IsOpen = true;
        }

        /// <summary>
        /// SMTP counts as configured only when it is active, user, server and password are all
        /// non-empty, and the port is positive. Example: every other setting filled but port 0
        /// gives false.
        /// </summary>
        private bool IsSmtpConfigured()
        {
            return _wcfConnector.StarGenSettings.SmtpActive &&
                   !string.IsNullOrEmpty(_wcfConnector.StarGenSettings.SmtpUser) &&
                   !string.IsNullOrEmpty(_wcfConnector.StarGenSettings.SmtpServer) &&
                   !string.IsNullOrEmpty(_wcfConnector.StarGenSettings.SmtpPassword) &&
                   _wcfConnector.StarGenSettings.SmtpPort > 0;
        }

        /// <summary>
        /// When the comments popup closes and the toolbar is not read-only, a changed comment list
        /// is taken over, the button refreshed and the document marked as having unsaved changes.
        /// </summary>
        private void ToolBarPopupClosed(object pmSender, EventArgs pmE)
        {
            if (ReadOnly == false)
            {
                DocumentCommentsMasterDetailControl lcControl = ToolBarPopup.Child as DocumentCommentsMasterDetailControl;

                // The popup child may be something other than the comments control; in that case
                // nothing is taken over.
                if (lcControl != null && DocumentComment.AreEqual(rtComments, lcControl.DocumentComments) == false)
                {
                    rtComments = lcControl.DocumentComments;
                    _dispatcher.Run(() => { RefreshCommentsButton(); });
                    UnsavedChanges = true;
                }
            }
        }

        /// <summary>
        /// Writes the history list to the log: index, resource, caption, type and cube id for each
        /// entry, followed by slicer captions and the current index.
        /// </summary>
        private void LogHistory(StarHistories historiesIn)
        {
            if (historiesIn != null)
            {

                int i = 0;
                // i counts every entry, including entries without a data source, so the logged
                // numbers match positions in the list.
                foreach (StarHistory history in historiesIn)
                {
                    if (history.DataSource != null)
                    {
                        Logger.Log(
                            $"{i.ToString() + " " + history.ResourceId + " " + history.ResourceCaption + " " + history.HistoryType.ToString()} {history.DataSource.CubeId}");
                    }

                    if (history.DataSource != null)
                    {
                        // Errors while reading slicers or column subsets are logged per entry, so
                        // logging continues with the next entry.
                        try
                        {
                            if (history.DataSource.Slicers != null)
                            {
                                string text = "Slicer".GetLocalized();
                                foreach (StarElement element in history.DataSource.Slicers)
                                {
                                    text = text + element.Caption + " ";
                                }

                                Logger.Log(text);
                                text = "Cols".GetLocalized();
                                foreach (StarDimSubset dimSubset in history.DataSource.ColSubsets.Subsets)
                                {
                                }

                                Logger.Log(text);
                                Logger.Log("Rows".GetLocalized());
                            }
                        }
                        catch (Exception lcEx)
                        {
                            Logger.Log(lcEx);
                        }
                    }

                    i++;
                }

                // Logged once after all entries, so the current position can be matched against
                // the indices above.
                Logger.Log($"ActIndex {historiesIn.ActualHistoryIndex}");
            }
        }

        /// <summary>
        /// Gives callers the theme properties popup so they can set its content; MapPopupOnOpened
        /// positions it when it opens.
        /// </summary>
        public Popup ControlPopup
        {
            get { return PppThemeProps; }
        }

        /// <summary>
        /// Centres the popup horizontally under the toolbar and places it 50 pixels down.
        /// </summary>
        private void MapPopupOnOpened(object sender, EventArgs e)
        {
            UserControl content = PppThemeProps.Child as UserControl;
            if (content != null)
            {
                // Example: a toolbar 800 wide and content 400 wide give an offset of -200.
                PppThemeProps.HorizontalOffset = -(this.ActualWidth - content.ActualWidth) / 2;
                PppThemeProps.VerticalOffset = 50;
            }
        }

        // für IDisposable
        public void Dispose()
        {
            // Standard dispose pattern; GC.SuppressFinalize is called after Dispose(true) has
            // released the handle.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        // für IDisposable
        void Dispose(bool pmDisposing)
        {
            // A second call returns here, so the handle is released only once.
            if (rtDisposed) return;
            // The handle is released only when called from Dispose(), not on the pmDisposing false
            // path.
            if (pmDisposing)
            {
                // Dispose any managed resources.
                rtHandle.Dispose();
            }

            // Now disposed of any unmanaged resources.
            rtDisposed = true;
        }

        private void AnotherButton_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Toggles the blur on the result directly, with the same radius as the privacy
        /// Checked/Unchecked handlers. Without a current result it does nothing.
        /// </summary>
        private async void BtnPrivacy_Click(object sender, RoutedEventArgs e)
        {
            if (DocumentViewControl.ResultView.ActualAllPowerResult == null) return;

            if (DocumentViewControl.CtlResult.Effect == null)
            {
                var lcEffect = new BlurEffect { Radius = 15 };
                DocumentViewControl.CtlResult.Effect = lcEffect;
            }
            else
            {
                DocumentViewControl.CtlResult.Effect = null;
            }
        }
    }
}
