/*
 * Hides and places data-point labels on a Syncfusion chart, and wires up the chart's selection,
 * toolbox and axis events. ChartOnLayoutUpdated runs on each layout pass. It calls
 * RemoveLabelsWithSmallValues first, which may set rtHideValueTolerance, and then LabelIntersect,
 * which reads that tolerance. Both passes reach the rendered labels of each series through a
 * LabelPresenters property found by name with GetInternalProperty and read from the series'
 * AdornmentsInfo. DoAutoRotateDataLabels compares those labels with the non-public Segments of
 * each series. The busy flag rtBusyChartOnLayoutUpdated is set during these passes and checked by
 * ChartOnLayoutUpdated, so visibility changes that trigger more layout are ignored.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using Unity;
using SolriNia.WPF.Document;
using SolriNia.WPF.Models;
using SolriNia.WPF.Result;
using VelnoNia;
using VelnoNia.CtrlInterfaces;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Controls.Graph;
using CalvoVia.Controls.MultiDoc;
using Syncfusion.UI.Xaml.Charts;

namespace SolriNia.WPF.Graphic
{
    /// <summary>
    /// Interaction logic for GraphicViewControl.xaml
    /// </summary>
    public partial class GraphicViewControl : UserControl, IDisposable, IGraphicViewControl, IViewControl, ITreeNavigator
    {
        /// <summary>
        /// Starts false. XAxisOnActualRangeChanged sets it once it has applied the initial visible
        /// X window, and while it stays true that handler leaves the visible range to the chart.
        /// </summary>
        private bool rtInitXRange = false;

        /// <summary>
        /// Hides labels that overlap a still-visible label of another series. It first moves the
        /// selected-marker annotation. Each label of each series is tested against every label of
        /// every other series, so the work grows with the square of the label count. Labels wrapped
        /// in a ContentControl are hidden on any overlap, and their BaseDataModel.Hidden flag is
        /// kept in step. Bare TextBlock labels compare their parsed values instead, and the smaller
        /// one is hidden.
        /// </summary>
        private void LabelIntersect()
        {
            // Set before any label is touched, because changing Visibility starts further layout
            // passes that ChartOnLayoutUpdated must skip. The early return below and the last line
            // of the method both clear it again.
            rtBusyChartOnLayoutUpdated = true;
            // Hide Labels if they interesect
            if (rtChart?.Series != null &&
                rtGraphDef?.ChartType == EChartType.StackingColumn ||
                rtGraphDef?.ChartType == EChartType.StackingColumn100 ||
                rtGraphDef?.ChartType == EChartType.Bar ||
                rtGraphDef?.ChartType == EChartType.StackingBar ||
                rtGraphDef?.ChartType == EChartType.StackingBar100 ||
                rtGraphDef?.ChartType == EChartType.Column)
            {
                // The selected-marker annotation is re-placed on every pass so it follows the
                // column at rtSelectedMarkerColIndex as the axis rescales. It sits about 2.8 px
                // per character to the right of that column.
                if (rtSelectedMarkerTextAnnotation != null)
                {
                    // Example: a marker text of 5 characters gives 5 * 2.8 = 14 px added to the
                    // column's X position.
                    double markerWidth = (rtSelectedMarkerTextAnnotation.Text.Length * 2.8);
                    // ValueToPoint turns the column index on the primary axis into a pixel
                    // position, so X1 follows the column when the axis range or chart width
                    // changes.
                    rtSelectedMarkerTextAnnotation.X1 =
                        rtChart.ValueToPoint(rtChart.PrimaryAxis, rtSelectedMarkerColIndex) + markerWidth;
                    // The vertical place does not depend on the column. It is the Y of the primary
                    // axis' arrange rectangle plus 30 px plus the stored annotation height.
                    rtSelectedMarkerTextAnnotation.Y1 =
                        rtChart.PrimaryAxis.ArrangeRect.Y + 30 + rtSelectedMarkerTextAnnotationHeight;
                }

                // Overlap hiding runs only when it is switched on and some labels are shown. Every
                // exit must clear rtBusyChartOnLayoutUpdated, or later layout passes would all be
                // skipped.
                if (!rtGraphDef.HideIntersectDataPointLabels ||
                    (!rtGraphDef.ShowDataPointLabels && !rtGraphDef.ShowDataPointLabelsSum))
                {
                    rtBusyChartOnLayoutUpdated = false;
                    // This return comes after the marker is moved, so the annotation still follows
                    // its column when overlap hiding is switched off.
                    return;
                }

                // NumberStyles.Number accepts a sign, group separators and a decimal point, read
                // with the current culture below, so formatted label text such as a grouped
                // negative number still parses.
                var numberStyles = NumberStyles.Number;
                // This is a 1-based counter. It equals Series.Count only for the last series,
                // which is how that series is recognised as the sum series.
                int seriesNr = 0;
                foreach (var particularSeries in rtChart.Series)
                {
                    // The counter goes up before the sum test, so the first series has the number
                    // 1 and the last has Series.Count.
                    seriesNr++;
                    // The last series carries the sum labels when sums are shown. Those labels are
                    // never hidden for a small value.
                    var isSumCol = seriesNr == rtChart.Series.Count && rtGraphDef.ShowDataPointLabelsSum;

                    // A direct cast is used, so every series of the chart must derive from
                    // AdornmentSeries. The loop does not skip other series types.
                    AdornmentSeries cs = (AdornmentSeries)particularSeries;
                    // The property is looked up by name on this series. A null result skips the
                    // whole series and leaves its labels as they are.
                    PropertyInfo labelPresentersPropertyInfo = GetInternalProperty(cs, "LabelPresenters");
                    if (labelPresentersPropertyInfo != null)
                    {
                        // The value is read from the series' AdornmentsInfo, not from the series
                        // itself. The as-cast gives null when the value is not a recycler of
                        // FrameworkElement, and then the series is skipped.
                        UIElementsRecycler<FrameworkElement> labelPresenters =
                            labelPresentersPropertyInfo.GetValue(cs.AdornmentsInfo) as
                                UIElementsRecycler<FrameworkElement>;

                        if (labelPresenters != null)
                        {
                            // Each element of the recycler is one rendered label. Its Canvas.Left,
                            // Canvas.Top, ActualWidth and ActualHeight are all that the overlap
                            // test uses.
                            foreach (FrameworkElement label in labelPresenters)
                            {
                                // Labels are either ContentControls that wrap a ChartAdornment or
                                // bare TextBlocks. The two branches below treat them differently:
                                // the first hides on any overlap, the second compares values.
                                ContentControl contentControl = label as ContentControl;
                                /* https://www.syncfusion.com/forums/136255/uielementsrecycler-and-choosing-position-for-overlapping-labels
                                 "Each content will just be a TextBlock" */

                                // Determine if the content is a content control
                                if (contentControl != null)
                                {
                                    // Checking whether the content control is not Null
                                    if (contentControl.Content != null)
                                    {
                                        // Only ChartAdornment content gives the YData value and
                                        // the bound item used here. A ContentControl with other
                                        // content is left untouched.
                                        if (contentControl.Content is ChartAdornment chartAdornment)
                                        {
                                            // The bound item is flagged only when it is a
                                            // BaseDataModel. Labels bound to other item types are
                                            // still hidden, but nothing else records it.
                                            BaseDataModel item = chartAdornment.Item as BaseDataModel;
                                            // A label already hidden, for example by
                                            // RemoveLabelsWithSmallValues, only has its model flag
                                            // brought in line with it. It is not tested again.
                                            if (label.Visibility == Visibility.Hidden)
                                            {
                                                if (item != null)
                                                {
                                                    item.Hidden = true;
                                                }
                                            }
                                            else
                                            {
                                                // A visible label has its flag cleared first. The
                                                // tests below set it again if the label ends up
                                                // hidden in this pass.
                                                if (item != null)
                                                {
                                                    item.Hidden = false;
                                                }

                                                // A value below the tolerance is hidden before any
                                                // overlap test. The sum column is exempt.
                                                if (Math.Abs(chartAdornment.YData) < rtHideValueTolerance && !isSumCol)
                                                {
                                                    // Example: with rtHideValueTolerance at 50, a value
                                                    // of -30 has an absolute value of 30 and is hidden.
                                                    // A value of exactly 50 stays visible, because the
                                                    // test is strict.
                                                    label.Visibility = Visibility.Hidden;
                                                    if (item != null)
                                                    {
                                                        item.Hidden = true;
                                                    }
                                                }
                                                else
                                                {
                                                    // This inner counter works the same way as seriesNr,
                                                    // so the inner loop can tell which series is last.
                                                    int seriesActInnerNr = 0;
                                                    foreach (var innerParticularSeries in rtChart.Series)
                                                    {
                                                        seriesActInnerNr++;
                                                        bool isInnerSumCol =
                                                            seriesActInnerNr == rtChart.Series.Count &&
                                                            rtGraphDef.ShowDataPointLabelsSum;

                                                        // The inner series is cast in the same way, so the
                                                        // same AdornmentSeries rule applies to every series
                                                        // compared against.
                                                        AdornmentSeries csInner =
                                                            (AdornmentSeries)innerParticularSeries;
                                                        // Labels are tested only against other series.
                                                        // Labels within one series never hide each other.
                                                        if (cs != csInner)
                                                        {
                                                            PropertyInfo labelPresentersPropertyInnerInfo =
                                                                GetInternalProperty(csInner, "LabelPresenters");
                                                            if (labelPresentersPropertyInnerInfo != null)
                                                            {
                                                                // The property info read from the outer series is
                                                                // reused for the inner series, so the inner lookup
                                                                // above serves only as a null guard.
                                                                UIElementsRecycler<FrameworkElement> labelInnerPresenters =
                                                                    labelPresentersPropertyInfo.GetValue(
                                                                            csInner.AdornmentsInfo) as
                                                                        UIElementsRecycler<FrameworkElement>;

                                                                // A null recycler means that inner series has
                                                                // nothing to test against, and the scan moves on to
                                                                // the next series.
                                                                if (labelInnerPresenters != null)
                                                                {
                                                                    // Every label of the other series is compared,
                                                                    // whatever category or data point it belongs to, so
                                                                    // labels of neighbouring columns can hide each other
                                                                    // too.
                                                                    foreach (FrameworkElement innerLabel in
                                                                             labelInnerPresenters)
                                                                    {
                                                                        // Only labels still visible count. A label hidden
                                                                        // earlier in this pass can no longer cause others to
                                                                        // be hidden.
                                                                        if (innerLabel.Visibility ==
                                                                            Visibility.Visible)
                                                                        {
                                                                            Rect chartAdornmentBounds;
                                                                            Rect chartAdornmentInnerBounds;

                                                                            // Either the fixed setting or the automatic rotation
                                                                            // state counts as rotated. Then both boxes swap
                                                                            // their width and height the same way, so they stay
                                                                            // comparable.
                                                                            if (rtGraphDef.RotateDataPointLabels ||
                                                                                rtAutoRotateDataPointLabels)
                                                                            {
                                                                                // When labels are rotated, width and height are
                                                                                // swapped so the box matches the turned text on the
                                                                                // canvas.
                                                                                chartAdornmentBounds =
                                                                                    new Rect
                                                                                    {
                                                                                        X = Canvas.GetLeft(label),
                                                                                        Y = Canvas.GetTop(label),
                                                                                        Width =
                                                                                            label
                                                                                                .ActualHeight,
                                                                                        Height =
                                                                                            label.ActualWidth
                                                                                    };
                                                                                // The inner label gets the same swap, so both boxes
                                                                                // are measured in the same orientation.
                                                                                chartAdornmentInnerBounds =
                                                                                    new Rect
                                                                                    {
                                                                                        X = Canvas.GetLeft(
                                                                                            innerLabel),
                                                                                        Y = Canvas.GetTop(
                                                                                            innerLabel),
                                                                                        Width =
                                                                                            innerLabel
                                                                                                .ActualHeight,
                                                                                        Height =
                                                                                            innerLabel
                                                                                                .ActualWidth
                                                                                    };
                                                                            }
                                                                            else
                                                                            {
                                                                                // Without rotation, each box loses 4.5 px at the top
                                                                                // and 9 px in height before the overlap test.
                                                                                // Stacked labels that only touch then count as
                                                                                // clear. Example: a 20 px high label at Y=50 is
                                                                                // tested as Y=45.5, height 11.
                                                                                const double tolerance = 4.5;
                                                                                const double scaleBottomTop =
                                                                                    tolerance * 2;

                                                                                // The position comes from the attached Canvas.Left
                                                                                // and Canvas.Top values on the label, and the size
                                                                                // from its last measured layout.
                                                                                chartAdornmentBounds =
                                                                                    new Rect
                                                                                    {
                                                                                        X = Canvas.GetLeft(label),
                                                                                        Y = Canvas.GetTop(label),
                                                                                        Height =
                                                                                            label
                                                                                                .ActualHeight,
                                                                                        Width =
                                                                                            label.ActualWidth
                                                                                    };
                                                                                // A label closer than 4.5 px to the top keeps its Y.
                                                                                // Example: a label at Y=3 is tested at Y=3, and one
                                                                                // at Y=10 is tested at Y=5.5.
                                                                                if (chartAdornmentBounds.Y >=
                                                                                    tolerance)
                                                                                {
                                                                                    chartAdornmentBounds.Y -=
                                                                                        tolerance;
                                                                                }

                                                                                // The height is reduced only when it is at least 9
                                                                                // px, because Rect rejects a negative Height with an
                                                                                // ArgumentException. Example: a 6 px label keeps its
                                                                                // full 6 px.
                                                                                if (chartAdornmentBounds.Height >=
                                                                                    scaleBottomTop)
                                                                                {
                                                                                    chartAdornmentBounds
                                                                                            .Height -=
                                                                                        scaleBottomTop;
                                                                                }

                                                                                // The inner box is built and shrunk by exactly the
                                                                                // same rules, so two labels stacked directly on each
                                                                                // other lose 4.5 px at their shared edge.
                                                                                chartAdornmentInnerBounds =
                                                                                    new Rect
                                                                                    {
                                                                                        X = Canvas.GetLeft(
                                                                                            innerLabel),
                                                                                        Y = Canvas.GetTop(
                                                                                            innerLabel),
                                                                                        Height =
                                                                                            innerLabel
                                                                                                .ActualHeight,
                                                                                        Width =
                                                                                            innerLabel
                                                                                                .ActualWidth
                                                                                    };
                                                                                // The same top rule as for the outer box: an inner
                                                                                // label above Y=4.5 is not moved.
                                                                                if (chartAdornmentInnerBounds
                                                                                        .Y >=
                                                                                    tolerance)
                                                                                {
                                                                                    chartAdornmentInnerBounds
                                                                                            .Y -=
                                                                                        tolerance;
                                                                                }

                                                                                // The same height rule as for the outer box, which
                                                                                // keeps the inner Rect's height from going negative.
                                                                                if (chartAdornmentInnerBounds
                                                                                        .Height >=
                                                                                    scaleBottomTop)
                                                                                {
                                                                                    chartAdornmentInnerBounds
                                                                                            .Height -=
                                                                                        scaleBottomTop;
                                                                                }
                                                                            }

                                                                            // Rect.IntersectsWith also counts boxes that only
                                                                            // share an edge, which is why the unrotated boxes
                                                                            // are shrunk first. Labels that touch side by side
                                                                            // still count as overlapping.
                                                                            if (
                                                                                chartAdornmentBounds
                                                                            .IntersectsWith(
                                                                                chartAdornmentInnerBounds))
                                                                            {
                                                                                // Only the outer label is hidden. The inner label
                                                                                // stays visible and can go on hiding later labels.
                                                                                // The scan does not stop here, so further overlaps
                                                                                // just set the same values again.
                                                                                label.Visibility =
                                                                                    Visibility.Hidden;

                                                                                if (item != null)
                                                                                {
                                                                                    item.Hidden = true;
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }

                                                    // This reset has no effect, because the counter is
                                                    // declared again in the next iteration.
                                                    seriesActInnerNr = 0;
                                                }
                                            }
                                        }
                                    }
                                }
                                // Determine if the content is a TextBlock
                                else if (label is TextBlock textBlock)
                                {
                                    // Text that does not parse as a number leaves the label
                                    // untouched, both in the small-value check and in the overlap
                                    // check.
                                    if (double.TryParse(textBlock.Text, numberStyles, CultureInfo.CurrentCulture,
                                            out double textOuter))
                                    {
                                        // Checking whether the TextBlock's Text property is not Null or 0
                                        if (string.IsNullOrEmpty(textBlock.Text) ||
                                            Math.Abs(textOuter) < rtHideValueTolerance)
                                        {
                                            // A small sum label stays visible and still goes on to
                                            // the overlap check below.
                                            if (!isSumCol)
                                            {
                                                // Example: the text "0" parses to 0, which is below
                                                // any positive tolerance, so the label is hidden
                                                // without an overlap test.
                                                label.Visibility = Visibility.Hidden;
                                                // Moves on to the next label of the same series. A
                                                // hidden label takes no part in the overlap
                                                // comparisons.
                                                continue;
                                            }
                                        }

                                        // labels showing
                                        if (label.Visibility != Visibility.Hidden)
                                        {
                                            // This counter lets the inner loop recognise the sum
                                            // series. Unlike the ContentControl branch, this
                                            // branch uses the inner sum flag when it decides which
                                            // label to hide.
                                            int seriesActInnerNr = 0;
                                            foreach (var innerParticularSeries in rtChart.Series)
                                            {
                                                seriesActInnerNr++;
                                                bool isInnerSumCol =
                                                    seriesActInnerNr == rtChart.Series.Count &&
                                                    rtGraphDef.ShowDataPointLabelsSum;

                                                // The same AdornmentSeries cast rule as for the
                                                // outer loop.
                                                AdornmentSeries csInner = (AdornmentSeries)innerParticularSeries;
                                                // Labels of the same series are never compared with
                                                // each other, as in the ContentControl branch.
                                                if (cs != csInner)
                                                {
                                                    PropertyInfo labelPresentersPropertyInnerInfo =
                                                        GetInternalProperty(csInner, "LabelPresenters");
                                                    if (labelPresentersPropertyInnerInfo != null)
                                                    {
                                                        // As in the ContentControl branch, the outer series'
                                                        // property info is reused to read the inner series'
                                                        // presenters.
                                                        UIElementsRecycler<FrameworkElement>
                                                            labelInnerPresenters =
                                                                labelPresentersPropertyInfo.GetValue(
                                                                        csInner.AdornmentsInfo) as
                                                                    UIElementsRecycler<FrameworkElement>;

                                                        if (labelInnerPresenters != null)
                                                        {
                                                            foreach (FrameworkElement innerLabel in
                                                                     labelInnerPresenters)
                                                            {
                                                                // An inner label that is not a TextBlock, or whose
                                                                // text does not parse as a number, is ignored as an
                                                                // obstacle, because there is no value to compare.
                                                                TextBlock textInnerBlock = innerLabel as TextBlock;
                                                                if (textInnerBlock != null &&
                                                                    double.TryParse(textInnerBlock.Text,
                                                                        numberStyles,
                                                                        CultureInfo.CurrentCulture,
                                                                        out double textInnerOuter))
                                                                {
                                                                    // Hidden inner labels are no obstacle. This includes
                                                                    // labels hidden earlier in this pass, whether as an
                                                                    // outer label or as an inner one.
                                                                    if (innerLabel.Visibility == Visibility.Visible)
                                                                    {
                                                                        Rect chartAdornmentBounds;
                                                                        Rect chartAdornmentInnerBounds;

                                                                        // Rotated labels get the same width and height swap
                                                                        // as in the ContentControl branch.
                                                                        if (rtGraphDef.RotateDataPointLabels ||
                                                                            rtAutoRotateDataPointLabels)
                                                                        {
                                                                            chartAdornmentBounds = new Rect
                                                                            {
                                                                                X = Canvas.GetLeft(label),
                                                                                Y = Canvas.GetTop(label),
                                                                                Width = label.ActualHeight,
                                                                                Height = label.ActualWidth
                                                                            };
                                                                            chartAdornmentInnerBounds = new Rect
                                                                            {
                                                                                X = Canvas.GetLeft(
                                                                                    innerLabel),
                                                                                Y = Canvas.GetTop(
                                                                                    innerLabel),
                                                                                Width = innerLabel
                                                                                    .ActualHeight,
                                                                                Height = innerLabel
                                                                                    .ActualWidth
                                                                            };
                                                                        }
                                                                        else
                                                                        {
                                                                            // Unlike the ContentControl branch, these boxes are
                                                                            // not shrunk, so TextBlock labels that only touch
                                                                            // vertically also count as overlapping.
                                                                            chartAdornmentBounds = new Rect
                                                                            {
                                                                                X = Canvas.GetLeft(label),
                                                                                Y = Canvas.GetTop(label),
                                                                                Height = label.ActualHeight,
                                                                                Width = label.ActualWidth
                                                                            };
                                                                            chartAdornmentInnerBounds = new Rect
                                                                            {
                                                                                X = Canvas.GetLeft(
                                                                                    innerLabel),
                                                                                Y = Canvas.GetTop(
                                                                                    innerLabel),
                                                                                Height = innerLabel
                                                                                    .ActualHeight,
                                                                                Width = innerLabel.ActualWidth
                                                                            };
                                                                        }

                                                                        if (
                                                                            chartAdornmentBounds
                                                                        .IntersectsWith(
                                                                            chartAdornmentInnerBounds))
                                                                        {
                                                                            // On an overlap the smaller value is hidden. If the
                                                                            // inner label belongs to the sum series it is kept
                                                                            // and the outer label is hidden instead. On a tie
                                                                            // the outer label is hidden.
                                                                            if (textInnerOuter < textOuter)
                                                                            {
                                                                                // Example: an outer 120 overlaps an inner 80. The
                                                                                // inner 80 is hidden, unless it belongs to the sum
                                                                                // series, and then the outer 120 is hidden instead.
                                                                                if (!isInnerSumCol)
                                                                                {
                                                                                    // Hiding an inner label changes what later outer
                                                                                    // labels see: they skip it, because only visible
                                                                                    // inner labels are tested.
                                                                                    innerLabel.Visibility =
                                                                                        Visibility.Hidden;
                                                                                }
                                                                                else
                                                                                {
                                                                                    label.Visibility =
                                                                                        Visibility.Hidden;
                                                                                }
                                                                            }
                                                                            else
                                                                            {
                                                                                // Example: an outer 40 that overlaps an inner 40 or
                                                                                // 90 is hidden. The scan goes on, so this now hidden
                                                                                // outer label can still hide a smaller inner label
                                                                                // it overlaps.
                                                                                label.Visibility =
                                                                                    Visibility.Hidden;
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }

                                            // The inner counter is set back after the series loop.
                                            seriesActInnerNr = 0;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Reached after all series are scanned, or at once when the chart type test fails.
            // Clearing the flag lets the next layout update run both passes again.
            rtBusyChartOnLayoutUpdated = false;
        }

        /// <summary>
        /// Computes, for stacked column charts only, the smallest value whose label fits in its
        /// segment. It then hides labels at or below that value. All other chart types get
        /// ZeroTolerance and return at once without touching labels.
        /// </summary>
        private void RemoveLabelsWithSmallValues()
        {
            if (rtGraphDef.ChartType == EChartType.StackingColumn ||
                rtGraphDef.ChartType == EChartType.StackingColumn100)
            {
                // -1 marks the threshold as not yet computed for this pass. It is worked out from
                // the first label that has a size.
                CalcedLabelThresholdForColumnChart = -1;
            }
            else
            {
                // On this path only the threshold is set. rtHideValueTolerance keeps its previous
                // value, and LabelIntersect goes on reading that value.
                CalcedLabelThresholdForColumnChart = ZeroTolerance;
                return;
            }

            // The flag is set only after the chart type test, so the early return above never
            // touches it.
            rtBusyChartOnLayoutUpdated = true;
            if (!rtGraphDef.ShowDataPointLabels)
            {
                // With value labels off there is nothing to hide. The flag is cleared before
                // returning, so later layout passes are not skipped.
                rtBusyChartOnLayoutUpdated = false;
                return;
            }

            // The same number parsing as in LabelIntersect, so a TextBlock's formatted text is
            // read the same way in both passes.
            var numberStyles = NumberStyles.Number;
            // A 1-based counter that is compared with Series.Count to find the last series.
            int seriesNr = 0;
            foreach (ChartSeries particularSeries in rtChart.Series)
            {
                seriesNr++;
                // The sum series is skipped, because its labels show totals and must not be hidden
                // as small.
                bool notLastSeriesOrSumLabelsAreShown =
                    !(seriesNr == rtChart.Series.Count && rtGraphDef.ShowDataPointLabelsSum);

                // See: https://help.syncfusion.com/cr/wpf/Syncfusion.UI.Xaml.Charts.ChartSeries.html
                // Remarks - Explains LabelPresenters is a type of UIElementsRecycler<T>
                if (notLastSeriesOrSumLabelsAreShown)
                {
                    // A direct cast, so every series that is not skipped must derive from
                    // AdornmentSeries.
                    AdornmentSeries cs = (AdornmentSeries)particularSeries;
                    // The lookup by name is done once per series. A null result leaves that
                    // series' labels untouched.
                    PropertyInfo labelPresentersPropertyInfo = GetInternalProperty(cs, "LabelPresenters");
                    if (labelPresentersPropertyInfo != null)
                    {
                        // The recycler is read from the series' AdornmentsInfo. A value of another
                        // type gives null, and the series is skipped.
                        UIElementsRecycler<FrameworkElement> labelPresenters =
                            labelPresentersPropertyInfo.GetValue(cs.AdornmentsInfo) as
                                UIElementsRecycler<FrameworkElement>;

                        if (labelPresenters != null)
                        {
                            // Labels are visited series by series in recycler order. The first
                            // label with a non-zero size, in this order, fixes the threshold for
                            // the rest of the pass.
                            foreach (FrameworkElement label in labelPresenters)
                            {
                                ContentControl contentControl = label as ContentControl;
                                /* https://www.syncfusion.com/forums/136255/uielementsrecycler-and-choosing-position-for-overlapping-labels
                                 "Each content will just be a TextBlock" */

                                // Determine if the content is a content control
                                if (contentControl != null)
                                {
                                    // Checking whether the content control is not Null
                                    if (contentControl.Content != null)
                                    {
                                        if (contentControl.Content is ChartAdornment chartAdornment)
                                        {
                                            // The threshold is computed once per pass from the
                                            // first sized label and then applies to every
                                            // following label in all series.
                                            if (CalcedLabelThresholdForColumnChart == -1)
                                            {
                                                // The two stacked column types measure the space in
                                                // different directions: the label height against the
                                                // chart height, or the label width against the chart
                                                // width.
                                                if (rtGraphDef.ChartType == EChartType.StackingColumn)
                                                {
                                                    // For vertical stacks the label's height is what
                                                    // must fit in a segment. Rotated labels stand on
                                                    // end, so their width is used instead.
                                                    LastLabelHeight = label.ActualHeight;
                                                    if (rtAutoRotateDataPointLabels ||
                                                        rtGraphDef.RotateDataPointLabels ||
                                                        rtGraphDef.AutoRotateDataPointLabels)
                                                    {
                                                        // Any of the three rotation sources makes the width
                                                        // count instead of the height. This includes the
                                                        // auto-rotate option on its own, even if the labels
                                                        // have not been turned yet.
                                                        LastLabelHeight = label.ActualWidth;
                                                    }

                                                    // A label not yet measured reports 0. The threshold
                                                    // then stays at -1 and the previous
                                                    // rtHideValueTolerance is kept.
                                                    if (LastLabelHeight > 0)
                                                    {
                                                        // The plot height is the chart height less room for
                                                        // sum labels, assumed to be two label heights, the X
                                                        // axis and the end offset of the Y axis.
                                                        double calcedWith = rtChart.ActualHeight;
                                                        if (rtGraphDef.ShowDataPointLabelsSum)
                                                        {
                                                            // Two label heights are reserved when sums are
                                                            // shown, so the sum labels above the stacks take no
                                                            // space from the segments.
                                                            calcedWith -= LastLabelHeight * 2;
                                                        }

                                                        // Axes[1] is taken as the X axis. The count test
                                                        // keeps the index within range when the chart has
                                                        // only one axis.
                                                        if (rtGraphDef.ShowXAxis && rtChart.Axes.Count > 1)
                                                        {
                                                            calcedWith
                                                                -= rtChart.Axes[1]
                                                                    .ActualHeight;
                                                        }

                                                        // YAxisPlotOffsetEnd is subtracted as pixels at the
                                                        // end of the Y axis, whether or not the X axis was
                                                        // subtracted.
                                                        calcedWith -= rtGraphDef.YAxisPlotOffsetEnd;

                                                        // Value per pixel times label size gives the
                                                        // smallest value whose segment is as tall as the
                                                        // label. Example: range 1000 over 400 px with a 20
                                                        // px label gives 50. Values of 50 or less are
                                                        // hidden.
                                                        CalcedLabelThresholdForColumnChart =
                                                            rtMinMaxRange / calcedWith * LastLabelHeight;

                                                        // The threshold becomes the tolerance for the test
                                                        // below in this method and for the small-value test
                                                        // in LabelIntersect.
                                                        rtHideValueTolerance = CalcedLabelThresholdForColumnChart;
                                                    }
                                                }
                                                else if (rtGraphDef.ChartType == EChartType.StackingColumn100)
                                                {
                                                    // 100 % stacked charts here are sized along the
                                                    // chart width, so the label width is used and a side
                                                    // legend is subtracted.
                                                    double labelWidth = label.ActualWidth;
                                                    if (labelWidth > 0)
                                                    {
                                                        // Stays 0 when the legend is docked at the top or
                                                        // bottom, or not docked to a side.
                                                        double legendWidth = 0;
                                                        if (rtGraphDef.LegendPos == PresGraphDef.EDockarea.left ||
                                                            rtGraphDef.LegendPos == PresGraphDef.EDockarea.right)
                                                        {
                                                            // The cast assumes the legend is a ChartLegend
                                                            // whenever the legend sits left or right.
                                                            legendWidth = (rtChart.Legend as ChartLegend).ActualWidth;
                                                        }

                                                        // The legend width is subtracted from the full chart
                                                        // width, so only the room left for the columns
                                                        // counts.
                                                        double calcedWith =
                                                            rtChart.ActualWidth -
                                                            legendWidth;

                                                        if (rtGraphDef.ShowDataPointLabelsSum)
                                                        {
                                                            // When sums are shown, one label width is reserved,
                                                            // unlike the two label heights in the StackingColumn
                                                            // branch.
                                                            calcedWith -= labelWidth;
                                                        }

                                                        // Example: an 800 px chart, a 150 px side legend and
                                                        // 50 px wide labels with sums leave 600 px. A range
                                                        // of 100 gives 100 / 600 * 50, about 8.3.
                                                        CalcedLabelThresholdForColumnChart =
                                                            rtMinMaxRange / calcedWith * labelWidth;

                                                        rtHideValueTolerance = CalcedLabelThresholdForColumnChart;
                                                    }
                                                }
                                            }

                                            // Here <= is used, unlike < in LabelIntersect, so a
                                            // value exactly at the threshold is hidden as well.
                                            if (Math.Abs(chartAdornment.YData) <= rtHideValueTolerance)
                                            {
                                                // Hidden labels stay hidden for this pass.
                                                // LabelIntersect only clears the model flag for
                                                // labels that are still visible.
                                                label.Visibility = Visibility.Hidden;

                                                // The flag is only ever set here, never cleared.
                                                // LabelIntersect clears it for labels that are still
                                                // visible.
                                                if (chartAdornment.Item is BaseDataModel item)
                                                {
                                                    item.Hidden = true;
                                                }
                                            }
                                        }
                                    }
                                }
                                // Determine if the content is a TextBlock
                                else if (label is TextBlock textBlock)
                                {
                                    // TextBlock labels use the tolerance as it stands. No
                                    // threshold is computed from their size, and unlike the
                                    // ContentControl path the test is strict.
                                    if (double.TryParse(textBlock.Text, numberStyles, CultureInfo.CurrentCulture,
                                            out double labelValue))
                                    {
                                        // Checking whether the TextBlock's Text property is not Null or 0
                                        if (string.IsNullOrEmpty(textBlock.Text) ||
                                            Math.Abs(labelValue) < rtHideValueTolerance)
                                        {
                                            // A TextBlock label has no bound item here, so only
                                            // its visibility changes.
                                            label.Visibility = Visibility.Hidden;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Cleared once every non-sum series has been scanned. The early returns above clear it
            // on their own paths.
            rtBusyChartOnLayoutUpdated = false;
        }

        /// <summary>
        /// Returns true when any label of a stacked column chart is wider than its segment, which
        /// is the signal to rotate the labels. Nothing is done when rotation is forced, not wanted,
        /// labels are off or the chart is of another type.
        /// </summary>
        private bool DoAutoRotateDataLabels(bool autoRotate)
        {
            if (rtGraphDef.RotateDataPointLabels || !autoRotate || !rtGraphDef.ShowDataPointLabels ||
                rtGraphDef.ChartType != EChartType.StackingColumn)
            {
                return false;
            }

            // Set only after the guard above, so the quick return leaves the flag untouched.
            rtBusyChartOnLayoutUpdated = true;

            // A 1-based counter used to skip the last series when it carries sum labels.
            int seriesNr = 0;
            foreach (ChartSeries particularSeries in rtChart.Series)
            {
                seriesNr++;
                bool notLastSeriesOrSumLabelsAreShown =
                    !(seriesNr == rtChart.Series.Count && rtGraphDef.ShowDataPointLabelsSum);

                // See: https://help.syncfusion.com/cr/wpf/Syncfusion.UI.Xaml.Charts.ChartSeries.html
                // Remarks - Explains LabelPresenters is a type of UIElementsRecycler<T>

                if (notLastSeriesOrSumLabelsAreShown)
                {
                    // A direct cast, so every series checked must derive from AdornmentSeries.
                    AdornmentSeries cs = (AdornmentSeries)particularSeries;
                    PropertyInfo labelPresentersPropertyInfo = GetInternalProperty(cs, "LabelPresenters");
                    if (labelPresentersPropertyInfo != null)
                    {
                        UIElementsRecycler<FrameworkElement> labelPresenters =
                            labelPresentersPropertyInfo.GetValue(cs.AdornmentsInfo) as
                                UIElementsRecycler<FrameworkElement>;

                        if (labelPresenters != null)
                        {
                            // The label index is matched to the segment index by position, which
                            // assumes the recycler keeps segment order.
                            int i = -1;
                            foreach (FrameworkElement label in labelPresenters)
                            {
                                // i counts every entry of the recycler, including entries that are
                                // not adornment labels, so it stays equal to the entry's position.
                                i++;
                                ContentControl contentControl = label as ContentControl;
                                if (contentControl != null && contentControl.Content != null &&
                                    contentControl.Content is ChartAdornment)
                                {
                                    //https://www.syncfusion.com/forums/129781/cannot-get-chart-adornmentsinfo-labelpresenters
                                    // -> ChartSeries Segments as ObservableCollection of ChartSegment
                                    ObservableCollection<ChartSegment> segments =
                                        (ObservableCollection<ChartSegment>)particularSeries.GetType()
                                            .GetField("Segments",
                                                BindingFlags.Instance | BindingFlags.NonPublic)
                                            .GetValue(particularSeries);
                                    // Segments is read again for each label through a non-public
                                    // instance field of the series' runtime type. The bound test
                                    // skips labels whose position has no segment.
                                    if (i < segments.Count)
                                    {
                                        // Only the Width of the segment is compared, with the
                                        // label's ActualWidth. Height and position play no part.
                                        StackingColumnSegment stackingsegment = segments[i] as StackingColumnSegment;
                                        if (stackingsegment != null)
                                        {
                                            // Fitting labels are skipped. The first label found
                                            // too wide ends the scan with true.
                                            if (label.ActualWidth <= stackingsegment.Width)
                                            {
                                                // Example: a 30 px label on a 40 px segment fits and
                                                // the scan goes on, while a 45 px label on it ends
                                                // the scan.
                                                continue;
                                            }

                                            // The flag is cleared before each early return, so a
                                            // true result does not leave later layout passes
                                            // blocked.
                                            rtBusyChartOnLayoutUpdated = false;
                                            return true;
                                        }
                                    }

                                    // This check is reached only for segments that are not
                                    // stacking segments. Plain column segments get the same width
                                    // test.
                                    if (i < segments.Count)
                                    {
                                        // A plain ColumnSegment is tested the same way. Any other
                                        // segment type never gives a true result.
                                        ColumnSegment columnsegment = segments[i] as ColumnSegment;
                                        if (columnsegment != null && label.ActualWidth > columnsegment.Width)
                                        {
                                            rtBusyChartOnLayoutUpdated = false;
                                            return true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Reached when no label is wider than its segment, or when no label could be matched
            // to a segment. Both give false.
            rtBusyChartOnLayoutUpdated = false;
            return false;
        }

        /// <summary>
        /// rtBusyChartOnLayoutUpdated stops re-entry while label visibility is being changed, since
        /// those changes set off further layout updates. The small-value pass must run first,
        /// because it sets the tolerance that the overlap pass reads.
        /// </summary>
        private void ChartOnLayoutUpdated(object pmSender, object pmO)
        {
            if (rtBusyChartOnLayoutUpdated)
            {
                // A skipped pass is logged at debug level and does not raise the call counter.
                Logger.LogDebug("RETURN GVC.Events ChartOnLayoutUpdated busy");
                return;
            }

            // Only passes that are not skipped are counted, so the logged number shows how many
            // times both label passes really ran.
            nrChartOnLayoutUpdated++;
            // Logs only every 1000th call, to show how often layout runs without flooding the log.
            if ((nrChartOnLayoutUpdated % 1000) == 0)
            {
                Logger.LogDebug($"GVC.Events ChartOnLayoutUpdated nrCalls: {nrChartOnLayoutUpdated}");
            }

            RemoveLabelsWithSmallValues();
            // Runs even when RemoveLabelsWithSmallValues returned early. It then uses whatever
            // tolerance is stored, and as its first step it also moves the selected marker.
            LabelIntersect();
        }

        /// <summary>
        /// On resize, sets the connector length of a funnel or pyramid chart to half the width left
        /// beside a right-docked legend, minus 20 px. Only the first series decides the chart type.
        /// Other series types are left alone.
        /// </summary>
        private void PyramidOrFunnelChartOnSizeChanged(object pmSender, SizeChangedEventArgs pmSizeChangedEventArgs)
        {
            // rtChart.Series is read before rtChart is checked for null, so the null check cannot
            // guard this access.
            if (rtChart.Series.Count > 0 && rtChart != null)
            {
                // The legend stays null when it is not a ChartLegend. Then no width is subtracted.
                var legend = rtChart.Legend as ChartLegend;
                double legendwidth = 0;
                if (rtChart.Series[0] is FunnelSeries funnelSeries)
                {
                    if (legend != null)
                    {
                        // Only a right-docked legend takes width from the connector space.
                        // Example: a 600 px chart with a 100 px legend gives (600-100)/2-20 = 230.
                        if (!legend.ActualWidth.Equals(double.NaN) && rtGraphDef.ShowLegend &&
                            rtGraphDef.LegendPos == PresGraphDef.EDockarea.right)
                        {
                            // The NaN test above works, because double.Equals, unlike ==, treats
                            // NaN as equal to NaN. An unmeasured legend therefore adds nothing.
                            legendwidth = legend.ActualWidth;
                        }
                    }

                    if (funnelSeries.AdornmentsInfo != null)
                    {
                        // Without adornments there is no connector to size, and nothing is
                        // changed.
                        funnelSeries.AdornmentsInfo.ConnectorHeight =
                            ((rtChart.ActualWidth - legendwidth) / 2) - 20;
                    }
                }
                else if (rtChart.Series[0] is PyramidSeries pyramidSeries)
                {
                    if (legend != null)
                    {
                        // The same rule as for the funnel: only a visible, right-docked legend
                        // with a measured width is subtracted.
                        if (!legend.ActualWidth.Equals(double.NaN) && rtGraphDef.ShowLegend &&
                            rtGraphDef.LegendPos == PresGraphDef.EDockarea.right)
                        {
                            legendwidth = legend.ActualWidth;
                        }
                    }

                    if (pyramidSeries.AdornmentsInfo != null)
                    {
                        // The same formula as for the funnel. Example: a 400 px chart with no
                        // legend on the right gives 400 / 2 - 20 = 180.
                        pyramidSeries.AdornmentsInfo.ConnectorHeight = ((rtChart.ActualWidth - legendwidth) / 2) - 20;
                    }
                }
            }
        }

        /// <summary>
        /// This handler uses its own busy flag, so it does not block or get blocked by
        /// ChartOnLayoutUpdated. It hides only TextBlock labels whose value is effectively zero.
        /// </summary>
        private void ChartOnLayoutUpdatedHideZeroValues(object pmSender, object pmO)
        {
            if (rtBusyChartOnLayoutUpdatedHideZeroValues)
            {
                // A nested call during this handler's own visibility changes returns at once.
                return;
            }

            // This flag is separate from rtBusyChartOnLayoutUpdated, so a pass here never blocks
            // ChartOnLayoutUpdated, and the other way round.
            rtBusyChartOnLayoutUpdatedHideZeroValues = true;

            if (rtChart?.Series != null)
            {
                // Nothing is scanned unless value labels or sum labels are shown. In that case the
                // flag is still cleared below.
                if (rtGraphDef.ShowDataPointLabels || rtGraphDef.ShowDataPointLabelsSum)
                {
                    foreach (var particularSeries in rtChart.Series)
                    {
                        // A direct cast, so every series must derive from AdornmentSeries here as
                        // well.
                        AdornmentSeries cs = (AdornmentSeries)particularSeries;
                        PropertyInfo labelPresentersPropertyInfo = GetInternalProperty(cs, "LabelPresenters");
                        // A series without the property is skipped rather than ending the whole
                        // pass.
                        if (labelPresentersPropertyInfo == null) continue;
                        UIElementsRecycler<FrameworkElement> labelPresenters =
                            labelPresentersPropertyInfo.GetValue(cs.AdornmentsInfo) as
                                UIElementsRecycler<FrameworkElement>;
                        if (labelPresenters == null) continue;
                        for (int i = 0; i < labelPresenters.Count; i++)
                        {
                            // The index loop reads each label through the recycler's indexer. Only
                            // TextBlock labels are checked below.
                            FrameworkElement label = labelPresenters[i];

                            // Hide labels for zero values
                            TextBlock textBlock = label as TextBlock;
                            // AllowDecimalPoint takes no sign and no group separators, so negative
                            // or grouped values fail to parse and stay visible.
                            if (textBlock != null &&
                                double.TryParse(textBlock.Text, NumberStyles.AllowDecimalPoint,
                                    new CultureInfo(CultureInfo.CurrentCulture.Name),
                                    out double labelValue))
                            {
                                // 1e-14 catches values that are zero except for floating-point
                                // rounding, without regard to rtHideValueTolerance. Example: the
                                // text "0.00" parses to 0 and is hidden.
                                if (Math.Abs(labelValue) < 1e-14)
                                {
                                    label.Visibility = Visibility.Hidden;
                                }
                            }
                        }
                    }
                }
            }

            // Cleared on every path, including when labels are off or the chart has no series.
            rtBusyChartOnLayoutUpdatedHideZeroValues = false;
        }

        private void OnTextBox_MouseDown(object sender, MouseButtonEventArgs pmE)
        {
            // The result is ignored. A click only makes this chart active, and nothing happens
            // when it already is.
            SelectGraphViewControl();
        }

        /// <summary>
        /// Makes this chart the active result in the document when it is not already. Returns true
        /// only when the active instance changed.
        /// </summary>
        private bool SelectGraphViewControl()
        {
            // Without a multi-document definition on the master result nothing is selected, and
            // false is returned.
            if (rtDocumentViewControl.MasterAllPowerResult?.MultiDocDef != null)
            {
                // Only a GraphicViewControl shown in the result view goes on. Other content, or a
                // missing result view, returns false.
                var resultView = rtResultViewControl?.ContentViewControl as GraphicViewControl;

                if (resultView != null)
                {
                    Logger.LogDebug("START SelectGraphViewControl");
                    // This ID is compared ordinally with the document's active ID. Two null IDs
                    // also count as equal and return false.
                    string resultViewInstanceId = resultView.InstanceID;
                    Logger.LogDebug(
                        $"GVC ActualInstanceID: {rtDocumentViewControl.ActualInstanceId}" +
                        $" - ResultView-InstanceID: {resultViewInstanceId}");

                    // Already active: return early so that repeated clicks or focus events do not
                    // rebuild the toolbox.
                    if (string.Equals(resultViewInstanceId, rtDocumentViewControl.ActualInstanceId))
                    {
                        return false;
                    }

                    Logger.LogDebug($"GVC ActualInstanceID: {resultViewInstanceId}");
                    // The active ID changes before the grid and toolbox work below, so any later
                    // call made during that work finds the IDs equal and returns false.
                    rtDocumentViewControl.ActualInstanceId = resultViewInstanceId;

                    // The result's active control is set to this control's ResourceId before the
                    // grid is switched.
                    ActualAllPowerResult.ActiveAllPowerControlID = ResourceId;
                    // The toolbox is rebuilt only when the document accepted this result view as
                    // its single active grid. Otherwise true is still returned, because the active
                    // ID has already changed.
                    if (rtDocumentViewControl.SetActualSingleAllPowerGrid(rtResultViewControl as ResultViewControl))
                    {
                        Logger.LogDebug("GVC -> InitAccordion");
                        // The toolbox is given back from the copy kept when the grid unloaded, so
                        // it survives the view being unloaded and reloaded.
                        if (rtGraphicToolBox == null && rtSavedGraphicToolBox != null)
                        {
                            rtGraphicToolBox = rtSavedGraphicToolBox;
                        }

                        // With neither a live nor a saved toolbox nothing is rebuilt, and the
                        // method still reports the change.
                        rtGraphicToolBox?.RebuildToolBox(rtResultViewControl as ResultViewControl,
                            ActualAllPowerResult, this);
                    }

                    Logger.LogDebug("END SelectGraphViewControl");
                    return true;
                }
            }

            return false;
        }

        private void Chart_GotFocus(object sender, RoutedEventArgs e)
        {
            Logger.LogDebug($"GVC_Events Chart_GotFocus ActualInstanceID: {rtDocumentViewControl.ActualInstanceId}");
            // Focus on the chart selects it the same way as a click on the text box. The result is
            // again ignored.
            SelectGraphViewControl();
        }

        public void GraphToolBoxInitAccordion()
        {
            // Does nothing while the toolbox is parked after ChartGrid_Unloaded, because the
            // active reference is null until SelectGraphViewControl restores it.
            rtGraphicToolBox?.InitAccordion(rtResultViewControl as ResultViewControl, ActualAllPowerResult, this);
        }

        /// <summary>
        /// The graphic is locked for a user whose input is blocked, unless the user is an admin;
        /// the same rule keeps cell comments read-only.
        /// </summary>
        public Task<bool> GetLockStatusAsync()
        {
            // The connector is resolved from the shared container on each call. A null connector,
            // or missing user info, leaves the graphic unlocked.
            var lcUserInfos = SolriNia.WPF.Helpers.StaticInstances.Container.Resolve<IWcfConnector>()?.ExtendedUserInfos?.UserInfos;
            // The result is computed at once and wrapped in a completed task. Example: BlockInput
            // true and HasSyreVoAdmin false gives true. Changing either one gives false.
            return Task.FromResult(lcUserInfos != null && lcUserInfos.BlockInput && !lcUserInfos.HasSyreVoAdmin);
        }

        /// <summary>
        /// Keeps the toolbox for a later reload, but clears the active reference so that nothing
        /// rebuilds it while the grid is unloaded.
        /// </summary>
        private void ChartGrid_Unloaded(object pmSender, RoutedEventArgs pmE)
        {
            if (rtGraphicToolBox != null)
            {
                // A null toolbox never overwrites a saved one, so repeated unloads keep the last
                // live toolbox for SelectGraphViewControl to restore.
                rtSavedGraphicToolBox = rtGraphicToolBox;
            }

            // With the active reference null, GraphToolBoxInitAccordion and the rebuild step do
            // nothing until a selection restores the saved toolbox.
            rtGraphicToolBox = null;
        }

        #region Chart Related: events

        private void XAxisOnActualRangeChanged(object pmSender,
            ActualRangeChangedEventArgs pmActualRangeChangedEventArgs)
        {
            // Any exception while setting the range is logged and not passed back to the chart's
            // event.
            try
            {
                // The initial visible X window is set only on the first range change. Later
                // changes from scrolling or zooming are left alone.
                if (!rtInitXRange)
                {
                    // -0.5 shows the first category in full, since categories are centred on whole
                    // numbers.
                    pmActualRangeChangedEventArgs.VisibleMinimum = -0.5;
                    // Example: a threshold of 10 gives an initial window from -0.5 to 10, which
                    // shows categories 0 to 10. Later categories lie outside that first window.
                    pmActualRangeChangedEventArgs.VisibleMaximum = rtGraphDef.SfShowHScrollTresholdMaxCols;
                    // Set after both values, so a failure before this line leaves the flag false,
                    // and the next range change tries again.
                    rtInitXRange = true;
                }
            }
            catch (Exception ex)
            {
                // Only logged. The flag keeps whatever value it had when the exception was thrown.
                Logger.LogError(ex);
            }
        }

        #endregion Chart Related: events
    }
}
