/*
 * Reacts to changes in analysis, chart, stacking, number-format and multi-document layout options
 * by updating the live result, running a recalculation or a query-helper setter, and then
 * recording a history step. Most handlers follow one order: write the new value into
 * ActualAllPowerResult or rtAllPowerResult, await rtQueryHelper, fetch the document's star object,
 * store a Clone of the changed state on it, call StarNavigationUtilities.AddHistory with a recalc
 * kind, and refresh the toolbar's history buttons. The snapshot is taken only after the awaited
 * call, so history holds the state that call produced. The three layout combo handlers share the
 * MultiDocDef field and all pass through SetMultiDocDef. Most methods catch and log every
 * exception, so a returned task completes even when the change failed.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using GalmeVo.WPF.Presentation;
using GalmeVo.WPF.StaticHelpers;
using GalmeVo.WPF.Localization;
using SolriNia.WPF.Document;
using SolriNia.WPF.Helpers;
using BelveRio.Infrastructure;
using VelnoNia.CtrlInterfaces;
using VelnoNia.PresInterfaces;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Controls.Graph;
using CalvoVia.Controls.MultiDoc;
using Syncfusion.UI.Xaml.Grid;
using static PrinoVia.Helpers.ProtobufHelper;
namespace SolriNia.WPF.Graphic
{
    public partial class GraphicViewControl : UserControl, IDisposable, IGraphicViewControl, IViewControl, ITreeNavigator
    {
        /// <summary>
        /// Starts an rf_SetAttributesFromAnalyze recalculation for the given result and adds no
        /// history step, unlike the other analysis handlers here; it has no try block, so any
        /// exception reaches the awaiting caller.
        /// </summary>
        public async Task AttributesFromAnalysisChanged(AllPowerResult pmAllPowerResult)
        {
            // Both trailing flags are false here, whereas the other StartRecalc calls in this
            // class pass true for the first of them.
            await rtQueryHelper.StartRecalc(this, pmAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower.rf_SetAttributesFromAnalyze, rtAllPowerResult.TempDataSource, false, false);
        }

        /// <summary>
        /// Installs the caller's options object on the live data source, then takes one of two
        /// paths: with dectivateAll it recalculates as rf_SetAnalyseDataFields and clears the
        /// document's data options; otherwise it recalculates as rf_SetAnalyseOptions and stores
        /// Clones of rtAllPowerResult and of its analysis options on the star object.
        /// </summary>
        public async Task AnalysisDataOptionsChangedAsync(StarAnalysisOptions pmAnalysisOptions, bool dectivateAll = false)
        {
            try
            {
                ActualAllPowerResult.TempDataSource.AnalysisOptions = pmAnalysisOptions;
                if (dectivateAll)
                {
                    await rtQueryHelper.StartRecalc(this, ActualAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower.rf_SetAnalyseDataFields, ActualAllPowerResult.TempDataSource, true, false);
                    IStarObj starObj = rtDocumentViewControl.GetStarObjectForDocument(true);
                    // The data options are replaced with an empty list after the recalculation has
                    // finished, so the rf_SetAnalyseDataFields step that is recorded next holds no
                    // active data options.
                    starObj.LanravanObj.DataSource.AnalysisOptions.DataOptions = new List<StarAnalysisOptions.EPLanravanDataOption>();
                    StarNavigationUtilities.AddHistory(starObj, RecalcStarAllPower.ERecalcStarAllPower.rf_SetAnalyseDataFields);
                    rtDocumentViewControl.CtlToolBar.SetHistoryButtonsVisibility();
                }
                else
                {
                    await rtQueryHelper.StartRecalc(this, ActualAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower.rf_SetAnalyseOptions, ActualAllPowerResult.TempDataSource, true, false);
                    IStarObj starObj = rtDocumentViewControl.GetStarObjectForDocument(true);
                    // Both the full result and its analysis options are snapshotted; they are
                    // taken after the awaited recalculation so that the Clones reflect its output.
                    starObj.LanravanObj.AllPowerData = Clone(rtAllPowerResult);
                    starObj.LanravanObj.DataSource.AnalysisOptions = Clone(rtAllPowerResult.TempDataSource.AnalysisOptions);
                    StarNavigationUtilities.AddHistory(starObj, RecalcStarAllPower.ERecalcStarAllPower.rf_SetAnalyseOptions);
                    rtDocumentViewControl.CtlToolBar.SetHistoryButtonsVisibility();
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so the task completes normally; a caller
                // awaiting this method cannot tell that the change failed, and the history may
                // lack this step.
                Logger.Log(ex);
            }
        }

        /// <summary>
        /// Only NumberDecimals on the data source changes here, while AnalysisOptions.Decimals is
        /// left as it is, in contrast to AnalysisDecimalPlacesChanged below. After the
        /// rf_SetDecimalPlaces recalculation the whole TempDataSource is Cloned onto the star
        /// object. When GetStarObjectForDocument returns null, the recalculation still stands but
        /// no history step is added.
        /// </summary>
        public async Task AnalysisDecimalPlacesChangedAsync(StarAnalysisOptions pmAnalysisOptions)
        {
            try
            {
                ActualAllPowerResult.TempDataSource.NumberDecimals = pmAnalysisOptions.Decimals;
                await rtQueryHelper.StartRecalc(this, ActualAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower.rf_SetDecimalPlaces, ActualAllPowerResult.TempDataSource, true, false);
                IStarObj starObjectForDocument = rtDocumentViewControl.GetStarObjectForDocument(true);
                if (starObjectForDocument != null)
                {
                    starObjectForDocument.LanravanObj.DataSource = Clone(ActualAllPowerResult.TempDataSource);
                    StarNavigationUtilities.AddHistory(starObjectForDocument, RecalcStarAllPower.ERecalcStarAllPower.rf_SetDecimalPlaces);
                    rtDocumentViewControl.CtlToolBar.SetHistoryButtonsVisibility();
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }
        }

        /// <summary>
        /// Both branches run the same steps and differ only in the recalc kind: a toggle change
        /// uses rf_SetThreeXPeriods and any other period change uses rf_SetPeriodFields. The
        /// snapshot goes to both the graph's data source and the document's data source, each from
        /// its own Clone call.
        /// </summary>
        public async Task AnalysisPeriodOptionsChangedAsync(StarAnalysisOptions pmAnalysisOptions, bool isTogglePeriodOptionChanged)
        {
            try
            {
                if (isTogglePeriodOptionChanged)
                {
                    // MovingPeriodOptionCount is read before the recalculation and written back
                    // after it. Whatever value the recalculation leaves in that field, the
                    // caller's count ends up in the data source and in both snapshots. Example:
                    // the caller sends 3, the recalculation leaves 0, and the assignment after the
                    // await restores 3 before cloning.
                    int movingPeriodCount = pmAnalysisOptions.MovingPeriodOptionCount;
                    ActualAllPowerResult.TempDataSource.AnalysisOptions = pmAnalysisOptions;
                    await rtQueryHelper.StartRecalc(this, ActualAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower.rf_SetThreeXPeriods, ActualAllPowerResult.TempDataSource, true, false);
                    ActualAllPowerResult.TempDataSource.AnalysisOptions.MovingPeriodOptionCount = movingPeriodCount;
                    IStarObj starObjectForDocument = rtDocumentViewControl.GetStarObjectForDocument(true);
                    if (starObjectForDocument != null)
                    {
                        starObjectForDocument.LanravanObj.Graph.DataSource = Clone(ActualAllPowerResult.TempDataSource);
                        starObjectForDocument.LanravanObj.DataSource = Clone(ActualAllPowerResult.TempDataSource);
                        StarNavigationUtilities.AddHistory(starObjectForDocument, RecalcStarAllPower.ERecalcStarAllPower.rf_SetThreeXPeriods);
                        rtDocumentViewControl.CtlToolBar.SetHistoryButtonsVisibility();
                        return;
                    }
                }
                else
                {
                    int movingPeriodCount = pmAnalysisOptions.MovingPeriodOptionCount;
                    ActualAllPowerResult.TempDataSource.AnalysisOptions = pmAnalysisOptions;
                    await rtQueryHelper.StartRecalc(this, ActualAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower.rf_SetPeriodFields, ActualAllPowerResult.TempDataSource, true, false);
                    ActualAllPowerResult.TempDataSource.AnalysisOptions.MovingPeriodOptionCount = movingPeriodCount;
                    IStarObj starObjectForDocument = rtDocumentViewControl.GetStarObjectForDocument(true);
                    if (starObjectForDocument != null)
                    {
                        starObjectForDocument.LanravanObj.Graph.DataSource = Clone(ActualAllPowerResult.TempDataSource);
                        starObjectForDocument.LanravanObj.DataSource = Clone(ActualAllPowerResult.TempDataSource);
                        StarNavigationUtilities.AddHistory(starObjectForDocument, RecalcStarAllPower.ERecalcStarAllPower.rf_SetPeriodFields);
                        rtDocumentViewControl.CtlToolBar.SetHistoryButtonsVisibility();
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }
        }

        /// <summary>
        /// Unlike AnalysisDecimalPlacesChangedAsync, this method works on rtAllPowerResult, sets
        /// both NumberDecimals and AnalysisOptions.Decimals, and pushes the options to the current
        /// star object before recalculating. It has no try block, so exceptions reach the caller.
        /// With addToHistory false it returns right after the recalculation, so the display is
        /// recalculated but no undo step is recorded.
        /// </summary>
        public async Task AnalysisDecimalPlacesChanged(StarAnalysisOptions pmAnalysisOptions, bool addToHistory)
        {
            rtAllPowerResult.TempDataSource.NumberDecimals = pmAnalysisOptions.Decimals;
            rtAllPowerResult.TempDataSource.AnalysisOptions.Decimals = pmAnalysisOptions.Decimals;
            rtDocumentViewControl.SetCurrentStarObjAnalysisOptions(rtAllPowerResult.TempDataSource.AnalysisOptions);
            await rtQueryHelper.StartRecalc(this, rtAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower.rf_SetDecimalPlaces, rtAllPowerResult.TempDataSource, true, false);
            if (!addToHistory)
            {
                return;
            }

            IStarObj starObjectForDocument = rtDocumentViewControl.GetStarObjectForDocument(true);
            if (starObjectForDocument != null)
            {
                // History receives a Clone of the caller's options together with its decimal
                // count, not the options object that the recalculation used.
                starObjectForDocument.LanravanObj.DataSource.AnalysisOptions = Clone(pmAnalysisOptions);
                starObjectForDocument.LanravanObj.DataSource.NumberDecimals = pmAnalysisOptions.Decimals;
                StarNavigationUtilities.AddHistory(starObjectForDocument, RecalcStarAllPower.ERecalcStarAllPower.rf_SetDecimalPlaces);
                rtDocumentViewControl.CtlToolBar.SetHistoryButtonsVisibility();
            }
        }

        /// <summary>
        /// Scaling follows the same pattern: the caller's options are swapped in and recalculated
        /// as rf_SetAnalyseScaling, and then a Clone of the caller's options, not of the whole data
        /// source, is stored on the star object.
        /// </summary>
        public async Task AnalysisScaleOptionsChangedAsync(StarAnalysisOptions pmAnalysisOptions)
        {
            try
            {
                ActualAllPowerResult.TempDataSource.AnalysisOptions = pmAnalysisOptions;
                await rtQueryHelper.StartRecalc(this, ActualAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower.rf_SetAnalyseScaling, ActualAllPowerResult.TempDataSource, true, false);
                IStarObj starObjectForDocument = rtDocumentViewControl.GetStarObjectForDocument(true);
                if (starObjectForDocument != null)
                {
                    starObjectForDocument.LanravanObj.DataSource.AnalysisOptions = Clone(pmAnalysisOptions);
                    StarNavigationUtilities.AddHistory(starObjectForDocument, RecalcStarAllPower.ERecalcStarAllPower.rf_SetAnalyseScaling);
                    rtDocumentViewControl.CtlToolBar.SetHistoryButtonsVisibility();
                }
            }
            catch (Exception pmException)
            {
                Logger.Log(pmException);
            }
        }

        /// <summary>
        /// pmIsCol picks the column path or the row path. Only the marked id is copied into the
        /// existing options before the recalculation; the rest of pmAnalysisOptions is not applied
        /// there, although the history snapshot stores a Clone of the whole caller object.
        /// </summary>
        public async Task AnalysisSortColOrRowChangedAsync(StarAnalysisOptions pmAnalysisOptions, bool pmIsCol)
        {
            try
            {
                if (pmIsCol)
                {
                    ActualAllPowerResult.TempDataSource.AnalysisOptions.MarkedColId = pmAnalysisOptions.MarkedColId;
                    // The options are pushed to the current star object before the recalculation
                    // starts, so rf_SetFromSortCol runs with the marked column id already set.
                    rtDocumentViewControl.SetCurrentStarObjAnalysisOptions(rtAllPowerResult.TempDataSource.AnalysisOptions);
                    await rtQueryHelper.StartRecalc(this, ActualAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower.rf_SetFromSortCol, ActualAllPowerResult.TempDataSource, true, false);
                    IStarObj starObjectForDocument = rtDocumentViewControl.GetStarObjectForDocument(true);
                    if (starObjectForDocument != null)
                    {
                        starObjectForDocument.LanravanObj.DataSource.AnalysisOptions = Clone(pmAnalysisOptions);
                        StarNavigationUtilities.AddHistory(starObjectForDocument, RecalcStarAllPower.ERecalcStarAllPower.rf_SetFromSortCol);
                        rtDocumentViewControl.CtlToolBar.SetHistoryButtonsVisibility();
                        return;
                    }
                }
                else
                {
                    ActualAllPowerResult.TempDataSource.AnalysisOptions.MarkedRowId = pmAnalysisOptions.MarkedRowId;
                    rtDocumentViewControl.SetCurrentStarObjAnalysisOptions(rtAllPowerResult.TempDataSource.AnalysisOptions);
                    await rtQueryHelper.StartRecalc(this, ActualAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower.rf_SetFromSortRow, ActualAllPowerResult.TempDataSource, true, false);
                    IStarObj starObjectForDocument = rtDocumentViewControl.GetStarObjectForDocument(true);
                    if (starObjectForDocument != null)
                    {
                        starObjectForDocument.LanravanObj.DataSource.AnalysisOptions = Clone(pmAnalysisOptions);
                        StarNavigationUtilities.AddHistory(starObjectForDocument, RecalcStarAllPower.ERecalcStarAllPower.rf_SetFromSortRow);
                        rtDocumentViewControl.CtlToolBar.SetHistoryButtonsVisibility();
                    }
                }
            }
            catch (Exception pmException)
            {
                Logger.Log(pmException);
            }
        }

        /// <summary>
        /// Pie, waterfall and line/area types get a stacking reset first. If the graph definition's
        /// stacking is anything other than Estandard, it is switched to rf_Absolute before
        /// SetChartType runs, so the new type is applied with absolute stacking.
        /// </summary>
        public async Task ChartTypes_SelectionChangedAsync(EChartType pmValue)
        {
            try
            {
                if (IsPieType(pmValue) || IsWaterfallType(pmValue) || IsLineAreaType(pmValue))
                {
                    if (rtGraphDef.StackedChartType != PresGraphDef.EStackedChartType.Estandard)
                    {
                        await rtQueryHelper.SetFormatStackingType(this, ActualAllPowerResult, EChartStackedType.rf_Absolute);
                    }
                }

                await rtQueryHelper.SetChartType(this, ActualAllPowerResult, pmValue, rtDocumentViewControl);
                IStarObj starObject = rtDocumentViewControl.GetStarObjectForDocument(true);
                // History is added only when a star object with a graph exists and the result has
                // a graph definition. A null star object also fails this test through the
                // null-conditional access, and the else branch only writes a debug log.
                if (starObject?.LanravanObj.Graph != null && ActualAllPowerResult.GraphDef != null)
                {
                    starObject.LanravanObj.Graph.GraphDef = Clone(ActualAllPowerResult.GraphDef);
                    StarNavigationUtilities.AddHistory(starObject, RecalcStarAllPower.ERecalcStarAllPower.rf_ChangeChartType);
                    rtDocumentViewControl.CtlToolBar.SetHistoryButtonsVisibility();
                }
                else
                {
                    Logger.LogDebug("ChartTypes_SelectionChangedAsync (starObj?.LanravanObj.Graph != null && ActualAllPowerResult.GraphDef != null)");
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }
        }

        /// <summary>
        /// Because this method is async void, callers cannot await it or observe its exceptions, so
        /// every failure ends in the catch below. Control may return to the caller at the dialog
        /// await, before the user has closed the dialog.
        /// </summary>
        public async void CheckNotSupportedUltimateColAppearances(AllPowerResult pmAllPowerResult)
        {
            try
            {
                string key = string.Empty;
                // Collects each ultimate column whose Appearance has a non-empty BackColor and
                // whose resolved key is not blank, appending key, caption and a newline. Example:
                // keys K1 and K2 with captions Sales and Cost give K1Sales, a newline, K2Cost and
                // another newline. When UseUltimateCols is false or no column matches, the text
                // stays empty and no dialog is shown.
                if (pmAllPowerResult.TempDataSource.UseUltimateCols)
                {
                    for (int i = 0; i < pmAllPowerResult.TempDataSource.UltimateCols.Items.Count; i++)
                    {
                        StarUltimateColRow ult1RowOrCol = pmAllPowerResult.TempDataSource.UltimateCols.Items[i];
                        if (ult1RowOrCol.Appearance?.BackColor != null && !ult1RowOrCol.Appearance.BackColor.isEmpty)
                        {
                            string resolvedKey = ExtDefHelper.ResolvedKey(ult1RowOrCol);
                            if (!string.IsNullOrWhiteSpace(resolvedKey))
                            {
                                key = key + resolvedKey + ult1RowOrCol.Caption + "\n";
                            }
                        }
                    }
                }

                if (!string.IsNullOrEmpty(key))
                {
                    // The message is the localized notice, a blank line, the localized heading for
                    // the affected columns, and then the collected list; the dialog offers only an
                    // OK button.
                    string arg = ResourceExtensions.GetLocalized("UltimateDefinitionColDefAppearancesNotSupported") + "\n\n" + ResourceExtensions.GetLocalized("FollowingColsAffected") + "\n" + key;
                    await _dialogService.ShowDialogWithResultAsync(new DialogPar { Content = arg, DialogType = DialogType.Ok });
                }
            }
            catch (Exception pmException)
            {
                Logger.Log(pmException);
            }
        }

        /// <summary>
        /// SelectedIndex is cast straight to EChartStackedType, so the combo's item order must
        /// match the enum's numeric values: index n selects the member whose value is n.
        /// </summary>
        public async Task cmbFormatStacking_SelectionChangedAsync(object pmSender, SelectionChangedEventArgs pmE)
        {
            try
            {
                if (pmSender is ComboBox comboBox)
                {
                    EChartStackedType index;
                    try
                    {
                        index = (EChartStackedType)comboBox.SelectedIndex;
                    }
                    catch (Exception)
                    {
                        index = EChartStackedType.rf_Absolute;
                    }

                    await rtQueryHelper.SetFormatStackingType(this, rtAllPowerResult, index);
                }

                // This part runs even when the sender is not a ComboBox; in that case GraphDef is
                // snapshotted without any stacking change from this call. Stacking changes are
                // recorded under rf_ChangeChartType, the same kind that chart type changes use.
                IStarObj starObjectForDocument = rtDocumentViewControl.GetStarObjectForDocument(true);
                if (starObjectForDocument != null)
                {
                    starObjectForDocument.LanravanObj.Graph.GraphDef = Clone(rtAllPowerResult.GraphDef);
                    StarNavigationUtilities.AddHistory(starObjectForDocument, RecalcStarAllPower.ERecalcStarAllPower.rf_ChangeChartType);
                    rtDocumentViewControl.CtlToolBar.SetHistoryButtonsVisibility();
                }
            }
            catch (Exception pmException)
            {
                Logger.Log(pmException);
            }
        }

        /// <summary>
        /// Applies the thousand-separator flag through the query helper instead of a recalculation,
        /// then snapshots rtAllPowerResult.GraphDef under rf_ChangeChartType, so the history treats
        /// it like a chart type change.
        /// </summary>
        public async Task switchHideThousandSeparator(bool hide)
        {
            try
            {
                await rtQueryHelper.SetHideThousandSeparator(this, rtAllPowerResult, hide);
                IStarObj starObjectForDocument = rtDocumentViewControl.GetStarObjectForDocument(true);
                if (starObjectForDocument != null)
                {
                    starObjectForDocument.LanravanObj.Graph.GraphDef = Clone(rtAllPowerResult.GraphDef);
                    StarNavigationUtilities.AddHistory(starObjectForDocument, RecalcStarAllPower.ERecalcStarAllPower.rf_ChangeChartType);
                    rtDocumentViewControl.CtlToolBar.SetHistoryButtonsVisibility();
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }
        }

        /// <summary>
        /// The three layout combo handlers differ only in which MultiDocDef property receives the
        /// selected index: HorizontalAlignment here, and LastOf3Or5Position and VerticalAlignment
        /// in the next two. The index is stored as a raw int.
        /// </summary>
        public async void cmbHorAlignment3th_SelectionChanged(object pmSender, SelectionChangedEventArgs pmE)
        {
            try
            {
                if (pmSender is ComboBox comboBox)
                {
                    int index;
                    try
                    {
                        index = comboBox.SelectedIndex;
                    }
                    catch (Exception)
                    {
                        index = 0;
                    }

                    // The MultiDocDef field is created on first use from the result's own
                    // MultiDocDef.Clone() and then reused, so later changes from any of the three
                    // combos build up on the same object rather than starting again from
                    // ActualAllPowerResult.
                    if (MultiDocDef == null)
                    {
                        MultiDocDef = ActualAllPowerResult.MultiDocDef.Clone();
                    }

                    MultiDocDef.HorizontalAlignment = index;
                    await SetMultiDocDef(MultiDocDef);
                }
            }
            catch (Exception pmException)
            {
                Logger.Log(pmException);
            }
        }

        /// <summary>
        /// Same flow as the horizontal alignment handler, writing the selected index into
        /// LastOf3Or5Position.
        /// </summary>
        public async void cmbPos3th_SelectionChanged(object pmSender, SelectionChangedEventArgs pmE)
        {
            try
            {
                if (pmSender is ComboBox comboBox)
                {
                    int index;
                    try
                    {
                        index = comboBox.SelectedIndex;
                    }
                    catch (Exception)
                    {
                        index = 0;
                    }

                    if (MultiDocDef == null)
                    {
                        MultiDocDef = ActualAllPowerResult.MultiDocDef.Clone();
                    }

                    MultiDocDef.LastOf3Or5Position = index;
                    await SetMultiDocDef(MultiDocDef);
                }
            }
            catch (Exception pmException)
            {
                Logger.Log(pmException);
            }
        }

        /// <summary>
        /// Same flow as the horizontal alignment handler, writing the selected index into
        /// VerticalAlignment.
        /// </summary>
        public async void cmbVerAlignment3th_SelectionChanged(object pmSender, SelectionChangedEventArgs pmE)
        {
            try
            {
                if (pmSender is ComboBox comboBox)
                {
                    int index;
                    try
                    {
                        index = comboBox.SelectedIndex;
                    }
                    catch (Exception)
                    {
                        index = 0;
                    }

                    if (MultiDocDef == null)
                    {
                        MultiDocDef = ActualAllPowerResult.MultiDocDef.Clone();
                    }

                    MultiDocDef.VerticalAlignment = index;
                    await SetMultiDocDef(MultiDocDef);
                }
            }
            catch (Exception pmException)
            {
                Logger.Log(pmException);
            }
        }

        /// <summary>
        /// Hands the MultiDocDef field, not the parameter, to the query helper; every caller in
        /// this class passes that same field, so the two are one object. The history step goes to
        /// the multi-document star object from GetMultiStarObj rather than to the document's star
        /// object, and it stores a Clone of the definition.
        /// </summary>
        private async Task SetMultiDocDef(PresMultiDocDef pmMultiDocDefChanged)
        {
            await rtQueryHelper.SetMultiDocDefChangedAsync(MultiDocDef);
            IStarObj multiStarObj = rtDocumentViewControl.GetMultiStarObj(false);
            if (multiStarObj != null)
            {
                multiStarObj.MultiDocDef = Clone(pmMultiDocDefChanged);
                StarNavigationUtilities.AddHistory(multiStarObj, RecalcStarAllPower.ERecalcStarAllPower.rf_ChangeMultiDocDef);
                rtDocumentViewControl.CtlToolBar.SetHistoryButtonsVisibility();
            }
        }

        /// <summary>
        /// Does nothing when ActualAllPowerResult is null. Otherwise it swaps in the caller's
        /// options, recalculates as rf_SetOptions, and stores a Clone of rtAllPowerResult's whole
        /// TempDataSource as the document's data source.
        /// </summary>
        public async Task PerformAnalyseOptionsChangedAsync(StarAnalysisOptions pmAnalysisOptions)
        {
            try
            {
                if (ActualAllPowerResult != null)
                {
                    ActualAllPowerResult.TempDataSource.AnalysisOptions = pmAnalysisOptions;
                    await rtQueryHelper.StartRecalc(this, ActualAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower.rf_SetOptions, ActualAllPowerResult.TempDataSource, true, false);
                    IStarObj starObjectForDocument = rtDocumentViewControl.GetStarObjectForDocument(true);
                    if (starObjectForDocument != null)
                    {
                        starObjectForDocument.LanravanObj.DataSource = Clone(rtAllPowerResult.TempDataSource);
                        StarNavigationUtilities.AddHistory(starObjectForDocument, RecalcStarAllPower.ERecalcStarAllPower.rf_SetOptions);
                        rtDocumentViewControl.CtlToolBar.SetHistoryButtonsVisibility();
                    }
                }
            }
            catch (Exception pmException)
            {
                Logger.Log(pmException);
            }
        }

        /// <summary>
        /// Writes the new ratio straight into ActualAllPowerResult.GraphDef and recalculates with
        /// rf_SetOptions. The GraphDef snapshot is then recorded under rf_ChangeChartType, so in
        /// the history it is listed with chart changes rather than option changes.
        /// </summary>
        public async Task ComparisonDimRatioChangedAsync(int pmNewDimRatio)
        {
            try
            {
                if (ActualAllPowerResult != null)
                {
                    ActualAllPowerResult.GraphDef.SfComparisonDimRatio = pmNewDimRatio;
                    await rtQueryHelper.StartRecalc(this, ActualAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower.rf_SetOptions, ActualAllPowerResult.TempDataSource, true, false);
                    IStarObj starObjectForDocument = rtDocumentViewControl.GetStarObjectForDocument(true);
                    if (starObjectForDocument != null)
                    {
                        starObjectForDocument.LanravanObj.Graph.GraphDef = Clone(ActualAllPowerResult.GraphDef);
                        StarNavigationUtilities.AddHistory(starObjectForDocument, RecalcStarAllPower.ERecalcStarAllPower.rf_ChangeChartType);
                        rtDocumentViewControl.CtlToolBar.SetHistoryButtonsVisibility();
                    }
                }
            }
            catch (Exception pmException)
            {
                Logger.Log(pmException);
            }
        }
    }
}
