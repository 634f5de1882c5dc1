/*
 * Element kinds 0 to 2, numbered the same way as EStarElementType's first three members.
 */
namespace CalvoVia.Project
{
    public enum EElementType
    {
        Standard,
        Reference,
        Comment
    }
}
