/*
 * A user control that draws a bordered rectangle around the presentation object of a
 * MainPage.StarObj. IsSelected shows or hides the border by restoring or zeroing the stroke
 * thickness saved at construction. Update sets the border colour and hit testing from RedMode.
 * SetMeasures sizes, positions and layers the control from the object's bounds plus padding.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace GalmeVo.WPF.Presentation.Controls
{
  public partial class DragRectangle : UserControl
  {
    bool showborder;
    double origstroke;

    public bool RedMode { get; set; }
    
    public DragRectangle(bool showborderIn)
    {
      InitializeComponent();
      showborder = showborderIn;
      // This must be read before IsSelected is set to false below, because that zeroes the
      // thickness and the original value would be lost.
      origstroke = Rectangle1.StrokeThickness;
      IsSelected = false;

    }


    bool isselected;
    public bool IsSelected
    {
      get { return isselected; }
      set
      {
        isselected = value;
        if (isselected)
        {
          Rectangle1.StrokeThickness = origstroke;          
        }
        else
        {
          Rectangle1.StrokeThickness = 0;
        }
      }
    }


    public void Update(MainPage.StarObj starobj)
    {
      if (RedMode)
      {
        Rectangle1.Stroke = new SolidColorBrush(Colors.Red);
        // In red mode the control takes no mouse hits, so input reaches whatever lies beneath it.
        this.IsHitTestVisible = false;
      }
      else
      {
        Rectangle1.Stroke = new SolidColorBrush(Colors.Blue);
        this.IsHitTestVisible = true;
      }
    }

    public void SetMeasures(MainPage.StarObj starobj, bool setmargin, bool layoutObjsInFront)
    {
      // The padding is split evenly around the object. With 12, the control is 12 larger and
      // shifted 6 up and left. An object under 30 in either dimension gets 6 and is shifted 3.
      int padding = 12;
      if (starobj.PresObj.Width < 30 || starobj.PresObj.Height < 30)
        padding = 6;

      // We only correct the ZIndex if we are in runtime mode.
      // Otherwise it could overlap the ResultContainer control.
      layoutObjsInFront = layoutObjsInFront && starobj.StarMainPage.StarSettings.DesignerMode != VelnoNia.PresInterfaces.EDesignerMode.Designer;

      if (layoutObjsInFront && starobj.PresObj.isLayoutObject)
      {
        //Keep Laout Objects on top. 
        Panel.SetZIndex(this, 32766);
      }
      else
      {
        Panel.SetZIndex(this, starobj.PresObj.ZIndex);
      }

      // If the padded size is 1 or less, the current Width or Height is left as it is.
      if (starobj.PresObj.Width + padding > 1)
        this.Width = starobj.PresObj.Width + padding;
      if (starobj.PresObj.Height + padding > 1)
        this.Height = starobj.PresObj.Height + padding;

      // For example, Left 10, Top 4 and padding 12 give a left of 4 and a top of -2. The top is
      // then clamped to 0 so the margin is never negative.
      double left = starobj.PresObj.Left - padding / 2;
      double top = starobj.PresObj.Top - padding / 2;
      if (top < 0)      
        top = 0;
      if (left < 0)      
        left = 0;

      if (left >= 0 && top >= 0)
        this.Margin = new Thickness(left, top, 0, 0);
    }


    private void rect_MouseEnter(object sender, MouseEventArgs args)
    {

    }

  }

}
