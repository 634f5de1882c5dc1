// Stand-in for Syncfusion.UI.Xaml.TreeView (SfTreeView and its nodes): node bookkeeping and the members the
// program's code and XAML use; no drawing.
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Syncfusion.UI.Xaml.TreeView.Engine;

namespace Syncfusion.UI.Xaml.TreeView
{
    public enum SelectionMode
    {
        None,
        Single,
        Multiple,
        Extended
    }

    /// <summary>A tree view stand-in: builds its nodes from the items source and the child property.</summary>
    public class SfTreeView : ItemsControl, IDisposable
    {
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(nameof(SelectedItem), typeof(object), typeof(SfTreeView), new PropertyMetadata(null));
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public static readonly DependencyProperty SelectionModeProperty = DependencyProperty.Register(nameof(SelectionMode), typeof(SelectionMode), typeof(SfTreeView), new PropertyMetadata(SelectionMode.Single));
        public SelectionMode SelectionMode { get => (SelectionMode)GetValue(SelectionModeProperty); set => SetValue(SelectionModeProperty, value); }
        public static readonly DependencyProperty ChildPropertyNameProperty = DependencyProperty.Register(nameof(ChildPropertyName), typeof(string), typeof(SfTreeView), new PropertyMetadata(null));
        public string ChildPropertyName { get => (string)GetValue(ChildPropertyNameProperty); set => SetValue(ChildPropertyNameProperty, value); }
        public static readonly DependencyProperty SelectionForegroundColorProperty = DependencyProperty.Register(nameof(SelectionForegroundColor), typeof(Brush), typeof(SfTreeView), new PropertyMetadata(null));
        public Brush SelectionForegroundColor { get => (Brush)GetValue(SelectionForegroundColorProperty); set => SetValue(SelectionForegroundColorProperty, value); }

        public ObservableCollection<object> SelectedItems { get; } = new ObservableCollection<object>();

        private TreeViewNodeCollection rtNodes;

        /// <summary>The root nodes, made from the items; made anew when the items change.</summary>
        public TreeViewNodeCollection Nodes
        {
            get
            {
                if (rtNodes == null)
                {
                    rtNodes = new TreeViewNodeCollection();
                    foreach (var item in Items)
                    {
                        rtNodes.Add(CreateNode(item, 0, null));
                    }
                }
                return rtNodes;
            }
        }

        protected override void OnItemsChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            rtNodes = null;
        }

        /// <summary>
        /// This stub never raises this event or the expanded and collapsed events below, whereas
        /// SfTreeView raises them when the selection changes or a node is expanded or collapsed.
        /// </summary>
        public event EventHandler<ItemSelectionChangedEventArgs> SelectionChanged;

        public event EventHandler<NodeExpandedCollapsedEventArgs> NodeExpanded;

        public event EventHandler<NodeExpandedCollapsedEventArgs> NodeCollapsed;

        private TreeViewNode CreateNode(object item, int level, TreeViewNode parent)
        {
            var node = new TreeViewNode { Content = item, Level = level, ParentNode = parent };
            if (!string.IsNullOrEmpty(ChildPropertyName) && item?.GetType().GetProperty(ChildPropertyName)?.GetValue(item) is IEnumerable children)
            {
                foreach (var child in children)
                {
                    node.ChildNodes.Add(CreateNode(child, level + 1, node));
                }
            }
            return node;
        }

        /// <summary>
        /// Does nothing in this stub, whereas SfTreeView scrolls the tree so that the node comes
        /// into view.
        /// </summary>
        public void BringIntoView(TreeViewNode node, bool canExpand, bool canSelect, ScrollToPosition scrollToPosition)
        {
        }

        public void Dispose()
        {
            SelectedItems.Clear();
        }
    }

    public class ItemSelectionChangedEventArgs : EventArgs
    {
        public IList<object> AddedItems { get; set; } = new List<object>();

        public IList<object> RemovedItems { get; set; } = new List<object>();
    }

    public class NodeExpandedCollapsedEventArgs : EventArgs
    {
    }
}

namespace Syncfusion.UI.Xaml.TreeView.Engine
{
    /// <summary>A node of a tree view.</summary>
    public class TreeViewNode
    {
        public TreeViewNode()
        {
            ChildNodes = new TreeViewNodeCollection();
        }

        public object Content { get; set; }

        public int Level { get; set; }

        public TreeViewNode ParentNode { get; set; }

        public bool IsExpanded { get; set; }

        public TreeViewNodeCollection ChildNodes { get; }

        public bool HasChildNodes => ChildNodes.Count > 0;
    }

    public class TreeViewNodeCollection : ObservableCollection<TreeViewNode>
    {
    }
}
