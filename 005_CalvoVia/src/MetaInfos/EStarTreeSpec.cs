/*
 * Tree directions 0 to 6 plus aliases; predecessors and successors chain through PREDECESSORS and
 * SUCCESSORS to 1 and 2.
 */
namespace CalvoVia.MetaInfos
{
    public enum EStarTreeSpec
    {
        /// <summary>
        /// Only Ancestor (3) and All (6) have no alias.
        /// </summary>
        None, Predecessor, Successor, Ancestor, PredecessorSibling, SuccessorSibling, All = 6, EStarTreeSpec_Default = None, EStarTreeSpec_Predecessor = Predecessor, EStarTreeSpec_Successor = Successor, NONE = None, PREDECESSORS = Predecessor, PREDECESSORSIBLING = PredecessorSibling, SUCCESSORS = Successor, SUCCESSORSIBLING = SuccessorSibling, none = None, predecessor_siblings = PredecessorSibling, predecessors = PREDECESSORS, successor_siblings = SuccessorSibling, successors = SUCCESSORS
    }
}
