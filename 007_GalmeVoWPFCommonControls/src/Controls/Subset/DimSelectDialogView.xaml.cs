/*
 * Presents a dialog that lists cube dimensions in a filterable grid and lets the user pick one,
 * with the pick held in SelectedDim. The constructors chain down to the parameterless one. That
 * one wires the view model from DataContext, sets up the OK-enable rule and starts a 250 ms filter
 * timer. The internal constructor copies the given dims, can add other views of the cube through
 * the navigation utilities, sorts the dims by caption and loads them into the view model as
 * DimSelectEntry rows. Selecting a row updates the selected dim and the element count text, and a
 * double tap on a dim with elements raises InvokeCloseControl with OK. Typing restarts the timer,
 * whose tick applies a case-insensitive caption filter, and a multi-value converter at the end
 * picks a row colour from bound flags.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.Localization;
using BelveRio.Infrastructure;
using VelnoNia.Helpers;
using PrinoVia.Helpers;
using CalvoVia.MetaInfos;
using Syncfusion.UI.Xaml.Grid;
using Unity;


namespace GalmeVo.WPF.CommonControls.Controls.Subset
{
    /// <summary>
    /// Interaktionslogik f√ºr DimSelectDialogView.xaml
    /// </summary>
    public partial class DimSelectDialogView : UserControl, IClosableControl, IDisposable
    {
        /// <summary>
        /// Enabled-state check for OK: it needs a selected grid entry and a SelectedDim with at
        /// least one element, so a null or empty Elements list gives false.
        /// </summary>
        public Func<bool> CanExecuteOkFunc;
        private readonly StarCube aktCube;
        /// <summary>
        /// -1 means no level; the level label is filled only for values of 0 or more.
        /// </summary>
        int _level = -1;
        /// <summary>
        /// Backing fields for the lazily resolved properties below; both stay null until first use.
        /// </summary>
        IDispatcherHelper _dispatcherHelper;
        IStarNavigationUtilitiesWrapper _starNavigationUtilities;

        private StarDim _dimToSelect;
        private StarDims allDimsToBeShown;
        public DimSelectDialogViewModel ViewModel;
        private bool addAllOtherViews;
        private string dimsToBeShownCount;
        public string DimsToBeShownCount { get => dimsToBeShownCount; set => dimsToBeShownCount = value; }
        /// <summary>
        /// Debounce interval in milliseconds for the filter box.
        /// </summary>
        double delayTime;
        DispatcherTimer delayTimer;
        private StarDim _selectedDim;
        /// <summary>
        /// Taken by DoFilter while it changes and refreshes the grid view filter.
        /// </summary>
        private object rtLockFiltering = new object();

        public DimSelectDialogView()
        {
            InitializeComponent();
            // The view model comes from the DataContext set in XAML; if that is not a
            // DimSelectDialogViewModel, ViewModel is null.
            ViewModel = (DataContext as DimSelectDialogViewModel);
            this.Loaded += DialogLoaded;

            CanExecuteOkFunc = () =>
            {
                if (ViewModel.SelectedItem == null || SelectedDim == null)
                {
                    return false;
                }
                if (SelectedDim.Elements == null || SelectedDim.Elements.Count == 0)
                {
                    return false;
                }
                else
                {
                    return ViewModel.SelectedItem != null;
                }
            };
            delayTime = 250;
            // One timer is reused: each text change stops and restarts it, so the filter runs only
            // 250 ms after the last keystroke.
            delayTimer = new DispatcherTimer() { Interval = TimeSpan.FromMilliseconds(delayTime) };
            delayTimer.Tick += DelayTimer_Tick;
        }

        /// <summary>
        /// Used without a cube: it passes no clicked object, level -1 and other views on, so the
        /// other-views step only keeps the given dims.
        /// </summary>
        public DimSelectDialogView(StarDims allDimsToBeShownStarDimsIn, StarDim toSelectIn)
            : this(null, allDimsToBeShownStarDimsIn, toSelectIn, -1, true)
        { }
        /// <summary>
        /// Public entry with a cube. After the internal constructor has loaded the grid, it sets
        /// the localized title and, for level 2, a label made of the localized prefix followed by
        /// 2.
        /// </summary>
        public DimSelectDialogView(StarCube aktCubeIn, StarDims allDimsToBeShownStarDimsIn, StarDim toSelectIn, int level, bool addAllOtherViewsIn = true, List<DimId> markSlicerDimIdsIn = null)
            : this(null, aktCubeIn, allDimsToBeShownStarDimsIn, toSelectIn, level, addAllOtherViewsIn, markSlicerDimIdsIn)
        {
            TitleTextBlock.Text = ResourceExtensions.GetLocalized("ViewSelection");
            TitleTextBlock.HorizontalAlignment = HorizontalAlignment.Center;
            // _level was already set from level by the chained constructor, so both hold the same
            // value here.
            LevelTextBlock.Text = level >= 0 ? ResourceExtensions.GetLocalized("Level_doubleDot") + _level.ToString() : "";
        }
        /// <summary>
        /// Order matters: the dims are copied and aktCube is assigned before FillDialogData reads
        /// them to build or expand the list, and DimToSelect is assigned last so the selection is
        /// applied after the entries have been passed to the view model.
        /// </summary>
        internal DimSelectDialogView(object clickedObjectIn, StarCube aktCubeIn, StarDims allDimsToBeShownStarDimsIn, StarDim toSelectIn, int levelIn, bool addAllOtherViewsIn, List<DimId> markSlicerDimIdsIn = null)
            : this()
        {
            ClickedObject = clickedObjectIn;
            _level = levelIn;
            // The ids are copied into a new collection; the view model setter also recomputes
            // ModifiedWidth from them.
            if (markSlicerDimIdsIn != null)
                ViewModel.MarkSlicerDimIds = new ObservableCollection<DimId>(markSlicerDimIdsIn);
            addAllOtherViews = addAllOtherViewsIn;
            FillAllDimsToBeShown(allDimsToBeShownStarDimsIn);
            aktCube = aktCubeIn;
            FillDialogData(toSelectIn);
            DimToSelect = toSelectIn;
        }

        private IUnityContainer _container => CommonControlsStaticInstances.Container;
        /// <summary>
        /// Resolved from the shared container on first read and cached in the backing field.
        /// </summary>
        public IDispatcherHelper _DispatcherHelper => _dispatcherHelper ?? (_dispatcherHelper = _container.Resolve<IDispatcherHelper>());
        public IStarNavigationUtilitiesWrapper _StarNavigationUtilities => _starNavigationUtilities ?? (_starNavigationUtilities = _container.Resolve<IStarNavigationUtilitiesWrapper>());
        public object ClickedObject { get; set; }
        /// <summary>
        /// The setter runs through the dispatcher helper: it stores the dim, lets the view model
        /// select the matching entry, and copies the value into SelectedDim.
        /// </summary>
        public StarDim DimToSelect { get => _dimToSelect; set
            {
                _DispatcherHelper.Run(() => {
                    _dimToSelect = value;
                    ViewModel.SelectItem(value);
                    SelectedDim = value;
                });
            } }
        internal int Level => _level;

        public StarDim SelectedDim
        {
            get { return _selectedDim; }
            set
            {
                _selectedDim = value;
            }
        }
        public DimSelectEntry SelectedItem => ViewModel.SelectedItem;

        /// <summary>
        /// Takes the dim of the view model's selected entry and reports whether there is one; with
        /// no selection SelectedDim becomes null and false is returned.
        /// </summary>
        public bool GetData()
        {
            bool result = false;
            _selectedDim = ViewModel.SelectedItem?.Dim;
            if (_selectedDim != null)
                result = true;
            return result;
        }

        /// <summary>
        /// Fill all other dimensions of the cube that are not included in the TotSubsetView to allDimsToBeShown.
        /// </summary>
        private void AddAllOtherViewsAllDimsToBeShown()
        {
            try
            {
                // already build: allDimsToBeShown
                // create => fill allDimsToBeShownWithAllOtherViews
                StarDims allDimsToBeShownWithAllOtherViews = new StarDims();

                // With a cube, the accumulated set is passed back in for each dim, so the views of
                // all listed dims collect in one StarDims.
                if (aktCube != null)
                {   // All dims in a Cube have views (not the case for RTSB)
                    foreach (StarDim d in allDimsToBeShown)
                    {
                        allDimsToBeShownWithAllOtherViews = _StarNavigationUtilities.BuildAllViewDimsForOneDimInCubeWoDimItself(allDimsToBeShownWithAllOtherViews,
                            aktCube,
                            d);
                    }
                }
                else
                { // => All dims in a RTSB have no views
                    // Both names then refer to the same list, so the merge below adds nothing.
                    allDimsToBeShownWithAllOtherViews = allDimsToBeShown;
                }

                // The dim to select is expanded as well, so its views appear even if it was not in
                // the given list.
                if (DimToSelect != null && aktCube != null)
                {
                    allDimsToBeShownWithAllOtherViews = _StarNavigationUtilities.BuildAllViewDimsForOneDimInCubeWoDimItself(allDimsToBeShownWithAllOtherViews,
                                                                                                                        aktCube,
                                                                                                                        DimToSelect);
                }
                if (allDimsToBeShownWithAllOtherViews != null)
                {
                    foreach (StarDim d in allDimsToBeShownWithAllOtherViews)
                    {
                        // IndexOf keeps duplicates out; the original dims stay first and new ones
                        // are appended, and the list is sorted later in FillDialogData.
                        if (allDimsToBeShown.IndexOf(d) < 0)
                            allDimsToBeShown.Add(d);
                    }
                }
            }
            catch (Exception e)
            {
                // A failure is only logged; dims added before it stay in the list.
                Logger.Log(e);
            }
        }

        private void BuildDimList()
        {
            // Replaces the list with every dim of aktCube; FillDialogData calls this only when
            // aktCube is non-null.
            allDimsToBeShown = new StarDims();
            foreach (StarDim d in aktCube.Dims)
            {
                allDimsToBeShown.Add(d);
            }
        }

        /// <summary>
        /// Orders dims by lower-cased caption with an ordinal compare, e.g. "beta" sorts before
        /// "Gamma" because both are compared in lower case.
        /// </summary>
        private int Comparison(StarDim dimIn, StarDim dimToCompareIn)
        {
            return string.CompareOrdinal(dimIn.Caption.ToLower(), dimToCompareIn.Caption.ToLower());
        }

        private void DialogLoaded(object sender, RoutedEventArgs e)
        {
            // Focus and layout are run through the dispatcher helper once the control is loaded.
            _DispatcherHelper.Run(SetFocusUpdateLayout);
        }

        /// <summary>
        /// A null input leaves allDimsToBeShown unset, so FillDialogData falls back to the cube's
        /// dims. Otherwise the dims are copied into a new list, which the later merge and sort
        /// change instead of the caller's collection.
        /// </summary>
        private void FillAllDimsToBeShown(StarDims allDimsToBeShownStarDimsIn)
        {
            if (allDimsToBeShownStarDimsIn == null)
                return;
            allDimsToBeShown = new StarDims();
            foreach (StarDim d in allDimsToBeShownStarDimsIn)
            {
                allDimsToBeShown.Add(d);
            }
        }

        private void FillDialogData(StarDim dimSelected)
        {

            if ((allDimsToBeShown == null) && (aktCube != null))
            {
                BuildDimList();
            }

            // With a dim to select, other views are added around it; without a cube, the given
            // list goes through the same step even with no dim.
            if ((allDimsToBeShown != null) && dimSelected != null && addAllOtherViews)
            {
                DimToSelect = dimSelected;
                AddAllOtherViewsAllDimsToBeShown();
            }
            else if ((allDimsToBeShown != null) && (aktCube == null) && addAllOtherViews) // RTSB
            {
                AddAllOtherViewsAllDimsToBeShown(); // the allDimsToBeShownStarDimsIn
            }

            this.xdtDims.Visibility = Visibility.Visible;

            if (allDimsToBeShown != null)
            {
                try
                {
                    // An empty list is not sorted; if sorting fails, the error is logged and the
                    // unsorted list is used.
                    if (allDimsToBeShown.Count > 0) allDimsToBeShown.Sort(Comparison);
                }
                catch (Exception ex)
                {
                    Logger.Log(ex);
                }

                // Entries are added through the dispatcher helper, and each is marked when its
                // DimId is among the slicer ids.
                _DispatcherHelper.Run(() => allDimsToBeShown.ForEach(x => ViewModel.DimensionsCollection.Add(new DimSelectEntry(x, existExtension(x)))));
            }
            xdtDims.Focus();
        }


        bool existExtension(StarDim starDimIn)
        {
            // True only when slicer ids exist, the dim is non-null and its DimId equals one of
            // them.
            return ViewModel.MarkSlicerDimIds != null && starDimIn != null && ViewModel.MarkSlicerDimIds.Any(entry => entry.Equals(starDimIn.DimId));
        }

        /// <summary>
        /// Set the focus and update
        /// </summary>
        private void SetFocusUpdateLayout()
        {
            // Focuses the control first, then the grid, updating the layout of each.
            Focus();
            UpdateLayout();
            xdtDims.Focus();
            xdtDims.UpdateLayout();
        }

        private void XdtDims_OnCellDoubleTapped(object pmSender, GridCellDoubleTappedEventArgs pmE)
        {
            DimSelectEntry r = (DimSelectEntry)pmE.Record;
            // A double tap picks the row's dim and closes with OK only if that dim has at least
            // one element; other rows do nothing.
            if (r != null && r.Dim.Elements != null && r.Dim.Elements.Count > 0)
            {
                _selectedDim = r.Dim;
                InvokeCloseControl?.Invoke(this, DialogResult.OK);
            }
        }

        private void XdtDims_OnSelectionChanged(object pmSender, GridSelectionChangedEventArgs e)
        {
            GridRowInfo aktRow;
            DimSelectEntry dimSelectEntry;
            // Only the first added row is used; a cleared selection leaves the current dim as it
            // is.
            if (e.AddedItems != null && e.AddedItems.Count > 0)
            {
                aktRow = e.AddedItems[0] as GridRowInfo;
            }
            else
                aktRow = null;
            if (aktRow != null)
            {
                dimSelectEntry = aktRow.RowData as DimSelectEntry;

                if (dimSelectEntry != null)
                {
                    _selectedDim = dimSelectEntry.Dim;
                    spNumberOfViews.Visibility = Visibility.Visible;
                    if (_selectedDim != null && _selectedDim.Mems != null)
                    {
                        int itemsCount = _selectedDim.Mems.Count;
                        // An abstract first member is left out of the count, e.g. 5 members with
                        // an abstract first one show ": 4".
                        if (itemsCount > 0 && _selectedDim.Mems[0].isAbstract)
                            itemsCount--;
                        ViewModel.ElementItemsCount = ": " + itemsCount;
                    }
                    CanExecuteOkFunc();
                }
            }
        }

        private void TbxFilterTextChanged(object sender, TextChangedEventArgs e)
        {
            delayTimer.Stop();
            delayTimer.Start();
        }

        /// <summary>
        /// Runs once per pause in typing. The timer is stopped first so it does not tick again, and
        /// the text is reset and restored with the handler detached so that this does not restart
        /// the timer. Then the filter is applied and the caret is put back.
        /// </summary>
        private void DelayTimer_Tick(object sender, EventArgs e)
        {
            string text = TbxFilter.Text;
            delayTimer.Stop();
            var ci = TbxFilter.CaretIndex;
            TbxFilter.TextChanged -= TbxFilterTextChanged;
            TbxFilter.Text = "";
            TbxFilter.Text = text;
            DoFilter();
            TbxFilter.CaretIndex = ci;
            TbxFilter.TextChanged += TbxFilterTextChanged;
        }

        /// <summary>
        /// Case-insensitive substring match of the filter text against an entry's caption, e.g.
        /// "reg" matches "Region"; objects that are not entries are excluded.
        /// </summary>
        public bool FilterNodesPredicate(object pmO)
        {
            DimSelectEntry r = pmO as DimSelectEntry;
            if (r != null)
            {
                var filterText = TbxFilter.Text.ToUpper();
                if (r.Caption.ToUpper().Contains(filterText))
                    return true;
            }
            return false;
        }

        private void DoFilter()
        {
            ShowBusy(true);
            lock (rtLockFiltering)
            {
                if (xdtDims.View != null)
                {
                    // An empty filter box removes the filter so every row shows again.
                    if (!string.IsNullOrEmpty(TbxFilter.Text))
                    {
                        xdtDims.View.Filter = FilterNodesPredicate;
                    }
                    else
                    {
                        xdtDims.View.Filter = null;
                    }
                    xdtDims.View.RefreshFilter();
                }
                TbxFilter.Focus();
                ShowBusy(false);
            }
        }

        /// <summary>
        /// Sets the wait cursor app-wide through Mouse.OverrideCursor and on this control; false
        /// clears both.
        /// </summary>
        private void ShowBusy(bool isBusyIn)
        {
            if (isBusyIn)
            {
                Mouse.OverrideCursor = Cursors.Wait;
                Cursor = Cursors.Wait;
                this.ForceCursor = true;
            }
            else
            {
                Mouse.OverrideCursor = null;
                Cursor = null;
                this.ForceCursor = true;
            }
        }

        #region IDisposable Implementation with Check for multiple calls
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        bool rtDisposed = false;
        private SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);

        /// <summary>
        /// A second call returns at once. Data context, handle, Loaded handler, grid and dim list
        /// are released only when called with true, while the timer is stopped on every first call.
        /// </summary>
        void Dispose(bool pmDisposing)
        {
            if (rtDisposed == true)
            {
                return;
            }

            if (pmDisposing)
            {
                this.DataContext = null;
                rtHandle.Dispose();
                this.Loaded -= DialogLoaded;
                xdtDims?.Dispose();
                allDimsToBeShown?.Clear();
            }
            delayTimer.Stop();
            delayTimer = null;
            rtDisposed = true;
        }
        #endregion

        #region IClosableControl Methods
        /// <summary>
        /// Raised with OK from a double tap on a dim with elements, with this control as sender.
        /// </summary>
        public event EventHandler<DialogResult> InvokeCloseControl;
        #endregion

        private void XdtDims_OnLoaded(object sender, RoutedEventArgs e)
        {
        }

        string guid = null;
        /// <summary>
        /// Created on first read and kept for the instance, so every read returns the same string.
        /// </summary>
        public string AAGuid => guid ?? (guid = Guid.NewGuid().ToString());

    }
    #region Converters
    /// <summary>
    /// Maps bound values to a row colour, given as Color or Brush to match the target type. Any
    /// null or unset value gives an empty string. With four or more values, a true fourth value
    /// gives gray, otherwise a true third value gives beige, otherwise the colour is white. A value
    /// that is not a bool is caught and white is kept.
    /// </summary>
    class MultiValueMultiConverterParameterConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values == null || values.Any(v => v == null || v == DependencyProperty.UnsetValue))
                return "";

            var c = Colors.White;
            if (values.Length > 3)
            {
                try
                {
                    if ((bool)values[3])
                    {
                        c = Colors.Gray;
                    }
                    else if ((bool)values[2])
                    {
                        c = Colors.Beige;
                    }
                }
                catch { }
            }
            return ColorOrBrush(c, targetType);
        }

        /// <summary>
        /// Any target type other than Color or Brush gets null.
        /// </summary>
        object ColorOrBrush(Color c, Type targetType)
        {
            if (targetType == typeof(Color))
            {
                return c;
            }
            if (targetType == typeof(Brush))
            {
                return new SolidColorBrush(c);
            }
            return null;
        }

        /// <summary>
        /// Splits the text on the characters of the parameter array's third element, drops empty
        /// pieces and returns the first two, e.g. "a;b" with ";" gives "a" and "b".
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter,
            System.Globalization.CultureInfo culture)
        {
            var separator = ((object[])parameter)[2].ToString();
            var splitValues = value.ToString().Split(separator.ToCharArray(),
                StringSplitOptions.RemoveEmptyEntries);
            return new object[] { splitValues[0], splitValues[1] };
        }
    }
    #endregion

}
