/*
 * Lets the user drill into heatmap regions, and recalculates the document whenever analysis or map
 * options change. A clicked map path or selected custom element gives a region name. DrilldownMap
 * checks that name against the map ranges, pushes the previous region onto a go-back list, finds
 * the matching dataset row, and then either drills the columns through DrillUpOrDownColNeu, shows
 * a message, or sets a page element, before refreshing the map. Most option handlers share one
 * pattern: write the new value into ActualAllPowerResult, await rtQueryHelper.StartRecalc, then
 * add a history entry to the document's star object and update the toolbar's history buttons. The
 * tree options dialog snapshots the map definition and analysis options first, so it can tell
 * whether anything changed before it recalculates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Map;
using DevExpress.Xpf.Map;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Presentation.MainPage;
using GalmeVo.WPF.StaticHelpers;
using SolriNia.WPF.Document;
using SolriNia.WPF.Helpers;
using SolriNia.WPF.MapOptions;
using SolriNia.WPF.Query;
using SolriNia.WPF.Result;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using CalvoVia;
using CalvoVia.AllPower;
using CalvoVia.Controls.Map;
using CalvoVia.MetaInfos;
using CalvoVia.Server;
using BelveRio.Models;
using VelnoNia;
using VelnoNia.CtrlInterfaces;
using VelnoNia.Delegates;
using VelnoNia.PresInterfaces;
using PrinoVia;
using PrinoVia.Helpers;
using Unity;

namespace SolriNia.WPF.Map
{
    public partial class MapViewControl : IMapViewControl
    {
        #region ### common methods ###

        #region ### drilldown-regions in heatmap ###

        /// <summary>
        /// Gets a region name from mapPathIn when it is given, or else from the first selected item
        /// in e. Attributes are tried in the order NAME, NAME_FORMA, name, and a null or whitespace
        /// value falls through to the next one. If no name is found, or both arguments are null,
        /// the method returns with no state changed and no refresh.
        /// </summary>
        private void DrilldownMap(MapPath mapPathIn, MapItemSelectionChangedEventArgs e = null)
        {
            string regionName = null;

            // e is only looked at when mapPathIn is null, so a path always wins over a selection.
            if (mapPathIn != null)
            {
                // The null-conditional chain turns a missing attribute or value into null rather
                // than throwing, so the whitespace check below covers both cases.
                regionName = mapPathIn.Attributes["NAME"]?.Value?.ToString();

                if (string.IsNullOrWhiteSpace(regionName))
                {
                    regionName = mapPathIn.Attributes["NAME_FORMA"]?.Value?.ToString();
                }

                if (string.IsNullOrWhiteSpace(regionName))
                {
                    regionName = mapPathIn.Attributes["name"]?.Value?.ToString();
                }

                if (string.IsNullOrWhiteSpace(regionName))
                {
                    return;
                }
            }
            else if (e != null)
            {
                // Only the first selected item counts, and anything that is not a MapCustomElement
                // becomes null and leads to the return below.
                MapCustomElement mapElement = e.Selection.FirstOrDefault() as MapCustomElement;

                if (mapElement != null)
                {
                    regionName = mapElement.Attributes["NAME"]?.Value?.ToString();

                    if (string.IsNullOrWhiteSpace(regionName))
                    {
                        regionName = mapElement.Attributes["NAME_FORMA"]?.Value?.ToString();
                    }

                    if (string.IsNullOrWhiteSpace(regionName))
                    {
                        regionName = mapElement.Attributes["name"]?.Value?.ToString();
                    }

                    if (string.IsNullOrWhiteSpace(regionName))
                    {
                        return;
                    }
                }
                else
                {
                    return;
                }
            }
            else
            {
                return;
            }

            #region ### check map ranges ###

            // Without a ranges list the method returns before setting the busy flag, so nothing is
            // refreshed.
            if (rtMapDef.MapRangesList != null)
            {
                // The previous region is saved before the field is overwritten, because it is what
                // goes onto the go-back list.
                string lastRegionName = _heatMapLastRegionName;
                _heatMapLastRegionName = GetRegionNameFromRangesList(regionName);

                // If the lookup gives null or empty, the field has already been cleared by the
                // line above, and nothing is pushed onto the go-back list.
                if (string.IsNullOrEmpty(_heatMapLastRegionName))
                {
                    return;
                }

                // The go-back list is created lazily on the first successful lookup.
                if (_goBackRegionName == null)
                {
                    _goBackRegionName = new List<string>();
                }

                // On the first drill there is no previous region, so _defaultRegionName is
                // recorded as the entry to return to; later drills push the region that was active
                // before.
                if (string.IsNullOrEmpty(lastRegionName))
                {
                    _goBackRegionName.Add(_defaultRegionName);
                }
                else
                {
                    _goBackRegionName.Add(lastRegionName);
                }
            }
            else
            {
                return;
            }

            #endregion

            DocumentViewControl.IsBusy = true;

            IStarObj lcObj = rtDocumentViewControl.GetStarObjectForDocument();
            StarMainPage lcMainPage =
                StaticInstances.Container.Resolve<IStarMainPage>() as StarMainPage;

            StarDims lcSlicerDims;
            // The true flag and out parameter return the slicer dimensions; only the first one,
            // lcSlicerDims[0], is used below.
            StarNavigationUtilities.GetColOrRowViewList(rtAllPowerResult.StarDataset,
                lcMainPage.MetaData, true, out lcSlicerDims);

            // Rows are only searched when the first slicer dimension has more than two elements;
            // with exactly two, the loop is skipped and the map is just refreshed.
            if (lcSlicerDims != null && lcSlicerDims.Count > 0 && lcSlicerDims[0].Elements != null && lcSlicerDims[0].Elements.Count > 2)
            {
                // Captions are matched with string.Equals, which is ordinal and case-sensitive, so
                // "Bayern" does not match "bayern".
                foreach (ColRowDefinition lcRow in rtAllPowerResult.StarDataset.Rows)
                {
                    if (!string.IsNullOrEmpty(regionName) && lcRow.Caption.Equals(regionName))
                    {
                        // The first member of the row's MemIdTupel is looked up in the first
                        // slicer dimension; lcSlicerElement is null if that id is not there.
                        StarElement lcSlicerElement = lcSlicerDims[0].GetElementById(lcRow.MemIdTupel[0]);

                        StarElement lcHintElement = null;
                        StarDim lcHintDim = null;
                        // When the row has a hint id, every dimension of the active cube is
                        // searched and the first one that contains it wins; otherwise
                        // lcHintElement and lcHintDim stay null.
                        if (!string.IsNullOrEmpty(lcRow.HintMemId))
                        {
                            foreach (StarDim foundDim in StarNavigationUtilities
                                    .GetActStarCube(rtAllPowerResult.StarDataset
                                        , lcMainPage.MetaData).Dims)
                            {
                                lcHintElement = foundDim.GetElementById(lcRow.HintMemId);

                                if (lcHintElement != null)
                                {
                                    lcHintDim = foundDim;
                                    break;
                                }
                            }
                        }

                        StarDim lcPrimaryDim = lcSlicerDims[0];

                        // With drilldown allowed, the loop always ends at the first matching row,
                        // either at the break below or at the one after the drill, so the
                        // SetPageName branch never runs in this mode.
                        if (rtMapDef.AllowDrillDown)
                        {
                            // The list is known to be non-null here, so this break only fires for
                            // an empty ranges list.
                            if (!(rtMapDef.MapRangesList?.Any() ?? false))
                            {
                                break;
                            }

                            // Drilling only happens when a range with DrilldownLevel 0 exists; otherwise
                            // the user sees the localized NoMapFileFor message with the element
                            // caption.
                            if (rtMapDef.MapRangesList.FirstOrDefault(range => range.DrilldownLevel == 0) is
                                not null)
                            {
                                DrillUpOrDownColNeu(null, lcObj, lcSlicerElement,
                                    lcPrimaryDim, true, lcHintElement, lcHintDim);
                            }
                            else
                            {
                                string lcSorry = string.Format("NoMapFileFor".GetLocalized(),
                                    lcSlicerElement.Caption);

                                // The dialog task is not awaited, so the map refresh below runs
                                // while the message is still showing.
                                _dialogService.ShowDialogWithResultAsync(new DialogPar
                                {
                                    Content = lcSorry,
                                    Title = "LANRAVAN.starlight+",
                                    DialogType = DialogType.OK,
                                    DialogIcon = DialogIcon.Information,
                                    CanMaximize = false,
                                    CanResize = false
                                });
                            }

                            break;
                        }

                        // Without drilldown, each matching row sets the primary dimension's
                        // element to the region name by exact search on the page named in
                        // SetPageName; the loop does not stop after the first match.
                        if (!string.IsNullOrEmpty(rtMapDef.SetPageName))
                        {
                            lcMainPage.SetElementValue(lcPrimaryDim.Caption, regionName,
                                MetaData.ESearchOption.Exact, rtMapDef.SetPageName);
                        }
                    }
                }
            }

            // The refresh runs on every path that passed the range check, whether or not a row
            // matched.
            RefreshMap(false);

            DocumentViewControl.IsBusy = false;
        }

        /// <summary>
        /// Replaces all column subsets with a single subset holding slicerElementIn plus an
        /// optional hint extension, then recalculates, reloads the result view and updates the
        /// history buttons. Because the method is async void, DrilldownMap carries on to RefreshMap
        /// as soon as this reaches its first await. Nothing happens if the data source check fails
        /// or if stardim or slicerElementIn is null.
        /// </summary>
        public async void DrillUpOrDownColNeu(IDocumentViewControl documentPanelIn,
            IStarObj starObjIn, StarElement slicerElementIn, StarDim stardim,
            bool isDrillDown, StarElement hintElementIn = null, StarDim hintDim = null)
        {

            {
                string lcMethod = MethodBase.GetCurrentMethod().Name;

                if (StarNavigationUtilities.DataSourceOk(starObjIn, lcMethod))
                {
                    if (stardim != null)
                    {
                        if (slicerElementIn != null)
                        {
                            // delete all remaining drilled points --> only the next level may be present

                            StarSubsetElement lcSubsetHintElement = new()
                            {
                                Element = slicerElementIn,
                                ElementId = slicerElementIn.ID,
                                Extensions = new StarSubsetElementExtensions(),
                                DimId = stardim.DimId.Clone()
                            };

                            // The hint extension is built and added even when hintElementIn is
                            // null; its ElementId, Dim and DimId are then null through the
                            // null-conditional operators.
                            StarSubsetElementExtension lcRowSubsetHintElement = new(hintDim, hintElementIn)
                            {
                                Element = hintElementIn,
                                ElementId = hintElementIn?.ID,
                                Dim = hintElementIn?.Dim,
                                DimId = hintElementIn?.Dim?.DimId
                            };

                            lcSubsetHintElement.Extensions.Add(lcRowSubsetHintElement);

                            StarDimSubset lcDimSubset = new();

                            // An element with no Dim leaves the subset with its default DimId.
                            if (slicerElementIn.Dim != null)
                            {
                                // The ViewId is set on the cloned DimId and taken from the
                                // element, not from its dimension.
                                lcDimSubset.DimId = slicerElementIn.Dim.DimId.Clone();
                                lcDimSubset.DimId.ViewId = slicerElementIn.ViewId;
                            }

                            lcDimSubset.SubsetElements.Add(lcSubsetHintElement);

                            // After Clear and Add, ColSubsets holds exactly one subset with one
                            // element, so the recalculation only sees this drill target.
                            starObjIn.LanravanObj.DataSource.ColSubsets.Subsets.Clear();
                            starObjIn.LanravanObj.DataSource.ColSubsets.Subsets
                                .Add(lcDimSubset);

                            // The busy label and the recalculation kind below both follow
                            // isDrillDown; DrilldownMap always passes true.
                            string lcRecalcString = isDrillDown
                                ? "DrillDownSpalten".GetLocalized() : "Drillen Spalten".GetLocalized();

                            RecalcStarAllPower.ERecalcStarAllPower lcRecalcStarAllPower =
                                isDrillDown
                                    ? RecalcStarAllPower.ERecalcStarAllPower.DrillDownCols
                                    : RecalcStarAllPower.ERecalcStarAllPower.DrillUpCols;

                            StarNavigationUtilities.GetBusyAnSaveListAndRecalcRefreshOrDontRefresh(
                                documentPanelIn, starObjIn, lcRecalcStarAllPower, lcRecalcString, null, false);

                            // The result view is rebuilt from the AllPowerData held on the star
                            // object, using the document's toolbox.
                            await rtResultViewControl.UpdateContentControlAsync
                                (starObjIn.LanravanObj.AllPowerData,
                                    DocumentViewControl.CtlToolBox, false);

                            rtDocumentViewControl.CtlToolBar.SetHistoryButtonsVisibility();
                        }
                    }
                }
            }


        }
        #endregion

        //message from DocumentPanel --> Cube is changed
        public void CubeChanged(AllPowerResult pmAllPowerResult)
        {
            // Stores the new result on the document object, and copies the cube id and the row and
            // column subsets from its TempDataSource into the live data source before recording
            // LoadCube history.
            IStarObj lcObj = rtDocumentViewControl.GetStarObjectForDocument();

            lcObj.LanravanObj.AllPowerData = pmAllPowerResult;

            lcObj.LanravanObj.DataSource.CubeId = pmAllPowerResult.CubeID;
            lcObj.LanravanObj.DataSource.RowSubsets = pmAllPowerResult.TempDataSource.RowSubsets;
            lcObj.LanravanObj.DataSource.ColSubsets = pmAllPowerResult.TempDataSource.ColSubsets;

            StarNavigationUtilities.AddHistory(lcObj, RecalcStarAllPower.ERecalcStarAllPower
                .LoadCube);

            rtDocumentViewControl.CtlToolBar.SetHistoryButtonsVisibility();
        }

        public async Task AttributesFromAnalysysChanged(AllPowerResult pmAllPowerResult)
        {
            // TempDataSource is replaced on the current result and on the document's star object
            // before the recalculation, so both see the new attributes.
            rtAllPowerResult.TempDataSource = pmAllPowerResult.TempDataSource;
            rtDocumentViewControl.SetCurrentStarObjTempDataSoucre(rtAllPowerResult.TempDataSource);

            await rtQueryHelper.StartRecalc(this, pmAllPowerResult,
                RecalcStarAllPower.ERecalcStarAllPower.RefreshAttributes,
                rtAllPowerResult.TempDataSource, true);

            // History is recorded only when a star object exists for the document.
            IStarObj lcObj = rtDocumentViewControl.GetStarObjectForDocument();
            if (lcObj != null)
            {
                StarNavigationUtilities.AddHistory(lcObj, RecalcStarAllPower.ERecalcStarAllPower.RefreshAttributes);
                rtDocumentViewControl.CtlToolBar.SetHistoryButtonsVisibility();
            }
        }

        public async Task AnalysisDataOptionsChanged(StarAnalysisOptions pmAnalysisOptions)
        {
            // The whole options object is replaced, not merged, before the recalculation reads it.
            ActualAllPowerResult.TempDataSource.AnalysisOptions = pmAnalysisOptions;

            await rtQueryHelper.StartRecalc(this, ActualAllPowerResult,
                RecalcStarAllPower.ERecalcStarAllPower.RefreshAnalysisData,
                ActualAllPowerResult.TempDataSource, true);

            //set to history
            IStarObj lcObj = rtDocumentViewControl.GetStarObjectForDocument(true);
            // This and the scale and decimal handlers call GetStarObjectForDocument with true,
            // unlike the period handler.
            if (lcObj != null)
            {
                // The history entry takes a clone of the options on rtAllPowerResult after the
                // recalculation, not of the argument.
                lcObj.LanravanObj.DataSource.AnalysisOptions =
                    ProtobufHelper.Clone(rtAllPowerResult.TempDataSource.AnalysisOptions);
                StarNavigationUtilities.AddHistory(lcObj, RecalcStarAllPower.ERecalcStarAllPower
                    .RefreshAnalysisData);

                rtDocumentViewControl.CtlToolBar.SetHistoryButtonsVisibility();
            }
        }

        public async Task<string> Update(AllPowerResult pmAllPowerResult)
        {
            try
            {
                // Returns Init's string; if any exception is thrown, it is logged and an empty
                // string is returned instead.
                return await Init(rtDocumentViewControl, rtResultViewControl, pmAllPowerResult,
                    rtStarHelper, rtQueryHelper);
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return "";
            }
        }

        #region ### analysis options changed ###

        public async Task AnalysisScaleOptionsChanged(StarAnalysisOptions pmAnalysisOptions)
        {
            // Same flow as the data options handler, but recalculates with DataScale and records
            // it under that kind in history.
            ActualAllPowerResult.TempDataSource.AnalysisOptions = pmAnalysisOptions;

            await rtQueryHelper.StartRecalc(this, ActualAllPowerResult,
                RecalcStarAllPower.ERecalcStarAllPower.DataScale,
                ActualAllPowerResult.TempDataSource, true);


            //set to history
            IStarObj lcObj = rtDocumentViewControl.GetStarObjectForDocument(true);
            if (lcObj != null)
            {
                lcObj.LanravanObj.DataSource.AnalysisOptions =
                    ProtobufHelper.Clone(rtAllPowerResult.TempDataSource.AnalysisOptions);
                StarNavigationUtilities.AddHistory(lcObj, RecalcStarAllPower.ERecalcStarAllPower
                    .DataScale);

                rtDocumentViewControl.CtlToolBar.SetHistoryButtonsVisibility();
            }
        }

        public async Task AnalysisDecimalPlacesChanged(StarAnalysisOptions pmAnalysisOptions)
        {
            // Only the Decimals value is taken from the argument and stored as NumberDecimals; the
            // rest of pmAnalysisOptions is ignored.
            ActualAllPowerResult.TempDataSource.NumberDecimals = pmAnalysisOptions.Decimals;

            await rtQueryHelper.StartRecalc(this, ActualAllPowerResult,
                RecalcStarAllPower.ERecalcStarAllPower.DataDecimalPlaces,
                ActualAllPowerResult.TempDataSource, true);


            //set to history
            IStarObj lcObj = rtDocumentViewControl.GetStarObjectForDocument(true);
            if (lcObj != null)
            {
                // The history entry still stores the full analysis options, not just the decimal
                // count.
                lcObj.LanravanObj.DataSource.AnalysisOptions =
                    ProtobufHelper.Clone(rtAllPowerResult.TempDataSource.AnalysisOptions);
                StarNavigationUtilities.AddHistory(lcObj, RecalcStarAllPower.ERecalcStarAllPower.DataDecimalPlaces);

                rtDocumentViewControl.CtlToolBar.SetHistoryButtonsVisibility();
            }
        }

        public async Task MapDefChanged(PresMapDef pmMapDef)
        {
            // The new map definition is assigned before the recalculation that reads it, and
            // history is then recorded on whatever GetStarObjectForDocument returns, without a
            // null check.
            ActualAllPowerResult.MapDef = pmMapDef;

            await rtQueryHelper.StartRecalc(this, ActualAllPowerResult,
                RecalcStarAllPower.ERecalcStarAllPower.MapDefinition,
                ActualAllPowerResult.TempDataSource, true);

            //set to history
            StarNavigationUtilities.AddHistory(rtDocumentViewControl.GetStarObjectForDocument()
                , RecalcStarAllPower.ERecalcStarAllPower.MapDefinition);

            rtDocumentViewControl.CtlToolBar.SetHistoryButtonsVisibility();
        }
        public async Task AnalysisPeriodOptionsChanged(StarAnalysisOptions pmAnalysisPeriodOptions)
        {
            // Unlike the other handlers, the history entry below clones the argument itself rather
            // than the options held on rtAllPowerResult.
            ActualAllPowerResult.TempDataSource.AnalysisOptions = pmAnalysisPeriodOptions;

            await rtQueryHelper.StartRecalc(this, ActualAllPowerResult,
                RecalcStarAllPower.ERecalcStarAllPower.AnalysisPeriod,
                ActualAllPowerResult.TempDataSource, true);


            //set to history
            IStarObj lcObj = rtDocumentViewControl.GetStarObjectForDocument();
            if (lcObj != null)
            {
                lcObj.LanravanObj.DataSource.AnalysisOptions = ProtobufHelper.Clone(pmAnalysisPeriodOptions);
                StarNavigationUtilities.AddHistory(lcObj, RecalcStarAllPower.ERecalcStarAllPower
                    .AnalysisPeriod);

                rtDocumentViewControl.CtlToolBar.SetHistoryButtonsVisibility();
            }
        }

        #endregion

        #region TreeOptionsHelper

        /// <summary>
        /// Opens the tree options dialog, and on OK recalculates only if the map definition or the
        /// analysis options changed. Exceptions that reach the catch are logged and not rethrown,
        /// so callers always see a completed task.
        /// </summary>
        public async Task TreeNavigatorOptionsHelperAsync(bool canChangeDatabase = true)
        {
            try
            {
                StarGenSettings lcStarGenSettings = new StarGenSettings();
                // When rtStarHelper exists, its StarGenSettings instance is handed to the dialog;
                // otherwise a new default instance is used.
                if (rtStarHelper != null)
                {
                    lcStarGenSettings = rtStarHelper.StarGenSettings;
                    lcStarGenSettings.Clone();
                }

                // Missing translation lists for the footnote and titles are filled with
                // LanguagesHelper.CreateEmptyStrings, so they are non-null when the options
                // control opens.
                if (ActualAllPowerResult.MapDef.FootNoteTranslations == null)
                {
                    ActualAllPowerResult.MapDef.FootNoteTranslations =
                        LanguagesHelper.CreateEmptyStrings();
                }

                if (ActualAllPowerResult.MapDef.Title1Translations == null)
                {
                    ActualAllPowerResult.MapDef.Title1Translations =
                        LanguagesHelper.CreateEmptyStrings();
                }

                if (ActualAllPowerResult.MapDef.TitleAdditionalTranslations == null)
                {
                    ActualAllPowerResult.MapDef.TitleAdditionalTranslations =
                        LanguagesHelper.CreateEmptyStrings();
                }


                // True when either the columns or the rows use ultimate mode.
                bool useUltimate = ActualAllPowerResult.TempDataSource.UseUltimateCols ||
                                   ActualAllPowerResult.TempDataSource.UseUltimateRows
                                   ? true
                                   : false;
                // Key figure names are collected from the Values of ListKeyFigures in enumeration
                // order; an empty or null collection gives an empty list.
                List<string> kennzahlen = new List<string>();
                if (colsInfo.ListKeyFigures != null)
                {
                    if (colsInfo.ListKeyFigures?.Count > 0)
                    {
                        foreach (var keyFigure in colsInfo.ListKeyFigures.Values)
                        {
                            kennzahlen.Add(keyFigure);
                        }
                    }
                }

                await _dispatcher.RunAsync(async () =>
                {
                    // These snapshots are taken before the dialog opens, so the later comparison
                    // sees the state from before the user's edits.
                    StarAnalysisOptions analysisOptionsBefore =
                        ProtobufHelper.Clone<StarAnalysisOptions>(ActualAllPowerResult.TempDataSource.AnalysisOptions);
                    PresMapDef mapDefBefore = ProtobufHelper.Clone<PresMapDef>(rtMapDef);

                    MapOptionsControlTreeNavigator lcTreeOptionsControl =
                        new MapOptionsControlTreeNavigator(rtMapDef, useUltimate,
                        kennzahlen, DocumentViewControl, rtAllPowerResult, rtStarHelper, lcStarGenSettings);

                    lcTreeOptionsControl.Init();


                    string lcDocumentName = ActualAllPowerResult.StarDataset.DocumentName;
                    // A document with no name gets the localized Options caption as its dialog
                    // title.
                    if (string.IsNullOrEmpty(lcDocumentName))
                    {
                        lcDocumentName = "Options".GetLocalized();
                    }

                    lcTreeOptionsControl.SetTitle(lcDocumentName);

                    // The numeric arguments set the dialog size, and only an OK result applies
                    // anything; cancel leaves every field and toolbar state as it was.
                    if (await _dialogService.ShowDialogWithResultAsync(lcTreeOptionsControl,
                            "AcceptChanges".GetLocalized(), "cancel".GetLocalized(), 950, 660, null, 500,
                            950) == DialogResult.OK)
                    {
                        lcTreeOptionsControl.UpdateOptions();


                        // The code treats a true result from CompareAllMembers as a change between
                        // the snapshot and the edited value.
                        bool analysisOptionsChanged = ProtobufHelper.CompareAllMembers<StarAnalysisOptions>(
                            analysisOptionsBefore, lcTreeOptionsControl.AllPowerResult.TempDataSource
                                .AnalysisOptions);

                        if (ProtobufHelper.CompareAllMembers<PresMapDef>(mapDefBefore,
                                lcTreeOptionsControl.MapDef)
                            || analysisOptionsChanged)
                        {
                            // The edited map definition is taken from the options control before
                            // the recalculation uses it.
                            rtAllPowerResult.MapDef = lcTreeOptionsControl.MapDef;
                            // Pivot is disabled while either ultimate flag is set and enabled
                            // otherwise.
                            if (rtAllPowerResult.TempDataSource.UseUltimateCols ||
                                rtAllPowerResult.TempDataSource.UseUltimateRows)
                            {
                                rtMapToolBox.CtlQueryToolBar.EnableOrDisablePivot(false);
                            }
                            else
                            {
                                rtMapToolBox.CtlQueryToolBar.EnableOrDisablePivot(true);
                            }

                            await rtQueryHelper.SetMapDefChanged(this, rtAllPowerResult,
                                rtAllPowerResult.MapDef, true);
                            IStarObj documentObject = rtDocumentViewControl.GetStarObjectForDocument();
                            if (documentObject != null)
                            {
                                // The document object gets clones of the new map definition and of
                                // the whole result before MapDefinition history is recorded.
                                documentObject.LanravanObj.Map.MapDef =
                                    ProtobufHelper.Clone(rtAllPowerResult.MapDef);
                                documentObject.LanravanObj.AllPowerData = ProtobufHelper.Clone(rtAllPowerResult);
                                StarNavigationUtilities.AddHistory(documentObject,
                                    RecalcStarAllPower.ERecalcStarAllPower.MapDefinition);

                                rtDocumentViewControl.CtlToolBar.SetHistoryButtonsVisibility();
                            }
                        }

                        // After every OK, changed or not, the ultimate designer is shown and
                        // enabled.
                        rtMapToolBox.CtlQueryToolBar.VisibleUltimateDesigner(true);
                        rtMapToolBox.CtlQueryToolBar.EnableOrDisableUltimateDesigner(true);
                    }
                });
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }
        }

        #endregion

        #region ### map control actions ###

        private void MapPopupOnOpened(object sender, EventArgs e)
        {
            if (MapPopup.Child is UserControl lcUc)
            {
                // Centres the popup horizontally; for example, with the control 800 wide and the
                // child 300 wide, the offset is 250, and the vertical offset is fixed at 50.
                MapPopup.HorizontalOffset = (ActualWidth - lcUc.ActualWidth) / 2;
                MapPopup.VerticalOffset = 50;
            }
        }

        private void MapMouseDown(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Setting StaysOpen to false lets the WPF popup close on the next click outside it.
            MapPopup.StaysOpen = false;
        }

        public void SetNewSize(double width, double height)
        {
        }

        public void SetWidthAndHeight(double width, double height)
        {
            this.Width = width;
            this.Height = height;
        }
        #endregion

        #region ### IViewControl implementation ###

        public IDocumentViewControl GetDocumentView()
        {
            // Falls back to the query helper when no document view field is set.
            return rtDocumentViewControl ?? rtQueryHelper.GetDocumentView();
        }

        /// <summary>
        /// Calls Excel for one data view of the actual document. 
        /// </summary> 
        public async Task CallExcelAsync(string documentName, bool createStaticIn, object sender)
        {
            try
            {
                // The Excel export is built from rtAllPowerResult; any exception is logged and not
                // rethrown.
                ServerAction lcServerAction = ExcelHelper.CreateXlsServerAction(rtAllPowerResult, false);

                // The connector is resolved from the container and cast with as, so a different
                // IWcfConnector implementation would be passed as null.
                await ExcelHelper.CreateXls(StaticInstances.Container.Resolve<IWcfConnector>() as WcfConnector,
                    rtAllPowerResult, lcServerAction,
                    true, false, createStaticIn, false, false, false, false, true);
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }
        }

        public bool IsBarOrGantType(EChartType pmChartType)
        {
            // The map view reports no chart type as a bar or Gantt type.
            return false;
        }

        #endregion

        #endregion

        #region ### events ###

        private void FitToPage_Click(object sender, RoutedEventArgs e)
        {
            // Zooms to the items of the main layer only, with a padding factor of 0.15.
            mapControl.ZoomToFitLayerItems(new LayerBase[] { _mainMapLayer }, 0.15);
        }

        private void ToggleLablesOnOff_Click(object pmSender, RoutedEventArgs pmE)
        {
            // Switches between Visible and Hidden; any mode other than Visible becomes Visible.
            _mainMapLayer.ShapeTitleOptions.VisibilityMode =
                _mainMapLayer.ShapeTitleOptions.VisibilityMode == VisibilityMode.Visible ? VisibilityMode.Hidden : VisibilityMode.Visible;
        }

        #endregion

    }


}
