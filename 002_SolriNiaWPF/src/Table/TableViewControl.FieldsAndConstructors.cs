/*
 * Connects a table grid view to analysis recalculation, navigation history, cell write-back and
 * mouse interaction. Each analysis-change handler first stores the new options on the temporary
 * data source of rtAllPowerResult and pushes them to the document view control. It then awaits a
 * recalc through rtQueryHelper, optionally records the change on the document's star object and in
 * navigation history, and refreshes the toolbar's history buttons. The two sparkline mouse-move
 * handlers share one ContentPresenter and its active panel, which show the hovered value. The
 * constructors resolve services from the static Unity container, register cell renderers and
 * attach mouse and grid handlers, with fewer handlers in preview or map mode.
 */
using System.Runtime.InteropServices;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Presentation.Helpers;
using SolriNia.WPF.Document;
using SolriNia.WPF.Helpers;
using BelveRio.Infrastructure;
using VelnoNia;
using VelnoNia.CtrlInterfaces;
using VelnoNia.PresInterfaces;
using PrinoVia;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Appearance;
using CalvoVia.Controls;
using CalvoVia.Server;
using Syncfusion.Data.Extensions;
using Syncfusion.Windows.Controls.Grid;
using Syncfusion.Windows.Controls.Input;
using Syncfusion.Windows.Controls.Scroll;
using Syncfusion.Windows.Tools.Controls;
using Unity;
using GridCellClickEventArgs = Syncfusion.Windows.Controls.Grid.GridCellClickEventArgs;
using GridCellClickEventHandler = Syncfusion.Windows.Controls.Grid.GridCellClickEventHandler;
using GridRangeInfo = Syncfusion.Windows.Controls.Grid.GridRangeInfo;
using MapPoint = DevExpress.Map.MapPoint;
using MenuItem = System.Windows.Controls.MenuItem;
using RowColumnIndex = Syncfusion.Windows.Controls.Cells.RowColumnIndex;
using Size=System.Drawing.Size;
using TextAlignment = System.Windows.TextAlignment;
using UserControl = System.Windows.Controls.UserControl;
using Microsoft.Win32.SafeHandles;

namespace SolriNia.WPF.Table
{
    public partial class TableViewControl : UserControl, IDisposable, ITableViewControl
    {
        private double defaultBorderThickness = .5;
        /// <summary>
        /// Starts at -2 rather than the -1 used by the other index fields below.
        /// </summary>
        private int rtActiveFilterColIndex = -2;
        private ObservableCollection<WriteDataResult> errorList4Paste = new ObservableCollection<WriteDataResult>();
        /// <summary>
        /// Together with the next field, holds the cell position taken before an edit ends; -1
        /// means no position has been recorded.
        /// </summary>
        private int rtCellRowIndexBeforeEndEdit = -1;
        private int rtCellColIndexBeforeEndEdit = -1;
        private List<TableFilterDefinition> rtFilterDefs = new List<TableFilterDefinition>();
        private string rtLastError = string.Empty;
        /// <summary>
        /// Row and column of the last current-cell move; -1 until a move has been recorded.
        /// </summary>
        private int CellGrid_CurrentCellMovedRowIndex = -1;
        private int CellGrid_CurrentCellMovedColumnIndex = -1;
        private int SelectedLevel = -1;
        public int ExpandLevel { get; set; } = -1;
        /// <summary>
        /// Row and column of the last edited cell, both -1 until an edit has been recorded.
        /// </summary>
        private int rtLastEditCellColumnIndex = -1;
        private int rtLastEditCellRowIndex = -1;
        public bool V2_CALTADOR = true;
        private int rtActStarCellRowIndex = -1;
        private int rtActStarCellColIndex = -1;
        /// <summary>
        /// Collect the indexes of columns and rows whose sizes have been changed, starting empty.
        /// </summary>
        private List<int> changedColWidths = new List<int>();
        private List<int> changedRowHeights = new List<int>();
        private double rtFontSizeFactor = 1.33333;
        public bool UseActualTopLevel = true;
        private DateTime rtStartInit = DateTime.MinValue;
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);

        #region IStarObjV2 member
        /// <summary>
        /// Wraps rtAllPowerResult, the result object whose TempDataSource every analysis handler
        /// below reads and overwrites.
        /// </summary>
        public AllPowerResult ActualAllPowerResult
        {
            get { return rtAllPowerResult; }
            set { rtAllPowerResult = value; }
        }

        public PresAppearance PresAppearance { get; set; }

        public PresBaseObj PresBaseObject { get; set; }

        public bool VisibilityChangedDuringPrinting { get; set; }

        /// <summary>
        /// Loads a new cube into the document's star object without starting a recalc. It copies
        /// the result, its cube id and the row and column subsets of its temporary data source,
        /// then records a LOADED_NEW_CUBE history entry. Unlike the other handlers, it does not
        /// check the star object for null.
        /// </summary>
        public void CubeChanged(AllPowerResult pmAllPowerResult)
        {
            IStarObj starObj = rtDocumentViewControl.GetStarObjectForDocument();
            starObj.LanravanObj.AllPowerData = pmAllPowerResult;
            starObj.LanravanObj.AllPowerData = pmAllPowerResult;
            starObj.LanravanObj.DataSource.CubeId = pmAllPowerResult.CubeID;
            starObj.LanravanObj.DataSource.RowSubsets = pmAllPowerResult.TempDataSource.RowSubsets;
            starObj.LanravanObj.DataSource.ColSubsets = pmAllPowerResult.TempDataSource.ColSubsets;
            GalmeVo.WPF.StaticHelpers.StarNavigationUtilities.AddHistory(starObj, RecalcStarAllPower.ERecalcStarAllPower.LOADED_NEW_CUBE);
            rtDocumentViewControl.CtlToolBar.SetHistoryButtonsVisibility();
        }

        /// <summary>
        /// Takes the temporary data source from the given result, not from rtAllPowerResult, and
        /// recalculates with that given result. Only the history entry is added to the star object;
        /// its data source is not updated here.
        /// </summary>
        public async Task AttributesFromAnalysysChanged(AllPowerResult pmAllPowerResult)
        {
            rtAllPowerResult.TempDataSource = pmAllPowerResult.TempDataSource;
            rtDocumentViewControl.SetCurrentStarObjTempDataSoucre(rtAllPowerResult.TempDataSource);
            await rtQueryHelper.StartRecalc(this, pmAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower.ATTRIBUTES_ANALYSIS_CHANGED,
                                            rtAllPowerResult.TempDataSource, true);
            IStarObj starObj = rtDocumentViewControl.GetStarObjectForDocument();
            if (starObj != null)
            {
                GalmeVo.WPF.StaticHelpers.StarNavigationUtilities.AddHistory(starObj, RecalcStarAllPower.ERecalcStarAllPower.ATTRIBUTES_ANALYSIS_CHANGED);
                rtDocumentViewControl.CtlToolBar.SetHistoryButtonsVisibility();
            }
        }

        /// <summary>
        /// Replaces the whole options object and recalculates. With doHistory false, the star
        /// object and history are left alone, but the toolbar's history buttons are still refreshed
        /// after the if block.
        /// </summary>
        public async Task AnalysisDataOptionsChanged(StarAnalysisOptions pmAnalysisOptions, bool doHistory = true)
        {
            rtAllPowerResult.TempDataSource.AnalysisOptions = pmAnalysisOptions;
            rtDocumentViewControl.SetCurrentStarObjAnalysisOptions(rtAllPowerResult.TempDataSource.AnalysisOptions);
            await rtQueryHelper.StartRecalc(this, rtAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower.DATA_ANALYSIS_CHANGED, rtAllPowerResult.TempDataSource, true);
            IStarObj starObj = rtDocumentViewControl.GetStarObjectForDocument();
            if (doHistory && starObj != null)
            {
                // The star object's data source receives ProtobufHelper.Clone of the options, not
                // the options object held by the temporary data source.
                if (rtAllPowerResult != null)
                    starObj.LanravanObj.DataSource.AnalysisOptions = ProtobufHelper.Clone(rtAllPowerResult.TempDataSource.AnalysisOptions);
                GalmeVo.WPF.StaticHelpers.StarNavigationUtilities.AddHistory(starObj, RecalcStarAllPower.ERecalcStarAllPower.DATA_ANALYSIS_CHANGED);
            }
            rtDocumentViewControl.CtlToolBar.SetHistoryButtonsVisibility();
        }

        /// <summary>
        /// Only the decimal count is taken from pmAnalysisOptions. It is written to both
        /// NumberDecimals and AnalysisOptions.Decimals of the temporary data source, so the other
        /// analysis options already there stay as they are.
        /// </summary>
        public async Task AnalysisDecimalPlacesChanged(StarAnalysisOptions pmAnalysisOptions, bool addToHistory)
        {
            rtAllPowerResult.TempDataSource.NumberDecimals = pmAnalysisOptions.Decimals;
            rtAllPowerResult.TempDataSource.AnalysisOptions.Decimals = pmAnalysisOptions.Decimals;
            rtDocumentViewControl.SetCurrentStarObjAnalysisOptions(rtAllPowerResult.TempDataSource.AnalysisOptions);
            await rtQueryHelper.StartRecalc(this, rtAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower.DECIMAL_CHANGED, rtAllPowerResult.TempDataSource, true);
            if (addToHistory)
            {
                IStarObj starObj = rtDocumentViewControl.GetStarObjectForDocument();
                if (starObj != null)
                {
                    // For history, the star object receives a clone of all of pmAnalysisOptions,
                    // not just the decimal count.
                    starObj.LanravanObj.DataSource.AnalysisOptions = ProtobufHelper.Clone(pmAnalysisOptions);
                    starObj.LanravanObj.DataSource.NumberDecimals = pmAnalysisOptions.Decimals;
                    GalmeVo.WPF.StaticHelpers.StarNavigationUtilities.AddHistory(starObj, RecalcStarAllPower.ERecalcStarAllPower.DECIMAL_CHANGED);
                    rtDocumentViewControl.CtlToolBar.SetHistoryButtonsVisibility();
                }
            }
        }

        public async Task AnalysisPeriodOptionsChanged(StarAnalysisOptions pmAnalysisOptions, bool addToHistory = true)
        {
            rtAllPowerResult.TempDataSource.AnalysisOptions = pmAnalysisOptions;
            // The moving-period count is saved before the recalc and written back after it, so the
            // count passed in by the caller is what remains on the options.
            int movingPeriodOptionCount = rtAllPowerResult.TempDataSource.AnalysisOptions.MovingPeriodOptionCount;
            rtDocumentViewControl.SetCurrentStarObjAnalysisOptions(rtAllPowerResult.TempDataSource.AnalysisOptions);
            await rtQueryHelper.StartRecalc(this, rtAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower.PERIOD_ANALYSIS_CHANGED, rtAllPowerResult.TempDataSource, true);
            rtAllPowerResult.TempDataSource.AnalysisOptions.MovingPeriodOptionCount = movingPeriodOptionCount;
            IStarObj starObj = rtDocumentViewControl.GetStarObjectForDocument();
            if (addToHistory && starObj != null)
            {
                starObj.LanravanObj.DataSource.AnalysisOptions = ProtobufHelper.Clone(pmAnalysisOptions);
                GalmeVo.WPF.StaticHelpers.StarNavigationUtilities.AddHistory(starObj, RecalcStarAllPower.ERecalcStarAllPower.PERIOD_ANALYSIS_CHANGED);
                rtDocumentViewControl.CtlToolBar.SetHistoryButtonsVisibility();
            }
        }

        /// <summary>
        /// Always records history when the star object exists, since there is no flag to skip it.
        /// </summary>
        public async Task AnalysisScaleOptionsChanged(StarAnalysisOptions pmAnalysisOptions)
        {
            rtAllPowerResult.TempDataSource.AnalysisOptions = pmAnalysisOptions;
            rtDocumentViewControl.SetCurrentStarObjAnalysisOptions(rtAllPowerResult.TempDataSource.AnalysisOptions);
            await rtQueryHelper.StartRecalc(this, rtAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower.SCALE_ANALYSIS_CHANGED, rtAllPowerResult.TempDataSource, true);
            IStarObj starObj = rtDocumentViewControl.GetStarObjectForDocument();
            if (starObj != null)
            {
                starObj.LanravanObj.DataSource.AnalysisOptions = ProtobufHelper.Clone(pmAnalysisOptions);
                GalmeVo.WPF.StaticHelpers.StarNavigationUtilities.AddHistory(starObj, RecalcStarAllPower.ERecalcStarAllPower.SCALE_ANALYSIS_CHANGED);
                rtDocumentViewControl.CtlToolBar.SetHistoryButtonsVisibility();
            }
        }

        /// <summary>
        /// Shows the hovered column value as text inside the sparkline's root panel, using one
        /// ContentPresenter shared with the area sparkline handler.
        /// </summary>
        private void OnColumnSparklineMouseMove(object src, Syncfusion.UI.Xaml.Charts.SparklineMouseMoveEventArgs args)
        {
            if (src is Syncfusion.UI.Xaml.Charts.SfColumnSparkline sparkLine && sparkLine.ItemsSource is ObservableCollection<SparkLineModel> sparkList)
            {
                string columnValueStr = string.Empty;
                // When the pointer reaches a different sparkline panel, every child of the old
                // panel after the first is removed. The presenter reference is then cleared, so a
                // fresh one gets added to the new panel below.
                if (rtActiveSparklinePanel != null && rtActiveSparklinePanel != args.RootPanel)
                {
                    for (int i = rtActiveSparklinePanel.Children.Count - 1; i > 0; --i)
                        rtActiveSparklinePanel.Children.RemoveAt(i);

                    rtContentPresenter = null;
                }
                rtActiveSparklinePanel = args.RootPanel;
                if (rtContentPresenter == null)
                {
                    rtContentPresenter = new ContentPresenter();
                    rtActiveSparklinePanel.Children.Add(rtContentPresenter);
                    // The presenter's text is black, size 10 and centred, set through TextBlock
                    // attached properties.
                    TextBlock.SetForeground(rtContentPresenter, new SolidColorBrush(Colors.Black));
                    TextBlock.SetFontSize(rtContentPresenter, 10);
                    TextBlock.SetTextAlignment(rtContentPresenter, TextAlignment.Center);
                }
                foreach (SparkLineModel temp in sparkList)
                {
                    if (temp.Value == args.Value.Y)
                    {
                        columnValueStr = temp.ColumnHeader;
                    }
                }
                // The displayed text is the Y value in N2 form under
                // LanguageHelper.NumberFormatInfo. For example, 1234.5 shows with two decimals and
                // that culture's group separator.
                columnValueStr = args.Value.Y.ToString("N2", LanguageHelper.NumberFormatInfo);
                // A NaN value produces the string "NaN", which is shown as empty content.
                if (columnValueStr == "NaN")
                    rtContentPresenter.Content = "";
                else
                    rtContentPresenter.Content = columnValueStr;
                // Only when the event comes from a Grid is the presenter placed at the point's X
                // and Y with its current actual size.
                if (args.OriginalSource is Grid)
                {
                    rtContentPresenter.Margin = new Thickness(0, 0, 0, 0);
                    rtContentPresenter.Arrange(new Rect(args.Value.X, args.Value.Y, rtContentPresenter.ActualWidth, rtContentPresenter.ActualHeight));
                }
            }
        }

        /// <summary>
        /// Same steps as the column sparkline handler, for area sparklines, sharing the same
        /// presenter and active panel fields.
        /// </summary>
        private void OnSfAreaSparklineMouseMove(object src, Syncfusion.UI.Xaml.Charts.SparklineMouseMoveEventArgs args)
        {
            if (src is Syncfusion.UI.Xaml.Charts.SfAreaSparkline sparkLine && sparkLine.ItemsSource is ObservableCollection<SparkLineModel> lineList)
            {
                string columnValueStr = string.Empty;
                // Leaving one panel for another drops every child of the old panel after the first
                // and forces a new presenter.
                if (rtActiveSparklinePanel != null && rtActiveSparklinePanel != args.RootPanel)
                {
                    for (int i = rtActiveSparklinePanel.Children.Count - 1; i > 0; --i)
                        rtActiveSparklinePanel.Children.RemoveAt(i);

                    rtContentPresenter = null;
                }
                rtActiveSparklinePanel = args.RootPanel;
                if (rtContentPresenter == null)
                {
                    rtContentPresenter = new ContentPresenter();
                    rtActiveSparklinePanel.Children.Add(rtContentPresenter);
                    TextBlock.SetForeground(rtContentPresenter, new SolidColorBrush(Colors.Black));
                    TextBlock.SetFontSize(rtContentPresenter, 10);
                    TextBlock.SetTextAlignment(rtContentPresenter, TextAlignment.Center);
                }
                foreach (SparkLineModel temp in lineList)
                {
                    if (temp.Value == args.Value.Y)
                    {
                        columnValueStr = temp.ColumnHeader;
                    }
                }
                // The Y value in N2 form is what gets displayed; "NaN" becomes empty content
                // below.
                columnValueStr = args.Value.Y.ToString("N2", LanguageHelper.NumberFormatInfo);
                if (columnValueStr == "NaN")
                    rtContentPresenter.Content = "";
                else
                    rtContentPresenter.Content = columnValueStr;
                if (args.OriginalSource is Grid)
                {
                    rtContentPresenter.Margin = new Thickness(0, 0, 0, 0);
                    rtContentPresenter.Arrange(new Rect(args.Value.X, args.Value.Y, rtContentPresenter.ActualWidth, rtContentPresenter.ActualHeight));
                }
            }
        }
        #endregion

        /// <summary>
        /// SetScale, SetDecimals, SetRowAttributes, the DataSource, Enabled and Visible properties,
        /// and RecalcOtherObject all pass straight through to TableObj.
        /// </summary>
        public void SetScale(StarAnalysisOptions.EScaleType escale)
        {
            TableObj.SetScale(escale);
        }

        /// <summary>
        /// Sort Table-Column by index.
        /// </summary>
        /// <param name="colindexIn">Index of the col to sort.</param>
        /// <param name="doDescendingIn">Is true, the function sorts descending,
        /// default sorts ascending.</param>
        public void SortColByIndex(int colindexIn, bool doDescendingIn)
        {
            // The zero-based index is stored as a one-based column number and the direction is
            // inverted into an ascending flag before the full refresh. For example, colindexIn 2
            // with doDescendingIn true gives column 3, not ascending.
            string doDesc = doDescendingIn ? "True" : "False";
            Logger.LogDebug($"START TableViewControl SortColByIndex SortCol={colindexIn + 1}, Desc={doDesc}");

            // Set sorted col status
            rtSortRowsStarDatasetColNumber = colindexIn + 1;
            rtSortRowsAscending = !doDescendingIn;
            Refresh(true);

            Logger.LogDebug("END TableViewControl SortDescCol");
        }


        public void SetDecimals(int nr)
        {
            TableObj.SetDecimals(nr);
        }

        public void SetRowAttributes()
        {
            TableObj.SetRowAttributes();
        }

        public StarDataSource DataSource
        {
            get
            {
                return TableObj.DataSource;
            }
            set
            {
                TableObj.DataSource = value;
            }
        }
        public bool Enabled
        {
            get
            {
                return TableObj.Enabled;
            }
            set
            {
                TableObj.Enabled = value;
            }
        }

        public bool Visible
        {
            get
            {
                return TableObj.Visible;
            }
            set
            {
                TableObj.Visible = value;
            }
        }


        /// <summary>
        /// Writes the given value into the Datastore and into the currently selected cube.
        /// </summary>
        /// <param name="rowindex"> Rowindex, starts at zero.</param>
        /// <param name="colindex"> Colindex ( considering first column - index 0 - as non-writeable).</param>
        /// <param name="rr">The new value, which should be written into the cube.</param>
        /// <returns>true if the value was set.</returns>
        public bool SetCellValueInDataBase(int rowindex, int colindex, double rr)
        {
            // Grid column 0 cannot be written, so it and negative indexes return false without
            // touching the grid.
            if (colindex <= 0)
                return false;
            bool boolResult = false;
            try
            {
                // The grid cell shows the new value before the server write or queueing takes
                // place.
                CellGrid.Model[rowindex, colindex].CellValue = rr;
                // Without batch writing, the value is sent to the server at once as a
                // WRITE_OLAP_DATA action, together with the current oldvalue. With batch writing,
                // it is queued in SendValues instead. Both paths shift the column down by one, so
                // grid column 3 becomes data column 2.
                if (!TableObj.TableDef.BatchWrite)
                {
                    ServerAction action = new ServerAction
                    {
                        ActionType = EActionType.WRITE_OLAP_DATA,
                        TargetName = TableObj.Name,
                        ObjectUid = TableObj.SessionObjectUid,
                        OldDoubleParam = oldvalue,
                        DoubleParam = rr,
                        ColIndex = colindex - 1,
                        RowIndex = rowindex
                    };
                    StarMainPage.LanravanObjectServerFunctions.CallServerAction(true, "WriteOlapData", action, TableObj.StarObj);
                }
                else
                {
                    SendValue sv = new SendValue { Col = colindex - 1, Row = rowindex, Val = rr, OldVal = oldvalue, Text = "", OldText = oldtext };
                    SendValues.Values.Add(sv);
                }
                boolResult = true;
            }
            catch (Exception ex)
            {
                Logger.Log(ex.Message);
            }

            return boolResult;
        }

        public void RecalcOtherObject(string name)
        {
            TableObj.RecalcOtherObject(name);
        }

        #region Sort
        /// <summary>
        /// Holds the queue that batch-mode cell writes are added to.
        /// </summary>
        public CalvoVia.AllPower.SendData SendValues { get; set; }
        public bool SupressEvents { get; set; }
        #endregion


        public bool ExpandAllRows { get; set; }

        public bool CollapseAllRows { get; set; }

        /// <summary>
        /// Builds a regular interactive table, neither preview nor map.
        /// </summary>
        public TableViewControl() : this(false, false)
        {
        }


        public TableViewControl(bool _isPreview, bool _isMap = false)
        {
            // Both services come from the shared static Unity container.
            _dialogService = StaticInstances.Container.Resolve<IDialogService>();
            _dispatcher = StaticInstances.Container.Resolve<IDispatcherHelper>();
            InitializeComponent();
            isPreview = _isPreview;
            isMap = _isMap;
            InstanceID = $"TableViewControl {InstanceNumber}";
            TableHasExpander = false;
            

            // The data bar renderer replaces any renderer under its cell type name, and a
            // DataTemplate cell model is registered before sort support is set up, so cells of
            // those types render through the data bar and the templates.
            CellGrid.CellRenderers.Remove(DataBarCellTypeName);
            CellGrid.CellRenderers.Add(DataBarCellTypeName, new DataBarCellRenderer(this));
            CellGrid.Model.CellModels.Add("DataTemplate", new DataTemplateCellModel());

            InitGridControlSortHelper();
            
            // Only the regular mode gets the context-menu, click and button-tracking handlers.
            // Preview mode gets only its own click handler, and map mode gets neither.
            if (!isPreview && !isMap)
            {
                MouseDown += OnMouseDown;
                CellGrid.CellClick += CellGridCellClick;
                CellGrid.PreviewMouseRightButtonDown += CellGridOnPreviewMouseRightButtonDown;
                CellGrid.PreviewMouseLeftButtonDown += CellGridOnPreviewMouseLeftButtonDown;
            }

            if (isPreview)
            {
                CellGrid.CellClick += CellGrid4Preview;
            }

            CellGrid.ResizingColumns += CellGrid_ResizingColumns;
            CellGrid.ResizingRows += CellGrid_ResizingRows;
            CellGrid.MouseLeftButtonUp += CellGrid_MouseLeftButtonUpAsync;
            // Detaching before attaching keeps the wheel handler from being registered twice on
            // this grid.
            CellGrid.MouseWheel -= CellGrid_MouseWheel;
            CellGrid.MouseWheel += CellGrid_MouseWheel;
            // A cell becomes active on a single or double click but not when the grid gets focus.
            CellGrid.Model.Options.ActivateCurrentCellBehavior = GridCellActivateAction.ClickOnCell | GridCellActivateAction.DblClickOnCell | GridCellActivateAction.DoNotActivateOnFocus;
            _disabledOpacityManager = new DisabledLanravanObjectVisualManager(this);
        }

        /// <summary>
        /// Zooms with Ctrl plus the wheel in steps of 0.05. Scrolling down takes a step only while
        /// the scale is above 0.3, so it stops at or just below that value. Scrolling up applies no
        /// upper bound here.
        /// </summary>
        private void CellGrid_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                if(e.Delta<0)
                {
                    if (CellGrid.ZoomScale>0.3)
                    {
                        CellGrid.ZoomScale -= 0.05;
                    }
                }
                else
                {
                    CellGrid.ZoomScale += 0.05;
                }
            }
            
        }

        private void CellGridOnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs pmE)
        {
            buttonPressed = ButtonPressed.Left;
        }

        /// <summary>
        /// Records the right button first, then does nothing more if there is no result or the
        /// control is in map mode.
        /// </summary>
        private void CellGridOnPreviewMouseRightButtonDown(object sender, MouseButtonEventArgs pmE)
        {
            buttonPressed = ButtonPressed.Right;
            if (ActualAllPowerResult == null)
                return;

            

            if (pmE.RightButton == MouseButtonState.Pressed)
            {
                if (isMap) return;
                // The first menu is built for the current selection. If the click fell on that
                // selection, it is opened as it is.
                ContextMenu menu = CreateContextMenu(out var isClickedOnSelection);
                if (!isClickedOnSelection)
                {
                    Point p = Mouse.GetPosition(CellGrid);
                    // The hit test uses the outside-cells variant, so points beyond the cell area
                    // can still map to a row and column.
                    RowColumnIndex rowColumnIndex = CellGrid.PointToCellRowColumnIndexOutsideCells(p);
                    GridRangeInfo clickedCell = null;

                    if (rowColumnIndex.ColumnIndex >= 0 && rowColumnIndex.RowIndex >= 0 && !rowColumnIndex.IsEmpty)
                    {
                        clickedCell = GridRangeInfo.Cell(rowColumnIndex.RowIndex, rowColumnIndex.ColumnIndex);
                        // A right click on a cell other than the current cell replaces the
                        // selected ranges with that cell and rebuilds the menu for it. A click on
                        // the current cell keeps the first menu.
                        if (clickedCell != null && clickedCell != GridRangeInfo.Cell(CellGrid.CurrentCell.RowIndex, CellGrid.CurrentCell.ColumnIndex)) // clickedCell/Selection is different to current selection
                        {
                            CellGrid.Model.SelectedRanges.Clear(); // Clear selection
                            CellGrid.Model.SelectedRanges.Add(clickedCell); // Add the new cell to the selection.
                            menu = CreateContextMenu(out isClickedOnSelection);     // Generate the standard menu for this cell-selection
                        }
                    }
                    else
                    {
                        // An invalid hit falls back to the default menu items.
                        GetDefaultMenu(menu);
                    }

                    // The menu opens only when it has items. Before it opens, the clicked cell
                    // becomes the selection and current cell, and a single click is sent through
                    // the normal click handler.
                    if (menu.Items?.Count > 0)
                    {
                        if (rowColumnIndex.ColumnIndex >= 0 && rowColumnIndex.RowIndex >= 0 && clickedCell != null &&
                            CellGrid.CurrentCell != null)
                        {
                            CellGrid.Model.Selections.Clear();
                            CellGrid.Model.Selections.Add(clickedCell);
                            CellGrid.CurrentCell.MoveTo(rowColumnIndex.RowIndex, rowColumnIndex.ColumnIndex);
                            CellGridCellClick(this,
                                              new GridCellClickEventArgs(rowColumnIndex.RowIndex,
                                                                         rowColumnIndex.ColumnIndex, 1, null, null));
                        }

                        menu.IsOpen = true;
                    }
                }
                else
                {
                    menu.IsOpen = true;
                }
                // Marking the event handled stops it from routing further once the right button
                // was pressed in a non-map grid with a result.
                pmE.Handled = true;
            }
        }

        /// <summary>
        /// Handles a right press on the control itself using the in-cell hit test. The event is
        /// marked handled even when the menu has no items and does not open.
        /// </summary>
        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.RightButton == MouseButtonState.Pressed)
            {
                ContextMenu menu = CreateContextMenu(out var isClickedOnSelection);
                if (menu.Items.Count > 0)
                {
                    if (!isClickedOnSelection) //context menu and left click on the same cell change selection
                    {
                        Point p = Mouse.GetPosition(CellGrid);
                        RowColumnIndex rowColumnIndex = CellGrid.PointToCellRowColumnIndex(p);
                        // A hit on a valid cell moves the selection and current cell there and
                        // runs the click handler with a count of 1 before the menu opens.
                        if (rowColumnIndex.ColumnIndex >= 0 && rowColumnIndex.RowIndex >= 0)
                        {
                            GridRangeInfo info = GridRangeInfo.Cell(rowColumnIndex.RowIndex, rowColumnIndex.ColumnIndex);
                            if (CellGrid.CurrentCell != null)
                            {
                                CellGrid.Model.Selections.Clear();
                                CellGrid.Model.Selections.Add(info);
                                CellGrid.CurrentCell.MoveTo(rowColumnIndex.RowIndex, rowColumnIndex.ColumnIndex);
                                CellGridCellClick(this, new GridCellClickEventArgs(rowColumnIndex.RowIndex, rowColumnIndex.ColumnIndex, 1, null, null));
                            }
                        }
                    }
                    menu.IsOpen = true;
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// The interface property reads and writes this control's own CallPreview.
        /// </summary>
        Action<bool, int, int, bool> ITableViewControl.CallPreview
        {
            get { return CallPreview; }
            set { CallPreview = value; }
        }

        #region Navigation per selection and activate mouse SelChangedWorking off
        /// <summary>
        /// Resolved from the container on first read and cached. Setting a value replaces the
        /// cached instance.
        /// </summary>
        public IStarSettings StarSettings
        {
            get
            {
                if (_starSettings == null)
                    _starSettings = StaticInstances.Container.Resolve<IStarSettings>();
                return _starSettings;
            }
            set => _starSettings = value;
        }

        /// <summary>
        /// Resolved lazily through the container and cast with as. If the resolved object is not a
        /// WcfConnector, null is returned and resolution is tried again on the next read.
        /// </summary>
        internal WcfConnector WcfConnector
        {
            get
            {
                if (rtWcfConnector == null)
                    rtWcfConnector = StaticInstances.Container.Resolve<IWcfConnector>() as WcfConnector;
                return rtWcfConnector;
            }
        }
        #endregion Navigation per selection
    }
}
