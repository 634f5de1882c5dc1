namespace GalmeVo.WPF.StaticHelpers
{
    /// <summary>
    /// The gradient presets that Gradients.GetLinearGradient offers by name.
    /// </summary>
    public enum EGradientStyleStarLight
    {
        Default,
        Gray,
        White,
        Orange
    }
}
