/*
 * Menu group kinds 0 to 3, plus Horizontal at 4.
 */
namespace CalvoVia.Project
{
    public enum EMenuGroupType
    {
        Default,Individual,Dimension,Subset, Horizontal = 4
    }
}
