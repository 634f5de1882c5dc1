/*
 * Pairs a single-document panel with its star object and an IsActual flag.
 */
using VelnoNia.PresInterfaces;

namespace VelnoNia
{
    public interface ISingleDocPanelAndStarObj
    {
        IDocumentViewControl DocPanelSingle { get; set; }
        IStarObj SingleStarObj { get; set; }
        bool IsActual { get; set; }
    }
}
