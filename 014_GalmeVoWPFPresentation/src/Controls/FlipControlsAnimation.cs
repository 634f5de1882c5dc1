/*
 * Stores a duration, a flip-after mode and an optional completion callback, and takes two elements
 * through Start. Its handlers are meant to be attached to storyboard completion events. The flip
 * handler reveals the second element, and the fade handler collapses it before notifying the
 * caller.
 */
using System;
using System.Windows;
using GalmeVo.WPF.CommonControls.Controls.Common;
using System.Windows.Controls;

namespace GalmeVo.WPF.Presentation.Controls
{
  public class FlipControlsAnimation
  {
    FrameworkElement ctrl1, ctrl2;
    Grid grid1, grid2;
    EFlipAfter flipafter;
    double duration;
    StoryBoardAnimation.AnimationCompletedDelegate delegatecompleted;

    public enum EFlipAfter { None, SizeAway, FadeAway };

    public FlipControlsAnimation(double durationIn, EFlipAfter flipafterIn, StoryBoardAnimation.AnimationCompletedDelegate delgateIn)
    {
      duration = durationIn;
      flipafter = flipafterIn;
      delegatecompleted = delgateIn;
    }

    public void ToggleAnimationFlipCompleted1(object sender, EventArgs e)
    {
      // When no second element was given, grid2 is shown instead.
      if (ctrl2 != null)
        ctrl2.Visibility = Visibility.Visible;
      else
        grid2.Visibility = Visibility.Visible; 

    }

    public void ToggleAnimationFadeCompleted(object sender, EventArgs e)
    {
      if (ctrl2 != null)
        ctrl2.Visibility = Visibility.Collapsed;
      if (grid2 != null)
        grid2.Visibility = Visibility.Collapsed; 

      // The callback is optional and runs only after the collapse, so it sees the final
      // visibility.
      if (delegatecompleted != null)
        delegatecompleted(sender, e);
    }

    public void ToggleAnimationFlipCompleted2(object sender, EventArgs e)
    {
    }

    void StartIt()
    {

    }

    public void Start(FrameworkElement c1, FrameworkElement c2)
    {
      ctrl1 = c1;
      ctrl2 = c2;
      StartIt();
    }

    public void Stop()
    {

    }

  }
}
