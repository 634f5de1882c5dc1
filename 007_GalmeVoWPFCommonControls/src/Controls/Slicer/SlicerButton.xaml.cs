/*
 * Slicer control made of a text box that shows the caption of an element picked from a popup
 * element tree, and that can be dragged to a drop target. Init loads the tree from a cube,
 * dimension and helper. Selecting a tree row stores the element, writes its caption into
 * tbDropdown, closes the popup and resets the click counter. TogglePopupButton_Click closes the
 * popup on every second click. Dispose unhooks the selection handler, disposes the tree and closes
 * the popup.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Xml.Serialization;
using Microsoft.Win32.SafeHandles;
using GalmeVo.WPF.CommonControls.Controls.ElementTree;
using VelnoNia;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.UI.Xaml.TreeGrid;
using Syncfusion.Windows.Shared;
using CalvoVia.MetaInfos;

namespace GalmeVo.WPF.CommonControls.Controls.Slicer
{
    public partial class SlicerButton : UserControl, IDisposable
    {
        /// <summary>
        /// Remains null until a tree row is selected, so a drag started before that carries no
        /// "Object".
        /// </summary>
        private StarElement selectedStarElement;

        #region IDisposable
        /// <summary>
        /// Counts toggle-button clicks since the last reset; tree selection and the second click
        /// both set it back to 0.
        /// </summary>
        private int toggleButtonClickCounter;
        private bool rtDisposed;
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);

        public SlicerButton()
        {
            InitializeComponent();
            elementTreeCtrl.TreeGrid.SelectionChanged += ElementTreeCtrl_SelectedViewChanged;
            this.TogglePopupButton.MouseLeftButtonDown += TogglePopupButtonOnMouseLeftButtonDown;
            this.tbDropdown.MouseMove += TbDropdownOnMouseMove;
        }

        /// <summary>
        /// Starts a drag as soon as the mouse moves over the text box with the left button held.
        /// The payload carries the caption as text and, once an element has been chosen, the
        /// element itself under "Object". DoDragDrop blocks until the drop ends.
        /// </summary>
        private void TbDropdownOnMouseMove(object sender, MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                var dataObject = new DataObject();
                dataObject.SetData(DataFormats.StringFormat, tbDropdown.Text);
                if (selectedStarElement != null)
                    dataObject.SetData("Object", selectedStarElement);
                DragDrop.DoDragDrop(this, dataObject, DragDropEffects.Copy | DragDropEffects.Move);

            }
        }

        private void TogglePopupButtonOnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Fills the popup's element tree for the given dimension and passes null as the tree's
        /// fourth argument.
        /// </summary>
        public void Init(StarCube starCube, StarDim dimension, IStarHelper starHelper)
        {
            elementTreeCtrl.Init(starCube, dimension, starHelper, null);
        }
        /// <summary>
        /// The setter only replaces the stored element; tbDropdown keeps its old caption, because
        /// only a tree selection rewrites the text.
        /// </summary>
        public StarElement SelectedStarElement {
            get { return this.selectedStarElement; }
            set { this.selectedStarElement = value; }
        }

        /// <summary>
        /// Only the first added item is used. A row that is not an ElementTreeGridRow is ignored
        /// and leaves the previous element and caption in place.
        /// </summary>
        private void ElementTreeCtrl_SelectedViewChanged(object sender, GridSelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                if (e.AddedItems[0] is TreeGridRowInfo rowInfo)
                {
                    if (rowInfo.RowData is ElementTreeGridRow elementTreeGridRow)
                    {
                        selectedStarElement = elementTreeGridRow.StarElement;
                        tbDropdown.Text = SelectedStarElement.Caption;
                        slicerPopUp.IsOpen = false;

                        // Popup wird if 2x geclickt und beim ersten Klick zugeklappt obwohl das Popup bereits zu ist
                        toggleButtonClickCounter = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Example: the first click raises the counter to 1 and leaves the popup alone here; the
        /// second click reaches 2, forces the popup closed and resets the counter to 0.
        /// </summary>
        private void TogglePopupButton_Click(object sender, RoutedEventArgs e)
        {
            toggleButtonClickCounter++;
            if (toggleButtonClickCounter > 1)
            {
                slicerPopUp.IsOpen = false;
                toggleButtonClickCounter = 0;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// The rtDisposed flag makes repeated calls do nothing. A call with false only marks the
        /// control as disposed.
        /// </summary>
        private void Dispose(bool pmDisposing)
        {
            if (rtDisposed == true) return;

            if (pmDisposing == true)
            {
                rtHandle.Dispose();
                // The null checks let Dispose run even when the tree control or its grid does not
                // exist.
                if (this.elementTreeCtrl?.TreeGrid != null)
                {
                    this.elementTreeCtrl.TreeGrid.SelectionChanged -= ElementTreeCtrl_SelectedViewChanged;
                    this.elementTreeCtrl.Dispose();
                }

                slicerPopUp.IsOpen = false;
            }

            rtDisposed = true;
        }
        #endregion IDisposable
    }
}
