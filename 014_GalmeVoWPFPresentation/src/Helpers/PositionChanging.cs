/*
 * Two values, Left and Top, naming which position coordinate is changing.
 */
namespace GalmeVo.WPF.Presentation.Helpers
{
    public enum PositionChanging
    {
        Left,
        Top
    }
}
