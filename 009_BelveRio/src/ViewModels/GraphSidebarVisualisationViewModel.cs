/*
 * Holds one opacity value for each graph-type toggle button, nineteen in all, each starting at
 * 1.0. The class has no logic of its own: every property reads its backing field and writes
 * through the base class's Set helper, so any change comes from outside code assigning these
 * properties. Nothing here limits the values to a range or ties one button's value to another's.
 */
using BelveRio.MVVM;

namespace BelveRio.ViewModels
{
    public class GraphSidebarVisualisationViewModel : ViewModelBase
    {
        #region variables

        /// <summary>
        /// Every field starts at 1.0, so until something assigns a property, each button reports
        /// the same opacity.
        /// </summary>
        double toggleButtonGraphTypeCurveOpacity = 1.0;
        double toggleButtonGraphTypeStepOpacity = 1.0;
        double toggleButtonGraphTypeLinesOpacity = 1.0;
        double toggleButtonGraphTypeGanttOpacity = 1.0;
        double toggleButtonGraphTypeBarOpacity = 1.0;
        double toggleButtonGraphTypeCurveAreaOpacity = 1.0;
        double toggleButtonGraphTypeAreaOpacity = 1.0;
        double toggleButtonGraphTypePieOpacity = 1.0;
        double toggleButtonGraphTypeDoughnutOpacity = 1.0;
        double toggleButtonGraphTypePyramidOpacity = 1.0;
        double toggleButtonGraphTypeFunnelOpacity = 1.0;
        double toggleButtonGraphTypeRadarOpacity = 1.0;
        double toggleButtonGraphTypeRadarlineOpacity = 1.0;
        double toggleButtonGraphTypePolarOpacity = 1.0;
        double toggleButtonGraphTypePolarlineOpacity = 1.0;
        double toggleButtonGraphTypeWaterfallOpacity = 1.0;
        double toggleButtonGraphTypeWaterfallPlusOpacity = 1.0;
        double toggleButtonGraphTypeBoxSunburstOpacity = 1.0;
        double toggleButtonGraphTypeBoxPlotOpacity = 1.0;

        #endregion

        #region CTor

        /// <summary>
        /// The constructor is empty: the initial state comes only from the field initializers.
        /// </summary>
        public GraphSidebarVisualisationViewModel()
        { }

        #endregion

        #region Properties

        /// <summary>
        /// Each property follows the same pattern: the getter returns the field, and the setter
        /// passes the field by reference to Set. A new graph type therefore needs a field plus a
        /// property in this shape.
        /// </summary>
        public double ToggleButtonGraphTypeCurveOpacity
        {
            get { return toggleButtonGraphTypeCurveOpacity; }
            set { Set(ref toggleButtonGraphTypeCurveOpacity, value); }
        }

        /// <summary>
        /// The properties are declared in a different order from the fields (Lines comes before
        /// Step here); each property pairs with its field by name, not by position.
        /// </summary>
        public double ToggleButtonGraphTypeLinesOpacity
        {
            get { return toggleButtonGraphTypeLinesOpacity; }
            set { Set(ref toggleButtonGraphTypeLinesOpacity, value); }
        }

        public double ToggleButtonGraphTypeStepOpacity
        {
            get { return toggleButtonGraphTypeStepOpacity; }
            set { Set(ref toggleButtonGraphTypeStepOpacity, value); }
        }

        public double ToggleButtonGraphTypeGanttOpacity
        {
            get { return toggleButtonGraphTypeGanttOpacity; }
            set { Set(ref toggleButtonGraphTypeGanttOpacity, value); }
        }

        public double ToggleButtonGraphTypeBarOpacity
        {
            get { return toggleButtonGraphTypeBarOpacity; }
            set { Set(ref toggleButtonGraphTypeBarOpacity, value); }
        }

        public double ToggleButtonGraphTypeCurveAreaOpacity
        {
            get { return toggleButtonGraphTypeCurveAreaOpacity; }
            set { Set(ref toggleButtonGraphTypeCurveAreaOpacity, value); }
        }

        public double ToggleButtonGraphTypeAreaOpacity
        {
            get { return toggleButtonGraphTypeAreaOpacity; }
            set { Set(ref toggleButtonGraphTypeAreaOpacity, value); }
        }

        public double ToggleButtonGraphTypePieOpacity
        {
            get { return toggleButtonGraphTypePieOpacity; }
            set { Set(ref toggleButtonGraphTypePieOpacity, value); }
        }

        public double ToggleButtonGraphTypeDoughnutOpacity
        {
            get { return toggleButtonGraphTypeDoughnutOpacity; }
            set { Set(ref toggleButtonGraphTypeDoughnutOpacity, value); }
        }

        public double ToggleButtonGraphTypePyramidOpacity
        {
            get { return toggleButtonGraphTypePyramidOpacity; }
            set { Set(ref toggleButtonGraphTypePyramidOpacity, value); }
        }

        public double ToggleButtonGraphTypeFunnelOpacity
        {
            get { return toggleButtonGraphTypeFunnelOpacity; }
            set { Set(ref toggleButtonGraphTypeFunnelOpacity, value); }
        }

        public double ToggleButtonGraphTypeRadarOpacity
        {
            get { return toggleButtonGraphTypeRadarOpacity; }
            set { Set(ref toggleButtonGraphTypeRadarOpacity, value); }
        }

        /// <summary>
        /// This has its own field, separate from the radar one, so the two buttons can differ.
        /// </summary>
        public double ToggleButtonGraphTypeRadarlineOpacity
        {
            get { return toggleButtonGraphTypeRadarlineOpacity; }
            set { Set(ref toggleButtonGraphTypeRadarlineOpacity, value); }
        }

        public double ToggleButtonGraphTypePolarOpacity
        {
            get { return toggleButtonGraphTypePolarOpacity; }
            set { Set(ref toggleButtonGraphTypePolarOpacity, value); }
        }

        public double ToggleButtonGraphTypePolarlineOpacity
        {
            get { return toggleButtonGraphTypePolarlineOpacity; }
            set { Set(ref toggleButtonGraphTypePolarlineOpacity, value); }
        }

        public double ToggleButtonGraphTypeWaterfallOpacity
        {
            get { return toggleButtonGraphTypeWaterfallOpacity; }
            set { Set(ref toggleButtonGraphTypeWaterfallOpacity, value); }
        }

        /// <summary>
        /// This is independent of the waterfall value; setting one leaves the other unchanged.
        /// </summary>
        public double ToggleButtonGraphTypeWaterfallPlusOpacity
        {
            get { return toggleButtonGraphTypeWaterfallPlusOpacity; }
            set { Set(ref toggleButtonGraphTypeWaterfallPlusOpacity, value); }
        }

        /// <summary>
        /// It is backed by toggleButtonGraphTypeBoxPlotOpacity, which is separate from the field
        /// behind the sunburst property.
        /// </summary>
        public double ToggleButtonGraphTypeBoxPlotOpacity
        {
            get { return toggleButtonGraphTypeBoxPlotOpacity; }
            set { Set(ref toggleButtonGraphTypeBoxPlotOpacity, value); }
        }

        /// <summary>
        /// It reads and writes toggleButtonGraphTypeBoxSunburstOpacity, so renaming or removing
        /// that field affects this property and not the box-plot one.
        /// </summary>
        public double ToggleButtonGraphTypeSunburstOpacity
        {
            get { return toggleButtonGraphTypeBoxSunburstOpacity; }
            set { Set(ref toggleButtonGraphTypeBoxSunburstOpacity, value); }
        }

        #endregion
    }
}
