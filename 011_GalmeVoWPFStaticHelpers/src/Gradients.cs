/*
 * Builds vertical, horizontal and diagonal linear gradient brushes from two colours and a style
 * enum. The preset overload maps each light style to a colour pair and delegates to the main
 * overload with EGradientStyle.None, which is turned into Uniform, so presets yield a single-stop
 * brush. The main overload first picks offsets and start and end points per style, then adds stops
 * in a fixed order: the first colour, then the second colour unless the style is Uniform, then
 * extra stops for the two-step and diagonal styles.
 */
namespace GalmeVo.WPF.StaticHelpers
{
    using System.Windows;
    using System.Windows.Media;
    using CalvoVia.Appearance;

    public static class Gradients
    {
        public static LinearGradientBrush GetLinearGradient(EGradientStyleStarLight gstyle)
        {
            // Stays null for enum values the switch does not list; each listed preset paints solid
            // in its first colour, e.g. Orange is plain orange because the white second colour is
            // never added.
            LinearGradientBrush linearBrush = null;
            switch (gstyle)
            {
                case EGradientStyleStarLight.Default:
                    linearBrush = GetLinearGradient((Colors.Transparent), (Colors.Transparent), (EGradientStyle.None));
                    break;
                case EGradientStyleStarLight.Gray:
                    linearBrush = GetLinearGradient((Colors.DarkGray), (Colors.White), (EGradientStyle.None));
                    break;
                case EGradientStyleStarLight.White:
                    linearBrush = GetLinearGradient((Colors.LightGray), (Colors.White), (EGradientStyle.None));
                    break;
                case EGradientStyleStarLight.Orange:
                    linearBrush = GetLinearGradient((Colors.Orange), (Colors.White), (EGradientStyle.None));
                    break;
            }

            return linearBrush;
        }
        public static LinearGradientBrush GetLinearGradient(Color gcolor1, Color gcolor2, EGradientStyle gstyle)
        {
            double startoffset = 0;
            double endoffset = 0.5;
            double endoffset2 = 0.5;
            double lastoffset = 1.0;
            bool special = false;
            bool special1 = false;
            bool special2 = false;

            // None is handled as Uniform, which later leaves out the second stop.
            if (gstyle == EGradientStyle.None)
            {
                gstyle = EGradientStyle.Uniform;
            }


            LinearGradientBrush linearBrush = new LinearGradientBrush();

            // Default direction is top to bottom, used for Uniform and any style no branch below
            // handles, with offsets 0 and 0.5.
            linearBrush.StartPoint = new System.Windows.Point(0, 0);
            linearBrush.EndPoint = new System.Windows.Point(0, 1);
            if (gstyle == EGradientStyle.LeftToRight)      //gradDiagonal1
            {
                startoffset = 0;
                endoffset = 1;
                linearBrush.StartPoint = new System.Windows.Point(0, 0);
                linearBrush.EndPoint = new System.Windows.Point(1, 1);
            }
            else if (gstyle == EGradientStyle.TwoStepLeftToRight)       //gradTwoStepHorizontal
            {
                // Two-step: first colour at 0, second at 0.475, back to the first at 0.725 and
                // held to 1, so the second colour forms a band just above the middle.
                special1 = true;
                startoffset = 0;
                endoffset = 0.475;
                endoffset2 = 0.725;
                lastoffset = 1;
                linearBrush.StartPoint = new System.Windows.Point(0, 0.5);
                linearBrush.EndPoint = new System.Windows.Point(1, 0.5);
            }

            else if (gstyle == EGradientStyle.TopToBottom)              //gradVerticalTopDown
            {
                startoffset = 0;
                endoffset = 1;
                linearBrush.StartPoint = new System.Windows.Point(0.5, 0);
                linearBrush.EndPoint = new System.Windows.Point(0.5, 1);
            }
            else if (gstyle == EGradientStyle.TwoStepUpDown)            //gradTwoStepVertical
            {
                // Same stops as the horizontal two-step, but running top to bottom; special and
                // special1 add identical stops.
                special = true;
                startoffset = 0;
                endoffset = 0.475;
                endoffset2 = 0.725;
                lastoffset = 1;
                linearBrush.StartPoint = new System.Windows.Point(0.5, 0);
                linearBrush.EndPoint = new System.Windows.Point(0.5, 1);
            }
            else if (gstyle == EGradientStyle.Middle)                   //gradMiddle1
            {
                startoffset = 0;
                // Reaches the second colour at 0.95 and holds it to the end.
                endoffset = 0.95;
                linearBrush.StartPoint = new System.Windows.Point(0.5, 0);
                linearBrush.EndPoint = new System.Windows.Point(0.5, 1);
            }
            else if (gstyle == EGradientStyle.LeftToRightUpperLeftDown) //gradDiagonal1
            {
                // special2 adds the first-colour stop at 0 and the second-colour stop at 0.6 once
                // more after the common stops, so diagonal brushes end with four stops at two
                // offsets.
                special2 = true;
                startoffset = 0;
                endoffset = 0.6;
                linearBrush.StartPoint = new System.Windows.Point(0, 0);
                linearBrush.EndPoint = new System.Windows.Point(1, 1);
            }
            else if (gstyle == EGradientStyle.LeftToRightLowerLeftUpper) //gradDiagonal2
            {
                special2 = true;
                startoffset = 0;
                endoffset = 0.6;
                // Runs from lower left to upper right, mirroring the previous diagonal.
                linearBrush.StartPoint = new System.Windows.Point(0, 1);
                linearBrush.EndPoint = new System.Windows.Point(1, 0);
            }
            GradientStop gs1 = new GradientStop();
            gs1.Color = gcolor1;
            gs1.Offset = startoffset;
            linearBrush.GradientStops.Add(gs1);
            // Uniform keeps only the first stop, which paints solid in the first colour.
            if (gstyle != EGradientStyle.Uniform)
            {
                gs1 = new GradientStop();
                gs1.Color = gcolor2;
                gs1.Offset = endoffset;
                linearBrush.GradientStops.Add(gs1);
            }

            // Stops are appended in ascending offset order, so TwoStepUpDown ends as 0 first
            // colour, 0.475 second, 0.725 first, 1 first.
            if (special == true)
            {
                GradientStop gs12 = new GradientStop();
                gs12.Color = gcolor1;
                gs12.Offset = endoffset2;
                linearBrush.GradientStops.Add(gs12);
                GradientStop gs13 = new GradientStop();
                gs13.Color = gcolor1;
                gs13.Offset = lastoffset;
                linearBrush.GradientStops.Add(gs13);
            }
            if (special1 == true)
            {
                GradientStop gs12 = new GradientStop();
                gs12.Color = gcolor1;
                gs12.Offset = endoffset2;
                linearBrush.GradientStops.Add(gs12);
                GradientStop gs13 = new GradientStop();
                gs13.Color = gcolor1;
                gs13.Offset = lastoffset;
                linearBrush.GradientStops.Add(gs13);
            }
            if (special2)
            {
                GradientStop gs12 = new GradientStop();
                gs12.Color = gcolor1;
                gs12.Offset = startoffset;
                linearBrush.GradientStops.Add(gs12);
                GradientStop gs13 = new GradientStop();
                gs13.Color = gcolor2;
                gs13.Offset = endoffset;
                linearBrush.GradientStops.Add(gs13);
            }

            return linearBrush;
        }
    }
}
