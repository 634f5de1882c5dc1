using SolriNia.WPF.Models;
using PrinoVia.Helpers;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
namespace SolriNia.WPF.Graphic
{
    /// <summary>
    /// Converter for various properties in wpf binding
    /// </summary>
    public class LabelFontVisibilitySingleConverter : IValueConverter
    {
        /// <summary>
        /// Convert value
        /// </summary>
        /// <param name="valueIn">Db model with Id used for binding lookup</param>
        /// <param name="targetType">(not used/ignored)</param>
        /// <param name="parameter">"DoSum" selects the sum label setting</param>
        /// <param name="culture">(not used/ignored)</param>
        /// <returns>The property value</returns>
        public object Convert(object valueIn, Type targetType, object parameter, CultureInfo culture)
        {
            // Unlike the comment-marker converter, every fallback here, including an exception,
            // returns Visible, so labels show unless an item is known to be hidden.
            try
            {
                var gVc = BindingHelper.GetGraphicViewControl(new object[] { valueIn }, out object objPassed);
                if (gVc != null)
                {
                    //// Sum data point labels option is set to true
                    if ((string)parameter == "DoSum" && gVc.GraphDef.ShowDataPointLabelsSum)
                    {
                        return Visibility.Visible;
                    }

                    //// Object is hidden
                    bool isVisible = true;
                    // Only adornments whose Item is a BaseDataModel can be hidden. Anything else
                    // keeps isVisible true.
                    var chartAdo = objPassed as Syncfusion.UI.Xaml.Charts.ChartAdornment;                    
                    if (chartAdo != null)
                    {
                        var item = chartAdo.Item as BaseDataModel;
                        if (item != null)
                        {
                            isVisible = item.Hidden ? false : true;
                        }
                    }
                    return isVisible ? Visibility.Visible : Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return Visibility.Visible;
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
            // Pass-through so two-way bindings do not fail.
            try
            {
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
