/*
 * A TreeView whose generated item containers are ExtendedTreeViewItems; each container's
 * OnHierarchyMouseUp is passed on through the tree's own OnHierarchyMouseUp event, with the tree
 * as sender, so listeners subscribe once on the tree rather than on every item.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GalmeVo.WPF.CommonControls.Controls.LanravanComboTree
{
    public class ExtendedTreeView : TreeView
    {
        public event MouseEventHandler OnHierarchyMouseUp;

        protected override DependencyObject GetContainerForItemOverride()
        {
            var extendedTreeViewItem = ExtendedTreeViewItem.CreateItemWithBinding();
            extendedTreeViewItem.OnHierarchyMouseUp += OnChildItemMouseLeftButtonUp;
            return extendedTreeViewItem;
        }

        private void OnChildItemMouseLeftButtonUp(object sender, MouseEventArgs e)
        {
            if (this.OnHierarchyMouseUp != null)
            {
                this.OnHierarchyMouseUp(this, e);
            }
        }
    }
}
