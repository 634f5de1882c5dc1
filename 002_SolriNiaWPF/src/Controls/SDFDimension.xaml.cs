using GalmeVo.WPF.CommonControls.Controls.Slicer;
using VelnoNia;
using CalvoVia.MetaInfos;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32.SafeHandles;

namespace SolriNia.WPF.Controls;

public partial class SDFDimension : UserControl, IDisposable
{
  private readonly bool showYearOffsetGrid = true;
  private readonly StarDataCell starDataCell;
  private readonly StarCube currentStarCube;

  /// <summary>
  /// currentCell must not be null, since its ElementIds are read while populating; the year offset
  /// row appears only for year dimensions and only when _showYearOffsetGrid is true.
  /// </summary>
  public SDFDimension(StarCube cube, StarDim dimension, IStarHelper starHelper, StarDataCell currentCell, bool _showYearOffsetGrid = true)
  {
    InitializeComponent();

    currentStarCube = cube;
    starDataCell = currentCell;
    StarDimension = dimension;
    showYearOffsetGrid = _showYearOffsetGrid;

    dimensionName.Text = dimension.Caption;
    if (dimension.Type == EStarDimType.Year && showYearOffsetGrid)
      yearOffsetGrid.Visibility = Visibility.Visible;

    PopulateCombobox(dimension, starHelper);
  }

  public StarDim StarDimension { get; }
  private void PopulateCombobox(StarDim dimension, IStarHelper starHelper)
  {
    // Preselects the element the cell already holds in this dimension; with no match the dropdown
    // text stays empty.
    ElementId firstElementId = GetElementIdByDimId(dimension.DimId, starDataCell);

    if (firstElementId != null)
    {
      StarElement first = dimension.Elements.Find(e => e.ID == firstElementId.ID);
      if (first != null)
      {
        slicerButton.tbDropdown.Text = first.Caption;
      }
    }

    // Init runs after the caption is set, so the caption set above is what shows before any user
    // choice.
    slicerButton.Init(currentStarCube, dimension, starHelper);
    slicerButton.elementTreeCtrl.ViewsComboboxVisibility = Visibility.Collapsed; //because we just want to chose an element from the sdfdimension the dropdown element to chose a view should not be visible
  }

  private ElementId GetElementIdByDimId(DimId dimId, StarDataCell starDataCell)
  {
    ElementId result = null;
    // No break: if several ids match, the last one wins.
    foreach (ElementId elementId in starDataCell.ElementIds)
    {
      // All four id parts must agree, so the same master dimension seen through another view does
      // not match.
      if (
        elementId.DimId.MasterId == dimId.MasterId &&
        elementId.DimId.DatabaseId == dimId.DatabaseId &&
        elementId.DimId.DefaultViewId == dimId.DefaultViewId &&
        elementId.DimId.ViewId == dimId.ViewId
      )
      {
        result = elementId;
      }
    }
    return result;
  }

  private void ResetButton_Click(object sender, RoutedEventArgs e)
  {
    // Clears both the selection and the shown text, since setting one does not visibly clear the
    // other here.
    slicerButton.SelectedStarElement = null;
    slicerButton.tbDropdown.Text = null;
  }

  private void yearOffsetCbChecked(object sender, RoutedEventArgs e)
  {
    nupdYearOffset.IsEnabled = true;
    // Checking starts the offset from zero, so no value from earlier is kept.
    nupdYearOffset.Value = 0;
  }

  private void yearOffsetCbUnchecked(object sender, RoutedEventArgs e)
  {
    nupdYearOffset.IsEnabled = false;
    // Unchecking disables the field and stores -100 instead of leaving the last value.
    nupdYearOffset.Value = -100;
  }

  #region IDisposable

  /// <summary>
  /// Dispose resources of control
  /// </summary>
  public void Dispose()
  {
    Dispose(true);
    // The child controls are disposed even when Dispose runs again, because only the handle
    // release is guarded by rtDisposed.
    nupdYearOffset?.Dispose();
    slicerButton?.Dispose();
    GC.SuppressFinalize(this);
  }

  #region Variables
  // Flag: Has Dispose already been called?
  bool rtDisposed;

  // SafeHandle to control unmanaged resources
  readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);

  #endregion Variables
  #region Private Members
  // Dispose(bool disposing) executes in two distinct scenarios.
  // If disposing equals true, the method has been called directly
  // or indirectly by a user's code. Managed and unmanaged resources
  // can be disposed.
  // If disposing equals false, the method has been called by the 
  // runtime from inside the finalizer and should not reference other 
  // objects. Only unmanaged resources can be disposed.
  private void Dispose(bool pmDisposing)
  {
    // Check to see if Dispose has already been called.
    if (!rtDisposed)
    {
      // If disposing equals true, dispose all managed 
      // and unmanaged resources.
      if (pmDisposing)
      {
        // Release the handle
        rtHandle.Dispose();
      }

      // Note disposing has been done.
      rtDisposed = true;
    }
  }
  #endregion Private Members

  #endregion IDisposable
}
