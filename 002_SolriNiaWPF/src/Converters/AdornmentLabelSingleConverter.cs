/*
 * Builds the label text of chart adornments: column items show their column sum, and pie items
 * show their value, with the caption in front when no legend is shown. Other values pass through
 * unchanged.
 */
using SolriNia.WPF.Graphic;
using SolriNia.WPF.Models;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Controls.Graph;
using Syncfusion.UI.Xaml.Charts;
using System;
using System.Globalization;
using System.Windows.Data;

namespace SolriNia.WPF.Converters
{
    public class AdornmentLabelSingleConverter : IValueConverter
    {
        /// <summary>
        /// Both fields must be set before pie labels are converted; otherwise the resulting
        /// exception is logged and the label becomes null.
        /// </summary>
        public AllPowerResult rtAllPowerResult;
        public PresGraphDef rtGraphDef;

        public object Convert(object pmValue, Type pmTargetType, object pmParameter, CultureInfo culture)
        {
            try
            {
                if (pmValue is ChartAdornment chartAdornment)
                {
                    if (chartAdornment.Item is ColumnDataModel columnDataModel)
                    {
                        double colValSum = columnDataModel.ColValSum;
                        // Fixed two decimals with invariant grouping, so a sum of 1234.5 shows as
                        // "1,234.50".
                        return colValSum.ToString("N2", CultureInfo.InvariantCulture);
                    }

                    if (chartAdornment.Item is PieDataModel pieDataModel)
                    {
                        // The pie number format follows the dataset's configured number of
                        // decimals.
                        string formatString = GraphicViewControl.GetFormatString(rtAllPowerResult.StarDataset.NumberDecimals);

                        // With a legend, the caption is already shown there, so the label carries
                        // only the value.
                        if (rtGraphDef.ShowLegend)
                        {
                            double rowValue = pieDataModel.RowValue;
                            return rowValue.ToString(formatString, CultureInfo.InvariantCulture);
                        }

                        string text = "{0} {1}";
                        string rowCaption = pieDataModel.RowCaption;
                        double rowValue2 = pieDataModel.RowValue;

                        // Without a legend the label reads caption, a space, then the formatted
                        // value.
                        return string.Format(text, rowCaption, rowValue2.ToString(formatString, CultureInfo.InvariantCulture));
                    }
                }

                return pmValue;
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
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
