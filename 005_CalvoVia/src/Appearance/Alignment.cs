/*
 * Gradient alignment targets, number format positions and gradient styles, all plain enums with no
 * behavior.
 */
namespace CalvoVia.Appearance
{
    public enum EGradientAlignment
    {
        Default,
        Element,
        Form,
        Container,
        Client
    }
    public enum ENumberFormatPosition
    {
        None,
        AsPrefix,
        AsPostfix,
        /// <summary>
        /// Prefix (3) and Suffix (4) are values separate from AsPrefix (1) and AsPostfix (2), so
        /// code that checks one pair does not match the other.
        /// </summary>
        Prefix = 3,
        Suffix = 4
    }
    /// <summary>
    /// Default (0) and None (1) are different values. The implicit members count 0 to 40, ending
    /// with HorizontalSmall, and the explicit ones continue from DiagonalLeft (41) to Uniform (51)
    /// without shared values.
    /// </summary>
    public enum EGradientStyle
    {
        Default, None, Vertical, Horizontal, BackwardDiagonal, ForwardDiagonal, 
        HorizontalBump, VerticalBump, Circular, Rectangular, Elliptical,
        GlassTop20, GlassTop37, GlassTop50, GlassBottom20, GlassBottom37, GlassBottom50,
        GlassLeft20, GlassLeft37, GlassLeft50, GlassRight20, GlassRight37, GlassRight50,
        GlassTop20Bright, GlassTop37Bright, GlassTop50Bright, GlassBottom20Bright, GlassBottom37Bright, GlassBottom50Bright,
        GlassLeft20Bright, GlassLeft37Bright, GlassLeft50Bright, GlassRight20Bright, GlassRight37Bright, GlassRight50Bright,
        HorizontalWithGlassTop50, VerticalWithGlassRight50, HorizontalWithGlassBottom50, VerticalWithGlassLeft50, VerticalSmall, HorizontalSmall,
        DiagonalLeft = 41,
        DiagonalRight = 42,
        FromCenter = 43,
        LeftToRight = 44,
        LeftToRightLowerLeftUpper = 45,
        LeftToRightUpperLeftDown = 46,
        Middle = 47,
        TopToBottom = 48,
        TwoStepLeftToRight = 49,
        TwoStepUpDown = 50,
        Uniform = 51
    }
}
