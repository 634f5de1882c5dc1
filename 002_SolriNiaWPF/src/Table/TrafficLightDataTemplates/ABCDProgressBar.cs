/*
 * Holds what a cell template needs to draw a bar: the total width, the filled rectangle's width,
 * its fill brush and a CellValue4Copy text. All four are set once in the constructor and stored as
 * given, with nothing computed or clamped.
 */
using System.Windows.Media;

namespace SolriNia.WPF.Table.TrafficLightDataTemplates
{
    public class ABCDProgressBar
    {
        private double width;
        private double rectWidth;
        private SolidColorBrush colorFill;

        public double Width { get { return this.width; } }
        public double Rectwidth { get { return this.rectWidth; } }
        public SolidColorBrush ColorFill { get { return this.colorFill; } }

        public string CellValue4Copy { get; private set; }

        public ABCDProgressBar(double _width, double _rectWidth, SolidColorBrush _colorFill, string value4Copy)
        {
            this.width = _width;
            this.rectWidth = _rectWidth;
            this.colorFill = _colorFill;
            this.CellValue4Copy = value4Copy;
        }
    }
}
