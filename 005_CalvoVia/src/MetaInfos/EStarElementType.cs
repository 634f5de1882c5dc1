/*
 * Element kinds 0 to 4; Normal, Reference and Comment use the same numbers 0 to 2 as
 * EElementType's members.
 */
namespace CalvoVia.MetaInfos
{
    public enum EStarElementType 
    {
            Normal,
            Reference,
            Comment,
            Variable,
            VisualOnly = 4
    }
}
