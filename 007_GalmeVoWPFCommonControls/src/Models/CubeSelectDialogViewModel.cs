using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;
using Microsoft.Win32.SafeHandles;
using GalmeVo.WPF.CommonControls.Helpers;
using BelveRio.Infrastructure;
using BelveRio.MVVM;
using VelnoNia.Helpers;
using CalvoVia.MetaInfos;
using Unity;
using StarCube = CalvoVia.MetaInfos.StarCube;
using StarCubes = CalvoVia.MetaInfos.StarCubes;
using StarDim = CalvoVia.MetaInfos.StarDim;
using StarElement = CalvoVia.MetaInfos.StarElement;

namespace GalmeVo.WPF.CommonControls.Models
{
    /// <summary>
    /// ViewModel of the dialog for the selection of the cube to be inserted in the fast form.
    /// </summary>
    public class CubeSelectDialogViewModel : ViewModelBase, IClosableControl, IDisposable
    {
        #region Variables

        /// <summary>
        /// Tells whether the OK of the dialog can be executed.
        /// </summary>
        public Func<bool> CanExecuteOkFunc;

        /// <summary>
        /// All the cubes passed in at initialization.
        /// </summary>
        private StarCubes allCubes;

        /// <summary>
        /// allCubesToBeShown holds only the cubes whose type matches the reference cube, HyperCube
        /// and OLAP counting as one family and Xdt as another; allCubesToBeShownMultiDb holds the
        /// database-level rows built from them.
        /// </summary>
        private StarCubes allCubesToBeShown;
        private ObservableCollection<CubeTreeElementRow> allCubesToBeShownMultiDb;

        /// <summary>
        /// To be highlighted at the beginning of the visualization of the full list of cubes.
        /// </summary>
        private string cubeId;

        /// <summary>
        /// Matched case-insensitively against the cube captions in the multi-database tree only;
        /// the single-database tree matches on cubeId instead.
        /// </summary>
        private string cubeName;

        /// <summary>
        /// To be highlighted at the beginning of the visualization of the full list of cubes.
        /// </summary>
        private string dbName;

        /// <summary>
        /// The cubes already defined as a tree where
        /// the first level is the database and the second
        /// the names of the various cubes.
        /// </summary>
        private ObservableCollection<CubeTreeElementRow> _CubeNodes;

        /// <summary>
        /// Class to handle the dispatch to the UI thread.
        /// </summary>
        private readonly IDispatcherHelper _dispatcher;

        /// <summary>
        /// The cube already selected at the beginning of the dialog,
        /// that is the one to be shown as highlighted.
        /// </summary>
        private CubeTreeElementRow _initialySelected;

        /// <summary>
        /// the cube selected from the dialog.
        /// </summary>
        private CubeTreeElementRow _selectedStarCube;

        /// <summary>
        /// indicates whether the control regarding the cubes
        /// to be selected as Xdt shall be made visible or not.
        /// </summary>
        private bool _xdtCubesVisibility;

        /// <summary>
        /// Keyed by database caption; the first cube seen for each database stands in as the
        /// StarCube of that database row. Its size decides the layout: fewer than two entries gives
        /// a flat list, two or more give a tree grouped by database.
        /// </summary>
        private readonly Dictionary<string, StarCube> databases = new Dictionary<string, StarCube>();
        private CubeTreeElementRow selectedStarCubeRow;
        /// <summary>
        /// The cube matched by BuildCubeListFromType; it stays null when nothing matches, and the
        /// type then defaults to HyperCube.
        /// </summary>
        private StarCube toSelect;

        #endregion Variables

        #region Ctor

        /// <summary>
        /// Default ctor.
        /// </summary>
        public CubeSelectDialogViewModel()
        {
            _dispatcher = CommonControlsStaticInstances.Container.Resolve<IDispatcherHelper>();
            CubeNodes = new ObservableCollection<CubeTreeElementRow>();
            allCubesToBeShownMultiDb = new ObservableCollection<CubeTreeElementRow>();
            
            // The delegate is re-evaluated on every selection change so the dialog can enable or
            // disable OK.
            CanExecuteOkFunc = () => SelectionPossible();
        }

        /// <summary>
        /// OK is allowed only for a leaf row that differs from the preselected one. If nothing was
        /// preselected, any leaf row enables OK, and a cube row with value dimensions has children, so
        /// it never counts as a leaf.
        /// </summary>
        private bool SelectionPossible()
        {
            // Selezopne possibile quando non ci sono figli, esiste il cubo selezionato
            // e non è uguale a quello inizialmente selezionato
            return this.selectedStarCubeRow != null
                   && this.selectedStarCubeRow.Children.Count == 0
                   && (_initialySelected == null || !selectedStarCubeRow.Equals(_initialySelected));
        }
        #endregion Ctor

        #region Events

        /// <summary>
        /// Raised when the dialog shall be closed with the given result.
        /// </summary>
        public event EventHandler<DialogResult> InvokeCloseControl;

        #endregion Events

        #region Properties

        /// <summary>
        /// gives access to the cubes already arranged as a tree
        /// the first level is the database and the second
        /// the names of the various cubes.
        /// </summary>
        public ObservableCollection<CubeTreeElementRow> CubeNodes
        {
            get => _CubeNodes;
            set
            {
                _CubeNodes = value;
                OnPropertyChanged("CubeNodes");
            }
        }

        /// <summary>
        /// gives access to the cube selected.
        /// </summary>
        public CubeTreeElementRow SelectedStarCube
        {
            get => _selectedStarCube;
            set
            {
                _selectedStarCube = value;
                OnPropertyChanged("SelectedStarCube");
            }
        }

        /// <summary>
        /// Indicates whether the control regarding the cubes
        /// to be selected as Xdt shall be made visible or not.
        /// </summary>
        public bool xdtCubesVisibility
        {
            get => _xdtCubesVisibility;
            set => Set(ref _xdtCubesVisibility, value, nameof(xdtCubesVisibility));
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// The row remembered from SelectionChanged wins over the bound SelectedStarCube, because
        /// the two are kept separately.
        /// </summary>
        public CubeTreeElementRow GetSelectedCubeTreeElementRow()
        {
            if (selectedStarCubeRow != null)
            {
                return selectedStarCubeRow;
            }

            return SelectedStarCube;
        }

        /// <summary>
        /// Initialize of the CubeSelectDialogViewModel.
        /// </summary>
        /// <param name="allCubesIn">The list of cubes to be shown and arranged.</param>
        /// <param name="cubeIdIn">the cube to be highlighted if possible.</param>
        public void Init(StarCubes allCubesIn, string cubeIdIn, string dbNameIn, string cubeNameIn)
        {
            allCubes = allCubesIn;
            cubeId = cubeIdIn;
            dbName = dbNameIn;
            cubeName = cubeNameIn;
            FillDialogData();
        }

        /// <summary>
        /// Only the first added item is kept; an empty or null addedItems leaves the previous
        /// selection in place, and removedItems is ignored.
        /// </summary>
        public void SelectionChanged(IList<CubeTreeElementRow> addedItems, IList<CubeTreeElementRow> removedItems)
        {
            if (addedItems != null && addedItems.Count > 0)
            {
                selectedStarCubeRow = addedItems.FirstOrDefault();
            }

            CanExecuteOkFunc?.Invoke();
        }

        /// <summary>
        /// SelectedStarCube is set before the check, but SelectionPossible reads
        /// selectedStarCubeRow, so the check uses the row stored by the last SelectionChanged call
        /// rather than the row passed in.
        /// </summary>
        public void SetSelectedAndCloseIfPossible(CubeTreeElementRow cubeTreeElementRow)
        {
            if (cubeTreeElementRow != null)
            {
                SelectedStarCube = cubeTreeElementRow;
                if(SelectionPossible())
                {
                    selectedStarCubeRow = cubeTreeElementRow;
                    InvokeCloseControl?.Invoke(this, DialogResult.Ok);
                }
            }
        }

        /// <summary>
        /// The model display logic depending on the type of the cube in input.
        /// If the dbName and cubeId do match one, that one is taken as reference.
        /// </summary>
        private void BuildCubeListFromType()
        {
            // Individuare il database del cubo attualmente selezionato
            EStarCubeType actType = EStarCubeType.HyperCube;
            foreach (var starCube in allCubes)
            {
                if (dbName != null)
                {
                    // With a database name, both the database caption (compared
                    // case-insensitively) and the cube ID must match; a null DatabaseCaption on a
                    // cube that has a CubeId throws here.
                    if (starCube.CubeId == null || !dbName.ToLower().Equals(starCube.CubeId.DatabaseCaption.ToLower()) ||
                        !cubeId.Equals(starCube.CubeId.ID))
                    {
                        continue;
                    }

                    actType = starCube.Type;
                    toSelect = starCube;
                    break;
                }

                // Without a database name, the first cube whose ID matches is taken, whatever
                // database it belongs to.
                if (starCube.CubeId != null && cubeId.Equals(starCube.CubeId.ID))
                {
                    actType = starCube.Type;
                    toSelect = starCube;
                    break;
                }
            }

            // Rebuilt on every Init; the databases dictionary, by contrast, is never cleared, so a
            // second Init adds to the captions from the first.
            allCubesToBeShown = new StarCubes();
            FillCubesNotTable(actType);
        }

        /// <summary>
        /// Case-insensitive ordering by lower-casing both captions and comparing them ordinally; a
        /// null Caption throws.
        /// </summary>
        private int Comparison(StarCube starCubeIn, StarCube starCubeToCompareIn)
        {
            return string.CompareOrdinal(starCubeIn.Caption.ToLower(), starCubeToCompareIn.Caption.ToLower());
        }

        /// <summary>
        /// Fills the list of not table cube to be shown
        /// depending on the input type.
        /// </summary>
        /// <param name="actType"></param>
        private void FillCubesNotTable(EStarCubeType actType)
        {
            foreach (var starCube in allCubes)
            {
                // HyperCube and OLAP are interchangeable: a reference of either type shows cubes
                // of both types.
                if (actType == EStarCubeType.HyperCube || actType == EStarCubeType.OLAP)
                {
                    if (starCube.Type == EStarCubeType.HyperCube || starCube.Type == EStarCubeType.OLAP)
                    {
                        allCubesToBeShown.Add(starCube);
                        
                        if (starCube.CubeId != null)
                        {
                            string name = starCube.CubeId.DatabaseCaption;
                            // Empty or missing database captions are not registered as databases,
                            // so such cubes appear in the flat list but never in the grouped tree.
                            if (!string.IsNullOrEmpty(name) && !databases.ContainsKey(name))
                            {
                                databases.Add(name, starCube);
                            }
                        }
                    }
                }

                if (actType == EStarCubeType.Xdt && starCube.Type == EStarCubeType.Xdt)
                {
                    allCubesToBeShown.Add(starCube);

                    if (starCube.CubeId != null)
                    {
                        string name = starCube.CubeId.DatabaseCaption;
                        if (!string.IsNullOrEmpty(name) && !databases.ContainsKey(name))
                        {
                            databases.Add(name, starCube);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Manages the addings of the elements to the observable collection of the data
        /// around the cubes.
        /// </summary>
        private void FillDialogData()
        {
            if (allCubes != null)
            {
                BuildCubeListFromType();
            }

            // A null allCubes leaves databases empty and falls through to the one-database path,
            // which then returns because allCubesToBeShown is null.
            if (databases is { Count: < 2 })
            {
                FillDialogDataOneDbData();
            }
            else
            {
                FillDialogDataMoreDbs();
            }

            CanExecuteOkFunc?.Invoke();
        }

        /// <summary>
        /// Fills the list of the cubes in the case of two or more databases.
        /// The First level will be the Database Caption, the second level the cube
        /// captions.
        /// </summary>
        private void FillDialogDataMoreDbs()
        {
            xdtCubesVisibility = true;
            // The database rows are built off the UI thread and only copied into CubeNodes inside
            // the dispatcher call.
            allCubesToBeShownMultiDb.Clear();
            if (allCubes == null)
            {
                return;
            }

            
            
            CubeTreeElementRow toBeFoundInTheCollectionAndSelect = null;
            foreach (var actDb in databases)
            {
                if (!string.IsNullOrEmpty(actDb.Key))
                {
                    // The database row wraps the first cube of that database, so it also lists
                    // that cube's value dimensions as children next to the cube rows.
                    CubeTreeElementRow toAdd = new CubeTreeElementRow(actDb.Value) { Caption = actDb.Key };
                    allCubesToBeShownMultiDb.Add(toAdd);

                    if (allCubesToBeShown != null)
                    {
                        foreach (var starCube in allCubesToBeShown)
                        {
                            if (starCube.CubeId?.DatabaseCaption != null)
                            {
                                string? name = starCube.CubeId.DatabaseCaption;
                                // The match is case-sensitive here, unlike the comparisons against
                                // dbName and cubeName.
                                if (actDb.Key.Equals(name))
                                {
                                    CubeTreeElementRow toInsert = new CubeTreeElementRow(starCube);
                                    toAdd.Children.Add(toInsert);
                                    
                                    // Rende Selezionato il cubo presente nel selettore del FastFormDialog
                                    if (!string.IsNullOrEmpty(dbName) && toAdd.StarCube.CubeId != null && dbName.ToLower().Equals(toAdd.StarCube.CubeId.DatabaseCaption.ToLower()) 
                                                                         && !string.IsNullOrEmpty(cubeName) && !string.IsNullOrEmpty(toInsert.Caption) && cubeName.ToLower().Equals(toInsert.Caption.ToLower()))
                                    {
                                        toBeFoundInTheCollectionAndSelect = toInsert;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            _dispatcher.Run(() =>
            {
                // And finally fill and highlight the item.
                CubeNodes.Clear();
                foreach (var toAdd in allCubesToBeShownMultiDb)
                {
                    CubeNodes.Add(toAdd);
                }

                if (toBeFoundInTheCollectionAndSelect == null)
                {
                    return;
                }
                // Equals is reference equality unless overridden, so this finds the same instance
                // that was just added.
                CubeTreeElementRow tobeSelected = CubeNodes.SelectMany(y => y.Children).FirstOrDefault(x => x.Equals(toBeFoundInTheCollectionAndSelect));
                if (tobeSelected != null)
                {
                    SelectedStarCube = tobeSelected;
                    _initialySelected = tobeSelected;
                }
            });
        }

        /// <summary>
        /// Fills the list of the cubes in the case of one database only.
        /// Like a normal list to be highlighted.
        /// </summary>
        private void FillDialogDataOneDbData()
        {
            xdtCubesVisibility = true;
            if (allCubesToBeShown == null)
            {
                return;
            }

            // Only the single-database list is sorted; the grouped tree keeps the input order.
            allCubesToBeShown.Sort(Comparison);
            _dispatcher.Run(() =>
            {
                CubeNodes.Clear();
                CubeTreeElementRow toBeFoundInTheCollectionAndSelect = null;
                foreach (var starCube in allCubesToBeShown)
                {
                    CubeTreeElementRow toAdd = new CubeTreeElementRow(starCube);
                    CubeNodes.Add(toAdd);

                    // A cube with a CubeId but a null DatabaseCaption throws here once dbName is
                    // set.
                    if (dbName != null && starCube.CubeId != null &&
                        dbName.ToLower().Equals(starCube.CubeId.DatabaseCaption.ToLower()) &&
                        starCube.CubeId.ID.Equals(cubeId))
                    {
                        toBeFoundInTheCollectionAndSelect = CubeNodes.FirstOrDefault(x => x.Equals(toAdd));
                    }
                }

                if (toBeFoundInTheCollectionAndSelect != null)
                {
                    SelectedStarCube = toBeFoundInTheCollectionAndSelect;
                    _initialySelected = toBeFoundInTheCollectionAndSelect;
                }
            });
            // No database rows are made here: each cube is a top-level row, with its value
            // dimensions as children.
            return;
        }
        #endregion Methods
        #region IClosableControl Members
        #region Properties
        #endregion Properties
        #region Methods
        #endregion Methods
        #endregion IClosableControl Members

        #region IDisposable

        /// <summary>
        /// Flag to detect redundant calls.
        /// </summary>
        private bool rtDisposed;

        /// <summary>
        /// Pointer to unmanaged resources.
        /// </summary>
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);

        /// <summary>
        /// Implements <see cref="IDisposable.Dispose"/>.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }


        /// <summary>
        /// The major routine to dispose managed and unmanaged resources.
        /// </summary>
        /// <param name="pmDisposing">A flag to detect the dispose has called by user.</param>
        private void Dispose(bool pmDisposing)
        {
            if (rtDisposed)
            {
                return;
            }

            if (pmDisposing)
            {
                rtHandle.Dispose();
                // Only the collection is cleared; the rows stay referenced by the other fields.
                CubeNodes.Clear();
            }

            rtDisposed = true;
        }

        #endregion IDisposable
    }

    /// <summary>
    /// This class is to handle the rows to be shown in the cube select.
    /// It is very general because it supports a classification of the cubes
    /// per database, leaving the possibility to manage the cases of more than one database.  
    /// </summary>
    public class CubeTreeElementRow
    {
        private string rtCaption;
        private StarCube? _starCube;

        private CubeTreeElementRow()
        {
            Children = new ObservableCollection<CubeTreeElementRow>();
        }

        public CubeTreeElementRow(StarCube? pmStarCubeIn)
        {
            Children = new ObservableCollection<CubeTreeElementRow>();
            _starCube = pmStarCubeIn;

            if (pmStarCubeIn != null)
            {
                // Only value dimensions become children; every other dimension type is left out of
                // the tree.
                foreach (StarDim starDim in pmStarCubeIn.Dims)
                {
                    if (starDim.Type == EStarDimType.Value)
                    {
                        CubeTreeElementRow? singleStarDim = new CubeTreeElementRow(starDim, _starCube);
                        Children.Add(singleStarDim);
                    }
                }

                this.Caption = pmStarCubeIn.Caption;
            }
        }

        public CubeTreeElementRow(StarDim? pmStarDimIn, StarCube pmStarCubeIn)
        {
            Children = new ObservableCollection<CubeTreeElementRow>();
            _starCube = pmStarCubeIn;

            if (pmStarDimIn != null)
            {
                // A dimension with null Elements gives a leaf row that can still be selected.
                if (pmStarDimIn.Elements != null)
                {
                    foreach (StarElement starElement in pmStarDimIn.Elements)
                    {
                        CubeTreeElementRow? singleRow = new CubeTreeElementRow(starElement, _starCube);
                        Children.Add(singleRow);
                    }
                }

                this.Caption = pmStarDimIn.Caption;
            }
        }

        public CubeTreeElementRow(StarElement? pmStarElementIn, StarCube starCube)
        {
            Children = new ObservableCollection<CubeTreeElementRow>();
            _starCube = starCube;

            if (pmStarElementIn != null)
            {
                this.Caption = pmStarElementIn.Caption;
            }
        }

        public string Caption
        {
            get
            {
                if (string.IsNullOrEmpty(rtCaption))
                {
                    // An empty or null caption is replaced on first read and stored, so Caption
                    // never returns null or empty.
                    rtCaption = "test";
                }

                return this.rtCaption;
            }
            set
            {
                this.rtCaption = value;
            }
        }

        public StarCube? StarCube => _starCube;

        public ObservableCollection<CubeTreeElementRow> Children { get; set; }
    }
}
