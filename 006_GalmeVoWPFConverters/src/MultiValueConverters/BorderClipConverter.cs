/*
 * Builds a rounded-rectangle clip geometry from a border's size, corner radius and thickness.
 * Convert checks the bound values and falls back to zero radius and thickness when they are
 * missing. GetRoundRectangle then sizes one arc rectangle per corner, shrinks corners whose arcs
 * would overlap, and traces them clockwise into a frozen StreamGeometry.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Geometry = System.Windows.Media.Geometry;

namespace GalmeVo.WPF.Converters.MultiValueConverters
{
  /// <summary>
  ///   Converter used for defining clipping path for a border.
  /// </summary>
  public class BorderClipConverter : IMultiValueConverter
  {
    #region Methods and Implement 

    #region Methods

    /// <summary>
    /// Expects values as width, height, and optionally CornerRadius then Thickness; the thickness
    /// is read only when a CornerRadius is present.
    /// </summary>
    public object Convert(
      object[] values,
      Type targetType,
      object parameter,
      CultureInfo culture)
    {
      if (values.Length > 1)
      {
        if (values[0] is double)
        {
          var width = (double) values[0];
          if (values[1] is double)
          {
            var height = (double) values[1];

            // Below one unit in either direction nothing visible is left, so the element is
            // clipped away entirely.
            if (width < 1 || height < 1)
            {
              return Geometry.Empty;
            }

            var cR = new CornerRadius();
            var bT = new Thickness();

            if (2 < values.Length && values[2] is CornerRadius)
            {
              cR = (CornerRadius) values[2];

              if (3 < values.Length && values[3] is Thickness)
              {
                bT = (Thickness) values[3];
              }
            }

            var geometry = GetRoundRectangle(new Rect(0, 0, width, height), bT, cR);
            // Freezing makes the geometry read-only, so WPF can share it without tracking changes.
            geometry.Freeze();

            return geometry;
          }
        }
      }

      // Returned when width or height is missing or not a double, so the binding uses its fallback
      // instead of a clip.
      return DependencyProperty.UnsetValue;
    }

    public object[] ConvertBack(
      object value,
      Type[] targetTypes,
      object parameter,
      CultureInfo culture) =>
      throw new NotImplementedException();

    #endregion

    private static Geometry GetRoundRectangle(Rect baseRect, Thickness borderThickness, CornerRadius cornerRadius)
    {
      // double.Epsilon is the smallest positive double, so each "less than epsilon" test below
      // turns zero and negative values into exactly 0.
      const double epsilon = double.Epsilon;

      //validate the corner radiuses
      if (cornerRadius.TopLeft < epsilon) cornerRadius.TopLeft = 0;
      if (cornerRadius.TopRight < epsilon) cornerRadius.TopRight = 0;
      if (cornerRadius.BottomLeft < epsilon) cornerRadius.BottomLeft = 0;
      if (cornerRadius.BottomRight < epsilon) cornerRadius.BottomRight = 0;

      //the scaled BorderThickness for this element's actual size
      var left = borderThickness.Left * 0.5;
      if (left < epsilon) left = 0;

      var top = borderThickness.Top * 0.5;
      if (top < epsilon) top = 0;

      var right = borderThickness.Right * 0.5;
      if (right < epsilon) right = 0;

      var bottom = borderThickness.Bottom * 0.5;
      if (bottom < epsilon) bottom = 0;

      //the curve rectangles for 4 corners
      var rectT = new Rect(
        baseRect.Location.X,
        baseRect.Location.Y,
        Math.Max(0, cornerRadius.TopLeft - left),
        Math.Max(0, cornerRadius.TopLeft - right));

      var rectR = new Rect(
        baseRect.Location.X + baseRect.Width - cornerRadius.TopRight + right,
        baseRect.Location.Y,
        Math.Max(0, cornerRadius.TopRight - right),
        Math.Max(0, cornerRadius.TopRight - top));

      var rectB = new Rect(
        baseRect.Location.X + baseRect.Width - cornerRadius.BottomRight + right,
        baseRect.Location.Y + baseRect.Height - cornerRadius.BottomRight + bottom,
        Math.Max(0, cornerRadius.BottomRight - right),
        Math.Max(0, cornerRadius.BottomRight - bottom));

      var rectL = new Rect(
        baseRect.Location.X,
        baseRect.Location.Y + baseRect.Height - cornerRadius.BottomLeft + bottom,
        Math.Max(0, cornerRadius.BottomLeft - left),
        Math.Max(0, cornerRadius.BottomLeft - bottom));

      /*
             * The following logic is to make sure that each of the curved rectangle does not overlap with each other.
             * If there is an overlap, the ratio between not overlap of two rectangle is used the "ratio to resize" all the rectangle.
             */
      //check vertical overlap
      if (rectT.Right > rectR.Left)
      {
        // The overlap is shared by the two corners' widths. Example: width 30 with radii 20 and no
        // border gives rectT at 0–20 and rectR at 10–30; the ratio is 20/(20+20)*30 = 15, so each
        // corner gets 15 units.
        var ratio = rectT.Width / (rectT.Width + rectR.Width) * baseRect.Width;
        rectT = new Rect(rectT.Location.X, rectT.Location.Y, ratio, rectT.Height);
        rectR = new Rect(
          baseRect.Left + ratio,
          rectR.Location.Y,
          Math.Max(0, baseRect.Width - ratio),
          rectR.Height);
      }

      if (rectR.Bottom > rectB.Top)
      {
        // The same sharing, applied along the height to the right-side corners.
        var ratio = rectR.Height / (rectR.Height + rectB.Height) * baseRect.Height;
        rectR = new Rect(rectR.Location.X, rectR.Location.Y, rectR.Width, ratio);
        rectB = new Rect(
          rectB.Location.X,
          baseRect.Top + ratio,
          rectB.Width,
          Math.Max(0, baseRect.Height - ratio));
      }

      //check horizontal overlap
      if (rectB.Left < rectL.Right)
      {
        // Shares the width between the bottom corners when they overlap.
        var ratio = rectL.Width / (rectL.Width + rectB.Width) * baseRect.Width;
        rectL = new Rect(rectL.Location.X, rectL.Location.Y, ratio, rectL.Height);
        rectB = new Rect(
          baseRect.Left + ratio,
          rectB.Location.Y,
          Math.Max(0, baseRect.Width - ratio),
          rectB.Height);
      }

      if (rectL.Top < rectT.Bottom)
      {
        // Shares the height between the left corners when they overlap.
        var ratio = rectT.Height / (rectT.Height + rectL.Height) * baseRect.Height;
        rectT = new Rect(rectT.Location.X, rectT.Location.Y, rectT.Width, ratio);
        rectL = new Rect(
          rectL.Location.X,
          baseRect.Top + ratio,
          rectL.Width,
          Math.Max(0, baseRect.Height - ratio));
      }

      //draw the rounded rectangle
      var geometry = new StreamGeometry();

      using (var context = geometry.Open())
      {
        // The figure starts at the lower-left point of the top-left arc. Filled and closed, it
        // runs clockwise as arc, line, arc, line, and the closing segment draws the last straight
        // edge.
        context.BeginFigure(rectT.BottomLeft, true, true);

        // The arc radii are the corner rectangle's size, so a corner of size 0 becomes a sharp
        // corner.
        context.ArcTo(rectT.TopRight, rectT.Size, 0, false, SweepDirection.Clockwise, true, true);

        context.LineTo(rectR.TopLeft, true, true);

        context.ArcTo(rectR.BottomRight, rectR.Size, 0, false, SweepDirection.Clockwise, true, true);

        context.LineTo(rectB.TopRight, true, true);

        context.ArcTo(rectB.BottomLeft, rectB.Size, 0, false, SweepDirection.Clockwise, true, true);

        context.LineTo(rectL.BottomRight, true, true);

        context.ArcTo(rectL.TopLeft, rectL.Size, 0, false, SweepDirection.Clockwise, true, true);
      }

      return geometry;
    }

    #endregion
  }
}
