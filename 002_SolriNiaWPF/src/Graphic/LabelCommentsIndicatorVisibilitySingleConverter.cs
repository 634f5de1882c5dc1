/*
 * Turns a bound chart adornment into the Visibility of a comment indicator on charts with a single
 * measurement. Convert asks BindingHelper for the owning GraphicViewControl and the passed-in
 * object, picks a branch by the adornment's series type, and derives an index pair from the
 * adornment's X value and the series' Y binding path. The indicator is Visible only when the
 * control's ShowCommentIndicatorAppearance is on and GetCommentStatic returns a non-empty string
 * for that pair; every other path, including errors, yields Collapsed.
 */
using SolriNia.WPF.Models;
using PrinoVia.Helpers;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Syncfusion.UI.Xaml.Charts;
namespace SolriNia.WPF.Graphic
{
    /// <summary>
    /// Converter for various properties in wpf binding
    /// </summary>
    public class LabelCommentsIndicatorVisibilitySingleConverter : IValueConverter
    {
        /// <summary>
        /// Convert value
        /// </summary>
        /// <param name="valueIn">Db model with Id used for binding lookup</param>
        /// <param name="targetType">(not used/ignored)</param>
        /// <param name="parameter">(not used/ignored)</param>
        /// <param name="culture">(not used/ignored)</param>
        /// <returns>The property value</returns>
        public object Convert(object valueIn, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // The single value is wrapped in an array for BindingHelper, which returns the
                // control and, through the out parameter, the object to inspect.
                var gVc = BindingHelper.GetGraphicViewControl(new object[] { valueIn }, out object passedInObject);
                if (gVc != null && passedInObject is ChartAdornment cha)
                {
                    // Each `as` cast yields null on a type mismatch; the checks below run in a
                    // fixed order and the first non-null series decides the result.
                    StackingColumnSeries stackedSeries = cha.Series as StackingColumnSeries;
                    ColumnSeries colSeries = cha.Series as ColumnSeries;
                    StackingBarSeries stackedBarSeries = cha.Series as StackingBarSeries;
                    BarSeries barSeries = cha.Series as BarSeries;

                    ////This converter is used for graphs with single measurement

                    if (stackedSeries != null)
                    {
                        // Convert.ToInt32 rounds the X value to the nearest integer, so 2.0 gives
                        // point 2; a value outside the int range throws and ends in the catch
                        // below.
                        int xPoint1 = System.Convert.ToInt32(cha.XData);
                        int yIndex1 = GraphicViewControl.ParseYBindingPath(stackedSeries.YBindingPath);
                        // In Abc mode the X position becomes the Y index and the X index is fixed
                        // at 0, so XData 3 looks up GetCommentStatic(3, 0).
                        if (gVc.IsAbc)
                        {
                            yIndex1 = xPoint1;
                            xPoint1 = 0;
                        }

                        // If the appearance setting is off, the comment lookup is skipped
                        // entirely.
                        if (!gVc.ShowCommentIndicatorAppearance || string.IsNullOrEmpty(gVc.GetCommentStatic(yIndex1, xPoint1)))
                        {
                            return Visibility.Collapsed;
                        }
                        else
                        {
                            return Visibility.Visible;
                        }
                    }

                    if (stackedBarSeries != null)
                    {
                        int xPoint2 = System.Convert.ToInt32(cha.XData);
                        int yIndex2 = GraphicViewControl.ParseYBindingPath(stackedBarSeries.YBindingPath);
                        if (gVc.IsAbc)
                        {
                            // Stacked bars in Abc mode count from the other end: with NrAbcCols 5,
                            // point 0 maps to index 4 and point 4 maps to index 0.
                            yIndex2 = gVc.NrAbcCols - xPoint2 - 1;
                            xPoint2 = 0;
                        }

                        if (!gVc.ShowCommentIndicatorAppearance || string.IsNullOrEmpty(gVc.GetCommentStatic(yIndex2, xPoint2)))
                        {
                            return Visibility.Collapsed;
                        }
                        else
                        {
                            return Visibility.Visible;
                        }
                    }

                    // Plain bar and column series keep the X and Y indices as derived, with no Abc
                    // remapping.
                    if (barSeries != null)
                    {
                        int xPoint2 = System.Convert.ToInt32(cha.XData);
                        int yIndex2 = GraphicViewControl.ParseYBindingPath(barSeries.YBindingPath);
                        if (!gVc.ShowCommentIndicatorAppearance || string.IsNullOrEmpty(gVc.GetCommentStatic(yIndex2, xPoint2)))
                        {
                            return Visibility.Collapsed;
                        }
                        else
                        {
                            return Visibility.Visible;
                        }
                    }

                    if (colSeries != null)
                    {
                        int xPoint2 = System.Convert.ToInt32(cha.XData);
                        int yIndex2 = GraphicViewControl.ParseYBindingPath(colSeries.YBindingPath);
                        if (!gVc.ShowCommentIndicatorAppearance || string.IsNullOrEmpty(gVc.GetCommentStatic(yIndex2, xPoint2)))
                        {
                            return Visibility.Collapsed;
                        }
                        else
                        {
                            return Visibility.Visible;
                        }
                    }

                    // The adornment belongs to a series type not handled above.
                    return Visibility.Collapsed;
                }
                // No control was found or the value was not a ChartAdornment.
                return Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                // Any exception, such as an overflowing X value, is logged and the indicator is
                // hidden.
                Logger.Log(ex);
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Converting back (only used by LabelContent property)
        /// </summary>
        /// <param name="value">Value from the UI</param>
        /// <param name="targetTypes">(not used/ignored)</param>
        /// <param name="parameter">(not used/ignored)</param>
        /// <param name="culture">(not used/ignored)</param>
        /// <returns>The value returned</returns>
        public object ConvertBack(object value, Type targetTypes, object parameter, CultureInfo culture)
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
}
