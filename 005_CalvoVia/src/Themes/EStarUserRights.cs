/*
 * Lists user right levels; NoRights, Read and Write alias None, ReadOnly and ReadWrite.
 */
namespace CalvoVia.Themes
{
    public enum EStarUserRights
    {
        ReadOnly,
        ReadWrite,
        None,
        Hide,
        Admin = 4,
        Invalid = 5,
        NoRights = None,
        Public = 7,
        Read = ReadOnly,
        Reports = 9,
        Write = ReadWrite
    }
}
