/*
 * Builds the chart control's right-click menus and carries out what their entries do. Each builder
 * (axis, chart element, legend, background, runtime) creates a new ContextMenu and adds entries
 * one by one through the enum-based AddMenuItem. AddMenuItem takes each caption from the fields
 * that LocalizeContextMenu filled and attaches the matching click handler below. Handlers that
 * change the graph definition edit rtGraphDef and then call UpdateTheGraphDefAndHistory to publish
 * the change and record a history step. Other handlers drill, recalculate or open subset dialogs
 * through rtQueryHelper, rtDocumentViewControl and rtResultViewControl. Most row-based handlers
 * read the row from rtRowColumnIndex and use row 0 when that index is out of range.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using SolriNia.WPF.Helpers;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using BelveRio.Models;
using VelnoNia;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using Unity;
using UiHelper = GalmeVo.WPF.CommonControls.Helpers.UiHelper;
using AdhocUiHelper = SolriNia.WPF.Helpers.UiHelper;

namespace SolriNia.WPF.Graphic
{
    public partial class GraphicViewControl
    {
        /// <summary>
        /// Returns the text of the first comment in CommentText whose Row and Col both match. The
        /// search is a linear scan, so with duplicates the earliest entry wins.
        /// </summary>
        public string GetCommentStatic(int rowIndex, int colIndex)
        {
            // A null or empty list skips the scan, and the method falls through to the
            // empty-string result.
            if (CommentText?.Count > 0)
            {
                foreach (var textItem in CommentText)
                {
                    if (textItem.Row == rowIndex && textItem.Col == colIndex)
                    {
                        return textItem.Text;
                    }
                }
            }

            // An empty string, not null, means no comment exists for this cell, so callers can use
            // the result without a null check.
            return "";
        }

        /// <summary>
        /// Writes a cell comment into rtAllPowerResult.StarDataset.CommentText. It overwrites the
        /// first entry with the same Row and Col, or appends a new entry when none matches. When
        /// rtAllPowerResult is null, nothing is stored.
        /// </summary>
        private void SetComment(int rowIndex, int colIndex, string comment)
        {
           
            var lcFound = false;
            // The scan runs only when the list exists and has entries. Otherwise lcFound stays
            // false and the append branch below handles the cell.
            if (rtAllPowerResult?.StarDataset?.CommentText?.Count > 0)
            {
                foreach (var textItem in rtAllPowerResult.StarDataset.CommentText)
                {
                    if (textItem.Row == rowIndex && textItem.Col == colIndex)
                    {
                        textItem.Text = comment;
                        lcFound = true;
                        // Stopping at the first hit keeps one update per call, even if the list
                        // holds more than one entry for the same cell.
                        break;
                    }
                }
            }

            if (!lcFound)
            {
                // New entries always get Comp 0. Only Row, Col and Text come from the caller.
                var lcMkKDataText = new LanravanDataText {Row = rowIndex, Col = colIndex, Comp = 0, Text = comment};
                if (rtAllPowerResult != null)
                {
                    // The comment list is created on the first comment, so a dataset with no
                    // comments yet still accepts one.
                    if (rtAllPowerResult?.StarDataset?.CommentText == null)
                    {
                        rtAllPowerResult.StarDataset.CommentText = new List<LanravanDataText>();
                    }

                    rtAllPowerResult.StarDataset.CommentText.Add(lcMkKDataText);
                }
            }
        }

        /// <summary>
        /// Removes the comment stored for a cell. It deletes by index and then breaks, so only the
        /// first entry with that Row and Col is removed; a missing or empty list leaves everything
        /// unchanged.
        /// </summary>
        private void DeleteComment(int rowIndex, int colIndex)
        {
            if (rtAllPowerResult?.StarDataset?.CommentText?.Count > 0)
            {
                for (var index = 0; index < rtAllPowerResult.StarDataset.CommentText.Count; index++)
                {
                    var textItem = rtAllPowerResult.StarDataset.CommentText[index];
                    if (textItem.Row == rowIndex && textItem.Col == colIndex)
                    {
                        // Breaking right after RemoveAt avoids continuing the index loop over a
                        // list that has just shifted.
                        rtAllPowerResult.StarDataset.CommentText.RemoveAt(index);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Loads every context-menu caption into the rt*String fields that AddMenuItem reads when a
        /// menu is built. Because menus copy the caption at build time, a language change only
        /// shows in menus built after this call.
        /// </summary>
        public void LocalizeContextMenu()
        {
            try
            {
                // If a lookup throws, the catch below only logs it. Captions assigned before the
                // failing line keep their new values, and the later ones keep their old values.
                rtCommentString = "Comment".GetLocalized();
                rtDrillDownRowsString = "DrilldownRows".GetLocalized();
                rtDrillUpRowsString = "DrillUpRows".GetLocalized();
                rtDrillUpColumnsString = "DrillUpColumns".GetLocalized();
                rtDrillDownColumnString = "DrillDownCol".GetLocalized();
                rtRecalculateString = "Recalculate".GetLocalized();
                rtOptionsDotDotDotString = "OptionsDotDotDot".GetLocalized();
                rtColSubsetDotDotDotString = "ColumnSubsetDotDotDot".GetLocalized();
                rtRowSubsetDotDotDotString = "RowSubsetDotDotDot".GetLocalized();
                rtHideShowDataLabelForRowString = "HideShowDataLabels".GetLocalized();
                rtHideShowAllDataLabelsString = "HideShowAllDataLabels".GetLocalized();
                rtCallAdhocFromRuntimeString = "AdhocAnalyse".GetLocalized();
                rtResetZoomingString = "ResetZooming".GetLocalized();
                rtShowTablePopupString = "ShowTablePopup".GetLocalized();

                //set all context menus to null to create them newly
                rtContextMenuYAxis = null;
                // Clearing the cached menus forces the next right-click to build them again with
                // the new captions.
                rtContextMenuGraphElement = null;
                rtContextMenuChartBackground = null;

                // The saved-subset captions are read later than the others but are used the same
                // way by AddSavedSubsetMenu.
                rtSavedColSubsetDotDotDotString = "SavedColumnSubsetDotDotDot".GetLocalized();
                rtSavedRowSubsetDotDotDotString = "SavedRowSubsetDotDotDot".GetLocalized();
            }
            catch (Exception e)
            {
                Logger.Log(e);
            }
        }

        /// <summary>
        /// Appends the entry of the given kind, with its localized caption and click handler, to
        /// the menu that was passed in and returns it. The deviant chart type entry opens a
        /// submenu with the row chart types and the two reset entries.
        /// </summary>
        private ContextMenu AddMenuItem(ContextMenu pmContextMenu, EMenuItemType pmMenuItemType)
        {
            // Each case appends its entries to pmContextMenu and the same instance is returned, so
            // callers can chain calls. An enum value with no case adds nothing.
            switch (pmMenuItemType)
            {
                case EMenuItemType.DrillUpRow:
                    AddMenuItem(pmContextMenu.Items, rtDrillUpRowsString, MenuItemDrillUpRow_ClickAsync);
                    break;
                case EMenuItemType.DrillUpCol:
                    AddMenuItem(pmContextMenu.Items, rtDrillUpColumnsString, MenuItemDrillUpColumns_ClickAsync);
                    break;
                case EMenuItemType.DrillDownRow:
                    AddMenuItem(pmContextMenu.Items, rtDrillDownRowsString, MenuItemDrillDownRow_ClickAsync);
                    break;
                case EMenuItemType.DrillDownCol:
                    // Column drill-down uses DrillDownClick_AsyncVoid rather than a dedicated menu
                    // handler like the row entries.
                    AddMenuItem(pmContextMenu.Items, rtDrillDownColumnString, DrillDownClick_AsyncVoid);
                    break;
                case EMenuItemType.Recalculate:
                    // Passing Refresh as a RoutedEventHandler selects the (object,
                    // RoutedEventArgs) overload, which always recalculates. The char overload,
                    // which changes font size, is not used here.
                    AddMenuItem(pmContextMenu.Items, rtRecalculateString, Refresh);
                    break;
                case EMenuItemType.Options:
                    AddMenuItem(pmContextMenu.Items, rtOptionsDotDotDotString, OpenGraphOptions);
                    break;
                case EMenuItemType.RowSubset:
                    AddMenuItem(pmContextMenu.Items, rtRowSubsetDotDotDotString, OpenRowSubsetDesigner);
                    break;
                case EMenuItemType.ColSubset:
                    AddMenuItem(pmContextMenu.Items, rtColSubsetDotDotDotString, OpenColumnSubsetDesigner);
                    break;
                case EMenuItemType.HideShowDataLabelForRow:
                    AddMenuItem(pmContextMenu.Items, rtHideShowDataLabelForRowString, HideShowDataLabelForRow);
                    break;
                case EMenuItemType.HideShowAllDataLabels:
                    AddMenuItem(pmContextMenu.Items, rtHideShowAllDataLabelsString, HideShowAllDataLabels);
                    break;
                case EMenuItemType.CallAdhoc:
                    AddMenuItem(pmContextMenu.Items, rtCallAdhocFromRuntimeString, AdHocAnalysisItemOnClick);
                    break;
                case EMenuItemType.DeviantChartTypeForSingleRow:
                    // The deviant entry is a submenu and not a plain item. Each child sets one
                    // chart type for the current row, and the two reset entries after the
                    // separator undo those settings.
                    var lcDeviantMenuItem = new MenuItem { Header = "DeviantChartTypeForSingleRow".GetLocalized() };
                    AddMenuItem(lcDeviantMenuItem.Items, "Lines".GetLocalized(), MenuItemDeviantChartTypeLine_Click);
                    AddMenuItem(lcDeviantMenuItem.Items, "Curve".GetLocalized(), MenuItemDeviantChartTypeCurve_Click);
                    AddMenuItem(lcDeviantMenuItem.Items, "Stair".GetLocalized(), MenuItemDeviantChartTypeStair_Click);
                    AddMenuItem(lcDeviantMenuItem.Items, "Bar".GetLocalized(), MenuItemDeviantChartTypeBar_Click);
                    AddMenuItem(lcDeviantMenuItem.Items, "DashedLine".GetLocalized(), MenuItemDeviantChartTypeDashedLine_Click);
                    AddMenuItem(lcDeviantMenuItem.Items, "DottedLine".GetLocalized(), MenuItemDeviantChartTypeDottedLine_Click);
                    lcDeviantMenuItem.Items.Add(UiHelper.GetCustomContextMenuSeparator());
                    AddMenuItem(lcDeviantMenuItem.Items, "Reset".GetLocalized(), MenuItemDeviantChartTypeReset_Click);
                    AddMenuItem(lcDeviantMenuItem.Items, "ResetAll".GetLocalized(), MenuItemDeviantChartTypeResetAll_Click);
                    pmContextMenu.Items.Add(lcDeviantMenuItem);
                    break;
                case EMenuItemType.Comment:
                    AddMenuItem(pmContextMenu.Items, rtCommentString, EditCommentAsync);
                    break;
                case EMenuItemType.ResetZooming:
                    AddMenuItem(pmContextMenu.Items, rtResetZoomingString, MenuItemResetZooming_Click);
                    break;
                case EMenuItemType.HideShowDataForRow:
                    // This caption is looked up at build time, unlike most entries, which use a
                    // field filled by LocalizeContextMenu.
                    AddMenuItem(pmContextMenu.Items, "HideShowDataForRow".GetLocalized(), HideShowDataForRow);
                    break;
                case EMenuItemType.SavedRowSubset:
                    AddMenuItem(pmContextMenu.Items, rtSavedRowSubsetDotDotDotString, OpenSavedRowSubsetDialog);
                    break;
                case EMenuItemType.SavedColSubset:
                    AddMenuItem(pmContextMenu.Items, rtSavedColSubsetDotDotDotString, OpenSavedColumnSubsetDialog);
                    break;
                case EMenuItemType.ShowTablePopup:
                    AddMenuItem(pmContextMenu.Items, rtShowTablePopupString, MenuItemShowTablePopup_Click);
                    break;
            }

            return pmContextMenu;
        }

        /// <summary>
        /// Creates one MenuItem with the given header, subscribes the handler to its Click event
        /// and appends it to the given collection, which may be a menu's Items or a submenu's
        /// Items.
        /// </summary>
        private static void AddMenuItem(ItemCollection pmItems, string pmHeader, RoutedEventHandler pmClick)
        {
            var lcMenuItem = new MenuItem { Header = pmHeader };
            lcMenuItem.Click += pmClick;
            pmItems.Add(lcMenuItem);
        }

        /// <summary>
        /// Adds the saved-subset entries after the subset designers. A relational dataset gets
        /// none. A row entry is added only when ultimate rows are off and exactly one row subset
        /// exists, and the column entry follows the same rule. For example, with UseUltimateRows
        /// false and 2 row subsets, no saved row entry appears.
        /// </summary>
        private ContextMenu AddSavedSubsetMenu(ContextMenu lcContextMenu)
        {
            var lcMenuAdded = false;
            // Relational datasets return early with the menu unchanged, so no trailing separator
            // is added for them.
            if (rtAllPowerResult.StarDataset.IsRelational)
            {
                return lcContextMenu;
            }

            if (rtAllPowerResult?.TempDataSource.UseUltimateRows == false)
            {
                if (rtAllPowerResult?.TempDataSource.RowSubsets.Subsets.Count == 1)
                {
                    lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.SavedRowSubset);
                    lcMenuAdded = true;
                }
            }

            if (rtAllPowerResult?.TempDataSource.UseUltimateCols == false)
            {
                if (rtAllPowerResult?.TempDataSource.ColSubsets.Subsets.Count == 1)
                {
                    lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.SavedColSubset);
                    lcMenuAdded = true;
                }
            }

            // The separator is added only when at least one saved entry was appended, so no empty
            // group is left between separators.
            if (lcMenuAdded)
            {
                lcContextMenu.Items.Add(UiHelper.GetCustomContextMenuSeparator());
            }

            return lcContextMenu;
        }


        /// <summary>
        /// Opens the table popup for the current result. It builds a GraphicPopupModel with the
        /// document's theme item, attaches rtAllPowerResult and hands the model to DoPopup.
        /// </summary>
        private async void MenuItemShowTablePopup_Click(object sender, RoutedEventArgs e)
        {
            var lcGraphicPopupModel = new GraphicPopupModel(rtDocumentViewControl.LanravanThemeItem);
            lcGraphicPopupModel.AllPowerResult = rtAllPowerResult;
            await DoPopup(lcGraphicPopupModel, null);
        }

        /// <summary>
        /// Drills down on the clicked row and then tells the document view control, so the document
        /// stays in step with the drill done here. Any exception is logged and not rethrown,
        /// because an async void handler cannot report errors to its caller.
        /// </summary>
        private async void MenuItemDrillDownRow_ClickAsync(object sender, RoutedEventArgs e)
        {
            try
            {
                // An index outside 0..Rows.Length-1 is replaced by 0. For example, with 5 rows and
                // index 7, the drill runs on row 0.
                if (rtRowColumnIndex.RowIndex < 0 || rtRowColumnIndex.RowIndex >= rtAllPowerResult.StarDataset.Rows.Length)
                {
                    rtRowColumnIndex.RowIndex = 0;
                }
        
                await ProcRowDrill(rtRowColumnIndex, RecalcStarAllPower.ERecalcStarAllPower.DrillDown);
                // This sync is awaited only after ProcRowDrill finishes, so it sees the drilled
                // state and the subset fields set for the drill.
                await rtDocumentViewControl.SyncDrillDownFromRuntime(rtQueryHelper, GraphicObj, null, rtStarDimSubsetForDrillDownRow, rtStarDimSubsetForDrillDownCol, true, RecalcStarAllPower.ERecalcStarAllPower.DrillDown);
            }
            catch (Exception exception)
            {
                Logger.Log(exception);
            }
        }

        /// <summary>
        /// Resets zoom and pan by attaching a new ChartZoomPanBehavior to rtChart and calling Reset
        /// on it. A full refresh follows so the chart is drawn again at its default range.
        /// </summary>
        private void MenuItemResetZooming_Click(object sender, RoutedEventArgs e)
        {
            var lcZoomPanbehavior = new Syncfusion.UI.Xaml.Charts.ChartZoomPanBehavior();
            rtChart.Behaviors.Add(lcZoomPanbehavior);
            lcZoomPanbehavior.Reset();
            Refresh(null, null);
        }

        private void MenuItemDeviantChartTypeStair_Click(object sender, RoutedEventArgs e)
        {
            // A null ActHideDataPointLabelForRow makes ChangeChartTpyeForRow take the row from
            // rtRowColumnIndex instead.
            ChangeChartTpyeForRow(rtGraphDef.ActHideDataPointLabelForRow, EChartType.Stair);
        }

        private void MenuItemDeviantChartTypeBar_Click(object sender, RoutedEventArgs e)
        {
            ChangeChartTpyeForRow(rtGraphDef.ActHideDataPointLabelForRow, EChartType.Bar);
        }

        private void MenuItemDeviantChartTypeDashedLine_Click(object sender, RoutedEventArgs e)
        {
            ChangeChartTpyeForRow(rtGraphDef.ActHideDataPointLabelForRow, EChartType.DashedLine);
        }

        private void MenuItemDeviantChartTypeDottedLine_Click(object sender, RoutedEventArgs e)
        {
            ChangeChartTpyeForRow(rtGraphDef.ActHideDataPointLabelForRow, EChartType.DottedLine);
        }

        /// <summary>
        /// Common tail of every graph-definition edit. It reports the changed rtGraphDef through
        /// rtQueryHelper, then stores a clone in the document's star object, adds a history step
        /// and updates the toolbar's history buttons.
        /// </summary>
        private async Task UpdateTheGraphDefAndHistory()
        {
            await rtQueryHelper.SetGraphDefChanged(this, rtAllPowerResult, rtGraphDef, rtDocumentViewControl.ActualInstanceId, true);

            // When the document has no star object, the change is still applied, but nothing is
            // stored in the document and no history step is added.
            var lcIStarObj = rtDocumentViewControl.GetStarObjectForDocument(true);
            if (lcIStarObj != null)
            {
                // Storing a clone means later edits to rtGraphDef do not change the definition
                // already saved with this history step.
                lcIStarObj.LanravanObj.Graph.GraphDef = rtGraphDef.Clone();

                StarNavigationUtilities.AddHistory(lcIStarObj, RecalcStarAllPower.ERecalcStarAllPower.CtlGraphPropTreeMenu);
                rtDocumentViewControl.CtlToolBar.SetHistoryButtonsVisibility();
            }
        }

        /// <summary>
        /// Removes the deviant chart type of the row last chosen through the menu, identified by
        /// ActHideDataPointLabelForRow. Other rows keep their deviant types.
        /// </summary>
        private async void MenuItemDeviantChartTypeReset_Click(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < rtGraphDef.ChartTypeDeviant?.Count; i++)
            {
                if (rtGraphDef.ChartTypeDeviant[i].ElementId.Equals(rtGraphDef.ActHideDataPointLabelForRow))
                {
                    rtGraphDef.ChartTypeDeviant.RemoveAt(i);
                }
            }

            await UpdateTheGraphDefAndHistory();
        }

        private async void MenuItemDeviantChartTypeResetAll_Click(object sender, RoutedEventArgs e)
        {
            // After clearing, a new empty list is assigned. This also covers the case where
            // ChartTypeDeviant was null and Clear was skipped.
            rtGraphDef.ChartTypeDeviant?.Clear();
            rtGraphDef.ChartTypeDeviant = new List<DeviantChartType>();
        
            await UpdateTheGraphDefAndHistory();
        }

        /// <summary>
        /// Sets a chart type for one row that differs from the graph's own type. The row is named
        /// by its element id, and any earlier deviant entry for that id is replaced. An async void
        /// method lets the menu handlers call it without awaiting.
        /// </summary>
        private async void ChangeChartTpyeForRow(string elementRowId, EChartType newRowChartType)
        {
            // With no id given, the clicked row's first member id is used. It is also stored in
            // ActHideDataPointLabelForRow, so the Reset entry later targets the same row.
            if (elementRowId == null)
            {
                if (rtRowColumnIndex.RowIndex < 0 || rtRowColumnIndex.RowIndex >= rtAllPowerResult.StarDataset.Rows.Length)
                {
                    // Unlike the other row handlers, an out-of-range index makes this method do
                    // nothing rather than use row 0.
                    return;
                }

                elementRowId = rtGraphDef.ActHideDataPointLabelForRow = rtAllPowerResult.StarDataset.Rows[rtRowColumnIndex.RowIndex].MemIdTupel[0];
            }

            // The clicked row's first member id can itself be null. In that case nothing is
            // changed and an error is logged.
            if (elementRowId == null)
            {
                Logger.LogError("ChangeChartTpyeForRow elementRowId == null");
                return;
            }

            var lcDeviantChartTypeRow = new DeviantChartType();
            lcDeviantChartTypeRow.ElementId = elementRowId;
            lcDeviantChartTypeRow.ChartType = newRowChartType;

            if (rtGraphDef.ChartTypeDeviant == null)
            {
                rtGraphDef.ChartTypeDeviant = new List<DeviantChartType>();
            }

            // Earlier entries for the same element id are removed before the new one is appended.
            // For example, if a row was set to Bar and is now set to Curve, the Bar entry goes and
            // the Curve entry is added at the end.
            for (int i = 0; i < rtGraphDef.ChartTypeDeviant.Count; i++)
            {
                if (rtGraphDef.ChartTypeDeviant[i].ElementId.Equals(elementRowId))
                {
                    rtGraphDef.ChartTypeDeviant.RemoveAt(i);
                }
            }

            rtGraphDef.ChartTypeDeviant.Add(lcDeviantChartTypeRow);

            await UpdateTheGraphDefAndHistory();
        }

        private void MenuItemDeviantChartTypeCurve_Click(object sender, RoutedEventArgs e)
        {
            ChangeChartTpyeForRow(rtGraphDef.ActHideDataPointLabelForRow, EChartType.Curve);
        }

        private void MenuItemDeviantChartTypeLine_Click(object sender, RoutedEventArgs e)
        {
            ChangeChartTpyeForRow(rtGraphDef.ActHideDataPointLabelForRow, EChartType.Line);
        }

        /// <summary>
        /// Builds the menu for an axis. It starts with a disabled gray caption naming the axis.
        /// Drill entries follow unless the chart is a network, then subsets, saved subsets, zoom
        /// reset, table popup, recalculate and options, each group split by a separator. On any
        /// exception it logs and returns an empty menu.
        /// </summary>
        private ContextMenu InitContextMenuOnAxis(EChartType pmChartType, bool pmYAxis)
        {
            try
            {
                var lcContextMenu = new ContextMenu();
                var lcMenuItemCollection = lcContextMenu.Items;

                var lcMenuItemHeading = new MenuItem();
                lcMenuItemHeading.Header = pmYAxis ? "Y-Axis".GetLocalized() : "X-Axis".GetLocalized();
                // The caption is disabled and not checkable, so it acts only as a label and cannot
                // be clicked.
                lcMenuItemHeading.IsCheckable = false;
                lcMenuItemHeading.IsEnabled = false;
                lcMenuItemHeading.Foreground = new SolidColorBrush(Colors.Gray);
                lcMenuItemCollection.Add(lcMenuItemHeading);
                lcContextMenu.Items.Add(UiHelper.GetCustomContextMenuSeparator());

                var lcIsPieType = IsPieType(pmChartType);
                var lcIsNetworkType = pmChartType == EChartType.Network;

                // Network charts get no drill entries. Pie charts get no column drill-up, since a
                // pie has no column axis to drill.
                if (AllowDrillDown && !lcIsNetworkType)
                {
                    lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.DrillUpRow);
                    if (!lcIsPieType)
                    {
                        lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.DrillUpCol);
                    }

                    // The Y axis offers drill-down on rows and the X axis drill-down on columns.
                    // Both offer drill-up on rows.
                    if (pmYAxis)
                    {
                        lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.DrillDownRow);
                    }
                    else
                    {
                        lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.DrillDownCol);
                    }

                    lcContextMenu.Items?.Add(UiHelper.GetCustomContextMenuSeparator());
                }

                // Ensures a separator sits before the subset entries, without doubling one that
                // the drill block or the caption already added.
                if (lcContextMenu.Items.Count > 0 && !(lcContextMenu.Items[lcContextMenu.Items.Count - 1] is Separator))
                {
                    lcContextMenu.Items.Add(UiHelper.GetCustomContextMenuSeparator());
                }


                lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.RowSubset);
                lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.ColSubset);
                lcContextMenu = AddSavedSubsetMenu(lcContextMenu);
                

                lcContextMenu.Items?.Add(UiHelper.GetCustomContextMenuSeparator());
                lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.ResetZooming);

                lcContextMenu.Items?.Add(UiHelper.GetCustomContextMenuSeparator());
                lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.ShowTablePopup);

                lcContextMenu.Items?.Add(UiHelper.GetCustomContextMenuSeparator());
                lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.Recalculate);

                lcContextMenu.Items?.Add(UiHelper.GetCustomContextMenuSeparator());
                lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.Options);

                return lcContextMenu;
            }
            catch (Exception e)
            {
                Logger.Log(e);
                return new ContextMenu();
            }
        }

        /// <summary>
        /// Builds the menu of a chart element: drill entries, the row entries when asked for, the
        /// comment when allowed, then subsets, table popup, recalculate and options.
        /// </summary>
        private ContextMenu InitContextMenuOnGraphElement(bool pmIsPieType, bool pmWithRowEntries = false, bool pmAllowComments = false)
        {
            try
            {
                var lcContextMenu = new ContextMenu();

                if (AllowDrillDown)
                {
                    // Drill-down comes before drill-up here, the reverse of the axis menu's order.
                    lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.DrillDownRow);
                    lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.DrillUpRow);
                    // Pie charts have no columns to drill.
                    if (!pmIsPieType)
                    {
                        lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.DrillDownCol);
                        lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.DrillUpCol);
                    }
                    lcContextMenu.Items.Add(UiHelper.GetCustomContextMenuSeparator());
                }

                if (pmWithRowEntries)
                {
                    // Each row entry acts on the row stored in rtRowColumnIndex. The deviant chart
                    // type submenu is left out for pies, since a pie cannot mix row chart types.
                    lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.HideShowDataLabelForRow);
                    if (!pmIsPieType)
                    {
                        lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.DeviantChartTypeForSingleRow);
                    }
                    lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.HideShowDataForRow);
                    lcContextMenu.Items.Add(UiHelper.GetCustomContextMenuSeparator());
                }

                if (pmAllowComments)
                {
                    // The comment entry opens EditCommentAsync, which works with the comment list
                    // kept by SetComment, DeleteComment and GetCommentStatic.
                    lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.Comment);
                    lcContextMenu.Items.Add(UiHelper.GetCustomContextMenuSeparator());
                }

                lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.RowSubset);
                lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.ColSubset);
                lcContextMenu = AddSavedSubsetMenu(lcContextMenu);

                lcContextMenu.Items.Add(UiHelper.GetCustomContextMenuSeparator());
                lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.ShowTablePopup);
                lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.Recalculate);
                lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.Options);

                return lcContextMenu;
            }
            catch (Exception e)
            {
                Logger.Log(e);
                return new ContextMenu();
            }
        }

        /// <summary>
        /// Builds the menu of the empty chart area: data label switches, subsets, zoom reset,
        /// table popup, recalculate and options. Without an element there is nothing to drill.
        /// </summary>
        private ContextMenu InitContextMenuOnChartBackground(bool pmIsPieType)
        {
            try
            {
                var lcContextMenu = new ContextMenu();

                // The background menu has no row context, so it offers the global data label
                // switch and not the per-row switch.
                lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.HideShowAllDataLabels);
                lcContextMenu.Items.Add(UiHelper.GetCustomContextMenuSeparator());

                lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.RowSubset);
                // A pie shows one column only, so it offers no column subset.
                if (!pmIsPieType)
                {
                    lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.ColSubset);
                }
                lcContextMenu = AddSavedSubsetMenu(lcContextMenu);

                lcContextMenu.Items.Add(UiHelper.GetCustomContextMenuSeparator());
                lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.ResetZooming);
                lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.ShowTablePopup);

                lcContextMenu.Items.Add(UiHelper.GetCustomContextMenuSeparator());
                lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.Recalculate);
                lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.Options);

                return lcContextMenu;
            }
            catch (Exception e)
            {
                Logger.Log(e);
                return new ContextMenu();
            }
        }

        /// <summary>
        /// Builds the menu of a legend entry: the entries that act on that row.
        /// </summary>
        private ContextMenu GetContextMenuOnLegend()
        {
            // The pie check uses the graph definition's own chart type, so column drill and
            // deviant chart types are dropped for pie charts.
            return InitContextMenuOnGraphElement(IsPieType(rtGraphDef.ChartType), true, false);
        }

        /// <summary>
        /// Builds the menu shown at runtime (outside the ad hoc designer): drill when allowed, the
        /// switch to ad hoc analysis, zoom reset, table popup and recalculate; no options.
        /// </summary>
        private ContextMenu GetRuntimeContextMenu()
        {
            try
            {
                // No Options, subset or comment entries are added here, so runtime users cannot
                // change the graph definition from this menu.
                var lcContextMenu = new ContextMenu();

                if (AllowDrillDown)
                {
                    lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.DrillDownRow);
                    lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.DrillUpRow);
                    lcContextMenu.Items.Add(UiHelper.GetCustomContextMenuSeparator());
                }

                // The ad hoc entry is always present at runtime, even when drill entries are left
                // out because AllowDrillDown is false.
                lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.CallAdhoc);
                lcContextMenu.Items.Add(UiHelper.GetCustomContextMenuSeparator());
                lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.ResetZooming);
                lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.ShowTablePopup);
                lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.Recalculate);

                return lcContextMenu;
            }
            catch (Exception e)
            {
                Logger.Log(e);
                return new ContextMenu();
            }
        }

        /// <summary>
        /// Leaves runtime for the ad hoc analysis page. If the developer project has unsaved
        /// changes, the user is asked first; when the answer stops the navigation, the method
        /// returns. After that it sets the launch flags and navigates to the ADHOC view.
        /// </summary>
        private async void AdHocAnalysisItemOnClick(object sender, RoutedEventArgs e)
        {
            var lcNavigationService = StaticInstances.Container.Resolve<INavigationService>();
            var lcMainPage = StaticInstances.Container.Resolve<IStarMainPage>();
            if (lcMainPage.DeveloperProjectIsDirty())
            {
                var lcViewCtl = this.DataContext;

                // Inside the dashboard designer, the callback given to Ask4Continue saves the
                // project through the dispatcher. Elsewhere no save callback is passed.
                if (lcViewCtl is IDashboardDesignerViewControl lcDashboardDesignerViewControl)
                {
                    if (!lcMainPage.Ask4Continue(() =>
                    {
                        _dispatcher.Run(async () =>
                        {
                            await lcDashboardDesignerViewControl.SaveProject(false);
                        });
                    }))
                        return;
                }
                else
                {
                    if (!lcMainPage.Ask4Continue(null))
                        return;
                }
            }
            // Parameters limit the ad hoc page to objects in the current page, show public themes
            // and pass this control as the view control.
            var lcNavigationParameters = new NavigationParameters() { OnlyObjectsIn = true, PageName = lcMainPage.ActPage.PageName.Text,
                ShowPublicThemes = true, ViewControl = this,ResourceCaption = ""};
            // Both static flags are set before navigating, so the target page can tell it was
            // opened from runtime.
            NavigationTemporaryHelper.WasAdhocLaunchedFromRuntime = true;
            NavigationTemporaryHelper.WasAnalyseDocumentLaunchedFromRuntime = true;
            lcNavigationService.NavigateToView(NavigationConstants.PageKeysEnum.ADHOC, new List<object> { lcNavigationParameters });
        }

        /// <summary>
        /// Recalculates the chart and can also change the shared font-size offset. '+' adds 2 while
        /// the offset is at most 16 and '-' subtracts 2 while it is at least -16, so the range is
        /// -18..18. 'x' resets a nonzero offset to 0. Any other key, including the default '%',
        /// just recalculates. Example: at 16, '+' gives 18 and recalculates; a second '+' changes
        /// nothing and skips the recalc.
        /// </summary>
        public async Task Refresh(char keyCode = '%')
        {
            try
            {
                bool lcCouldRecalc = true;
                if (keyCode.Equals('+'))
                {
                    if (AdhocUiHelper.GeneralFontSizeOffsetSteps <= 16)
                    {
                        AdhocUiHelper.GeneralFontSizeOffsetSteps = AdhocUiHelper.GeneralFontSizeOffsetSteps + 2;
                    }
                    else
                    {
                        lcCouldRecalc = false;
                    }
                }
                else if (keyCode.Equals('-'))
                {
                    if (AdhocUiHelper.GeneralFontSizeOffsetSteps >= -16)
                    {
                        AdhocUiHelper.GeneralFontSizeOffsetSteps = AdhocUiHelper.GeneralFontSizeOffsetSteps - 2;
                    }
                    else
                    {
                        lcCouldRecalc = false;
                    }
                }
                else if (keyCode.Equals('x'))
                {
                    // When the offset is already 0, 'x' does nothing and skips the recalc, so
                    // pressing it again costs no extra work.
                    if (AdhocUiHelper.GeneralFontSizeOffsetSteps > 0 || AdhocUiHelper.GeneralFontSizeOffsetSteps < 0)
                    {
                        AdhocUiHelper.GeneralFontSizeOffsetSteps = 0;
                    }
                    else
                    {
                        lcCouldRecalc = false;
                    }
                }

                if (lcCouldRecalc)
                {
                    // The recalc uses the result's TempDataSource and the current runtime mode.
                    // The RefreshResult reason tells StartRecalc that nothing in the query has
                    // changed.
                    await rtQueryHelper.StartRecalc(this, rtAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower.RefreshResult, rtAllPowerResult.TempDataSource, false, _isRuntimeModeOn);
                
                    // FakeSizeChange runs only after the awaited recalc, so the layout is redone
                    // with the new data and font size.
                    FakeSizeChange();
                }
            }
            catch (Exception e)
            {
                Logger.Log(e);
            }
        }

        /// <summary>
        /// Menu and event version of Refresh. It always recalculates and never touches the
        /// font-size offset, and logs any exception instead of rethrowing it.
        /// </summary>
        public async void Refresh(object pmSender, RoutedEventArgs pmE)
        {
            try
            {
                await rtQueryHelper.StartRecalc(this, rtAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower.RefreshResult, rtAllPowerResult.TempDataSource, false, _isRuntimeModeOn);
            
                FakeSizeChange();
            }
            catch (Exception e)
            {
                Logger.Log(e);
            }
        }

        public async void OpenGraphOptions(object pmSender, RoutedEventArgs pmE)
        {
            try
            {
                await TreeNavigatorOptionsHelperAsync();
            }
            catch (Exception e)
            {
                Logger.Log(e);
            }
        }

        /// <summary>
        /// Flips the global data label switch for all rows. Both per-row exception lists are
        /// replaced with empty ones, so after the flip every row follows the new global setting.
        /// The change is then published and recorded in history, just as
        /// UpdateTheGraphDefAndHistory does.
        /// </summary>
        public async void HideShowAllDataLabels(object pmSender, RoutedEventArgs pmE)
        {
            try
            {
                if (rtGraphDef != null)
                {
                    rtGraphDef.ShowDataPointLabels = !rtGraphDef.ShowDataPointLabels;
                 
                    rtGraphDef.ListHideDataPointLabelForRows = new List<string>();
                    rtGraphDef.ListShowDataPointLabelForRows = new List<string>();

                    await rtQueryHelper.SetGraphDefChanged(this, rtAllPowerResult, rtGraphDef,
                        rtDocumentViewControl.ActualInstanceId, true);
                    var lcIStarObj = rtDocumentViewControl.GetStarObjectForDocument(true);
                    if (lcIStarObj != null)
                    {
                        lcIStarObj.LanravanObj.Graph.GraphDef = rtGraphDef.Clone();
                        StarNavigationUtilities.AddHistory(lcIStarObj, RecalcStarAllPower.ERecalcStarAllPower.CtlGraphPropTreeMenu);
                        rtDocumentViewControl.CtlToolBar.SetHistoryButtonsVisibility();
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Log(e);
            }
        }

        /// <summary>
        /// Toggles data labels for one row against the global setting. When labels are shown
        /// globally, the row's id is added to or removed from the hide list; when they are hidden,
        /// it is added to or removed from the show list. A second toggle on the same row therefore
        /// undoes the first.
        /// </summary>
        internal async void DoToggleDataPointLabel(string hideShowRow)
        {
            if (rtGraphDef.ShowDataPointLabels)
            {
                if (rtGraphDef.ListHideDataPointLabelForRows == null)
                {
                    rtGraphDef.ListHideDataPointLabelForRows = new List<string>();
                }

                // Contains, then Remove or Add, makes the list a set of exceptions, so the same id
                // is never added twice by this method.
                if (rtGraphDef.ListHideDataPointLabelForRows.Contains(hideShowRow))
                {
                    rtGraphDef.ListHideDataPointLabelForRows.Remove(hideShowRow);
                }
                else
                {
                    rtGraphDef.ListHideDataPointLabelForRows.Add(hideShowRow);
                }
            }
            else
            {
                if (rtGraphDef.ListShowDataPointLabelForRows == null)
                {
                    rtGraphDef.ListShowDataPointLabelForRows = new List<string>();
                }

                if (rtGraphDef.ListShowDataPointLabelForRows.Contains(hideShowRow))
                {
                    rtGraphDef.ListShowDataPointLabelForRows.Remove(hideShowRow);
                }
                else
                {
                    rtGraphDef.ListShowDataPointLabelForRows.Add(hideShowRow);
                }
            }

            await UpdateTheGraphDefAndHistory();
        }

        /// <summary>
        /// Picks the clicked row's first member id, falling back to row 0 when the index is out of
        /// range, and stores it in ActHideDataPointLabelForRow before toggling. The deviant chart
        /// type entries later use the stored id.
        /// </summary>
        public async void HideShowDataLabelForRow(object pmSender, RoutedEventArgs pmE)
        {
            if (rtRowColumnIndex.RowIndex < 0 || rtRowColumnIndex.RowIndex >= rtAllPowerResult.StarDataset.Rows.Length)
            {
                rtRowColumnIndex.RowIndex = 0;
            }

            rtGraphDef.ActHideDataPointLabelForRow = rtAllPowerResult.StarDataset.Rows[rtRowColumnIndex.RowIndex].MemIdTupel[0];

            // The toggle is not awaited, so this handler returns before the graph definition is
            // published.
            DoToggleDataPointLabel(rtGraphDef.ActHideDataPointLabelForRow);
        }

        /// <summary>
        /// Hides or shows one row's data through a recalculation on the query helper. The row's
        /// first member id names the element, and the graph definition's HideIfNoDataRows setting
        /// is passed along. Out-of-range indexes use row 0.
        /// </summary>
        public async void HideShowDataForRow(object pmSender, RoutedEventArgs pmE)
        {
            if (rtRowColumnIndex.RowIndex < 0 || rtRowColumnIndex.RowIndex >= rtAllPowerResult.StarDataset.Rows.Length)
            {
                rtRowColumnIndex.RowIndex = 0;
            }

            var lcTheElem = rtAllPowerResult.StarDataset.Rows[rtRowColumnIndex.RowIndex].MemIdTupel[0];
            await rtQueryHelper.RecalcHideShowRow(this, rtAllPowerResult, lcTheElem, null, null, rtGraphDef.HideIfNoDataRows());
        }

        /// <summary>
        /// The subset designers and dialogs are handled by rtResultViewControl. These handlers only
        /// forward the click and log any exception, because async void handlers cannot pass errors
        /// back.
        /// </summary>
        private async void OpenColumnSubsetDesigner(object sender, RoutedEventArgs e)
        {
            try
            {
                await rtResultViewControl.ColumnSubset();
            }
            catch (Exception exception)
            {
                Logger.Log(exception);
            }
        }

        private async void OpenRowSubsetDesigner(object sender, RoutedEventArgs e)
        {
            try
            {
                await rtResultViewControl.RowSubset();
            }
            catch (Exception exception)
            {
                Logger.Log(exception);
            }
        }

        private async void OpenSavedColumnSubsetDialog(object sender, RoutedEventArgs e)
        {
            try
            {
                // true selects the column subset dialog; the row handler below passes false.
                await rtResultViewControl.SelectSavedSubsetDialog(true);
            }
            catch (Exception exception)
            {
                Logger.Log(exception);
            }
        }

        private async void OpenSavedRowSubsetDialog(object sender, RoutedEventArgs e)
        {
            try
            {
                await rtResultViewControl.SelectSavedSubsetDialog(false);
            }
            catch (Exception exception)
            {
                Logger.Log(exception);
            }
        }
    }
}
