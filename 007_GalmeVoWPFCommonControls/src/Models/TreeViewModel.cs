/*
 * Builds a tree of StarElement for a WPF tree view. Its top nodes come from the HierElements of
 * the StarDim property, and children are nested from the StarElements list by ParentID. Setting
 * StarElements or Filtr starts BuildTree on a worker thread, which clones and links children under
 * a lock and then sets TopNodes on the application's dispatcher. A version counter lets only the
 * newest build publish. StarDim must be set before StarElements or Filtr is used, because every
 * build reads it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.Windows.Data;

using CalvoVia.MetaInfos;
using BelveRio.MVVM;
using BelveRio.Infrastructure;

using System.Windows.Media;


namespace GalmeVo.WPF.CommonControls.Models
{
    public class TreeViewModel : ViewModelBase
    {
        #region Member

        List<StarElement> _starElements;
        List<StarElement> _topNodes;

        ICollectionView _TopNodes;

        String _filtr;

        StarElement _selectedStarElement;
        private SolidColorBrush _foregroundColor;

        private readonly object _buildLock = new object();
        private int _buildVersion;

        #endregion Member

        #region Public-Eigenschaften

        public List<StarElement> StarElements
        {
            get { return _starElements; }
            set
            {
                _starElements = value;

                Task.Run(() => _PrepareTree(_starElements));

                OnPropertyChanged("StarElements");
            }
        }

        public bool IsSubset { get; set; }

        public StarElement SelectedStarElement
        {
            get
            {
                return _selectedStarElement;
            }
            set
            {
                _selectedStarElement = value;
                OnPropertyChanged("SelectedStarElement");
            }
        }



        private async Task _PrepareTree(List<StarElement> value)
        {
            // The passed list is not used. The top nodes always come from StarDim.HierElements,
            // while children still come from _starElements.
            _topNodes = StarDim.HierElements;
            await BuildTree(_topNodes);
        }

        public String Filtr
        {
            get { return _filtr; }
            set
            {
                _filtr = value;
                    _FilterNodes(_filtr);

                OnPropertyChanged("Filtr");
            }
        }


        #region Filter dialog

        private async void _FilterNodes(String filter)
        {
            if (_starElements == null)
                return;
            filter = filter ?? String.Empty;
            // An element is kept if its caption or a direct child's caption contains the text, and
            // it must be top level: either without Parent or listed among StarDim.HierElements.
            // Example: filter "Ber" keeps a top element "Germany" whose child "Berlin" matches.
            var filteredStarElementList = _starElements.Where
                (x => x.Caption.Contains(filter) || (x.Children != null && x.Children.FindAll(y => y.Caption.Contains(filter)).Any())).ToList()
                .Where(x => x.Parent == null || StarDim.HierElements.Any(y => y.ID == x.ID)).ToList();

            await BuildTree(filteredStarElementList);
        }

        #endregion

        private async Task BuildTree(List<StarElement> topNodes)
        {
            List<StarElement> listOfNodes = new List<StarElement>();
            // Each call takes a new number. A result is shown only if no later call has started by
            // the time its dispatcher callback runs.
            int version = System.Threading.Interlocked.Increment(ref _buildVersion);

            await Task.Run(() =>
            {
                lock (_buildLock)
                {
                for (int topNodeCount = 0; topNodeCount < topNodes.Count(); topNodeCount++)
                {
                    var node = topNodes[topNodeCount];
                    PopulateTree(ref node, _starElements);
                    if (listOfNodes.Find(x => x.ID == node.ID) == null)
                        listOfNodes.Add(node);
                }
                }
                return;
            }).ContinueWith(e =>
             {
                 // Invoke blocks the worker until the UI thread has set TopNodes. No selection is
                 // set here.
                 System.Windows.Application.Current.Dispatcher.Invoke(() =>
                 {
                     if (version == _buildVersion)
                         TopNodes = CollectionViewSource.GetDefaultView(new ObservableCollection<StarElement>(listOfNodes));
                 });
             });
        }

        /// <summary>
        /// Adds clones of the children of root, found by ParentID, and recurses into them. Children
        /// are attached only when StarDim.SupportsViews is true; otherwise every root stays
        /// childless and the tree shows its top nodes alone. A null root gets a new element that
        /// holds all nodes without Parent, under the same condition.
        /// </summary>
        public void PopulateTree(ref StarElement root, List<StarElement> nodes)
        {
            if (root == null)
            {
                root = new StarElement();                
                foreach (var item in nodes.Where(t => t.Parent == null).ToList()) // top nodes
                {
                    var child = NewStarElement(item);
                    if (StarDim.SupportsViews)
                    {
                        PopulateTree(ref child, nodes);
                        if (root.Children == null)
                            root.Children = new List<StarElement>();

                        if (root.Children.Find(x => x.ID == child.ID) == null)
                            root.Children.Add(child);
                    }   
                }
                return;
            }

            string id = root.ID;
            foreach (var item in nodes.Where(t => t.ParentID == id).ToList()) // children
            {
                var child = NewStarElement(item);
                if (StarDim.SupportsViews)
                {
                    PopulateTree(ref child, nodes);
                    if (root.Children == null)
                        root.Children = new List<StarElement>();

                    // The ID check stops repeated builds on the same top nodes from adding a child
                    // twice.
                    if (root.Children.Find(x => x.ID == child.ID) == null)
                        root.Children.Add(child);
                }
            }
        }

        private static StarElement NewStarElement(StarElement detail)
        {
            return detail.Clone();
        }

        public ICollectionView TopNodes
        {
            get { return _TopNodes; }
            set
            {
                _TopNodes = value;
                OnPropertyChanged("TopNodes");
            }
        }

        public SolidColorBrush ForegroundColor
        {
            get { return _foregroundColor; }
            set
            {
                _foregroundColor = value;
                OnPropertyChanged("ForegroundColor");
            }
        }

        #endregion Public-Eigenschaften

        /// <summary>
        /// Read by every build and every filter run, so it must be set before those run.
        /// </summary>
        public StarDim StarDim { get; set; }

    }
}
