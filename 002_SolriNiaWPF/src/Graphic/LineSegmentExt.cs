/*
 * Computes the extra screen positions for a difference arrow between two neighbouring chart
 * points, on top of the line coordinates the chart supplies. The segment listens to its own
 * property changes. When X1, X2, Y1 or Y2 changes, it derives edge insets, the label position, the
 * bracket tops and bottoms, and the arrow visibility. Each result is published through a notifying
 * property that bindings can observe. Fonts, stroke thickness, sum label height and arrow label
 * text all come from the GraphicViewControl passed in, which LineSeriesExt hands to every segment
 * it creates. Data lookups cast the series' ItemsSource to an ObservableCollection of
 * ColumnDataModel and index it by the point's X value.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using SolriNia.WPF.Graphic;
using Syncfusion.UI.Xaml.Charts;
using SolriNia.WPF.Helpers;
using SolriNia.WPF.Models;
using GalmeVo.WPF.StaticHelpers;

namespace SolriNia.WPF.Graphic
{
    /// <summary>
    /// This segment class helps to draw line segments between the columns.
    ///<code>
    ///LineSegmentExt segment = new LineSegmentExt(graphicViewControl);
    ///this.ChartSegments.Add(segment);
    ///</code>
    /// </summary>
    public class LineSegmentExt : LineSegment
    {
        /// <summary>
        /// Shared with the series' other segments; read for fonts, arrow stroke thickness, sum
        /// label height and label text on every recalculation.
        /// </summary>
        GraphicViewControl graphicViewControl;
        /// <summary>
        /// Backing fields for the notifying layout properties below, in chart pixel coordinates,
        /// where a smaller Y is higher on screen.
        /// </summary>
        private double x1Top;
        private double x1TopNoStep;
        private double textLeft;
        private double textTop;
        private double arrowTop;
        private double x2Top;
        private double x2TopNoStep;
        private double x2TopArrow;
        private double y1Top;
        private double y2Top;
        private double y1Bottom;
        private double y2Bottom;
        private double y2TopArrow;
        private Visibility arrowVisibility;


        public GraphicViewControl GraphicViewControl
        {
            get { return this.graphicViewControl; }
        }

        /// <summary>
        /// This method initializes a new instance of the <see cref="LineSegmentExt"/>
        /// </summary>
        public LineSegmentExt(GraphicViewControl lcGraphicViewControl)
        {
            this.graphicViewControl = lcGraphicViewControl;
            // The segment handles its own notifications so that derived positions follow every
            // change of the base coordinates; setting a derived property raises the event again,
            // but its name matches no branch, so the handler does no further work.
            this.PropertyChanged += this.LineSegmentExt_PropertyChanged;
        }

        private void LineSegmentExt_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {

            // Every exception is caught and ignored, so a failed calculation leaves the derived
            // properties at their previous values.
            try
            {

                // Queried before the property name is checked, so every notification, including
                // those for derived properties, calls into the control; lcSpacerForMinus is the
                // 25-pixel gap kept between a bracket top and the point it is measured from.
                var lcHeightSums = this.graphicViewControl.GetSumLabelHeight();
                var lcSpacerForMinus = 25;

                
                if (e.PropertyName == "X1")
                {
                    // Segments after the first start 5 pixels to the right of the shared point,
                    // e.g. X1 = 100 gives X1Top = 105 for the second segment and 100 for the
                    // first.
                    if (this.Series is LineSeriesExt lcSeries && lcSeries.ChartSegments.IndexOf(this) != 0)
                    {
                        this.X1Top = this.X1 + 5;
                    }
                    else
                    {
                        this.X1Top = this.X1;
                    }

                    double lcHalfArrowStrokeThickness = 0;

                    // Half the stroke is applied only for strokes thicker than 1; with thickness 4
                    // and X1Top 105, X1TopNoStep is 103, while thickness 1 leaves it at 105.
                    if (GraphicViewControl.ArrowStrokeThickness > 1)
                    {
                        lcHalfArrowStrokeThickness = GraphicViewControl.ArrowStrokeThickness / 2;
                    }

                    this.X1TopNoStep = this.X1Top - lcHalfArrowStrokeThickness;
                }
                else if (e.PropertyName == "X2")
                {
                    // The label text built from both values is used here only to measure its width
                    // for centring.
                    string lcLabel = GraphicViewControl.GetArrowLabel(this.graphicViewControl, this.Y1Value, this.Y2Value);
                    float lcFontSizeArrowDatalabels = GraphicViewControl.DataDifferenceLabelAppearance.FontData.SizeInPoints;

                    if (UiHelper.GeneralFontSizeOffsetSteps != 0)
                    {
                        lcFontSizeArrowDatalabels += UiHelper.GeneralFontSizeOffsetSteps;
                    }

                    // The measuring font is 4 points smaller than the label size after the general
                    // offset; MeasureText returns whole pixels.
                    var lcFontArrowDatalabels = new System.Drawing.Font(GraphicViewControl.DataDifferenceLabelAppearance.FontData.Name,
                        lcFontSizeArrowDatalabels - 4);
                    var lcSizeArrowDatalabels = System.Windows.Forms.TextRenderer.MeasureText(lcLabel, lcFontArrowDatalabels);
                    
                    // Centres the label over the segment; Width / 2 is integer division, so X1
                    // 100, X2 200 and a 31-pixel label give 150 - 15 = 135.
                    this.TextLeft = this.X1 + (this.X2 - this.X1) / 2 - lcSizeArrowDatalabels.Width / 2;

                    // Mirrors the X1 case: all but the last segment end 5 pixels early,
                    // X2TopNoStep adds half the stroke rather than subtracting it, and X2TopArrow
                    // sits half a pixel left of X2Top.
                    if (this.Series is LineSeriesExt lcSeries && lcSeries.ChartSegments.IndexOf(this) != lcSeries.ChartSegments.Count - 1)
                    {
                        this.X2Top = this.X2 - 5;
                    }
                    else
                    {
                        this.X2Top = this.X2;
                    }

                    double lcHalfArrowStrokeThickness = 0;

                    if (GraphicViewControl.ArrowStrokeThickness > 1)
                    {
                        lcHalfArrowStrokeThickness = GraphicViewControl.ArrowStrokeThickness / 2;
                    }
                    this.X2TopNoStep = this.X2Top + lcHalfArrowStrokeThickness;

                    this.X2TopArrow = this.X2Top - 0.5;
                }
                else if (e.PropertyName == "Y1")
                {
                    // The bracket top is 25 pixels above the higher of the two points (the smaller
                    // Y), then raised by the sum label height; both tops always receive the same
                    // value.
                    this.Y1Top = this.Y1 < this.Y2 ? this.Y1 - lcSpacerForMinus : this.Y2 - lcSpacerForMinus;
                    this.Y2Top = this.Y1Top = this.Y1Top - lcHeightSums;
                    this.Y1Bottom = this.Y1 - lcHeightSums;

                    // For a negative start value, Y1Bottom moves up by the pixel distance from
                    // Y1Value to zero, with pixels per unit taken from the two points: Y1Value
                    // -10, Y2Value 30, Y1 300 and Y2 220 give 80 / 40 = 2 per unit, so Y1Bottom =
                    // 300 - 20 = 280.
                    if (this.Y1Value < 0)
                    {
                        double lcDifference = (this.Y2Value - this.Y1Value);
                        double lcHeightDifference = (this.Y1 - this.Y2);
                        double lcHeightSum = lcHeightDifference / lcDifference * Math.Abs(this.Y1Value);

                        this.Y1Bottom = this.Y1 - lcHeightSum;
                    }
                }
                else if (e.PropertyName == "Y2" )
                {
                    // This branch recomputes Y1Top, Y2Top and Y1Bottom, replacing what the Y1
                    // branch set; the arrow stays visible unless the check below collapses it.
                    this.ArrowVisibility = Visibility.Visible;

                    var lcIsSums = false;
                    double lcColValPosSumY1 = this.Y1Value;
                    // When the data model at the point's X index carries a positive sum, that sum
                    // replaces the raw value in the comparisons below; an ItemsSource of another
                    // type throws and ends in the empty catch.
                    if (this.Series is LineSeriesExt lcSeriesY1)
                    {
                        var lcTempDataModel = ((ObservableCollection<ColumnDataModel>)lcSeriesY1.ItemsSource)[(int)this.X1Value];
                        if (lcTempDataModel.HasColValPosSum)
                        {
                            lcColValPosSumY1 = lcTempDataModel.ColValPosSum;
                        }
                    }

                    var lcHeightNegSum = 0.0;

                    double lcColValPosSumY2 = this.Y2Value;
                    if (this.Series is LineSeriesExt lcSeriesY2)
                    {
                        var lcTempDataModel = ((ObservableCollection<ColumnDataModel>)lcSeriesY2.ItemsSource)[(int)this.X2Value];
                        if (lcTempDataModel.HasColValPosSum)
                        {
                            lcColValPosSumY2 = lcTempDataModel.ColValPosSum;
                        }
                    }

                    var lcHeightSum = 0.0;
                    // lcIsSums becomes true only when this segment ends at zero, at least one
                    // point follows, and every following point has ColValSum zero; with five
                    // points and XData 2, indices 3 and 4 are checked.
                    if (this.Y2Value == 0)
                    {
                        if (this.Series is LineSeriesExt lcSeriesY2IfZero)
                        {
                            var lcColumnDataModels = ((ObservableCollection<ColumnDataModel>)lcSeriesY2IfZero.ItemsSource);
                            var lcDataCount = lcSeriesY2IfZero.DataCount;
                            if (lcDataCount > this.XData + 1)
                            {
                                lcIsSums = true;
                                for (var i = (int)this.XData + 1; i < lcDataCount; i++)
                                {
                                    if (lcColumnDataModels[i].ColValSum != 0)
                                    {
                                        lcIsSums = false;
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    // Both operands of | are evaluated; either case hides the arrow, and the tops
                    // then keep their earlier values.
                    if ((this.Y1Value == 0 && this.Y2Value == 0) | lcIsSums)
                    {
                        this.ArrowVisibility = Visibility.Collapsed;
                    }
                    else if (this.Y1Value <= 0 && this.Y2Value <= 0)
                    {
                        // With both values at or below zero, lcNegHeight is the pixel distance
                        // from Y1 to the zero level, so the bracket top sits 25 pixels above zero:
                        // Y1Value -20, Y2Value -10, Y1 400 and Y2 380 give 2 per unit, 40 pixels,
                        // and a top of 335.
                        double lcDifference = Math.Abs(this.Y2Value - this.Y1Value);
                        double lcHeightDifference = Math.Abs(this.Y1 - this.Y2);
                        double lcNegHeight = lcHeightDifference/ lcDifference  * Math.Abs(this.Y1Value);

                        this.Y2Top = this.Y1Top = (this.Y1 - lcNegHeight) - lcSpacerForMinus;
                    }
                    else
                    {
                        this.Y1Top = this.Y1 < this.Y2 ? this.Y1 - lcSpacerForMinus : this.Y2 - lcSpacerForMinus;

                        this.Y2Top = this.Y1Top = this.Y1Top - lcHeightSums;
                    }

                    var lcFontSizeArrowDatalabels = GraphicViewControl.DataDifferenceLabelAppearance.FontData.SizeInPoints;
                    if (UiHelper.GeneralFontSizeOffsetSteps != 0)
                    {
                        lcFontSizeArrowDatalabels += UiHelper.GeneralFontSizeOffsetSteps;
                    }

                    var lcFontArrowDatalabels = new System.Drawing.Font(GraphicViewControl.DataDifferenceLabelAppearance.FontData.Name, 
                        lcFontSizeArrowDatalabels - 4);
                    
                    // A fixed sample text supplies the label height; TextTop leaves 8 pixels
                    // between the label and the bracket top.
                    System.Drawing.Size lcSizeArrowDatalabels = System.Windows.Forms.TextRenderer.MeasureText("123.0", lcFontArrowDatalabels);

                    this.TextTop = this.Y1Top - lcSizeArrowDatalabels.Height - 8;

                    // Defaults for a plain positive endpoint: the arrow head sits 8 pixels and the
                    // bottom 5 pixels above Y2, both lifted by the sum label height.
                    this.ArrowTop = this.Y2 - lcHeightSum - 8 - lcHeightSums;
                    this.Y2Bottom = this.Y2 - lcHeightSum - 5 - lcHeightSums;

                    bool lcIsY1Greater = false;

                    // Corrects the bottom when Y2Value is not positive or a positive sum differs
                    // from it, using the pixel height of Y2Value minus that sum: Y1Value 10,
                    // Y2Value 20, sum 30, Y1 300 and Y2 260 give 4 per unit and 40 pixels, so
                    // Y2Bottom = 215 minus the sum label height.
                    if (this.Y2Value <= 0 || lcColValPosSumY2 != this.Y2Value)
                        {
                        double lcDifference = (this.Y2Value - this.Y1Value);
                        double lcHeightDifference = (this.Y1 - this.Y2);

                        double lcYCorrect = 0;

                        //Negative heigth correct for negative value to get top point
                        if (lcColValPosSumY2 != this.Y2Value && lcColValPosSumY2 > 0)
                        {
                            lcYCorrect = this.Y2Value - lcColValPosSumY2;
                        }
                        else
                        {
                            lcYCorrect = this.Y2Value;
                        }
                        double lcHeightCorrection = lcHeightDifference / lcDifference * Math.Abs(lcYCorrect);

                        if (this.Y2Value < 0)
                        {
                            this.Y2Bottom = this.Y2 - lcHeightCorrection - 5;
                        }
                        else
                        {
                            this.Y2Bottom = this.Y2 - lcHeightCorrection - 5 - lcHeightSums;
                        }
                        
                        //Correct Positive Y1 up left
                        if (lcColValPosSumY2 > lcColValPosSumY1)
                        {
                            // When Y2's sum exceeds Y1's, the bracket hangs 25 pixels above
                            // Y2Bottom instead, and lcIsY1Greater stops the Y1 block from moving
                            // it again; in the example above the tops become 190 minus the sum
                            // label height.
                            this.Y2Top = this.Y1Top = this.Y2Bottom - lcSpacerForMinus;
                            this.TextTop = this.Y1Top - lcSizeArrowDatalabels.Height - 8;
                            lcIsY1Greater = true;
                        }

                        // The arrow head follows the corrected bottom, 8 pixels above it.
                        this.ArrowTop = this.Y2Bottom - 8;
                    }

                    // Replaces the Y1 branch's value unconditionally before the Y1-side correction
                    // below.
                    this.Y1Bottom = this.Y1 - lcHeightNegSum - lcHeightSums;

                    // Applies the same correction on the Y1 side; TextTop is recomputed here
                    // whenever the Y2 block did not already place the bracket.
                    if (this.Y1Value <= 0 || lcColValPosSumY1 != this.Y1Value)
                    {
                        double lcDifference = (this.Y2Value - this.Y1Value);
                        double lcHeightDifference = (this.Y1 - this.Y2);

                        double lcYCorrect = 0;

                        //Same negative heigth correct for negative value to get top point
                        if (lcColValPosSumY1 != this.Y1Value && lcColValPosSumY1 > 0)
                        {
                            lcYCorrect = this.Y1Value - lcColValPosSumY1;
                        }
                        else
                        {
                            lcYCorrect = this.Y1Value;
                        }
                        double lcHeightCorrection = lcHeightDifference / lcDifference * Math.Abs(lcYCorrect);

                        if (this.Y1Value < 0)
                        {
                            this.Y1Bottom = this.Y1 - lcHeightCorrection - 5;
                        }
                        else
                        {
                            this.Y1Bottom = this.Y1 - lcHeightCorrection - 5 - lcHeightSums;
                        }

                        //Correct up left
                        if (!lcIsY1Greater)
                        {
                            if (lcColValPosSumY1 > lcColValPosSumY2)
                            {
                                // The bracket is lifted above Y1Bottom only when Y1's sum is the
                                // larger one; otherwise the earlier tops stand.
                                this.Y2Top = this.Y1Top = this.Y1Bottom - lcSpacerForMinus;
                            }
                            this.TextTop = this.Y1Top - lcSizeArrowDatalabels.Height - 8;
                        }

                    }
                }
            }
            catch
            {
            }
        }
        
        /// <summary>
        /// Each derived property stores its value and raises PropertyChanged with its own name,
        /// which the handler above ignores.
        /// </summary>
        public double X1Top
        {
            get
            {
                return this.x1Top;
            }

            set
            {
                this.x1Top = value;
                this.OnPropertyChanged("X1Top");
            }
        }
        public double X1TopNoStep
        {
            get
            {
                return this.x1TopNoStep;
            }

            set
            {
                this.x1TopNoStep = value;
                this.OnPropertyChanged("X1TopNoStep");
            }
        }

        public double TextLeft
        {
            get
            {
                return this.textLeft;
            }

            set
            {
                this.textLeft = value;
                this.OnPropertyChanged("TextLeft");
            }
        }
        public double TextTop
        {
            get
            {
                return this.textTop;
            }

            set
            {
                this.textTop = value;
                this.OnPropertyChanged("TextTop");
            }
        }

        public double ArrowTop
        {
            get
            {
                return this.arrowTop;
            }

            set
            {
                this.arrowTop = value;
                this.OnPropertyChanged("ArrowTop");
            }
        }

        public double X2Top
        {
            get
            {
                return this.x2Top;
            }

            set
            {
                this.x2Top = value;
                this.OnPropertyChanged("X2Top");
            }
        }
        public double X2TopNoStep
        {
            get
            {
                return this.x2TopNoStep;
            }

            set
            {
                this.x2TopNoStep = value;
                this.OnPropertyChanged("X2TopNoStep");
            }
        }

        public double X2TopArrow
        {
            get
            {
                return this.x2TopArrow;
            }

            set
            {
                this.x2TopArrow = value;
                this.OnPropertyChanged("X2TopArrow");
            }
        }

        
        public double Y1Top
        {
            get
            {
                return this.y1Top;
            }

            set
            {
                this.y1Top = value;
                this.OnPropertyChanged("Y1Top");
            }
        }
        
        public double Y2Top
        {
            get
            {
                return this.y2Top;
            }

            set
            {
                this.y2Top = value;
                this.OnPropertyChanged("Y2Top");
            }
        }
        public double Y1Bottom
        {
            get
            {
                return this.y1Bottom;
            }

            set
            {
                this.y1Bottom = value;
                this.OnPropertyChanged("Y1Bottom");
            }
        }

        public double Y2Bottom
        {
            get
            {
                return this.y2Bottom;
            }

            set
            {
                this.y2Bottom = value;
                this.OnPropertyChanged("Y2Bottom");
            }
        }

        public double Y2TopArrow
        {
            get
            {
                return this.y2TopArrow;
            }

            set
            {
                this.y2TopArrow = value;
                this.OnPropertyChanged("Y2TopArrow");
            }
        }


        public Visibility ArrowVisibility
        {
            get
            {
                return this.arrowVisibility;
            }

            set
            {
                this.arrowVisibility = value;
                this.OnPropertyChanged("ArrowVisibility");
            }
        }
        /// <summary>
        /// These appearance properties read DataDifferenceLabelAppearance on each get and raise no
        /// notification, so appearance changes appear only when bindings read them again.
        /// </summary>
        public System.Windows.Media.Brush ArrowBrush
        {
            get
            {
                return GalmeVo.WPF.StaticHelpers.StyleHelper.GetSolidColorBrushFromArgbColor(GraphicViewControl.DataDifferenceLabelAppearance.ForeColor);
            }
        }

        public string ArrowLabelFontFamily
        {
            get
            {
                return GraphicViewControl.DataDifferenceLabelAppearance.FontData.Name;
            }
        }


        public string ArrowLabelFontSize
        {
            get
            {
                float lcFontSizeArrowDatalabels = GraphicViewControl.DataDifferenceLabelAppearance.FontData.SizeInPoints;
                if (UiHelper.GeneralFontSizeOffsetSteps != 0)
                {
                    lcFontSizeArrowDatalabels += UiHelper.GeneralFontSizeOffsetSteps;
                }
                // The size in points plus the general offset is converted by StyleHelper and
                // returned as text, unlike the numeric properties above.
                return StyleHelper.ConvertPointsToUwp(lcFontSizeArrowDatalabels).ToString();
            }
        }

        public string ArrowLabelFontWeight
        {
            get
            {
                // Only two weight names are produced, Bold or Normal, taken from the font's Bold
                // flag.
                if (GraphicViewControl.DataDifferenceLabelAppearance.FontData.Bold)
                {
                    return "Bold";
                }
                else
                {
                    return "Normal";
                }
            }
        }

        protected override void OnPropertyChanged(System.Windows.DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
        }

        /// <summary>
        /// Set the values based on starting Y1Value
        /// consumer can call this method to set the values
        /// </summary>
        public override void SetData(params double[] Values)
        {
            base.SetData(Values);
        }
    }
}
