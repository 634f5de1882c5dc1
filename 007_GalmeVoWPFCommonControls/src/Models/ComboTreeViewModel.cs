/*
 * Holds a tree of titled nodes for a view model. Each node carries an arbitrary item, a selection
 * flag, its children and a link back to its parent, which the node constructor sets on every child
 * it is given.
 */
using BelveRio.MVVM;
using System.Collections.Generic;

namespace GalmeVo.WPF.CommonControls.Models
{
    public class ComboTreeViewModel : ViewModelBase
    {
        public List<Model> Items { get; set; }
        public ComboTreeViewModel()
        {
        }

    }
    public class Model
    {
        public Model(string title, List<Model> children, object item, Model parent = null)
        {
            Title = title;
            Parent = parent;
            Children = children;
            Item = item;
            this.IsSelected = false;

            // Each child passed in gets this node as Parent, replacing any parent it had; a null
            // list leaves Children null.
            Children?.ForEach(ch => ch.Parent = this);
        }

        public string Title { get; set; }
        public Model Parent { get; set; }
        public object Item { get; set; }
        public bool IsSelected { get; set; }

        public List<Model> Children { get; set; }
    }
}
