/*
 * Implements the graph control's side of IGraphicViewControl: runtime setup, chart-type
 * predicates, switching between multi-document layouts, the OLAP subset and tree-navigator options
 * dialogs, and refreshes of chart and slicer panel. InitForRuntime builds the chart through
 * CreateAsync, and Update rebuilds it through InitAsync. Update and the dialog and layout methods
 * work on the stored rtAllPowerResult, rtStarHelper, rtQueryHelper and rtDocumentViewControl
 * fields, so these must hold values before those methods run. The Is...Type predicates only
 * compare the passed EChartType against fixed sets. Most public members catch exceptions, log them
 * and return a neutral value (false, an empty string or null) instead of rethrowing. Dialog-driven
 * methods do their UI work through _dispatcher and push accepted changes back through the query
 * helper and the document view.
 */
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Presentation;
using GalmeVo.WPF.StaticHelpers;
using SolriNia.WPF.Helpers;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using VelnoNia;
using VelnoNia.CtrlInterfaces;
using VelnoNia.DIalogsInterfaces;
using VelnoNia.PresInterfaces;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Controls.Graph;
using CalvoVia.Controls.MultiDoc;
using CalvoVia.MetaInfos;
using CalvoVia.Themes;
using Syncfusion.UI.Xaml.Charts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Unity;
using static CalvoVia.Controls.Graph.PresGraphDef;

namespace SolriNia.WPF.Graphic
{
    /// <summary>
    /// Interaktionslogik für GraphicViewControl.xaml
    /// </summary>
    public partial class GraphicViewControl : UserControl, IGraphicViewControl
    {
        #region " IGraphViewControl "

        #region " InitForRuntime (IGraphViewControl) "

        /// <summary>
        /// Prepares the control for runtime display. It guarantees a GraphDef, switches to runtime
        /// mode, builds the chart via CreateAsync and then wires a container-resolved result view
        /// into the document view. The instance id from CreateAsync is returned unchanged. A
        /// failure while setting up the result view is only logged, so the chart is still returned
        /// when no result view gets attached.
        /// </summary>
        public async Task<String> InitForRuntime(AllPowerResult pmAllPowerResult, IStarHelper pmStarHelper,
            IQueryHelper queryHelper, string tobjResourceID)
        {
            Logger.LogDebug("START GraphicViewControl InitForRuntime");
            // CreateAsync and later graph-definition reads expect a non-null GraphDef, so an empty
            // definition is placed on the caller's own object.
            if (pmAllPowerResult.GraphDef == null)
            {
                pmAllPowerResult.GraphDef = new PresGraphDef();
            }


            // A null, empty or whitespace id keeps the current ResourceId instead of overwriting
            // it.
            if (!string.IsNullOrWhiteSpace(tobjResourceID)) ResourceId = tobjResourceID;

            // The runtime flag is set before CreateAsync runs, so anything consulted during
            // creation already reads runtime mode. The slicer buttons are Hidden rather than
            // Collapsed, so they keep their layout space.
            _isRuntimeModeOn = true;
            if (ctlSlicerButtons != null) ctlSlicerButtons.Visibility = Visibility.Hidden;

            // The document view from queryHelper is cast to the concrete WPF type; a different
            // implementation throws InvalidCastException here, outside the try block.
            DocumentViewControl = (SolriNia.WPF.Document.DocumentViewControl)queryHelper.GetDocumentView();
            Logger.LogDebug("GraphicViewControl InitForRuntime -> Create");
            // The helpers are passed with 'as', so implementations other than StarHelper or
            // QueryHelper arrive as null. ConfigureAwait(true) resumes on the UI thread, which the
            // ContextMenu assignment that follows needs.
            var instanceId = await CreateAsync(pmAllPowerResult, pmStarHelper as StarHelper,
                queryHelper as QueryHelper).ConfigureAwait(true);
            Logger.LogDebug("GraphicViewControl InitForRuntime <- Create");

            // The runtime context menu replaces whatever menu the chart had before.
            rtChart.ContextMenu = GetRuntimeContextMenu();
            try
            {
                // A fresh result view is resolved from the Unity container. If the registered type
                // is not ResultViewControl, the 'as' cast yields null and its InitForRuntime call
                // is skipped.
                rtResultViewControl =
                    StaticInstances.Container.Resolve<IResultViewControl>() as
                        SolriNia.WPF.Result.ResultViewControl;
                Logger.LogDebug("GraphicViewControl resultViewControl guid = " + rtResultViewControl.Guid);
                // The result view is sized from this control's current Width and Height truncated
                // to int; for example 640.7 x 480.2 becomes 640 x 480.
                if (rtResultViewControl != null)
                    rtResultViewControl.InitForRuntime(pmAllPowerResult,
                        ELanravanThemeItemType.EResultSlideViewControl,
                        rtGraphDef?.TemplateGraphName,
                        pmStarHelper, queryHelper, new System.Drawing.Size((int)Width, (int)Height), this,
                        queryHelper.GetDocumentView());
                ((IDocumentViewControl)rtDocumentViewControl).ResultContentControl = rtResultViewControl;
                Logger.LogDebug(
                    "GraphicViewControl <- rtResultViewControl.InitForRuntime set rtDocumentViewControl.ResultContentControl ");
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
            }

            // ActualAllPowerResult is assigned only after setup, even when the result-view step
            // failed. MultiChartTypes_SelectionChangedAsync reads it when building a new
            // multi-document definition.
            ActualAllPowerResult = pmAllPowerResult;
            Logger.LogDebug("END GraphicViewControl InitForRuntime");
            return instanceId;
        }

        #endregion " InitForRunTime (IWidgetViewControl) "

        #region " IsAbcChart (IGraphViewControl) "

        /// <summary>
        /// Reports whether the result was computed with ABC analysis, read from the temporary data
        /// source's analysis options. A missing TempDataSource gives false; a null deeper in the
        /// options chain throws, is caught, and also gives false.
        /// </summary>
        public bool IsAbcChart(AllPowerResult pmAllPowerResult)
        {
            try
            {
                if (pmAllPowerResult.TempDataSource == null)
                {
                    Logger.LogDebug("!!!! GraphikViewControl IsAbcChart pmAllPowerResult.TempDataSource == null");
                    return false;
                }

                return pmAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(
                    StarAnalysisOptions.EPLanravanDataOption.EAbcAnalysis);
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return false;
            }
        }

        #endregion " IsAbcChart (IGraphViewControl) "

        #region " IsAbcdChart (IGraphViewControl) "

        /// <summary>
        /// An ABCD chart is an ABC chart whose graph definition gives class D a positive
        /// percentage: ClassDPercent 0 gives false, 5 gives true. A null GraphDef or AbcdDef lands
        /// in the catch and yields false.
        /// </summary>
        public bool IsAbcdChart(AllPowerResult pmAllPowerResult)
        {
            try
            {
                if (IsAbcChart(pmAllPowerResult))
                    return pmAllPowerResult.GraphDef.AbcdDef.ClassDPercent > 0;

                return false;
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return false;
            }
        }

        #endregion " IsAbcdChart (IGraphViewControl) "

        #region " IsHideNullValuesType (IGraphViewControl) "

        /// <summary>
        /// True for six chart types: stacked vertical bar, Gantt, pie, doughnut, pyramid and
        /// funnel. Every other type gives false.
        /// </summary>
        public bool IsHideNullValuesType(EChartType pmChartType)
        {
            try
            {
                return pmChartType == EChartType.EVerticalStackingBarChart || pmChartType == EChartType.EGanttChart ||
                       pmChartType == EChartType.EPieChart || pmChartType == EChartType.EDoughnutChart ||
                       pmChartType == EChartType.EPyramidChart || pmChartType == EChartType.EFunnelChart;
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return false;
            }
        }

        #endregion " IsHideNullValuesType (IGraphViewControl) "

        #region " IsLineAreaType (IGraphViewControl) "

        /// <summary>
        /// Line-or-area types are the four from IsLineType plus area and spline, six in total.
        /// </summary>
        public bool IsLineAreaType(EChartType pmChartType)
        {
            try
            {
                return IsLineType(pmChartType) || pmChartType == EChartType.EAreaChart ||
                       pmChartType == EChartType.ESpline;
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return false;
            }
        }

        #endregion " IsLineAreaType (IGraphViewControl) "

        #region " IsLineType (IGraphViewControl) "

        /// <summary>
        /// The line family here is horizontal line, box-and-whisker, stacked line and plain line
        /// charts; spline and area are only added in IsLineAreaType.
        /// </summary>
        public bool IsLineType(EChartType pmChartType)
        {
            try
            {
                return pmChartType == EChartType.EHorizoLineChart || pmChartType == EChartType.EBoxAndWhisker ||
                       pmChartType == EChartType.EStackLineChart || pmChartType == EChartType.ELineChart;
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return false;
            }
        }

        #endregion " IsLineType (IGraphViewControl) "

        #region " IsBarOrGantType (IGraphViewControl) "

        /// <summary>
        /// True only for stacked vertical bar and Gantt, the same pair that opens
        /// IsHideNullValuesType.
        /// </summary>
        public bool IsBarOrGantType(EChartType pmChartType)
        {
            try
            {
                return pmChartType == EChartType.EVerticalStackingBarChart || pmChartType == EChartType.EGanttChart;
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return false;
            }
        }

        #endregion " IsBarOrGantType (IGraphViewControl) "

        #region " IsShowNegativeValuesInRedType (IGraphViewControl) "

        /// <summary>
        /// Eight chart types qualify: stacked vertical bar, Gantt, horizontal line, line, stacked
        /// line, spline, area and the colourful vertical waterfall. The plain vertical waterfall is
        /// not among them.
        /// </summary>
        public bool IsShowNegativeValuesInRedType(EChartType pmChartType)
        {
            try
            {
                return pmChartType == EChartType.EVerticalStackingBarChart || pmChartType == EChartType.EGanttChart
                                                                           || pmChartType == EChartType.EHorizoLineChart ||
                                                                           pmChartType == EChartType.ELineChart
                                                                           || pmChartType == EChartType.EStackLineChart ||
                                                                           pmChartType == EChartType.ESpline
                                                                           || pmChartType == EChartType.EAreaChart ||
                                                                           pmChartType == EChartType.EColorfulVerticalWaterfallChart;
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return false;
            }
        }

        #endregion " IsShowNegativeValuesInRedType (IGraphViewControl) "

        #region " IsPieType (IGraphViewControl) "

        /// <summary>
        /// The pie group covers pie, doughnut, funnel and pyramid, so every type accepted by
        /// IsPyramidOrFunnelType is accepted here as well.
        /// </summary>
        public bool IsPieType(EChartType pmChartType)
        {
            try
            {
                return pmChartType == EChartType.EPieChart || pmChartType == EChartType.EDoughnutChart ||
                       pmChartType == EChartType.EFunnelChart || pmChartType == EChartType.EPyramidChart;
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return false;
            }
        }

        #endregion " IsPieType (IGraphViewControl) "

        #region " IsRadarPolar (IGraphViewControl) "

        /// <summary>
        /// Accepts the same four types as IsRadarType: radar, polar, and the circular bar and
        /// line-list variants.
        /// </summary>
        public bool IsRadarPolar(EChartType pmChartType)
        {
            try
            {
                return pmChartType == EChartType.ERadarChart_2 || pmChartType == EChartType.EDPolarChart ||
                       pmChartType == EChartType.ECircDP_BarChart || pmChartType == EChartType.ECircDP_LineListChart;
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return false;
            }
        }

        #endregion " IsRadarPolar (IGraphViewControl) "

        #region " IsPyramidOrFunnelType (IGraphViewControl) "

        /// <summary>
        /// Subset of IsPieType, limited to pyramid and funnel.
        /// </summary>
        public bool IsPyramidOrFunnelType(EChartType pmChartType)
        {
            try
            {
                return pmChartType == EChartType.EPyramidChart || pmChartType == EChartType.EFunnelChart;
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return false;
            }
        }

        #endregion " IsPyramidOrFunnelType (IGraphViewControl) "

        #region " IsRadarType (IGraphViewControl) "

        /// <summary>
        /// Uses the same four-type set as IsRadarPolar; changing one set without the other makes
        /// the two predicates disagree.
        /// </summary>
        public bool IsRadarType(EChartType pmChartType)
        {
            try
            {
                return pmChartType == EChartType.ERadarChart_2 || pmChartType == EChartType.EDPolarChart ||
                       pmChartType == EChartType.ECircDP_BarChart || pmChartType == EChartType.ECircDP_LineListChart;
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return false;
            }
        }

        #endregion " IsRadarType (IGraphViewControl) "

        #region " IsWaterfallType (IGraphViewControl) "

        /// <summary>
        /// Both vertical waterfall variants count here; only the colourful one also appears in
        /// IsShowNegativeValuesInRedType.
        /// </summary>
        public bool IsWaterfallType(EChartType pmChartType)
        {
            try
            {
                return pmChartType == EChartType.EVerticalWaterfallChart ||
                       pmChartType == EChartType.EColorfulVerticalWaterfallChart;
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return false;
            }
        }

        #endregion " IsWaterfallType (IGraphViewControl) "

        #region " Localize (IGraphViewControl) "

        /// <summary>
        /// Re-applies localized texts to the toolbox, when one exists, and then to the context
        /// menu. Both calls share one try block, so an exception in the toolbox also skips the
        /// menu.
        /// </summary>
        public void Localize()
        {
            try
            {
                rtGraphicToolBox?.Localize();
                LocalizeContextMenu();
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }
        }

        #endregion " Localize (IGraphViewControl) "

        #region " MultiChartTypes_SelectionChangedAsync (IGraphViewControl) "

        /// <summary>
        /// Switches the document between multi-document layouts. It first derives a list of
        /// per-slot sizes. Leaving a single document uses fixed lists of 1s; otherwise the document
        /// view computes the list from the old and new style. With no sizes it returns false. Going
        /// to a single document collapses the layout; any other target builds a new PresMultiDocDef
        /// that is either created fresh or applied to the current document.
        /// </summary>
        public async Task<bool> MultiChartTypes_SelectionChangedAsync(PresMultiDocDef.EMultiDocStyle pmOldMultiDocStyle,
            PresMultiDocDef.EMultiDocStyle pmNewMultiDocStyle)
        {
            try
            {
                Logger.LogDebug(
                    $"MultiChartTypes_SelectionChangedAsync DocStyle = {pmNewMultiDocStyle} ");
                // get layout information
                List<int> lcDocSizes = null;
                // A single document has no existing layout to read, so each target style gets a
                // fixed number of equal entries; for example Grid2x2 yields [1,1,1,1] and Grid4x4
                // yields six 1s. Unlisted styles, SingleDoc among them, leave the count at 0 and
                // the list null, so the method returns false.
                if (pmOldMultiDocStyle == PresMultiDocDef.EMultiDocStyle.EMDM_SingleDoc)
                {
                    int nrResultDocs = 0;
                    switch (pmNewMultiDocStyle)
                    {
                        case PresMultiDocDef.EMultiDocStyle.EMDM_ResultsAndGraphic:
                        case PresMultiDocDef.EMultiDocStyle.EMDM_ResultsAndFilterResult:
                            nrResultDocs = 2;
                            break;
                        case PresMultiDocDef.EMultiDocStyle.EMDM_Results3RowsGraphics:
                            nrResultDocs = 3;
                            break;
                        case PresMultiDocDef.EMultiDocStyle.EMDM_Grid2x2Graphics:
                            nrResultDocs = 4;
                            break;
                        case PresMultiDocDef.EMultiDocStyle.EMDM_Grid3x3Graphics:
                            nrResultDocs = 5;
                            break;
                        case PresMultiDocDef.EMultiDocStyle.EMDM_Grid4x4Graphics:
                            nrResultDocs = 6;
                            break;
                    }

                    if (nrResultDocs > 0)
                        lcDocSizes = Enumerable.Repeat(1, nrResultDocs).ToList();
                }
                else
                {
                    // When leaving an existing multi-document, the document view computes the
                    // sizes from both the old and the new style.
                    lcDocSizes = await rtDocumentViewControl.GetMultiGraphLayout(pmOldMultiDocStyle, pmNewMultiDocStyle);
                }

                // The '?.' comparison is false for a null list, so a null layout and an empty
                // layout both fall through to return false.
                if (lcDocSizes?.Count > 0)
                {
                    // create a single doc from a multidoc style
                    if (pmNewMultiDocStyle == PresMultiDocDef.EMultiDocStyle.EMDM_SingleDoc)
                    {
                        // The first layout entry is reduced by one before being passed to
                        // CreateSingleFromMultiDoc; an entry of 1 is passed as 0.
                        rtDocumentViewControl.CreateSingleFromMultiDoc(pmOldMultiDocStyle, lcDocSizes[0] - 1);
                        return true;
                    }

                    // create new multi doc
                    var lcNrMultiDocs = rtDocumentViewControl.GetNrResultViewControlsFromDocStyle(pmNewMultiDocStyle);
                    // lcResult is assigned only on the CreateMultiDoc paths; the
                    // ModifyMultiDocAsync path does not use it.
                    bool lcResult;
                    // create new doc
                    if (ActualAllPowerResult?.MultiDocDef != null)
                    {
                        // When the current result already has a multi-document definition, its
                        // synchronized dimension ids and the computed layout list carry over into
                        // the new definition, and horizontal alignment is set to middle.
                        var lcNewMultiDocDef = new PresMultiDocDef
                        {
                            MultiDocStyle = (int)pmNewMultiDocStyle,
                            NrMultiDocs = lcNrMultiDocs,
                            SyncDimIds = ActualAllPowerResult.MultiDocDef.SyncDimIds,
                            HorizontalAlignment = (int)PresMultiDocDef.EHorizontalAlignment.Middle,
                            ChartResultList = lcDocSizes
                        };

                        // Every slot of the new layout gets a result slide view, one entry for
                        // each document the document view counts for the new style.
                        var lcDocumentTypes = new ELanravanThemeItemType[lcNrMultiDocs];
                        for (var lcI = 0; lcI < lcNrMultiDocs; lcI++)
                            lcDocumentTypes[lcI] = ELanravanThemeItemType.EResultSlideViewControl;

                        // The document view's CreateNewMultiDoc flag chooses between building a
                        // new multi-document and modifying the current one in place.
                        if (rtDocumentViewControl.CreateNewMultiDoc)
                        {
                            Logger.LogDebug(
                                $"MultiChartTypes_SelectionChangedAsync -> rtDocumentViewControl.CreateMultiDoc");
                            lcResult =
                                await rtDocumentViewControl.CreateMultiDoc(lcDocumentTypes, pmOldMultiDocStyle,
                                    lcNewMultiDocDef);
                            // rtResetMultiChartTypeButton holds the inverse of the creation
                            // result: true after CreateMultiDoc fails, false after it succeeds.
                            rtResetMultiChartTypeButton = !lcResult;
                            Logger.LogDebug(
                                $"MultiChartTypes_SelectionChangedAsync <- rtDocumentViewControl.ModifyMultiDoc");
                        }
                        else
                        {
                            // The current document is saved before ModifyMultiDocAsync rewrites
                            // its layout.
                            await rtDocumentViewControl.SaveDocAsync(null);

                            Logger.LogDebug(
                                $"MultiChartTypes_SelectionChangedAsync -> rtDocumentViewControl.ModifyMultiDocAsync");
                            await rtDocumentViewControl.ModifyMultiDocAsync(lcDocumentTypes, lcNewMultiDocDef);
                            Logger.LogDebug(
                                $"MultiChartTypes_SelectionChangedAsync <- rtDocumentViewControl.ModifyMultiDocAsync");
                        }
                    }
                    else if (ActualAllPowerResult != null)
                    {
                        // Without an existing multi-document definition, the new definition
                        // carries neither synchronized dimension ids nor the computed layout list.
                        // On this path the multi-document is always created anew, whatever
                        // CreateNewMultiDoc holds.
                        var lcNewMultiDocDef = new PresMultiDocDef
                        {
                            MultiDocStyle = (int)pmNewMultiDocStyle,
                            NrMultiDocs = lcNrMultiDocs,
                            HorizontalAlignment = (int)PresMultiDocDef.EHorizontalAlignment.Middle
                        };

                        var lcDocumentTypes = new ELanravanThemeItemType[lcNrMultiDocs];
                        for (var lcI = 0; lcI < lcNrMultiDocs; lcI++)
                            lcDocumentTypes[lcI] = ELanravanThemeItemType.EResultSlideViewControl;
                        Logger.LogDebug(
                            $"MultiChartTypes_SelectionChangedAsync -> rtDocumentViewControl.CreateMultiDoc");
                        lcResult = await rtDocumentViewControl.CreateMultiDoc(lcDocumentTypes, pmOldMultiDocStyle,
                            lcNewMultiDocDef);
                        rtResetMultiChartTypeButton = !lcResult;
                        Logger.LogDebug(
                            $"MultiChartTypes_SelectionChangedAsync <- rtDocumentViewControl.CreateMultiDoc");
                    }

                    // True is returned once a layout list existed, even when no branch ran because
                    // ActualAllPowerResult is null, or when CreateMultiDoc reported failure.
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return false;
            }
        }

        #endregion " MultiChartTypes_SelectionChangedAsync (IGraphViewControl) "

        #region " SetNewSize (IGraphViewControl) "

        /// <summary>
        /// Writes the control's WPF Width and Height directly, then reads Width back and writes it
        /// again. Unlike SetWidthAndHeight, this changes the size the control is laid out with.
        /// </summary>
        public void SetNewSize(double width, double height)
        {
            Width = width;
            Height = height;
            if (this != null)
            {
                var w = Width;
                Width = w;
            }
        }

        #endregion " SetNewSize (IGraphViewControl) "

        #region " SetWidthAndHeight (IGraphViewControl) "

        /// <summary>
        /// Only records the presentation object's size in fields; the control's own Width and
        /// Height stay unchanged.
        /// </summary>
        public void SetWidthAndHeight(double width, double height)
        {
            rtPresObjWidth = width;
            rtPresObjHeight = height;
        }

        #endregion " SetWidthAndHeight (IGraphViewControl) "

        #region " ShowOlapSubsetDesignerAsync (IGraphViewControl) "

        /// <summary>
        /// Shows the OLAP subset dialog in a loop. Cancel ends the loop at once. OK runs the server
        /// action on a worker thread, and the loop ends only if that action returns true; otherwise
        /// a new dialog is resolved and shown again. Without a document view nothing happens.
        /// </summary>
        public async Task ShowOlapSubsetDesignerAsync(AxisType pmAxisType, StarDimSubset pmStarDimSubset,
            string pmSubsetAxis)
        {
            Logger.Log($"ShowOlapSubsetDesignerAsync called with pmAxisType {pmAxisType}");
            if (rtDocumentViewControl == null)
                return;

            bool retry = false;
            do
            {
                ISubsetDialog lcSubsetLevelControl = null;
                // The dialog is resolved on the UI thread through _dispatcher, because WPF content
                // must be created there. A null resolution throws out of the method.
                _dispatcher.Run(() =>
                {
                    lcSubsetLevelControl =
                        StaticInstances.Container.Resolve<ISubsetDialog>();
                });
                if (lcSubsetLevelControl == null)
                    throw new Exception("developer error");
                // Each pass reads the document's star object again, so a reopened dialog starts
                // from the document's current state and not from the previous pass.
                var lcActualStarObj = rtDocumentViewControl.GetStarObjectForDocument(true);
                lcSubsetLevelControl.DocumentStarObj = lcActualStarObj;
                lcSubsetLevelControl.AllPowerResult = rtAllPowerResult;
                await InitSubsetDesignerControlAsync(pmStarDimSubset, lcSubsetLevelControl, pmAxisType);
                var lcAcceptLabel = "AcceptChanges".GetLocalized();
                var lcDenyLabel = "cancel".GetLocalized();
                // The dialog is shown at 1000 x 600 with localized accept and cancel captions.
                var lcResult = await _dialogService.ShowDialogWithResultAsync(lcSubsetLevelControl, lcAcceptLabel,
                    lcDenyLabel, 1000, 600);
                if (lcResult == DialogResult.Ok)
                {
                    // The server action runs through Task.Run, off the UI thread. retry is written
                    // inside the lambda and read by the loop condition only after the await has
                    // completed.
                    await Task.Run(async () =>
                    {
                        var lcActionResult = await PerformServerActionForOlapSubsetDesignerAsync(pmAxisType,
                            lcSubsetLevelControl);
                        retry = lcActionResult;
                    });
                }
                else
                {
                    retry = true;
                }
            } while (!retry);
        }

        #endregion " ShowOlapSubsetDesignerAsync (IGraphViewControl) "

        #region " TreeNavigatorOptionsHelperAsync (IGraphViewControl) "

        /// <summary>
        /// Opens the tree-navigator options dialog for the graph. If OK is pressed and something
        /// changed, it applies the new analysis options and graph definition, refreshes the legend
        /// and records the change in the document's history. All of this runs inside
        /// _dispatcher.RunAsync on the UI thread.
        /// </summary>
        public async Task TreeNavigatorOptionsHelperAsync(bool canChangeDatabase = true)
        {
            Logger.LogDebug("START GraphicViewControl TreeNavigatorOptionsHelperAsync");
            // A default StarGenSettings is used when no star helper is set; otherwise the helper's
            // own instance is handed to the dialog.
            var lcStarGenSettings = new StarGenSettings();
            if (rtStarHelper != null)
            {
                lcStarGenSettings = rtStarHelper.StarGenSettings;
                lcStarGenSettings.Clone();
            }

            try
            {
                await _dispatcher.RunAsync(async () =>
                {
                    var lcInstanceId = InstanceID;

                    // Missing translation lists for the footnote, the title and the additional
                    // title are replaced by empty string sets before the dialog gets the graph
                    // definition.
                    if (rtAllPowerResult.GraphDef.FootNoteTranslations == null)
                        rtAllPowerResult.GraphDef.FootNoteTranslations = LanguagesHelper.CreateEmptyStrings();

                    if (rtAllPowerResult.GraphDef.Title1Translations == null)
                        rtAllPowerResult.GraphDef.Title1Translations = LanguagesHelper.CreateEmptyStrings();

                    if (rtAllPowerResult.GraphDef.TitleAdditionalTranslations == null)
                        rtAllPowerResult.GraphDef.TitleAdditionalTranslations = LanguagesHelper.CreateEmptyStrings();

                    // A result selected in the document view takes precedence over this control's
                    // own result, and its instance id replaces InstanceID for the later
                    // SetGraphDefChanged call.
                    var lcAllPowerResult = rtAllPowerResult;
                    if (rtDocumentViewControl.SelectedAllPowerResult != null)
                    {
                        lcAllPowerResult = rtDocumentViewControl.SelectedAllPowerResult;
                        lcInstanceId = rtDocumentViewControl.ActualInstanceId;
                    }

                    // The options control is disposed when the block ends, after any accepted
                    // changes have been read from it.
                    using (var lcTreeOptionsControl =
                           new GraphicOptions.GraphOptionsControlTreeNavigator(this, lcAllPowerResult,
                               rtStarHelper, rtDocumentViewControl, rtQueryHelper, this)
                           {
                               StarGenSettings = lcStarGenSettings
                           })
                    {
                        lcTreeOptionsControl.Init(this);
                        // The document name serves as the dialog caption; an empty name falls back
                        // to the localized 'Options' text.
                        var lcCaption = lcAllPowerResult.StarDataset.DocumentName;
                        if (string.IsNullOrEmpty(lcCaption))
                            lcCaption = "Options".GetLocalized();

                        // Protobuf clones take a snapshot of the analysis options and the graph
                        // definition before the dialog edits them. These snapshots are the
                        // baseline for the comparisons below.
                        var lcTempDataSource = ProtobufHelper.Clone(lcAllPowerResult.TempDataSource.AnalysisOptions);
                        var lcPresGraphDef = ProtobufHelper.Clone(lcAllPowerResult.GraphDef);

                        lcTreeOptionsControl.SetTitle(lcCaption);
                        // The dialog result is awaited synchronously via GetAwaiter().GetResult().
                        // The options control's CanCloseNotification is called when OK is pressed.
                        var lcResult = _dialogService.ShowDialogWithResultAsync(new DialogPar
                        {
                            DialogType = DialogType.Advanced,
                            Content = lcTreeOptionsControl,
                            Width = 1070,
                            Height = 650,
                            CanDownSize = false,
                            CanMaximize = false,
                            OkPressedFunc = lcTreeOptionsControl.CanCloseNotification
                        }).ConfigureAwait(true).GetAwaiter().GetResult();
                        if (lcResult == DialogResult.Ok)
                        {
                            // UpdateOptions runs before the comparisons, which read the options
                            // control's AllPowerResult and GraphDef.
                            lcTreeOptionsControl.UpdateOptions();

                            // A true result from CompareAllMembers is treated as a change, for
                            // either the analysis options or the graph definition. If neither
                            // reports one, nothing is applied.
                            var needRebuild = ProtobufHelper.CompareAllMembers<StarAnalysisOptions>(lcTempDataSource,
                                lcTreeOptionsControl.AllPowerResult.TempDataSource.AnalysisOptions);
                            if (ProtobufHelper.CompareAllMembers<PresGraphDef>(lcPresGraphDef, lcTreeOptionsControl.GraphDef) ||
                                needRebuild)
                            {
                                lcAllPowerResult = lcTreeOptionsControl.AllPowerResult;
                                lcAllPowerResult.GraphDef = lcTreeOptionsControl.GraphDef;

                                // When ABC analysis is enabled, the pivot control on the query
                                // toolbar is disabled.
                                if (lcAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(
                                        StarAnalysisOptions.EPLanravanDataOption.EAbcAnalysis))
                                    rtGraphicToolBox.CtlQueryToolBar.EnableOrDisablePivot(false);

                                // The automatic data-label rotation setting is recomputed from the
                                // new graph definition before the query helper is told about the
                                // change.
                                rtAutoRotateDataPointLabels =
                                    DoAutoRotateDataLabels(lcAllPowerResult.GraphDef
                                        .RotateDataPointLabelsAutomatically);

                                // The query helper receives the updated result and graph
                                // definition together with the instance id chosen above.
                                await rtQueryHelper.SetGraphDefChanged(this, lcAllPowerResult,
                                    lcAllPowerResult.GraphDef, lcInstanceId, true);

                                UpdateLegend();

                                // The document's star object gets separate protobuf clones of the
                                // graph definition, the result and the data source, so later edits
                                // to lcAllPowerResult do not reach the stored copies. The object
                                // is then marked changed, a history entry is added and the
                                // toolbar's history buttons are refreshed.
                                var lcDocStarObj = rtDocumentViewControl.GetStarObjectForDocument(true);
                                if (lcDocStarObj != null)
                                {
                                    var lcDocLanravanObj = lcDocStarObj.LanravanObj;
                                    var lcGraph = lcDocLanravanObj.Graph;
                                    lcDocLanravanObj.Graph.GraphDef = ProtobufHelper.Clone(lcAllPowerResult.GraphDef);
                                    lcDocLanravanObj.AllPowerData = ProtobufHelper.Clone(lcAllPowerResult);
                                    lcDocLanravanObj.DataSource = ProtobufHelper.Clone(lcAllPowerResult.TempDataSource);
                                    lcDocLanravanObj.HasChanged = true;
                                    StarNavigationUtilities.AddHistory(lcDocStarObj,
                                        RecalcStarAllPower.ERecalcStarAllPower.ERSAP_ChangedColorOfActiveSerie);
                                    rtDocumentViewControl.CtlToolBar.SetHistoryButtonsVisibility();
                                }
                            }
                        }
                    }

                    return;
                });
            }
            finally
            {
                lcStarGenSettings = null;
            }

            Logger.LogDebug("END GraphicViewControl TreeNavigatorOptionsHelperAsync");
        }

        #endregion " TreeNavigatorOptionsHelperAsync (IGraphViewControl) "

        #region " Update (IGraphViewControl) "

        /// <summary>
        /// Re-initializes the chart from a new result, using the stored document view, result view,
        /// star helper and query helper. Returns the status string from InitAsync, or an empty
        /// string after a logged exception.
        /// </summary>
        public async Task<string> Update(AllPowerResult pmAllPowerResult)
        {
            Logger.LogDebug("START GraphicViewControl Update");
            try
            {
                var lcStatus = await InitAsync(rtDocumentViewControl, rtResultViewControl as SolriNia.WPF.Result.ResultViewControl, pmAllPowerResult, rtStarHelper,
                    rtQueryHelper, null);
                Logger.LogDebug("END GraphicViewControl Update");
                return lcStatus;
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                Logger.LogDebug("END GraphicViewControl Update with exception");
                return "";
            }
        }

        #endregion " Update (IGraphViewControl) "
        /// <summary>
        /// Passes the id on to the query toolbar of the graphic toolbox. There is no exception
        /// handling here, so a missing toolbox throws to the caller.
        /// </summary>
        public void SetSelectedResultView(string actualPowerIdIn)
        {
            rtGraphicToolBox.CtlQueryToolBar.SetSelectedResultView(actualPowerIdIn);
        }
        #region " UpdateSlicerPanel (IGraphViewControl) "

        /// <summary>
        /// Rebuilds the slicer buttons for the given result and logs the elapsed seconds in
        /// fixed-point format. Returns the slicer control's result, or null after a logged
        /// exception.
        /// </summary>
        public string UpdateSlicerPanel(AllPowerResult pmAllPowerResult)
        {
            try
            {
                var lcStartTime = DateTime.Now;
                Logger.LogDebug($"START UpdateSlicerPanel -> CtlSlicerButtons.UpdateSlicerButtons");
                var lcResult = ctlSlicerButtons.UpdateSlicerButtons(pmAllPowerResult);
                var lcNeededTime = (DateTime.Now - lcStartTime).TotalSeconds;
                Logger.LogDebug($"END UpdateSlicerPanel <- CtlSlicerButtons.UpdateSlicerButtons: {lcNeededTime:F} sec");
                return lcResult;
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return null;
            }
        }

        #endregion " UpdateSlicerPanel (IGraphViewControl) "
        #endregion " IGraphViewControl "
        /// <summary>
        /// Reports whether the result's analysis options ask for sums to be computed in the front
        /// end. A null anywhere in the options chain yields false through the catch.
        /// </summary>
        private bool CalcSumInFrontend(AllPowerResult pmAllPowerResult)
        {
            try
            {
                return pmAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions
                    .EPLanravanDataOption.ECalcSumInFrontEnd);
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return false;
            }
        }

        #region " ClearChartSeries "

        /// <summary>
        /// Removes every series from the chart, clearing each series' adornments first. Does
        /// nothing if the chart or its series collection is null.
        /// </summary>
        private void ClearChartSeries()
        {
            if (rtChart != null && rtChart.Series != null)
            {
                foreach (ChartSeries lcSerie in rtChart.Series)
                {
                    lcSerie.Adornments.Clear();
                }

                rtChart.Series?.Clear();
            }
        }

        #endregion " ClearChartSeries "
    }
}
