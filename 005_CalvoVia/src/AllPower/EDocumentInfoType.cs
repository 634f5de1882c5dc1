/*
 * Two values, DocumentExists (0) and DocumentDependencies (1), with no behavior.
 */
namespace CalvoVia.AllPower
{
    public enum EDocumentInfoType
    {
        DocumentExists,
        DocumentDependencies
    }
}
