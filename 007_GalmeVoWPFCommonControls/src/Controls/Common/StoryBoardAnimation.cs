/*
 * Builds and immediately starts WPF storyboards that animate an element's height, opacity,
 * foreground or background color, scale, Canvas.Left position or rotation. Every method reads the
 * duration in seconds, the AutoReverse flag and the Forever flag from the same CalvoVia Animation
 * settings object. Some methods also read From/To numbers or colors from it. Each method wraps one
 * or two animations in a new Storyboard, calls Begin, and returns that storyboard so the caller
 * can stop or control it later. Several methods replace the element's RenderTransform or brush, so
 * calling one of them discards whatever transform or brush the element had before.
 */
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Media;
using System.Windows;
using System.Windows.Controls;
using CalvoVia.Appearance;
using System;

namespace GalmeVo.WPF.CommonControls.Controls.Common
{
    /// <summary>
    /// Stateless helpers: nothing is stored between calls, and each call creates fresh animation,
    /// transform and brush objects.
    /// </summary>
    public static class StoryBoardAnimation
    {
       
        /// <summary>
        /// Grows a control's Height with a bounce easing. Unlike SetBounceAnimation, it ignores
        /// an.From and an.To and derives both ends from the current layout height.
        /// </summary>
        public static System.Windows.Media.Animation.Storyboard SetBounceAnimation1(Control control, CalvoVia.Appearance.Animation an)
        {
           
            DoubleAnimation heightAnimation = new System.Windows.Media.Animation.DoubleAnimation();
            // The current layout height is used, so the animation has usable From and To even when
            // Height was never set explicitly.
            heightAnimation.From = control.ActualHeight;
            // The target is 1.3 times the height, for example 100 gives 130; the bounce ease
            // overshoots and settles on that value.
            heightAnimation.To = control.ActualHeight * 1.3;
            // an.Duration is in seconds, so 0.5 gives a half-second run; with AutoReverse the
            // height returns to its start, so one full cycle lasts twice the duration.
            heightAnimation.Duration = new Duration(System.TimeSpan.FromSeconds(an.Duration));
            heightAnimation.AutoReverse = an.AutoReverse;
            if (an.Forever) heightAnimation.RepeatBehavior = RepeatBehavior.Forever;
            // EaseOut with two bounces makes the height hit the target, rebound twice and settle
            // at the end of the duration instead of the start.
            BounceEase ease = new BounceEase();
            ease.EasingMode = EasingMode.EaseOut;
            ease.Bounces = 2;
            heightAnimation.EasingFunction = ease;
            // The target is set directly on the control object rather than by name, so the
            // storyboard needs no name scope and works on elements created in code.
            Storyboard.SetTarget(heightAnimation, control);
            Storyboard.SetTargetProperty(heightAnimation, new PropertyPath("Height"));
            Storyboard storyBoard = new System.Windows.Media.Animation.Storyboard();
            storyBoard.Children.Add(heightAnimation);
            // Begin is called here, so the animation is already running when the caller receives
            // the storyboard.
            storyBoard.Begin();
            return storyBoard;


        }
        /// <summary>
        /// Hàm làm phóng to thu nhỏ theo tỷ lệ
        /// </summary>
        /// <param name="control"></param>
        /// <param name="an"></param>
        /// <returns></returns>
        public static System.Windows.Media.Animation.Storyboard SetDoubleAnimation(FrameworkElement control, CalvoVia.Appearance.Animation an)
        {
          
            DoubleAnimation heightAnimation = new System.Windows.Media.Animation.DoubleAnimation();
            // Default growth factor: height 100 animates to 130. If the control has not been laid
            // out yet, ActualHeight is 0 and both ends stay 0.
            double expandSize = 1.3;
            // Small elements, under 50 pixels high, get a larger factor so the change stays
            // visible: height 40 gives To = 80 instead of 52.
            if (control.ActualHeight < 50)
            {
                expandSize = 2;

            }
            // Height is animated starting from the current height.
            heightAnimation.From = control.ActualHeight;
            // To is computed from the same ActualHeight as From, so the element always grows
            // relative to its size at the moment of the call.
            heightAnimation.To = control.ActualHeight * expandSize;
            heightAnimation.Duration = new Duration(System.TimeSpan.FromSeconds(an.Duration));
            heightAnimation.AutoReverse = an.AutoReverse;
            if (an.Forever) heightAnimation.RepeatBehavior = RepeatBehavior.Forever;
          
            // No easing function is set here, so the height changes linearly over the duration.
            Storyboard.SetTarget(heightAnimation, control);
            Storyboard.SetTargetProperty(heightAnimation, new PropertyPath("Height"));
            Storyboard storyBoard = new System.Windows.Media.Animation.Storyboard();
            storyBoard.Children.Add(heightAnimation);
            storyBoard.Begin();
            return storyBoard;

        }
        /// <summary>
        /// Hàm tạo hiệu ứng hiện mờ
        /// </summary>
        /// <param name="control"></param>
        /// <param name="an"></param>
        /// <returns></returns>
        public static System.Windows.Media.Animation.Storyboard SetFadeAnimation(FrameworkElement control, CalvoVia.Appearance.Animation an,AnimationCompletedDelegate completeddelegate)
        {
            // A null element yields a null storyboard, so callers must check the result before
            // using it.
            if (control == null) return null;
          
            DoubleAnimation heightAnimation = new System.Windows.Media.Animation.DoubleAnimation();
            heightAnimation.From = an.From;
            heightAnimation.To = an.To;
            heightAnimation.Duration = new Duration(System.TimeSpan.FromSeconds(an.Duration));
            heightAnimation.AutoReverse = an.AutoReverse;
            if (an.Forever) heightAnimation.RepeatBehavior = RepeatBehavior.Forever;
            // The delegate is attached to the animation itself, not to the storyboard. With
            // Forever set the animation never completes, so the delegate is never raised.
            if (completeddelegate != null) heightAnimation.Completed += new EventHandler(completeddelegate);
            Storyboard.SetTarget(heightAnimation, control);
            // Opacity runs from an.From to an.To, normally in the 0 to 1 range; for example From
            // 0, To 1 fades the element in.
            Storyboard.SetTargetProperty(heightAnimation, new PropertyPath("UIElement.Opacity"));
            Storyboard storyBoard = new System.Windows.Media.Animation.Storyboard();
            storyBoard.Children.Add(heightAnimation);
            storyBoard.Begin();
            return storyBoard;
        }
        /// <summary>
        /// Only elements deriving from Control have a Foreground, so any other UIElement gets no
        /// animation and a null return.
        /// </summary>
        public static System.Windows.Media.Animation.Storyboard SetForeColorAnimation(UIElement control, CalvoVia.Appearance.Animation an)
        {
            
            Storyboard storyBoard = null;
            Control cntControl = control as Control;
            if(cntControl!=null)
            {
                ColorAnimation ColorAnimation = new ColorAnimation();
                // Both ends of the color animation come from the settings object, converted by
                // StyleHelper into WPF Color values.
                System.Windows.Media.Color fromColor = GalmeVo.WPF.StaticHelpers.StyleHelper.GetForeColor(an.FromColor);
                System.Windows.Media.Color toColor = GalmeVo.WPF.StaticHelpers.StyleHelper.GetForeColor(an.ToColor);
                // A new SolidColorBrush is assigned before animating so the animation drives a
                // brush owned by this control. This replaces whatever foreground brush the control
                // had.
                cntControl.Foreground = new SolidColorBrush(Colors.White);
                ColorAnimation.From = fromColor;
                ColorAnimation.To = toColor;
                ColorAnimation.Duration = new Duration(System.TimeSpan.FromSeconds(an.Duration));
                ColorAnimation.AutoReverse = an.AutoReverse;
                if (an.Forever) ColorAnimation.RepeatBehavior = RepeatBehavior.Forever;
                // The animation targets the brush object, and the property path is the brush's own
                // Color property rather than a property of the control.
                Storyboard.SetTarget(ColorAnimation, cntControl.Foreground);
                Storyboard.SetTargetProperty(ColorAnimation, new PropertyPath("Color"));
                storyBoard = new System.Windows.Media.Animation.Storyboard();
                storyBoard.Children.Add(ColorAnimation);
                storyBoard.Begin();
            }
            // Returns null when the element is not a Control, and the started storyboard
            // otherwise.
            return storyBoard;
            
        }
        /// <summary>
        /// Same flow as SetForeColorAnimation, but applied to the Background brush; non-Control
        /// elements again return null.
        /// </summary>
        public static System.Windows.Media.Animation.Storyboard SetBackColorAnimation(UIElement control, CalvoVia.Appearance.Animation an)
        {
          
            Storyboard storyBoard = null;
            Control cntControl = control as Control;
            if (cntControl != null)
            {
                ColorAnimation ColorAnimation = new ColorAnimation();
                System.Windows.Media.Color fromColor = GalmeVo.WPF.StaticHelpers.StyleHelper.GetForeColor(an.FromColor);
                System.Windows.Media.Color toColor = GalmeVo.WPF.StaticHelpers.StyleHelper.GetForeColor(an.ToColor);
                // The fresh brush replaces the control's existing background, so the original
                // background is not restored when the animation ends.
                cntControl.Background = new SolidColorBrush(Colors.White);
                ColorAnimation.From = fromColor;
                ColorAnimation.To = toColor;
                ColorAnimation.Duration = new Duration(System.TimeSpan.FromSeconds(an.Duration));
                ColorAnimation.AutoReverse = an.AutoReverse;
                if (an.Forever) ColorAnimation.RepeatBehavior = RepeatBehavior.Forever;
                // The storyboard's target is the newly assigned Background brush instance.
                Storyboard.SetTarget(ColorAnimation, cntControl.Background);
                Storyboard.SetTargetProperty(ColorAnimation, new PropertyPath("Color"));
                storyBoard = new System.Windows.Media.Animation.Storyboard();
                storyBoard.Children.Add(ColorAnimation);
                storyBoard.Begin();
            }
            return storyBoard;
        }
        /// <summary>
        /// Scales an element uniformly by animating ScaleX and ScaleY of a new ScaleTransform.
        /// an.From and an.To are scale factors: From 1, To 1.5 grows the element by half.
        /// </summary>
        public static System.Windows.Media.Animation.Storyboard SetSizeAnimation(UIElement control, CalvoVia.Appearance.Animation an, AnimationCompletedDelegate completeddelegate)
        {

            System.Windows.Media.Animation.Storyboard storyBoard = new System.Windows.Media.Animation.Storyboard();
            // Transform the origin to be at the center of the element
            
            ScaleTransform ScaleTransform = new ScaleTransform();
            // For a Control 200 wide and 100 high, the center is (100, 50), so scaling grows
            // outward from the middle.
            Control cntControl = control as Control;
            if (cntControl != null)
            {
                ScaleTransform.CenterX = cntControl.ActualWidth / 2;
                ScaleTransform.CenterY = cntControl.ActualHeight / 2;
            }
            // Image does not derive from Control, so it needs its own branch. For any other
            // UIElement the center stays at (0, 0) and scaling grows from the top-left corner.
            Image imgControl = control as Image;
            if (imgControl != null)
            {
                ScaleTransform.CenterX = imgControl.ActualWidth / 2;
                ScaleTransform.CenterY = imgControl.ActualHeight / 2;
            }
            // Replacing RenderTransform discards any existing transform on the element. Because
            // only the render transform changes, layout space is unaffected and neighbors do not
            // move.
            control.RenderTransform = ScaleTransform;
            DoubleAnimation DoubleAnimation;
            DoubleAnimation = new DoubleAnimation();
            DoubleAnimation.From = an.From;
            DoubleAnimation.To = an.To;
            DoubleAnimation.Duration = new Duration(System.TimeSpan.FromSeconds(an.Duration));
            DoubleAnimation.AutoReverse = an.AutoReverse;
            if (an.Forever) DoubleAnimation.RepeatBehavior = RepeatBehavior.Forever;
            
            // Both animations target the same transform instance, so X and Y stay in step.
            Storyboard.SetTarget(DoubleAnimation, control.RenderTransform);
            Storyboard.SetTargetProperty(DoubleAnimation, new PropertyPath("ScaleX"));
          
            storyBoard.Children.Add(DoubleAnimation);
            // A second, separate animation is needed because one DoubleAnimation can drive only
            // one property.
            DoubleAnimation = new DoubleAnimation();
            DoubleAnimation.From = an.From;
            DoubleAnimation.To = an.To;
            DoubleAnimation.Duration = new Duration(System.TimeSpan.FromSeconds(an.Duration));
            DoubleAnimation.AutoReverse = an.AutoReverse;
            if (an.Forever) DoubleAnimation.RepeatBehavior = RepeatBehavior.Forever;
            
            // The completion delegate is attached only to the ScaleY animation, so it runs once
            // rather than once per axis. Both animations share the same duration.
            if (completeddelegate != null) DoubleAnimation.Completed += new EventHandler(completeddelegate);

            Storyboard.SetTarget(DoubleAnimation, control.RenderTransform);
            Storyboard.SetTargetProperty(DoubleAnimation, new PropertyPath("ScaleY"));

            storyBoard.Children.Add(DoubleAnimation);
            
            storyBoard.Begin();
            return storyBoard;
        }
        /// <summary>
        /// Moves an element horizontally from an.From to an.To with the same two-bounce EaseOut
        /// used for the height bounce.
        /// </summary>
        public static System.Windows.Media.Animation.Storyboard SetBounceAnimation(UIElement control, CalvoVia.Appearance.Animation an)
        {
            DoubleAnimation DoubleAnimation = new System.Windows.Media.Animation.DoubleAnimation();
            DoubleAnimation.From = an.From;
            DoubleAnimation.To = an.To;
            DoubleAnimation.Duration = new Duration(System.TimeSpan.FromSeconds(an.Duration));
            DoubleAnimation.AutoReverse = an.AutoReverse;
            if (an.Forever) DoubleAnimation.RepeatBehavior = RepeatBehavior.Forever;
            BounceEase ease = new BounceEase();
            ease.EasingMode = EasingMode.EaseOut;
            ease.Bounces = 2;
            DoubleAnimation.EasingFunction = ease;
            Storyboard.SetTarget(DoubleAnimation, control);
            // Canvas.Left is an attached property that is honored only when the element's parent
            // is a Canvas. The parentheses tell the PropertyPath parser that this is an attached
            // property.
            Storyboard.SetTargetProperty(DoubleAnimation, new PropertyPath("(Canvas.Left)"));
            Storyboard storyBoard = new System.Windows.Media.Animation.Storyboard();
            storyBoard.Children.Add(DoubleAnimation);
            storyBoard.Begin();
            return storyBoard;
        }

        /// <summary>
        /// Rotates an element from an.From to an.To degrees. For example, From 0, To 360 with
        /// Forever set spins it continuously.
        /// </summary>
        public static System.Windows.Media.Animation.Storyboard SetRotateAnimation(UIElement control, CalvoVia.Appearance.Animation an)
        {
            DoubleAnimation DoubleAnimation = new System.Windows.Media.Animation.DoubleAnimation();
            DoubleAnimation.From = an.From;
            DoubleAnimation.To = an.To;
            DoubleAnimation.Duration = new Duration(System.TimeSpan.FromSeconds(an.Duration));
            DoubleAnimation.AutoReverse = an.AutoReverse;
            if (an.Forever) DoubleAnimation.RepeatBehavior = RepeatBehavior.Forever;
            // No CenterX or CenterY is set, so the rotation pivots on the element's top-left
            // corner.
            System.Windows.Media.RotateTransform rotateTransform = new System.Windows.Media.RotateTransform();
            rotateTransform.Angle = 0;
            // The new RotateTransform replaces any existing render transform, including one set by
            // SetSizeAnimation. Scale and rotation therefore cannot be combined through these
            // helpers.
            control.RenderTransform = rotateTransform;
            Storyboard.SetTargetProperty(DoubleAnimation, new PropertyPath("Angle"));
            Storyboard.SetTarget(DoubleAnimation, control.RenderTransform);
            Storyboard storyBoard = new System.Windows.Media.Animation.Storyboard();
            storyBoard.Children.Add(DoubleAnimation);
            storyBoard.Begin();
            return storyBoard;
        }
        /// <summary>
        /// Image-only variant of SetRotateAnimation that pivots on the image's center.
        /// </summary>
        public static System.Windows.Media.Animation.Storyboard SetRotateAnimationXY(Image control, CalvoVia.Appearance.Animation an)
        {
            DoubleAnimation DoubleAnimation = new System.Windows.Media.Animation.DoubleAnimation();
            DoubleAnimation.From = an.From;
            DoubleAnimation.To = an.To;
            DoubleAnimation.Duration = new Duration(System.TimeSpan.FromSeconds(an.Duration));
            DoubleAnimation.AutoReverse = an.AutoReverse;
            if (an.Forever) DoubleAnimation.RepeatBehavior = RepeatBehavior.Forever;
            System.Windows.Media.RotateTransform rotateTransform = new System.Windows.Media.RotateTransform();
            rotateTransform.Angle = 0;
            rotateTransform.Angle = 90;
            // The pivot is half the laid-out size: a 64 by 64 image rotates around (32, 32).
            // Before layout, ActualWidth and ActualHeight are 0, so the pivot falls back to the
            // corner.
            rotateTransform.CenterX = control.ActualWidth / 2;
            rotateTransform.CenterY = control.ActualHeight / 2;
            control.RenderTransform = rotateTransform;
            Storyboard.SetTargetProperty(DoubleAnimation, new PropertyPath("Angle"));
            Storyboard.SetTarget(DoubleAnimation, control.RenderTransform);
            Storyboard storyBoard = new System.Windows.Media.Animation.Storyboard();
            storyBoard.Children.Add(DoubleAnimation);
            storyBoard.Begin();
            return storyBoard;

        }

        /// <summary>
        /// The signature matches EventHandler, which lets the fade and size methods wrap it with
        /// new EventHandler(...) and attach it to an animation's Completed event.
        /// </summary>
        public delegate void AnimationCompletedDelegate(object sender, System.EventArgs e);
        
    }
}
