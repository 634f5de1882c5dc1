using CalvoVia.MetaInfos;
using GalmeVo.WPF.CommonControls.Models;
using GalmeVo.WPF.CommonControls.Helpers;
using VelnoNia;
using VelnoNia.PresInterfaces;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Data;

namespace GalmeVo.WPF.CommonControls.Controls.Common
{
    /// <summary>
    /// A dimension's elements as a tree (the nodes of ComboTreeViewModel, each element under its parent);
    /// the page object reads and sets the selection by the element's index in the dimension.
    /// </summary>
    public class ComboTree : UserControl
    {
        private readonly TreeView _tree = new TreeView();
        private List<StarElement> _elements = new List<StarElement>();
        private StarElement _selected;

        public ComboTreeViewModel ViewModel { get; } = new ComboTreeViewModel();

        public ComboTree()
        {
            // Each node lists its Children through the same template, so the tree shows every
            // depth.
            var template = new HierarchicalDataTemplate { ItemsSource = new Binding(nameof(Model.Children)) };
            template.VisualTree = new FrameworkElementFactory(typeof(TextBlock));
            template.VisualTree.SetBinding(TextBlock.TextProperty, new Binding(nameof(Model.Title)));
            _tree.ItemTemplate = template;
            // A click stores the node's StarElement; a node holding any other item clears the
            // selection.
            _tree.SelectedItemChanged += (s, e) => _selected = (e.NewValue as Model)?.Item as StarElement;
            Content = _tree;
        }

        /// <summary>
        /// -1 when nothing is selected or the selected element is not in the current dimension.
        /// </summary>
        public int SelectedIndex => _selected == null ? -1 : _elements.IndexOf(_selected);

        public StarElement SelectedStarElement
        {
            get => _selected;
            set
            {
                _selected = value;
                // Every node at every depth is checked, so only the matching node stays marked;
                // null unmarks all.
                foreach (Model model in Flatten(ViewModel.Items))
                {
                    model.IsSelected = Equals(model.Item, value);
                }
            }
        }

        public Task FillUserControl(IStarObj starObj, IItemsObj itemsObj, StarDim starDim, IWcfConnector wcf)
        {
            _elements = starDim?.Elements ?? new List<StarElement>();
            // Elements with no parent, or whose parent is outside this dimension, become roots.
            // For example, A, B under A, and C under an outside X gives roots A and C.
            ViewModel.Items = _elements.Where(e => e.Parent == null || !_elements.Contains(e.Parent)).Select(BuildModel).ToList();
            _tree.ItemsSource = ViewModel.Items;
            // Preselects the element whose caption equals BaseText, ignoring case, else the first;
            // empty dimension gives null.
            SelectedStarElement = _elements.FirstOrDefault(e => string.Equals(e.Caption, itemsObj?.BaseText, StringComparison.OrdinalIgnoreCase)) ?? _elements.FirstOrDefault();
            IsEnabled = _elements.Count > 0;
            return Task.CompletedTask;
        }

        private Model BuildModel(StarElement element)
        {
            // Children are found by reference equality with the parent instance.
            var children = _elements.Where(e => e.Parent == element).Select(BuildModel).ToList();
            return new Model(element.Caption, children, element);
        }

        private static IEnumerable<Model> Flatten(IEnumerable<Model> models)
        {
            return models?.SelectMany(m => new[] { m }.Concat(Flatten(m.Children))) ?? Enumerable.Empty<Model>();
        }
    }
}
