/*
 * Wraps a page object for the dashboard designer's bindings, reading and writing its name,
 * position, size, z order and grid placement straight through to its presentation object. Each
 * setter that changes stored data marks the designer as changed and as changed for collaboration,
 * and most also raise a property notification. On a grid-positioned page the constructor takes row
 * and column limits from the page's grid definitions. Changing the row or column then clips the
 * span, snaps Top or Left to the cell, recomputes Height or Width from the spanned cells and
 * refreshes the cell size limits. The History properties keep a geometry snapshot until
 * SetHistoryValues is called again.
 */
using GalmeVo.WPF.Helpers;
using GalmeVo.WPF.Presentation.MainPage;
using BelveRio.MVVM;
using System;
using System.Windows;
using System.Windows.Controls;

namespace GalmeVo.WPF.ViewModels.DashboardDesigner
{
    /// <summary>
    /// This class is a wrapper around the StarObj. It is made for supporting the
    /// UI coding rules and the MVVM pattern.
    /// </summary>
    public class StarObjectViewModelWrapper : ViewModelBase
    {

        #region Properties
        /// <summary>
        /// Selection state lives only in the wrapper and is not written to the presentation object.
        /// </summary>
        private bool _isSelected;
        /// <summary>
        /// Every geometry and grid property reads or writes StarObject.PresObj, so PresObj must
        /// exist for all setters and for the Left, Top, Width, Height and ZIndex getters.
        /// </summary>
        public StarObj StarObject { get; private set; }
        /// <summary>
        /// Supplies, through ActPage.PresPage.GridInfo, the row and column definitions used for
        /// range checks, positions and sizes; the grid setters dereference it without null checks.
        /// </summary>
        public readonly StarMainPage starMainPage;

        /// <summary>
        /// Defines, whether the object is selected.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                this.Set(ref _isSelected, value);
            }
        }

        /// <summary>
        /// Size limits of the object's current cell, filled by SetMaxValues.
        /// </summary>
        public double MaxGridObjWidth { get; private set; }
        public double MaxGridObjHeight { get; private set; }
        /// <summary>
        /// Row and column counts and the spans still free from the object's cell; set in the
        /// constructor and the row and column setters.
        /// </summary>
        private int maxGridCol;
        private int maxGridRow;
        private int maxGridColSpan;
        private int maxGridRowSpan;
        public string Tooltip { get; private set; }
        /// <summary>
        /// Fixed at construction. When true, Tooltip mirrors Name on every rename.
        /// </summary>
        private readonly bool _nameAsTooltip;

        /// <summary>
        /// Name of the position in the designer.
        /// </summary>
        public string Name
        {
            get
            {
                return StarObject.PresObj.Name;
            }
            set
            {
                // The rename goes straight to the presentation object. Tooltip is announced here
                // by hand because its own setter is private and raises nothing.
                StarObject.PresObj.Name = value;
                if (_nameAsTooltip)
                {
                    Tooltip = value;
                    OnPropertyChanged("Tooltip");
                }
                // Both flags are set on every rename, even when the name is unchanged.
                DashboardDesignerHelper.Changed = true;
                DashboardDesignerHelper.ChangedForCollaboration = true;
            }
        }

        /// <summary>
        /// Row in grid:
        /// Only positive values, greater than zero are allowed.
        /// Only values smaller than the max rows count are allowed.
        /// </summary>
        public int? GridRow
        {
            get
            {
                // Null when PresObj or its GridInfo is missing, so an object without grid
                // placement shows no value.
                return StarObject.PresObj?.GridInfo?.Row;
            }
            set
            {
                // A null value differs from any stored row but then fails the range test, so
                // nothing is stored.
                if (StarObject.PresObj.GridInfo.Row != value)
                {
                    // Rows are one-based: with 4 row definitions, 1 to 4 are accepted and 0 or 5
                    // are rejected.
                    if (value > 0 && value <= starMainPage.ActPage.PresPage.GridInfo.GridRowDefinitions.Count)
                    {
                        StarObject.PresObj.GridInfo.Row = (int)value;
                        // Example: with 5 rows and the object moved to row 3, at most 3 rows (3,
                        // 4, 5) remain for the span.
                        MaxGridRowSpan = MaxGridRow - GridRow.Value + 1;
                        // The last covered row is GridRow + GridRowSpan - 1, and the test fires
                        // when that row lies past MaxGridRow. Example: 5 rows, row 4 and span 3
                        // give 4 + 3 - 2 = 5, so the span becomes 2. Going through the GridRowSpan
                        // property also recomputes Height and announces the span.
                        if ((GridRow + GridRowSpan - 2) >= MaxGridRow)
                        {
                            GridRowSpan = GridRowSpan - 1;
                        }
                        // Definitions are zero-based, hence Row - 1; Top snaps to the row's actual
                        // top edge.
                        Top = starMainPage.ActPage.PresPage.GridInfo.GridRowDefinitions[StarObject.PresObj.GridInfo.Row - 1].ActualTop;
                        // Computed after the span clip, so the height covers the clipped span.
                        Height = GetHeight(StarObject.PresObj.GridInfo.Row - 1);
                        DashboardDesignerHelper.Changed = true;
                        DashboardDesignerHelper.ChangedForCollaboration = true;
                        // Runs only after the range check, because SetMaxValues indexes the
                        // definitions with Row - 1 and Column - 1.
                        SetMaxValues();
                    }
                    // Raised even when the value was rejected, so a bound editor reads the
                    // unchanged row again.
                    OnPropertyChanged("GridRow");
                }
            }
        }

        /// <summary>
        /// Sums the actual heights of GridRowSpan rows from the zero-based startrow and stops at
        /// the last defined row. Example: heights 10, 20, 30 with startrow 1 and span 5 give 20 +
        /// 30 = 50. A null span makes the loop test false, so the result is 0.
        /// </summary>
        private int GetHeight(int startrow)
        {
            int height = 0;
            for (int i = 0; i < GridRowSpan && startrow + i < MaxGridRow; i++)

                height += starMainPage.ActPage.PresPage.GridInfo.GridRowDefinitions[startrow + i].ActualHeight;

            return height;
        }




        /// <summary>
        /// The row span in the grid.
        /// Only values greater than zero are allowed.
        /// </summary>
        public int? GridRowSpan
        {
            get
            {
                return StarObject.PresObj?.GridInfo?.RowSpan;
            }
            set
            {
                // A null value differs from a stored span and then throws
                // InvalidOperationException at the cast. No range check happens here, and
                // GetHeight stops at the last defined row.
                if (StarObject.PresObj.GridInfo.RowSpan != value)
                {
                    StarObject.PresObj.GridInfo.RowSpan = (int)value;
                    // Height follows the new span from the current row; Top stays where it is.
                    Height = GetHeight(StarObject.PresObj.GridInfo.Row - 1);
                    DashboardDesignerHelper.Changed = true;
                    DashboardDesignerHelper.ChangedForCollaboration = true;
                    OnPropertyChanged("GridRowSpan");
                }
            }
        }


        /// <summary>
        /// Column in grid:
        /// Only positive values, greater than zero are allowed.
        /// Only values smaller than the max column count are allowed.
        /// </summary>
        public int? GridCol
        {
            get
            {
                return StarObject.PresObj?.GridInfo?.Column;
            }
            set
            {
                if (StarObject.PresObj.GridInfo.Column != value)
                {
                    // Columns are one-based and limited to the count of column definitions, like
                    // rows.
                    if (value > 0 && value <= starMainPage.ActPage.PresPage.GridInfo.GridColDefinitions.Count)
                    {
                        StarObject.PresObj.GridInfo.Column = (int)value;
                        // Example: with 6 columns and the object in column 2, MaxGridColSpan
                        // becomes 5.
                        MaxGridColSpan = MaxGridCol - GridCol.Value + 1;
                        DashboardDesignerHelper.Changed = true;
                        DashboardDesignerHelper.ChangedForCollaboration = true;
                        // Same clip as for rows: column 5 of 6 with span 3 gives 5 + 3 - 2 = 6, so
                        // the span becomes 2 and Width is recomputed through the GridColSpan
                        // setter.
                        if (GridCol + GridColSpan - 2 >= MaxGridCol)
                        {
                            GridColSpan = GridColSpan - 1;
                        }
                        // Left snaps to the column's actual left edge, indexed zero-based.
                        Left = starMainPage.ActPage.PresPage.GridInfo.GridColDefinitions[StarObject.PresObj.GridInfo.Column - 1].ActualLeft;
                        // Computed after the clip, so the width covers the clipped span.
                        Width = GetWidth(StarObject.PresObj.GridInfo.Column - 1);
                        SetMaxValues();
                    }
                    // Raised for rejected values too, so the editor shows the stored column again.
                    OnPropertyChanged("GridCol");
                }
            }
        }

        /// <summary>
        /// Counterpart of GetHeight over column widths. Example: widths 50, 60, 70 with startcol 0
        /// and span 2 give 110.
        /// </summary>
        private int GetWidth(int startcol)
        {
            int width = 0;
            for (int i = 0; i < GridColSpan && startcol + i < MaxGridCol; i++)
                width += starMainPage.ActPage.PresPage.GridInfo.GridColDefinitions[startcol + i].ActualWidth;

            return width;
        }


        /// <summary>
        /// The column span in the grid.
        /// Only values greater than zero are allowed.
        /// </summary>
        public int? GridColSpan
        {
            get
            {
                return StarObject.PresObj?.GridInfo?.ColumnSpan;
            }
            set
            {
                if (StarObject.PresObj.GridInfo.ColumnSpan != value)
                {
                    StarObject.PresObj.GridInfo.ColumnSpan = (int)value;
                    // Width follows the new span from the current column; Left stays where it is.
                    Width = GetWidth(StarObject.PresObj.GridInfo.Column - 1);
                    DashboardDesignerHelper.Changed = true;
                    DashboardDesignerHelper.ChangedForCollaboration = true;
                    OnPropertyChanged("GridColSpan");
                }
            }
        }


        /// <summary>
        /// Left margin.
        /// </summary>
        public short? GridMarginLeft
        {
            get
            {
                return StarObject.PresObj?.GridInfo?.MarginLeft;
            }
            set
            {
                // Like the other margin setters, this one stores the value without a range check,
                // and a null value throws at the cast.
                if (StarObject.PresObj.GridInfo.MarginLeft != value)
                {
                    StarObject.PresObj.GridInfo.MarginLeft = (short)value;
                    DashboardDesignerHelper.Changed = true;
                    DashboardDesignerHelper.ChangedForCollaboration = true;
                    OnPropertyChanged("GridMarginLeft");
                }
            }
        }


        /// <summary>
        /// Right margin.
        /// </summary>
        public short? GridMarginRight
        {
            get
            {
                return StarObject.PresObj?.GridInfo?.MarginRight;
            }
            set
            {
                if (StarObject.PresObj.GridInfo.MarginRight != value)
                {
                    StarObject.PresObj.GridInfo.MarginRight = (short)value;
                    DashboardDesignerHelper.Changed = true;
                    DashboardDesignerHelper.ChangedForCollaboration = true;
                    OnPropertyChanged("GridMarginRight");
                }
            }
        }


        /// <summary>
        /// Top margin.
        /// </summary>
        public short? GridMarginTop
        {
            get
            {
                return StarObject.PresObj?.GridInfo?.MarginTop;
            }
            set
            {
                if (StarObject.PresObj.GridInfo.MarginTop != value)
                {
                    StarObject.PresObj.GridInfo.MarginTop = (short)value;
                    DashboardDesignerHelper.Changed = true;
                    DashboardDesignerHelper.ChangedForCollaboration = true;
                    OnPropertyChanged("GridMarginTop");
                }
            }
        }


        /// <summary>
        /// Button margin.
        /// </summary>
        public short? GridMarginButton
        {
            get
            {
                return StarObject.PresObj?.GridInfo?.MarginButton;
            }
            set
            {
                if (StarObject.PresObj.GridInfo.MarginButton != value)
                {
                    StarObject.PresObj.GridInfo.MarginButton = (short)value;
                    DashboardDesignerHelper.Changed = true;
                    DashboardDesignerHelper.ChangedForCollaboration = true;
                    OnPropertyChanged("GridMarginButton");
                }
            }
        }


        /// <summary>
        /// Grid columns width.
        /// </summary>
        public double? GridColWidth
        {
            get
            {
                return StarObject.PresObj?.GridInfo?.Width;
            }
            set
            {
                if (StarObject.PresObj.GridInfo.Width != value)
                {
                    StarObject.PresObj.GridInfo.Width = (double)value;
                    DashboardDesignerHelper.Changed = true;
                    DashboardDesignerHelper.ChangedForCollaboration = true;
                    OnPropertyChanged("GridColWidth");
                }
            }
        }


        /// <summary>
        /// Grid columns height.
        /// </summary>
        public double? GridColHeight
        {
            get
            {
                return StarObject.PresObj?.GridInfo?.Height;
            }
            set
            {
                // Neither this setter nor the minimum size and alignment setters raise a property
                // notification; they only store the value and set both flags.
                if (StarObject.PresObj.GridInfo.Height != value)
                {
                    StarObject.PresObj.GridInfo.Height = (double)value;
                    DashboardDesignerHelper.Changed = true;
                    DashboardDesignerHelper.ChangedForCollaboration = true;
                }
            }
        }


        /// <summary>
        /// Grid column minimal width (only used when column width is negative)
        /// </summary>
        public double? GridColMinWidth
        {
            get
            {
                return StarObject.PresObj?.GridInfo?.MinWidth;
            }
            set
            {
                if (StarObject.PresObj.GridInfo.MinWidth != value)
                {
                    StarObject.PresObj.GridInfo.MinWidth = (double)value;
                    DashboardDesignerHelper.Changed = true;
                    DashboardDesignerHelper.ChangedForCollaboration = true;
                }
            }
        }


        /// <summary>
        /// Grid colum minimal height (only used when column height is negative)
        /// </summary>
        public double? GridColMinHeight
        {
            get
            {
                return StarObject.PresObj?.GridInfo?.MinHeight;
            }
            set
            {
                if (StarObject.PresObj.GridInfo.MinHeight != value)
                {
                    StarObject.PresObj.GridInfo.MinHeight = (double)value;
                    DashboardDesignerHelper.Changed = true;
                    DashboardDesignerHelper.ChangedForCollaboration = true;
                }
            }
        }

        public int MaxGridCol
        {
            get
            {
                return maxGridCol;
            }
            set
            {
                // Notifies only on a real change. Within this class, MaxGridRow and MaxGridCol are
                // assigned only by the constructor.
                if (maxGridCol != value)
                {
                    maxGridCol = value;
                    OnPropertyChanged("MaxGridCol");
                }
            }
        }

        public int MaxGridColSpan
        {
            get
            {
                return maxGridColSpan;
            }
            set
            {
                if (maxGridColSpan != value)
                {
                    maxGridColSpan = value;
                    OnPropertyChanged("MaxGridColSpan");
                }
            }
        }

        public int MaxGridRow
        {
            get
            {
                return maxGridRow;
            }
            set
            {
                if (maxGridRow != value)
                {
                    maxGridRow = value;
                    OnPropertyChanged("MaxGridRow");
                }
            }
        }

        public int MaxGridRowSpan
        {
            get
            {
                return maxGridRowSpan;
            }
            set
            {
                if (maxGridRowSpan != value)
                {
                    maxGridRowSpan = value;
                    OnPropertyChanged("MaxGridRowSpan");
                }
            }
        }


        /// <summary>
        /// Alignment of an Object inside of its grid cell.
        /// </summary>
        public int? HorizontalAlignment
        {
            get
            {
                return StarObject.PresObj?.GridInfo?.HorizontalAlignment;
            }
            set
            {
                if (StarObject.PresObj.GridInfo.HorizontalAlignment != value)
                {
                    StarObject.PresObj.GridInfo.HorizontalAlignment = (int)value;
                    DashboardDesignerHelper.Changed = true;
                    DashboardDesignerHelper.ChangedForCollaboration = true;
                }
            }
        }


        /// <summary>
        /// Alignment of an Object inside of its grid cell.
        /// </summary>
        public int? VerticalAlignment
        {
            get
            {
                return StarObject.PresObj?.GridInfo?.VerticalAlignment;
            }
            set
            {
                if (StarObject.PresObj.GridInfo.VerticalAlignment != value)
                {
                    StarObject.PresObj.GridInfo.VerticalAlignment = (int)value;
                    DashboardDesignerHelper.Changed = true;
                    DashboardDesignerHelper.ChangedForCollaboration = true;
                }
            }
        }


        /// <summary>
        /// Gets the left coordinate.
        /// </summary>
        /// <value>
        /// The left.
        /// </value>
        public int Left
        {
            get
            {
                return StarObject.PresObj.Left;
            }
            set
            {
                // Left, Top, Width and Height compare first, so assigning the current value marks
                // nothing as changed.
                if (StarObject.PresObj.Left != value)
                {
                    StarObject.PresObj.Left = value;
                    OnPropertyChanged("Left");
                    // Like the other geometry setters, Left sets
                    // ChangedForCollaboration.
                    DashboardDesignerHelper.Changed = true;
                    DashboardDesignerHelper.ChangedForCollaboration = true;
                }
            }
        }


        /// <summary>
        /// Gets the top coordinate.
        /// </summary>
        /// <value>
        /// The top.
        /// </value>
        public int Top
        {
            get
            {
                return StarObject.PresObj.Top;
            }
            set
            {
                if (StarObject.PresObj.Top != value)
                {
                    StarObject.PresObj.Top = value;
                    OnPropertyChanged("Top");
                    DashboardDesignerHelper.Changed = true;
                    DashboardDesignerHelper.ChangedForCollaboration = true;
                }
            }
        }

        /// <summary>
        /// Gets the width.
        /// </summary>
        /// <value>
        /// The width.
        /// </value>
        public int Width
        {
            get
            {
                return StarObject.PresObj.Width;
            }
            set
            {
                if (StarObject.PresObj.Width != value)
                {
                    StarObject.PresObj.Width = value;
                    OnPropertyChanged("Width");
                    DashboardDesignerHelper.Changed = true;
                    DashboardDesignerHelper.ChangedForCollaboration = true;
                }
            }
        }

        /// <summary>
        /// Gets the height.
        /// </summary>
        /// <value>
        /// The height.
        /// </value>
        public int Height
        {
            get
            {
                return StarObject.PresObj.Height;
            }
            set
            {
                if (StarObject.PresObj.Height != value)
                {
                    StarObject.PresObj.Height = value;
                    OnPropertyChanged("Height");
                    DashboardDesignerHelper.Changed = true;
                    DashboardDesignerHelper.ChangedForCollaboration = true;
                }
            }
        }

        /// <summary>
        /// Gets the z index.
        /// </summary>
        /// <value>
        /// The z index.
        /// </value>
        public int ZIndex
        {
            get
            {
                return StarObject.PresObj.ZIndex;
            }
            set
            {
                if (StarObject.PresObj.ZIndex != value)
                {
                    StarObject.PresObj.ZIndex = value;
                    // Also sets the attached Panel.ZIndex on the wrapped element, so on-screen
                    // stacking changes at once; this is skipped when no element is wrapped.
                    if (StarObject.SilverlightControlWrappedFe != null)
                    {
                        Panel.SetZIndex(StarObject.SilverlightControlWrappedFe, value);
                    }
                    OnPropertyChanged("ZIndex");
                    DashboardDesignerHelper.Changed = true;
                    DashboardDesignerHelper.ChangedForCollaboration = true;
                }
            }
        }

        /// <summary>Gets a value indicating whether the graphics object is a layout object to reduce code.</summary>
        /// <value>Wether the grafics object is type StarGridLayoutObj or StarGridLayoutObj.SPgridTab.</value>
        public bool IsLayoutObject { get; private set; }

        /// <summary>
        /// Gets the history left.
        /// </summary>
        public int HistoryLeft { get; private set; }

        /// <summary>
        /// Gets the history top.
        /// </summary>
        public int HistoryTop { get; private set; }

        /// <summary>
        /// Gets the history width.
        /// </summary>
        public int HistoryWidth { get; private set; }

        /// <summary>
        /// Gets the history height.
        /// </summary>
        public int HistoryHeight { get; private set; }

        /// <summary>
        /// Gets the z index.
        /// </summary>
        /// <value>
        /// The z index.
        /// </value>
        public int HistoryZIndex { get; private set; }

        #endregion Properties

        /// <summary>
        /// Wraps the object of the page. An object without a tooltip of its own shows its name as
        /// tooltip, which then follows renames. On a page positioned by grid the limits of the
        /// grid editors are taken from the page's grid definitions.
        /// </summary>
        public StarObjectViewModelWrapper(StarObj starObject, bool isLayoutObject, StarMainPage starMainPage)
        {
            StarObject = starObject;
            IsLayoutObject = isLayoutObject;
            this.starMainPage = starMainPage;
            // Decided once; afterwards Tooltip follows Name and is never read again from the
            // presentation object's tooltip.
            _nameAsTooltip = string.IsNullOrEmpty(starObject.PresObj.ToolTip);
            Tooltip = _nameAsTooltip ? starObject.PresObj.Name : starObject.PresObj.ToolTip;

            // The null-conditional chain lets a wrapper exist without a main page or active page;
            // the grid limits then stay 0.
            var presPage = starMainPage?.ActPage?.PresPage;
            var objGridInfo = starObject.PresObj.GridInfo;
            if (presPage != null && presPage.UseGridInfo && presPage.GridInfo != null && objGridInfo != null)
            {
                MaxGridRow = presPage.GridInfo.GridRowDefinitions.Count;
                MaxGridCol = presPage.GridInfo.GridColDefinitions.Count;
                // Example: 4 rows and the object in row 2 give MaxGridRowSpan 3. These spans are
                // computed before the range check, so an object outside the grid gets a zero or
                // negative limit.
                MaxGridRowSpan = MaxGridRow - objGridInfo.Row + 1;
                MaxGridColSpan = MaxGridCol - objGridInfo.Column + 1;
                // Checks both indices so SetMaxValues reads only existing definitions.
                if (objGridInfo.Row > 0 && objGridInfo.Row <= MaxGridRow && objGridInfo.Column > 0 && objGridInfo.Column <= MaxGridCol)
                {
                    SetMaxValues();
                }
            }

            // The snapshot is taken for every object, whether or not it is placed by grid.
            SetHistoryValues();
        }

        /// <summary>
        /// Reads the defined width and height of the object's cell. A negative definition falls
        /// back to the cell's actual size; for example, a column defined as -1 uses its
        /// ActualWidth. Row and Column must lie within the definitions.
        /// </summary>
        private void SetMaxValues()
        {
            MaxGridObjWidth = starMainPage.ActPage.PresPage.GridInfo.GridColDefinitions[StarObject.PresObj.GridInfo.Column - 1].Width;
            MaxGridObjHeight = starMainPage.ActPage.PresPage.GridInfo.GridRowDefinitions[StarObject.PresObj.GridInfo.Row - 1].Height;
            if (MaxGridObjWidth < 0)
            {
                MaxGridObjWidth = starMainPage.ActPage.PresPage.GridInfo.GridColDefinitions[StarObject.PresObj.GridInfo.Column - 1].ActualWidth;
            }
            if (MaxGridObjHeight < 0)
            {
                MaxGridObjHeight = starMainPage.ActPage.PresPage.GridInfo.GridRowDefinitions[StarObject.PresObj.GridInfo.Row - 1].ActualHeight;
            }
        }

        /// <summary>
        /// Copies the current geometry and z index into the History properties. The snapshot
        /// changes only when this method is called, not when the geometry setters run.
        /// </summary>
        public void SetHistoryValues()
        {
            HistoryLeft = StarObject.PresObj.Left;
            HistoryTop = StarObject.PresObj.Top;
            HistoryWidth = StarObject.PresObj.Width;
            HistoryHeight = StarObject.PresObj.Height;
            HistoryZIndex = StarObject.PresObj.ZIndex;
        }
    }
}
