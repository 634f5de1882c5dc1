/*
 * Radial gauge shapes numbered 0 to 18, with no gaps or shared values.
 */
namespace CalvoVia.Controls.Tacho
{
public enum ERadialGaugeType
    {
            Full,
            VerticalHalf,
            HorizontalHalf,
            QuarterLeftTop,
            QuarterRightTop,
            VerticalHalfLeft,
            HorizontalHalfBottom,
            QuarterLeftBottom,
            QuarterRightBottom,
            /// <summary>
            /// Arc = 9 continues the count after QuarterRightBottom (8), and the DEG names run 10
            /// to 18, so a member inserted before Arc would share a number with it.
            /// </summary>
            Arc = 9,
            DEG090GT = 10,
            DEG090LB = 11,
            DEG090LT = 12,
            DEG090RT = 13,
            DEG180 = 14,
            DEG180GT = 15,
            DEG180LT = 16,
            DEG180RT = 17,
            DEG270 = 18
    }
}
