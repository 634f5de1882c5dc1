/*
 * Shows a list of CellExRow entries in a grid and sizes itself from them. The constructor binds
 * the list, then HideEmptyCols shows each column that at least one row fills. CalculateWidth and
 * CalculateHeight derive a size from the visible columns and the row count, so they reflect the
 * visibility set in the constructor.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using Syncfusion.UI.Xaml.Grid;

namespace SolriNia.WPF.CellInfo
{
    /// <summary>
    /// Interaction logic for CellInfoDetail.xaml
    /// </summary>
    public partial class CellInfoDetail : UserControl
    {
        /// <summary>
        /// Both the grid's item source and the basis of the height calculation.
        /// </summary>
        private readonly List<CellExRow> liste;
        public CellInfoDetail(List<CellExRow> _liste)
        {
            InitializeComponent();
            // The field must be set before HideEmptyCols, which iterates it; a null list makes
            // that loop throw.
            CtlDataGrid.ItemsSource = liste = _liste;

            HideEmptyCols();
        }

        /// <summary>
        /// Only ever sets IsHidden to false, so a column that no row fills keeps the visibility it
        /// got from the markup.
        /// </summary>
        private void HideEmptyCols()
        {
            foreach (CellExRow row in liste)
            {
                if (!string.IsNullOrEmpty(row.ColOrRow))
                {
                    colColOrRow.IsHidden = false;
                }
                if (!string.IsNullOrEmpty(row.Caption))
                {
                    colCaption.IsHidden = false;
                }
                if (!string.IsNullOrEmpty(row.ExclusionOrExtension))
                {
                    colExclusionOrExtension.IsHidden = false;
                }
                if (!string.IsNullOrEmpty(row.Element))
                {
                    colElement.IsHidden = false;
                }
                if (!string.IsNullOrEmpty(row.OtherElements))
                {
                    colOtherElements.IsHidden = false;
                }
                if (!string.IsNullOrEmpty(row.PeriodOption))
                {
                    colPeriodOption.IsHidden = false;
                }
                if (!string.IsNullOrEmpty(row.PeriodOffset))
                {
                    colPeriodOffset.IsHidden = false;
                }
                if (!string.IsNullOrEmpty(row.YearOffset))
                {
                    colYearOffset.IsHidden = false;
                }
                if (!string.IsNullOrEmpty(row.DatasetId))
                {
                    colDatasetId.IsHidden = false;
                }
                if (!string.IsNullOrEmpty(row.VariableId))
                {
                    colVariableId.IsHidden = false;
                }
                if (!string.IsNullOrEmpty(row.Cube))
                {
                    colCube.IsHidden = false;
                }
            }
        }

        public int CalculateWidth()
        {
            // Starts from 70 and adds each visible column's Width, or its MinimumWidth when Width
            // is NaN: visible columns of 100 and NaN with minimum 50 give 70 + 100 + 50 = 220. The
            // int cast drops fractions per column.
            var width = 70;
            foreach (GridColumn c in CtlDataGrid.Columns)
            {
                if (!c.IsHidden)
                {
                    if (!double.IsNaN(c.Width))
                    {
                        width += (int)c.Width;
                    }
                    else
                    {
                        width += (int)c.MinimumWidth;
                    }
                }
            }

            return width;
        }

        public int CalculateHeight()
        {
            // 40 per row plus 160, so three rows give 280.
            return liste.Count * 40 + 160;
        }
    }
}
