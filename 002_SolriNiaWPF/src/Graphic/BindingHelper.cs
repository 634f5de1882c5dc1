using GalmeVo.WPF.StaticHelpers;
using SolriNia.WPF.Graphic;
using SolriNia.WPF.Models;
using PrinoVia.Helpers;
using Syncfusion.UI.Xaml.Charts;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace SolriNia.WPF.Graphic
{
    /// <summary>
    /// Static helper class to support binding databased values to Syncfusion layers and graphics for various purposes (label arrows and colors...)
    /// </summary>
    static public class BindingHelper
    {
        /// <summary>
        /// The index for the "self" column like in line series of the ConverterParameter method adorned onto the data label method.
        /// </summary>
        public const int posSelf = 0;
        /// <summary>
        /// The index for the UserControl itself (we will pass the GraphicViewControl itself within the F# code as to not have to make another MultiConverter which will look different between platforms.
        /// </summary>
        public const int posUserControl = 1;

        /// <summary>
        /// Static method to return the row index (from the bottom of the "YBindingPath" (ie. youse.Item[0])) so we can query appropriate methods in F# code to render Relative Value Arrow labels, or difference label
        /// </summary>
        /// <param name="series"></param>
        /// <returns>ItemIndex (from the bottom of the YBindingPath)</returns>
        public static int GetSeriesRowIndex(object series)
        {
            // -1 means the series type is not handled below. Callers must check for a negative
            // index before using it as a list index.
            int ret = -1;
            switch (series)
            {
                case LineSeries ls:
                    ret = GraphicViewControl.ParseYBindingPath(ls.YBindingPath);
                    break;
                case SplineSeries ss:
                    ret = GraphicViewControl.ParseYBindingPath(ss.YBindingPath);
                    break;
                case StepLineSeries ss:
                    ret = GraphicViewControl.ParseYBindingPath(ss.YBindingPath);
                    break;
                case StackingColumnSeries scs:
                    ret = GraphicViewControl.ParseYBindingPath(scs.YBindingPath);
                    break;
                case ColumnSeries ss:
                    ret = GraphicViewControl.ParseYBindingPath(ss.YBindingPath);
                    break;
                case StackingBarSeries scs:
                    ret = GraphicViewControl.ParseYBindingPath(scs.YBindingPath);
                    break;
                case BarSeries ss:
                    ret = GraphicViewControl.ParseYBindingPath(ss.YBindingPath);
                    break;
                case PieSeries pie:
                    ret = GraphicViewControl.ParseYBindingPath(pie.YBindingPath);
                    break;
                case PyramidSeries pie:
                    ret = GraphicViewControl.ParseYBindingPath(pie.YBindingPath);
                    break;
                case DoughnutSeries pie:
                    ret = GraphicViewControl.ParseYBindingPath(pie.YBindingPath);
                    break;
                case FunnelSeries pie:
                    ret = GraphicViewControl.ParseYBindingPath(pie.YBindingPath);
                    break;
                case RadarSeries pie:
                    ret = GraphicViewControl.ParseYBindingPath(pie.YBindingPath);
                    break;
                case PolarSeries pie:
                    ret = GraphicViewControl.ParseYBindingPath(pie.YBindingPath);
                    break;
                case WaterfallSeries ws:
                    ret = GraphicViewControl.ParseYBindingPath(ws.YBindingPath);
                    break;
                case StackingAreaSeries scs:
                    ret = GraphicViewControl.ParseYBindingPath(scs.YBindingPath);
                    break;
                case SplineAreaSeries ss:
                    ret = GraphicViewControl.ParseYBindingPath(ss.YBindingPath);
                    break;
                default:
                    Logger.LogError("LabelCommentConverter Under construction");
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Helper method to append the native value unit to a DataLabel in the Syncfusion ChartControl
        /// </summary>
        /// <param name="lcGraphicViewControlIn">The GraphicViewControl instance, having native Value units available</param>
        /// <param name="formattedVal">The formatted value</param>
        /// <param name="seriesIn">The Series object</param>
        /// <returns></returns>
        public static string GetFormattedValWithUnit(GraphicViewControl lcGraphicViewControlIn, string formattedVal, object seriesIn)
        {
            var seriesRowIndex = GetSeriesRowIndex(seriesIn);
            // The unit is added only when the index is inside LabelFormatStrings and the entry
            // there is not empty. For example, index 2 with entries ["", "%", "kg"] turns "12.5"
            // into "12.5 kg", while index 0 leaves "12.5" unchanged.
            if (seriesRowIndex >= 0 && lcGraphicViewControlIn.LabelFormatStrings.Count > seriesRowIndex && !string.IsNullOrEmpty(lcGraphicViewControlIn.LabelFormatStrings[seriesRowIndex]))
            {
                formattedVal = formattedVal + " " + lcGraphicViewControlIn.LabelFormatStrings[seriesRowIndex];
            }
            return formattedVal;
        }

        /// <summary>
        /// This method allows finding the owner of a Segment in the Syncfusion XamlControl.
        /// </summary>
        /// <param name="values">The values passed by the Label Binding</param>
        /// <param name="value">out param for the actual Segment</param>
        /// <returns>the GraphicViewControl</returns>
        public static GraphicViewControl GetGraphicViewControl(object[] values, out object value)
        {
            // values[0] is read outside the try block, so a null or empty array throws to the
            // caller instead of returning null.
            value = values[posSelf];
            GraphicViewControl ret = null;
            try
            {
                // A GraphicViewControl passed in slot posUserControl takes priority over any
                // lookup through the chart element's item.
                if (values.Length > posUserControl && values[posUserControl] is GraphicViewControl lcGraphicViewControl)
                {
                    ret = lcGraphicViewControl;
                }
                else if (value is ChartAdornment ca && ca.Item is BaseDataModel bdm)
                {
                    ret = bdm.GraphicViewControl;
                }
                else if (value is LineSegmentExt lse)
                {
                    ret = lse.GraphicViewControl;
                }
                else if (value is StackingColumnSegment scs)
                {
                    // The casts here expect ColumnDataModel items (PieDataModel for the pie-like
                    // segments). Any other item type throws InvalidCastException, which the catch
                    // below turns into a null result.
                    ret = ((ColumnDataModel)scs.Item).GraphicViewControl;
                }
                else if (value is StackingBarSegment sbs)
                {
                    ret = ((ColumnDataModel)sbs.Item).GraphicViewControl;
                }
                else if (value is LineSegment ls)
                {
                    ret = ((ColumnDataModel)ls.Item).GraphicViewControl;
                }
                else if (value is StepLineSegment ssl)
                {
                    ret = ((ColumnDataModel)ssl.Item).GraphicViewControl;
                }
                else if (value is SplineSegment sss)
                {
                    ret = ((ColumnDataModel)sss.Item).GraphicViewControl;
                }
                else if (value is SplineAreaSegment ssas)
                {
                    ret = ((ColumnDataModel)ssas.Item).GraphicViewControl;
                }
                else if (value is StackingAreaSegment sas)
                {
                    ret = ((ColumnDataModel)sas.Item).GraphicViewControl;
                }
                else if (value is PieSegment ps)
                {
                    ret = ((PieDataModel)ps.Item).GraphicViewControl;
                }
                else if (value is DoughnutSegment ds)
                {
                    ret = ((PieDataModel)ds.Item).GraphicViewControl;
                }
                else if (value is PyramidSegment psd)
                {
                    ret = ((PieDataModel)psd.Item).GraphicViewControl;
                }
                else if (value is FunnelSegment fs)
                {
                    ret = ((PieDataModel)fs.Item).GraphicViewControl;
                }
                else
                {
                    ret = null;
                }
            }
            catch (Exception)
            {
                // Any failure while resolving the owner yields null. Callers treat null as "no
                // control found".
                ret = null;
            }
            return ret;
        }

        /// <summary>
        /// Helper element to cast a string to double and reformat it as a native format (.ie N, C0)
        /// </summary>
        /// <param name="valString"></param>
        /// <param name="lcGraphicViewControl"></param>
        /// <returns></returns>
        public static object ValString(string valString, GraphicViewControl lcGraphicViewControl)
        {
            if (lcGraphicViewControl != null)
            {
                var val = System.Convert.ToDouble(valString);
                var nfi = lcGraphicViewControl.NumberFormatInfo;
                if (nfi != null && lcGraphicViewControl.GraphDef.HideThousandSeparator)
                {
                    // The separator is cleared on the NumberFormatInfo instance held by the
                    // control, so the change stays in place for later formatting through that
                    // control too.
                    nfi.NumberGroupSeparator = "";
                }
                // The output uses the control's FormatString, so "1234.5" with "N1" becomes
                // "1,234.5", or "1234.5" when the group separator is cleared.
                valString = val.ToString(lcGraphicViewControl.FormatString, nfi);
                return valString;
            }
            // Without a control, the input string is returned unformatted.
            return valString;
        }

    }

    /// <summary>
    /// Helper class with similar responsibilities to DataArrowLabelConverter
    /// </summary>
    public class DataArrowLabelSingleConverter : IValueConverter
    {
        /// <summary>
        /// Converter implementation for fetching Data Arrow values as label adornments of the data point. This methods simple processes a single LineSegment argument, getting the arrowheads from inline previous and itself.
        /// </summary>
        public object Convert(object valueIn, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a single value is wrapped, so slot posUserControl is empty. The owner must then
            // come from the segment or adornment item itself.
            var lcGraphicViewControl = BindingHelper.GetGraphicViewControl(new object[] { valueIn },
                out var value);
            if (lcGraphicViewControl != null)
            {
                if (value is LineSegmentExt lse)
                {
                    // The arrow label is built from the previous point (Y1Value) and this point
                    // (Y2Value) of the same line segment.
                    return GraphicViewControl.GetArrowLabel(lcGraphicViewControl, lse.Y1Value, lse.Y2Value);
                }
                else
                {
                    // Elements that are not LineSegmentExt still have an owner here, and they fall
                    // back to their ToString text instead of an arrow label.
                    return value.ToString();
                }
            }
            // An empty label is returned when no owning GraphicViewControl can be found.
            return "";
        }

        /// <summary>
        /// ConvertBack implementation
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // The value is passed back unchanged.
                return value;
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return null;
            }
        }
    }

    /// <summary>
    /// Helper class for coloring data labels of the data difference (ie. Difference) with positive or negative values or red on negative upside.
    /// </summary>
    public class DataArrowLabelForegroundSingleConverter : IValueConverter
    {
        /// <summary>
        /// Converter implementation
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is LineSegmentExt)
            {
                var lineSegment = value as LineSegmentExt;
                // The difference is the segment's end minus its start. For example, 10 then 7
                // gives -3, which selects the negative colour when ArrowLabelsNegativesInRed is
                // on.
                var diff = lineSegment.Y2Value-lineSegment.Y1Value;
                if (GraphicViewControl.ArrowLabelsNegativesInRed && diff < 0)
                {
                    // ArrowLabelsNegativesInRed and both label appearances are static on
                    // GraphicViewControl, so every chart in the process shares this colouring.
                    return StyleHelper.GetSolidColorBrushFromArgbColor(GraphicViewControl.NegativeDataDifferenceLabelAppearance.ForeColor);
                }
                else
                {
                    // A zero or positive difference, or red negatives switched off, uses the
                    // normal difference label colour.
                    return StyleHelper.GetSolidColorBrushFromArgbColor(GraphicViewControl.DataDifferenceLabelAppearance.ForeColor);
                }
            }
            // A null value gets the normal difference label colour.
            return StyleHelper.GetSolidColorBrushFromArgbColor(GraphicViewControl.DataDifferenceLabelAppearance.ForeColor);
        }

        /// <summary>
        /// ConvertBack implementation
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }

    /// <summary>
    /// Helper class to provide the visibility value as a Converter. Used as lack of a better solution for updating EventLines/Bands in the Chart.
    /// </summary>
    public class DataArrowVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Visibility converter implementation.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The input value is ignored, so the label is always visible.
            return Visibility.Visible;
        }

        /// <summary>
        /// ConvertBack implementation
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
