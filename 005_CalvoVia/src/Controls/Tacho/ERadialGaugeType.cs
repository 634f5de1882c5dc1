namespace CalvoVia.Controls.Tacho
{
/// <summary>
/// Full is 0; the other layouts take 1 to 8 in the order written, so insert new ones only at the
/// end.
/// </summary>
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
            QuarterRightBottom
    }
}
