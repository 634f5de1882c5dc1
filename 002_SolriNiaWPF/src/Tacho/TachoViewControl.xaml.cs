 /*
  * Shows one gauge, circular or linear, built from the tacho definition carried by an
  * AllPowerResult, together with its titles, footnote, column header and coloured ranges. It is
  * wired to a document view, a result view and a query helper. Init, or one of the two
  * InitForRuntime overloads, stores those collaborators and then runs Create, which loads
  * metadata, sets up slicer buttons through the toolbox, and rebuilds the gauge's scale, ranges
  * and pointers. User actions such as the options dialog, subset dialogs, analysis option changes
  * and cube changes write into the shared ActualAllPowerResult and tacho definition. They then ask
  * the query helper to recalculate and add a history entry to the document's star object. Stored
  * runtime width and height, set from result-view size events, drive the circular radius and rim
  * thickness. Design mode and runtime mode attach different context menus.
  */
 using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Microsoft.Win32.SafeHandles;
using GalmeVo.WPF.CommonControls.Controls.Slicer;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Presentation.Helpers;
using GalmeVo.WPF.StaticHelpers;
using SolriNia.WPF.Document;
using SolriNia.WPF.Helpers;
using SolriNia.WPF.Result;
using SolriNia.WPF.TachoOptions;
using BelveRio.CommonControls;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using BelveRio.Models;
using VelnoNia;
using VelnoNia.CtrlInterfaces;
using VelnoNia.DIalogsInterfaces;
using VelnoNia.PresInterfaces;
using PrinoVia;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using static CalvoVia.AllPower.RecalcStarAllPower;
using CalvoVia.Appearance;
using CalvoVia.Controls;
using CalvoVia.Controls.Tacho;
using CalvoVia.MetaInfos;
using CalvoVia.Server;
using CalvoVia.Themes;
using Syncfusion.UI.Xaml.Gauges;
using Unity;
using Range = CalvoVia.Controls.Tacho.Range;
using GeneralHelper = GalmeVo.WPF.CommonControls.Helpers.GeneralHelper;
using UiHelper = GalmeVo.WPF.CommonControls.Helpers.UiHelper;
using ServerActionHelper = BelveRio.Helpers.ServerActionHelper;

namespace SolriNia.WPF.Tacho;

/// <summary>
/// Interaktionslogik für TachoViewControl.xaml
/// </summary>
public sealed partial class TachoViewControl : ITachoViewControl, ITreeNavigator
{
    #region Private Fields

    /// <summary>
    /// Resolved from the static container in the constructor; shows the options dialog and the OLAP
    /// subset dialog.
    /// </summary>
    private readonly BelveRio.Infrastructure.IDialogService        _dialogService;
    /// <summary>
    /// Resolved from the static container in the constructor; the options flow, subset dialog
    /// resolution and subset server action all run through it.
    /// </summary>
    private readonly BelveRio.Infrastructure.IDispatcherHelper     _dispatcher;
    /// <summary>
    /// Wraps a zero handle with ownership set; it is disposed only in Dispose(true).
    /// </summary>
    private readonly SafeHandle                                         rtHandle = new SafeFileHandle(IntPtr.Zero, true);
    /// <summary>
    /// Set true at the start of Create and back to false at its end or in its catch; while it is
    /// true, ResultViewControlOnSizeChanged ignores size changes.
    /// </summary>
    private          bool                                               rtBusy;
    /// <summary>
    /// Backing field shared with ActualAllPowerResult, so reads and writes through either name
    /// reach the same result object.
    /// </summary>
    private          CalvoVia.AllPower.AllPowerResult           rtAllPowerResult;
    private          VelnoNia.IDocumentViewControl       rtDocumentViewControl;
    /// <summary>
    /// Set only by SetWidthAndHeight; once true, an empty or transparent TickStroke gives default
    /// black major ticks instead of the definition's values.
    /// </summary>
    private          bool                                               rtIsRuntime;
    /// <summary>
    /// Height and width stored by SetWidthAndHeight. When both are positive, CalculateRuntimeSize
    /// and CalculateRimStrokeThickness use them instead of the gauge's measured size.
    /// </summary>
    private          double                                             rtPresObjHeight;
    private          double                                             rtPresObjWidth;
    private          QueryHelper                                        rtQueryHelper;
    private          ResultViewControl                                  rtResultViewControl;
    /// <summary>
    /// Set when Create runs without a toolbox. Init and the second InitForRuntime overload then
    /// skip subscribing to the result view's SizeChanged.
    /// </summary>
    private          bool                                               rtSlicerButtonNotInitialised;
    private          VelnoNia.IStarHelper                rtStarHelper;
    /// <summary>
    /// Current tacho definition. It is reassigned from the result's TachoDef in Init, Create and
    /// InitForRuntime, and replaced by the options dialog's definition when that dialog applies
    /// changes.
    /// </summary>
    private          CalvoVia.Controls.Tacho.PresTachoDef rtTachoDef;
    /// <summary>
    /// Backing field for Guid, filled lazily on first read.
    /// </summary>
    private          string                                             guid;
    /// <summary>
    /// Set by the first InitForRuntime overload before it calls Init, which stops Init from
    /// attaching the design-time context menus.
    /// </summary>
    private          bool                                               isRunTimeMode;
    private          IStarSettings                                      _starSettings;
    private          ITachoObj                                          _tachoObj;
    /// <summary>
    /// Created with the value 0.5 in the constructor and disposed in Dispose(true).
    /// </summary>
    private readonly DisabledLanravanObjectVisualManager _disabledOpacityManager;
    /// <summary>
    /// Guard that turns every Dispose call after the first into a no-op.
    /// </summary>
    private          bool                                               rtDisposed;

    #endregion Private Fields

    #region Private Methods

    /// <summary>
    /// Pushes the result view's rendered size into SetWidthAndHeight, so the next Create sizes the
    /// circular gauge and its rim from the stored dimensions. It is attached in Init or
    /// InitForRuntime only when the slicer buttons were initialised.
    /// </summary>
    private async void ResultViewControlOnSizeChanged(object pmSender, SizeChangedEventArgs pmSizeChangedEventArgs)
    {
        // Skips size updates while Create is rebuilding the gauge.
        if (rtBusy) { return; }
        // Senders of any other type are ignored; only a ResultViewControl supplies ActualWidth and
        // ActualHeight.
        if (pmSender is ResultViewControl lcResultViewControl) { SetWidthAndHeight(lcResultViewControl.ActualWidth, lcResultViewControl.ActualHeight); }
    }

    #endregion Private Methods

    #region Public Properties

    /// <summary>
    /// Created by Init when a toolbox container is passed and no toolbox exists yet; later Init
    /// calls only reinitialise its accordion.
    /// </summary>
    public TachoToolBox rtTachoToolBox { get; private set; }

    public string InstanceID { get; }

    public IStarSettings StarSettings
    {
        get
        {
            // Resolved from the container on first read unless a value was set beforehand.
            if (null == _starSettings) { _starSettings = StaticInstances.Container.Resolve<IStarSettings>(); }
            return _starSettings;
        }
        set => _starSettings = value;
    }

    /// <summary>
    /// Same storage as rtAllPowerResult; every method in this class that changes options writes
    /// through one of the two names.
    /// </summary>
    public AllPowerResult ActualAllPowerResult
    {
        get => rtAllPowerResult;
        set => rtAllPowerResult = value;
    }

    public PresAppearance PresAppearance        { get; set; }
    public PresBaseObj    PresBaseObject        { get; set; }
    public string         ResourceId            { get; set; }
    public bool           VisibilityChangedDuringPrinting { get ; set ; }

    /// <summary>
    /// Setting a non-null view registers this control's slicer buttons with it and resets its
    /// slicer width with -1. The setter casts to the concrete DocumentViewControl, so any other
    /// IDocumentViewControl implementation throws InvalidCastException here.
    /// </summary>
    public IDocumentViewControl DocumentViewControl { get { return rtDocumentViewControl; } set { rtDocumentViewControl = value;
            if (rtDocumentViewControl is not null) {
                ((DocumentViewControl)rtDocumentViewControl).SlicerButtonsViewControls.Add(ctlSlicerButtons); 
                ((DocumentViewControl)rtDocumentViewControl).SetSlicerWidth(-1);
            }
          
        } }

    
    public IQueryHelper QueryHelper
    {
        get => rtQueryHelper;
        // The value is stored with an "as" cast, so an IQueryHelper that is not a QueryHelper is
        // stored as null.
        set => rtQueryHelper = value as QueryHelper;
    }

    public IStarHelper StarHelper
    {
        get => rtStarHelper;
        set => rtStarHelper = value;
    }

    public ITachoObj TachoObj
    {
        get => _tachoObj;
        set
        {
            // Removes any binding to the previous tacho object before switching, so the old object
            // stops driving IsEnabled.
            BindingOperations.ClearBinding(this, IsEnabledProperty);
            _tachoObj = value;
            if (null != _tachoObj)
            {
                // Binds to the object's Enabled property two-way, so IsEnabled changes flow back
                // to the tacho object. A null object leaves IsEnabled unbound.
                Binding binding = new Binding("Enabled")
                {
                    Source = _tachoObj, Mode = BindingMode.TwoWay
                };
                SetBinding(IsEnabledProperty, binding);
            }
        }
    }

    public string Guid
    {
        get
        {
            // Generated once per instance and kept for the control's lifetime.
            if (guid == null) { guid = System.Guid.NewGuid().ToString(); }
            return guid;
        }
    }

    object ITachoViewControl.Content { get => Content; set => Content = value; }

    double ITachoViewControl.Height { get => Height; set => Height = value; }

    double ITachoViewControl.Width  { get => Width;  set => Width = value; }
    #endregion Public Properties

    #region Public Constructors

    /// <summary>
    /// used by designer
    /// </summary>
    public TachoViewControl(double pmWidth, double pmHeight)
    {
        // Both services come from the static container, so it must be configured before any
        // TachoViewControl is constructed, including the one created from XAML.
        _dialogService         = (BelveRio.Infrastructure.IDialogService)StaticInstances.Container.Resolve(typeof(BelveRio.Infrastructure.IDialogService));
        _dispatcher            = (BelveRio.Infrastructure.IDispatcherHelper)StaticInstances.Container.Resolve(typeof(BelveRio.Infrastructure.IDispatcherHelper));
        // The manager receives this control and the factor 0.5 before the XAML content is loaded.
        _disabledOpacityManager = new DisabledLanravanObjectVisualManager(this, 0.5);
        // Loads the XAML-defined gauges, title blocks and slicer buttons that Create later fills.
        InitializeComponent();
    }

    /// <summary>
    /// used by xaml only
    /// </summary>
    public TachoViewControl()
        : this(0, 0)
    {
    }

    #endregion Public Constructors

    #region Public Methods

    public async Task CallExcelAsync(string documentName, bool createStaticIn, object sender)
    {
        try
        {
            // The Excel action is built from the current result; any failure in building or
            // sending it is logged and not rethrown.
            ServerAction action = ExcelHelper.CreateXlsServerAction(rtAllPowerResult, false);
            // The connector is resolved from the container and narrowed with "as" to WcfConnector
            // before being passed to the helper.
            await ExcelHelper.CreateXls((StaticInstances.Container.Resolve(typeof(IWcfConnector)) as WcfConnector), rtAllPowerResult, action, true, false, createStaticIn, false, false, false, false, true);
        }
        catch (Exception ex) { Logger.Log(ex); }
    }

    /// <summary>
    /// The content this view shows: its main grid with the titles and the gauges.
    /// </summary>
    public object GetContentControl()
    {
        return Content;
    }

    public IDocumentViewControl GetDocumentView()
    {
        // Prefers the directly assigned document view and falls back to the one the query helper
        // provides.
        return rtDocumentViewControl ?? rtQueryHelper.GetDocumentView();
    }

    public async Task<string> RefreshFromRuntime()
    {
        try
        {
            // A null TachoObj makes the expression fall back to the stored result. A non-null
            // TachoObj must implement IStarLightLanravanObj, otherwise the cast throws and the
            // exception message is returned.
            AllPowerResult pmAllPowerResult = ((IStarLightLanravanObj)TachoObj)?.LastAllPowerResult ?? rtAllPowerResult;
            // Recalculates with the GetFont kind, the same kind the Recalculate menu item uses,
            // and resumes on the captured context.
            return await rtQueryHelper.StartRecalc(this, pmAllPowerResult, ERecalcStarAllPower.GetFont, pmAllPowerResult.TempDataSource).ConfigureAwait(true);
        }
        catch (Exception ex)
        {
            // Errors are logged and turned into the returned string instead of propagating to the
            // caller.
            Logger.Log(ex.Message);
            return ex.Message;
        }
    }

    public void SetNewSize(double width, double height)
    {
        Width  = width;
        Height = height;
    }

    public void SetWidthAndHeight(double width, double height)
    {
        // Unlike SetNewSize, this records the size for gauge calculations and marks the control as
        // runtime, which changes the tick defaults in InitializeCircularScale.
        rtIsRuntime      = true;
        rtPresObjWidth   = width;
        // Both values take effect on the next Create through CalculateRuntimeSize and
        // CalculateRimStrokeThickness.
        rtPresObjHeight  = height;
        (rtDocumentViewControl as DocumentViewControl)?.SetSlicerWidth((int)width);
    }

    public async Task TreeNavigatorOptionsHelperAsync(bool canChangeDatabase = true)
    {
        // Defaults to a fresh settings object when no star helper is set; otherwise the helper's
        // own settings object is handed to the dialog.
        StarGenSettings           lcStarGenSettings = new StarGenSettings();

        if (null != rtStarHelper)
        {
            lcStarGenSettings = rtStarHelper.StarGenSettings;
            lcStarGenSettings.Clone();
        }

        // The whole dialog flow, from snapshot through apply and dispose, runs inside the
        // dispatcher helper's RunAsync.
        await _dispatcher.RunAsync(async () =>
                                   {
                                       // Snapshots of the options and definition are taken before
                                       // the dialog. The dialog receives the live rtTachoDef and
                                       // result, so the copies are the baseline for detecting
                                       // changes.
                                       StarAnalysisOptions analysisOptionsBefore = ProtobufHelper.Clone<StarAnalysisOptions>(ActualAllPowerResult.TempDataSource.AnalysisOptions);
                                       PresTachoDef        tachoDefBefore        = ProtobufHelper.Clone<PresTachoDef>(rtTachoDef);

                                       // Only the snapshot gets empty translation sets in place of
                                       // null; rtTachoDef itself is not changed here.
                                       if (tachoDefBefore.FootNoteTranslations == null) { tachoDefBefore.FootNoteTranslations = LanguagesHelper.CreateEmptyStrings(); }
                                       if (tachoDefBefore.Title1Translations == null) { tachoDefBefore.Title1Translations = LanguagesHelper.CreateEmptyStrings(); }
                                       if (tachoDefBefore.TitleAdditionalTranslations == null) { tachoDefBefore.TitleAdditionalTranslations = LanguagesHelper.CreateEmptyStrings(); }

                                       TachoOptionsControlTreeNavigator lcTreeOptionsControl = new TachoOptionsControlTreeNavigator(rtTachoDef, rtStarHelper, lcStarGenSettings, ActualAllPowerResult);
                                       lcTreeOptionsControl.Init();
                                       string documentName = ActualAllPowerResult.StarDataset.DocumentName;
                                       // Without a document name, the dialog title falls back to
                                       // the localized "Options" text.
                                       if (string.IsNullOrEmpty(documentName)) { documentName = "Options".GetLocalized(); }

                                       lcTreeOptionsControl.SetTitle(documentName);
                                       // Modal options dialog; only an Ok result applies anything,
                                       // and a cancel goes straight to disposal.
                                       DialogResult result = await _dialogService.ShowDialogWithResultAsync(lcTreeOptionsControl, "AcceptChanges".GetLocalized(), "cancel".GetLocalized(), 940, 650, null, 450, 940);

                                       if (result == DialogResult.Ok)
                                       {
                                           // first update the data
                                           lcTreeOptionsControl.UpdateData();

                                           // The apply branch runs when CompareAllMembers returns
                                           // true for the analysis options or for the tacho
                                           // definition.
                                           bool optionsChanged = ProtobufHelper.CompareAllMembers<StarAnalysisOptions>(analysisOptionsBefore, lcTreeOptionsControl.AllPowerResult.TempDataSource.AnalysisOptions);
                                           if (ProtobufHelper.CompareAllMembers<PresTachoDef>(tachoDefBefore, lcTreeOptionsControl.TachoDef) || (optionsChanged))
                                           {
                                               // Keeps three references in step: the control's
                                               // result, that result's TachoDef, and rtTachoDef all
                                               // point at the dialog's versions.
                                               ActualAllPowerResult       = lcTreeOptionsControl.AllPowerResult;
                                               ActualAllPowerResult.TachoDef = lcTreeOptionsControl.TachoDef;
                                               rtTachoDef                 = lcTreeOptionsControl.TachoDef;

                                               // The query helper is told about the new definition
                                               // before the document's star object is updated.
                                               await rtQueryHelper.SetTachoDefChanged(this, ActualAllPowerResult,
                                                                                      ActualAllPowerResult.TachoDef
                                                                                     );
                                               
                                               // Without a star object for the document, the new
                                               // state is applied to the control but no history
                                               // entry is written.
                                               IStarObj starObjToUpdateWhenButtonsWereHidden = rtDocumentViewControl.GetStarObjectForDocument();
                                               if (null != starObjToUpdateWhenButtonsWereHidden)
                                               {
                                                   // The star object gets clones of the applied
                                                   // definition and data source made with
                                                   // ProtobufHelper.Clone.
                                                   starObjToUpdateWhenButtonsWereHidden.LanravanObj.Tacho.TachoDef = ProtobufHelper.Clone(ActualAllPowerResult.TachoDef);
                                                   starObjToUpdateWhenButtonsWereHidden.LanravanObj.DataSource     = ProtobufHelper.Clone(ActualAllPowerResult.TempDataSource);

                                                   // The history entry is recorded with the
                                                   // TachoDefChange kind, and the toolbar then
                                                   // refreshes its history buttons.
                                                   StarNavigationUtilities.AddHistory(starObjToUpdateWhenButtonsWereHidden, ERecalcStarAllPower.TachoDefChange);
                                                   ((DocumentViewControl)rtDocumentViewControl).CtlToolBar.SetHistoryButtonsVisibility();
                                               }
                                           }
                                       }

                                       // Disposed after both the Ok and the cancel paths.
                                       lcTreeOptionsControl.Dispose();
                                   });
    }

    public async Task TachoDefChanged(PresTachoDef pmTachoDef)
    {
        // The new definition is placed on the result before recalculation so that StartRecalc
        // works with it.
        ActualAllPowerResult.TachoDef = pmTachoDef;

        // Recalculation uses the TachoDefChange kind; the history entry and the toolbar refresh
        // follow only after it completes.
        await rtQueryHelper.StartRecalc(this, ActualAllPowerResult, ERecalcStarAllPower.TachoDefChange, ActualAllPowerResult.TempDataSource);
        StarNavigationUtilities.AddHistory(rtDocumentViewControl.GetStarObjectForDocument(), ERecalcStarAllPower.TachoDefChange);
        ((DocumentViewControl)rtDocumentViewControl).CtlToolBar.SetHistoryButtonsVisibility();
    }

    public Task<string> Update(CalvoVia.AllPower.AllPowerResult pmAllPowerResult)
    {
        // Re-runs Init with the stored collaborators and the new result but without a toolbox
        // container. An existing toolbox is reinitialised, and none is created.
        try { return Init(rtDocumentViewControl, rtResultViewControl, pmAllPowerResult, rtStarHelper, rtQueryHelper); }
        catch (Exception ex) { Logger.Log(ex); }
        // Reached only when Init throws synchronously; faults inside the returned task still reach
        // whoever awaits it.
        return Task.FromResult<string>(null);
    }

    public void CubeChanged(AllPowerResult pmAllPowerResult)
    {
        // Uses the public DocumentViewControl property, so it must have been set before a cube
        // change arrives.
        IStarObj objToUpdateWhenButtonsWereHidden = DocumentViewControl.GetStarObjectForDocument();
        objToUpdateWhenButtonsWereHidden.LanravanObj.AllPowerData = pmAllPowerResult;
        objToUpdateWhenButtonsWereHidden.LanravanObj.AllPowerData = pmAllPowerResult;
        // Records the new cube on the star object's data source and adds a SelectOtherCube history
        // entry; no recalculation is started here.
        objToUpdateWhenButtonsWereHidden.LanravanObj.DataSource.CubeId = pmAllPowerResult.CubeID;
        StarNavigationUtilities.AddHistory(objToUpdateWhenButtonsWereHidden, ERecalcStarAllPower.SelectOtherCube);
        ((DocumentViewControl)DocumentViewControl).CtlToolBar.SetHistoryButtonsVisibility();
    }

    public async Task AnalysisDataOptionsChanged(StarAnalysisOptions pmAnalysisOptions)
    {
        // The order matters: options go on the result first, then onto the document's current star
        // object, then recalculation, then history. This way both the recalculation and the
        // history entry see the new options.
        rtAllPowerResult.TempDataSource.AnalysisOptions = pmAnalysisOptions;
        DocumentViewControl dc = (DocumentViewControl)DocumentViewControl;
        dc.SetCurrentStarObjAnalysisOptions(rtAllPowerResult.TempDataSource.AnalysisOptions);

        // Row-analysis changes recalculate with the AnalysisRow kind and resume on the captured
        // context before history is written.
        await rtQueryHelper.StartRecalc(this, ActualAllPowerResult, ERecalcStarAllPower.AnalysisRow, ActualAllPowerResult.TempDataSource).ConfigureAwait(true);
        StarNavigationUtilities.AddHistory(dc.GetStarObjectForDocument(), ERecalcStarAllPower.AnalysisRow);
        dc.CtlToolBar.SetHistoryButtonsVisibility();
    }

    public async Task AnalysisPeriodOptionsChanged(StarAnalysisOptions.EPLanravanPeriodOption pmAnalysisPeriodOptions)
    {
        // ActualAllPowerResult and rtAllPowerResult are the same object, so both lines set the
        // same PeriodOption.
        ActualAllPowerResult.TempDataSource.AnalysisOptions.PeriodOption = pmAnalysisPeriodOptions;
        rtAllPowerResult.TempDataSource.AnalysisOptions.PeriodOption     = pmAnalysisPeriodOptions;
        DocumentViewControl dc = (DocumentViewControl)DocumentViewControl;
        dc.SetCurrentStarObjAnalysisOptions(rtAllPowerResult.TempDataSource.AnalysisOptions);

        // Recalculation uses the AnalysisPeriod kind.
        await rtQueryHelper.StartRecalc(this, ActualAllPowerResult, ERecalcStarAllPower.AnalysisPeriod, ActualAllPowerResult.TempDataSource);
        // The period change is recorded in history with the AnalysisDataOptionsChanged kind, not AnalysisPeriod.
        StarNavigationUtilities.AddHistory(dc.GetStarObjectForDocument(), ERecalcStarAllPower.AnalysisRow);
       dc.CtlToolBar.SetHistoryButtonsVisibility();
    }

    public async Task AnalysisScaleOptionsChanged(StarAnalysisOptions pmAnalysisOptions)
    {
        // Scale option changes replace the whole options object on the result before it is pushed
        // to the document's star object.
        ActualAllPowerResult.TempDataSource.AnalysisOptions = pmAnalysisOptions;
        rtAllPowerResult.TempDataSource.AnalysisOptions     = pmAnalysisOptions;
        DocumentViewControl dc = (DocumentViewControl)DocumentViewControl;
        dc.SetCurrentStarObjAnalysisOptions(rtAllPowerResult.TempDataSource.AnalysisOptions);

        // The AnalysisCol kind is used for both the recalculation and the history entry.
        await rtQueryHelper.StartRecalc(this, ActualAllPowerResult, ERecalcStarAllPower.AnalysisCol, ActualAllPowerResult.TempDataSource);
        StarNavigationUtilities.AddHistory(dc.GetStarObjectForDocument(), ERecalcStarAllPower.AnalysisCol);
        dc.CtlToolBar.SetHistoryButtonsVisibility();
    }
    #endregion Public Methods

    #region Protected Methods

    /// <summary>
    /// Builds the design-time menu in a fixed order: row subset, column subset, separator, the
    /// optional saved-subset items, Recalculate with an F9 label, separator, then Options.
    /// </summary>
    private  ContextMenu GetContextMenu()
    {
        ContextMenu lcContextMenu = new ContextMenu();

        MenuItem lcItemMenuItem;
        lcItemMenuItem                 = new MenuItem();
        lcItemMenuItem.Header          = "RowSubsetDotDotDot".GetLocalized();
        lcItemMenuItem.Icon            = GeneralHelper.TextBlockSegoe("\uE94E");

        lcItemMenuItem.Click += MenuItemRowSubset_ClickAsync;
        lcContextMenu.Items.Add(lcItemMenuItem);

        MenuItem lcColSubset = new MenuItem();
        lcColSubset.Header = "ColumnSubsetDotDotDot".GetLocalized();
        lcColSubset.Icon   = GeneralHelper.TextBlockSegoe("\uE769");
        lcColSubset.Click  += MenuItemColSubset_ClickAsync;
        lcContextMenu.Items.Add(lcColSubset);

        lcContextMenu.Items.Add(UiHelper.GetCustomContextMenuSeparator());

        // AddSavedSubsetMenu may add nothing; it adds its own trailing separator only when it adds
        // an item.
        lcContextMenu = AddSavedSubsetMenu(lcContextMenu);

        MenuItem lcItemRecalculateMenuItem;
        lcItemRecalculateMenuItem         = new MenuItem();
        lcItemRecalculateMenuItem.Header  = "Recalculate".GetLocalized();
        lcItemRecalculateMenuItem.Icon    = GeneralHelper.TextBlockSegoe("\uE72C");
        // Only the F9 label is set here; no key binding is created in this method.
        lcItemRecalculateMenuItem.InputGestureText    = "F9";

        lcItemRecalculateMenuItem.Click += MenuItemRecalculate_ClickAsync;
        lcContextMenu.Items.Add(lcItemRecalculateMenuItem);
        lcContextMenu.Items.Add(UiHelper.GetCustomContextMenuSeparator());

        MenuItem lcItemOptionsMenuItem;
        lcItemOptionsMenuItem        = new MenuItem();
        lcItemOptionsMenuItem.Header = "OptionsDotDotDot".GetLocalized();
        lcItemOptionsMenuItem.Icon   = GeneralHelper.TextBlockSegoe("\uE713");

        lcItemOptionsMenuItem.Click += MenuItemOptions_ClickAsync;
        lcContextMenu.Items.Add(lcItemOptionsMenuItem);
        
        return lcContextMenu;
    }

    /// <summary>
    /// Adds saved-subset entries to the menu it receives and returns the same menu instance.
    /// </summary>
    private ContextMenu AddSavedSubsetMenu(ContextMenu lcContextMenu)
    {
        bool savedSubsetsAreAdded = false;
        // Relational datasets get no saved-subset entries at all.
        if (rtAllPowerResult.StarDataset.IsRelational) { return lcContextMenu; }

        // A saved row subset entry appears only when ultimate rows are off and exactly one row
        // subset exists. For example, one row subset with ultimate rows off and ultimate columns
        // on adds only the row entry plus a separator.
        if (rtAllPowerResult?.TempDataSource.UseUltimateRows == false)
        {
            if (rtAllPowerResult?.TempDataSource.RowSubsets.Subsets.Count == 1)
            {
                MenuItem lcItemSavedSubsetRowsMenuItem;
                lcItemSavedSubsetRowsMenuItem        = new MenuItem();
                lcItemSavedSubsetRowsMenuItem.Header = "SavedRowSubsetDotDotDot".GetLocalized();
                lcItemSavedSubsetRowsMenuItem.Icon   = GeneralHelper.TextBlockSegoe("\uE94E");

                lcItemSavedSubsetRowsMenuItem.Click += OpenSavedRowSubsetDialog;
                lcContextMenu.Items.Add(lcItemSavedSubsetRowsMenuItem);
                savedSubsetsAreAdded = true;
            }
        }

        // The same rule applies to columns: ultimate columns off and exactly one column subset.
        if (rtAllPowerResult?.TempDataSource.UseUltimateCols == false)
        {
            if (rtAllPowerResult?.TempDataSource.ColSubsets.Subsets.Count == 1)
            {
                MenuItem lcItemSavedSubsetColMenuItem;
                lcItemSavedSubsetColMenuItem        = new MenuItem();
                lcItemSavedSubsetColMenuItem.Header = "SavedColumnSubsetDotDotDot".GetLocalized();
                lcItemSavedSubsetColMenuItem.Icon   = GeneralHelper.TextBlockSegoe("\uE769");
                lcItemSavedSubsetColMenuItem.Click  += OpenSavedColumnSubsetDialog;
                lcContextMenu.Items.Add(lcItemSavedSubsetColMenuItem);
                savedSubsetsAreAdded = true;
            }
        }

        // The separator is added only when at least one saved-subset item was added, so the menu
        // never gets two separators in a row from this method.
        if (savedSubsetsAreAdded) { lcContextMenu.Items.Add(UiHelper.GetCustomContextMenuSeparator()); }

        return lcContextMenu;
    }

    private async void OpenSavedColumnSubsetDialog(object sender, RoutedEventArgs e)
    {
        // true selects the column subset dialog; exceptions are logged because an async void
        // handler cannot pass them to a caller.
        try { await rtResultViewControl.SelectSavedSubsetDialog(true); }
        catch (Exception ex) { Logger.Log(ex); }
    }

    private async void OpenSavedRowSubsetDialog(object sender, RoutedEventArgs e)
    {
        // false selects the row subset dialog.
        try { await rtResultViewControl.SelectSavedSubsetDialog(false); }
        catch (Exception ex) { Logger.Log(ex); }
    }

    private async void MenuItemRowSubset_ClickAsync(object sender, RoutedEventArgs e) { await rtResultViewControl.RowSubset(); }

    private async void MenuItemColSubset_ClickAsync(object sender, RoutedEventArgs e) { await rtResultViewControl.ColumnSubset(); }

    /// <summary>
    /// Uses the GetFont kind with the result's current data source, the same call as
    /// RefreshFromRuntime.
    /// </summary>
    private async void MenuItemRecalculate_ClickAsync(object sender, RoutedEventArgs e) { await rtQueryHelper.StartRecalc(this, ActualAllPowerResult, ERecalcStarAllPower.GetFont, rtAllPowerResult.TempDataSource); }

    /// <summary>
    /// Wraps the options dialog so that failures are logged instead of escaping the async void
    /// handler.
    /// </summary>
    private async void MenuItemOptions_ClickAsync(object sender, RoutedEventArgs e)
    {
        try { await TreeNavigatorOptionsHelperAsync(); }
        catch (Exception ex) { Logger.Log(ex); }
    }

    /// <summary>
    /// Builds the runtime menu: Recalculate, a separator, and an ad hoc analysis entry that appears
    /// only when the server allows it.
    /// </summary>
    private async Task<ContextMenu> GetContextMenuForRuntimeAsync()
    {
        ContextMenu lcContextMenu = new ContextMenu();
        // This connector comes from CommonControlsStaticInstances rather than StaticInstances.
        IWcfConnector wcfConnector        = CommonControlsStaticInstances.Container.Resolve<IWcfConnector>();

        MenuItem lcItemRecalculateMenuItem;
        lcItemRecalculateMenuItem        = new MenuItem();
        lcItemRecalculateMenuItem.Header = "Recalculate".GetLocalized();
        lcItemRecalculateMenuItem.Icon   = GeneralHelper.TextBlockSegoe("\uE72C");

        lcItemRecalculateMenuItem.Click += MenuItemRecalculate_ClickAsync;
        lcContextMenu.Items.Add(lcItemRecalculateMenuItem);
        // The separator has a fixed width of 230 and a negative left margin.
        lcContextMenu.Items.Add(new Separator { Width = 230, Margin = new Thickness(-30, 0, 0, 0) });

        // The menu is returned only after the server answers whether the user may launch ad hoc
        // analysis.
        if (await wcfConnector.CanUserLaunchAdhoc())
        {
            MenuItem lcItemAdHocMenuItem;
            lcItemAdHocMenuItem        = new MenuItem();
            lcItemAdHocMenuItem.Header = "AdHocAnalysis".GetLocalized();
            lcItemAdHocMenuItem.Icon   = GeneralHelper.TextBlockSegoe("\uE9F9");

            // The item's Tag holds this control.
            lcItemAdHocMenuItem.Tag   = this;
            lcItemAdHocMenuItem.Click += AdHocAnalysisItemOnClick;
            lcContextMenu.Items.Add(lcItemAdHocMenuItem);
        }

        return lcContextMenu;
    }

    /// <summary>
    /// Navigates to the ad hoc view from runtime after handling unsaved developer work.
    /// </summary>
    private void AdHocAnalysisItemOnClick(object sender, RoutedEventArgs e)
    {
        INavigationService            nv                                 = StaticInstances.Container.Resolve<INavigationService>();
        IStarMainPage                 starMainPage                       = StaticInstances.Container.Resolve<IStarMainPage>();
        NavigationParameters  navigationParameters;
        IDashboardDesignerViewControl lcDashboardDesignerViewControl = null;
        // With unsaved developer work, the user is asked before leaving; declining returns without
        // navigating.
        if (starMainPage.DeveloperProjectIsDirty())
        {
            // When the DataContext is a dashboard designer, Ask4Continue receives a callback that
            // saves the project through the dispatcher helper.
            lcDashboardDesignerViewControl = DataContext as IDashboardDesignerViewControl;

            if (lcDashboardDesignerViewControl != null)
            {
                if (!starMainPage.Ask4Continue(() => { 
                                                   _dispatcher.Run(async () => { await lcDashboardDesignerViewControl.SaveProject(false).ConfigureAwait(true); });
                                               })) { return; }
            }
            else if (!starMainPage.Ask4Continue()) { return; }
        }

        // This control is the view control for the ad hoc page, the current page's name is passed
        // along, and the resource caption is empty.
        navigationParameters = new NavigationParameters { OnlyObjectsIn = true, PageName = starMainPage.ActPage.PageName.Text, ShowPublicThemes = true, ViewControl = this, ResourceCaption = "" };
        // Both static flags are set before NavigateToView is called.
        NavigationTemporaryHelper.WasAdhocLaunchedFromRuntime = true;
        NavigationTemporaryHelper.WasAnalyseDocumentLaunchedFromRuntime = true;
        nv.NavigateToView(NavigationConstants.PageKeysEnum.AdHocView, new List<object> { navigationParameters });
    }

    #endregion Protected Methods

    #region Public Methods

    /// <summary>
    /// Stores the collaborators, prepares or creates the toolbox, then runs Create. Only after
    /// Create does it subscribe to size changes and attach the design-time context menu. Returns
    /// Create's string: empty on success, null on failure.
    /// </summary>
    public async Task<string> Init(IDocumentViewControl pmDocumentViewControl,
                                   ResultViewControl           pmResultViewControl,
                                   CalvoVia.AllPower.AllPowerResult pmAllPowerResult,
                                   IStarHelper                 pmStarHelper,
                                   QueryHelper                 pmQueryHelper,
                                   ContentControl              pmToolBoxContainer = null)
    {
        Logger.LogDebug("START TachoViewControl.Init");
        // Assigning through the property, not the field, also registers the slicer buttons with
        // the document view.
        DocumentViewControl = pmDocumentViewControl;
        rtResultViewControl = pmResultViewControl;
        ActualAllPowerResult   = pmAllPowerResult;
        rtTachoDef          = pmAllPowerResult.TachoDef;
        rtStarHelper        = pmStarHelper;
        rtQueryHelper       = pmQueryHelper;
        // Three toolbox cases: an existing toolbox is reinitialised, a container leads to a new
        // toolbox placed into it, and without both there is no toolbox.
        if (null != rtTachoToolBox)
        {
            Logger.LogDebug("TachoViewControl.Init -> InitAccordion");
            rtTachoToolBox.InitAccordion(pmResultViewControl, pmAllPowerResult, this);
            rtTachoToolBox.CtlQueryToolBar.UpdateIconForeground();
            Logger.LogDebug("TachoViewControl.Init <- InitAccordion");
        }
        else if (null != pmToolBoxContainer)
        {
            Logger.LogDebug("TachoViewControl.Init -> new TachoToolBox");
            rtTachoToolBox = new TachoToolBox(pmDocumentViewControl, pmResultViewControl, pmAllPowerResult, this);
            Logger.LogDebug("TachoViewControl.Init <- new TachoToolBox");

            pmToolBoxContainer.Content = rtTachoToolBox;
        }

        string lcErrorString = await Create(pmAllPowerResult, pmStarHelper, pmQueryHelper);
        // On a fresh control with no toolbox container, InitializeTachoToolBox sets the flag and
        // no handler is attached. This is the case for the runtime path, which calls Init with
        // null views.
        if (!rtSlicerButtonNotInitialised) { rtResultViewControl.SizeChanged += ResultViewControlOnSizeChanged; }

        // Design-time menus only; gauge appearances other than circular and the two linear ones
        // get no context menu.
        if (!isRunTimeMode)
        {
            if (rtTachoDef.GaugeAppearance == ESmallGaugeAppearance.Circular) { ctlCircularGauge.ContextMenu = GetContextMenu(); }
            else if ((rtTachoDef.GaugeAppearance == ESmallGaugeAppearance.LinearHorizontal) || (rtTachoDef.GaugeAppearance == ESmallGaugeAppearance.LinearVertical)) { ctlLinearGauge.ContextMenu = GetContextMenu(); }
        }

        Logger.LogDebug("END TachoViewControl.Init");
        return lcErrorString;
    }

    private async Task InitializeTachoToolBox(AllPowerResult pmAllPowerResult, IStarHelper pmStarHelper)
    {
        // Slicer buttons need the toolbox's query toolbar, so they are initialised only when a
        // toolbox exists.
        if (null != rtTachoToolBox)
        {
            Logger.Log("START InitializeTachoToolBox -> ctlSlicerButtons.Init");
            DateTime lcStartSlicers = DateTime.Now;

            await ctlSlicerButtons.Init(pmAllPowerResult, pmStarHelper, rtTachoToolBox.QueryToolBar, false, rtDocumentViewControl).ConfigureAwait(true);
            // The elapsed time is logged in seconds with two decimals, for example "1.25 sec".
            TimeSpan lcTotalSlicers = DateTime.Now - lcStartSlicers;
            double   lcTotal        = lcTotalSlicers.TotalSeconds;
            Logger.Log(string.Format("END InitializeTachoToolBox <- ctlSlicerButtons.Init  : {0:F} sec", lcTotal));
        }
        else
        {
            // rtBusy set here is reset to false at the end of Create, so the lasting effect of
            // this branch is the not-initialised flag.
            rtBusy = true;
            rtSlicerButtonNotInitialised = true;
        }
    }

    private void CreateTachoHeader(Brush backgroundBrush)
    {
        // The column header is shown only when ShowColumnDim is set; otherwise it is collapsed and
        // left untouched.
        tbColumnDimHeader.Visibility = rtTachoDef.ShowColumnDim ? Visibility.Visible : Visibility.Collapsed;

        if (rtTachoDef.ShowColumnDim)
        {
            // Requires at least one column in the dataset whenever ShowColumnDim is set; a null
            // Text becomes an empty header.
            tbColumnDimHeader.Text       = rtAllPowerResult.StarDataset.Cols[0].Text ?? "";
            tbColumnDimHeader.Background = backgroundBrush;
        }
    }

    public async Task<string> Create(CalvoVia.AllPower.AllPowerResult pmAllPowerResult, IStarHelper pmStarHelper, QueryHelper pmQueryHelper)
    {
        try
        {
            Logger.LogDebug("START TachoViewControl Create");
            rtTachoDef   = pmAllPowerResult.TachoDef;
            // Marks the control busy so that size events arriving during the rebuild are ignored.
            rtBusy     = true;
            ActualAllPowerResult = pmAllPowerResult;
            var lcErrorString = "";
            // A helper that is not a StarHelper is stored as null; the next line then throws, and
            // Create logs the exception and returns null.
            rtStarHelper = pmStarHelper as StarHelper;
            // Metadata for the result is loaded before any slicer or gauge setup.
            await rtStarHelper.AssureAllMetaData(pmAllPowerResult).ConfigureAwait(true);
            await InitializeTachoToolBox(pmAllPowerResult, pmStarHelper).ConfigureAwait(true);

            // Transparent is the default; a non-null, non-empty BackGroundColor in the definition
            // replaces it.
            gridMain.Background = new SolidColorBrush(Colors.Transparent);
            if (null != rtTachoDef.BackGroundColor) { if (!(rtTachoDef.BackGroundColor.isEmpty)) { gridMain.Background = StyleHelper.GetSolidColorBrushFromArgbColor(rtTachoDef.BackGroundColor); } }

            // The column header uses the same background brush as the grid.
            CreateTachoHeader(gridMain.Background);

            // Titles, unit title, options text and footnote are set only when a document view
            // exists, so the runtime path that passes none skips them.
            if (null != rtDocumentViewControl)
            {
                ((DocumentViewControl)rtDocumentViewControl).SetTitle(pmAllPowerResult, tbTitle, tbPdfTitle, vbImage, bImagePreviewRect, null);
                ((DocumentViewControl)rtDocumentViewControl).SetAdditionalTitle(pmAllPowerResult, tbTitleAdditional);
                ((DocumentViewControl)rtDocumentViewControl).SetOptionsText(pmAllPowerResult, tbOptionsText);
                ((DocumentViewControl)rtDocumentViewControl).SetUnitTitle(pmAllPowerResult, tbUnitTitle);
                ((DocumentViewControl)rtDocumentViewControl).SetFootnote(pmAllPowerResult, tbFooter, tbPdfFooter);
            }

            // Both gauges get the background; the visibility settings below decide which gauge is
            // shown.
            ctlCircularGauge.Background = gridMain.Background;
            ctlLinearGauge.Background   = gridMain.Background;
            // Appearance values other than circular and the two linear ones leave both gauges'
            // scales and visibility as they were.
            if (rtTachoDef.GaugeAppearance == ESmallGaugeAppearance.Circular)
            {
                CircularScale lcCircularScale;
                lcCircularScale = InitializeCircularScale();
                lcCircularScale.Pointers.Clear();
                // One needle per dataset row, each taking its value from the data row with the
                // same index.
                for (int a = 0; a < ActualAllPowerResult.StarDataset.Rows.Length; a++) { lcCircularScale.Pointers.Add(InitializeCircularPointer(a)); }

                AddRanges(lcCircularScale);
                // Scales are cleared and replaced, so repeated Create calls do not stack scales.
                ctlCircularGauge.Scales.Clear();
                ctlCircularGauge.Scales.Add(lcCircularScale);
                ctlCircularGauge.Visibility = Visibility.Visible;
                ctlLinearGauge.Visibility   = Visibility.Collapsed;
            }
            else if ((rtTachoDef.GaugeAppearance == ESmallGaugeAppearance.LinearHorizontal) || (rtTachoDef.GaugeAppearance == ESmallGaugeAppearance.LinearVertical))
            {
                // A new linear scale replaces the old one each time. Its interval comes from the
                // first tickmark's step, so the definition needs at least one tickmark.
                ctlLinearGauge.MainScale = new LinearScale();
                ctlLinearGauge.MainScale.Minimum = rtTachoDef.MainScaleMin;
                ctlLinearGauge.MainScale.Maximum = rtTachoDef.MainScaleMax;
                ctlLinearGauge.MainScale.Interval = rtTachoDef.Tickmarks.Tickmarks[0].Step;
                ctlLinearGauge.MainScale.MinorTicksPerInterval = rtTachoDef.MinorTicksPerInterval;

                // The scale bar stays hidden unless the needle pointer type sets it to the
                // pointer's stroke thickness.
                ctlLinearGauge.MainScale.ScaleBarSize = 0;
                AddRanges(ctlLinearGauge.MainScale, rtTachoDef.LinearRangeBarSize);
                ctlLinearGauge.MainScale.Pointers.Clear();
                // Pointers are added only when the dataset has at least one row.
                if ((null != ActualAllPowerResult.StarDataset) && (null != ActualAllPowerResult.StarDataset.Rows) && (ActualAllPowerResult.StarDataset.Rows.Length > 0))
                {
                    if (rtTachoDef.LinearPointerType == ELinearPointerType.Needle)
                    {
                        ctlLinearGauge.MainScale.ScaleBarSize = rtTachoDef.LinearPointerStrokeThickness;
                        LinearPointer lcPointer = new LinearPointer();
                        lcPointer.PointerType = LinearPointerType.BarPointer;
                        // The needle shows only the first row. Its value is the first data row's
                        // first column, or 0 when there are no data rows.
                        lcPointer.Value = ActualAllPowerResult.StarDataset.DataRows?.Count > 0 ? ActualAllPowerResult.StarDataset.DataRows[0].StarDataCols[0].Val : 0;
                        lcPointer.ToolTip = ($"{ActualAllPowerResult.StarDataset.Rows[0].Caption}\n{lcPointer.Value:N2}");
                        lcPointer.BarPointerStroke = StyleHelper.SolidColorBrushFromArgbColor(rtTachoDef.LinearPointerStroke);
                        // Thick strokes are slimmed by 4 so the bar sits inside the scale bar: 12
                        // becomes 8, 10 becomes 6, while 9 stays 9.
                        lcPointer.BarPointerStrokeThickness = rtTachoDef.LinearPointerStrokeThickness >= 10 ? rtTachoDef.LinearPointerStrokeThickness - 4 : rtTachoDef.LinearPointerStrokeThickness;
                        ctlLinearGauge.MainScale.Pointers.Add(lcPointer);
                    }
                    else if (rtTachoDef.LinearPointerType == ELinearPointerType.Symbol)
                    { // this pointer type requires one pointer per Row

                        for (int a = 0; a < ActualAllPowerResult.StarDataset.Rows.Length; a++)
                        {
                            LinearPointer lcPointer = new LinearPointer();

                            lcPointer.PointerType = LinearPointerType.SymbolPointer;
                            // Rows without a matching data row point at 0. For example, with 3
                            // rows and 2 data rows, the third pointer is at 0.
                            lcPointer.Value = a < ActualAllPowerResult.StarDataset.DataRows?.Count ? ActualAllPowerResult.StarDataset.DataRows[a].StarDataCols[0].Val : 0;
                            lcPointer.ToolTip = ($"{ActualAllPowerResult.StarDataset.Rows[a].Caption}\n{lcPointer.Value:N2}");
                            lcPointer.SymbolPointerHeight = rtTachoDef.LinearSymbolPointerHeight;
                            lcPointer.SymbolPointerWidth = rtTachoDef.LinearSymbolPointerWidth;
                            lcPointer.SymbolPointerPosition = LinearSymbolPointersPosition.Cross;
                            lcPointer.SymbolPointerStroke = StyleHelper.SolidColorBrushFromArgbColor(rtTachoDef.LinearPointerStroke);
                            ctlLinearGauge.MainScale.Pointers.Add(lcPointer);
                        }
                    }
                }

                // Only LinearVertical gives a vertical gauge; LinearHorizontal gives a horizontal
                // one.
                if (rtTachoDef.GaugeAppearance == ESmallGaugeAppearance.LinearVertical) { ctlLinearGauge.Orientation = Orientation.Vertical; }
                else { ctlLinearGauge.Orientation = Orientation.Horizontal; }

                ctlLinearGauge.Visibility   = Visibility.Visible;
                ctlCircularGauge.Visibility = Visibility.Collapsed;
            }

            // On success the control is no longer busy and the empty error string is returned.
            rtBusy = false;
            return lcErrorString;
        }
        catch (Exception ex) { Logger.Log(ex); rtBusy = false; }
        finally { Logger.LogDebug("END TachoViewControl Create"); }

        // Reached only after an exception, so callers get null instead of the empty string.
        return null;
    }

    // for runtime analysis in LanravanBrowser
    public async Task<string> InitForRuntime(CalvoVia.AllPower.AllPowerResult pmAllPowerResult, IStarHelper pmStarHelper, IQueryHelper queryHelper, double height, double width)
    {
        // Runtime mode is set before Init so that Init does not attach the design-time context
        // menus.
        rtAllPowerResult = pmAllPowerResult;
        isRunTimeMode  = true;
        // Init receives no document or result view. The document view is taken from the query
        // helper afterwards and must be a DocumentViewControl, or the cast throws.
        string lcStatus = await Init(null, null, pmAllPowerResult, pmStarHelper as StarHelper, queryHelper as QueryHelper);
        rtDocumentViewControl = (DocumentViewControl)queryHelper.GetDocumentView();
        try
        {
            // The result view comes from the container; failures while resolving or initialising
            // it are logged, and the method carries on to the context menu.
            rtResultViewControl = StaticInstances.Container.Resolve<IResultViewControl>() as ResultViewControl;
            Logger.LogDebug("TachoViewControl resultViewControl guid = " + rtResultViewControl.Guid);
            // System.Drawing.Size takes width first, while this method's parameters arrive as
            // height then width; both are truncated to int.
            rtResultViewControl?.InitForRuntime(pmAllPowerResult, ELanravanThemeItemType.Tacho, rtTachoDef.TemplateTachoName, pmStarHelper, queryHelper, new System.Drawing.Size((int)width, (int)height), this, queryHelper.GetDocumentView());
            // The document view then uses this result view as its result content.
            rtDocumentViewControl.ResultContentControl = rtResultViewControl;
        }
        catch (Exception ex) { Logger.LogError(ex); }

        // The runtime menu goes on whichever gauge the appearance selects, after the ad hoc
        // permission check has completed.
        if (rtTachoDef.GaugeAppearance == ESmallGaugeAppearance.Circular) { ctlCircularGauge.ContextMenu = await GetContextMenuForRuntimeAsync(); }
        else if ((rtTachoDef.GaugeAppearance == ESmallGaugeAppearance.LinearHorizontal) || (rtTachoDef.GaugeAppearance == ESmallGaugeAppearance.LinearVertical)) { ctlLinearGauge.ContextMenu = await GetContextMenuForRuntimeAsync(); }

        return lcStatus;
    }

    /// <summary>
    /// Unlike the other overload, this one sets the collaborators directly and runs Create without
    /// Init. It therefore creates no toolbox, attaches no context menu and does not set runtime
    /// mode.
    /// </summary>
    public async Task<string> InitForRuntime(AllPowerResult pmAllPowerResult, IStarHelper pmStarHelper, IDocumentViewControl doucumentViewControl, IResultViewControl resultViewControl, IQueryHelper queryHelper)
    {
        Logger.LogDebug("START TachoViewControl InitForRuntime");

        // Each collaborator is stored with an "as" cast, so an implementation of another type
        // becomes null.
        rtDocumentViewControl = doucumentViewControl as DocumentViewControl;
        rtResultViewControl   = resultViewControl as ResultViewControl;
        ActualAllPowerResult     = pmAllPowerResult;
        rtTachoDef            = pmAllPowerResult.TachoDef;
        rtStarHelper          = pmStarHelper as StarHelper;
        rtQueryHelper         = queryHelper as QueryHelper;

        string lcStatus = await Create(pmAllPowerResult, pmStarHelper, null);

        // The same condition as in Init decides whether the result view's size changes are
        // forwarded.
        if (!rtSlicerButtonNotInitialised) { rtResultViewControl.SizeChanged += ResultViewControlOnSizeChanged; }

        Logger.LogDebug("END TachoViewControl InitForRuntime");
        return lcStatus;
    }

    #endregion Public Methods

    #region Private Methods

    private CircularScale InitializeCircularScale()
    {
        // An interval of -1 is kept unless the first tickmark gives an acceptable step.
        CircularScale lcCircularScale = new CircularScale { StartValue = rtTachoDef.MainScaleMin, EndValue = rtTachoDef.MainScaleMax, Interval = -1 };
        
        
        if ((rtTachoDef.Tickmarks.Tickmarks.Count > 0) && (rtTachoDef.Tickmarks.Tickmarks[0].Step  > 0))
        {
            // The number of steps across the scale decides acceptance. For example, min 0, max 100
            // and step 10 give 10 steps and the step is used; step 2 gives 50 steps, so a
            // localized message with that count is logged and the interval stays -1.
            double  max = (rtTachoDef.MainScaleMax - rtTachoDef.MainScaleMin) / rtTachoDef.Tickmarks.Tickmarks[0].Step; 
            if (max <= 20) { lcCircularScale.Interval = rtTachoDef.Tickmarks.Tickmarks[0].Step; }
            else
            {
                var teemp = "TachoBadTicks".GetLocalized();
                Logger.Log(string.Format(CultureInfo.DefaultThreadCurrentCulture, teemp, max));
            }
           
        }

        if (rtTachoDef.TickStroke != null)
        {
            // At runtime, an empty or transparent tick colour gives black ticks of length 10 and
            // thickness 2. Otherwise the definition's length, thickness and colour are used. A
            // null TickStroke leaves the library defaults.
            if (((rtTachoDef.TickStroke.isEmpty) || (rtTachoDef.TickStroke.isTransparent)) && rtIsRuntime) { lcCircularScale.MajorTickSettings.Length = 10; lcCircularScale.MajorTickSettings.StrokeThickness = 2; lcCircularScale.MajorTickSettings.Stroke = new SolidColorBrush(Colors.Black); }
            else
            {
                lcCircularScale.MajorTickSettings.Length          = rtTachoDef.TickLength;
                lcCircularScale.MajorTickSettings.StrokeThickness = rtTachoDef.TickStrokeThickness;
                lcCircularScale.MajorTickSettings.Stroke          = StyleHelper.GetSolidColorBrushFromArgbColor(rtTachoDef.TickStroke);
            }
        }

        // A negative SmallTickLength selects minor-tick defaults of length 5, thickness 0.5 and
        // black.
        if (rtTachoDef.SmallTickLength >= 0)
        {
            lcCircularScale.MinorTickSettings.Length          = rtTachoDef.SmallTickLength;
            lcCircularScale.MinorTickSettings.StrokeThickness = rtTachoDef.SmallTickStrokeThickness;
            lcCircularScale.MinorTickSettings.Stroke          = StyleHelper.GetSolidColorBrushFromArgbColor(rtTachoDef.SmallTickStroke);
        }
        else
        {
            lcCircularScale.MinorTickSettings.Length          = 5;
            lcCircularScale.MinorTickSettings.StrokeThickness = 0.5;
            lcCircularScale.MinorTickSettings.Stroke          = new SolidColorBrush(Colors.Black);
        }

        // Start and sweep angles come from the radial gauge type.
        SetRadialGaugeType(lcCircularScale);

        // Labels are placed inside and fall back to black when the label colour is empty or
        // transparent; a null LabelStroke leaves the label settings unchanged.
        if (rtTachoDef.LabelStroke != null)
        {
            lcCircularScale.LabelPosition = LabelPosition.Inside;

            if ((rtTachoDef.LabelStroke.isEmpty) || (rtTachoDef.LabelStroke.isTransparent)) { lcCircularScale.LabelStroke = new SolidColorBrush(Colors.Black); }
            else { lcCircularScale.LabelStroke = StyleHelper.GetSolidColorBrushFromArgbColor(rtTachoDef.LabelStroke); }
        }

        // A factor near zero means unset: 0 or 0.005 becomes 0.7, while 0.85 is kept.
        double lcFactor = Math.Abs(rtTachoDef.RimRadiusFactor) < 0.01 ? 0.7 : rtTachoDef.RimRadiusFactor;
        
        // The measured or runtime size determines the rim thickness set on the scale.
        var lcCircularSize = CalculateSizeAccordingToActualSize(lcFactor, ctlCircularGauge);
        var lcThickness      = CalculateRimStrokeThickness(lcCircularSize);
        lcCircularScale.RimStrokeThickness = lcThickness;
        return lcCircularScale;
    }

    private void AddRanges(CircularScale circularScale)
    {
        // Each defined range becomes a circular range with fixed start and end widths of 100,
        // coloured from the ARGB parts of its fill colour.
        foreach (Range aRange in rtTachoDef.Ranges)
        {
            CircularRange                                                     lcRange;
            lcRange = new CircularRange { StartValue = aRange.StartValue, EndValue = aRange.EndValue, StartWidth = 100, EndWidth = 100, Stroke = new SolidColorBrush(Color.FromArgb(aRange.FillColor.A, aRange.FillColor.R, aRange.FillColor.G, aRange.FillColor.B)) };

            circularScale.Ranges.Add(lcRange);
        }
    }

    private void AddRanges(LinearScale linearScale, double rangeWidth)
    {
        // A new collection is built and assigned at the end, replacing any ranges the scale had.
        LinearRangeCollection lcRangeCollection = new LinearRangeCollection();
        foreach (Range aRange in rtTachoDef.Ranges)
        {
            LinearRange                                                     lcRange;
            lcRange = new LinearRange { StartValue = aRange.StartValue, EndValue = aRange.EndValue, StartWidth           = rangeWidth, EndWidth = rangeWidth, RangeStroke = new SolidColorBrush(Color.FromArgb(aRange.FillColor.A, aRange.FillColor.R, aRange.FillColor.G, aRange.FillColor.B)) };
            // A range that fails to be added is silently dropped, and the remaining ranges are
            // still added.
            try { lcRangeCollection.Add(lcRange); }
            catch (Exception) { }
        }

        linearScale.Ranges = lcRangeCollection;
    }

    private void SetRadialGaugeType(CircularScale lcCircularScale)
    {
        // DEG270 and any unlisted type use the configured angles. The start angle is mirrored as
        // 360 minus the configured value, so 225 becomes 135, and the sweep is made positive, so
        // -270 becomes 270. The other types use fixed presets.
        switch (rtTachoDef.RadialGaugeType)
        {
            case ERadialGaugeType.DEG270:
                lcCircularScale.StartAngle = 360 - rtTachoDef.MainScaleStartAngle;
                lcCircularScale.SweepAngle = Math.Abs(rtTachoDef.MainScaleSweepAngle);
                break;

            case ERadialGaugeType.DEG180:
                lcCircularScale.StartAngle = 180;
                lcCircularScale.SweepAngle = 180;
                break;

            case ERadialGaugeType.DEG180GT:
                lcCircularScale.StartAngle = 0;
                lcCircularScale.SweepAngle = 180;
                break;
            case ERadialGaugeType.DEG180LT:
                lcCircularScale.StartAngle = 270;
                lcCircularScale.SweepAngle = 180;
                break;
            case ERadialGaugeType.DEG180RT:
                lcCircularScale.StartAngle = 90;
                lcCircularScale.SweepAngle = 180;
                break;

            case ERadialGaugeType.DEG090LT:
                lcCircularScale.StartAngle = 270;
                lcCircularScale.SweepAngle = 90;
                break;
            case ERadialGaugeType.DEG090GT:
                lcCircularScale.StartAngle = 0;
                lcCircularScale.SweepAngle = 90;
                break;
            case ERadialGaugeType.DEG090RT:
                lcCircularScale.StartAngle = 90;
                lcCircularScale.SweepAngle = 90;
                break;
            case ERadialGaugeType.DEG090LB:
                lcCircularScale.StartAngle = 180;
                lcCircularScale.SweepAngle = 90;
                break;

            default:
                lcCircularScale.StartAngle = 360 - rtTachoDef.MainScaleStartAngle;
                lcCircularScale.SweepAngle = Math.Abs(rtTachoDef.MainScaleSweepAngle);
                break;
        }
    }

    private CircularPointer InitializeCircularPointer(int index)
    {
        // A cap size of 1 or more is read as a percentage, so 15 becomes a knob radius factor of
        // 0.15, while 0.2 is used as is. The first tooltip is the row caption alone, or empty when
        // it is null.
        CircularPointer lcCircularPointer = new CircularPointer { PointerType = PointerType.NeedlePointer, NeedleLengthFactor = 0.75, NeedlePointerType = NeedlePointerType.Tapered, NeedlePointerStroke = StyleHelper.GetSolidColorBrushFromArgbColor(rtTachoDef.PointerFill), KnobFill = StyleHelper.GetSolidColorBrushFromArgbColor(rtTachoDef.PointerCapFill), KnobRadiusFactor       = rtTachoDef.PointerCapSizeX >= 1 ? rtTachoDef.PointerCapSizeX / 100 : rtTachoDef.PointerCapSizeX, EnableAnimation = true, ToolTip = ActualAllPowerResult.StarDataset.Rows[index].Caption??"" };
        // Each pointer takes its value from the data row with its index. The tooltip caption
        // follows the same row index.
        if (ActualAllPowerResult.StarDataset?.DataRows?.Count > index)
        {
            // Without a data row at this index, the pointer keeps the library's default value and
            // a caption-only tooltip.
            lcCircularPointer.Value   = ActualAllPowerResult.StarDataset.DataRows[index].StarDataCols[0].Val;
            lcCircularPointer.ToolTip = ($"{ActualAllPowerResult.StarDataset.Rows[index].Caption}\n{lcCircularPointer.Value:N2}");
        }

        return lcCircularPointer;
    }

    private (double size,double height ) CalculateSizeAccordingToActualSize(double radiusFactor, SfCircularGauge cg)
    {
        // The unscaled actual size is the fallback returned when an exception is caught.
        double height = cg.ActualHeight;
        double size   = cg.ActualWidth;
        try
        {
        // When runtime dimensions are stored, they decide the size, and both tuple elements are
        // equal.
        if (CalculateRuntimeSize(radiusFactor, out (double size,double height) pmCalculateSize)) { 
            return pmCalculateSize;
        }
        else
        {
            // Forces a layout pass so that ActualWidth and ActualHeight are populated before they
            // are read.
            cg.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            cg.Arrange(new Rect(ctlCircularGauge.RenderSize));

            // Both measured dimensions are scaled by the radius factor.
            height = cg.ActualHeight * radiusFactor;
            size   = cg.ActualWidth * radiusFactor;
        }
        }
        catch (Exception ex) {Logger.Log(ex);}
        return (height, size);
    }

    private double CalculateRimStrokeThickness((double size, double height) size)
    {
        // Runtime path: a thickness of 0 becomes 30, and it is halved when either stored dimension
        // is under 200. For example, 180x300 with thickness 0 gives 15.
        if ((rtPresObjHeight > 0) && (rtPresObjWidth > 0))
        {
            double lcThickness = rtTachoDef.RimStrokeThickness.Equals(0D) ? 30 : rtTachoDef.RimStrokeThickness;
            if ((rtPresObjHeight < 200) || (rtPresObjWidth < 200)) { lcThickness /= 2; }

            return lcThickness;
        }
        else
        {
            // Otherwise the thickness is capped at half of the tuple's second element. For
            // example, 40 with thickness 30 gives 20.
            if (rtTachoDef.RimStrokeThickness > size.Item2 / 2) { return size.Item2 / 2; }
            else { return rtTachoDef.RimStrokeThickness; }
        }
    }

    private bool CalculateRuntimeSize(double radiusFactor, out (double size,double height) pmCalculateSize)
    {
        // Uses the smaller stored dimension for both elements. For example, height 300, width 400
        // and factor 0.7 give (210, 210); equal dimensions use the height.
        if ((rtPresObjHeight > 0) && (rtPresObjWidth > 0))
        {
            if (rtPresObjHeight > rtPresObjWidth) { pmCalculateSize = (rtPresObjWidth * radiusFactor, rtPresObjWidth * radiusFactor); return true; }
            else { pmCalculateSize = (rtPresObjHeight * radiusFactor, rtPresObjHeight * radiusFactor); return true; }
        }
        else { pmCalculateSize = (0, 0); return false;        }
    }
    #endregion Private Methods

    #region CodeFromOtherPart

    public async Task ShowOlapSubsetDesignerAsync(AxisType pmAxisType, StarDimSubset pmStarDimSubset, string pmSubsetAxis)
    {
        // Returns without doing anything when there is no document view.
        Logger.Log($"ShowOlapSubsetDesignerAsync called with pmAxisType {pmAxisType}");
        if (rtDocumentViewControl == null) { return; }

        // The loop ends when the dialog is cancelled or the server action reports success. When
        // IsDataOk fails, a new dialog is resolved and shown again.
        bool retry = false;
        do
        {
            ISubsetDialog lcSubsetLevelControl = null;
            // The dialog is resolved through the dispatcher helper's Run and must resolve to a
            // non-null ISubsetDialog, or an exception is thrown.
            _dispatcher.Run(() => { lcSubsetLevelControl = (ISubsetDialog)StaticInstances.Container.Resolve(typeof(ISubsetDialog)); });
            if (lcSubsetLevelControl == null) { throw new Exception("developer error"); }

            lcSubsetLevelControl.HideLevelButtons();
            // The dialog gets the document's star object and the current result before it is
            // initialised.
            IStarObj starObj = rtDocumentViewControl.GetStarObjectForDocument();
            lcSubsetLevelControl.DocumentStarObj = starObj;
            lcSubsetLevelControl.AllPowerResult = rtAllPowerResult;
            await InitSubsetDesignerControl(pmStarDimSubset, lcSubsetLevelControl, pmAxisType).ConfigureAwait(true);

            string lcOkText     = "AcceptChanges".GetLocalized();
            string lcCancelText = "cancel".GetLocalized();
            // On Ok, the server action runs through Task.Run and its success value decides whether
            // the loop ends.
            if (await _dialogService.ShowDialogWithResultAsync(lcSubsetLevelControl, lcOkText, lcCancelText, 1000, 600) == DialogResult.Ok) { await Task.Run(async () => { bool actionWasSuccessful = await PerformServerActionForOlapSubsetDesigner(pmAxisType, lcSubsetLevelControl); retry = actionWasSuccessful; }).ConfigureAwait(true); }
            else { retry = true; }
        }
        while (!retry);
    }

    private async Task<bool> PerformServerActionForOlapSubsetDesigner(AxisType pmAxisType, ISubsetDialog pmLevelControl)
    {
        // Invalid dialog data returns false without contacting the server.
        if (!(await pmLevelControl.IsDataOk())) { return false; }

        StarDimSubsets lcStarDimSubsets = await pmLevelControl.GetStarDimSubsets();
        await PerformServerActionForOlapSubsetAsync(pmAxisType, lcStarDimSubsets);
        return true;
    }

    public async Task PerformServerActionForOlapSubsetAsync(AxisType pmAxisType, StarDimSubsets lcStarDimSubsets)
    {
        ServerAction lcServerAction;
        // The subsets go into the row slot for RowAxis; any other axis value fills the column
        // slot.
        if (pmAxisType == AxisType.RowAxis) { lcServerAction = ServerActionHelper.CreateChangeSubsetsRecalcServerAction("", "", null, null, lcStarDimSubsets, ActualAllPowerResult); }
        else { lcServerAction = ServerActionHelper.CreateChangeSubsetsRecalcServerAction("", "", null, lcStarDimSubsets, null, ActualAllPowerResult); }

        // RunAsync takes an Action, so the async lambda is awaited through the completion
        // source; failures are logged there instead of escaping the lambda.
        TaskCompletionSource<bool> lcCompletion = new TaskCompletionSource<bool>();
        await _dispatcher.RunAsync(async () =>
                                   {
                                       try
                                       {
                                           // The new result is fetched from the server action and
                                           // handed to the document view before history is
                                           // written.
                                           AllPowerResult lcAllPowerResult = await rtQueryHelper.GetAllPowerResultByServerActionAsync(lcServerAction, true);
                                           await rtDocumentViewControl.UpdateAsync(lcAllPowerResult);

                                           IStarObj lcIStarObj = rtDocumentViewControl.GetStarObjectForDocument();

                                           if (lcIStarObj != null)
                                           {
                                               // The star object stores a clone of the control's
                                               // current result, not of the local lcAllPowerResult.
                                               lcIStarObj.LanravanObj.AllPowerData = ProtobufHelper.Clone(rtAllPowerResult);

                                               // Only row and column axes get a history entry, with
                                               // FilteredRows or FilteredCols respectively; the
                                               // toolbar refresh follows either way once a star
                                               // object exists.
                                               switch (pmAxisType)
                                               {
                                                   case AxisType.RowAxis:
                                                       StarNavigationUtilities.AddHistory(lcIStarObj, ERecalcStarAllPower.FilteredRows);
                                                       break;

                                                   case AxisType.ColAxis:
                                                       StarNavigationUtilities.AddHistory(lcIStarObj, ERecalcStarAllPower.FilteredCols);
                                                       break;
                                               }

                                               ((DocumentViewControl)rtDocumentViewControl).CtlToolBar.SetHistoryButtonsVisibility();
                                           }
                                       }
                                       catch (Exception ex)
                                       {
                                           Logger.Log(ex);
                                       }

                                       // SetResult comes after the catch, so the awaiting caller
                                       // resumes whether or not the server work threw.
                                       lcCompletion.SetResult(true);
                                   });

        await lcCompletion.Task;
    }

    private async Task InitSubsetDesignerControl(StarDimSubset pmStarDimSubset, ISubsetDialog pmSubsetLevelControl, AxisType axisType)
    {
        // Dimensions are looked up by the dataset's database name and cube ID; they and the cube
        // are loaded before the dialog is initialised.
        StarDims lcStarDims = rtStarHelper.GetDims(rtAllPowerResult.StarDataset.DatabaseName, rtAllPowerResult.StarDataset.CubeID, true);
        StarCube lcStarCube = rtStarHelper.GetStarCube(rtAllPowerResult);
        await pmSubsetLevelControl.Init(lcStarCube, rtQueryHelper, false, rtStarHelper, lcStarDims, rtAllPowerResult, axisType).ConfigureAwait(true);
    }

   //not needed for Tacho
    public bool IsBarOrGantType(EChartType pmChartType) { return false; }

    #endregion CodeFromOtherPart

    // Dispose() calls Dispose(true)
    public void Dispose()
    {
        // GC.SuppressFinalize follows the managed clean-up.
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    // The bulk of the clean-up code is implemented in Dispose(bool)
    private  void Dispose(bool pmDisposing)
    {
        // Repeated calls return at once after the first disposal.
        if (rtDisposed) { return; }

        if (pmDisposing)
        {
            // free managed resources
            rtHandle.Dispose();
            // The null-conditional call means a missing manager is skipped.
            _disabledOpacityManager?.Dispose();
        }

        // Marked disposed even when pmDisposing is false.
        rtDisposed = true;
    }
}
