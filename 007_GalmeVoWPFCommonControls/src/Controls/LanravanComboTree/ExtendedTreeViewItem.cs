using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace GalmeVo.WPF.CommonControls.Controls.LanravanComboTree
{
    /// <summary>
    /// Tree item of the ExtendedTreeView. A left mouse-up on the item or on any item below it is
    /// raised as OnHierarchyMouseUp, so the tree hears it once per click.
    /// </summary>
    public class ExtendedTreeViewItem : TreeViewItem
    {
        public event MouseEventHandler OnHierarchyMouseUp;

        /// <summary>
        /// Creates an item whose selection follows the IsSelected property of its data item.
        /// </summary>
        public static ExtendedTreeViewItem CreateItemWithBinding()
        {
            var item = new ExtendedTreeViewItem();
            item.SetBinding(IsSelectedProperty, new Binding("IsSelected") { Mode = BindingMode.TwoWay });
            return item;
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            var childItem = CreateItemWithBinding();
            childItem.OnHierarchyMouseUp += OnChildItemMouseLeftButtonUp;
            return childItem;
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            // The innermost item raises the event once; its parents only forward it.
            if (!e.Handled)
            {
                e.Handled = true;
                OnHierarchyMouseUp?.Invoke(this, e);
            }
        }

        private void OnChildItemMouseLeftButtonUp(object sender, MouseEventArgs e)
        {
            OnHierarchyMouseUp?.Invoke(sender, e);
        }
    }
}
