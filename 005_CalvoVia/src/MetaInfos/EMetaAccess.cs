/*
 * Access levels where default(EMetaAccess), which is 0, is ReadWrite rather than None (2).
 */
namespace CalvoVia.MetaInfos
{
    public enum EMetaAccess
    {
        ReadWrite,
        Read,
        None
    }
}
