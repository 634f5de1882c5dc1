namespace CalvoVia.MetaInfos
{
    /// <summary>
    /// None is 0; new directions belong after SuccessorSibling.
    /// </summary>
    public enum EStarTreeSpec
    {
        None, Predecessor, Successor, Ancestor, PredecessorSibling, SuccessorSibling
    }
}
