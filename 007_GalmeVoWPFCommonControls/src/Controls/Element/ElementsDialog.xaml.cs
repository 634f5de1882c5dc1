/*
 * Lets the user pick one dimension and one of its elements from two Syncfusion grids, narrowed by
 * a cube combo box and by caption filters. Init (add mode) or InitAsync (edit mode, which calls
 * Init with setEvent false) fills rtStarDims with the allowed dims and copies them into the view
 * model. The cube combo then narrows the left grid to dims that are both in the chosen cube and in
 * rtStarDims. Selecting a dim fills the shared StarElements list, loading metadata through the WCF
 * connector when the dim's Elements is null. The choice is exposed through StarDimSelected and
 * StarElementSelected, and a double-click on the right grid raises InvokeCloseControl with OK when
 * allowDoubleClick is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.Localization;
using BelveRio.Infrastructure;
using BelveRio.Models;
using VelnoNia;
using PrinoVia.Helpers;
using CalvoVia.MetaInfos;
using CalvoVia.Project;
using Syncfusion.UI.Xaml.Grid;
using Unity;

namespace GalmeVo.WPF.CommonControls.Controls.Element
{
    /// <inheritdoc cref="IClosableControl" />
    /// <summary>
    ///     Interaktionslogik für ElementsDialog.xaml
    /// </summary>
    public partial class ElementsDialog : IClosableControl
    {
        /// <summary>
        /// Resolved from the shared container in the constructor; supplies the cube metadata and
        /// loads elements that have not been fetched yet.
        /// </summary>
        private readonly IWcfConnector wcfConnector;
        internal ViewModel viewModel;

        public Func<bool> canExecute;
        /// <summary>
        /// Every dim Init accepted, in the order it added them; cbCubes_SelectionChangedAsync
        /// rebuilds the left grid from this list.
        /// </summary>
        private StarDims rtStarDims;

        public ElementsDialog()
        {
            InitializeComponent();
            canExecute = () => CanExecute();
            viewModel = new ViewModel();
            DataContext = viewModel;

            wcfConnector = CommonControlsStaticInstances.Container.Resolve<IWcfConnector>();
        }

        internal bool CanExecute()
        {
            // True only when both grids have a row selected, that is, a dim and an element are
            // both chosen.
            return CtlDataGridR.SelectedIndex >= 0 && CtlDataGridL.SelectedIndex >= 0;
        }

        private void FillCubeCombo()
        {
            // Captions starting with this localized text mark the "no cube" entry, both below and
            // in cbCubes_SelectionChangedAsync.
            var localizedCaption = "Keiner".GetLocalized();

            var noneCube = new StarCube
            {
                Caption = $"{localizedCaption} ({"ShowAllDimensionsViews".GetLocalized()})"
            };

            var cubes = ProtobufHelper.Clone<List<StarCube>>(wcfConnector?.ExtendedUserInfos?.MetaData?.Cubes);
            // Command cubes are never offered; the rest are ordered by caption and placed after
            // the "no cube" entry.
            var orderedCubes = cubes.Where(c => c.Type != EStarCubeType.Command).OrderBy(c => c.Caption);

            var allCubes = new List<StarCube> { noneCube };
            allCubes.AddRange(orderedCubes);

            cbCubes.ItemsSource = allCubes;

            // With more than one database, each cube caption gets its database and id appended so
            // cubes of the same name can be told apart, e.g. "Sales" becomes "Sales (Db, id=7)";
            // the "no cube" entry is skipped by its caption prefix.
            if (wcfConnector?.ExtendedUserInfos?.MetaData?.Databases?.Count > 1)
            {
                foreach (var item in cbCubes.ItemsSource)
                {
                    if (item is StarCube cb)
                    {
                        if (!cb.Caption.StartsWith(localizedCaption))
                        {
                            cb.Caption = cb.Caption + $" ({cb.CubeId.DatabaseCaption}, id={cb.CubeId.ID})";
                        }
                    }
                }
            }

            cbCubes.SelectedItem = noneCube;
        }

        public void Init(StarDims _starDims, IEnumerable<CaptionObjectWrapper<PresElementSetting>> defaultElements, bool pmIsMultiDb, PresElementSetting selectedDefaultElement = null, bool setEvent = true, string title = "")
        {
            // A fresh list on each call, created before the cube combo is filled because the cube
            // selection handler reads it.
            rtStarDims = new StarDims();

            if (setEvent)
            {
                tbTitle.Text = "AddElement".GetLocalized();
            }
            // An explicit title overrides the localized add-mode title; in edit mode InitAsync
            // sets its own title after this call.
            if (!string.IsNullOrEmpty(title))
            {
                tbTitle.Text = title;
            }

            FillCubeCombo();

            foreach (StarDim starDim in _starDims)
            {
                // Dims whose element list is known to be empty are skipped; a null Elements
                // passes, since those elements are loaded on selection.
                if (starDim.Elements?.Count == 0)
                {
                    continue;
                }

                if (setEvent)
                {
                    if (defaultElements == null)
                    {
                        viewModel.StarDims.Add(starDim);
                        rtStarDims.Add(starDim);
                    }
                    else if (defaultElements.All(x => x.Item.DimCaption != starDim.Caption))
                    {
                        viewModel.StarDims.Add(starDim);
                        rtStarDims.Add(starDim);
                    }
                }
                else
                {
                    // The Where/All pair is true only when no default element uses this dim; the
                    // dim of the element being edited is kept as well. In this branch
                    // defaultElements and selectedDefaultElement are both dereferenced, so edit
                    // mode needs both to be non-null.
                    if (defaultElements.Where(x => x.Item.DimCaption == starDim.Caption).All(x => x.Item.DimCaption != starDim.Caption) || starDim.Caption == selectedDefaultElement.DimCaption)
                    {
                        viewModel.StarDims.Add(starDim);
                        rtStarDims.Add(starDim);
                    }
                }
            }
            viewModel.StarDims.Sort(new StarDimComparer());

            viewModel.IsStarDimFilterEnabled = true;
            CtlDataGridL.ItemsSource = viewModel.StarDims;

            // Column 1 is shown only in multi-database projects.
            if (pmIsMultiDb)
            {
                CtlDataGridL.Columns[1].IsHidden = false;
            }

            // In edit mode the handlers are subscribed later by InitAsync, after its programmatic
            // selections, so those selections do not invoke them.
            if (setEvent)
            {
                CtlDataGridL.SelectionChanged += CtlDataGridL_SelectionChanged;
                CtlDataGridR.SelectionChanged += CtlDataGridR_SelectionChanged;
            }

            TbFilter.ToolTip = $"{viewModel.StarDims.Count}";
        }

        public async Task<bool> InitAsync(StarDims _starDims, PresElementSetting selectedDefaultElement, IEnumerable<CaptionObjectWrapper<PresElementSetting>> defaultElements, bool pmIsMultiDb)
        {
            // Runs Init in edit mode, so the dims used by other default elements are left out.
            Init(_starDims, defaultElements, pmIsMultiDb, selectedDefaultElement, setEvent: false);

            tbTitle.Text = "EditElement".GetLocalized();

            foreach (var dim in viewModel.StarDims)
            {
                if (dim.Caption == selectedDefaultElement.DimCaption)
                {
                    CtlDataGridL.SelectedItem = dim;
                    break;
                }
            }

            // Called directly once with null arguments, which the handler ignores. Because it is
            // async void, it returns at its first await when the dim's elements still have to be
            // loaded.
            CtlDataGridL_SelectionChanged(null, null);

            CtlDataGridL.SelectionChanged += CtlDataGridL_SelectionChanged;

            // The list is still empty when the handler is waiting on a metadata load, so the
            // selected dim's metadata is awaited here too and the right grid is bound to the
            // shared list.
            if (viewModel.StarElements == null || viewModel.StarElements.Count == 0)
            {
                StarDimSelected = await wcfConnector.StarHelper.AssureMetaData(StarDimSelected).ConfigureAwait(true);
                CtlDataGridR.ItemsSource = viewModel.StarElements;
            }
            // Selects the element whose caption matches the edited one; if none matches, the right
            // grid keeps no selection.
            for (int i = 0; i < viewModel.StarElements.Count; i++)
            {
                if (viewModel.StarElements[i].Caption == selectedDefaultElement.ElementCaption)
                {
                    CtlDataGridR.SelectedIndex = i;

                    break;
                }
            }

            CtlDataGridR.SelectionChanged += CtlDataGridR_SelectionChanged;
            ScrollSelectedRowIntoView(CtlDataGridR);

            TbFilterElements.ToolTip = $"{viewModel.StarElements.Count}";

            viewModel.IsStarElementsFilterEnabled = true;
            return true;
        }
        private void CtlDataGridR_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            var newValue = CtlDataGridR.SelectedItem as StarElement;

            // A cleared selection leaves StarElementSelected at its previous value.
            if (newValue != null)
            {
                StarElementSelected = newValue;
                ScrollSelectedRowIntoView(CtlDataGridR);
            }
        }

        private async void CtlDataGridL_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            var newValue = CtlDataGridL.SelectedItem as StarDim;

            if (newValue != null)
            {
                StarDimSelected = newValue;

                // The right grid, its element list and the element filter are reset before
                // anything is loaded, so elements of the previous dim never stay visible.
                CtlDataGridR.ItemsSource = null;
                viewModel.StarElements.Clear();
                TbFilterElements.Text = string.Empty;

                if (newValue.Elements == null)
                {
                    // The wait cursor is reset however the call ends; a failed load shows no elements.
                    var requestedDim = newValue;
                    Mouse.OverrideCursor = Cursors.Wait;
                    try
                    {
                        newValue = await wcfConnector.StarHelper.AssureMetaData(newValue).ConfigureAwait(true);
                    }
                    catch (Exception ex)
                    {
                        Logger.Log(ex);
                    }
                    finally
                    {
                        Mouse.OverrideCursor = null;
                    }

                    // If the user picked another dim while the load was pending, this result is
                    // dropped so it cannot overwrite the newer selection's elements.
                    if (CtlDataGridL.SelectedItem != requestedDim)
                    {
                        return;
                    }
                }

                // After a failed load, Elements is still null, so the right grid stays empty and
                // its tooltip shows 0.
                if (newValue.Elements != null)
                {
                    foreach (var element in newValue.Elements)
                    {
                        viewModel.StarElements.Add(element);
                    }

                    viewModel.StarElements.Sort(new StarElementComparer());

                    CtlDataGridR.ItemsSource = viewModel.StarElements;
                    viewModel.IsStarElementsFilterEnabled = true;
                    ScrollSelectedRowIntoView(CtlDataGridL);
                }

                TbFilterElements.ToolTip = $"{viewModel.StarElements.Count}";
            }
        }

        private void CtlDataGridR_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Closing needs allowDoubleClick as well as a chosen dim and element.
            if (allowDoubleClick)
            {
                if (StarDimSelected != null && StarElementSelected != null)
                {
                    InvokeCloseControl(this, DialogResult.OK);
                }
            }
        }

        private void ScrollSelectedRowIntoView(SfDataGrid ctlDataGrid)
        {
            // The row index is the selected index and the column is 0; with no selection nothing
            // is scrolled.
            if (ctlDataGrid.SelectedIndex > -1)
            {
                try
                {
                    ctlDataGrid.ScrollInView(new Syncfusion.UI.Xaml.ScrollAxis.RowColumnIndex(ctlDataGrid.SelectedIndex, 0));
                }
                catch { } //manchmal "RecordManager must be attached to row-level to access cash manger.				 Path:SyncfusionDataGrid.xaml Line 31	Column:2" :-(
            }
        }

        public StarDim StarDimSelected { get; set; }
        public StarElement StarElementSelected { get; set; }

        private void TbFilter_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Any change to the dim filter drops the element grid, because its dim may no longer
            // be listed.
            CtlDataGridR.SelectedIndex = -1;
            CtlDataGridR.ItemsSource = null;

            if (TbFilter.Text.Length == 0)
            {
                // The lists raise no change notifications, so ItemsSource is set to null first to
                // make the grid rebind.
                CtlDataGridL.ItemsSource = null;
                CtlDataGridL.ItemsSource = viewModel.StarDims;
                TbFilter.ToolTip = $"{viewModel.StarDims.Count}";

                return;
            }

            // The match is case-insensitive and substring-based, e.g. "reg" matches "Region" and
            // "Sub-Region".
            var upperSearchTerm = TbFilter.Text.ToUpper();
            var foundDims = new List<StarDim>();

            foreach (var dim in viewModel.StarDims)
            {
                if (dim.Caption.ToUpper().Contains(upperSearchTerm))
                {
                    foundDims.Add(dim);
                }
            }

            CtlDataGridL.ItemsSource = null;
            CtlDataGridL.ItemsSource = foundDims;
            string localizedTooltip = "FoundElements".GetLocalized();

            // The localized format receives the number found, then the total.
            TbFilter.ToolTip = string.Format(localizedTooltip, foundDims.Count, viewModel.StarDims.Count);
        }

        private async void TbFilterElements_TextChanged(object sender, TextChangedEventArgs e)
        {
            // A debounce: each keystroke's handler waits 500 ms and gives up if the text changed
            // meanwhile. When "ab" is typed quickly, the handler for "a" sees "ab" and returns,
            // and only the "ab" handler filters.
            if (await HasFilterTextChangedAfterDelay())
            {
                return;
            }

            if (TbFilterElements.Text.Length == 0)
            {
                CtlDataGridR.ItemsSource = null;
                CtlDataGridR.ItemsSource = viewModel.StarElements;
                TbFilterElements.ToolTip = $"{viewModel.StarElements.Count}";

                return;
            }

            var upperSearchTerm = TbFilterElements.Text.ToUpper();
            var foundElements = new List<StarElement>();

            foreach (var element in viewModel.StarElements)
            {
                if (element.Caption.ToUpper().Contains(upperSearchTerm))
                {
                    foundElements.Add(element);
                }
            }

            // Filters the full element list of the current dim, not the previously filtered
            // result.
            CtlDataGridR.ItemsSource = foundElements;
            CtlDataGridR.SelectedIndex = -1;
            string localizedTooltip = "FoundElements".GetLocalized();

            TbFilterElements.ToolTip = string.Format(localizedTooltip, foundElements.Count, viewModel.StarElements.Count);
        }

        public event EventHandler<DialogResult> InvokeCloseControl;

        private async Task<bool> HasFilterTextChangedAfterDelay()
        {
            var txt = TbFilterElements.Text;
            // Runs on the UI thread, so the text is read again after the delay.
            await Task.Delay(500);

            return txt != TbFilterElements.Text;
        }

        private void cbCubes_SelectionChangedAsync(object sender, SelectionChangedEventArgs e)
        {
            var newValue = cbCubes.SelectedItem as StarCube;
            CtlDataGridL.ItemsSource = null;
            viewModel.StarDims.Clear();

            // A null selection or the "no cube" entry restores all dims from rtStarDims; a real
            // cube shows only its dims that Init also accepted, matched by caption.
            if (newValue != null && !newValue.Caption.StartsWith("Keiner".GetLocalized()))
            {
                foreach (var dim in newValue.Dims)
                {
                    if (dim.Elements?.Count == 0)
                    {
                        continue;
                    }
                    if (!rtStarDims.Cast<StarDim>().Any(d => d.Caption == dim.Caption))
                    {
                        continue;
                    }
                    viewModel.StarDims.Add(dim);
                }
            }
            else
            {
                foreach (var dim in rtStarDims)
                {
                    viewModel.StarDims.Add(dim);
                }
            }

            // The element filter stays disabled and the right grid empty until a dim is selected.
            viewModel.IsStarDimFilterEnabled = true;
            viewModel.IsStarElementsFilterEnabled = false;
            CtlDataGridL.ItemsSource = viewModel.StarDims;
            CtlDataGridR.ItemsSource = null;
        }

        public bool allowDoubleClick { get; set; }

        /// <summary>
        /// Bound as DataContext; only the two filter flags raise PropertyChanged, and only when
        /// their value actually changes.
        /// </summary>
        public class ViewModel : INotifyPropertyChanged
        {
            public event PropertyChangedEventHandler PropertyChanged;

            private bool isStarDimFilterEnabled;
            private bool isStarElementsFilterEnabled;

            /// <summary>
            /// Plain lists without change notification, which is why the code resets ItemsSource
            /// whenever their contents change.
            /// </summary>
            public List<StarDim> StarDims { get; set; }
            public List<StarElement> StarElements { get; set; }

            public bool IsStarDimFilterEnabled
            {
                get
                {
                    return isStarDimFilterEnabled;
                }
                set
                {
                    if (isStarDimFilterEnabled != value)
                    {
                        isStarDimFilterEnabled = value;
                        NotifyPropertyChanged();
                    }
                }
            }

            public bool IsStarElementsFilterEnabled
            {
                get
                {
                    return isStarElementsFilterEnabled;
                }
                set
                {
                    if (isStarElementsFilterEnabled != value)
                    {
                        isStarElementsFilterEnabled = value;
                        NotifyPropertyChanged();
                    }
                }
            }

            public ViewModel()
            {
                StarDims = new List<StarDim>();
                StarElements = new List<StarElement>();
            }

            private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Orders dims by caption with a culture-sensitive comparison; a null caption sorts before
        /// any text.
        /// </summary>
        private class StarDimComparer : IComparer<StarDim>
        {
            public int Compare(StarDim x, StarDim y)
            {
                return string.Compare(x.Caption, y.Caption);
            }
        }

        /// <summary>
        /// Same caption ordering as for dims, used after each dim's elements are loaded.
        /// </summary>
        private class StarElementComparer : IComparer<StarElement>
        {
            public int Compare(StarElement x, StarElement y)
            {
                return string.Compare(x.Caption, y.Caption);
            }
        }
    }
}
