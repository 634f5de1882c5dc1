/*
 * Decides whether the comment indicator on a chart data label is shown. It returns Visible only
 * when the control has ShowCommentIndicatorAppearance set and GetCommentStatic returns a non-empty
 * comment for the label's cell. BindingHelper.GetGraphicViewControl takes the control and the
 * adornment out of the multi-binding values. The series type of the adornment then decides whether
 * XData or the index parsed from YBindingPath is the row and which is the column. Every other
 * outcome, including an exception, gives Hidden, which keeps the indicator's layout space.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using PrinoVia.Helpers;
using SolriNia.WPF.Models;
using Syncfusion.UI.Xaml.Charts;

namespace SolriNia.WPF.Graphic
{
    public class LabelCommentsIndicatorVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                var graphicViewControl = BindingHelper.GetGraphicViewControl(values, out var adornment);
                switch (graphicViewControl)
                {
                    case not null:
                    {
                        if (adornment is ChartAdornment item)
                        {
                            if (item.Series is StackingColumnSeries stackSeries)
                            {
                                // For column series, the X position is the column and the series'
                                // Y binding path gives the row.
                                var colIndex = System.Convert.ToInt32(item.XData);
                                // parse row index off Y binding path, e.g., "Y_0" with any offset
                                var rowIndex = GraphicViewControl.ParseYBindingPath(stackSeries.YBindingPath);

                                // Example in abc mode: XData 2 becomes rowIndex 2 with colIndex 0,
                                // so the lookup is GetCommentStatic(2, 0).
                                if (graphicViewControl.IsAbc)
                                {
                                    // for abc, col index and row index are inverted
                                    rowIndex = colIndex;
                                    colIndex = 0;
                                }

                                if (graphicViewControl.ShowCommentIndicatorAppearance && !string.IsNullOrEmpty(graphicViewControl.GetCommentStatic(rowIndex, colIndex)))
                                {
                                    return Visibility.Visible;
                                }

                                return Visibility.Hidden;
                            }

                            // Bar series swap the roles: XData is the row and the Y binding path
                            // is the column.
                            if (item.Series is StackingBarSeries stackingBarSeries)
                            {
                                var rowIndex = System.Convert.ToInt32(item.XData);
                                var colIndex = GraphicViewControl.ParseYBindingPath(stackingBarSeries.YBindingPath);

                                // Example with NrAbcCols 4 and XData 1: colIndex becomes 4 - 1 - 1
                                // = 2 and rowIndex 0.
                                if (graphicViewControl.IsAbc)
                                {
                                    // for abc, col index and row index are inverted, and now need to do col reversal
                                    colIndex = graphicViewControl.NrAbcCols - rowIndex - 1;
                                    rowIndex = 0;
                                }

                                // Unlike the column branches, colIndex is passed first here, so
                                // the example above looks up GetCommentStatic(2, 0).
                                if (graphicViewControl.ShowCommentIndicatorAppearance && !string.IsNullOrEmpty(graphicViewControl.GetCommentStatic(colIndex, rowIndex)))
                                {
                                    return Visibility.Visible;
                                }

                                return Visibility.Hidden;
                            }

                            // Plain bar series use the same mapping as stacked bars but have no
                            // abc remapping.
                            if (item.Series is BarSeries barSeries)
                            {
                                var rowIndex = System.Convert.ToInt32(item.XData);
                                var colIndex = GraphicViewControl.ParseYBindingPath(barSeries.YBindingPath);
                                if (graphicViewControl.ShowCommentIndicatorAppearance && !string.IsNullOrEmpty(graphicViewControl.GetCommentStatic(colIndex, rowIndex)))
                                {
                                    return Visibility.Visible;
                                }

                                return Visibility.Hidden;
                            }

                            // Plain column series use the stacked column mapping, again without
                            // abc remapping.
                            if (item.Series is ColumnSeries columnSeries)
                            {
                                var colIndex = System.Convert.ToInt32(item.XData);
                                var rowIndex = GraphicViewControl.ParseYBindingPath(columnSeries.YBindingPath);
                                if (graphicViewControl.ShowCommentIndicatorAppearance && !string.IsNullOrEmpty(graphicViewControl.GetCommentStatic(rowIndex, colIndex)))
                                {
                                    return Visibility.Visible;
                                }

                                return Visibility.Hidden;
                            }

                            // Any other series type never shows an indicator.
                            return Visibility.Hidden;
                        }

                        return Visibility.Hidden;
                    }

                    default:
                        return Visibility.Hidden;
                }
            }
            catch (Exception ex)
            {
                // A non-numeric XData makes Convert.ToInt32 throw and ends up here. The indicator
                // is then hidden instead of breaking the binding.
                Logger.Log(ex);
                return Visibility.Hidden;
            }
        }

        /// <summary>
        /// Returns the target value unchanged in a one-element array, however many target types the
        /// binding has.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            try
            {
                return new[] { value };
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return null;
            }
        }
    }
}
