/*
 * Table helpers for ultimate column results and number display. InitColKeyFixedKeyDictionary maps
 * each column's fixed key to a position counted over the column list. The ConvertDoubleToString
 * overloads choose a decimal count from the dataset and the column definition, then format with
 * LanguageHelper's number format. TableItem is a row record with an Item label, fifty numeric
 * values and child rows.
 */
using CalvoVia.AllPower;
using System;
using System.Collections.Generic;

namespace BelveRio.Helpers
{
    public static class TableHelper
    {
        /// <summary>
        /// Returns an empty dictionary unless ultimate columns are in use and present. Each column
        /// with both a Key and a FixedKey is stored under its FixedKey with its index minus one, so
        /// columns A, B and C all keyed give A=-1, B=0, C=1. A repeated FixedKey makes Add throw
        /// ArgumentException.
        /// </summary>
        public static Dictionary<string, int> InitColKeyFixedKeyDictionary(AllPowerResult allPowerResult)
        {
            var curCount = 0;
            var colKeyStarIndexDictionary = new Dictionary<string, int>();
            if (allPowerResult != null
                && allPowerResult.TempDataSource?.UseUltimateCols == true)
            {
                // A null UltimateCols makes the count null, which compares as false, so nothing is
                // added.
                if (allPowerResult.TempDataSource?.UltimateCols?.Items.Count > 0)
                {
                    foreach (var col in allPowerResult.TempDataSource.UltimateCols.Items)
                    {
                        if (!string.IsNullOrEmpty(col.Key)
                            && !string.IsNullOrEmpty(col.FixedKey))
                            colKeyStarIndexDictionary.Add(col.FixedKey, curCount - 1);
                        // curCount advances for every column, including skipped ones, so the
                        // stored values reflect position in the full list.
                        curCount++;
                    }
                }
            }
            return colKeyStarIndexDictionary;
        }
        /// <summary>
        /// Decimals default to 2, are replaced by the dataset's NumberDecimals when it is 0 or
        /// more, then by the column's NrDecimals when that is 0 or more; e.g. dataset 3 and column
        /// -1 give 3. This overload therefore never passes a negative count.
        /// </summary>
        public static string ConvertDoubleToString(double valueIn, AllPowerResult allPowerResultIn, ColRowDefinition colRowdefIn, System.Globalization.NumberFormatInfo numberFormatInfoIn = null)
        {
            var numberDecimals = 2;
            if (allPowerResultIn?.StarDataset?.NumberDecimals > -1)
            {
                numberDecimals = allPowerResultIn.StarDataset.NumberDecimals;
            }
            if (colRowdefIn?.NrDecimals > -1)
            {
                numberDecimals = colRowdefIn.NrDecimals;
            }
            return TableHelper.ConvertDoubleToString(valueIn, numberDecimals, GalmeVo.WPF.Localization.LanguageHelper.NumberFormatInfo);
        }
        /// <summary>
        /// A count of 0 formats the double directly as N0 with numberFormatInfoIn, where null means
        /// the current culture.
        /// </summary>
        public static string ConvertDoubleToString(double zahl, int decimalPlaceIn, System.Globalization.NumberFormatInfo numberFormatInfoIn = null)
        {
            if (decimalPlaceIn == 0)
            {
                return zahl.ToString("N0", numberFormatInfoIn);
            }
            // A negative count picks the format from the value's size: e.g. 0.05 gives N3, 0.005
            // gives N4, and 0.5 keeps N2.
            string numberFormat = "N2";
            if (decimalPlaceIn > -1)
            {
                numberFormat = $"N{decimalPlaceIn}";
            }
            else if (zahl < 0.000001E-0)
                numberFormat = "N9";
            else if (zahl < 0.000001E-0)
                numberFormat = "N8";
            else if (zahl < 0.00001E-0)
                numberFormat = "N7";
            else if (zahl < 0.0001E-0)
                numberFormat = "N6";
            else if (zahl < 0.001E-0)
                numberFormat = "N5";
            else if (zahl < 0.01)
                numberFormat = "N4";
            else if (zahl < 0.1)
                numberFormat = "N3";

            // The conversion to decimal throws OverflowException for values outside decimal's
            // range, including NaN and infinities.
            decimal zahl_d = (decimal)zahl;
            // Only non-negative counts are rounded here, with midpoints away from zero: 2.345 at 2
            // decimals becomes 2.35, where banker's rounding would give 2.34.
            if (decimalPlaceIn >= 0)
                zahl_d = Math.Round(zahl_d, decimalPlaceIn, MidpointRounding.AwayFromZero);

            // Formats with LanguageHelper's NumberFormatInfo; only the zero-decimal path above
            // uses numberFormatInfoIn.
            return zahl_d.ToString(numberFormat, GalmeVo.WPF.Localization.LanguageHelper.NumberFormatInfo);
        }
    }

    /// <summary>
    /// Row record with fixed value slots Value1 to Value50; Childs holds nested rows of the same
    /// type, which allows a tree of items.
    /// </summary>
    public class TableItem
    {
        public string Item { get; set; }
        public double Value1 { get; set; }
        public double Value2 { get; set; }
        public double Value3 { get; set; }
        public double Value4 { get; set; }
        public double Value5 { get; set; }
        public double Value6 { get; set; }
        public double Value7 { get; set; }
        public double Value8 { get; set; }
        public double Value9 { get; set; }
        public double Value10 { get; set; }
        public double Value11 { get; set; }
        public double Value12 { get; set; }
        public double Value13 { get; set; }
        public double Value14 { get; set; }
        public double Value15 { get; set; }
        public double Value16 { get; set; }
        public double Value17 { get; set; }
        public double Value18 { get; set; }
        public double Value19 { get; set; }
        public double Value20 { get; set; }
        public double Value21 { get; set; }
        public double Value22 { get; set; }
        public double Value23 { get; set; }
        public double Value24 { get; set; }
        public double Value25 { get; set; }
        public double Value26 { get; set; }
        public double Value27 { get; set; }
        public double Value28 { get; set; }
        public double Value29 { get; set; }
        public double Value30 { get; set; }
        public double Value31 { get; set; }
        public double Value32 { get; set; }
        public double Value33 { get; set; }
        public double Value34 { get; set; }
        public double Value35 { get; set; }
        public double Value36 { get; set; }
        public double Value37 { get; set; }
        public double Value38 { get; set; }
        public double Value39 { get; set; }
        public double Value40 { get; set; }
        public double Value41 { get; set; }
        public double Value42 { get; set; }
        public double Value43 { get; set; }
        public double Value44 { get; set; }
        public double Value45 { get; set; }
        public double Value46 { get; set; }
        public double Value47 { get; set; }
        public double Value48 { get; set; }
        public double Value49 { get; set; }
        public double Value50 { get; set; }
        public System.Collections.ObjectModel.ObservableCollection<TableItem> Childs { get; set; }
    }
}
