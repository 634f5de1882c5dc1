/*
 * Builds the Syncfusion chart of one analysis result inside this control, and also holds the
 * control's construction, its interface properties and its legend handling. CreateAsync stores the
 * result, the helpers and the graph definition in fields, reads the cell array and then branches
 * by chart type. In the standard branch the cells become one ColumnDataModel per column, which
 * CreateStandardChart turns into axes, one series per visible row and comparison, annotations and
 * the legend. Row visibility, row captions, the Y range and the cell array stay in fields so that
 * later steps such as AddAnnotations read the same state. CreateAsync must run first, because the
 * drawing methods read the definition, result and cell array it sets.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Controls.Primitives;
using SolriNia.WPF.Helpers;
using VelnoNia.CtrlInterfaces;
using VelnoNia.PresInterfaces;
using CalvoVia.Controls;
using CalvoVia.Controls.Graph;
using VelnoNia;
using PrinoVia.Helpers;
using SolriNia.WPF.Document;
using CalvoVia.Appearance;
using CalvoVia.AllPower;
using System.Windows.Threading;
using System.Windows.Markup;
using System.Windows.Controls.Ribbon;
using System.Windows.Media.Effects;

using System.Windows.Documents;
using System.IO;

using Unity;
using System.Windows.Interop;
using GalmeVo.WPF.SyncfusionControls.Helpers;

using GalmeVo.WPF.StaticHelpers;
using VelnoNia.Helpers;
using System.Xml.Linq;
using Localization = GalmeVo.WPF.Localization.Localization;
using Syncfusion.UI.Xaml.Charts;
using GalmeVo.WPF.Localization;

using System.Windows.Media.TextFormatting;
using System.Windows.Markup.Localizer;
using System.Windows.Media.Converters;

using Microsoft.Win32.SafeHandles;
using System.Runtime.InteropServices;
using BelveRio.Infrastructure;
using BelveRio.Helpers;
using GalmeVo.WPF.Presentation.Helpers;
using Syncfusion.UI.Xaml.Charts.Helpers;
using Syncfusion.UI.Xaml.Charts.Palette;
using System.Windows.Media.Animation;
using Syncfusion.UI.Xaml.Maps;
using Syncfusion.UI.Xaml.Charts.Model;
using SolriNia.WPF.Models;


namespace SolriNia.WPF.Graphic
{
    /// <summary>
    /// Interaction logic for GraphicViewControl.xaml
    /// </summary>
    public partial class GraphicViewControl : UserControl, IDisposable, IGraphicViewControl
    {
        #region ToBeRefactored


        /// <summary>
        /// Returns the colour of the custom brush for a row, or null when there is no model or it
        /// has no brushes. Row indexes wrap around the brush list, so the palette repeats.
        /// </summary>
        private CalvoVia.Appearance.ArgbColor GetSeriesColor(Syncfusion.UI.Xaml.Charts.ChartColorModel
        pmCustomColors, int rowIndex)
        {
            CalvoVia.Appearance.ArgbColor rtColor = null;

            if (pmCustomColors != null)
            {
                if (pmCustomColors?.CustomBrushes?.Count > 0)
                {
                    // Wraps the row index onto the palette: with 4 brushes, row 6 takes brush 2,
                    // so any row count works with a short palette.
                    int corrIndex = rowIndex % pmCustomColors.CustomBrushes.Count;
                    // The cast requires every custom brush to be a SolidColorBrush; a gradient or
                    // other brush type would throw here.
                    Color cc = ((SolidColorBrush)pmCustomColors.CustomBrushes[corrIndex]).Color;
                    rtColor =
                        new CalvoVia.Appearance.ArgbColor(cc.R, cc.G, cc.B, cc.A);
                }
            }
            return rtColor;
        }

        /// <summary>
        /// Same wrap-around lookup as GetSeriesColor, but returns the brush itself rather than a
        /// copied ARGB colour; null when no custom brushes exist.
        /// </summary>
        private System.Windows.Media.Brush GetSeriesBrush(Syncfusion.UI.Xaml.Charts.ChartColorModel
        pmCustomColors, int rowIndex)
        {
            System.Windows.Media.Brush rtColor = null;

            if (pmCustomColors != null)
            {
                if (pmCustomColors?.CustomBrushes?.Count > 0)
                {
                    int corrIndex = rowIndex % pmCustomColors.CustomBrushes.Count;
                    rtColor = pmCustomColors.CustomBrushes[corrIndex];
                }
            }
            return rtColor;
        }

        private Dictionary<string, int> dictSoften = new Dictionary<string, int>();

        /// <summary>
        /// A wrapping, centred text block created once per control, so the same element is reused
        /// each time it is shown.
        /// </summary>
        private TextBlock dialogText = new TextBlock { TextWrapping = TextWrapping.Wrap, VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Center };

        /// <summary>
        /// Joins the member ids with dots, for example ["A","B","C"] gives "A.B.C". A null or empty
        /// list gives an empty string.
        /// </summary>
        private string GetMemIdString(List<string> memIdsList)
        {
            string rtMemId = string.Empty;
            if (memIdsList == null)
            {
                return rtMemId;
            }
            foreach (string memId in memIdsList)
            {
                rtMemId += memId;
                rtMemId += ".";
            }
            // Each id added a trailing dot, so the last one is removed; the check keeps Remove
            // from running on an empty string.
            if (rtMemId.Length > 0)
            {
                rtMemId = rtMemId.Remove(rtMemId.Length - 1, 1);
            }
            return rtMemId;
        }

        private double CalcedLabelThresholdForColumnChart = -1;

        private List<int> rtEmptyColsList = new List<int>();

        /// <summary>
        /// Values whose magnitude is below this count as zero when AddAnnotations skips leading or
        /// trailing null values.
        /// </summary>
        private double rtHideValueTolerance = 0.0000001;

        /// <summary>
        /// Captions per series index, which CreateStandardChart replaces on each draw; each row
        /// caption is repeated once per comparison.
        /// </summary>
        private List<string> rtRowCaptions = new List<string>();

        /// <summary>
        /// Entry point that callers cannot await, because it returns void. It passes already
        /// prepared column models and captions straight to CreateStandardChart, so rtCellArray and
        /// rtGraphDef must already be set by an earlier CreateAsync.
        /// </summary>
        public async void DrawStandardChartAsync
        (
            AllPowerResult pmAllPowerResult,
            ObservableCollection<ColumnDataModel> pmOcColumnDataModelIn,
            List<string> pmRowCaptions,
            List<string> pmColCaptions,
            double pmColValMax,
            double pmColValMin
        )
        {
            await CreateStandardChart(pmAllPowerResult, pmOcColumnDataModelIn, pmRowCaptions, pmColCaptions, pmColValMax, pmColValMin);
        }

        #endregion

        #region InitRowsVisibilityList

        /// <summary>
        /// Produces one true flag per dataset row, in row order, so that the flags line up with row
        /// indexes. CreateStandardChart later sets hidden rows to false, and AddAnnotations reads
        /// the flags to count rows and to filter values.
        /// </summary>
        private List<bool> InitRowsVisibilityList()
        {
            List<bool> rtRowsVisibilityListForSum = new List<bool>();
            foreach (ColRowDefinition templateRow in rtAllPowerResult.StarDataset.Rows)
            {
                rtRowsVisibilityListForSum.Add(true);
            }
            return rtRowsVisibilityListForSum;
        }

        #endregion

        #region RecalcAndAddAnnotations

        /// <summary>
        /// For every stacked type except Elementary, the annotation base is the list of column
        /// sums. Otherwise the list stays empty, and AddAnnotations falls back to the single row
        /// values. The count of visible rows lets AddAnnotations skip everything when all rows are
        /// hidden.
        /// </summary>
        private void RecalcAndAddAnnotations(ObservableCollection<ColumnDataModel> OcStandardDataWithComparisonNewSum)
        {
            List<double> allSumVals = new List<double>();

            if (rtGraphDef.StackedChartType != PresGraphDef.EStackedChartType.Elementary)
            {
                foreach (ColumnDataModel dataEl in OcStandardDataWithComparisonNewSum)
                {
                    allSumVals.Add(dataEl.ColValSum);
                }
            }
            int anzValsForSumCounter = 0;
            foreach (bool val in RowsVisibilityListForSum)
            {
                if (val)
                {
                    anzValsForSumCounter += 1;
                }
            }
            AddAnnotations(allSumVals, anzValsForSumCounter);
        }
        #endregion

        #region CreateAsync

        /// <summary>
        /// Builds the chart of the result: takes over the result, its helpers and its graph
        /// definition, reads the cell array and draws the chart type the definition names (pie,
        /// sunburst, waterfall, ABC/ABCD, portfolio, else the standard series chart). Returns the
        /// instance id of this view.
        /// </summary>
        public async Task<string> CreateAsync(AllPowerResult pmAllPowerResult, IStarHelper pmStarHelper, QueryHelper pmQueryHelper)
        {
            rtAllPowerResult = pmAllPowerResult;
            rtStarHelper = pmStarHelper;
            rtQueryHelper = pmQueryHelper;
            // ??= writes a new default definition back into the result when it has none, so the
            // result and this control share the same definition object from here on.
            rtGraphDef = pmAllPowerResult.GraphDef ??= new PresGraphDef();
            // The array is indexed [row, column, comparison], the layout that the standard branch
            // below and CreateStandardChart rely on.
            rtCellArray = LanravanDataPoints.GetCellArrayFromAllPowerData(pmAllPowerResult);
            InitTitlesAndFooter(pmAllPowerResult);
            // Series and annotations of an earlier draw are removed before any branch adds new
            // ones, so that redrawing does not stack charts.
            ClearChartSeries();
            rtChart.Annotations.Clear();

            EChartType lcChartType = rtGraphDef.ChartType;
            // The order of the checks decides which type wins. Pie and sunburst come first,
            // ABC/ABCD is tested on the result rather than on the chart type, and anything
            // unmatched falls through to the standard series chart.
            if (IsPieType(lcChartType))
            {
                var lcOcPieData = GeneratePieDataAsync(pmAllPowerResult, rtCellArray, out List<string> lcPieRowCaptions, out _);
                await BindPieChart(pmAllPowerResult, lcOcPieData, lcPieRowCaptions);
            }
            else if (lcChartType.IsAnyOf(EChartType.Sunburst, EChartType.SunburstChart))
            {
                // When the generated data is flagged as invalid, no sunburst is drawn; the chart
                // keeps only what was cleared above.
                var lcOcSunburstData = GenerateSunburstData(pmAllPowerResult, rtCellArray, out int lcMaxLevel, out bool lcNotValidData);
                if (!lcNotValidData)
                {
                    DrawSunburstChart(pmAllPowerResult, lcOcSunburstData, lcMaxLevel);
                }
            }
            else if (IsWaterfallType(lcChartType))
            {
                var lcOcWaterfallData = GenerateWaterfallData(pmAllPowerResult, rtCellArray, out double lcMax, out double lcMin, out double lcAbsMax);
                DrawWaterfallChart(rtGraphDef, lcOcWaterfallData, lcMax, lcMin, lcAbsMax);
            }
            else if (IsAbcChart(pmAllPowerResult) || IsAbcdChart(pmAllPowerResult))
            {
                bool lcIsAbcd = IsAbcdChart(pmAllPowerResult);
                // The same generator serves both variants, switched by the flag. Its second out
                // value is not used.
                var lcOcAbcdData = GenerateAbcdData(pmAllPowerResult, rtCellArray, out List<string> lcAbcdColCaptions, out _, lcIsAbcd);
                DrawAbcdChart(rtGraphDef, lcOcAbcdData, lcAbcdColCaptions, lcIsAbcd);
            }
            else if (lcChartType == EChartType.Bubble)
            {
                // Bubble charts are drawn as a portfolio chart from their own generated data.
                DrawPortfolioChart(rtGraphDef, GeneratePortfolioData(pmAllPowerResult, rtCellArray));
            }
            else
            {
                // One model per column; the values of row r and comparison k sit at
                // RowValues[r * compCount + k], the index the series bind to.
                int lcRows = rtCellArray.GetLength(0), lcCols = rtCellArray.GetLength(1), lcComps = rtCellArray.GetLength(2);
                var lcOcData = new ObservableCollection<ColumnDataModel>();
                var lcColCaptions = new List<string>();
                // These start at the opposite extremes, so the first value sets both. With no
                // cells they stay at MinValue and MaxValue.
                double lcColValMax = double.MinValue, lcColValMin = double.MaxValue;
                for (int c = 0; c < lcCols; c++)
                {
                    var lcColumnData = new ColumnDataModel(this)
                    {
                        ColCaption = pmAllPowerResult.StarDataset.Cols[c].Text,
                        RowValues = new double?[lcRows * lcComps]
                    };
                    for (int r = 0; r < lcRows; r++)
                    {
                        for (int k = 0; k < lcComps; k++)
                        {
                            double lcValue = rtCellArray[r, c, k];
                            lcColumnData.RowValues[r * lcComps + k] = lcValue;
                            // Only comparison 0 feeds the sums and the value range; later
                            // comparisons are stored for drawing only. For row values 3, -2 and 5
                            // in a column, ColValSum is 6, ColValPosSum is 8, and the range is -2
                            // to 5.
                            if (k > 0) continue;
                            lcColumnData.ColValSum += lcValue;
                            if (lcValue > 0) lcColumnData.ColValPosSum += lcValue;
                            lcColValMax = Math.Max(lcColValMax, lcValue);
                            lcColValMin = Math.Min(lcColValMin, lcValue);
                        }
                    }
                    // Marks the positive sum as filled, because it was accumulated in the loop
                    // above.
                    lcColumnData.HasColValPosSum = true;
                    lcColCaptions.Add(lcColumnData.ColCaption);
                    lcOcData.Add(lcColumnData);
                }
                // Repeats each row caption once per comparison so that caption indexes match
                // RowValues: rows A and B with two comparisons give [A, A, B, B].
                var lcRowCaptions = pmAllPowerResult.StarDataset.Rows.SelectMany(lcRow => Enumerable.Repeat(lcRow.Text, lcComps)).ToList();
                await CreateStandardChart(pmAllPowerResult, lcOcData, lcRowCaptions, lcColCaptions, lcColValMax, lcColValMin);
            }
            // The id is created on first access and then kept, so repeated calls return the same
            // value.
            return Guid;
        }

        /// <summary>
        /// Draws the series chart: the category axis, the value axis over the column values (for
        /// stacked charts over the column sums), one series per row in the row's own chart type
        /// (deviant types per row, else the definition's), the sum labels, the annotations and
        /// the legend.
        /// </summary>
        private async Task CreateStandardChart(AllPowerResult pmAllPowerResult, ObservableCollection<ColumnDataModel> pmOcColumnDataModelIn,
            List<string> pmRowCaptions, List<string> pmColCaptions, double pmColValMax, double pmColValMin)
        {
            // Both collections point to the same models, so a later change through either one is
            // seen by the other.
            OcStandardDataWithComparison = pmOcColumnDataModelIn;
            OcStandardDataWithComparisonNewSum = pmOcColumnDataModelIn;
            rtRowCaptions = pmRowCaptions;
            // The flags are rebuilt for each draw, so that rows hidden in an earlier draw become
            // visible again unless they are still marked hidden.
            RowsVisibilityListForSum = InitRowsVisibilityList();
            ClearChartSeries();
            rtChart.Annotations.Clear();

            // Every stacked type other than Estandard counts as stacked here, and the value range
            // is then widened to the column totals.
            bool lcIsStacked = rtGraphDef.StackedChartType != PresGraphDef.EStackedChartType.Estandard;
            if (lcIsStacked && pmOcColumnDataModelIn.Count > 0)
            {
                // Stacked bars reach the column's positive sum upward and its total downward.
                // Columns with positive sums 8 and 12 and totals 6 and -3, plus a single-value
                // range of -2 to 5, give a range of -3 to 12.
                pmColValMax = Math.Max(pmColValMax, pmOcColumnDataModelIn.Max(lcCol => lcCol.ColValPosSum));
                pmColValMin = Math.Min(pmColValMin, pmOcColumnDataModelIn.Min(lcCol => lcCol.ColValSum));
            }
            rtYMax = pmColValMax;
            rtYMin = pmColValMin;

            rtChart.PrimaryAxis = DefineXAxis(true);
            NumericalAxis lcYAxis = new NumericalAxis();
            // The handler is attached to this new axis instance. The axis from an earlier draw is
            // replaced when SecondaryAxis is set.
            lcYAxis.ActualRangeChanged += YAxisOnActualRangeChanged;
            // The label flag is true only for stacked charts that show point labels, so the axis
            // can make room for the sum labels.
            DefineYAxis(lcYAxis, pmColValMax, pmColValMin, lcIsStacked && rtGraphDef.ShowDataPointLabels, pmOcColumnDataModelIn);
            rtChart.SecondaryAxis = lcYAxis;

            ChartColorModel lcCustomColors = GetCustomColors(out ChartColorPalette _);
            // The comparison count comes from the stored cell array, so it must match the layout
            // of the column models passed in.
            int lcCompCount = rtCellArray.GetLength(2);
            int lcRowCount = pmAllPowerResult.StarDataset.Rows.Length;
            // A definition with any deviant row types makes the chart a combination chart, and
            // this affects how each series is added.
            bool lcIsCombinationChart = rtGraphDef.ChartTypeDeviant?.Count > 0;
            for (int lcRow = 0; lcRow < lcRowCount; lcRow++)
            {
                ColRowDefinition lcColRow = pmAllPowerResult.StarDataset.Rows[lcRow];
                if (lcColRow.Hidden)
                {
                    // A hidden row adds no series, and its false flag also keeps its values out of
                    // the annotations.
                    RowsVisibilityListForSum[lcRow] = false;
                    continue;
                }
                string lcRowsFormatString = GetFormatString(false, FormatString, lcColRow, false);
                // The row's chart type is looked up by the first member id of the row, which may
                // be null. That lookup decides between a column series and another series kind.
                EChartType lcRowChartType = GetResultingRowChartType(lcColRow.MemIdTupel?.FirstOrDefault());
                for (int k = 0; k < lcCompCount; k++)
                {
                    // Column types get plain column series; every other type its own series kind.
                    if (lcRowChartType.IsAnyOf(EChartType.COLUMN, EChartType.ColumnChart, EChartType.Columns, EChartType.ClusteredColumn))
                    {
                        // Series index r * compCount + k selects the same slot in RowValues and in
                        // the captions. Row 1 with 3 comparisons uses indexes 3, 4 and 5.
                        AddColumnSeries(pmOcColumnDataModelIn, pmRowCaptions, lcRow * lcCompCount + k, lcRowCount, lcCompCount,
                            lcIsCombinationChart, lcColRow, lcRowsFormatString, GetChartColorModelFromGenSettings(lcColRow));
                        continue;
                    }
                    AddSeriesToChart(lcRowChartType, lcColRow, null, pmOcColumnDataModelIn, pmRowCaptions, lcRow * lcCompCount + k,
                        lcRowCount, lcRowsFormatString, lcCustomColors, lcCompCount, lcIsCombinationChart);
                }
            }

            if (lcIsStacked && rtGraphDef.ShowDataPointLabels)
            {
                // Sum labels are added only when bars are stacked and point labels are shown. This
                // runs after all row series exist.
                await AddDataLabelSumSeries(rtGraphDef, pmAllPowerResult, pmOcColumnDataModelIn, null);
            }
            // Annotations come after the series and visibility flags, because they read the flags
            // that the loop above just set.
            RecalcAndAddAnnotations(pmOcColumnDataModelIn);
            AddLegend();
        }

        /// <summary>
        /// Adds one horizontal line per activated annotation of the definition: the average, the
        /// median, the given percentile of the values (the column sums for stacked charts, else
        /// every shown value), or the fixed value. With no visible row nothing is added.
        /// </summary>
        private void AddAnnotations(List<double> pmSumValues, int pmVisibleRowCount)
        {
            // Without a definition list, or with every row hidden, no line is added at all.
            if (rtGraphDef.AnnotationsDefList == null || pmVisibleRowCount == 0) return;
            foreach (GraphAnnotations lcDef in rtGraphDef.AnnotationsDefList.Where(lcA => lcA.Activated))
            {
                // A copy of the sums is used so that sorting does not reorder the caller's list.
                // Without sums, the value at index i belongs to row i / compCount, so with 2
                // comparisons index 5 is row 2; only values of visible rows are kept. Math.Max
                // guards against a zero comparison count.
                List<double> lcValues = pmSumValues.Count > 0
                    ? new List<double>(pmSumValues)
                    : (OcStandardDataWithComparison ?? new ObservableCollection<ColumnDataModel>())
                        .SelectMany(lcCol => lcCol.RowValues.Where((lcV, lcI) => lcV.HasValue && RowsVisibilityListForSum.ElementAtOrDefault(lcI / Math.Max(1, rtCellArray.GetLength(2)))).Select(lcV => lcV.Value)).ToList();
                // Leading near-zero values are dropped before sorting, because afterwards their
                // position in the series would be lost.
                if (lcDef.SkipLeadingNullValues)
                    lcValues = lcValues.SkipWhile(lcV => Math.Abs(lcV) < rtHideValueTolerance).ToList();
                // The list is reversed, leading near-zero values are dropped and the list is
                // reversed back, which removes trailing near-zero values in original order.
                if (lcDef.SkipTrackingNullValues)
                    lcValues = Enumerable.Reverse(lcValues).SkipWhile(lcV => Math.Abs(lcV) < rtHideValueTolerance).Reverse().ToList();
                // getQuartile expects values sorted ascending.
                lcValues.Sort();

                double lcY;
                switch (lcDef.Type)
                {
                    case GraphAnnotations.EAnnotationType.Average:
                        // Average throws on an empty sequence, so that annotation is skipped.
                        // Median and percentile on an empty list give 0 through getQuartile.
                        if (lcValues.Count == 0) continue;
                        lcY = lcValues.Average();
                        break;
                    case GraphAnnotations.EAnnotationType.Median:
                        lcY = getQuartile(lcValues, 50);
                        break;
                    case GraphAnnotations.EAnnotationType.Percent:
                        // The percent value is truncated to an int, so 90.7 is used as the 90th
                        // percentile.
                        lcY = getQuartile(lcValues, (int)lcDef.PercentValue);
                        break;
                    default:
                        lcY = lcDef.FixedYValue;
                        break;
                }

                // With ShowValue on and FormatString "#,0.0", text "Avg" and value 12.34 give "Avg
                // 12.3". Trim removes the leading space when there is no text.
                string lcText = (lcDef.Text ?? "") + (lcDef.ShowValue ? " " + lcY.ToString(FormatString ?? "0") : "");
                rtChart.Annotations.Add(new HorizontalLineAnnotation
                {
                    Y1 = lcY,
                    Stroke = lcDef.Color != null ? StyleHelper.GetSolidColorBrushFromArgbColor(lcDef.Color) : Brushes.Black,
                    StrokeThickness = lcDef.LineThickness,
                    StrokeDashArray = lcDef.LineDottedWidth > 0 && lcDef.LineDottedSpace > 0
                        ? new DoubleCollection { lcDef.LineDottedWidth, lcDef.LineDottedSpace } : null,
                    Text = lcText.Trim(),
                    HorizontalTextAlignment = lcDef.TextHAlign == PresAppearance.HAlign.Left ? HorizontalAlignment.Left
                        : lcDef.TextHAlign == PresAppearance.HAlign.Center ? HorizontalAlignment.Center : HorizontalAlignment.Right
                });
            }
        }

        #endregion

        #region getQuartile
        /// <summary>
        /// The values must be sorted ascending. The result interpolates linearly between
        /// neighbours, with 0 for an empty list and the single value for a list of one.
        /// </summary>
        internal static double getQuartile(List<double> doubles, int nth_quartile)
        {
            if (doubles.Count == 0)
            {
                //zero elements in this list
                return 0;
            }
            if (doubles.Count == 1)
            {
                return doubles[0];
            }

            double n = nth_quartile;
            // 100 or more returns the maximum directly, because pos would reach Count and the
            // upper index would run past the list.
            if (n >= 100)
            {
                return doubles[doubles.Count - 1];
            }
            // The rank only decides the branch. For 3 values at the 10th percentile it is 0.4,
            // below 1, so the first two values are used.
            double nth_rank = (((doubles.Count + 1) * n) / 100);

            double lowerValue = 0;
            double upperValue = 0;

            // Linear-interpolation position, 1-based: for 5 sorted values and the 25th percentile,
            // pos = 0.25 * 4 + 1 = 2, so lowerValue = doubles[1], upperValue = doubles[2] and the fraction
            // is 0. For the 50th percentile of 4 values, pos = 0.5 * 3 + 1 = 2.5, giving the
            // midpoint of doubles[1] and doubles[2].
            double pos = (n / 100) * (doubles.Count - 1) + 1;
            // For n under 100, floor(pos) is at most Count - 1, so both indexes stay inside the
            // list.
            if (nth_rank >= 1)
            {
                lowerValue = doubles[((int)Math.Floor(pos) - 1)];
                upperValue = doubles[(int)Math.Floor(pos)];
            }
            else
            {
                // In this branch pos still supplies the weight: 3 values at the 10th percentile
                // give pos 1.2, so the result is doubles[0] + 0.2 * (doubles[1] - doubles[0]).
                lowerValue = doubles[0];
                upperValue = doubles[1];
            }

            // Equal neighbours return directly, because no interpolation is needed.
            if (lowerValue == upperValue)
            {
                return lowerValue;
            }
            // Fractional part of pos is the weight towards upperValue, e.g. pos 2.5 gives lowerValue + 0.5
            // * (upperValue - lowerValue).
            double dif = pos - Math.Floor(pos);
            return lowerValue + (dif * (upperValue - lowerValue));
        }

        #endregion

        #region Waterfall Chart
        /// <summary>
        /// Draws one waterfall series whose segments are coloured by rise, fall and summary. The Y
        /// axis spans the given limits, and the legend is removed. Exceptions are logged and the
        /// chart keeps what was drawn up to that point.
        /// </summary>
        public void DrawWaterfallChart
        (
            PresGraphDef pmGraphDef,
            ObservableCollection<WaterfallDataModel> pmOcWaterfallData,
            double pmYMaxCol,
            double pmYMinCol,
            double pmAbsColValMax
        )
        {
            try
            {
                ClearChartSeries();
                rtChart.Header = "";
                rtChart.Annotations.Clear();

                // A negative decimal setting picks the decimals from the largest absolute value.
                // 25 gives 2 decimals ("#,0.00"), 250 gives 1, and 300 or more gives 0.
                if (rtAllPowerResult.TempDataSource.AnalysisOptions.Decimals < 0)
                {
                    // Use default nrDecimals, i. e. equal to same logic as standard bar chart
                    int nrDecimals = 0;

                    if (pmAbsColValMax < 30)
                    {
                        nrDecimals = 2;
                    }
                    else if (pmAbsColValMax < 300)
                    {
                        nrDecimals = 1;
                    }
                    FormatString = GetFormatString(nrDecimals);
                }

                CategoryAxis xAxis =
                    new CategoryAxis
                    {
                        Header = "",
                        HeaderPosition = AxisHeaderPosition.Far,
                        LabelsIntersectAction = rtGraphDef.AxisLabelsIntersectAction,
                        LabelRotationAngle = pmGraphDef.XAxisLableAngle,
                        ShowGridLines = rtGraphDef.ShowXGrid,

                        Visibility = rtGraphDef.ShowXAxis ?
                            Visibility.Visible :
                            Visibility.Collapsed
                    };

                rtChart.PrimaryAxis = xAxis;

                DefineXAxis(true);

                NumericalAxis localYAxis = new NumericalAxis();
                localYAxis.ActualRangeChanged += YAxisOnActualRangeChanged;
                // Labels are always treated as shown here, and no column models are passed because
                // waterfall data has its own model.
                DefineYAxis(
                    localYAxis,
                    pmYMaxCol,
                    pmYMinCol,
                    true,
                    null
                );
                rtChart.SecondaryAxis = localYAxis;

                WaterfallSeries abc = new WaterfallSeries();
                abc.ItemsSource = pmOcWaterfallData;
                // Categories and values are bound by property name from WaterfallDataModel, and
                // IsSummary marks the segments drawn as totals.
                abc.XBindingPath = "Category";
                abc.YBindingPath = "Value";
                abc.SummaryBindingPath = nameof(WaterfallDataModel.IsSummary);
                abc.AdornmentsInfo =
                    SetSeriesAdornmentsInfos(
                        pmSegmentLabelFormat: FormatString,
                        pmLabelPosition: AdornmentsLabelPosition.Outer,
                        pmAdornmentsPosition: AdornmentsPosition.Top,
                        pmShowMarker: false,
                        pmMarkerBrush: null,
                        pmSeriesColor: null);
                // Rotation, explicit or automatic, is applied only when adornments exist.
                if (abc.AdornmentsInfo != null && (pmGraphDef.RotateDataPointLabels || rtAutoRotateDataPointLabels))
                {
                    // 270 degrees turns the labels to read bottom to top.
                    abc.AdornmentsInfo.LabelRotationAngle = 270;
                }
                // Default colours: falls red, rises green, summaries blue.
                abc.NegativeSegmentBrush = new SolidColorBrush(Color.FromArgb(255, 255, 0, 0));
                abc.Interior = new SolidColorBrush(Color.FromArgb(255, 0, 128, 0));
                abc.SummarySegmentBrush = new SolidColorBrush(Color.FromArgb(255, 0, 0, 255));

                // Individual colours need at least three entries. Entry 0 colours summaries, 1
                // rises and 2 falls, which is not the order of the defaults above.
                if (pmGraphDef.UseIndividualColors && pmGraphDef.ColorCollection != null && pmGraphDef.ColorCollection.Count >= 3)
                {
                    abc.SummarySegmentBrush = GetSolidColorBrushFromColorCollection(pmGraphDef, 0);
                    abc.Interior = GetSolidColorBrushFromColorCollection(pmGraphDef, 1);
                    abc.NegativeSegmentBrush = GetSolidColorBrushFromColorCollection(pmGraphDef, 2);
                }

                rtChart.Series.Add(abc);

                rtChart.Legend = null;
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }
        }

        #endregion

        #region Graphic interface
        /// <summary>
        /// These interface members forward to GraphicObj, so they need it to be set first; its
        /// setter also binds IsEnabled.
        /// </summary>
        public void SetScale(StarAnalysisOptions.EScaleType escale)
        {
            GraphicObj.SetScale(escale);
        }

        public void SetDecimals(int nr)
        {
            GraphicObj.SetDecimals(nr);
        }

        public bool Enabled
        {
            get
            {
                return GraphicObj.Enabled;
            }
            set
            {
                GraphicObj.Enabled = value;
            }
        }
        public bool Visible
        {
            get
            {
                return GraphicObj.Visible;
            }
            set
            {
                GraphicObj.Visible = value;
            }
        }
        public void RecalcOtherObject(string name)
        {
            GraphicObj.RecalcOtherObject(name);
        }
        public void SetRowAttributes()
        {
            GraphicObj.SetRowAttributes();
        }

        public StarDataSource DataSource
        {
            get
            {
                return GraphicObj.DataSource;
            }
            set
            {
                GraphicObj.DataSource = value;
            }
        }

        #endregion

        #region private drilldownColorSet

        /// <summary>
        /// True only when a drilldown colour exists and equals white.
        /// </summary>
        private bool drilldownColorSet => drilldownColor != null &&
                                          drilldownColor.Equals(Colors.White);

        #endregion

        public bool SuppressEvents { get; set; }

        #region Constructor
        /// <summary>
        /// Chains to the main constructor with zero width and height, not in preview.
        /// </summary>
        public GraphicViewControl()
            : this(0, 0, false)
        {
        }
        public GraphicViewControl(double pmWidth, double pmHeight, bool _isPreview = false)
        {
            // The services are resolved from the shared container before the XAML loads, so they
            // already exist for anything InitializeComponent triggers.
            _dialogService = StaticInstances.Container.Resolve<IDialogService>();
            _dispatcher = StaticInstances.Container.Resolve<IDispatcherHelper>();
            _disabledOpacityManager = new DisabledLanravanObjectVisualManager(this, 0.75);

            InitializeComponent();
            // The XAML resources are available only after InitializeComponent, so the template is
            // read after it; it is null if the key is missing or is not a DataTemplate.
            TooltipDataTemplateFromXAML = Resources["TooltipTemplate"] as DataTemplate;

            #region assign constructor-parameters

            this.rtPresObjWidth = pmWidth;
            this.rtPresObjHeight = pmHeight;
            this.isPreview = _isPreview;

            #endregion

            // The label combines a fixed prefix with the instance number.
            InstanceID = string.Format("GraphicViewControl {0}", InstanceNumber);
        }
        #endregion

        #region properties implementing IViewControl
        public AllPowerResult ActualAllPowerResult
        {
            get { return rtAllPowerResult; }
            // The result is stored as given, with no redraw; CreateAsync overwrites it on each
            // call.
            set
            {
                rtAllPowerResult = value;
            }
        }

        Syncfusion.UI.Xaml.Charts.ChartColorModel rtStarlightPaletteSoften = new Syncfusion.UI.Xaml.Charts.ChartColorModel();

        Dictionary<string, System.Windows.Media.Brush> dictKeepColors = new Dictionary<string, Brush>();

        public PresGraphDef GraphDef { get { return this.rtGraphDef; } }

        /// <summary>
        /// Each assignment of a non-null control outside preview adds this control's slicer buttons
        /// to that document's list and resets the slicer width there.
        /// </summary>
        public DocumentViewControl DocumentViewControl
        {
            get
            {
                return rtDocumentViewControl;
            }
            set
            {
                rtDocumentViewControl = value;
                if (rtDocumentViewControl != null && !isPreview)
                {
                    rtDocumentViewControl.SlicerButtonsViewControls.Add(ctlSlicerButtons);
                    rtDocumentViewControl.SetSlicerWidth(-1);
                }
            }
        }

        public QueryHelper QueryHelper
        {
            get
            {
                return this.rtQueryHelper;
            }
            set
            {
                this.rtQueryHelper = value;
            }
        }

        public IStarHelper StarHelper
        {
            get
            {
                return rtStarHelper;
            }
            set
            {
                this.rtStarHelper = value;
            }
        }

        public double ClipHeight
        {
            get;
            set;
        }
        public double ClipWidth
        {
            get;
            set;
        }

        /// <summary>
        /// Setting a new object first removes the old IsEnabled binding, so the previous object
        /// stops driving this control. A non-null object is then bound two-way, so Enabled and
        /// IsEnabled follow each other. Null leaves IsEnabled unbound.
        /// </summary>
        public IGraphObj GraphicObj
        {
            get
            {
                return _graphicObj;
            }
            set
            {
                BindingOperations.ClearBinding(this, UIElement.IsEnabledProperty);
                _graphicObj = value;
                if (_graphicObj != null)
                {
                    Binding bind = new Binding
                    {
                        Source = _graphicObj,
                        Path = new PropertyPath("Enabled"), //NOT NAMEOF
                        Mode = BindingMode.TwoWay
                    };
                    SetBinding(IsEnabledProperty, bind);
                }
            }
        }

        public PresAppearance PresAppearance
        {
            get;
            set;
        }
        public bool rtResetMultiChartTypeButton { get; set; }

        public PresBaseObj PresBaseObject
        {
            get;
            set;
        }

        public string ResourceId
        {
            get;
            set;
        }

        /// <summary>
        /// Resolved from the container on first read if nothing was assigned, then cached;
        /// assigning null makes the next read resolve it again.
        /// </summary>
        public IStarSettings StarSettings
        {
            get
            {
                if (_starSettings == null)
                {
                    _starSettings = StaticInstances.Container.Resolve<IStarSettings>();
                }
                return _starSettings;
            }
            set
            {
                _starSettings = value;
            }
        }

        public bool VisibilityChangedDuringPrinting
        {
            get;
            set;
        }

        /// <summary>
        /// Created once per instance on first read and stable afterwards; CreateAsync returns this
        /// id.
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

        #endregion

        /// <summary>
        /// Resets the data label font to the defaults and then applies the definition's font, so no
        /// setting from an earlier definition remains. The family changes only when a font name is
        /// given.
        /// </summary>
        private void SetLabelAppearanceForConverters()
        {
            LabelFontFamily = DefaultLabelFontFamily;
            LabelFontStyle = DefaultLabelFontStyle;
            LabelFontSize = DefaultLabelFontSize;
            LabelFontWeight = DefaultLabelFontWeight;
            if (rtGraphDef.DataLabelAppearance != null)
            {
                LabelFontSize = StyleHelper.ConvertPointsToUwp(rtGraphDef.DataLabelAppearance.FontData.SizeInPoints);
                if (rtGraphDef.DataLabelAppearance.FontData?.Name != null)
                {
                    LabelFontFamily = new FontFamily(rtGraphDef.DataLabelAppearance.FontData.Name);
                }
                LabelFontStyle = rtGraphDef.DataLabelAppearance.FontData.Italic ? FontStyles.Italic : FontStyles.Normal;
                LabelFontWeight = rtGraphDef.DataLabelAppearance.FontData.Bold ? FontWeights.Bold : FontWeights.Normal;
            }
        }

        /// <summary>
        /// Same reset-then-override as the data labels, applied to the sum labels and their own
        /// appearance.
        /// </summary>
        private void SetSumLabelAppearanceForConverters()
        {
            SumLabelFontFamily = DefaultLabelFontFamily;
            SumLabelFontStyle = DefaultLabelFontStyle;
            SumLabelFontSize = DefaultLabelFontSize;
            SumLabelFontWeight = DefaultLabelFontWeight;
            if (rtGraphDef.DataSumLabelAppearance != null)
            {
                SumLabelFontSize = StyleHelper.ConvertPointsToUwp(rtGraphDef.DataSumLabelAppearance.FontData.SizeInPoints);
                if (rtGraphDef.DataSumLabelAppearance.FontData?.Name != null)
                {
                    SumLabelFontFamily = new FontFamily(rtGraphDef.DataSumLabelAppearance.FontData.Name);
                }
                SumLabelFontStyle = rtGraphDef.DataSumLabelAppearance.FontData.Italic ? FontStyles.Italic : FontStyles.Normal;
                SumLabelFontWeight = rtGraphDef.DataSumLabelAppearance.FontData.Bold ? FontWeights.Bold : FontWeights.Normal;
            }
        }

        /// <summary>
        /// Only the ultimate row changes the format. NrDecimals 2 gives "#,0.00", 0 gives "#,0",
        /// and a negative value keeps the given format. With doAppendix the cell format text is
        /// added after a space. Any other row returns formatString unchanged, and an exception is
        /// logged and gives "".
        /// </summary>
        public static string GetFormatString(bool isUltimateRow, string formatString, ColRowDefinition colRow, bool doAppendix)
        {
            try
            {
                var result = formatString;
                if (isUltimateRow)
                {
                    if (colRow.NrDecimals >= 0)
                    {
                        // Need to change format string - resetting because min and max are not taken here
                        result = "#,0";
                        if (colRow.NrDecimals > 0)
                        {
                            result = "#,0.";
                            for (var i = 0; i < colRow.NrDecimals; i++)
                            {
                                result += "0";
                            }
                        }
                    }
                    if (doAppendix)
                    {
                        result += " " + GeneralHelper.GetFormattedCellValue(colRow.CellFormat);
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return "";
            }

        }
        
        /// <summary>
        /// Builds a grouped number format: 3 decimals give "#,0.000", while 0 or a negative count
        /// gives "#,0". An exception is logged and gives "".
        /// </summary>
        public static string GetFormatString(int pmNrDecimals)
        {
            try
            {
                string rtFormatString = "#,0";
                if (pmNrDecimals > 0)
                {
                    rtFormatString = "#,0.";
                    for (int i = 0; i < pmNrDecimals; i++)
                    {
                        rtFormatString += "0";
                    }
                }
                return rtFormatString;
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return "";
            }
        }

        /// <summary>
        /// Returns the cell format text only for the ultimate row and "" otherwise; an exception is
        /// logged and gives "".
        /// </summary>
        public static string GetNumberFormatString(bool isUltimateRow, ColRowDefinition colRow)
        {
            try
            {
                if (isUltimateRow)
                {
                    return GeneralHelper.GetFormattedCellValue(colRow.CellFormat);
                }
                return "";
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return "";
            }
        }

        #region Legend
        /// <summary>
        /// Shows or hides the legend as the definition says, styles it, docks it and rebuilds its
        /// items from the current series. Exceptions are swallowed, so a failure leaves the legend
        /// partly set up; it is attached to the chart only when the try block runs to its end.
        /// </summary>
        public void AddLegend(bool pmDoReverse = true)
        {
            try
            {
                if (rtGraphDef.ShowLegend)
                {
                    chartLegend.Visibility = Visibility.Visible;
                    chartLegend.CheckBoxVisibility = Visibility.Visible;

                    chartLegend.FontSize = StyleHelper.ConvertPointsToUwp(rtGraphDef.LegendAppearance.FontData.SizeInPoints);
                    chartLegend.Foreground = StyleHelper.GetSolidColorBrushFromArgbColor(rtGraphDef.LegendAppearance.ForeColor);
                    chartLegend.FontFamily = new FontFamily(rtGraphDef.LegendAppearance.FontData.Name);
                    chartLegend.FontWeight = rtGraphDef.LegendAppearance.FontData.Bold
                                                 ? FontWeights.UltraBold
                                                 : FontWeights.Normal;
                    chartLegend.FontStyle = rtGraphDef.LegendAppearance.FontData.Italic
                                                ? FontStyles.Italic
                                                : FontStyles.Normal;
                    // Set for Top and Bottom legends of any non-pie chart, and it switches the
                    // item list to the series' own order.
                    var isWaterfallChart = false;

                    chartLegend.LegendPosition = LegendPosition.Outside;

                    if (rtGraphDef.LegendPos == PresGraphDef.EDockarea.Right)
                    {
                        try
						{
                            chartLegend.ItemsPanel = rtChart.Resources["chartLegendTemplateStacked"] as ItemsPanelTemplate;
                            chartLegend.VerticalContentAlignment = VerticalAlignment.Center;
                            chartLegend.CheckBoxVisibility = Visibility.Visible;
                            chartLegend.DockPosition = ChartDock.Right;
                        }
                        catch (Exception)
						{
						}
                    }
                    else if (rtGraphDef.LegendPos == PresGraphDef.EDockarea.Left)
                    {
                        try
						{
                            chartLegend.ItemsPanel = rtChart.Resources["chartLegendTemplateStacked"] as ItemsPanelTemplate;
                            chartLegend.VerticalContentAlignment = VerticalAlignment.Center;

                            // DockPosition is written only when it differs from Left.
                            if (chartLegend.DockPosition != ChartDock.Left)
                            {
                                chartLegend.DockPosition = ChartDock.Left;
                            }
                        }
                        catch (Exception)
						{
						}
                    }
                    else if (rtGraphDef.LegendPos == PresGraphDef.EDockarea.Bottom)
                    {
                        if (!IsPieType(rtGraphDef.ChartType))
                        {
                            isWaterfallChart = true;
                        }
                        chartLegend.ItemsPanel = rtChart.Resources["chartLegendTemplateWrap"] as ItemsPanelTemplate;
                        chartLegend.HorizontalContentAlignment = HorizontalAlignment.Center;
                        chartLegend.VerticalContentAlignment = VerticalAlignment.Center;
                        chartLegend.DockPosition = ChartDock.Bottom;
                    }
                    else if (rtGraphDef.LegendPos == PresGraphDef.EDockarea.Top)
                    {
                        if (!IsPieType(rtGraphDef.ChartType))
                        {
                            isWaterfallChart = true;
                        }
                        chartLegend.ItemsPanel = rtChart.Resources["chartLegendTemplateWrap"] as ItemsPanelTemplate;
                        chartLegend.HorizontalContentAlignment = HorizontalAlignment.Center;
                        chartLegend.VerticalContentAlignment = VerticalAlignment.Center;
                        chartLegend.DockPosition = ChartDock.Top;
                    }

                    if (chartLegend.Items != null)
                    {
                        // The old source is cleared before the new list is built, and the list is
                        // then assigned as a whole.
                        chartLegend.ItemsSource = null;
                        List<LegendItem> OcLegendItems = new List<LegendItem>();
                        if (pmDoReverse && !isWaterfallChart)
                        {
                            // Series are taken in reverse and each sum series is moved to the
                            // front. Series [A, B, Sum] become [Sum, B, A].
                            foreach (ChartSeries chartSeries in rtChart.Series.Reverse())
                            {
                                var isSumSeries = ChartSeriesAttachedProperties.GetIsSumSeries(chartSeries);

                                // A sum series without a legend icon gets no entry.
                                if (isSumSeries && chartSeries.LegendIcon == ChartLegendIcon.None)
                                {
                                    continue;
                                }
                                var tmpItem = new LegendItem
                                {
                                    Label = chartSeries.Label,
                                    Series = chartSeries,
                                    IconHeight = 10,
                                    IconWidth = 10,
                                    IconVisibility = Visibility.Visible
                                };

                                if (isSumSeries)
                                {
                                    OcLegendItems.Insert(0, tmpItem);
                                }
                                else
                                {
                                    OcLegendItems.Add(tmpItem);
                                }

                                LegendItemAttachedProperties.SetIsSumSeries(tmpItem, isSumSeries);
                            }
                        }
                        else if (isWaterfallChart)
                        {
                            foreach (ChartSeries chartSeries in (ObservableCollection<ChartSeries>)rtChart.Series)
                            {
                                var isSumSeries = ChartSeriesAttachedProperties.GetIsSumSeries(chartSeries);

                                if (isSumSeries && chartSeries.LegendIcon == ChartLegendIcon.None)
                                {
                                    continue;
                                }
                                var tmpItem = new LegendItem
                                {
                                    Label = chartSeries.Label,
                                    Series = chartSeries,
                                    IconHeight = 10,
                                    IconWidth = 10,
                                    IconVisibility = Visibility.Visible
                                };

                                if (isSumSeries)
                                {
                                    OcLegendItems.Insert(0, tmpItem);
                                }
                                else
                                {
                                    OcLegendItems.Add(tmpItem);
                                }

                                LegendItemAttachedProperties.SetIsSumSeries(tmpItem, isSumSeries);
                            }
                        }

                        chartLegend.ItemsSource = OcLegendItems;
                    }

                    // Each handler is detached before it is attached, so calling AddLegend
                    // repeatedly leaves exactly one subscription of each.
                    chartLegend.ToggleSeriesVisibility = rtGraphDef.ToggleRows;
                    chartLegend.PreviewMouseLeftButtonDown -= ChartLegend_PreviewMouseLeftButtonDown;
                    chartLegend.PreviewMouseLeftButtonDown += ChartLegend_PreviewMouseLeftButtonDown;
                    chartLegend.PreviewMouseRightButtonDown -= ChartLegend_PreviewMouseRightButtonDown;
                    chartLegend.PreviewMouseRightButtonDown += ChartLegend_PreviewMouseRightButtonDown;
                }
                else
                {
                    chartLegend.Visibility = Visibility.Collapsed;
                }
                rtChart.Legend = chartLegend;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// With row toggling on, a legend that is not visible is shown again but disabled.
        /// </summary>
        private void ChartLegend_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (rtGraphDef.ToggleRows)
            {
                if (sender is ChartLegend legend)
                {
                    if (!legend.IsVisible)
                    {
                        legend.Visibility = Visibility.Visible;
                        legend.IsEnabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Same handling as the left-button handler, for any mouse button.
        /// </summary>
        private void ChartLegend_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (rtGraphDef.ToggleRows)
            {
                if (sender is ChartLegend legend)
                {
                    if (!legend.IsVisible)
                    {
                        legend.Visibility = Visibility.Visible;
                        legend.IsEnabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// A left click toggles series again as the definition says; a right click switches the
        /// toggling off so that it does not hide a series.
        /// </summary>
        private void ChartLegend_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            chartLegend.ToggleSeriesVisibility = rtGraphDef.ToggleRows;
        }

        private void ChartLegend_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // In runtime mode the chart gets the runtime menu and legend toggling is left as it
            // is. Otherwise toggling is switched off before the click completes and the legend
            // gets its own menu.
            if (_isRuntimeModeOn)
            {
                rtChart.ContextMenu = GetRuntimeContextMenu();
            }
            else
            {
                chartLegend.ToggleSeriesVisibility = false;
                chartLegend.ContextMenu = GetContextMenuOnLegend();
            }
        }

        #endregion

        #region IDisposable Support

        /// <summary>
        /// Wraps a zero pointer in a handle that the control owns.
        /// </summary>
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);

        #endregion
    }
}
