/*
 * Cell content made of a font icon and a text. The icon's code and font come from the model
 * FontIconModelHelper builds from colorInfo, and its colour brush is made from that model's hex
 * value. One constructor takes only texts, leaving the value font, colour and background at their
 * defaults. The other also copies background, foreground and font settings from a GridStyleInfo.
 * Every property has a setter, so callers can change any value after construction.
 */
using System.Windows.Media;
using BelveRio.Models;
using BelveRio.Helpers;
using GalmeVo.WPF.StaticHelpers;
using Syncfusion.Windows.Controls.Grid;

namespace SolriNia.WPF.Table
{
    public class TrafficLightIconOnLeft
    {

        /// <summary>
        /// The icon code as text, meant to be drawn with the font named in fontFamily.
        /// </summary>
        private string cellIcon;
        private string cellValue;
        private string cellValue4Copy;
        /// <summary>
        /// foreColor is built from the icon's hex colour. The value* fields and background stay at
        /// their defaults unless the GridStyleInfo constructor or a setter fills them.
        /// </summary>
        private Brush foreColor;
        private Brush valueForeColor;
        private Brush background;
        private double valueFontSize;
        private System.Windows.FontWeight valueFontWeight;
        private System.Windows.FontStyle valueFontStyle;
        private System.Windows.Media.FontFamily valueFontFamily;
        private string fontFamily;

        public string CellIcon { get { return this.cellIcon; } set { this.cellIcon = value; } }
        public string CellValue { get { return this.cellValue; } set { this.cellValue = value; } }
        public string CellValue4Copy { get { return this.cellValue4Copy; } set { this.cellValue4Copy = value; } }
        public Brush ForeColor { get { return this.foreColor; } set { this.foreColor = value; } }
        public string FontFamily { get { return this.fontFamily; } set { this.fontFamily = value; } }
        public Brush ValueForeColor { get { return this.valueForeColor; } set { this.valueForeColor = value; } }
        public double ValueFontSize { get { return this.valueFontSize; } set { this.valueFontSize = value; } }
        public System.Windows.FontWeight ValueFontWeight { get { return this.valueFontWeight; } set { this.valueFontWeight = value; } }
        public System.Windows.FontStyle ValueFontStyle { get { return this.valueFontStyle; } set { this.valueFontStyle = value; } }
        public System.Windows.Media.FontFamily ValueFontFamily { get { return this.valueFontFamily; } set { this.valueFontFamily = value; } }
        public Brush Background { get { return this.background; } set { this.background = value; } }


        public TrafficLightIconOnLeft(string colorInfo, string lcText, string value4Copy = null)
        {
            this.cellValue = lcText;
            // A null value4Copy falls back to the shown text.
            if (value4Copy == null)
            {
                this.CellValue4Copy = lcText;
            }
            else
            {
                this.CellValue4Copy = value4Copy;
            }
            
            FontIconModel tlfi = FontIconModelHelper.BuildModelFromString(colorInfo);

            this.CellIcon = tlfi.Code;
            this.fontFamily = tlfi.Font;
            this.foreColor = StyleHelper.GetSolidColorBrushFromHexValue(tlfi.IconHexColor);
        }

        /// <summary>
        /// Here the copy text always equals the shown text. The value's background, foreground,
        /// size, weight, style and family are read from gridStyleInfo once, at construction.
        /// </summary>
        public TrafficLightIconOnLeft(string colorInfo, string lcText, GridStyleInfo gridStyleInfo)
        {
            this.CellValue4Copy = this.cellValue = lcText;


            FontIconModel tlfi = FontIconModelHelper.BuildModelFromString(colorInfo);

            this.CellIcon = tlfi.Code;
            this.fontFamily = tlfi.Font;
            this.foreColor = StyleHelper.GetSolidColorBrushFromHexValue(tlfi.IconHexColor);

            this.background = gridStyleInfo.Background;
            this.valueFontSize = gridStyleInfo.Font.FontSize;
            this.valueFontWeight = gridStyleInfo.Font.FontWeight;
            this.valueFontStyle = gridStyleInfo.Font.FontStyle;
            this.valueFontFamily = gridStyleInfo.Font.FontFamily;
            this.valueForeColor = gridStyleInfo.Foreground;
        }
    }
}
