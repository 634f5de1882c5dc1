/*
 * Subset restrictions 0 to 4; NoRestriction is an alias of None, which is a different value from
 * All (4).
 */
namespace CalvoVia.MetaInfos
{
      public enum EStarSubsetElementRestriction
    {
        None,
        Leaves,
        NonLeaves,
        LeavesWithoutReferences,
        All = 4,
        NoRestriction = None
    }
}
