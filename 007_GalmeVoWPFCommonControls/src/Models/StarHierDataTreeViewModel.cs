/*
 * Turns the elements of a StarDim into a tree for a WPF tree view, with caption patching,
 * filtering and a preselected element. PopulateStarTree picks the flat or hierarchical element
 * list, rewrites each element's Caption from a key, an alias or the first caption, resolves the
 * element to select and then assigns StarElements. That assignment, and each change to Filtr,
 * starts BuildTree on a worker thread, which nests children under the top nodes by ParentID and
 * hands the result to the dispatcher. A generation counter shared by all builds lets only the most
 * recent one publish TopNodes and SelectedStarElement, and a lock keeps two builds from filling
 * Children at the same time.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.Windows.Data;

using GalmeVo.WPF.CommonControls.Helpers;

using Unity.Resolution;

using Unity;

using BelveRio.MVVM;
using PrinoVia.Helpers;

using CalvoVia.MetaInfos;
using BelveRio.Infrastructure;

using System.Windows.Media;

namespace GalmeVo.WPF.CommonControls.Models
{
    public class StarHierDataTreeViewModel : ViewModelBase
    {
        #region Member
        /// <summary>
        /// Finished builds reach the UI thread only through this helper.
        /// </summary>
        private IDispatcherHelper _dispatcher;
        private string _filtr;
        private SolidColorBrush _foregroundColor;
        private StarDim stardim;
        private bool loaded;

        private StarElement _selectedStarElement;

        private List<StarElement> _starElements;
        private List<StarElement> _topNodes;
        private ICollectionView _TopNodes;
        private List<StarElement> dimElements;
        /// <summary>
        /// Element to select after a build. It is written by PopulateStarTree or
        /// FillExclusionDataTree and read by every finished build, filter builds included, so
        /// filtering reselects it.
        /// </summary>
        private StarElement elementAltToSelect;
        private bool flatnodes;
        /// <summary>
        /// List handed to StarElements. It is not cleared at the start of PopulateStarTree, so a
        /// call with a null dimension works on the list from the previous call.
        /// </summary>
        private List<StarElement> hierDimElements;
        /// <summary>
        /// Held for the whole tree-filling loop of a build, because concurrent builds add to the
        /// Children lists of the same top nodes.
        /// </summary>
        private readonly object _buildLock = new object();
        /// <summary>
        /// Incremented once per BuildTree call. A build publishes only if its number is still the
        /// highest when its dispatcher callback runs.
        /// </summary>
        private int _buildGeneration;

        #endregion Member
        #region Konstruktoren

        public StarHierDataTreeViewModel()
        {
            // An IDispatcherHelper must be registered in the container before this view model is
            // created.
            _dispatcher = CommonControlsStaticInstances.Container.Resolve<IDispatcherHelper>();
        }

        #endregion Konstruktoren

        #region Public-Eigenschaften

        public string Filtr
        {
            get { return _filtr; }
            set
            {
                _filtr = value;

                // Filtering runs on every assignment, including null; it does nothing until
                // _starElements is set.
                _FilterNodes(_filtr);

                OnPropertyChanged("Filtr");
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

        public StarDim StarDim
        {
            get { return stardim; }
        }

        public List<StarElement> StarElements
        {
            get { return _starElements; }
            set
            {
                _starElements = value;

                // The tree is built in the background, so PropertyChanged for StarElements fires
                // before the tree exists; TopNodes changes later, from the dispatcher.
                Task.Run(() => _PrepareTree(_starElements));
               OnPropertyChanged("StarElements");
            }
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
        #endregion Public-Eigenschaften

        /// <summary>
        /// Fills the tree from a dimension. keynr &gt; 0 shows key number keynr as caption;
        /// otherwise aliasNr &gt; 1 shows that alias; otherwise the first caption is used. keynr
        /// wins when both are set. Example: keynr 0 with aliasNr 1 takes the caption path, which
        /// yields Captions[0], the same result alias 1 would give.
        /// </summary>
        public void PopulateStarTree(StarDim starDimIn, StarElement elementAltToSelectIn, bool flatnodesIn, int keynr = 0, int aliasNr = 0)
        {
            dimElements = null;
            flatnodes = flatnodesIn;
            SelectedStarElement = null;
            if (starDimIn != null)
            {
                // ursprünglicher Datenbestand der Dimension
                dimElements = starDimIn.Elements;

                this.stardim = starDimIn;

                // With flatnodesIn true the elements are used as they are. With false the
                // dimension builds its hierarchy for keynr, and the code then reads back whether
                // that hierarchy turned out flat.
                if (flatnodes)
                {
                    hierDimElements = stardim.Elements;
                }
                else
                {
                    //
                    // hierarchisch...
                    //
                    Logger.Log("FillHierElements wird aufgerufen (StarHierDataTree) für Dimension" + stardim.Caption);
                    try
                    {
                        stardim.FillHierElements(flatnodes, false, keynr);
                    }
                    catch (Exception exp)
                    {
                        ;
                    }

                    hierDimElements = stardim.HierElements;
                    // The dimension's own verdict replaces the requested value, so a request for a
                    // hierarchy can still end up flat.
                    flatnodes = stardim.IsFlatHierarchie;
                }
            }

            // This also runs when starDimIn is null, and then it patches the list kept from the
            // previous call.
            if (hierDimElements != null)
            {
                if (keynr > 0)
                {
                    foreach (StarElement child in hierDimElements)
                    {
                        PatchKeyInHierDataTree(child, keynr);
                    }
                }
                else if (aliasNr > 1)
                {
                    foreach (StarElement child in hierDimElements)
                    {
                        PatchAliasInHierDataTree(child, aliasNr);
                    }
                }
                else
                {
                    foreach (StarElement child in hierDimElements)
                    {
                        PatchCaptionInHierDataTree(child);
                    }
                }
            }

            // The element is looked up by ID in the new tree, so the selection refers to the
            // instance that is shown, not the object passed in. If no match is found, the fallback
            // below picks the first top element.
            if (elementAltToSelectIn != null)
            {
                elementAltToSelect = searchStarElement(elementAltToSelectIn, hierDimElements);
            }

            // When elementAltToSelectIn is null, the field still holds the element from the
            // previous call. The first element becomes the default only if that is null too.
            if (elementAltToSelect == null)
            {
                if(hierDimElements != null)
                {
                    if(hierDimElements?.Count>0)
                    {
                        elementAltToSelect = hierDimElements[0];
                    }
                }
            }

            // Assigning the property rather than the field starts the background build that
            // publishes TopNodes and the selection.
            StarElements = hierDimElements;

        }

        /// <summary>
        /// Depth-first search in list order. Each element is compared by ID before its children are
        /// searched, so the first match in pre-order wins. Returns null for a null list, a null
        /// target or no match.
        /// </summary>
        private StarElement searchStarElement(StarElement elementAltToSelectIn, List<StarElement> listIn)
        {
            if(listIn != null && elementAltToSelectIn != null)
            {
                foreach (StarElement child in listIn)
                {
                    if (child.ID.Equals(elementAltToSelectIn.ID))
                    {
                        return child;
                    }

                    if(child.Children != null && child.Children.Count > 0)
                    {
                        StarElement elem = searchStarElement(elementAltToSelectIn, child.Children);
                        if (elem != null) return elem;
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// Shows a given list as a flat tree. Unlike PopulateStarTree, the element to select is
        /// taken as passed, with no ID lookup. It falls back to the first list element only when it
        /// is null.
        /// </summary>
        public void FillExclusionDataTree(List<StarElement> exclusionElementsIn, StarElement elementAltToSelectIn, int keynr = 0, int aliasNr = 0)
        {
            dimElements = null;
            flatnodes = true;
            hierDimElements = exclusionElementsIn;

            if (hierDimElements != null)
            {
                if (keynr > 0)
                {
                    foreach (StarElement child in hierDimElements)
                    {
                        PatchKeyInExclusionDataTree(child, keynr);
                    }
                }
                else if (aliasNr > 1)
                {
                    foreach (StarElement child in hierDimElements)
                    {
                        PatchAliasInExclusionDataTree(child, aliasNr);
                    }
                }
                else
                {
                    foreach (StarElement child in hierDimElements)
                    {
                        PatchCaptionInExclusionDataTree(child);
                    }
                }
            }

            elementAltToSelect = elementAltToSelectIn;
            if (elementAltToSelect == null)
            {
                if (exclusionElementsIn != null && exclusionElementsIn.Count > 0)
                {
                    elementAltToSelect = exclusionElementsIn[0];
                }
            }

            StarElements = hierDimElements;
        }

        private void PatchKeyInExclusionDataTree(StarElement starElement, int keyNr)
        {
        }

        private void PatchAliasInExclusionDataTree(StarElement starElement, int keyNr)
        {
        }


        private void PatchCaptionInExclusionDataTree(StarElement starElement)
        {
        }

        /// <summary>
        /// With a non-null root, adds to root.Children a clone of every node whose ParentID equals
        /// root.ID, then recurses into each clone, so the whole subtree is built from the flat
        /// list. Example: nodes A (no parent), B (parent A) and C (parent B) with root A give A, B'
        /// and C' nested, where B' and C' are clones. The root itself is not cloned, so its
        /// Children list is filled in place.
        /// </summary>
        public void PopulateTree(ref StarElement root, List<StarElement> nodes)
        {
            // A null root becomes a new empty element whose children are built by FixNodes. The
            // new root is returned through ref.
            if (root == null)
            {
                root = new StarElement();
                FixNodes(root, nodes);
                return;
            }

            var id = root.ID;

            var children = nodes.Where(t => t?.ParentID != null && t.ParentID.Equals(id)).ToList();

            foreach (var detail in children)
            {
                var child = NewStarElement(detail);
                PopulateTree(ref child, nodes);
                if (root.Children == null)
                    root.Children = new List<StarElement>();

                // Skipping IDs that are already present stops repeated builds, which reuse the
                // same uncloned top nodes, from adding a child twice.
                if (root.Children.Find(x => x.ID == child.ID) == null)
                    root.Children.Add(child);
            }
        }

        private static StarElement NewStarElement(StarElement detail)
        {
            return detail.Clone();
        }

        #region Filter dialog

        /// <summary>
        /// Keeps only top-level elements whose caption, or one direct child's caption, contains the
        /// text. The match is case-sensitive, and a null filter matches everything.
        /// </summary>
        private async void _FilterNodes(string filter)
        {
            if (_starElements == null) return;
            filter = filter ?? string.Empty;
            // The first Where runs over the whole flat list, children included, and the Parent ==
            // null step then drops everything that is not top level. Example: filter "Ber" keeps a
            // top element "Germany" with a direct child "Berlin", but drops "Europe" when only its
            // grandchild matches.
            var filteredStarElementList = _starElements.Where
            (x => x.Caption.Contains(filter) || (x.Children != null && x.Children.FindAll(y => y.Caption.Contains(filter)).Any())).ToList()
            .Where(x => x.Parent == null).ToList();

            // Kept elements are rebuilt from the full _starElements, so each one shows all its
            // children, not just the matching ones.
            await BuildTree(filteredStarElementList);
        }

        #endregion

        private async Task _PrepareTree(List<StarElement> value)
        {
            // Elements without a ParentID form the unfiltered top level, and the build nests the
            // rest under them.
            _topNodes = value.Where(x => x.ParentID == null).ToList();
            await BuildTree(_topNodes);
        }

        private async Task BuildTree(List<StarElement> topNodes)
        {
            List<StarElement> listOfNodes = new List<StarElement>();
            // The number is taken before the work starts, so a build started later always gets a
            // higher number. Example: StarElements is set (build 1), then Filtr (build 2). When
            // build 1 reaches the dispatcher the counter reads 2, so build 1 is dropped even if it
            // finishes last.
            int generation = System.Threading.Interlocked.Increment(ref _buildGeneration);
            await Task.Run(() =>
            {
                lock (_buildLock)
                for (int topNodeCount = 0; topNodeCount < topNodes.Count(); topNodeCount++)
                {
                    var node = topNodes[topNodeCount];
                    PopulateTree(ref node, _starElements);
                    // Top nodes that share an ID appear only once.
                    if (listOfNodes.Find(x => x.ID == node.ID) == null)
                        listOfNodes.Add(node);

                }
                return;
            })
            .ContinueWith(e =>
            {
                // ContinueWith runs on a worker thread, so TopNodes and the selection are set
                // through the dispatcher.
                _dispatcher.Run(() =>
                {
                    if (generation != System.Threading.Volatile.Read(ref _buildGeneration)) return;
                    // TopNodes is set before the selection, so the element to select is already in
                    // the view when SelectedStarElement changes.
                    TopNodes = CollectionViewSource.GetDefaultView(new ObservableCollection<StarElement>(listOfNodes));
                    SelectedStarElement = elementAltToSelect;
                });
            });


        }

        /// <summary>
        /// Builds the children of an empty root. Each node with no Parent is cloned, filled by
        /// PopulateTree and added once per ID.
        /// </summary>
        private void FixNodes(StarElement root, List<StarElement> nodes)
        {
            foreach (var child in nodes.Where(t => t.Parent == null).ToList())
            {
                var detail = NewStarElement(child);
                PopulateTree(ref detail, nodes);
                if (root.Children == null)
                    root.Children = new List<StarElement>();

                if (root.Children.Find(x => x.ID == detail.ID) == null)
                    root.Children.Add(detail);
            }
        }
        /// <summary>
        /// Sets Caption to alias number aliasNr, counted from 1, in this element and all its
        /// descendants. An alias number past the end of Captions wraps to the first entry, and an
        /// empty alias also falls back to Captions[0]. Example: aliasNr 3 with two captions uses
        /// Captions[0]; aliasNr 2 with three captions uses Captions[1]. Elements without Captions
        /// keep their Caption.
        /// </summary>
        private void PatchAliasInHierDataTree(StarElement starElement, int aliasNr)
        {
            int nIndex = aliasNr;
            if (starElement.Captions != null)
            {
                try
                {
                    if (nIndex > starElement.Captions.Count) nIndex = 1; // überlauf  
                    starElement.Caption = starElement.Captions[nIndex - 1];
                    if (string.IsNullOrEmpty(starElement.Caption)) starElement.Caption = starElement.Captions[0];
                }
                catch (Exception exp)
                {
                    if (starElement.Captions != null)
                        starElement.Caption = starElement.Captions[0];
                }
            }

            if (starElement.Children != null && starElement.Children.Count > 0)
            {
                foreach (StarElement child in starElement.Children)
                {
                    // Children receive the original aliasNr, not the index adjusted for this
                    // element.
                    PatchAliasInHierDataTree(child, aliasNr);
                }
            }
        }

        /// <summary>
        /// Sets Caption back to the first entry of Captions. An element without Captions but with a
        /// non-empty Caption gets a one-entry Captions list, so later key or alias passes can
        /// return to it. This is applied to all descendants.
        /// </summary>
        private void PatchCaptionInHierDataTree(StarElement starElement)
        {
            try
            {
                if (starElement.Captions != null) starElement.Caption = starElement.Captions[0];
                else
                {
                    if (!string.IsNullOrEmpty(starElement.Caption))
                        starElement.Captions = new List<string>() { starElement.Caption };
                }
            }
            catch (Exception exp)
            {
            }

            if (starElement.Children != null && starElement.Children.Count > 0)
            {
                foreach (var child in starElement.Children)
                {
                    PatchCaptionInHierDataTree(child);
                }
            }
        }

        /// <summary>
        /// Shows key number keyNr, counted from 1, as the Caption of this element and all its
        /// descendants. Example: keyNr 2 with two keys uses Keys[1]; with only one key there is no
        /// match, and Caption goes back to Captions[0].
        /// </summary>
        private void PatchKeyInHierDataTree(StarElement starElement, int keyNr)
        {
            int nIndex = keyNr;

            if (starElement.Keys != null)
            {
                try
                {
                    string newCaption = null;
                    if (starElement.Keys.Count > nIndex - 1) newCaption = starElement.Keys[nIndex - 1];

                    if (!string.IsNullOrEmpty(newCaption))
                    {
                        // The current caption is saved as Captions[0] before it is overwritten, so
                        // a later caption pass can restore it.
                        if (starElement.Captions == null)
                        {
                            starElement.Captions = new List<string>() { starElement.Caption };
                        }

                        starElement.Caption = newCaption;
                    }
                    else if (starElement.Captions != null) starElement.Caption = starElement.Captions[0];
                }
                catch (Exception exp)
                {
                    if (starElement.Captions != null) starElement.Caption = starElement.Captions[0];
                }
            }
            else
            {
                try
                {
                    // Elements without keys get their first caption back.
                    if (starElement.Captions != null) starElement.Caption = starElement.Captions[0];
                }
                catch (Exception exp)
                {
                    // nicht so tragisch, manchmal nicht gefüllt, weil nicht nötig
                }
            }

            if (starElement.Children != null && starElement.Children.Count > 0)
            {
                foreach (StarElement child in starElement.Children)
                {
                    PatchKeyInHierDataTree(child, keyNr);
                }
            }
        }
    }
}
