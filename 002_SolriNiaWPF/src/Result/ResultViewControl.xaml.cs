/*
 * Hosts one result view (a table, graphic, map or tacho control) inside CtlContentControl and
 * passes user commands on to it. Init or InitForRuntime first stores the document context in the
 * rt fields. GetNewContentControlContent then builds the view that matches
 * rtCurrentLanravanThemeItemType, and UpdateContentControlAsync feeds that view an AllPowerResult.
 * ActualAllPowerResult is not stored here: it is read back from whichever view the content holds,
 * so replacing the content changes what every later command sees. The clipboard, PNG, mail and PDF
 * exports hide slicer buttons, borders and transparent backgrounds, render an element, and then
 * show the hidden parts again in finally blocks.
 */
using GalmeVo.WPF.CommonControls.Controls.Slicer;
using GalmeVo.WPF.CommonControls.Controls.Subset;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using SolriNia.WPF.AdHocPlanner;
using SolriNia.WPF.Document;
using SolriNia.WPF.Graphic;
using SolriNia.WPF.Helpers;
using SolriNia.WPF.Map;
using SolriNia.WPF.Table;
using SolriNia.WPF.Tacho;
using SolriNia.WPF.UltimatePreview;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using VelnoNia;
using VelnoNia.CtrlInterfaces;
using VelnoNia.PresInterfaces;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Appearance;
using CalvoVia.MetaInfos;
using CalvoVia.Planner;
using CalvoVia.Project;
using CalvoVia.Themes;
using Microsoft.Win32.SafeHandles;
using Syncfusion.Windows.Tools.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using Size = System.Drawing.Size;
using System.Globalization;
using System.Text;
using System.IO;
using System.Net.Mail;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Unity;
using Xceed.Wpf.Toolkit;
using ComboBox = System.Windows.Controls.ComboBox;
using Grid = System.Windows.Controls.Grid;
using GridSplitter = System.Windows.Controls.GridSplitter;
using MessageBox = System.Windows.MessageBox;
using TextBox = System.Windows.Controls.TextBox;
using Process = System.Diagnostics.Process;
using Syncfusion.Windows.Controls.Grid;

namespace SolriNia.WPF.Result;

/// <summary>
/// Interaktionslogik für ResultViewControl.xaml
/// </summary>
public partial class ResultViewControl : IResultViewControl, IDisposable
{
    /// <summary>
    /// Chooses which view GetNewContentControlContent builds. ChangeLanravanThemeItemTypeAsync
    /// compares a requested type against it, so asking for the type already shown rebuilds nothing.
    /// </summary>
    private ELanravanThemeItemType rtCurrentLanravanThemeItemType;
    private string rtDocumentName;
    /// <summary>
    /// Handed to every view's Init and used by CheckExtDefs and by the mail export, which reads
    /// StarGenSettings from it for SendMail.
    /// </summary>
    private IStarHelper rtStarHelper;
    private QueryHelper rtQueryHelper;
    private AdhocPageMdiController rtAdhocPageMdiController;
    /// <summary>
    /// The owning document view. The export methods read its selected result view, its CtlResult
    /// content or its ResultView from it, and the subset designer passes it along when navigating.
    /// </summary>
    private DocumentViewControl rtDocumentViewControl;
    /// <summary>
    /// Stored by Init and InitForRuntime; UpdateContentControlAsync receives its own toolbox
    /// container argument instead of reading this field.
    /// </summary>
    private ContentControl rtToolBoxContainer;
    /// <summary>
    /// A handle that wraps IntPtr.Zero and owns it (ownsHandle true); Dispose(true) releases it
    /// together with the hosted view.
    /// </summary>
    private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);

    #region Constructors

    public ResultViewControl()
    {
        this.InitializeComponent();
        // Both services come from the static Unity container at construction time, so the
        // container must already hold the registrations when the control is created. Resolving an
        // unregistered interface throws, and the control would then fail to construct.
        _dispatcherHelper = StaticInstances.Container.Resolve<IDispatcherHelper>();
        _dialogService = StaticInstances.Container.Resolve<IDialogService>();
        // The slicer caption stays hidden until UpdatePreviewSlicer finds a preview table, graphic
        // or map to label.
        CtlContentControlSlicer.Visibility = Visibility.Collapsed;
    }

    #endregion

    #region Properties

    #region Interfaces

    public IStarHelper StarHelper => rtStarHelper;

    public ELanravanThemeItemType CurrentLanravanThemeItemType => rtCurrentLanravanThemeItemType;

    public string DocumentName => rtDocumentName;

    public IQueryHelper QueryHelper => rtQueryHelper;

    /// <summary>
    /// Nothing is cached here: the property reads CtlContentControl.Content on each access, so it
    /// follows every replacement made by GetNewContentControlContent or Dispose.
    /// </summary>
    private object contentViewControl => CtlContentControl.Content;

    #endregion

    private string guid = null;

    /// <summary>
    /// The id is created on the first read and then kept for the life of the control;
    /// UpdateContentControlAsync writes it into its start log line so log entries can be matched to
    /// one instance.
    /// </summary>
    public string Guid
    {
        get
        {
            if (guid == null)
            {
                guid = System.Guid.NewGuid().ToString();
            }
            return guid;
        }
    }

    private bool isPreview = false;

    /// <summary>
    /// Set by Init from isPreviewIn and forced to false by InitForRuntime. It is read when a view
    /// is constructed and by ShowPreviewSlicerCaption, so changing it after the view exists does
    /// not change the view itself.
    /// </summary>
    public bool IsPreview
    {
        get
        {
            return isPreview;
        }
    }

    public object ContentViewControl => contentViewControl;

    #endregion

    #region Methodes

    #region public

    /// <summary>
    /// The content is read through the dispatcher helper. If the lambda has not run by the time Run
    /// returns, the result stays typeof(object). Empty content makes GetType throw inside the
    /// lambda.
    /// </summary>
    private Type GetTypeOfTheContent()
    {
        Type type = typeof(object);
        _dispatcherHelper.Run(() => type = CtlContentControl.Content.GetType());
        return type;
    }

    #region show result options

    /// <summary>
    /// Acts only when the hosted view implements ITreeNavigator. The options helper is started on a
    /// thread-pool task that nobody awaits, and the method itself has no await, so its returned
    /// task finishes before the options work does.
    /// </summary>
    public async Task ShowResultOptions()
    {
        _dispatcherHelper.Run(() =>
        {
            var contentInControl = CtlContentControl.Content;
            var treeNavigator = contentInControl as ITreeNavigator;
            if (treeNavigator != null)
            {
                Task.Run(async () => await treeNavigator.TreeNavigatorOptionsHelperAsync(true));
            }
        });
    }

    #endregion show result options

    /// <summary>
    /// Acts only on a TableViewControl; the other view types return at once. The axis is chosen as
    /// follows: both ultimate flags set means the user picks with PlannerColRowSwitch, one flag set
    /// means that flag decides, and neither flag set means an info dialog is shown. Example:
    /// UseUltimateCols false and UseUltimateRows true gives lcIsCol false, so
    /// UltimateRows.PlannerDefs reaches ShowPlannerDefinition.
    /// </summary>
    public async Task PlannerDefinition()
    {
        var val = CtlContentControl.Content;
        var tableControl = val as TableViewControl;
        if (tableControl != null)
        {
            var showPlannerDefinitionDialog = true;
            var lcIsCol = true;
            if (ActualAllPowerResult.TempDataSource.UseUltimateCols || ActualAllPowerResult.TempDataSource.UseUltimateRows)
            {
                if (ActualAllPowerResult.TempDataSource.UseUltimateCols && ActualAllPowerResult.TempDataSource.UseUltimateRows)
                {
                    var lcPlannerColRowSwitch = new PlannerColRowSwitch();
                    lcPlannerColRowSwitch.Init();
                    var dialogTitle = "Planner".GetLocalized();
                    var btnOk = "Ok".GetLocalized();
                    var btnCancel = "cancel".GetLocalized();
                    // ConfigureAwait(true) resumes on the UI context, so GetData reads the switch
                    // control on the thread that owns it. Any result other than Yes cancels the
                    // whole definition step.
                    if (await _dialogService.ShowDialogWithResultAsync(lcPlannerColRowSwitch, dialogTitle, btnOk, btnCancel, 400, 200, null).ConfigureAwait(true) == DialogResult.Yes)
                    {
                        lcIsCol = lcPlannerColRowSwitch.GetData();
                    }
                    else
                    {
                        showPlannerDefinitionDialog = false;
                    }
                }
                else
                {
                    lcIsCol = ActualAllPowerResult.TempDataSource.UseUltimateCols;
                }
                if (showPlannerDefinitionDialog)
                {
                    // The result is copied into a local before Task.Run because
                    // ActualAllPowerResult reads CtlContentControl.Content, a WPF dependency
                    // property that throws when it is read from a thread other than the UI thread.
                    var lcDatasource = ActualAllPowerResult;
                    await Task.Run(async () =>
                    {
                        // Starts from the row planner definitions and switches to the column
                        // definitions only when the column axis was chosen.
                        var plannerDef = lcDatasource.TempDataSource.UltimateRows.PlannerDefs;
                        if (lcIsCol)
                        {
                            plannerDef = lcDatasource.TempDataSource.UltimateCols.PlannerDefs;
                        }
                        await tableControl.ShowPlannerDefinition(lcDatasource, plannerDef, lcIsCol);
                    });
                }
            }
            else
            {
                await _dialogService.ShowInfoDialogAsync("Table is not 'ultimate'!", "OK", "Planner definition", 500, 300, false);
            }
        }
    }

    /// <summary>
    /// Returns true when at least one extended slicer holds more than one subset element and its
    /// DimId matches a slicer of the dataset; the captions of the matches are listed in a warning.
    /// Example: extended slicers A with 3 elements and B with 1, where A's DimId matches the slicer
    /// captioned North, gives the text 'North' plus a newline, a warning and true. An extended
    /// slicer that matches no slicer adds nothing, so the result stays false.
    /// </summary>
    private bool IsMultiSlicer()
    {
        if (ActualAllPowerResult?.StarDataset?.ExtendedSlicers == null)
        {
            return false;
        }
        var sb = new StringBuilder();
        if (ActualAllPowerResult.StarDataset.ExtendedSlicers.Length > 0)
        {
            for (var i = 0; i < ActualAllPowerResult.StarDataset.ExtendedSlicers.Length; i++)
            {
                // A single-element (or empty) extended slicer is not multi-valued and is skipped.
                if (ActualAllPowerResult.StarDataset.ExtendedSlicers[i].SubsetElements.Count <= 1)
                {
                    continue;
                }
                foreach (var starElement in ActualAllPowerResult.StarDataset.Slicers)
                {
                    if (starElement.Dim.DimId.Equals(ActualAllPowerResult.StarDataset.ExtendedSlicers[i].DimId))
                    {
                        sb.Append($"'{starElement.Dim.Caption}'\n");
                    }
                }
            }
            if (sb.Length > 0)
            {
                var info = $"{"PleaseDisableMultiSlicer".GetLocalized()}\n{sb}";
                var dialogPar = new DialogPar { Content = info, DialogType = DialogType.Ok, DialogIcon = DialogIcon.Warning, CanResize = false, CanMaximize = false };
                // The warning's task is not awaited, so true is returned without waiting for the
                // dialog's result.
                _dialogService.ShowDialogWithResultAsync(dialogPar).ConfigureAwait(true);
                return true;
            }
        }
        return false;
    }


    #region SUBSET

    /// <summary>
    /// UltimatePreviewHelper.IsRow is written first, so it reflects the requested axis even on the
    /// early returns. On an ultimate axis the subset designer is not opened: with a MultiDocDef an
    /// info dialog ends the call, and otherwise the user may switch to the ultimate designer. On a
    /// plain axis, the first subset of that axis goes to the hosted view's own designer.
    /// </summary>
    public async Task LauchSubsetDesigner(bool isCol)
    {
        UltimatePreviewHelper.IsRow = !isCol;
        if (isCol)
        {
            if (ActualAllPowerResult.TempDataSource.UseUltimateCols)
            {
                // col ultimate active
                if (ActualAllPowerResult.MultiDocDef != null)
                {
                    await _dialogService.ShowInfoDialogAsync("ColUltimateActiveNoChangePossible".GetLocalized());
                    return;
                }

                var cont = "SubsetDesignerNotAvailableForUltimateDesigner".GetLocalized() + " " +
                           "StartUltimateDesigner".GetLocalized();
                // The dialog result is waited for synchronously with GetAwaiter().GetResult()
                // before the branch continues. Only Yes leads on to the multi-slicer check and the
                // navigation.
                if (_dialogService.ShowDialogWithResultAsync(new DialogPar
                {
                    Content = cont,
                    DialogType = DialogType.YesNo,
                    CanDownSize = false,
                    CanMaximize = false,
                    Width = 600,
                    Height = 260
                }).ConfigureAwait(true).GetAwaiter().GetResult() == DialogResult.Yes)
                {
                    if (IsMultiSlicer())
                    {
                        return;
                    }
                    // The navigation service comes from WcfStaticInstances, not from the
                    // StaticInstances container used in the constructor.
                    var mainwindowvm = WcfStaticInstances.Container.Resolve<INavigationService>();
                    // The static flag is set before NavigateToView, so it is already true while
                    // the navigation runs.
                    NavigationTemporaryHelper.WasUltimateDesignerLaunchedFromAdhoc = true;
                    mainwindowvm.NavigateToView(NavigationConstants.PageKeysEnum.UltimateDesigner, new List<object> { rtDocumentViewControl });
                }
            }
            else
            {
                var lcTableControl = CtlContentControl.Content as TableViewControl;
                if (lcTableControl != null)
                {
                    var lcDatasource = ActualAllPowerResult;
                    // The result is captured on the UI thread before the background task starts.
                    // Subsets[0] requires at least one column subset; with none, the indexer
                    // throws inside the task and the awaited call fails. The same table, graphic,
                    // tacho and map order is tried below, and content of any other type opens
                    // nothing.
                    await Task.Run(async () => await lcTableControl.ShowOlapSubsetDesignerAsync(AxisType.Col, lcDatasource.TempDataSource.ColSubsets.Subsets[0], "ColSubset".GetLocalized()));
                }
                else
                {
                    var graphicViewControl = CtlContentControl.Content as GraphicViewControl;
                    if (graphicViewControl != null)
                    {
                        var lcDatasource = ActualAllPowerResult;
                        await Task.Run(async () => await graphicViewControl.ShowOlapSubsetDesignerAsync(AxisType.Col, lcDatasource.TempDataSource.ColSubsets.Subsets[0], "ColSubset".GetLocalized()));
                    }
                    else
                    {
                        var tachoControl = CtlContentControl.Content as TachoViewControl;
                        if (tachoControl != null)
                        {
                            var lcDatasource = ActualAllPowerResult;
                            await Task.Run(async () => await tachoControl.ShowOlapSubsetDesignerAsync(AxisType.Col, lcDatasource.TempDataSource.ColSubsets.Subsets[0], "ColSubset".GetLocalized()));
                        }
                        else
                        {
                            var mapViewControl = CtlContentControl.Content as MapViewControl;
                            if (mapViewControl != null)
                            {
                                var lcDatasource = ActualAllPowerResult;
                                await Task.Run(async () => await mapViewControl.ShowOlapSubsetDesignerAsync(AxisType.Col, lcDatasource.TempDataSource.ColSubsets.Subsets[0], "ColSubset".GetLocalized()));
                            }
                        }
                    }
                }
            }
        }
        else
        {
            // The row branch mirrors the column branch: the same MultiDocDef stop, the same Yes/No
            // prompt, the same multi-slicer check and navigation, and the same dispatch to the
            // view's designer, using the RowSubsets and AxisType.Row instead.
            if (ActualAllPowerResult.TempDataSource.UseUltimateRows)
            {
                // row ultimate active
                if (ActualAllPowerResult.MultiDocDef != null)
                {
                    await _dialogService.ShowInfoDialogAsync("RowUltimateActiveNoChangePossible".GetLocalized());
                    return;
                }

                var text = "SubsetDesignerNotAvailableForUltimateDesigner".GetLocalized() + " " +
                           "StartUltimateDesigner".GetLocalized();
                if (_dialogService.ShowDialogWithResultAsync(new DialogPar
                {
                    Content = text,
                    DialogType = DialogType.YesNo,
                    CanDownSize = false,
                    CanMaximize = false,
                    Width = 600,
                    Height = 260
                }).ConfigureAwait(true).GetAwaiter().GetResult() == DialogResult.Yes)
                {

                    // Check multi slicer
                    if (IsMultiSlicer())
                    {
                        return;
                    }
                    var mainwindowvm = WcfStaticInstances.Container.Resolve<INavigationService>();
                    NavigationTemporaryHelper.WasUltimateDesignerLaunchedFromAdhoc = true;
                    mainwindowvm.NavigateToView(NavigationConstants.PageKeysEnum.UltimateDesigner,
                        new List<object> { rtDocumentViewControl });
                }
            }
            else
            {
                var lcTableControl = CtlContentControl.Content as TableViewControl;
                if (lcTableControl != null)
                {
                    var lcDatasource = ActualAllPowerResult;
                    // Only the first row subset is passed to the designer; the remaining row
                    // subsets are left alone.
                    await Task.Run(async () => await lcTableControl.ShowOlapSubsetDesignerAsync(AxisType.Row, lcDatasource.TempDataSource.RowSubsets.Subsets[0], "RowSubset".GetLocalized()));
                }
                else
                {
                    var graphicViewControl = CtlContentControl.Content as GraphicViewControl;
                    if (graphicViewControl != null)
                    {
                        var lcDatasource = ActualAllPowerResult;
                        await Task.Run(async () => await graphicViewControl.ShowOlapSubsetDesignerAsync(AxisType.Row, lcDatasource.TempDataSource.RowSubsets.Subsets[0], "RowSubset".GetLocalized()));
                    }
                    else
                    {
                        var tachoControl = CtlContentControl.Content as TachoViewControl;
                        if (tachoControl != null)
                        {
                            var lcDatasource = ActualAllPowerResult;
                            await Task.Run(async () => await tachoControl.ShowOlapSubsetDesignerAsync(AxisType.Row, lcDatasource.TempDataSource.RowSubsets.Subsets[0], "RowSubset".GetLocalized()));
                        }
                        else
                        {
                            var lcMapViewControl = CtlContentControl.Content as MapViewControl;
                            if (lcMapViewControl != null)
                            {
                                var lcDatasource = ActualAllPowerResult;
                                await Task.Run(async () => await lcMapViewControl.ShowOlapSubsetDesignerAsync(AxisType.Row, lcDatasource.TempDataSource.RowSubsets.Subsets[0], "RowSubset".GetLocalized()));
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Column entry point for the subset designer; all of the logic is in LauchSubsetDesigner.
    /// </summary>
    public async Task ColumnSubset()
    {
        await LauchSubsetDesigner(true);
    }

    /// <summary>
    /// Row entry point for the subset designer; all of the logic is in LauchSubsetDesigner.
    /// </summary>
    public async Task RowSubset()
    {
        await LauchSubsetDesigner(false);
    }

    #endregion SUBSET

    /// <summary>
    /// Get named subset
    /// </summary>
    public async Task SelectSavedSubsetDialog(bool isCol)
    {
        // The result is read once, so the ultimate check and the subset lookups all use the same
        // object. An axis that is already ultimate returns without any dialog.
        var lcActiveDocumentAllPowerResult = this.ActualAllPowerResult;
        // CA/CL in Ultimate active?
        if (isCol && lcActiveDocumentAllPowerResult.TempDataSource.UseUltimateCols || !isCol && lcActiveDocumentAllPowerResult.TempDataSource.UseUltimateRows)
        {
            return;
        }

        StarDimSubset subsetSelected;
        if (isCol)
        {
            // SelectSavedSubset changes Subsets[0] in place and returns that same object, so after
            // a selection the axis's own first subset already holds the chosen elements.
            subsetSelected = await SelectSavedSubset(lcActiveDocumentAllPowerResult.TempDataSource.ColSubsets.Subsets[0]);
        }
        else
        {
            subsetSelected = await SelectSavedSubset(lcActiveDocumentAllPowerResult.TempDataSource.RowSubsets.Subsets[0]);
        }
        if (subsetSelected != null)
        {
            var lcAxisType = isCol ? AxisType.Col : AxisType.Row;
            // All subsets of the axis, including the first one changed in place, are gathered into
            // a new StarDimSubsets that is sent to whichever of the four views is hosted. Content
            // of any other type receives nothing, yet the in-place change to the first subset
            // remains.
            var lcReadActualDimSubsets = new StarDimSubsets();
            lcReadActualDimSubsets.Subsets.AddRange(isCol ? lcActiveDocumentAllPowerResult.TempDataSource.ColSubsets.Subsets : lcActiveDocumentAllPowerResult.TempDataSource.RowSubsets.Subsets);

            var lcTableControl = CtlContentControl.Content as TableViewControl;
            if (lcTableControl != null)
            {
                await lcTableControl.PerformServerActionForOlapSubsetAsync(lcAxisType, lcReadActualDimSubsets);
            }
            else
            {
                var graphicViewControl = CtlContentControl.Content as GraphicViewControl;
                if (graphicViewControl != null)
                {
                    await graphicViewControl.PerformServerActionForOlapSubsetAsync(lcAxisType, lcReadActualDimSubsets);
                }
                else
                {
                    var tachoControl = CtlContentControl.Content as TachoViewControl;
                    if (tachoControl != null)
                    {
                        await tachoControl.PerformServerActionForOlapSubsetAsync(lcAxisType, lcReadActualDimSubsets);
                    }
                    else
                    {
                        var mapViewControl = CtlContentControl.Content as MapViewControl;
                        if (mapViewControl != null)
                        {
                            await mapViewControl.PerformServerActionForOlapSubsetAsync(lcAxisType, lcReadActualDimSubsets);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Opens SelectNamedSubsetControl on subsetIn and waits synchronously for the dialog. On Yes
    /// with a selection, subsetIn's elements are replaced by the selected subset's elements and
    /// subsetIn itself is returned. A cancel, or a Yes with no selection, returns null and leaves
    /// subsetIn unchanged. Example: subsetIn holds a and b and the chosen subset holds c, so
    /// subsetIn ends up holding only c.
    /// </summary>
    private async Task<StarDimSubset?> SelectSavedSubset(StarDimSubset subsetIn)
    {
        var selectedSubset = subsetIn;

        var selNamedSubCtl = new SelectNamedSubsetControl(true);
        selNamedSubCtl.Init(selectedSubset);
        var dialogTitle = "AcceptChanges".GetLocalized();
        var btnCancel = "cancel".GetLocalized();

        if (_dialogService.ShowDialogWithResultAsync(selNamedSubCtl, dialogTitle, btnCancel, 800, 600, selNamedSubCtl.CanExecute).ConfigureAwait(true).GetAwaiter().GetResult() ==
            DialogResult.Yes)
        {
            var namedSubset = selNamedSubCtl.SelectedSubset;
            if (namedSubset != null)
            {
                // The elements are cleared before the null/empty check, so choosing a subset with
                // no elements returns subsetIn empty rather than null.
                selectedSubset.SubsetElements.Clear();
                if (namedSubset.SubsetElements?.Count > 0)
                {
                    foreach (var starSubsetElement in namedSubset.SubsetElements)
                    {
                        selectedSubset.SubsetElements.Add(starSubsetElement);
                    }
                }

                return (selectedSubset);
            }
        }

        return (null);
    }

    #endregion region SUBSET

    #region Properties

    public ContentControl ResultViewContentControl => CtlContentControl;

    public Border ResultViewBorder => GridResultViewBorder;

    public bool IsColumnSubsetButtonenabled { get; private set; }

    /// <summary>
    /// True only in preview mode and only for table, graphic or map views; a tacho view never shows
    /// the caption.
    /// </summary>
    public bool ShowPreviewSlicerCaption
    {
        get
        {
            return (CtlContentControl.Content is TableViewControl || CtlContentControl.Content is GraphicViewControl || CtlContentControl.Content is MapViewControl) && isPreview;
        }
    }

    /// <summary>
    /// Creates a new <see cref="ContentControl"/> with the new <see cref="ELanravanThemeItemType"/>
    /// </summary>
    public async Task Init(AllPowerResult pmAllPowerResult, ELanravanThemeItemType pmELanravanThemeItemType, string pmDocumentName, IStarHelper pmStarHelper, QueryHelper pmQueryHelper, AdhocPageMdiController pmAdhocPageMdiController, Size pmContentSize, ContentControl pmToolBoxContainer, DocumentViewControl pmDocumentViewControl, bool isPreviewIn = false)
    {
        rtCurrentLanravanThemeItemType = pmELanravanThemeItemType;
        rtDocumentName = pmDocumentName;

        rtStarHelper = pmStarHelper;
        rtQueryHelper = pmQueryHelper;
        rtAdhocPageMdiController = pmAdhocPageMdiController;
        rtDocumentViewControl = pmDocumentViewControl;
        rtToolBoxContainer = pmToolBoxContainer;
        this.isPreview = isPreviewIn;
        GetNewContentControlContent(pmContentSize);
        await UpdateContentControlAsync(pmAllPowerResult, pmToolBoxContainer, false);
    }

    // als Ersatz für Init
    public void InitForRuntime(AllPowerResult pmAllPowerResult, ELanravanThemeItemType pmELanravanThemeItemType, string pmDocumentName, IStarHelper pmStarHelper, IQueryHelper pmQueryHelper, Size pmContendSize, object pmToolBoxContainer, IDocumentViewControl pmDocumentViewControl)
    {
        this.rtCurrentLanravanThemeItemType = pmELanravanThemeItemType;
        this.rtDocumentName = pmDocumentName;

        this.rtStarHelper = pmStarHelper;
        this.rtQueryHelper = pmQueryHelper as QueryHelper;
        this.rtDocumentViewControl = pmDocumentViewControl as DocumentViewControl;
        this.rtToolBoxContainer = pmToolBoxContainer as ContentControl;
        this.isPreview = false;
        GetNewContentControlContent(pmContendSize, pmAllPowerResult, rtDocumentViewControl, rtStarHelper as StarHelper, rtQueryHelper);
    }

    // als Ersatz für Init
    public void InitForRuntimeAfterburner(AllPowerResult pmAllPowerResult, ELanravanThemeItemType pmELanravanThemeItemType, IStarHelper pmStarHelper, IQueryHelper pmQueryHelper, IDocumentViewControl pmDocumentViewControl)
    {
        this.rtCurrentLanravanThemeItemType = pmELanravanThemeItemType;

        this.rtStarHelper = pmStarHelper;
        this.rtQueryHelper = pmQueryHelper as QueryHelper;
        this.rtDocumentViewControl = pmDocumentViewControl as DocumentViewControl;
    }

    /// <summary>
    /// Creates a new <see cref="ContentControl"/>
    /// </summary>
    public void GetNewContentControlContent(Size pmContentSize,
        AllPowerResult pmAllPowerResult = null, DocumentViewControl? documentViewControl = null,
        StarHelper starHelper = null, QueryHelper queryHelper = null)
    {
        if (rtCurrentLanravanThemeItemType == ELanravanThemeItemType.AdHocGrafik)
        {
            CtlContentControl.Content = new GraphicViewControl(pmContentSize.Width, 0, IsPreview) { ActualAllPowerResult = pmAllPowerResult, DocumentViewControl = documentViewControl, StarHelper = starHelper, QueryHelper = queryHelper };
        }
        else if (rtCurrentLanravanThemeItemType == ELanravanThemeItemType.AdHocTabelle)
        {
            CtlContentControl.Content = new TableViewControl(IsPreview) { ActualAllPowerResult = pmAllPowerResult, DocumentViewControl = documentViewControl, StarHelper = starHelper, QueryHelper = queryHelper };
        }
        else if (rtCurrentLanravanThemeItemType == ELanravanThemeItemType.AdHocMap)
        {
            CtlContentControl.Content = new MapViewControl(IsPreview) { ActualAllPowerResult = pmAllPowerResult, DocumentViewControl = documentViewControl, StarHelper = starHelper, QueryHelper = queryHelper };
        }
        else if (rtCurrentLanravanThemeItemType == ELanravanThemeItemType.AdHocTacho)
        {
            var tacho = new TachoViewControl() { ActualAllPowerResult = pmAllPowerResult, DocumentViewControl = documentViewControl, StarHelper = starHelper, QueryHelper = queryHelper };
            tacho.SetWidthAndHeight(pmContentSize.Width, pmContentSize.Height);
            CtlContentControl.Content = tacho;
        }
    }

    /// <summary>
    /// Each read asks the current view for its result. The value is null when the content is none
    /// of the four view types, when it is empty, and after Dispose.
    /// </summary>
    public AllPowerResult ActualAllPowerResult
    {
        get
        {
            if (CtlContentControl.Content is GraphicViewControl)
            {
                var graphicViewControl = CtlContentControl.Content as GraphicViewControl;
                return graphicViewControl.ActualAllPowerResult;
            }
            if (CtlContentControl.Content is TableViewControl)
            {
                var tableViewContol = CtlContentControl.Content as TableViewControl;
                return tableViewContol.ActualAllPowerResult;
            }
            if (CtlContentControl.Content is MapViewControl)
            {
                var mapViewContol = CtlContentControl.Content as MapViewControl;
                return mapViewContol.ActualAllPowerResult;
            }
            if (CtlContentControl.Content is TachoViewControl)
            {
                var tachoViewControl = CtlContentControl.Content as TachoViewControl;
                return tachoViewControl.ActualAllPowerResult;
            }
            return null;
        }
    }

    /// <summary>
    /// Only DataChangedUpdateContentControl rebuilds anything. A table keeps its vertical scroll
    /// position and the bottom row of its first selection across Init; a graphic may refresh only
    /// its slicer panel; a map or tacho is re-initialised. After that the preview caption is
    /// refreshed and the extended definitions are checked. Exceptions, including those from a null
    /// result, are logged and swallowed, so callers never see a failure.
    /// </summary>
    public async Task UpdateContentControlAsync(AllPowerResult pmAllPowerResult, object pmToolBoxContainer, bool pmOnlySlicerButtons = false)
    {
        try
        {
            Logger.LogDebug("START ResultViewControl UpdateContentControlAsync resultViewControl guid = " + this.Guid);

            if (pmAllPowerResult.ServerResult == EServerResult.DataChangedUpdateContentControl)
            {
                var contentControlContent = CtlContentControl.Content;
                var lcTableViewControl = contentControlContent as TableViewControl;
                if (lcTableViewControl != null)
                {
                    // Example: scroll value 240, first selection ending at row 12 and RowCount 50
                    // before Init. If Init leaves RowCount at 50, the scroll returns to 240 and
                    // row 12 is selected again. If it yields 48 rows, only the scroll is restored,
                    // because the old row index might point at different data.
                    var posBefore = 0.0;
                    if (lcTableViewControl.CellGrid.VScrollBar != null)
                    {
                        posBefore = lcTableViewControl.CellGrid.VScrollBar.Value;
                    }

                    var rowIndexSelected = 0;
                    var previousRowCount = lcTableViewControl.CellGrid.Model.RowCount;
                    if (lcTableViewControl.CellGrid.Model.Selections.Count > 0)
                    {
                        var selections = lcTableViewControl.CellGrid.Model.Selections;
                        rowIndexSelected = selections.Ranges[0].Bottom;
                    }

                    await lcTableViewControl.Init(rtDocumentViewControl, this, pmAllPowerResult, rtStarHelper, rtQueryHelper, pmToolBoxContainer as ContentControl);
                    try
                    {
                        // A position of 0 and a row index of 0 are treated as nothing to restore.
                        if (lcTableViewControl.CellGrid.VScrollBar != null && posBefore != 0)
                        {
                            lcTableViewControl.CellGrid.VScrollBar.Value = posBefore;
                        }

                        if (rowIndexSelected > 0 && lcTableViewControl.CellGrid.Model.RowCount == previousRowCount)
                        {
                            lcTableViewControl.CellGrid.Model.Selections.Add(GridRangeInfo.Row(rowIndexSelected));
                        }
                    }
                    catch (Exception)
                    {
                        // grundsätzlich nichts tun
                    }
                }
                else
                {
                    var graphicViewControl = contentControlContent as GraphicViewControl;
                    if (graphicViewControl != null)
                    {
                        // pmOnlySlicerButtons applies only to the graphic view; the table, map and
                        // tacho views always run their full Init.
                        if (pmOnlySlicerButtons)
                        {
                            graphicViewControl.UpdateSlicerPanel(pmAllPowerResult);
                        }
                        else
                        {
                            await graphicViewControl.InitAsync(rtDocumentViewControl, this, pmAllPowerResult, rtStarHelper, rtQueryHelper, pmToolBoxContainer as ContentControl).ConfigureAwait(true);
                        }
                    }
                    else
                    {
                        var mapViewControl = contentControlContent as MapViewControl;
                        if (mapViewControl != null)
                        {
                            await mapViewControl.Init(rtDocumentViewControl, this, pmAllPowerResult, rtStarHelper, rtQueryHelper, pmToolBoxContainer as ContentControl);
                        }
                        else
                        {
                            var tachoViewControl = contentControlContent as TachoViewControl;
                            if (tachoViewControl != null)
                            {
                                await tachoViewControl.Init(rtDocumentViewControl, this, pmAllPowerResult, rtStarHelper, rtQueryHelper, pmToolBoxContainer as ContentControl);
                            }
                        }
                    }
                }

                UpdatePreviewSlicer(pmAllPowerResult);

                var beginTimeExtDefs = DateTime.Now;


                // The warning is shown only when CheckExtDefs returns text, and its dialog task is
                // not awaited, so the update goes on to its timing log at once.
                var extDefCheck = CheckExtDefs(pmAllPowerResult);
                if (!string.IsNullOrEmpty(extDefCheck))
                {
                    _dialogService.ShowDialogWithResultAsync(new DialogPar
                    {
                        Content = extDefCheck,
                        DialogType = DialogType.Ok,
                        DialogIcon = DialogIcon.Exclamation,
                        Height = 300,
                        Width = 500,
                        CanDownSize = false
                    }).ConfigureAwait(true);
                }

                var tsExtDefs = (DateTime.Now - beginTimeExtDefs).TotalSeconds;
                Logger.LogDebug($"Check ExtDefs {rtDocumentName} : {tsExtDefs:F} sec");
            }
            else if (pmAllPowerResult.ServerResult == EServerResult.DataNotChanged)
            {
                // No check runs on this branch; the two timestamps are taken back to back, so the
                // logged duration is only the gap between them.
                var beginTimeExtDefs = DateTime.Now;
                var timeExtDefs = (DateTime.Now - beginTimeExtDefs).TotalSeconds;
                Logger.LogDebug($"Check ExtDefs {rtDocumentName} : {timeExtDefs:F} sec");
            }

            Logger.LogDebug("END ResultViewControl UpdateContentControlAsync");
        }
        catch (Exception ex)
        {
            Logger.Log(ex);
        }
    }


    /// <summary>
    /// Returns the hosted view when it is a table, otherwise null.
    /// </summary>
    public TableViewControl GetTableViewControl()
    {
        var contentControlContent = CtlContentControl.Content;
        var lcTableViewControl = contentControlContent as TableViewControl;
        if (lcTableViewControl == null)
        {
            return null;
        }
        return lcTableViewControl;
    }

    #endregion

    #region private

    /// <summary>
    /// Visibility is set before the try block, so the caption area shows or hides correctly even
    /// when building the text fails. The text joins the slicer captions with comma and space, for
    /// example North and Q1 give "North, Q1". A missing StarDataset throws inside the try, and the
    /// error is only logged.
    /// </summary>
    private void UpdatePreviewSlicer(AllPowerResult pmAllPowerResult)
    {
        var beginTime = DateTime.Now;
        Logger.LogDebug("START UpdatePreviewSlicer");
        var showCaption = this.ShowPreviewSlicerCaption;
        CtlContentControlSlicer.Visibility = showCaption ? Visibility.Visible : Visibility.Collapsed;

        try
        {
            if (showCaption)
            {
                string caption = "";
                foreach (var item in pmAllPowerResult.StarDataset.Slicers)
                {
                    caption += string.IsNullOrEmpty(caption) ? item.Caption : ", " + item.Caption;
                }
                CtlContentControlSlicer.Text = caption;
            }
        }
        catch (Exception ex)
        {
            Logger.Log(ex);
        }

        var diffTime = DateTime.Now - beginTime;
        var diffDouble = diffTime.TotalSeconds;
        Logger.LogDebug("END UpdatePreviewSlicer:  " + diffDouble.ToString("F") + " sec");
    }

    /// <summary>
    /// Collects ExtDefHelper messages for each ultimate axis under an ExtCols or ExtRows heading.
    /// Example: a column message X and no row message give "ExtCols:\nX\n". The result is empty
    /// when neither axis is ultimate or both checks pass, and the caller then shows nothing.
    /// </summary>
    private string CheckExtDefs(AllPowerResult pmAllPowerResult)
    {
        var sb = new StringBuilder();
        if (pmAllPowerResult.TempDataSource.UseUltimateCols)
        {
            var ecMessage = ExtDefHelper.Check(pmAllPowerResult.TempDataSource.UltimateCols.Items, rtStarHelper);
            if (!string.IsNullOrEmpty(ecMessage))
            {
                sb.Append("ExtCols:\n" + ecMessage + "\n");
            }
        }
        if (pmAllPowerResult.TempDataSource.UseUltimateRows)
        {
            var erMessage = ExtDefHelper.Check(pmAllPowerResult.TempDataSource.UltimateRows.Items, rtStarHelper);
            if (!string.IsNullOrEmpty(erMessage))
            {
                sb.Append("ExtRows:\n" + erMessage + "\n");
            }
        }
        return sb.ToString();
    }

    /// <summary>
    /// The result is captured from the old view before the content is replaced, because the new
    /// view starts without one and ActualAllPowerResult would then return null. A repeated type, or
    /// a view with no result, changes nothing. The new view is built with Size(0, 0), and it is
    /// filled only when the captured result's ServerResult is DataChangedUpdateContentControl.
    /// </summary>
    public async Task ChangeLanravanThemeItemTypeAsync(ELanravanThemeItemType pmLanravanThemeItemType, ContentControl pmToolBoxContainer)
    {
        var lcAllPowerResult = ActualAllPowerResult;
        if (rtCurrentLanravanThemeItemType != pmLanravanThemeItemType && lcAllPowerResult != null)
        {
            rtCurrentLanravanThemeItemType = pmLanravanThemeItemType;
            GetNewContentControlContent(new Size(0, 0));
            await UpdateContentControlAsync(lcAllPowerResult, pmToolBoxContainer, false);
        }
    }

    /// <summary>
    /// Printing goes through CallCreatePdf with printAll left false, so for graphics only the
    /// selected result view is rendered.
    /// </summary>
    public async Task CallPrintFile(object sender)
    {
        await CallCreatePdf(sender);
    }

    /// <summary>
    /// Passes the call to the hosted view when it implements IViewControl; other content is
    /// ignored.
    /// </summary>
    public async Task CallExcelAsync(bool pmCreateStaticIn, object sender)
    {
        var contentControlContent = CtlContentControl.Content;
        var lcResultViewControl = contentControlContent as IViewControl;
        if (lcResultViewControl != null)
        {
            await lcResultViewControl.CallExcelAsync(rtDocumentName, pmCreateStaticIn, sender);
        }
    }

    /// <summary>
    /// Exports only a relational table. Every grid row from 0 is written, with columns from
    /// HeaderColumns up to ColumnCount, each cell followed by a semicolon. Example: 3 rows,
    /// ColumnCount 4 and HeaderColumns 1 give three lines of three cells, such as "a;b;c;". A
    /// non-relational table gets an info dialog and then the NoDataFields dialog as well, because
    /// isDone stays false. A table without a result returns silently.
    /// </summary>
    public async Task CallCSVExport(bool pmCreateStaticIn, object sender)
    {
        var isDone = false;
        var resultText = "".ToString();
        var contentControlContent = CtlContentControl.Content;
        var lcControl = contentControlContent as IViewControl;
        if (lcControl != null)
        {
            try
            {
                var isTable = CtlContentControl.Content as TableViewControl;
                if (isTable != null)
                {
                    if (isTable.ActualAllPowerResult == null)
                    {
                        return;
                    }
                    if (isTable.ActualAllPowerResult.StarDataset.IsRelational)
                    {
                        var grid = (GridControl)isTable.GetGrid();
                        var rows = grid.Model.RowCount;
                        var cols = grid.Model.ColumnCount;
                        var colsPos = grid.Model.HeaderColumns;
                        var sb = new StringBuilder();

                        for (var row = 0; row < rows; row++)
                        {
                            for (var col = colsPos; col < cols; col++)
                            {
                                // Every cell is written with its original text, so leading zeros and
                                // separators are kept.
                                sb.Append($"{grid.Model[row, col].Text.ToString(CultureInfo.InvariantCulture)};");
                            }

                            sb.AppendLine();
                            // The text is rebuilt after each row and isDone is set inside the row
                            // loop, so a grid with zero rows keeps isDone false and leads to the
                            // NoDataFields dialog.
                            resultText = sb.ToString();
                            isDone = true;
                        }
                    }
                    else
                    {
                        await _dialogService.ShowInfoDialogAsync("OnlyRelationalCsv".GetLocalized(), "Accept".GetLocalized(), "CSVExport".GetLocalized(), 500, 300, false);
                    }
                }

                if (isDone)
                {
                    String lcPath = System.IO.Path.GetTempPath();
                    // The file goes to the user's temp folder and is named after DocumentName, or
                    // after the dataset title when the name is null. File.WriteAllText overwrites
                    // an existing file of that name.
                    String lcFile = lcPath + (DocumentName != null ? DocumentName : lcControl?.ActualAllPowerResult?.StarDataset.Title) + @".csv";
                    File.WriteAllText(lcFile, resultText);
                    // UseShellExecute true opens the file with whatever application the shell
                    // links to the .csv extension.
                    if (File.Exists(lcFile)) { Process.Start(new ProcessStartInfo(lcFile) { UseShellExecute = true }); }
                }
                else
                {
                    await _dialogService.ShowInfoDialogAsync("NoDataFields".GetLocalized());
                }
            }
            catch (Exception cre)
            {
                // Any failure while building, writing or opening the file ends up here as a
                // message dialog, so nothing is thrown to the caller.
                await _dialogService.ShowInfoDialogAsync(string.Format("CreateCsvInClipboard EXC: {0}", cre.Message));
            }
        }
    }

    /// <summary>
    /// Checks for an IViewControl before calling CallCSVExport, which makes the same check itself;
    /// pmCreateStaticIn and sender are passed through unchanged.
    /// </summary>
    public async Task CallCSVExportAsync(bool pmCreateStaticIn, object sender)
    {
        var contentControlContent = CtlContentControl.Content;
        var lcResultViewControl = contentControlContent as IViewControl;
        if (lcResultViewControl != null)
        {
            await CallCSVExport(pmCreateStaticIn, sender);
        }
    }

    /// <summary>
    /// Picks the element to capture by view type, hides slicer buttons and replaces transparent
    /// backgrounds, renders the element to a PNG and mails it to mailAdressIn. The success flag
    /// goes to completedAction. A table is mailed inside its own branch. When no branch assigns an
    /// element, completedAction is never invoked. The finally block shows the remembered slicer
    /// buttons again on every path.
    /// </summary>
    public async Task CopyDocumentToMailAttachment(Action<bool, String> completedAction, Boolean onlySelected, MailAddress mailAdressIn)
    {
        SlicerButtonsViewControl slicerButtons = null;
        try
        {
            var lcElementValue = GetElement();
            Boolean lcResetTachoBackGround = false;
            TachoViewControl? lcTachoViewControlResetTachoBackGround = null;
            Boolean lcResetGraphicBackGround = false;
            GraphicViewControl? lcGraphicViewControlResetGraphicBackGround = null;
            int lcResetResultViewBorderGridIndex = -1;
            var lcContentControl = CtlContentControl.Content;
            if (lcContentControl is GraphicViewControl lcGraphicContent)
            {
                // onlySelected picks the selected result view; otherwise the document's whole
                // result content is used, which may be a single ResultViewControl or a Grid of
                // them.
                var lcObjectToCheckGrid = onlySelected ? rtDocumentViewControl.GetSelectedResultViewControl() : rtDocumentViewControl.CtlResult.Content;
                var lcResultViewControl = lcObjectToCheckGrid as ResultViewControl;
                if (lcResultViewControl != null)
                {
                    lcElementValue = lcResultViewControl.CtlContentControl.Content;
                    if (lcResultViewControl.CtlContentControl.Content is GraphicViewControl)
                    {
                        lcGraphicViewControlResetGraphicBackGround = (GraphicViewControl?)lcResultViewControl.CtlContentControl.Content;
                        // A transparent graphic is given the colour ArgbColor(255, 255, 255, 255)
                        // and rebuilt, and a flag notes that it must be restored after capture. An
                        // opaque graphic is only rebuilt. Either way, the element is read from the
                        // graphic's Content only after a fixed pause of 5000 or 4000 ms.
                        if (StyleHelper.ColorIsTransparent(lcGraphicViewControlResetGraphicBackGround.ActualAllPowerResult.GraphDef.BackGroundColor))
                        {
                            lcGraphicViewControlResetGraphicBackGround.ActualAllPowerResult.GraphDef.BackGroundColor = new ArgbColor(255, 255, 255, 255);
                            await lcGraphicViewControlResetGraphicBackGround.CreateAsync(lcGraphicViewControlResetGraphicBackGround.ActualAllPowerResult, rtStarHelper, rtQueryHelper);
                            await Task.Delay(5000);
                            lcElementValue = lcGraphicViewControlResetGraphicBackGround.Content;
                            lcResetGraphicBackGround = true;
                        }
                        else
                        {
                            await lcGraphicViewControlResetGraphicBackGround.CreateAsync(lcGraphicViewControlResetGraphicBackGround.ActualAllPowerResult, rtStarHelper, rtQueryHelper);
                            await Task.Delay(4000);
                            lcElementValue = lcGraphicViewControlResetGraphicBackGround.Content;
                        }

                        slicerButtons = lcGraphicViewControlResetGraphicBackGround.ctlSlicerButtons;
                    }
                }
                else
                {
                    // In the grid layout every child must be a ResultViewControl that hosts a
                    // GraphicViewControl; any other child makes the casts yield null, and the
                    // outer catch then reports false. The index of the last child with a non-zero
                    // border is kept, so that only that child gets its border back later.
                    var lcGrid = lcObjectToCheckGrid as Grid;
                    if (lcGrid != null)
                    {
                        lcGrid.Background = new SolidColorBrush(Colors.White);
                        lcElementValue = lcObjectToCheckGrid;
                        var lcIndx = 0;
                        foreach (var add in lcGrid.Children)
                        {
                            var resultViewControlAdd = add as ResultViewControl;
                            if (resultViewControlAdd.ResultViewBorder.BorderThickness != new Thickness(0))
                            {
                                resultViewControlAdd.ResultViewBorder.BorderThickness = new Thickness(0.0);
                                lcResetResultViewBorderGridIndex = lcIndx;
                            }

                            var lcGraphicViewControl = resultViewControlAdd.ContentViewControl as GraphicViewControl;
                            lcGraphicViewControl.ctlSlicerButtons.Visibility = Visibility.Collapsed;
                            if (StyleHelper.ColorIsTransparent(lcGraphicViewControl.ActualAllPowerResult.GraphDef.BackGroundColor))
                            {
                                lcGraphicViewControl.gridMain.Background = new SolidColorBrush(Colors.White);
                            }
                            lcIndx++;
                        }
                        // A fixed 2000 ms pause comes between changing the children and capturing
                        // the grid.
                        await Task.Delay(2000);
                    }
                    else
                    {
                        slicerButtons = lcGraphicContent.ctlSlicerButtons;
                        lcElementValue = CtlContentControl.Content;
                        // The second assignment wins, so the capture target is the document's
                        // CtlResult content unless the first result view holds a graphic, in which
                        // case that graphic's rebuilt Content replaces it.
                        lcElementValue = rtDocumentViewControl.CtlResult.Content;
                        var firstRvc = rtDocumentViewControl.ResultView;
                        if (firstRvc != null && firstRvc.CtlContentControl.Content is GraphicViewControl)
                        {
                            lcGraphicViewControlResetGraphicBackGround = (GraphicViewControl?)firstRvc.CtlContentControl.Content;
                            if (StyleHelper.ColorIsTransparent(lcGraphicViewControlResetGraphicBackGround.ActualAllPowerResult.GraphDef.BackGroundColor))
                            {
                                lcGraphicViewControlResetGraphicBackGround.ActualAllPowerResult.GraphDef.BackGroundColor = new ArgbColor(255, 255, 255, 255);
                                await lcGraphicViewControlResetGraphicBackGround.CreateAsync(lcGraphicViewControlResetGraphicBackGround.ActualAllPowerResult, rtStarHelper, rtQueryHelper);
                                await Task.Delay(4000);
                                lcElementValue = lcGraphicViewControlResetGraphicBackGround.Content;
                                lcResetGraphicBackGround = true;
                            }
                            else
                            {
                                await lcGraphicViewControlResetGraphicBackGround.CreateAsync(lcGraphicViewControlResetGraphicBackGround.ActualAllPowerResult, rtStarHelper, rtQueryHelper);
                                await Task.Delay(4000);
                                lcElementValue = lcGraphicViewControlResetGraphicBackGround.Content;
                            }
                        }
                    }
                }
            }
            else
            {
                // The variable holds a TableViewControl despite its name. A table is mailed here
                // as a PNG of the whole table view; GetGrid only decides whether the mail is sent
                // at all. lcElementValue stays null, so the shared render step below is skipped
                // for tables.
                var lcTachoViewControl = lcContentControl as TableViewControl;
                if (lcTachoViewControl != null)
                {
                    slicerButtons = lcTachoViewControl.CtlSlicerButtons;
                    lcTachoViewControl.CtlSlicerButtons.Visibility = Visibility.Collapsed;
                    try
                    {
                        var lcDataGridToPrint = lcTachoViewControl.GetGrid() as GridControl;
                        if (lcDataGridToPrint != null)
                        {
                            var bodyText = string.Format("{0}{1}{2}", DocumentName, Environment.NewLine, string.Format("MailSentByUser".GetLocalized(), " ", mailAdressIn.Address));
                            var lcReceivers = new List<MailAddress>();
                            lcReceivers.Add(mailAdressIn);
                            var attachmentFileName = BitmapImageHelper.SaveFrameworkElementAsPng(lcTachoViewControl, "LANRAVAN.starlight+_Export_" + DocumentName + "_.png", true, true);
                            var lcErrMsg = String.Empty;
                            var lcSuccess = SmtpClass.SendMail(rtStarHelper.StarGenSettings, string.IsNullOrEmpty(DocumentName) ? "Export" : DocumentName, bodyText, attachmentFileName, lcReceivers, out lcErrMsg);
                            completedAction?.Invoke(lcSuccess, mailAdressIn.Address);
                        }
                        else
                        {
                            completedAction?.Invoke(false, mailAdressIn.Address);
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.Log(e);
                        completedAction?.Invoke(false, mailAdressIn.Address);
                    }
                }
                else
                {
                    var lcTachoContent = lcContentControl as TachoViewControl;
                    if (lcTachoContent != null)
                    {
                        // The tacho's own content is the default element; when the document's
                        // first ResultView hosts a tacho, that one is rebuilt and its Content
                        // after a 2500 ms pause is captured instead.
                        lcElementValue = CtlContentControl.Content;
                        var lcDocumentResultView = rtDocumentViewControl.ResultView;
                        if (lcDocumentResultView != null && lcDocumentResultView.CtlContentControl.Content is TachoViewControl)
                        {
                            lcTachoViewControlResetTachoBackGround = (TachoViewControl?)lcDocumentResultView.CtlContentControl.Content;
                            if (StyleHelper.ColorIsTransparent(lcTachoViewControlResetTachoBackGround.ActualAllPowerResult.TachoDef.BackGroundColor))
                            {
                                lcTachoViewControlResetTachoBackGround.ActualAllPowerResult.TachoDef.BackGroundColor = new ArgbColor(255, 255, 255, 255);
                                await lcTachoViewControlResetTachoBackGround.Create(lcTachoViewControlResetTachoBackGround.ActualAllPowerResult, rtStarHelper, rtQueryHelper);
                                await Task.Delay(2500);
                                lcElementValue = lcTachoViewControlResetTachoBackGround.Content;
                                lcResetTachoBackGround = true;
                            }
                            else
                            {
                                await lcTachoViewControlResetTachoBackGround.Create(lcTachoViewControlResetTachoBackGround.ActualAllPowerResult, rtStarHelper, rtQueryHelper);
                                await Task.Delay(2500);
                                lcElementValue = lcTachoViewControlResetTachoBackGround.Content;
                            }
                        }

                        slicerButtons = lcTachoContent.ctlSlicerButtons;
                    }
                    else
                    {
                        // A map is captured as it is, without any rebuild or background change.
                        var lcMapViewControl = lcContentControl as MapViewControl;
                        if (lcMapViewControl != null)
                        {
                            slicerButtons = lcMapViewControl.ctlSlicerButtons;
                            lcElementValue = CtlContentControl.Content;
                        }
                    }
                }
            }

            // Slicer buttons are collapsed right before capture so they do not appear in the
            // image; the finally block shows them again.
            if (slicerButtons != null)
            {
                slicerButtons.Visibility = Visibility.Collapsed;
            }

            if (lcElementValue != null)
            {
                var lcFrameworkElement = lcElementValue as FrameworkElement;
                if (lcFrameworkElement != null)
                {
                    try
                    {
                        var lcTitelbreite = lcFrameworkElement.DesiredSize.Width;
                        var lcTitelhöhe = lcFrameworkElement.DesiredSize.Height;
                        // The attachment name embeds DocumentName. The mail subject is
                        // DocumentName, or "Export" when the name is empty. The body is the
                        // document name, a newline and the localized sender line filled with the
                        // address.
                        var attachmentFileName = BitmapImageHelper.SaveFrameworkElementAsPng(lcFrameworkElement, "LANRAVAN.starlight+_Export_" + DocumentName + "_.png", true, true);
                        var lcReceivers = new List<MailAddress>();
                        lcReceivers.Add(mailAdressIn);
                        var bodyText = string.Format("{0}{1}{2}", DocumentName, Environment.NewLine, string.Format("MailSentByUser".GetLocalized(), " ", mailAdressIn.Address));
                        var lcErrMsg = String.Empty;
                        var lcSuccess = SmtpClass.SendMail(rtStarHelper.StarGenSettings, string.IsNullOrEmpty(DocumentName) ? "Export" : DocumentName, bodyText, attachmentFileName, lcReceivers, out lcErrMsg);
                        // Backgrounds changed earlier are set to the fixed value ArgbColor(255,
                        // 255, 255, 0) rather than to the exact value read before the change.
                        if (lcResetTachoBackGround)
                        {
                            lcTachoViewControlResetTachoBackGround.ActualAllPowerResult.TachoDef.BackGroundColor = new ArgbColor(255, 255, 255, 0);
                        }

                        if (lcResetGraphicBackGround)
                        {
                            lcGraphicViewControlResetGraphicBackGround.ActualAllPowerResult.GraphDef.BackGroundColor = new ArgbColor(255, 255, 255, 0);
                        }

                        // Every grid child gets its slicer buttons back, and only the child
                        // recorded earlier gets a border of thickness 3.
                        if (lcResetResultViewBorderGridIndex >= 0)
                        {
                            var lcGrid = lcElementValue as Grid;
                            if (lcGrid != null)
                            {
                                var lcIndx = 0;
                                foreach (var add in lcGrid.Children)
                                {
                                    var resultViewControlAdd = add as ResultViewControl;
                                    var lcGraphicViewControl = resultViewControlAdd.ContentViewControl as GraphicViewControl;
                                    lcGraphicViewControl.ctlSlicerButtons.Visibility = Visibility.Visible;
                                    if (lcIndx == lcResetResultViewBorderGridIndex)
                                    {
                                        resultViewControlAdd.ResultViewBorder.BorderThickness = new Thickness(3.0);
                                    }

                                    lcIndx++;
                                }
                            }
                        }
                        completedAction?.Invoke(lcSuccess, mailAdressIn.Address);
                    }
                    catch (Exception e)
                    {
                        Logger.Log(e);
                        completedAction?.Invoke(false, mailAdressIn.Address);
                    }
                }
            }
        }
        catch (Exception e)
        {
            Logger.Log(e);
            completedAction?.Invoke(false, mailAdressIn.Address);
        }
        finally
        {
            // Runs on success, on failure and on an early exit, so the buttons hidden for the
            // capture are always shown again.
            if (slicerButtons != null)
            {
                slicerButtons.Visibility = Visibility.Visible;
            }
        }
    }

    /// <summary>
    /// Follows the same selection, preparation and restore steps as the mail export, but copies the
    /// captured element to the clipboard. A table's grid is instead passed, together with the
    /// dispatcher helper and the callback, to ImageHelper.CopyToClipboard, and that helper then
    /// reports completion. The render path reports true after the restore steps.
    /// </summary>
    public async Task CopyDocumentToClipboard(Action<bool> completedAction, Boolean onlySelected)
    {
        SlicerButtonsViewControl slicerButtons = null;
        try
        {
            var lcElementValue = GetElement();
            Boolean lcResetTachoBackGround = false;
            TachoViewControl? lcTachoViewControlResetTachoBackGround = null;
            Boolean lcResetGraphicBackGround = false;
            GraphicViewControl? lcGraphicViewControlResetGraphicBackGround = null;
            int lcResetResultViewBorderGridIndex = -1;
            var lcContentControl = CtlContentControl.Content;
            if (lcContentControl is GraphicViewControl lcGraphicContent)
            {
                var lcObjectToCheckGrid = onlySelected ? rtDocumentViewControl.GetSelectedResultViewControl() : rtDocumentViewControl.CtlResult.Content;
                var lcResultViewControl = lcObjectToCheckGrid as ResultViewControl;
                if (lcResultViewControl != null)
                {
                    lcElementValue = lcResultViewControl.CtlContentControl.Content;
                    if (lcResultViewControl.CtlContentControl.Content is GraphicViewControl)
                    {
                        lcGraphicViewControlResetGraphicBackGround = (GraphicViewControl?)lcResultViewControl.CtlContentControl.Content;
                        if (StyleHelper.ColorIsTransparent(lcGraphicViewControlResetGraphicBackGround.ActualAllPowerResult.GraphDef.BackGroundColor))
                        {
                            lcGraphicViewControlResetGraphicBackGround.ActualAllPowerResult.GraphDef.BackGroundColor = new ArgbColor(255, 255, 255, 255);
                            await lcGraphicViewControlResetGraphicBackGround.CreateAsync(lcGraphicViewControlResetGraphicBackGround.ActualAllPowerResult, rtStarHelper, rtQueryHelper);
                            await Task.Delay(5000);
                            lcElementValue = lcGraphicViewControlResetGraphicBackGround.Content;
                            lcResetGraphicBackGround = true;
                        }
                        else
                        {
                            await lcGraphicViewControlResetGraphicBackGround.CreateAsync(lcGraphicViewControlResetGraphicBackGround.ActualAllPowerResult, rtStarHelper, rtQueryHelper);
                            await Task.Delay(4000);
                            lcElementValue = lcGraphicViewControlResetGraphicBackGround.Content;
                        }

                        slicerButtons = lcGraphicViewControlResetGraphicBackGround.ctlSlicerButtons;
                    }
                }
                else
                {
                    var lcGrid = lcObjectToCheckGrid as Grid;
                    if (lcGrid != null)
                    {
                        lcGrid.Background = new SolidColorBrush(Colors.White);
                        lcElementValue = lcObjectToCheckGrid;
                        var lcIndx = 0;
                        foreach (var add in lcGrid.Children)
                        {
                            var resultViewControlAdd = add as ResultViewControl;
                            if (resultViewControlAdd.ResultViewBorder.BorderThickness != new Thickness(0))
                            {
                                resultViewControlAdd.ResultViewBorder.BorderThickness = new Thickness(0.0);
                                lcResetResultViewBorderGridIndex = lcIndx;
                            }

                            var lcGraphicViewControl = resultViewControlAdd.ContentViewControl as GraphicViewControl;
                            lcGraphicViewControl.ctlSlicerButtons.Visibility = Visibility.Collapsed;
                            if (StyleHelper.ColorIsTransparent(lcGraphicViewControl.ActualAllPowerResult.GraphDef.BackGroundColor))
                            {
                                lcGraphicViewControl.gridMain.Background = new SolidColorBrush(Colors.White);
                            }
                            lcIndx++;
                        }
                        await Task.Delay(2000);
                    }
                    else
                    {
                        slicerButtons = lcGraphicContent.ctlSlicerButtons;
                        lcElementValue = CtlContentControl.Content;
                        lcElementValue = rtDocumentViewControl.CtlResult.Content;
                        var firstRvc = rtDocumentViewControl.ResultView;
                        if (firstRvc != null && firstRvc.CtlContentControl.Content is GraphicViewControl)
                        {
                            lcGraphicViewControlResetGraphicBackGround = (GraphicViewControl?)firstRvc.CtlContentControl.Content;
                            if (StyleHelper.ColorIsTransparent(lcGraphicViewControlResetGraphicBackGround.ActualAllPowerResult.GraphDef.BackGroundColor))
                            {
                                lcGraphicViewControlResetGraphicBackGround.ActualAllPowerResult.GraphDef.BackGroundColor = new ArgbColor(255, 255, 255, 255);
                                await lcGraphicViewControlResetGraphicBackGround.CreateAsync(lcGraphicViewControlResetGraphicBackGround.ActualAllPowerResult, rtStarHelper, rtQueryHelper);
                                await Task.Delay(4000);
                                lcElementValue = lcGraphicViewControlResetGraphicBackGround.Content;
                                lcResetGraphicBackGround = true;
                            }
                            else
                            {
                                await lcGraphicViewControlResetGraphicBackGround.CreateAsync(lcGraphicViewControlResetGraphicBackGround.ActualAllPowerResult, rtStarHelper, rtQueryHelper);
                                await Task.Delay(4000);
                                lcElementValue = lcGraphicViewControlResetGraphicBackGround.Content;
                            }
                        }
                    }
                }
            }
            else
            {
                var lcTableViewControl = lcContentControl as TableViewControl;
                if (lcTableViewControl != null)
                {
                    slicerButtons = lcTableViewControl.CtlSlicerButtons;
                    lcTableViewControl.CtlSlicerButtons.Visibility = Visibility.Collapsed;
                    // The table copy runs inside Task.Run and is awaited; its own try block logs
                    // errors and reports false to the callback.
                    await Task.Run(() =>
                    {
                        try
                        {
                            var lcDataGridToPrint = lcTableViewControl.GetGrid() as GridControl;
                            if (lcDataGridToPrint != null)
                            {
                                ImageHelper.CopyToClipboard(lcDataGridToPrint, _dispatcherHelper, completedAction);
                            }
                            else
                            {
                                completedAction?.Invoke(false);
                            }
                        }
                        catch (Exception e)
                        {
                            Logger.Log(e);
                            completedAction?.Invoke(false);
                        }
                    });
                }
                else
                {
                    var lcTachoContent = lcContentControl as TachoViewControl;
                    if (lcTachoContent != null)
                    {
                        lcElementValue = CtlContentControl.Content;
                        var lcTachoViewControl = rtDocumentViewControl.ResultView;
                        if (lcTachoViewControl != null && lcTachoViewControl.CtlContentControl.Content is TachoViewControl)
                        {
                            lcTachoViewControlResetTachoBackGround = (TachoViewControl?)lcTachoViewControl.CtlContentControl.Content;
                            if (StyleHelper.ColorIsTransparent(lcTachoViewControlResetTachoBackGround.ActualAllPowerResult.TachoDef.BackGroundColor))
                            {
                                lcTachoViewControlResetTachoBackGround.ActualAllPowerResult.TachoDef.BackGroundColor = new ArgbColor(255, 255, 255, 255);
                                await lcTachoViewControlResetTachoBackGround.Create(lcTachoViewControlResetTachoBackGround.ActualAllPowerResult, rtStarHelper, rtQueryHelper);
                                await Task.Delay(2500);
                                lcElementValue = lcTachoViewControlResetTachoBackGround.Content;
                                lcResetTachoBackGround = true;
                            }
                            else
                            {
                                await lcTachoViewControlResetTachoBackGround.Create(lcTachoViewControlResetTachoBackGround.ActualAllPowerResult, rtStarHelper, rtQueryHelper);
                                await Task.Delay(2500);
                                lcElementValue = lcTachoViewControlResetTachoBackGround.Content;
                            }
                        }

                        slicerButtons = lcTachoContent.ctlSlicerButtons;
                    }
                    else
                    {
                        var lcMapViewControl = lcContentControl as MapViewControl;
                        if (lcMapViewControl != null)
                        {
                            slicerButtons = lcMapViewControl.ctlSlicerButtons;
                            lcElementValue = CtlContentControl.Content;
                        }
                    }
                }
            }

            if (slicerButtons != null)
            {
                slicerButtons.Visibility = Visibility.Collapsed;
            }

            if (lcElementValue != null)
            {
                var lcFrameworkElement = lcElementValue as FrameworkElement;
                if (lcFrameworkElement != null)
                {
                    try
                    {
                        var lcTitelbreite = lcFrameworkElement.DesiredSize.Width;
                        var lcTitelhöhe = lcFrameworkElement.DesiredSize.Height;
                        // The element's DesiredSize gives the width and height of the copied
                        // image, so it must have been measured before this call.
                        BitmapImageHelper.CopyUIElementToClipboard(lcFrameworkElement, lcTitelbreite, lcTitelhöhe);
                        if (lcResetTachoBackGround)
                        {
                            lcTachoViewControlResetTachoBackGround.ActualAllPowerResult.TachoDef.BackGroundColor = new ArgbColor(255, 255, 255, 0);
                        }

                        if (lcResetGraphicBackGround)
                        {
                            lcGraphicViewControlResetGraphicBackGround.ActualAllPowerResult.GraphDef.BackGroundColor = new ArgbColor(255, 255, 255, 0);
                        }

                        if (lcResetResultViewBorderGridIndex >= 0)
                        {
                            var lcGrid = lcElementValue as Grid;
                            if (lcGrid != null)
                            {
                                var lcIndx = 0;
                                foreach (var add in lcGrid.Children)
                                {
                                    var resultViewControlAdd = add as ResultViewControl;
                                    var lcGraphicViewControl = resultViewControlAdd.ContentViewControl as GraphicViewControl;
                                    lcGraphicViewControl.ctlSlicerButtons.Visibility = Visibility.Visible;
                                    if (lcIndx == lcResetResultViewBorderGridIndex)
                                    {
                                        resultViewControlAdd.ResultViewBorder.BorderThickness = new Thickness(3.0);
                                    }

                                    lcIndx++;
                                }
                            }
                        }
                        completedAction?.Invoke(true);
                    }
                    catch (Exception e)
                    {
                        Logger.Log(e);
                        completedAction?.Invoke(false);
                    }
                }
            }
        }
        catch (Exception e)
        {
            Logger.Log(e);
            completedAction?.Invoke(false);
        }
        finally
        {
            if (slicerButtons != null)
            {
                slicerButtons.Visibility = Visibility.Visible;
            }
        }
    }

    /// <summary>
    /// Always returns null, so each export starts without an element and only one of its type
    /// branches sets one.
    /// </summary>
    private object GetElement()
    {
        return null;
    }

    /// <summary>
    /// Follows the same selection, preparation and restore steps as the clipboard export, but
    /// writes a PNG to fileNameIn. A table saves only its grid control, not the whole table view,
    /// and then reports at once; the other views go through the shared render step.
    /// </summary>
    public async Task CopyDocumentToPngFileAsync(Action<bool> completedAction, Boolean onlySelected, String fileNameIn)
    {
        SlicerButtonsViewControl slicerButtons = null;
        try
        {
            var lcElementValue = GetElement();
            Boolean lcResetTachoBackGround = false;
            TachoViewControl? lcTachoViewControlResetTachoBackGround = null;
            Boolean lcResetGraphicBackGround = false;
            GraphicViewControl? lcGraphicViewControlResetGraphicBackGround = null;
            int lcResetResultViewBorderGridIndex = -1;
            var lcContentControl = CtlContentControl.Content;
            if (lcContentControl is GraphicViewControl lcGraphicContent)
            {
                var lcObjectToCheckGrid = onlySelected ? rtDocumentViewControl.GetSelectedResultViewControl() : rtDocumentViewControl.CtlResult.Content;
                var lcResultViewControl = lcObjectToCheckGrid as ResultViewControl;
                if (lcResultViewControl != null)
                {
                    lcElementValue = lcResultViewControl.CtlContentControl.Content;
                    if (lcResultViewControl.CtlContentControl.Content is GraphicViewControl)
                    {
                        lcGraphicViewControlResetGraphicBackGround = (GraphicViewControl?)lcResultViewControl.CtlContentControl.Content;
                        if (StyleHelper.ColorIsTransparent(lcGraphicViewControlResetGraphicBackGround.ActualAllPowerResult.GraphDef.BackGroundColor))
                        {
                            lcGraphicViewControlResetGraphicBackGround.ActualAllPowerResult.GraphDef.BackGroundColor = new ArgbColor(255, 255, 255, 255);
                            await lcGraphicViewControlResetGraphicBackGround.CreateAsync(lcGraphicViewControlResetGraphicBackGround.ActualAllPowerResult, rtStarHelper, rtQueryHelper);
                            await Task.Delay(5000);
                            lcElementValue = lcGraphicViewControlResetGraphicBackGround.Content;
                            lcResetGraphicBackGround = true;
                        }
                        else
                        {
                            await lcGraphicViewControlResetGraphicBackGround.CreateAsync(lcGraphicViewControlResetGraphicBackGround.ActualAllPowerResult, rtStarHelper, rtQueryHelper);
                            await Task.Delay(4000);
                            lcElementValue = lcGraphicViewControlResetGraphicBackGround.Content;
                        }

                        slicerButtons = lcGraphicViewControlResetGraphicBackGround.ctlSlicerButtons;
                    }
                }
                else
                {
                    var lcGrid = lcObjectToCheckGrid as Grid;
                    if (lcGrid != null)
                    {
                        lcGrid.Background = new SolidColorBrush(Colors.White);
                        lcElementValue = lcObjectToCheckGrid;
                        var lcIndx = 0;
                        foreach (var add in lcGrid.Children)
                        {
                            var resultViewControlAdd = add as ResultViewControl;
                            if (resultViewControlAdd.ResultViewBorder.BorderThickness != new Thickness(0))
                            {
                                resultViewControlAdd.ResultViewBorder.BorderThickness = new Thickness(0.0);
                                lcResetResultViewBorderGridIndex = lcIndx;
                            }

                            var lcGraphicViewControl = resultViewControlAdd.ContentViewControl as GraphicViewControl;
                            lcGraphicViewControl.ctlSlicerButtons.Visibility = Visibility.Collapsed;
                            if (StyleHelper.ColorIsTransparent(lcGraphicViewControl.ActualAllPowerResult.GraphDef.BackGroundColor))
                            {
                                lcGraphicViewControl.gridMain.Background = new SolidColorBrush(Colors.White);
                            }
                            lcIndx++;
                        }
                        await Task.Delay(2000);
                    }
                    else
                    {
                        slicerButtons = lcGraphicContent.ctlSlicerButtons;
                        lcElementValue = CtlContentControl.Content;
                        lcElementValue = rtDocumentViewControl.CtlResult.Content;
                        var firstRvc = rtDocumentViewControl.ResultView;
                        if (firstRvc != null && firstRvc.CtlContentControl.Content is GraphicViewControl)
                        {
                            lcGraphicViewControlResetGraphicBackGround = (GraphicViewControl?)firstRvc.CtlContentControl.Content;
                            if (StyleHelper.ColorIsTransparent(lcGraphicViewControlResetGraphicBackGround.ActualAllPowerResult.GraphDef.BackGroundColor))
                            {
                                lcGraphicViewControlResetGraphicBackGround.ActualAllPowerResult.GraphDef.BackGroundColor = new ArgbColor(255, 255, 255, 255);
                                await lcGraphicViewControlResetGraphicBackGround.CreateAsync(lcGraphicViewControlResetGraphicBackGround.ActualAllPowerResult, rtStarHelper, rtQueryHelper);
                                await Task.Delay(4000);
                                lcElementValue = lcGraphicViewControlResetGraphicBackGround.Content;
                                lcResetGraphicBackGround = true;
                            }
                            else
                            {
                                await lcGraphicViewControlResetGraphicBackGround.CreateAsync(lcGraphicViewControlResetGraphicBackGround.ActualAllPowerResult, rtStarHelper, rtQueryHelper);
                                await Task.Delay(4000);
                                lcElementValue = lcGraphicViewControlResetGraphicBackGround.Content;
                            }
                        }
                    }
                }
            }
            else
            {
                var lcTableViewControl = lcContentControl as TableViewControl;
                if (lcTableViewControl != null)
                {
                    slicerButtons = lcTableViewControl.CtlSlicerButtons;
                    lcTableViewControl.CtlSlicerButtons.Visibility = Visibility.Collapsed;
                    try
                    {
                        var lcDataGridToPrint = lcTableViewControl.GetGrid() as GridControl;
                        if (lcDataGridToPrint != null)
                        {
                            // Both flags are false here, whereas the mail export passes true for
                            // both when it saves its attachment.
                            BitmapImageHelper.SaveFrameworkElementAsPng(lcDataGridToPrint, fileNameIn, false, false);
                            completedAction?.Invoke(true);
                        }
                        else
                        {
                            completedAction?.Invoke(false);
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.Log(e);
                        completedAction?.Invoke(false);
                    }
                }
                else
                {
                    var lcTachoContent = lcContentControl as TachoViewControl;
                    if (lcTachoContent != null)
                    {
                        lcElementValue = CtlContentControl.Content;
                        var lcTachoViewControl = rtDocumentViewControl.ResultView;
                        if (lcTachoViewControl != null && lcTachoViewControl.CtlContentControl.Content is TachoViewControl)
                        {
                            lcTachoViewControlResetTachoBackGround = (TachoViewControl?)lcTachoViewControl.CtlContentControl.Content;
                            if (StyleHelper.ColorIsTransparent(lcTachoViewControlResetTachoBackGround.ActualAllPowerResult.TachoDef.BackGroundColor))
                            {
                                lcTachoViewControlResetTachoBackGround.ActualAllPowerResult.TachoDef.BackGroundColor = new ArgbColor(255, 255, 255, 255);
                                await lcTachoViewControlResetTachoBackGround.Create(lcTachoViewControlResetTachoBackGround.ActualAllPowerResult, rtStarHelper, rtQueryHelper);
                                await Task.Delay(2500);
                                lcElementValue = lcTachoViewControlResetTachoBackGround.Content;
                                lcResetTachoBackGround = true;
                            }
                            else
                            {
                                await lcTachoViewControlResetTachoBackGround.Create(lcTachoViewControlResetTachoBackGround.ActualAllPowerResult, rtStarHelper, rtQueryHelper);
                                await Task.Delay(2500);
                                lcElementValue = lcTachoViewControlResetTachoBackGround.Content;
                            }
                        }

                        slicerButtons = lcTachoContent.ctlSlicerButtons;
                    }
                    else
                    {
                        var lcMapViewControl = lcContentControl as MapViewControl;
                        if (lcMapViewControl != null)
                        {
                            slicerButtons = lcMapViewControl.ctlSlicerButtons;
                            lcElementValue = CtlContentControl.Content;
                        }
                    }
                }
            }

            if (slicerButtons != null)
            {
                slicerButtons.Visibility = Visibility.Collapsed;
            }

            if (lcElementValue != null)
            {
                var lcFrameworkElement = lcElementValue as FrameworkElement;
                if (lcFrameworkElement != null)
                {
                    try
                    {
                        var lcTitelbreite = lcFrameworkElement.DesiredSize.Width;
                        var lcTitelhöhe = lcFrameworkElement.DesiredSize.Height;
                        BitmapImageHelper.SaveFrameworkElementAsPng(lcFrameworkElement, fileNameIn, false, false);
                        if (lcResetTachoBackGround)
                        {
                            lcTachoViewControlResetTachoBackGround.ActualAllPowerResult.TachoDef.BackGroundColor = new ArgbColor(255, 255, 255, 0);
                        }

                        if (lcResetGraphicBackGround)
                        {
                            lcGraphicViewControlResetGraphicBackGround.ActualAllPowerResult.GraphDef.BackGroundColor = new ArgbColor(255, 255, 255, 0);
                        }

                        if (lcResetResultViewBorderGridIndex >= 0)
                        {
                            var lcGrid = lcElementValue as Grid;
                            if (lcGrid != null)
                            {
                                var lcIndx = 0;
                                foreach (var add in lcGrid.Children)
                                {
                                    var resultViewControlAdd = add as ResultViewControl;
                                    var lcGraphicViewControl = resultViewControlAdd.ContentViewControl as GraphicViewControl;
                                    lcGraphicViewControl.ctlSlicerButtons.Visibility = Visibility.Visible;
                                    if (lcIndx == lcResetResultViewBorderGridIndex)
                                    {
                                        resultViewControlAdd.ResultViewBorder.BorderThickness = new Thickness(3.0);
                                    }

                                    lcIndx++;
                                }
                            }
                        }
                        completedAction?.Invoke(true);
                    }
                    catch (Exception e)
                    {
                        Logger.Log(e);
                        completedAction?.Invoke(false);
                    }
                }
            }
        }
        catch (Exception e)
        {
            Logger.Log(e);
            completedAction?.Invoke(false);
        }
        finally
        {
            if (slicerButtons != null)
            {
                slicerButtons.Visibility = Visibility.Visible;
            }
        }
    }

    /// <summary>
    /// Looks only at the direct children of a Grid; any other content leaves all three outputs
    /// null. Text blocks whose Name contains tbPdfTitle or tbPdfFooter are made visible and
    /// returned, and a Viewbox is made visible along with a Border child. When several children
    /// match, the last one wins. Callers collapse the returned elements again after printing.
    /// </summary>
    private void SetPdfStuff(object rvcContent, out TextBlock? pdfTitle, out TextBlock? pdfFooter, out Viewbox? pdfViewbox)
    {
        pdfTitle = null;
        pdfFooter = null;
        pdfViewbox = null;
        var grid = rvcContent as Grid;
        if (grid != null)
        {
            foreach (var cont in grid.Children)
            {
                var tb = cont as TextBlock;
                if (tb != null)
                {
                    if (tb.Name.Contains("tbPdfTitle"))
                    {
                        tb.Visibility = Visibility.Visible;
                        pdfTitle = tb;
                    }
                    else if (tb.Name.Contains("tbPdfFooter"))
                    {
                        tb.Visibility = Visibility.Visible;
                        pdfFooter = tb;
                    }
                }
                else
                {
                    var viewbox = cont as Viewbox;
                    if (viewbox != null)
                    {
                        viewbox.Visibility = Visibility.Visible;
                        var border = viewbox.Child as Border;
                        if (border != null)
                        {
                            border.Visibility = Visibility.Visible;
                        }

                        pdfViewbox = viewbox;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Resolves the printer service and decides by view type what to print. A table is printed
    /// through PrintLanravanTable and the method returns within its branch. A graphic, tacho or map
    /// goes through PrintPageVisual after SetPdfStuff has shown its title, footer and Viewbox. The
    /// finally block restores the slicer buttons and the grid children's borders even after a
    /// failure.
    /// </summary>
    public async Task CallCreatePdf(object sender, Boolean printAll = false)
    {
        var pdfExport = StaticInstances.Container.Resolve<IControlsVisualPrinter>();
        SlicerButtonsViewControl slicerButtons = null;
        TextBlock? pdfTitle = null;
        TextBlock? pdfFooter = null;
        Viewbox? pdfViewbox = null;
        object elementToRender = null;
        int resetResultViewBorderGridIndex = -1;
        try
        {
            var doPdf = false;
            var resultViewControl = CtlContentControl.Content;
            var graphicControl = resultViewControl as GraphicViewControl;
            if (graphicControl != null)
            {
                // The flag works the other way round from onlySelected in the copy methods:
                // printAll picks the document's whole result content, and false picks only the
                // selected result view.
                var lcObjectToCheckGrid = printAll ? rtDocumentViewControl.CtlResult.Content : rtDocumentViewControl.GetSelectedResultViewControl();
                var lcResultViewControl = lcObjectToCheckGrid as ResultViewControl;
                if (lcResultViewControl != null)
                {
                    elementToRender = lcResultViewControl.CtlContentControl.Content;
                    slicerButtons = graphicControl.ctlSlicerButtons;
                }
                else
                {
                    var lcGrid = lcObjectToCheckGrid as System.Windows.Controls.Grid;
                    if (lcGrid != null)
                    {
                        lcGrid.Background = new SolidColorBrush(Colors.White);
                        elementToRender = lcObjectToCheckGrid;
                        var lcIndx = 0;
                        // The grid preparation matches the copy exports but has no pause, and the
                        // chosen border index is restored in the finally block.
                        var lcThick0 = new Thickness(0);
                        foreach (var add in lcGrid.Children)
                        {
                            var resultViewControlAdd = add as ResultViewControl;
                            if (resultViewControlAdd.ResultViewBorder.BorderThickness != lcThick0)
                            {
                                resultViewControlAdd.ResultViewBorder.BorderThickness = lcThick0;
                                resetResultViewBorderGridIndex = lcIndx;
                            }

                            var lcGraphicViewControl = resultViewControlAdd.ContentViewControl as GraphicViewControl;
                            lcGraphicViewControl.ctlSlicerButtons.Visibility = Visibility.Collapsed;
                            if (StyleHelper.ColorIsTransparent(lcGraphicViewControl.ActualAllPowerResult.GraphDef.BackGroundColor))
                            {
                                lcGraphicViewControl.gridMain.Background = new SolidColorBrush(Colors.White);
                            }
                            lcIndx++;
                        }
                        slicerButtons = graphicControl.ctlSlicerButtons;
                    }
                    else
                    {
                        slicerButtons = graphicControl.ctlSlicerButtons;
                        elementToRender = CtlContentControl.Content;
                    }
                }

                // PDF title, footer and Viewbox are switched on only when the render target is a
                // GraphicViewControl; a grid of several views is printed without them.
                var grViewWelche = elementToRender as GraphicViewControl;
                if (grViewWelche != null)
                {
                    SetPdfStuff(grViewWelche.Content, out pdfTitle, out pdfFooter, out pdfViewbox);
                }

                doPdf = true;
            }
            else
            {
                var tableControl = resultViewControl as TableViewControl;
                if (tableControl != null)
                {
                    slicerButtons = tableControl.CtlSlicerButtons;
                    tableControl.CtlSlicerButtons.Visibility = Visibility.Collapsed;
                    SetPdfStuff(tableControl.Content, out pdfTitle, out pdfFooter, out pdfViewbox);
                    // The table is printed and its buttons and PDF parts restored before the
                    // return; the finally block still runs afterwards but finds no grid to
                    // restore.
                    pdfExport.PrintLanravanTable(tableControl);
                    tableControl.CtlSlicerButtons.Visibility = Visibility.Visible;
                    slicerButtons.Visibility = Visibility.Visible;
                    if (pdfTitle != null)
                    {
                        pdfTitle.Visibility = Visibility.Collapsed;
                    }

                    if (pdfFooter != null)
                    {
                        pdfFooter.Visibility = Visibility.Collapsed;
                    }

                    if (pdfViewbox != null)
                    {
                        pdfViewbox.Visibility = Visibility.Collapsed;
                    }

                    return;
                }
                var tachoControl = resultViewControl as TachoViewControl;
                if (tachoControl != null)
                {
                    slicerButtons = tachoControl.ctlSlicerButtons;
                    elementToRender = CtlContentControl.Content;
                    var tachoViewControl = elementToRender as TachoViewControl;
                    if (tachoViewControl != null)
                    {
                        SetPdfStuff(tachoViewControl.Content, out pdfTitle, out pdfFooter, out pdfViewbox);
                    }
                    doPdf = true;
                }
                else
                {
                    var mapControl = resultViewControl as MapViewControl;
                    if (mapControl != null)
                    {
                        slicerButtons = mapControl.ctlSlicerButtons;
                        elementToRender = CtlContentControl.Content;
                        var mapViewControl = elementToRender as MapViewControl;
                        if (mapViewControl != null)
                        {
                            SetPdfStuff(mapViewControl.Content, out pdfTitle, out pdfFooter, out pdfViewbox);
                        }
                        doPdf = true;
                    }
                }
            }
            // Every branch that sets doPdf also sets slicerButtons, so the buttons can be
            // collapsed here without a null check.
            if (doPdf)
            {
                slicerButtons.Visibility = Visibility.Collapsed;
                await pdfExport.PrintPageVisual(elementToRender, doPdf);
                slicerButtons.Visibility = Visibility.Visible;
                if (pdfTitle != null)
                {
                    pdfTitle.Visibility = Visibility.Collapsed;
                }

                if (pdfFooter != null)
                {
                    pdfFooter.Visibility = Visibility.Collapsed;
                }

                if (pdfViewbox != null)
                {
                    pdfViewbox.Visibility = Visibility.Collapsed;
                }
            }
        }
        catch (Exception e)
        {
            // Print failures are only written to debug output, so the caller's task completes
            // normally.
            GeneralControlsHelper.WriteToDebug(e, 1932, "CallCreatePdf");
        }
        finally
        {
            var lcGrid = elementToRender as Grid;
            if (lcGrid != null)
            {
                var lcIndx = 0;
                foreach (var add in lcGrid.Children)
                {
                    var resultViewControlAdd = add as ResultViewControl;
                    var lcGraphicViewControl = resultViewControlAdd.ContentViewControl as GraphicViewControl;
                    lcGraphicViewControl.ctlSlicerButtons.Visibility = Visibility.Visible;
                    if (lcIndx == resetResultViewBorderGridIndex)
                    {
                        resultViewControlAdd.ResultViewBorder.BorderThickness = new Thickness(3.0);
                    }

                    lcIndx++;
                }
            }

            if (slicerButtons != null)
            {
                slicerButtons.Visibility = Visibility.Visible;
            }
        }
    }

    #endregion

    #endregion

    #region "Localisation"

    /// <summary>
    /// A graphic view localizes itself. A table refreshes first, but only when its dataset is not
    /// relational, and then localizes. Map and tacho views are left unchanged.
    /// </summary>
    public void Localize()
    {
        var lcGraphicViewControl = CtlContentControl.Content as GraphicViewControl;
        if (lcGraphicViewControl is GraphicViewControl)
        {
            lcGraphicViewControl.Localize();
        }
        else
        {
            var lcTableViewControl = CtlContentControl.Content as TableViewControl;
            if (lcTableViewControl is TableViewControl)
            {
                if (!ActualAllPowerResult.StarDataset.IsRelational)
                {
                    lcTableViewControl.Refresh(true);
                }
                lcTableViewControl.Localize();
            }
        }
    }
    #endregion

    #region " Resource Handling "  

    // Sample From :https://msdn.microsoft.com/en-us/library/b1yfkh5e(v=vs.110).aspx  
    /// Dispose(bool disposing) executes in two distinct scenarios.  
    /// If disposing equals true, the method has been called directly  
    /// or indirectly by a user's code. Managed and unmanaged resources  
    /// can be disposed.  
    /// If disposing equals false, the method has been called by the  
    /// runtime from inside the finalizer and you should not reference  
    /// other objects. Only unmanaged resources can be disposed. 
    private bool rtDisposed = false;
    /// <summary>
    /// Resolved in the constructor and used for every dialog opened by this control.
    /// </summary>
    private IDialogService _dialogService;
    private IDispatcherHelper _dispatcherHelper;

    /// <summary>
    /// Public disposal always passes true, so the managed branch releases the handle and the hosted
    /// view.
    /// </summary>
    public void Dispose()
    {
        Dispose(true);
    }

    /// <summary>
    /// The first call disposes rtHandle, disposes the hosted view when it implements IDisposable,
    /// and empties the content. Emptying it makes ActualAllPowerResult null, so later commands find
    /// no view to act on. rtDisposed is set after the branch, so any further call does nothing.
    /// </summary>
    private void Dispose(Boolean pmDisposing)
    {
        //If you need thread safety, use a lock around these  
        //operations, as well as in your methods that use the resource. 
        if (!this.rtDisposed)
        {
            if (pmDisposing)
            {
                // Manage managed resources  
                rtHandle.Dispose();
                var lcDisposeObj = CtlContentControl.Content as IDisposable;
                if (lcDisposeObj != null)
                {
                    lcDisposeObj.Dispose();
                    lcDisposeObj = null;
                }
                CtlContentControl.Content = null;
            }
        }
        rtDisposed = true;
    }

    #endregion
}
