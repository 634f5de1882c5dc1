namespace CalvoVia.MetaInfos
{
    /// <summary>
    /// None is 0; new directions belong after SuccessorSibling.
    /// </summary>
    public enum EStarTreeSpec
    {
        None, Predecessor, Successor, Ancestor, PredecessorSibling, SuccessorSibling, All = 6, EStarTreeSpec_Default = 7, EStarTreeSpec_Predecessor = 8, EStarTreeSpec_Successor = 9, NONE = None, PREDECESSORS = 11, PREDECESSORSIBLING = PredecessorSibling, SUCCESSORS = 13, SUCCESSORSIBLING = SuccessorSibling, none = None, predecessor_siblings = 15, predecessors = PREDECESSORS, successor_siblings = 16, successors = SUCCESSORS
    }
}
