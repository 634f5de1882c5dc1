/*
 * Enumerates tree navigation and expansion actions, numbered from zero in declaration order.
 */
namespace BelveRio.Helpers
{
    public enum ETreeAction : int
    {
        SelectFirstTreeNodeLevel = 0,
        SelectPreviousTreeNode,
        SelectPreviousTreeNodeParent,
        SelectNextTreeNode,
        SelectNextTreeNodeChild,
        ExpandAll,
        Expand,
    }
}
