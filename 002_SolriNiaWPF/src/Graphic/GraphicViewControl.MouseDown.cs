/*
 * Turns mouse presses on a chart, its pie-like series and its X axis into a drill-down or a
 * context menu for the clicked cell. OnChart_MouseDown looks at the event's original source shape
 * and at the segment or adornment in its Tag or DataContext. On a right click it records the
 * segment's value and captions and attaches or shows a context menu. On a left click it parses a
 * row number out of the series' Y binding path, builds a RowColumnIndex and awaits ProcRowDrill.
 * The pie, menu and X-axis helpers share the fields drilldownColor and rtRowColumnIndex, which
 * they overwrite before acting so that later menu commands can read the cell last clicked. Most
 * handlers catch and log exceptions instead of letting them escape the async void event handler;
 * GetInternalProperty finds a property by reflection.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Threading.Tasks;
using CalvoVia.AllPower;
using PrinoVia.Helpers;
using SolriNia.WPF.Models;
using Syncfusion.UI.Xaml.Charts;
using Syncfusion.UI.Xaml.ScrollAxis;
using CalvoVia.Controls.Graph;
using VelnoNia.CtrlInterfaces;
using BelveRio.Helpers;
using System.Reflection;
using System.Windows.Media.Media3D;

namespace SolriNia.WPF.Graphic
{
    public partial class GraphicViewControl : UserControl, IDisposable, IGraphicViewControl
    {
        /// <summary>
        /// Dispatches on the button first and then on the concrete shape type of OriginalSource.
        /// The right button is tested first, so a press with both buttons down follows the
        /// context-menu path. Left clicks are handled only when AllowDrillDown is set.
        /// </summary>
        private async void OnChart_MouseDown(object sender, MouseButtonEventArgs pmE)
        {
            // Any exception below, for example from a cast or a Substring with a bad index, is
            // logged at the end and the click is ignored.
            try
            {
                // Beim ChartView: Wenn durch Klick auf ein anderes ChartView gewechselt wurde, dann Rückkehr. 
                if (SelectGraphViewControl())
                {
                    // Returning here means this press only switched the selected chart and starts
                    // neither a menu nor a drill-down.
                    return;
                }

                if (pmE.RightButton is MouseButtonState.Pressed)
                {
                    // Bar and column segments are drawn as Rectangle shapes whose Tag holds the
                    // Syncfusion segment.
                    if (pmE.OriginalSource is System.Windows.Shapes.Rectangle myBarRectangle)
                    {
                        //************************************************
                        //Rechter Mausbutton und Classic Bar/Column Series
                        //************************************************

                        if (myBarRectangle.Tag is StackingColumnSegment myColumnItem)
                        {
                            // Stores value and captions in fields so that commands from the menu
                            // built below can use the clicked segment.
                            if (myColumnItem.Series is StackingColumnSeries myColumn
                            )
                            {
                                rtSegmentValue = myColumnItem.YData;
                                rtColCaption = (myColumnItem.Item as ColumnDataModel).ColCaption;
                                // For an ABC chart the row caption comes from the first column of
                                // StarDataset instead of the series label.
                                if (IsAbcChart(rtAllPowerResult))
                                {
                                    rtRowCaption = rtAllPowerResult.StarDataset.Cols[0].Caption;
                                }
                                else
                                {
                                    rtRowCaption = myColumnItem.Series.Label;
                                }

                                // XData is the segment's X position, a double, rounded to an int
                                // here; it becomes the column index of the menu cell.
                                var myIndex = Convert.ToInt32(myColumnItem.XData);
                                // Both runtime mode and preview suppress the menu here; the
                                // existing values in rtChart.ContextMenu stay as they were.
                                if (!_isRuntimeModeOn && !isPreview)
                                {
                                    // The menu is assigned to the chart rather than opened
                                    // directly. The parsed series row is passed as the X argument
                                    // and the X position as the Y argument, so RowIndex becomes
                                    // the series row and ColumnIndex becomes the category.
                                    rtChart.ContextMenu = GetContextMenuGraphElement(pmE,
                                        myColumnItem.Interior,
                                        ParseYBindingPath(myColumn.YBindingPath),
                                        myIndex);
                                }
                            }

                            // Returns whether or not the series matched, so a column segment never
                            // falls through to the bar checks.
                            return;
                        }

                        //************************************************
                        //Rechter Mausbutton und Classic Bar/Column Series
                        //************************************************
                        if (myBarRectangle.Tag is StackingBarSegment myRowItem)
                        {
                            // Stacked bar segment. Unlike the column branch, this only checks
                            // runtime mode.
                            if (myRowItem.Series is StackingBarSeries myBarDataSeries)
                            {
                                // Same cell mapping as the column branch: XData gives the column
                                // and the Y binding path gives the row.
                                var myIndex = Convert.ToInt32(myRowItem.XData);

                                rtSegmentValue = myRowItem.YData;
                                rtColCaption = (myRowItem.Item as ColumnDataModel).ColCaption;

                                if (IsAbcChart(rtAllPowerResult))
                                {
                                    rtRowCaption = rtAllPowerResult.StarDataset.Cols[0].Caption;
                                }
                                else
                                {
                                    rtRowCaption = myRowItem.Series.Label;
                                }

                                if (!_isRuntimeModeOn)
                                {
                                    // Uses the series Interior as the colour source, whereas the
                                    // column branch uses the segment's own Interior.
                                    rtChart.ContextMenu = GetContextMenuGraphElement(pmE,
                                        myBarDataSeries.Interior,
                                        ParseYBindingPath(myBarDataSeries.YBindingPath),
                                        myIndex);
                                }

                            }
                        }
                    }
                    else if (pmE.OriginalSource is System.Windows.Shapes.Path myPathElement)
                    {
                        // Pie, doughnut, pyramid and funnel segments are Path shapes. Each one
                        // passes its index as the row and -1 as the column, and the menu is shown
                        // immediately.
                        if (!_isRuntimeModeOn)
                        {
                            //******************
                            // Ring-/Kuchen-Chart
                            //******************
                            if (myPathElement.Tag is PieSegment pieSegment)
                            {
                                // The (int) cast truncates XData toward zero, so 2.0 becomes row
                                // 2.
                                SetAndShowContextMenuGraphElement(pmE, pieSegment.Interior,
                                    (int)pieSegment.XData, -1);
                            }
                            else if (myPathElement.Tag is DoughnutSegment doughnutSegment)
                            {
                                SetAndShowContextMenuGraphElement(pmE, doughnutSegment.Interior,
                                    (int)doughnutSegment.XData, -1);
                            }
                            else if (myPathElement.Tag is PyramidSegment pyramidSegment)
                            {
                                SetAndShowContextMenuGraphElement(pmE, pyramidSegment.Interior,
                                    (int)pyramidSegment.XData, -1);
                            }
                            else if (myPathElement.Tag is FunnelSegment funnelSegment)
                            {
                                SetAndShowContextMenuGraphElement(pmE, funnelSegment.Interior,
                                    (int)funnelSegment.XData, -1);
                            }
                        }
                    }
                    else if (pmE.OriginalSource is Grid)
                    {
                        // A Grid that accepts drops ends the handling with no menu.
                        if (((Grid)pmE.OriginalSource).AllowDrop)
                        {
                            return;
                        }

                        if (!_isRuntimeModeOn)
                        {
                            // A right click on an empty chart area, outside runtime mode, opens
                            // the background menu instead of an element menu.
                            ShowContextMenuChartBackground();
                        }
                    }
                }
                else if (pmE.LeftButton is MouseButtonState.Pressed && AllowDrillDown)
                {
                    //**********************************
                    //Linker Mausbutton Chart-Drilldown
                    //**********************************
                    if (pmE.OriginalSource is System.Windows.Shapes.Rectangle myBarRectangle)
                    {
                        // Left-click drill-down on a stacked column: the row comes from the series
                        // binding path and the column from the segment's X position.
                        if (myBarRectangle.Tag is StackingColumnSegment myColumnItem)
                        {
                            if (myColumnItem.Series is StackingColumnSeries myColumn)
                            {
                                // Takes everything after the first '['. If the path were
                                // "Cells[3]", this yields "3]". With no '[' at all, IndexOf
                                // returns -1, the +1 makes it 0, and the whole path is kept.
                                var myRow = myColumn.YBindingPath.Substring(myColumn.YBindingPath.IndexOf("[") + 1);
                                var myIndex = myRow.IndexOf("]");
                                // Requiring a position greater than 0 rejects an empty "[]" as
                                // well as a missing ']'.
                                if (myIndex > 0)
                                {
                                    myRow = myRow.Substring(0, myIndex);
                                    // TryParse rejects text that is not a number, and the check
                                    // below drops negative rows, so only a cell such as (3,
                                    // column) reaches ProcRowDrill.
                                    if (int.TryParse(myRow, out var myRowId))
                                    {
                                        if (myRowId >= 0)
                                        {
                                            var myCol = Convert.ToInt32(myColumnItem.XData);
                                            RowColumnIndex myCellId = new RowColumnIndex(myRowId, myCol);
                                            await ProcRowDrill(myCellId, RecalcStarAllPower.ERecalcStarAllPower.ApDrilldown);
                                        }
                                    }
                                }
                            }

                            // Returns even when nothing was drilled, so the failure log at the end
                            // is not written for column segments.
                            return;
                        }

                        if (myBarRectangle.Tag is StackingBarSegment myRowItem)
                        {
                            if (myRowItem.Series is StackingBarSeries myRowItems)
                            {
                                // Same parsing as the column branch, but this branch checks only
                                // for a missing ']'. An empty "[]" yields an empty string, which
                                // TryParse rejects.
                                var myRow = myRowItems.YBindingPath.Substring(myRowItems.YBindingPath.IndexOf("[") + 1);
                                if (myRow.IndexOf(']') == -1)
                                {
                                    return;
                                }

                                myRow = myRow.Substring(0, myRow.IndexOf("]"));
                                if (int.TryParse(myRow, out var myRowId))
                                {
                                    if (myRowId >= 0)
                                    {
                                        var myCol = Convert.ToInt32(myRowItem.XData);
                                        RowColumnIndex myCellId = new RowColumnIndex(myRowId, myCol);
                                        await ProcRowDrill(myCellId, RecalcStarAllPower.ERecalcStarAllPower.ApDrilldown);
                                    }
                                }
                            }

                            // As with columns, handling ends here whether or not a row was parsed.
                            return;
                        }
                    }

                    else if (pmE.OriginalSource is Border myBorder)
                    {
                        //Block
                        if (myBorder.DataContext is ChartAdornment myChartAdornment)
                        {
                            //4. ChartSeries
                            var myChartSeries = myChartAdornment.Series;
                            // A Border whose DataContext is a ChartAdornment is a data label. Its
                            // Series and XData lead to the same cell as clicking the segment
                            // itself.
                            if (myChartSeries != null)
                            {
                                if (myChartSeries is StackingColumnSeries)
                                {
                                    if (myChartSeries is StackingColumnSeries myColumn)
                                    {
                                        var myRow = myColumn.YBindingPath.Substring(myColumn.YBindingPath.IndexOf("[") + 1);
                                        var myIndex = myRow.IndexOf("]");
                                        if (myIndex > 0)
                                        {
                                            myRow = myRow.Substring(0, myIndex);
                                            if (int.TryParse(myRow, out var myRowId))
                                            {
                                                if (myRowId >= 0)
                                                {
                                                    // The column comes from the adornment's XData and
                                                    // not from a segment.
                                                    var myCol = Convert.ToInt32(myChartAdornment.XData);
                                                    RowColumnIndex myCellId = new RowColumnIndex(myRowId, myCol);
                                                    await ProcRowDrill(myCellId, RecalcStarAllPower.ERecalcStarAllPower.ApDrilldown);
                                                }
                                            }
                                        }
                                    }

                                    return;
                                }
                            }

                            //4. ChartSeries
                            var myChartSeries2 = myChartAdornment.Series;
                            // Reached only when the series is not a stacked column.
                            if (myChartSeries2 != null)
                            {
                                if (myChartSeries2 is StackingBarSeries)
                                {
                                    if (myChartSeries2 is StackingBarSeries myRowItems)
                                    {
                                        var myRow = myRowItems.YBindingPath.Substring(myRowItems.YBindingPath.IndexOf("[") + 1);
                                        if (myRow.IndexOf(']') == -1)
                                        {
                                            return;
                                        }

                                        myRow = myRow.Substring(0, myRow.IndexOf("]"));
                                        if (int.TryParse(myRow, out var myRowId))
                                        {
                                            if (myRowId >= 0)
                                            {
                                                var myCol = Convert.ToInt32(myChartAdornment.XData);
                                                RowColumnIndex myCellId = new RowColumnIndex(myRowId, myCol);
                                                await ProcRowDrill(myCellId, RecalcStarAllPower.ERecalcStarAllPower.ApDrilldown);
                                            }
                                        }
                                    }
                                }

                                // Any non-null series returns here, even one that is not a stacked
                                // bar. Only a null series falls through to the failure log.
                                return;
                            }
                        }
                    }
                    else if (pmE.OriginalSource is System.Windows.Shapes.Line myLine)
                    {
                        // Line, spline and step-line series drill on the whole row. The column is
                        // fixed to 0 and the row is parsed from the binding path.
                        if (myLine.Tag is Syncfusion.UI.Xaml.Charts.LineSegment myLineSegment)
                        {
                            if (myLineSegment.Series is LineSeries myRow)
                            {
                                var myXvalue = myRow.YBindingPath.Substring(myRow.YBindingPath.IndexOf("[") + 1);

                                // Unlike the column branch, a missing ']' is not checked here. The
                                // resulting Substring exception is caught and logged by the outer
                                // handler.
                                myXvalue = myXvalue.Substring(0, myXvalue.IndexOf("]"));
                                if (int.TryParse(myXvalue, out var myValue))
                                {
                                    if (myValue >= 0)
                                    {
                                        RowColumnIndex myCellId = new RowColumnIndex(myValue, 0);
                                        await ProcRowDrill(myCellId, RecalcStarAllPower.ERecalcStarAllPower.ApDrilldown);
                                    }
                                }
                            }

                            return;
                        }
                    }
                    else if (pmE.OriginalSource is System.Windows.Shapes.Path myPathElement)
                    {
                        // Stacked area segments drill on the row parsed from their series path,
                        // again with column 0.
                        if (myPathElement.Tag is StackingAreaSegment myStackingAreaSegment)
                        {
                            var stackingAreaSeries = myStackingAreaSegment.Series as StackingAreaSeries;

                            {
                                if (stackingAreaSeries != null)
                                {
                                    var myRow =
                                        // ReSharper disable once PossibleNullReferenceException
                                        stackingAreaSeries.YBindingPath.Substring(stackingAreaSeries.YBindingPath.IndexOf("[") + 1);
                                    myRow = myRow.Substring(0, myRow.IndexOf("]"));

                                    if (int.TryParse(myRow, out var myRowValue))
                                    {
                                        if (myRowValue >= 0)
                                        {
                                            RowColumnIndex myCellId = new RowColumnIndex(myRowValue, 0);
                                            await ProcRowDrill(myCellId, RecalcStarAllPower.ERecalcStarAllPower.ApDrilldown);
                                        }
                                    }
                                }

                                // Returns even when the Tag's series was not a StackingAreaSeries.
                                return;
                            }
                        }

                        if (myPathElement.Tag is SplineSegment mySplineSegment)
                        {
                            if (mySplineSegment.Series is SplineSeries myRow)
                            {
                                var myXvalue = myRow.YBindingPath.Substring(myRow.YBindingPath.IndexOf("[") + 1);

                                myXvalue = myXvalue.Substring(0, myXvalue.IndexOf("]"));
                                if (int.TryParse(myXvalue, out var myValue))
                                {
                                    if (myValue >= 0)
                                    {
                                        RowColumnIndex myCellId = new RowColumnIndex(myValue, 0);
                                        await ProcRowDrill(myCellId, RecalcStarAllPower.ERecalcStarAllPower.ApDrilldown);
                                    }
                                }
                            }

                            return;
                        }

                        // Spline area segments do not parse a row; they always drill on cell (0,
                        // 0).
                        if (myPathElement.Tag is SplineAreaSegment)
                        {
                            RowColumnIndex myCellId = new RowColumnIndex(0, 0);
                            await ProcRowDrill(myCellId, RecalcStarAllPower.ERecalcStarAllPower.ApDrilldown);

                            return;
                        }
                    }
                    else if (pmE.OriginalSource is System.Windows.Shapes.Polyline myPolyline)
                    {
                        if (myPolyline.Tag is StepLineSegment myStepLineSegment)
                        {
                            if (myStepLineSegment.Series is StepLineSeries myRow)
                            {
                                var myXvalue = myRow.YBindingPath.Substring(myRow.YBindingPath.IndexOf("[") + 1);

                                myXvalue = myXvalue.Substring(0, myXvalue.IndexOf("]"));
                                if (int.TryParse(myXvalue, out var myValue))
                                {
                                    if (myValue >= 0)
                                    {
                                        RowColumnIndex myCellId = new RowColumnIndex(myValue, 0);
                                        await ProcRowDrill(myCellId, RecalcStarAllPower.ERecalcStarAllPower.ApDrilldown);
                                    }
                                }
                            }

                            return;
                        }
                    }
                    else if (pmE.OriginalSource is Grid)
                    {
                        // A left click on a Grid, such as the chart background, ends silently
                        // without the failure log.
                        return;
                    }

                    // Reached for any other source shape, an unmatched Tag or an adornment without
                    // a series.
                    Logger.Log($"OnChart_MouseDown Drilldown failed ({pmE.OriginalSource}) !");
                }
            }
            catch (Exception e)
            {
                Logger.Log(e);
            }
        }

        /// <summary>
        /// Left-button counterpart for pie-like series. Each segment type passes its truncated
        /// XData as the row and -1 as the column to DrillDownPieGraphElementAsync, which has its
        /// own exception handling.
        /// </summary>
        private async void OnChartPieSeries_MouseDownAsync(object sender, MouseButtonEventArgs pmE)
        {
            // Beim ChartView: Wenn durch Klick auf ein anderes ChartView gewechselt wurde, dann Rückkehr. 
            if (SelectGraphViewControl())
            {
                return;
            }

            if (pmE.LeftButton is MouseButtonState.Pressed)
            {
                // Tags are tested in order pie, doughnut, pyramid, funnel. A Path with any other
                // Tag does nothing.
                if (pmE.OriginalSource is System.Windows.Shapes.Path myPathElement)
                {
                    if (myPathElement.Tag is PieSegment pieSegement)
                    {
                        await DrillDownPieGraphElementAsync(pmE, pieSegement.Interior,
                            (int)pieSegement.XData, -1);
                    }
                    else
                    {
                        if (myPathElement.Tag is DoughnutSegment doughnutSegment)
                        {
                            await DrillDownPieGraphElementAsync(pmE, doughnutSegment.Interior,
                                (int)doughnutSegment.XData, -1);
                        }
                        else
                        {
                            if (myPathElement.Tag is PyramidSegment pyramidSegment)
                            {
                                await DrillDownPieGraphElementAsync(pmE, pyramidSegment.Interior,
                                    (int)pyramidSegment.XData, -1);
                            }
                            else
                            {
                                if (myPathElement.Tag is FunnelSegment funnelSegment)
                                {
                                    await DrillDownPieGraphElementAsync(pmE, funnelSegment.Interior,
                                        (int)funnelSegment.XData, -1);
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Records the segment colour and cell, then drills if the row is non-negative.
        /// pmSegmentXData becomes RowIndex and pmSegmentYData becomes ColumnIndex.
        /// </summary>
        public async Task DrillDownPieGraphElementAsync(MouseButtonEventArgs pmE, Brush pmSegmentInterior,
            int pmSegmentXData, int pmSegmentYData)
        {
            try
            {
                // A gradient brush is reduced to its first stop's colour. A gradient with no stops
                // leaves drilldownColor unchanged from the previous click.
                if (pmSegmentInterior is LinearGradientBrush)
                {
                    if (pmSegmentInterior is LinearGradientBrush color && color.GradientStops.Count > 0)
                    {
                        drilldownColor = new SolidColorBrush(color.GradientStops[0].Color);
                    }
                }
                else
                {
                    // Any brush other than a gradient or solid colour makes this cast throw. The
                    // catch then logs it, and the index and drill-down are skipped. A null brush
                    // casts to null without throwing.
                    drilldownColor = (SolidColorBrush)pmSegmentInterior;
                }

                // Stored in the shared field, so ProcRowDrill and any later menu command see the
                // same cell.
                rtRowColumnIndex.ColumnIndex = pmSegmentYData;
                rtRowColumnIndex.RowIndex = pmSegmentXData;

                //*****
                //DrilldDown
                //*****
                if (rtRowColumnIndex.RowIndex >= 0)
                {
                    // Pie callers pass XData as the row, so any segment index of 0 or more drills.
                    // A negative row leaves only the stored colour and index.
                    await ProcRowDrill(rtRowColumnIndex, RecalcStarAllPower.ERecalcStarAllPower.ApDrilldown);
                }
            }
            catch (Exception e)
            {
                Logger.Log(e);
            }
        }

        /// <summary>
        /// Shared by the pie-like right-click path. It stores colour and cell the same way as the
        /// drill-down helper, then opens the element menu only for a non-left-button press outside
        /// preview.
        /// </summary>
        public void SetAndShowContextMenuGraphElement(MouseButtonEventArgs pmE,
            Brush pmSegmentInterior, int pmSegmentXData, int pmSegmentYData)
        {
            try
            {
                //pmSegmentInterior einheitlich in gradientcolor speichern

                if (pmSegmentInterior is LinearGradientBrush)
                {
                    if (pmSegmentInterior is LinearGradientBrush color && color.GradientStops.Count > 0)
                    {
                        drilldownColor = new SolidColorBrush(color.GradientStops[0].Color);
                    }
                }
                else
                {
                    drilldownColor = (SolidColorBrush)pmSegmentInterior;
                }

                rtRowColumnIndex.ColumnIndex = pmSegmentYData;
                rtRowColumnIndex.RowIndex = pmSegmentXData;

                // A left press still updates drilldownColor and rtRowColumnIndex before this
                // return, but no menu is shown.
                if (pmE.LeftButton is MouseButtonState.Pressed)
                {
                    return;
                }

                if (!isPreview)
                {
                    // The false argument is passed on unchanged to ShowContextMenuGraphElement.
                    ShowContextMenuGraphElement(pmE, false);
                }
            }
            catch (Exception e)
            {
                Logger.Log(e);
            }
        }
        /// <summary>
        /// Returns the element menu for the caller to attach. The menu is built once and cached in
        /// rtContextMenuGraphElement, and later calls only refresh the colour, cell and source
        /// element.
        /// </summary>
        public ContextMenu GetContextMenuGraphElement(MouseButtonEventArgs pmE,
            Brush pmSegmentInterior, int pmSegmentXData, int pmSegmentYData)
        {
            try
            {
                //pmSegmentInterior einheitlich in gradientcolor speichern

                if (pmSegmentInterior is LinearGradientBrush)
                {
                    if (pmSegmentInterior is LinearGradientBrush color && color.GradientStops.Count > 0)
                    {
                        drilldownColor = new SolidColorBrush(color.GradientStops[0].Color);
                    }
                }
                else
                {
                    drilldownColor = (SolidColorBrush)pmSegmentInterior;
                }

                rtRowColumnIndex.ColumnIndex = pmSegmentYData;
                rtRowColumnIndex.RowIndex = pmSegmentXData;
                // Clears the flag so that commands from this menu treat the cell as a chart
                // element, not as an X-axis label.
                DrillDownUpFromXAxis = false;
                // Null when the source is not a FrameworkElement.
                rtFrameworkElement = pmE.OriginalSource as FrameworkElement;

                // Because of this cache, the pie-type and comment settings below are read only on
                // the first call. A later chart type change does not rebuild the menu here.
                if (rtContextMenuGraphElement == null)
                {
                    // Comments are offered only when the graph definition allows them, names a
                    // comment cube, and the chart is a pie or doughnut. A null result or graph
                    // definition makes this false.
                    bool allowCommentsBool = rtAllPowerResult?.GraphDef?.AllowComments == true && 
                                         !string.IsNullOrEmpty(rtAllPowerResult?.GraphDef?.CommentCubeId) && 
                                         rtGraphDef.ChartType.IsAnyOf(EChartType.Pie, EChartType.Doughnut);
                    
                    rtContextMenuGraphElement = InitContextMenuOnGraphElement(IsPieType(rtGraphDef.ChartType), true, allowCommentsBool);
                }

                return rtContextMenuGraphElement;
            }
            catch (Exception e)
            {
                Logger.Log(e);
            }

            // On any exception an empty menu is returned, so the caller never assigns null.
            return new ContextMenu();
        }

        /// <summary>
        /// Clicks on X-axis labels address a whole column. The label text is mapped to a column
        /// index and RowIndex is set to -1 to mean no particular row.
        /// </summary>
        private async void XAxis_MouseDownAsync(object pmSender, MouseButtonEventArgs pmE)
        {
            try
            {
                if (pmE.LeftButton == MouseButtonState.Pressed)
                {
                    if (pmE.OriginalSource is TextBlock myTextblock)
                    {
                        var myTimeText = myTextblock.Text;
                        // Skips labels that are null or show "NaN" so that no lookup is made for
                        // them.
                        if (myTimeText != null && myTimeText!="NaN")
                        {
                            rtRowColumnIndex.ColumnIndex = GetColIndexFromCaption(myTimeText);
                            rtRowColumnIndex.RowIndex = -1;

                            if (AllowDrillDown)
                            {
                                // Drill-down runs only for the left button and only when
                                // AllowDrillDown is set. The cell was already stored in
                                // rtRowColumnIndex either way.
                                await DrillDownClick_AsyncTask(pmSender, pmE);
                            }
                        }
                    }
                }
                else if (pmE.RightButton == MouseButtonState.Pressed)
                {
                    // A right click only records the column for the menu that opens afterwards.
                    // Here "NaN" is not filtered out.
                    if (pmE.OriginalSource is TextBlock myTextblock)
                    {
                        var myTimeText = myTextblock.Text;
                        if (myTimeText != null)
                        {
                            rtRowColumnIndex.ColumnIndex = GetColIndexFromCaption(myTimeText);

                            //für Symbole
                            rtRowColumnIndex.RowIndex = -1;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Log(e);
            }
        }

        /// <summary>
        /// Finds a property on the runtime type of the series' AdornmentsInfo by exact,
        /// case-sensitive name, including non-public instance properties. Returns the first match,
        /// or null when the series, its AdornmentsInfo, or a matching property is absent.
        /// </summary>
        private PropertyInfo GetInternalProperty(AdornmentSeries pmSeries, string pmName)
        {
            if (pmSeries?.AdornmentsInfo != null)
            {
                // GetType gives the runtime type, so properties declared on a subclass are also
                // found.
                var myProperties = pmSeries.AdornmentsInfo.GetType().GetProperties(
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                foreach (PropertyInfo prop in myProperties)
                {
                    if (prop.Name == pmName)
                    {
                        return prop;
                    }
                }
            }

            return null;
        }
    }
}
