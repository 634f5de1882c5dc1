/*
 * Themes 0 to 5; the zero default is Default, while None is 5.
 */
namespace CalvoVia.Project
{
    public enum EStarLightTheme 
    {
            Default,
            Orange,
            WhistlerBlue,
            Office2010Blue,
            Office2010Silver,
            None
    }
}
