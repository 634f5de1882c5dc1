/*
 * Colour styles 0 to 5; default(EColorStyle) is Custom, not Undefined (5).
 */
namespace CalvoVia.Project
{
   public enum EColorStyle
    {
        Custom,
        White,
        Gray,
        Orange,
        OfficeBlue,
        Undefined
    }
}
