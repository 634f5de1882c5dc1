/*
 * Declares one call that sets a document tool bar up for relational tables.
 */
namespace VelnoNia.CtrlInterfaces
{
    public interface IDocumentToolBar
    {
        void InitForRelationalTable();
    }
}
