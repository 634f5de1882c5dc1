/*
 * Declares a parameterless callback type that returns a bool.
 */
namespace GalmeVo.WPF.Presentation.Controls
{
    public delegate bool CallAssureDataDelegate();
}
