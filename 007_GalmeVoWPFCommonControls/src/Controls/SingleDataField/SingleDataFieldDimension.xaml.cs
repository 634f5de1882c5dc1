/*
 * Shows one cube dimension in the settings dialog: its caption, a slicer button preset to the
 * element the given data cell holds for that dimension, and, for message-type dimensions, an
 * optional year-offset grid. The constructor sets all state once and fills the slicer from the
 * cell, matching on master, database and view id together. Reset clears the slicer selection, and
 * the year checkbox enables or disables the offset up-down and writes a start value into it.
 * SingleDataFieldElements later reads the slicer selection, the checkbox and the up-down back out
 * of this control. Dispose releases the handle, then the up-down and the slicer button.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using GalmeVo.WPF.CommonControls.Controls.Common;
using GalmeVo.WPF.CommonControls.Controls.Slicer;
using BelveRio.Helpers;
using PrinoVia.Helpers;
using VelnoNia;
using CalvoVia.MetaInfos;

namespace GalmeVo.WPF.CommonControls.Controls.SingleDataField
{
	public partial class SingleDataFieldDimension : UserControl, IDisposable
	{
		#region Fields
		private readonly SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(System.IntPtr.Zero, true);
		private StarDataCell starDataCell;
		private StarCube currentStarCube;
		/// <summary>
		/// Starts as true but is always overwritten by the constructor argument.
		/// </summary>
		private bool showYearOffsetGrid = true;
		private bool rtDisposed;
		#endregion

		#region Properties
		public StarDim StarDimension { get; }
		#endregion

		/// <summary>
		/// InitializeComponent must run first, because the named XAML elements used below are not
		/// created until it runs.
		/// </summary>
		public SingleDataFieldDimension(StarCube cube, StarDim dimension, IStarHelper starHelper, StarDataCell currentCell, bool _showYearOffsetGrid = true)
		{
			InitializeComponent();
			currentStarCube = cube;
			starDataCell = currentCell;
			StarDimension = dimension;
			showYearOffsetGrid = _showYearOffsetGrid;
			dimensionName.Text = dimension.Caption;
			// The grid is shown only for dtMessage dimensions with the flag set; otherwise it
			// keeps the visibility it has in the XAML.
			if (dimension.Type == EStarDimType.dtMessage && showYearOffsetGrid)
			{
				yearOffsetGrid.Visibility = Visibility.Visible;
			}
			// Must follow the starDataCell assignment, because PopulateCombobox reads that field.
			PopulateCombobox(dimension, starHelper);
		}

		#region Event handlers
		private void PopulateCombobox(StarDim dimension, IStarHelper starHelper)
		{
			if (dimension != null)
			{
				// A cell entry for the same dimension under a different view gives null here, so
				// no caption is preset in that case.
				ElementId elem = GetElementIdByDimId(dimension.DimId, starDataCell);

				if (elem != null)
				{
					StarElement se = dimension.Elements.Find(e => e.ID == elem.ID);
					if (se != null)
					{
						// Only the shown text is preset here; the slicer itself is initialised on
						// the next line.
						slicerButton.tbDropdown.Text = se.Caption;
					}
				}
				slicerButton.Init(this.currentStarCube, dimension, starHelper);
				slicerButton.elementTreeCtrl.ViewsComboboxVisibility = Visibility.Visible;
			}
		}

		private ElementId GetElementIdByDimId(DimId dimIdIn, StarDataCell starDataCellIn)
		{
			// Returns the first entry whose master, database and view ids all match; later
			// duplicates are ignored.
			foreach (ElementId elemId in starDataCellIn.ElementIds)
			{
				if (elemId.DimId.MasterId == dimIdIn.MasterId && elemId.DimId.DatabaseId == dimIdIn.DatabaseId && elemId.DimId.ViewId == dimIdIn.ViewId)
				{
					return elemId;
				}
			}
			return null;
		}

		private void ResetButton_Click(object sender, RoutedEventArgs e)
		{
			// Clears both the selection and the visible text, so UpdateStarDataCell adds no
			// element id for this dimension.
			slicerButton.SelectedStarElement = null;
			slicerButton.tbDropdown.Text = null;
		}

		private void yearOffsetCbChecked(object sender, System.Windows.RoutedEventArgs e)
		{
			nupdYearOffset.IsEnabled = true;
			// Checking starts the offset at 0.
			nupdYearOffset.Value = 0;
		}

		private void yearOffsetCbUnchecked(object sender, System.Windows.RoutedEventArgs e)
		{
			nupdYearOffset.IsEnabled = false;
			// Unchecking writes -100, the same value UpdateStarDataCell stores in the cell when
			// the offset is off.
			nupdYearOffset.Value = -100;
		}
		#endregion

		#region Disposable
		public void Dispose()
		{
			Dispose(pmDisposing: true);
			nupdYearOffset?.Dispose();
			slicerButton?.Dispose();
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool pmDisposing)
		{
			// The flag ensures the handle is disposed at most once.
			if (rtDisposed) return;
			if (pmDisposing)
			{
				rtHandle.Dispose();
			}

			rtDisposed = true;
		}
		#endregion
	}
}
