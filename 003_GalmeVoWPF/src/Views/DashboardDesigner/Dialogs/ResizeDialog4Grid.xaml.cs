/*
 * A WPF control for editing where selected dashboard objects sit in the page grid, and for editing
 * the grid's row and column sizes. The constructor copies the active page's grid info with
 * ProtobufHelper.Clone and fills the view model with its row and column definitions. Init turns
 * each selected object into a OneValue record, binds the combo box and the view model, and builds
 * the preview grid. Afterwards the view model's setters write each edit into the selected OneValue
 * and call back into DrawSelectedObject or RefreshGrid to update the preview. GetData copies the
 * records back to the caller's wrappers. Rows and columns are 1-based in the model; sizes use
 * positive pixels, -1 for star and -2 for auto.
 */
using GalmeVo.WPF.Presentation.MainPage;
using BelveRio.MVVM;
using PrinoVia.Helpers;
using CalvoVia;
using Project = CalvoVia.Project;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using GalmeVo.WPF.StaticHelpers;
using GalmeVo.WPF.ViewModels.DashboardDesigner;
using System.Linq;
using GalmeVo.WPF.Localization;

namespace GalmeVo.WPF.Views.DashboardDesigner.Dialogs
{
    public partial class ResizeDialog4Grid : UserControl
    {
        /// <summary>
        /// Page whose active PresPage supplies the grid info copied in the constructor; Init also
        /// reads the page's own definitions, not the copy, when computing maximum sizes.
        /// </summary>
        private readonly StarMainPage _starMainPage;
        /// <summary>
        /// One record per object passed to Init, kept in the same order; GetData pairs records with
        /// wrappers by this position.
        /// </summary>
        private List<OneValue> listOfObjects;

        /// <summary>
        /// Created in the constructor and made the DataContext of MainGrid at the end of Init.
        /// </summary>
        public ViewModel viewModel;
        /// <summary>
        /// Copy of the page grid info. The view model lists receive the same definition objects
        /// through AddRange, so size edits change these definitions, but rows or columns added
        /// later go only into the view model lists.
        /// </summary>
        private Project.GridInfo gridInfo;
        /// <summary>
        /// Pixel position of the bottom of the last row, stored by DrawAllRows. DrawAllCols reads
        /// it for the length of its vertical lines, so rows must be drawn before columns.
        /// </summary>
        private int MaxRowLen;
        /// <summary>
        /// Pixel position of the right edge of the last column, stored by DrawAllCols and used by
        /// DrawGridLines to extend the row lines.
        /// </summary>
        private int MaxColLen;

        /// <summary>
        /// Editable snapshot of one object's grid placement. Row and Col are 1-based; a ColWidth or
        /// ColHeight of 0 means the size comes from the spanned cells instead of a fixed value.
        /// </summary>
        public class OneValue
        {
            public int Left { get; set; }
            public int Top { get; set; }
            public string Uid { get; set; }
            public string Name { get; set; }
            public int Row { get; set; }
            public int Col { get; set; }
            public int RowSpan { get; set; }
            public int ColSpan { get; set; }
            public double ColWidth { get; set; }
            public double ColHeight { get; set; }
            public double Width { get; set; }
            public double Height { get; set; }
            public short MarginLeft { get; set; }
            public short MarginRight { get; set; }
            public short MarginTop { get; set; }
            public short MarginButton { get; set; }
            public int HorizontalAlignment { get; set; }
            public int VerticalAlignment { get; set; }

            /// <summary>
            /// Upper bound taken from the object's own cell definition: the pixel size, the
            /// measured size for a star cell, or 999 for an auto cell.
            /// </summary>
            public double MaxGridObjWidth { get; set; }
            public double MaxGridObjHeight { get; set; }

            /// <summary>
            /// Two records are equal when their Uid strings match, whatever their other fields
            /// hold.
            /// </summary>
            public override bool Equals(object obj)
            {
                return obj is OneValue other && Uid == other.Uid;
            }
            public override int GetHashCode()
            {
                return base.GetHashCode();
            }

            /// <summary>
            /// Shallow copy; every property is a value type or an immutable string, so the copy can
            /// be changed without touching the source.
            /// </summary>
            public object Clone()
            {
                return this.MemberwiseClone();
            }
        }

        /// <summary>
        /// Editing state for the selected record and for the grid definitions. Most setters also
        /// write the new value into selectedObject, so they require a selected object. Changes
        /// reach the preview only through the drawSelectedObject and RefreshGrid callbacks.
        /// </summary>
        public class ViewModel : ViewModelBase
        {
            private int top, left;
            private int col, row, maxCol, maxRow;
            private int colSpan, rowSpan, maxColSpan, maxRowSpan;
            private double colWidth, colHeight, width, height;
            private short marginLeft, marginRight, marginTop, marginButton;
            private OneValue selectedObject;
            private int horizontalAlignment, verticalAlignment;
            /// <summary>
            /// Name/definition pairs listing the rows and columns; the add buttons replace them
            /// with new lists.
            /// </summary>
            private List<DashboardPagesTabViewModel.SimpleValue> listOfRows, listOfCols;
            private double selectedGridColWidth, selectedGridRowHeight;
            private int selectedRowIndex, selectedColIndex;
            /// <summary>
            /// Mode flags for the selected row and column. They follow the size sentinels: -2 auto,
            /// -1 star, positive pixel.
            /// </summary>
            private bool isRowAuto, isRowStar, isRowPixel;
            private bool isColAuto, isColStar, isColPixel;

            /// <summary>
            /// Row and column definitions being edited. DrawAllRows and DrawAllCols write
            /// ActualTop, ActualLeft, ActualHeight and ActualWidth into them, and the Row and Col
            /// setters and GetHeight and GetWidth read those values.
            /// </summary>
            public List<Project.GridColDefinition> GridColDefinitions;
            public List<Project.GridRowDefinition> GridRowDefinitions;

            private SolidColorBrush borderHALeft;
            private SolidColorBrush borderHACenter;
            private SolidColorBrush borderHARight;
            private SolidColorBrush borderHAStretch;
            private SolidColorBrush borderVALeft;
            private SolidColorBrush borderVACenter;
            private SolidColorBrush borderVARight;
            private SolidColorBrush borderVAStretch;

            /// <summary>
            /// Set by the control constructor to DrawSelectedObject and called with the selected
            /// record's Name after a placement change.
            /// </summary>
            public Action<string> drawSelectedObject;
            /// <summary>
            /// Set to the control's RefreshGrid, which rebuilds the preview rows, columns and
            /// rectangles after a definition size changes.
            /// </summary>
            public Action RefreshGrid;
            /// <summary>
            /// The selected record; a null value skips the copy but still raises the notifications.
            /// </summary>
            public OneValue SelectedObject
            {
                get
                {
                    return selectedObject;
                }
                set
                {
                    // The field is assigned before the copy so that every setter below writes into
                    // the newly selected record.
                    selectedObject = value;

                    if (selectedObject != null)
                    {
                        // These lines do more than copy. ColHeight and ColWidth recompute Height
                        // and Width from the grid when they are 0. Row and Col replace Top and
                        // Left with ActualTop and ActualLeft and may shrink a span. A Row or Col
                        // outside the grid is ignored, so the fields keep the previous record's
                        // value. MaxGridObjHeight and MaxGridObjWidth are set last and override
                        // what Row and Col computed.
                        Top = selectedObject.Top;
                        Width = selectedObject.Width;
                        Height = selectedObject.Height;
                        Left = selectedObject.Left;
                        ColHeight = selectedObject.ColHeight;
                        ColWidth = selectedObject.ColWidth;
                        RowSpan = selectedObject.RowSpan;
                        ColSpan = selectedObject.ColSpan;
                        Row = selectedObject.Row;
                        Col = selectedObject.Col;
                        MarginTop = selectedObject.MarginTop;
                        MarginLeft = selectedObject.MarginLeft;
                        MarginButton = selectedObject.MarginButton;
                        MarginRight = selectedObject.MarginRight;
                        HorizontalAlignment = selectedObject.HorizontalAlignment;
                        VerticalAlignment = selectedObject.VerticalAlignment;
                        // Columns left from Col to the end of the grid. For example, MaxCol 4 and
                        // Col 2 give 4 - 2 + 1 = 3.
                        MaxColSpan = MaxCol - Col + 1;
                        MaxRowSpan = MaxRow - Row + 1;
                        MaxGridObjHeight = selectedObject.MaxGridObjHeight;
                        MaxGridObjWidth = selectedObject.MaxGridObjWidth;
                    }

                    OnPropertyChanged("SelectedObject");
                    OnPropertyChanged("MaxColSpan");
                    OnPropertyChanged("MaxRowSpan");
                }
            }

            /// <summary>
            /// Accepts 1 to GridRowDefinitions.Count. Any other value is dropped without a
            /// notification.
            /// </summary>
            public int Row
            {
                get { return row; }
                set
                {
                    if (value > 0 && value <= GridRowDefinitions.Count)
                    {
                        row = value;
                        selectedObject.Row = value;

                        // row - 1 + rowSpan - 1 is the 0-based index of the last spanned row. If
                        // it reaches Count, the span is reduced by one. With 3 rows, Row 3 and
                        // RowSpan 2 give 3 + 2 - 2 = 3 >= 3, so RowSpan becomes 1.
                        if (row + rowSpan - 2 >= GridRowDefinitions.Count)
                            RowSpan--;

                        // ActualTop is the pixel offset stored by DrawAllRows.
                        Top = GridRowDefinitions[row - 1].ActualTop;

                        // Only objects with no explicit height take the height of their spanned
                        // rows.
                        if (ColHeight == 0)
                            Height = GetHeight(row - 1);

                        // GetMaxHeight takes the 1-based row, unlike GetHeight above, which takes
                        // the 0-based index.
                        MaxGridObjHeight = GetMaxHeight(row);

                        drawSelectedObject?.Invoke(SelectedObject.Name);

                        OnPropertyChanged("Row");
                        OnPropertyChanged("MaxGridObjHeight");
                    }
                }
            }
            /// <summary>
            /// Accepts 1 to GridColDefinitions.Count and otherwise does nothing. Unlike Row, it
            /// also recomputes MaxColSpan, before the span check.
            /// </summary>
            public int Col
            {
                get { return col; }
                set
                {
                    if (value > 0 && value <= GridColDefinitions.Count)
                    {
                        col = value;
                        MaxColSpan = MaxCol - col + 1;
                        selectedObject.Col = value;

                        // Same rule as for rows: with 4 columns, Col 4 and ColSpan 2 give 4 + 2 -
                        // 2 = 4 >= 4, so ColSpan becomes 1.
                        if (col + colSpan - 2 >= GridColDefinitions.Count)
                            ColSpan--;

                        Left = GridColDefinitions[col - 1].ActualLeft;
                        if (ColWidth == 0)
                            Width = GetWidth(col - 1);

                        MaxGridObjWidth = GetMaxWidth(col);

                        drawSelectedObject?.Invoke(SelectedObject.Name);

                        OnPropertyChanged("Col");
                        OnPropertyChanged("MaxGridObjWidth");
                    }
                }
            }

            /// <summary>
            /// Column count. The constructor sets it and BtnAddCol_Click increments it. Unlike
            /// MaxRow, this setter leaves MaxColSpan unchanged.
            /// </summary>
            public int MaxCol
            {
                get { return maxCol; }
                set
                {
                    if (maxCol != value)
                    {
                        maxCol = value;
                        OnPropertyChanged("MaxCol");
                    }
                }
            }
            public int MaxRow
            {
                get { return maxRow; }
                set
                {
                    if (maxRow != value)
                    {
                        maxRow = value;
                        // Uses the current row field. For example, MaxRow 5 with row 2 gives 4.
                        // While row is still 0 the result is MaxRow + 1.
                        MaxRowSpan = maxRow - row + 1;
                        OnPropertyChanged("MaxRow");
                    }
                }
            }

            public int MaxColSpan
            {
                get { return maxColSpan; }
                set
                {
                    if (maxColSpan != value)
                    {
                        maxColSpan = value;
                        OnPropertyChanged("MaxColSpan");
                    }
                }
            }
            public int MaxRowSpan
            {
                get { return maxRowSpan; }
                set
                {
                    if (maxRowSpan != value)
                    {
                        maxRowSpan = value;
                        OnPropertyChanged("MaxRowSpan");
                    }
                }
            }

            /// <summary>
            /// No range check. The value goes straight into the record, and Height is recomputed
            /// only when there is no explicit height.
            /// </summary>
            public int RowSpan
            {
                get { return rowSpan; }
                set
                {
                    rowSpan = value;
                    selectedObject.RowSpan = value;
                    // row is 0 until a valid Row has been assigned. This guard skips the recompute
                    // and the redraw in that case.
                    if (ColHeight == 0 && row > 0)
                    {
                        Height = GetHeight(row - 1);
                        drawSelectedObject?.Invoke(SelectedObject.Name);
                    }
                    OnPropertyChanged("RowSpan");
                }
            }
            public int ColSpan
            {
                get { return colSpan; }
                set
                {
                    colSpan = value;
                    selectedObject.ColSpan = value;
                    // No row-style guard here; when col is 0, GetWidth(-1) returns 0.
                    if (ColWidth == 0)
                    {
                        Width = GetWidth(col - 1);
                        drawSelectedObject?.Invoke(SelectedObject.Name);
                    }
                    OnPropertyChanged("ColSpan");
                }
            }

            /// <summary>
            /// Explicit width of the object inside its cells; 0 means no explicit width.
            /// </summary>
            public double ColWidth
            {
                get { return colWidth; }
                set
                {
                    colWidth = value;
                    // A positive value is used as the width directly; otherwise the width is the
                    // sum of the spanned columns. For example, ColWidth 0, col 2, ColSpan 2 and
                    // actual widths 100 and 150 give Width 250.
                    Width = colWidth > 0 ? colWidth : GetWidth(col - 1);
                    drawSelectedObject?.Invoke(SelectedObject.Name);
                    selectedObject.ColWidth = value;
                    OnPropertyChanged("ColWidth");
                }
            }
            public double ColHeight
            {
                get { return colHeight; }
                set
                {
                    colHeight = value;
                    // Same rule as ColWidth: a positive value is used directly, otherwise the
                    // height is the sum of ActualHeight over RowSpan rows starting at row.
                    Height = colHeight > 0 ? colHeight : GetHeight(row - 1);
                    drawSelectedObject?.Invoke(SelectedObject.Name);
                    selectedObject.ColHeight = value;
                    OnPropertyChanged("ColHeight");
                }
            }

            /// <summary>
            /// Each margin setter stores the value, writes it to the record and redraws the
            /// rectangle from the record's four margins.
            /// </summary>
            public short MarginLeft
            {
                get { return marginLeft; }
                set
                {
                    marginLeft = value;
                    selectedObject.MarginLeft = value;
                    drawSelectedObject?.Invoke(SelectedObject.Name);
                    OnPropertyChanged("MarginLeft");
                }
            }
            public short MarginRight
            {
                get { return marginRight; }
                set
                {
                    marginRight = value;
                    selectedObject.MarginRight = value;
                    drawSelectedObject?.Invoke(SelectedObject.Name);
                    OnPropertyChanged("MarginRight");
                }
            }
            public short MarginTop
            {
                get { return marginTop; }
                set
                {
                    marginTop = value;
                    selectedObject.MarginTop = value;
                    drawSelectedObject?.Invoke(SelectedObject.Name);
                    OnPropertyChanged("MarginTop");
                }
            }
            public short MarginButton
            {
                get { return marginButton; }
                set
                {
                    marginButton = value;
                    selectedObject.MarginButton = value;
                    drawSelectedObject?.Invoke(SelectedObject.Name);
                    OnPropertyChanged("MarginButton");
                }
            }
            /// <summary>
            /// Left, Top, Width and Height only store and mirror their value. They do not redraw,
            /// because the preview rectangle takes its size from ColWidth and ColHeight and its
            /// place from its cell.
            /// </summary>
            public int Left
            {
                get { return left; }
                set
                {
                    left = value;
                    selectedObject.Left = value;
                    OnPropertyChanged("Left");
                }
            }
            public int Top
            {
                get { return top; }
                set
                {
                    top = value;
                    selectedObject.Top = value;
                    OnPropertyChanged("Top");
                }
            }
            public double Width
            {
                get { return width; }
                set
                {
                    width = value;
                    selectedObject.Width = value;
                    OnPropertyChanged("Width");
                }
            }
            public double Height
            {
                get { return height; }
                set
                {
                    height = value;
                    selectedObject.Height = value;
                    OnPropertyChanged("Height");
                }
            }

            /// <summary>
            /// Auto-properties with no notification of their own; setters that change them raise
            /// OnPropertyChanged for them by name.
            /// </summary>
            public double MaxGridObjWidth { get; set; }
            public double MaxGridObjHeight { get; set; }
            /// <summary>
            /// Holds the int value of System.Windows.HorizontalAlignment. All four brushes go
            /// white, then the one matching the value is highlighted; a value outside the enum
            /// leaves all four white. This setter raises no notification for itself.
            /// </summary>
            public int HorizontalAlignment
            {
                get { return horizontalAlignment; }
                set
                {
                    horizontalAlignment = value;
                    selectedObject.HorizontalAlignment = value;
                    BorderHALeft = BorderHACenter = BorderHARight = BorderHAStretch = Brushes.White;
                    if (HorizontalAlignment == (int)System.Windows.HorizontalAlignment.Left) BorderHALeft = SelectedBrush;
                    else if (HorizontalAlignment == (int)System.Windows.HorizontalAlignment.Center) BorderHACenter = SelectedBrush;
                    else if (HorizontalAlignment == (int)System.Windows.HorizontalAlignment.Right) BorderHARight = SelectedBrush;
                    else if (HorizontalAlignment == (int)System.Windows.HorizontalAlignment.Stretch) BorderHAStretch = SelectedBrush;

                    drawSelectedObject?.Invoke(SelectedObject.Name);
                }
            }
            /// <summary>
            /// Same scheme for System.Windows.VerticalAlignment. The brushes named Left and Right
            /// stand for Top and Bottom.
            /// </summary>
            public int VerticalAlignment
            {
                get { return verticalAlignment; }
                set
                {
                    verticalAlignment = value;
                    selectedObject.VerticalAlignment = value;
                    BorderVALeft = BorderVACenter = BorderVARight = BorderVAStretch = Brushes.White;
                    if (VerticalAlignment == (int)System.Windows.VerticalAlignment.Top) BorderVALeft = SelectedBrush;
                    else if (VerticalAlignment == (int)System.Windows.VerticalAlignment.Center) BorderVACenter = SelectedBrush;
                    else if (VerticalAlignment == (int)System.Windows.VerticalAlignment.Bottom) BorderVARight = SelectedBrush;
                    else if (VerticalAlignment == (int)System.Windows.VerticalAlignment.Stretch) BorderVAStretch = SelectedBrush;

                    drawSelectedObject?.Invoke(SelectedObject.Name);
                }
            }

            /// <summary>
            /// Header texts that the control constructor sets once, with the localized word and the
            /// count.
            /// </summary>
            public string LbRowsText { get; set; }
            public string LbColsText { get; set; }

            public List<DashboardPagesTabViewModel.SimpleValue> ListOfRows
            {
                get { return listOfRows; }
                set
                {
                    listOfRows = value;
                    OnPropertyChanged("ListOfRows");
                }
            }

            public List<DashboardPagesTabViewModel.SimpleValue> ListOfCols
            {
                get { return listOfCols; }
                set
                {
                    listOfCols = value;
                    OnPropertyChanged("ListOfCols");
                }
            }

            /// <summary>
            /// 0-based index into GridRowDefinitions; a negative index is stored without selecting
            /// a definition. Assigning SelectedGridRowHeight runs its setter, which updates the
            /// mode flags and refreshes the preview. MaxGridObjHeight is passed index + 1 because
            /// GetMaxHeight is 1-based.
            /// </summary>
            public int SelectedRowIndex
            {
                get { return selectedRowIndex; }
                set
                {
                    selectedRowIndex = value;
                    if (selectedRowIndex >= 0)
                    {
                        SelectedRowDefinition = GridRowDefinitions[selectedRowIndex];
                        SelectedGridRowHeight = SelectedRowDefinition.Height;
                        MaxGridObjHeight = GetMaxHeight(selectedRowIndex + 1);
                    }
                    OnPropertyChanged("SelectedGridRowHeight");
                    OnPropertyChanged("SelectedRowIndex");
                    OnPropertyChanged("MaxGridObjHeight");
                }
            }
            /// <summary>
            /// Column counterpart of SelectedRowIndex: it selects a definition, loads its width
            /// through the width setter and converts the index to 1-based for GetMaxWidth.
            /// </summary>
            public int SelectedColIndex
            {
                get { return selectedColIndex; }
                set
                {
                    selectedColIndex = value;
                    if (selectedColIndex >= 0)
                    {
                        SelectedColDefinition = GridColDefinitions[selectedColIndex];
                        SelectedGridColWidth = SelectedColDefinition.Width;
                        MaxGridObjWidth = GetMaxWidth(selectedColIndex + 1);
                    }
                    OnPropertyChanged("SelectedGridColWidth");
                    OnPropertyChanged("SelectedColIndex");
                    OnPropertyChanged("MaxGridObjWidth");
                }
            }

            public Project.GridColDefinition SelectedColDefinition { get; set; }
            public Project.GridRowDefinition SelectedRowDefinition { get; set; }


            /// <summary>
            /// Writes the size into the selected definition, then turns on the matching mode flag.
            /// A flag that changes to true calls back into this setter with its sentinel; that flag
            /// is already true by then, so the nesting stops after one level. A value of 0 turns no
            /// flag on, and turning one flag on does not turn the others off.
            /// </summary>
            public double SelectedGridColWidth
            {
                get { return selectedGridColWidth; }
                set
                {
                    selectedGridColWidth = value;
                    SelectedColDefinition.Width = value;

                    if (SelectedColDefinition.Width == -2)
                        IsColAuto = true;
                    else if (SelectedColDefinition.Width == -1)
                        IsColStar = true;
                    else if (SelectedColDefinition.Width > 0)
                        IsColPixel = true;

                    // Rebuilds the preview. When a flag changed above, this runs once in the
                    // nested call and again here.
                    RefreshGrid?.Invoke();
                }
            }
            /// <summary>
            /// Row counterpart of SelectedGridColWidth: it stores the height in the selected row
            /// definition, turns on the flag for -2, -1 or positive, and refreshes.
            /// </summary>
            public double SelectedGridRowHeight
            {
                get { return selectedGridRowHeight; }
                set
                {
                    selectedGridRowHeight = value;
                    SelectedRowDefinition.Height = value;

                    if (SelectedRowDefinition.Height == -2)
                        IsRowAuto = true;
                    else if (SelectedRowDefinition.Height == -1)
                        IsRowStar = true;
                    else if (SelectedRowDefinition.Height > 0)
                        IsRowPixel = true;

                    RefreshGrid?.Invoke();
                }
            }

            /// <summary>
            /// Acts only on a change. true writes the -2 auto sentinel through
            /// SelectedGridRowHeight; false only records the flag.
            /// </summary>
            public bool IsRowAuto
            {
                get { return isRowAuto; }
                set
                {
                    if (isRowAuto != value)
                    {
                        isRowAuto = value;
                        if (isRowAuto)
                        {
                            SelectedGridRowHeight = -2;
                            OnPropertyChanged("SelectedGridRowHeight");
                        }
                        OnPropertyChanged("IsRowAuto");
                    }
                }
            }
            public bool IsRowStar
            {
                get { return isRowStar; }
                set
                {
                    if (isRowStar != value)
                    {
                        isRowStar = value;
                        if (isRowStar)
                        {
                            SelectedGridRowHeight = -1;
                            OnPropertyChanged("SelectedGridRowHeight");
                        }
                        OnPropertyChanged("IsRowStar");
                    }
                }
            }
            /// <summary>
            /// Switching to pixel mode from a sentinel size (below 0) gives the row a default of 30
            /// px, the same height BtnAddRow_Click uses; an existing positive height is kept.
            /// </summary>
            public bool IsRowPixel
            {
                get { return isRowPixel; }
                set
                {
                    if (isRowPixel != value)
                    {
                        isRowPixel = value;
                        if (isRowPixel && SelectedGridRowHeight < 0)
                        {
                            SelectedGridRowHeight = 30;
                            OnPropertyChanged("SelectedGridRowHeight");
                        }
                        OnPropertyChanged("IsRowPixel");
                    }
                }
            }
            public bool IsColAuto
            {
                get { return isColAuto; }
                set
                {
                    if (isColAuto != value)
                    {
                        isColAuto = value;
                        if (isColAuto)
                        {
                            SelectedGridColWidth = -2;
                            OnPropertyChanged("SelectedGridColWidth");
                        }
                        OnPropertyChanged("IsColAuto");
                    }
                }
            }
            public bool IsColStar
            {
                get { return isColStar; }
                set
                {
                    if (isColStar != value)
                    {
                        isColStar = value;
                        if (isColStar)
                        {
                            SelectedGridColWidth = -1;
                            OnPropertyChanged("SelectedGridColWidth");
                        }
                        OnPropertyChanged("IsColStar");
                    }
                }
            }
            /// <summary>
            /// Column counterpart of IsRowPixel, with a default of 80 px, the width BtnAddCol_Click
            /// uses.
            /// </summary>
            public bool IsColPixel
            {
                get { return isColPixel; }
                set
                {
                    if (isColPixel != value)
                    {
                        isColPixel = value;
                        if (isColPixel && SelectedGridColWidth < 0)
                        {
                            SelectedGridColWidth = 80;
                            OnPropertyChanged("SelectedGridColWidth");
                        }
                        OnPropertyChanged("IsColPixel");
                    }
                }
            }

            /// <summary>
            /// Border brushes for the eight alignment buttons. Each setter stores the brush and
            /// raises its own notification.
            /// </summary>
            public SolidColorBrush BorderHALeft
            {
                get => borderHALeft;
                set
                {
                    borderHALeft = value;
                    OnPropertyChanged("BorderHALeft");
                }
            }
            public SolidColorBrush BorderHACenter
            {
                get => borderHACenter;
                set
                {
                    borderHACenter = value;
                    OnPropertyChanged("BorderHACenter");
                }
            }
            public SolidColorBrush BorderHARight
            {
                get => borderHARight;
                set
                {
                    borderHARight = value;
                    OnPropertyChanged("BorderHARight");
                }
            }
            public SolidColorBrush BorderHAStretch
            {
                get => borderHAStretch;
                set
                {
                    borderHAStretch = value;
                    OnPropertyChanged("BorderHAStretch");
                }
            }

            public SolidColorBrush BorderVALeft
            {
                get => borderVALeft;
                set
                {
                    borderVALeft = value;
                    OnPropertyChanged("BorderVALeft");
                }
            }
            public SolidColorBrush BorderVACenter
            {
                get => borderVACenter;
                set
                {
                    borderVACenter = value;
                    OnPropertyChanged("BorderVACenter");
                }
            }
            public SolidColorBrush BorderVARight
            {
                get => borderVARight;
                set
                {
                    borderVARight = value;
                    OnPropertyChanged("BorderVARight");
                }
            }
            public SolidColorBrush BorderVAStretch
            {
                get => borderVAStretch;
                set
                {
                    borderVAStretch = value;
                    OnPropertyChanged("BorderVAStretch");
                }
            }

            /// <summary>
            /// Highlight brush for the active alignment button, created once per view model from
            /// the hex value.
            /// </summary>
            public readonly SolidColorBrush SelectedBrush = StyleHelper.GetSolidColorBrushFromHexValue("#0d78aa");

            /// <summary>
            /// Lists start empty; the control constructor fills the definition lists and the name
            /// lists.
            /// </summary>
            public ViewModel()
            {
                GridColDefinitions = new List<Project.GridColDefinition>();
                GridRowDefinitions = new List<Project.GridRowDefinition>();
                ListOfRows = new List<DashboardPagesTabViewModel.SimpleValue>();
                ListOfCols = new List<DashboardPagesTabViewModel.SimpleValue>();
                BorderHALeft = BorderHACenter = BorderHARight = BorderHAStretch = Brushes.White;
                BorderVALeft = BorderVACenter = BorderVARight = BorderVAStretch = Brushes.White;
            }

            /// <summary>
            /// startrow is 0-based. The loop adds ActualHeight over RowSpan rows and stops at the
            /// last row. For example, actual heights 40, 60 and 80, startrow 1 and RowSpan 3 give
            /// 60 + 80 = 140. A RowSpan of 0 or less gives 0.
            /// </summary>
            private double GetHeight(int startrow)
            {
                double height = 0;
                if (startrow < 0) return 0;

                for (int i = 0; i < RowSpan && startrow + i < GridRowDefinitions.Count; i++)
                {
                    height += GridRowDefinitions[startrow + i].ActualHeight;
                }
                return height;
            }
            /// <summary>
            /// Column counterpart of GetHeight: it adds ActualWidth over ColSpan columns from the
            /// 0-based startcol and stops at the last column.
            /// </summary>
            private double GetWidth(int startcol)
            {
                double width = 0;
                if (startcol < 0) return 0;

                for (int i = 0; i < ColSpan && startcol + i < GridColDefinitions.Count; i++)
                {
                    width += GridColDefinitions[startcol + i].ActualWidth;
                }
                return width;
            }

            /// <summary>
            /// col is 1-based. Star gives the measured ActualWidth, auto gives 999, and any other
            /// value is returned as is (a pixel width, or 0).
            /// </summary>
            private double GetMaxWidth(int col)
            {
                if (GridColDefinitions[col - 1].Width == -1)
                    return GridColDefinitions[col - 1].ActualWidth;
                else if (GridColDefinitions[col - 1].Width == -2)
                    return 999;
                else return GridColDefinitions[col - 1].Width;
            }

            /// <summary>
            /// Row counterpart of GetMaxWidth: 1-based row, star gives ActualHeight, auto gives
            /// 999, otherwise the stored height.
            /// </summary>
            private double GetMaxHeight(int row)
            {
                if (GridRowDefinitions[row - 1].Height == -1)
                    return GridRowDefinitions[row - 1].ActualHeight;
                else if (GridRowDefinitions[row - 1].Height == -2)
                    return 999;
                else return GridRowDefinitions[row - 1].Height;
            }
        }
        /// <summary>
        /// Set to true only by the add buttons.
        /// </summary>
        public bool HasNewCols { get; private set; } = false;
        public bool HasNewRows { get; private set; } = false;

        /// <summary>
        /// Order matters. The callbacks and listOfObjects have to exist before the index
        /// assignments below, because those assignments reach RefreshGrid and then DrawPreview.
        /// </summary>
        public ResizeDialog4Grid(StarMainPage starMainPage)
        {
            InitializeComponent();

            _starMainPage = starMainPage;
            viewModel = new ViewModel();
            viewModel.drawSelectedObject = new Action<string>(DrawSelectedObject);
            viewModel.RefreshGrid = new Action(RefreshGrid);
            listOfObjects = new List<OneValue>();
            int i = 1;
            // Copies the page's grid info; the definitions below come from this copy.
            gridInfo = ProtobufHelper.Clone<Project.GridInfo>(_starMainPage.ActPage.PresPage.GridInfo);
            viewModel.GridColDefinitions.AddRange(gridInfo.GridColDefinitions.ToArray());
            viewModel.GridRowDefinitions.AddRange(gridInfo.GridRowDefinitions.ToArray());
            // Names run Row1, Row2 and so on, in definition order; the add buttons build the same
            // names again.
            foreach (var v in viewModel.GridRowDefinitions)
            {
                viewModel.ListOfRows.Add(new DashboardPagesTabViewModel.SimpleValue() { Name = "Row" + i++, Object = v });
            }
            i = 1;
            foreach (var v in viewModel.GridColDefinitions)
            {
                viewModel.ListOfCols.Add(new DashboardPagesTabViewModel.SimpleValue() { Name = "Col" + i++, Object = v });
            }

            // Assigns SelectedRowIndex first, then SelectedColIndex. Each selects the first
            // definition and refreshes the preview.
            viewModel.SelectedColIndex = viewModel.SelectedRowIndex = 0;
            viewModel.LbRowsText = $"{"Rows".GetLocalized()} ({viewModel.GridRowDefinitions.Count})";
            viewModel.LbColsText = $"{"Cols".GetLocalized()} ({viewModel.GridColDefinitions.Count})";
            // Runs after the index assignments, while row is still 0, so MaxRowSpan becomes Count
            // + 1. For example, 4 rows give 5.
            viewModel.MaxRow = viewModel.GridRowDefinitions.Count;
            viewModel.MaxCol = viewModel.GridColDefinitions.Count;

            // Draws the preview at 60 % size so the whole grid fits.
            PreviewGrid.LayoutTransform = new ScaleTransform { ScaleX = 0.6, ScaleY = 0.6 };

            tbTitle.Text = "Grid Management";
        }

        /// <summary>
        /// Rebuilds the WPF row and column definitions first, then redraws every rectangle on top
        /// of them.
        /// </summary>
        internal void RefreshGrid()
        {
            InitGridRowsCols();
            DrawPreview();
        }

        /// <summary>
        /// Updates only the rectangle whose Name matches, using the current selected record; the
        /// others are left as they are. If no rectangle matches, nothing changes.
        /// </summary>
        internal void DrawSelectedObject(string name)
        {
            for (int i = PreviewGrid.Children.Count - 1; i >= 0; i--)
            {
                var rect = PreviewGrid.Children[i] as Rectangle;
                if (rect != null && rect.Name == name)
                {
                    // An explicit size of 0 becomes NaN, which WPF treats as automatic, so the
                    // rectangle sizes itself from its cell and alignment.
                    rect.Width = viewModel.SelectedObject.ColWidth != 0 ? viewModel.SelectedObject.ColWidth : double.NaN;
                    rect.Height = viewModel.SelectedObject.ColHeight != 0 ? viewModel.SelectedObject.ColHeight : double.NaN;
                    rect.HorizontalAlignment = (HorizontalAlignment)Enum.ToObject(typeof(HorizontalAlignment), viewModel.SelectedObject.HorizontalAlignment);
                    rect.VerticalAlignment = (VerticalAlignment)Enum.ToObject(typeof(VerticalAlignment), viewModel.SelectedObject.VerticalAlignment);
                    rect.Margin = new Thickness(viewModel.SelectedObject.MarginLeft, viewModel.SelectedObject.MarginTop, viewModel.SelectedObject.MarginRight, viewModel.SelectedObject.MarginButton);
                    // The record is 1-based, while WPF Grid rows and columns are 0-based.
                    Grid.SetRow(rect, viewModel.SelectedObject.Row - 1);
                    Grid.SetRowSpan(rect, viewModel.SelectedObject.RowSpan);

                    Grid.SetColumn(rect, viewModel.SelectedObject.Col - 1);
                    Grid.SetColumnSpan(rect, viewModel.SelectedObject.ColSpan);
                }
            }

        }

        /// <summary>
        /// Must run after the constructor. Each passed object becomes one record, and the combo box
        /// and bindings are wired to the new list.
        /// </summary>
        internal void Init(List<StarObj> selectedStarObjects)
        {
            // Detached while the list is rebuilt, so that selection events don't reach DrawPreview
            // halfway through.
            CmbObjects.SelectionChanged -= CmbObjects_SelectionChanged;
            listOfObjects.Clear();
            OneValue ov;
            foreach (var v in selectedStarObjects)
            {
                ov = new OneValue()
                {
                    Name = v.PresObj.Name,
                    Left = v.PresObj.Left,
                    Top = v.PresObj.Top,
                    Height = v.PresObj.Height,
                    Width = v.PresObj.Width,
                    Uid = v.PresObj.Uid,
                    Row = v.PresObj.GridInfo.Row,
                    Col = v.PresObj.GridInfo.Column,
                    RowSpan = v.PresObj.GridInfo.RowSpan,
                    ColSpan = v.PresObj.GridInfo.ColumnSpan,
                    MarginButton = v.PresObj.GridInfo.MarginButton,
                    MarginTop = v.PresObj.GridInfo.MarginTop,
                    MarginLeft = v.PresObj.GridInfo.MarginLeft,
                    MarginRight = v.PresObj.GridInfo.MarginRight,
                    ColHeight = v.PresObj.GridInfo.Height,
                    ColWidth = v.PresObj.GridInfo.Width,
                    HorizontalAlignment = v.PresObj.GridInfo.HorizontalAlignment,
                    VerticalAlignment = v.PresObj.GridInfo.VerticalAlignment
                };
                // Reads the page's own definitions, not the copy, and indexes them with the
                // object's 1-based cell. The sentinel mapping below is the same one GetMaxWidth
                // and GetMaxHeight use.
                ov.MaxGridObjWidth = _starMainPage.ActPage.PresPage.GridInfo.GridColDefinitions[v.PresObj.GridInfo.Column - 1].Width;
                ov.MaxGridObjHeight = _starMainPage.ActPage.PresPage.GridInfo.GridRowDefinitions[v.PresObj.GridInfo.Row - 1].Height;
                if (ov.MaxGridObjWidth == -1)
                    ov.MaxGridObjWidth = _starMainPage.ActPage.PresPage.GridInfo.GridColDefinitions[v.PresObj.GridInfo.Column - 1].ActualWidth;
                else if (ov.MaxGridObjWidth == -2)
                    ov.MaxGridObjWidth = 999;
                if (ov.MaxGridObjHeight == -1)
                    ov.MaxGridObjHeight = _starMainPage.ActPage.PresPage.GridInfo.GridRowDefinitions[v.PresObj.GridInfo.Row - 1].ActualHeight;
                else if (ov.MaxGridObjHeight == -2)
                    ov.MaxGridObjHeight = 999;


                listOfObjects.Add(ov);
                // Selecting each record in turn runs every setter on it. Its Top, Left, Width,
                // Height and spans are recomputed from the current definitions, and the last
                // record stays selected.
                viewModel.SelectedObject = ov;
            }
            CmbObjects.DisplayMemberPath = "Name";
            CmbObjects.ItemsSource = listOfObjects;
            // Reattached before SelectedIndex is set, so selecting index 0 runs the handler, which
            // selects the first record and draws the preview.
            CmbObjects.SelectionChanged += CmbObjects_SelectionChanged;
            CmbObjects.SelectedIndex = 0;
            // The bindings under MainGrid see the view model only from this point.
            MainGrid.DataContext = viewModel;

            InitGridRowsCols();
        }
        /// <summary>
        /// Rebuilds the preview's WPF definitions from the model. Positive values become pixels, -1
        /// becomes 1*, and -2 becomes Auto. Any other value keeps the default RowDefinition or
        /// ColumnDefinition size, which is 1*.
        /// </summary>
        internal void InitGridRowsCols()
        {
            PreviewGrid.RowDefinitions.Clear();
            RowDefinition row;
            foreach (var v in viewModel.GridRowDefinitions)
            {
                row = new RowDefinition();
                if (v.Height > 0)
                {
                    row.Height = new GridLength(v.Height, GridUnitType.Pixel);
                }
                else if (v.Height == -1) // Star
                {
                    row.Height = new GridLength(1, GridUnitType.Star);
                }
                else if (v.Height == -2) // Auto
                {
                    row.Height = new GridLength(1, GridUnitType.Auto);
                }
                // A minimum is copied only when it is positive.
                if (v.MinHeight > 0)
                {
                    row.MinHeight = v.MinHeight;
                }
                PreviewGrid.RowDefinitions.Add(row);
            }

            PreviewGrid.ColumnDefinitions.Clear();
            ColumnDefinition col;
            foreach (var v in viewModel.GridColDefinitions)
            {
                col = new ColumnDefinition();
                if (v.Width > 0)
                {
                    col.Width = new GridLength(v.Width, GridUnitType.Pixel);
                }
                else if (v.Width == -1) // Star
                {
                    col.Width = new GridLength(1, GridUnitType.Star);
                }
                else if (v.Width == -2) // Auto
                {
                    col.Width = new GridLength(1, GridUnitType.Auto);
                }
                if (v.MinWidth > 0)
                {
                    col.MinWidth = v.MinWidth;
                }
                PreviewGrid.ColumnDefinitions.Add(col);
            }
        }

        /// <summary>
        /// Copies the records back to the wrappers by position: the i-th wrapper is paired with
        /// listOfObjects[i] and is written only when the names match, otherwise it is skipped.
        /// </summary>
        internal void GetData(IEnumerable<StarObjectViewModelWrapper> selectedStarObjects)
        {
            OneValue ov;
            int i = 0;
            foreach (var v in selectedStarObjects)
            {
                ov = listOfObjects[i];
                if (v.StarObject.PresObj.Name == ov.Name)
                {
                    v.Left = ov.Left;
                    v.Top = ov.Top;
                    // The cast truncates, so a width of 120.7 is written back as 120.
                    v.Width = (int)ov.Width;
                    v.Height = (int)ov.Height;

                    v.GridColHeight = ov.ColHeight;
                    v.GridColWidth = ov.ColWidth;
                    v.GridCol = ov.Col;
                    v.GridRow = ov.Row;
                    v.GridColSpan = ov.ColSpan;
                    v.GridRowSpan = ov.RowSpan;
                    v.HorizontalAlignment = ov.HorizontalAlignment;
                    v.VerticalAlignment = ov.VerticalAlignment;

                    v.GridMarginButton = ov.MarginButton;
                    v.GridMarginLeft = ov.MarginLeft;
                    v.GridMarginRight = ov.MarginRight;
                    v.GridMarginTop = ov.MarginTop;
                }
                i++;
            }

        }

        /// <summary>
        /// Clears every child of the preview, including any lines and labels, then adds one
        /// rectangle per record. It reads SelectedObject.Uid, so a record must be selected whenever
        /// the list is not empty.
        /// </summary>
        internal void DrawPreview()
        {
            PreviewGrid.Children.Clear();
            Rectangle rect;
            foreach (var v in listOfObjects)
            {
                rect = new Rectangle
                { Fill = Brushes.White, Name = v.Name, Opacity = 0.9, ToolTip = v.Name ?? "" };
                rect.Width = v.ColWidth != 0 ? v.ColWidth : double.NaN;
                rect.Height = v.ColHeight != 0 ? v.ColHeight : double.NaN;
                rect.MouseUp += Rectangle_MouseUp;
                // The selected record gets a red 2 px border; the others get a black 1 px border.
                if (v.Uid == viewModel.SelectedObject.Uid)
                {
                    rect.Stroke = Brushes.Red;
                    rect.StrokeThickness = 2;
                }
                else
                {
                    rect.Stroke = Brushes.Black;
                    rect.StrokeThickness = 1;
                }
                rect.HorizontalAlignment = (HorizontalAlignment)Enum.ToObject(typeof(HorizontalAlignment), v.HorizontalAlignment);
                rect.VerticalAlignment = (VerticalAlignment)Enum.ToObject(typeof(VerticalAlignment), v.VerticalAlignment);
                rect.Margin = new Thickness(v.MarginLeft, v.MarginTop, v.MarginRight, v.MarginButton);
                Grid.SetRow(rect, v.Row - 1);
                Grid.SetRowSpan(rect, v.RowSpan);

                Grid.SetColumn(rect, v.Col - 1);
                Grid.SetColumnSpan(rect, v.ColSpan);

                PreviewGrid.Children.Add(rect);
            }
        }

        /// <summary>
        /// A click on a rectangle selects the first record with the same Name in the combo box.
        /// That raises SelectionChanged, which selects the record and redraws. If no name matches,
        /// the selection becomes null.
        /// </summary>
        private void Rectangle_MouseUp(object sender, MouseButtonEventArgs e)
        {
            var clickedRect = sender as Rectangle;
            if (clickedRect != null)
            {
                CmbObjects.Focus();
                CmbObjects.SelectedItem = listOfObjects.FirstOrDefault(x => x.Name == clickedRect.Name);
            }
        }


        /// <summary>
        /// Removes the old lines and labels in reverse order, so RemoveAt doesn't shift indices
        /// that are still to be visited. It then draws rows before columns, because columns need
        /// MaxRowLen, and finally extends each row line to MaxColLen.
        /// </summary>
        private void DrawGridLines()
        {
            for (int i = PreviewGrid.Children.Count - 1; i >= 0; i--)
            {
                if (PreviewGrid.Children[i] is Line || PreviewGrid.Children[i] is TextBlock)
                {
                    PreviewGrid.Children.RemoveAt(i);
                }

            }

            DrawAllRows();
            DrawAllCols();

            for (int i = PreviewGrid.Children.Count - 1; i >= 0; i--)
            {
                var line = PreviewGrid.Children[i] as Line;
                // The row lines are tagged with the char 'R', whose ToString is "R".
                if (line != null && line.Tag.ToString() == "R")
                    line.X2 = MaxColLen;
            }
        }

        /// <summary>
        /// Makes two passes. The first adds up the fixed pixel heights and counts the star rows;
        /// the star rows then share what is left of 800. For example, heights 200, -1 and -1 give
        /// (800 - 200) / 2 = 300 each. Auto rows get no height here and add nothing to the running
        /// total.
        /// </summary>
        private void DrawAllRows()
        {
            Line line;
            double ukupno = 0;
            double sumFix = 0;
            double defAutoRowHeight = 0;
            int countOfAuto = 0;
            int row = 0;

            foreach (var rdef in viewModel.GridRowDefinitions)
            {
                if (rdef.Height > 0)
                {
                    sumFix += rdef.Height;
                }
                else if (rdef.Height == -1) //Star
                {
                    countOfAuto++;
                }
            }

            if (countOfAuto > 0)
            {
                defAutoRowHeight = (800d - sumFix) / countOfAuto;
                // BtnAddRow is disabled when a star row would get less than 5 px or when the fixed
                // rows exceed 790. This method only ever disables it.
                if (defAutoRowHeight < 5)
                    BtnAddRow.IsEnabled = false;
            }

            if (sumFix > 790)
                BtnAddRow.IsEnabled = false;

            foreach (var rdef in viewModel.GridRowDefinitions)
            {
                // A row's top is the running total before it, truncated to int. For the example
                // above, the tops are 0, 200 and 500, and the lines fall at 200, 500 and 800.
                rdef.ActualTop = row;
                if (rdef.Height > 0)
                {
                    ukupno += rdef.Height;
                    rdef.ActualHeight = (int)rdef.Height;
                }
                else if (rdef.Height == -1) //Star
                {
                    ukupno += defAutoRowHeight;
                    rdef.ActualHeight = (int)defAutoRowHeight;
                }
                row = (int)ukupno;

                // One horizontal line at each row's bottom edge, starting 20 px left of the grid;
                // DrawGridLines later replaces X2 with MaxColLen.
                line = new Line { Stroke = Brushes.Blue, X1 = -20, X2 = PreviewGrid.Width, Y1 = ukupno, Y2 = ukupno, HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top, StrokeThickness = 1, Tag = 'R' };
                PreviewGrid.Children.Add(line);
            }
            DrawTextBoxesRows();
            MaxRowLen = row;
        }

        /// <summary>
        /// Column counterpart of DrawAllRows. Star columns share what is left of 1300; for example,
        /// widths 300, -1 and -1 give 500 each. BtnAddCol is disabled below 10 px per star column
        /// or at 1290 fixed pixels or more.
        /// </summary>
        private void DrawAllCols()
        {
            Line line;
            double ukupno = 0;
            double sumFix = 0;
            double defAutoColWidth = 0;
            int countOfAuto = 0;
            int col = 0;

            foreach (var cdef in viewModel.GridColDefinitions)
            {
                if (cdef.Width > 0)
                {
                    sumFix += cdef.Width;
                }
                else if (cdef.Width == -1) //Star
                {
                    countOfAuto++;
                }
            }
            if (countOfAuto > 0)
            {
                defAutoColWidth = (1300d - sumFix) / countOfAuto;
                if (defAutoColWidth < 10)
                    BtnAddCol.IsEnabled = false;
            }
            if (sumFix >= 1290)
            {
                BtnAddCol.IsEnabled = false;
            }

            // Unlike the rows, the columns also get a leading line at x = 0, with a height of
            // PreviewGrid.Height.
            line = new Line { Stroke = Brushes.Blue, X1 = ukupno, X2 = ukupno, Y1 = -20, Y2 = PreviewGrid.Height, HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top, StrokeThickness = 1, Tag = 'C' };
            PreviewGrid.Children.Add(line);

            foreach (var cdef in viewModel.GridColDefinitions)
            {
                cdef.ActualLeft = col;
                if (cdef.Width > 0)
                {
                    ukupno += cdef.Width;
                    cdef.ActualWidth = (int)cdef.Width;
                }
                else if (cdef.Width == -1) //Star
                {
                    ukupno += defAutoColWidth;
                    cdef.ActualWidth = (int)defAutoColWidth;
                }
                col = (int)ukupno;
                // Vertical lines end at MaxRowLen, so DrawAllRows must already have run in this
                // pass.
                line = new Line { Stroke = Brushes.Blue, X1 = ukupno, X2 = ukupno, Y1 = -20, Y2 = MaxRowLen, HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top, StrokeThickness = 1, Tag = 'C' };
                PreviewGrid.Children.Add(line);
            }
            DrawTextBoxesCols();
            MaxColLen = col;
        }

        /// <summary>
        /// Adds one label per column showing the raw Width, so star and auto columns show -1 and
        /// -2. Each label sits at the column's midpoint: widths 100 and 200 give 50 and 200. The
        /// position is set with Canvas attached properties.
        /// </summary>
        private void DrawTextBoxesCols()
        {
            double labelLeft = 0;
            foreach (var v in viewModel.GridColDefinitions)
            {
                TextBlock tb = new TextBlock
                {
                    FontSize = 18,
                    FontWeight = FontWeights.Bold,
                    Text = $"{v.Width}",
                    Foreground = Brushes.Gray
                };
                labelLeft += v.ActualWidth / 2;
                Canvas.SetTop(tb, -24);
                Canvas.SetLeft(tb, labelLeft);
                labelLeft += v.ActualWidth / 2;
                PreviewGrid.Children.Add(tb);
            }
        }

        /// <summary>
        /// Row counterpart of DrawTextBoxesCols. It starts at -15 and places each label at the
        /// row's middle; with heights 200 and 300 the labels get 85 and 335.
        /// </summary>
        private void DrawTextBoxesRows()
        {
            double labelTop = -15;
            foreach (var v in viewModel.GridRowDefinitions)
            {
                TextBlock tb = new TextBlock
                {
                    FontSize = 18,
                    FontWeight = FontWeights.Bold,
                    Text = $"{v.Height}",
                    Foreground = Brushes.Gray
                };
                labelTop += v.ActualHeight / 2;
                Canvas.SetTop(tb, labelTop);
                Canvas.SetLeft(tb, -24);
                labelTop += v.ActualHeight / 2;
                PreviewGrid.Children.Add(tb);
            }
        }

        /// <summary>
        /// Acts only when a OneValue was added to the selection, so clearing the selection does
        /// nothing. The full redraw moves the red border to the new record.
        /// </summary>
        private void CmbObjects_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                if (e.AddedItems[0] is OneValue)
                {
                    viewModel.SelectedObject = e.AddedItems[0] as OneValue;
                    DrawPreview();
                }
            }
        }

        /// <summary>
        /// Each branch highlights its button and then assigns VerticalAlignment, whose setter
        /// repeats the brush reset and highlight and redraws the rectangle. The buttons named Left
        /// and Right set Top and Bottom.
        /// </summary>
        private void ToggleButtonVA_Click(object sender, RoutedEventArgs e)
        {
            var tgb = sender as Button;
            if (tgb != null)
            {
                viewModel.BorderVALeft = viewModel.BorderVACenter = viewModel.BorderVARight = viewModel.BorderVAStretch = Brushes.White;
                if (tgb == TbtnVALeft)
                {
                    viewModel.BorderVALeft = viewModel.SelectedBrush;
                    viewModel.VerticalAlignment = (int)System.Windows.VerticalAlignment.Top;
                }
                else if (tgb == TbtnVACenter)
                {
                    viewModel.BorderVACenter = viewModel.SelectedBrush;
                    viewModel.VerticalAlignment = (int)System.Windows.VerticalAlignment.Center;
                }
                else if (tgb == TbtnVARight)
                {
                    viewModel.BorderVARight = viewModel.SelectedBrush;
                    viewModel.VerticalAlignment = (int)System.Windows.VerticalAlignment.Bottom;
                }
                else if (tgb == TbtnVAStretch)
                {
                    viewModel.BorderVAStretch = viewModel.SelectedBrush;
                    viewModel.VerticalAlignment = (int)System.Windows.VerticalAlignment.Stretch;
                }
            }
        }
        /// <summary>
        /// Horizontal counterpart of ToggleButtonVA_Click: it highlights the pressed button and
        /// sets HorizontalAlignment, which redraws the selected rectangle.
        /// </summary>
        private void ToggleButtonHA_Click(object sender, RoutedEventArgs e)
        {
            var tgb = sender as Button;
            if (tgb != null)
            {
                viewModel.BorderHALeft = viewModel.BorderHACenter = viewModel.BorderHARight = viewModel.BorderHAStretch = Brushes.White;
                if (tgb == TbtnHALeft)
                {
                    viewModel.BorderHALeft = viewModel.SelectedBrush;
                    viewModel.HorizontalAlignment = (int)System.Windows.HorizontalAlignment.Left;
                }
                else if (tgb == TbtnHACenter)
                {
                    viewModel.BorderHACenter = viewModel.SelectedBrush;
                    viewModel.HorizontalAlignment = (int)System.Windows.HorizontalAlignment.Center;
                }
                else if (tgb == TbtnHARight)
                {
                    viewModel.BorderHARight = viewModel.SelectedBrush;
                    viewModel.HorizontalAlignment = (int)System.Windows.HorizontalAlignment.Right;
                }
                else if (tgb == TbtnHAStretch)
                {
                    viewModel.BorderHAStretch = viewModel.SelectedBrush;
                    viewModel.HorizontalAlignment = (int)System.Windows.HorizontalAlignment.Stretch;
                }
            }
        }
        /// <summary>
        /// The new 30 px row is added only to the view model's list, not to gridInfo's list.
        /// </summary>
        private void BtnAddRow_Click(object sender, RoutedEventArgs e)
        {
            Project.GridRowDefinition newGridRow = new Project.GridRowDefinition() { Height = 30 };
            viewModel.GridRowDefinitions.Add(newGridRow);
            List<DashboardPagesTabViewModel.SimpleValue> v = new List<DashboardPagesTabViewModel.SimpleValue>();
            int i = 1;
            foreach (var cdef in viewModel.GridRowDefinitions)
            {
                v.Add(new DashboardPagesTabViewModel.SimpleValue() { Name = "Row" + i++, Object = cdef });
            }

            // A new list is assigned instead of adding to the old one, so the ListOfRows setter
            // raises its change notification.
            viewModel.ListOfRows = v;

            // The MaxRow setter first computes MaxRowSpan = MaxRow - row + 1, and the increment
            // then adds one more. For example, with 4 rows and row 2, MaxRow 5 gives 4, then 5.
            viewModel.MaxRow++;
            viewModel.MaxRowSpan++;

            // The rectangles are cleared here. The SelectedRowIndex assignment at the end sets the
            // 30 px height, which refreshes the preview, rebuilds the definitions and redraws
            // them.
            PreviewGrid.Children.Clear();
            RowDefinition rowDef = new RowDefinition { Height = new GridLength(30, GridUnitType.Pixel) };
            PreviewGrid.RowDefinitions.Add(rowDef);

            HasNewRows = true;
            viewModel.SelectedRowIndex = viewModel.GridRowDefinitions.Count - 1;
        }
        /// <summary>
        /// Column counterpart of BtnAddRow_Click: it adds an 80 px column, rebuilds the names,
        /// raises the limits, and selects the new column, which refreshes the preview.
        /// </summary>
        private void BtnAddCol_Click(object sender, RoutedEventArgs e)
        {
            Project.GridColDefinition newGridCol = new Project.GridColDefinition() { Width = 80 };
            viewModel.GridColDefinitions.Add(newGridCol);
            List<DashboardPagesTabViewModel.SimpleValue> v = new List<DashboardPagesTabViewModel.SimpleValue>();
            int i = 1;
            foreach (var cdef in viewModel.GridColDefinitions)
            {
                v.Add(new DashboardPagesTabViewModel.SimpleValue() { Name = "Col" + i++, Object = cdef });
            }

            viewModel.ListOfCols = v;

            viewModel.MaxCol++;
            viewModel.MaxColSpan++;

            PreviewGrid.Children.Clear();
            ColumnDefinition colDef = new ColumnDefinition { Width = new GridLength(80, GridUnitType.Pixel) };
            PreviewGrid.ColumnDefinitions.Add(colDef);

            HasNewCols = true;
            viewModel.SelectedColIndex = viewModel.GridColDefinitions.Count - 1;
        }
        /// <summary>
        /// Selects each record in turn, so that the SelectedObject setter chain recomputes its
        /// derived position and size from the current definitions, then selects the original record
        /// again. Each pass also calls drawSelectedObject.
        /// </summary>
        private void RecalcValues()
        {
            OneValue ovTmp = viewModel.SelectedObject;
            foreach (var v in listOfObjects)
            {
                viewModel.SelectedObject = v;
            }
            viewModel.SelectedObject = ovTmp;
        }
    }
}
