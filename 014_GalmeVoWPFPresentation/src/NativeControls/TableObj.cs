/*
 * Connects a table object on a page to a Syncfusion GridControl, reached through an
 * ITableViewControl, and to the server actions that feed that table. The constructor wires the
 * page, the star object and the base table definition; AddEvents must then run once the grid
 * exists, so that mouse, cell and scroll events reach the StarObj. Scroll changes are copied to
 * other tables on the active page according to the filtered scroll actions. A static inScrollMode
 * flag stops those copied changes from feeding back, and 100 ms timers repeat the copy after
 * scrolling pauses. Scripted cell reads and writes check indices against the grid model and show a
 * localized dialog instead of touching the grid when out of range, while data sends and SQL
 * changes go out as server actions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Presentation.Controls;
using GalmeVo.WPF.Presentation.Helpers;
using GalmeVo.WPF.Presentation.MainPage;
using GalmeVo.WPF.StaticHelpers;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using VelnoNia;
using VelnoNia.CtrlInterfaces;
using VelnoNia.PresInterfaces;
using PrinoVia.Helpers;
using CalvoVia;
using CalvoVia.AllPower;
using CalvoVia.Appearance;
using CalvoVia.Controls;
using CalvoVia.Controls.LanravanObjects;
using CalvoVia.Controls.Table;
using CalvoVia.MetaInfos;
using CalvoVia.Server;
using Syncfusion.Windows.ComponentModel;
using Syncfusion.Windows.Controls.Grid;
using Syncfusion.Windows.Controls.Scroll;
using GridControl = Syncfusion.Windows.Controls.Grid.GridControl;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using VerticalAlignment = System.Windows.VerticalAlignment;


namespace GalmeVo.WPF.Presentation.NativeControls
{
    public class TableObj : StarLightLanravanObj, ITableObj
    {
        /// <summary>
        /// Created lazily by HiddenColumns; HideShowCols keys it as "&lt;tableName&gt;_&lt;col&gt;"
        /// and stores the column width from before the hide.
        /// </summary>
        private Dictionary<string, double> _hiddenColumns;
        /// <summary>
        /// Created in AddScrollAfterburner and restarted on every vertical value change, so its
        /// single tick runs one more sync 100 ms after the last change.
        /// </summary>
        private DispatcherTimer vScrollTimer;
        private DispatcherTimer hScrollTimer;
        /// <summary>
        /// Backs TableDef and supplies the Name, Uid and SessionObjectUid used for the liveness
        /// check and for every server action built here.
        /// </summary>
        public TableBaseObj TableBaseObj { get; set; }
        public bool DoubleClickHandled { get; set; }
        /// <summary>
        /// Pending values sent by SendData and cleared once the send call returns; Send uses
        /// TableView.SendValues instead of this property.
        /// </summary>
        public SendData SendValues { get; set; }

        /// <summary>
        /// Pass-through to TableBaseObj, so both accessors throw when TableBaseObj is null.
        /// </summary>
        public PresTableDef TableDef
        {
            get { return TableBaseObj.TableDef; }
            set { TableBaseObj.TableDef = value; }
        }

        public IStarMainPage MainPage { get; set; }

        /// <summary>
        /// Static, so it is shared by every TableObj. It is true only while one table sets another
        /// table's scrollbar, so that table's ValueChanged handler returns at once instead of
        /// syncing back again.
        /// </summary>
        private static bool inScrollMode;

        /// <summary>
        /// Looked up from StarObj on every access, never cached; it is null when the original
        /// control does not implement ITableViewControl.
        /// </summary>
        public ITableViewControl TableView
        {
            get { return StarObj.GetSilverlightControlOriginalFe() as ITableViewControl; }
        }

        /// <summary>
        /// Yields "" when the table is not live or when reading the current cell throws; the
        /// exception is logged, not rethrown.
        /// </summary>
        public string ActiveCellText
        {
            get
            {
                string ret = "";
                if (isALive)
                {
                    try
                    {
                        ret = TableView.GettCurrentCellText();
                    }
                    catch (Exception ex)
                    {
                        Logger.Log(ex.ToString());
                    }
                }
                return ret;
            }
        }

        /// <summary>
        /// True only when TableBaseObj is set, the page's StarObjectInfoList entry for its Uid is a
        /// StarObj, and that object's original control is a FrameworkElement.
        /// </summary>
        public bool isALive
        {
            get
            {
                if (TableBaseObj != null)
                {
                    StarObj sObj = StarMainPage.StarObjectInfoList[TableBaseObj.Uid] as StarObj;
                    if (sObj != null)
                    {
                        FrameworkElement fExA = sObj.GetSilverlightControlOriginalFe() as FrameworkElement;
                        if (fExA != null) { return true; }
                        return false;
                    }
                }
                return false;
            }
        }

        public HideColActions HideColActions { get; set; }

        /// <summary>
        /// The same page instance is stored as both MainPage and StarMainPage. A SuperDataset is
        /// created only if none exists yet, and CopyFromBase runs after the page, star object and
        /// base object are assigned.
        /// </summary>
        public TableObj(StarMainPage starmainPageIn, StarObj starobjIn, TableBaseObj tableobjIn)
        {
            TableBaseObj = tableobjIn;
            StarObj = starobjIn;
            MainPage = starmainPageIn;
            StarMainPage = starmainPageIn;

            if (SuperDataset == null)
            {
                SuperDataset = new SuperDataset(this);
            }
            CopyFromBase(tableobjIn);
        }
        #region ITableObj Members
        public bool AllowAfterCalculation { get; set; }

        public bool AllowDoubleClick { get; set; }

        public bool AllowSimpleClick { get; set; }

        protected int activeRowIndex = -1;
        /// <summary>
        /// The getter always re-reads TableView.CurrentRowIndex, so a value given to the setter
        /// survives only until the next read. Any exception, including a null TableView, is logged
        /// and gives -1.
        /// </summary>
        public int ActiveRowIndex
        {
            get
            {
                activeRowIndex = -1;
                try
                {
                    activeRowIndex = TableView.CurrentRowIndex;
                }
                catch (Exception ex)
                {
                    Logger.Log(ex.ToString());
                }
                return activeRowIndex;
            }
            set { activeRowIndex = value; }
        }

        protected int activeColIndex = -1;
        /// <summary>
        /// Same pattern as ActiveRowIndex, reading TableView.CurrentColIndex and giving -1 on any
        /// exception.
        /// </summary>
        public int ActiveColIndex
        {
            get
            {
                activeColIndex = -1;
                try
                {
                    activeColIndex = TableView.CurrentColIndex;
                }
                catch (Exception ex)
                {
                    Logger.Log(ex.ToString());
                }
                return activeColIndex;
            }
            set { activeColIndex = value; }
        }

        protected string activeRowFather = "";
        /// <summary>
        /// The getter resets the backing field and returns an empty string, so a value given to the
        /// setter is not returned by a later read.
        /// </summary>
        public string ActiveRowFather
        {
            get
            {
                activeRowFather = "";
                try
                {
                    activeRowFather = "";
                }
                catch (Exception ex)
                {
                    Logger.Log(ex.ToString());
                }
                return activeRowFather;
            }
            set { activeRowFather = value; }
        }

        /// <summary>
        /// Dataset column count plus one; for example 5 dataset columns give 6. It is 0 when no
        /// AllPowerData is attached.
        /// </summary>
        public int NumberCols
        {
            get
            {
                if (AllPowerData != null)
                {
                    return AllPowerData.StarDataset.NumberCols + 1;
                }
                return 0;
            }
        }

        /// <summary>
        /// Row count of the attached dataset, or 0 when no AllPowerData is attached.
        /// </summary>
        public int NumberRows
        {
            get
            {
                if (AllPowerData != null)
                {
                    return AllPowerData.StarDataset.NumberRows;
                }
                return 0;
            }
        }

        /// <summary>
        /// speichert die versteckten spalten und die jeweilige breite
        /// beim namen der tabelle mit der spaltennummer und dem breitenwert
        /// </summary>
        public Dictionary<string, double> HiddenColumns
        {
            get
            {
                if (_hiddenColumns == null)
                {
                    _hiddenColumns = new Dictionary<string, double>();
                }
                return _hiddenColumns;
            }
            set { _hiddenColumns = value; }
        }

        /// <summary>
        /// Raises PropertyChanged("Enabled") only when the value actually changes, so setting the
        /// same value twice notifies once.
        /// </summary>
        public override bool Enabled
        {
            get { return base.Enabled; }
            set
            {
                if (base.Enabled != value)
                {
                    base.Enabled = value;
                    this.OnPropertyChanged("Enabled");
                }
            }
        }

        /// <summary>
        /// Does not change the grid here. It queues a CheckColReadOnly action in HideColActions,
        /// which is created on first use. The first block needs only TableView and the second also
        /// needs its grid, so when both exist two identical actions are queued per call.
        /// </summary>
        public void SetReadOnly(int col, bool doreadonly)
        {
            if (TableView != null)
            {
                if (HideColActions == null)
                {
                    HideColActions = new HideColActions();
                }
                HideColAction actionIn = new HideColAction();
                actionIn.CheckType = ECheckType.CheckColReadOnly;
                actionIn.ColNr = col;
                actionIn.ReadOnlyCol = doreadonly;

                HideColActions.Actions.Add(actionIn);
            }
            if (this.TableView != null && this.TableView.GetGrid() != null)
            {
                if (HideColActions == null)
                {
                    HideColActions = new HideColActions();
                }
                HideColAction actionIn = new HideColAction();
                actionIn.CheckType = ECheckType.CheckColReadOnly;
                actionIn.ColNr = col;
                actionIn.ReadOnlyCol = doreadonly;
                HideColActions.Actions.Add(actionIn);
            }
        }

        /// <summary>
        /// Keyed by the table name and the column, so each hidden column keeps its own width. A
        /// second hide of the same column leaves its width unchanged. Showing restores the width
        /// saved for that column.
        /// </summary>
        private void HideShowCols(int col, bool hide)
        {
            // Example: with table "T1", hiding column 3 of width 80 stores "T1_3" → 80 and sets
            // the width to 0; showing column 3 sets it back to 80 and removes the key.
            if (this.TableView != null)
            {
                GridControl table = TableView.GetGrid() as GridControl;
                string hiddenKey = TableView.TableObj.Name + "_" + col;
                if (hide)
                {
                    double dispwidth = table.Model.ColumnWidths[col];
                    if (!this.HiddenColumns.ContainsKey(hiddenKey))
                    {
                        this.HiddenColumns.Add(hiddenKey, dispwidth);
                        // A width of 0 is what hides the column. The width is zeroed only when the
                        // key is new, so a repeated hide cannot overwrite the saved width with 0.
                        table.Model.ColumnWidths[col] = 0;
                    }
                }
                else
                {
                    // Showing a column that was never hidden leaves its width untouched, but still
                    // queues a visibility action below.
                    if (this.HiddenColumns.Count > 0)
                    {
                        if (this.HiddenColumns.ContainsKey(hiddenKey))
                        {
                            GridControl.Model.ColumnWidths[col] = this.HiddenColumns[hiddenKey];
                            this.HiddenColumns.Remove(hiddenKey);
                        }
                    }
                }

                // An action with ShowCol = !hide is queued for every call, whether or not the
                // width actually changed.
                if (HideColActions == null)
                {
                    HideColActions = new HideColActions();
                }
                HideColAction actionIn = new HideColAction();
                actionIn.CheckType = ECheckType.CheckColVisibility;
                actionIn.ColNr = col;
                actionIn.ShowCol = !hide;

                HideColActions.Actions.Add(actionIn);
            }
        }
        public void ShowCols(int col)
        {
            HideShowCols(col, false);
        }

        public void HideCols(int col)
        {
            HideShowCols(col, true);
        }

        /// <summary>
        /// Only sends when the view holds at least one value. It builds a StartSendData action
        /// targeting this table's name and passes it to CallServerAction under the name "SendData".
        /// </summary>
        public void Send()
        {
            if (TableView != null && TableView.SendValues != null && TableView.SendValues.Values.Count > 0)
            {
                ServerAction sa = new ServerAction { ActionType = EActionType.StartSendData, TargetName = TableBaseObj.Name, SendData = TableView.SendValues };
                StarMainPage.LanravanObjectServerFunctions.CallServerAction(true, "SendData", sa, StarObj);
            }

        }
        /// <summary>
        /// Values are cleared only after CallSendDataAsync completes, so if that call throws they
        /// stay pending. With recalc, DoRecalc(false) is queued on the dispatcher at Render
        /// priority; because SendValues was just cleared, DoRecalc then finds nothing pending and
        /// runs RecalcDocumentNeu.
        /// </summary>
        public async Task SendData(bool recalc = false, bool suppresserrors = false)
        {
            if (SendValues != null && SendValues.Values.Count > 0)
            {

                await StarMainPage.CallSendDataAsync(SessionObjectUid, SendValues, suppresserrors);
                SendValues.Values.Clear();

                if (recalc)
                {
                    await StarMainPage.Dispatcher.BeginInvokeAsync(
                        async () =>
                        {
                            await DoRecalc(false);
                        }, BelveRio.Infrastructure.DispatcherPriority.Render);
                }
            }
        }

        /// <summary>
        /// Pending SendValues block the new query in both modes. Only the ad hoc path also calls
        /// SendDataAsk. With nothing pending, the document view of TableView is recalculated.
        /// </summary>
        internal async Task DoRecalc(bool calledFromAdHocIn)
        {
            bool doNewQuvery = true;

            if (SendValues != null && SendValues.Values != null && SendValues.Values.Count > 0)
            {
                if (calledFromAdHocIn)
                {
                    SendDataAsk();
                    doNewQuvery = false;
                }
                else
                {
                    doNewQuvery = false;
                }
            }


            if (doNewQuvery)
            {
                RecalcDocumentNeu(TableView.GetDocumentView());
            }
        }

        /// <summary>
        /// Formats the localized "nichtgesendeteDaten" text with the number of pending values, for
        /// example 3 values give that text with 3 inserted.
        /// </summary>
        public void SendDataAsk()
        {
            if (SendValues != null && SendValues.Values != null && SendValues.Values.Count > 0)
            {
                string countnumber = string.Format(ResourceExtensions.GetLocalized("nichtgesendeteDaten"), SendValues.Values.Count);
                if (SendValues.Values.Count == 1)
                {
                    ResourceExtensions.GetLocalized("nichtgesendeteDatenEiner");
                }
                ResourceExtensions.GetLocalized("Bisherige Eingabewerte verwerfen");
            }
        }

        /// <summary>
        /// Asks the server to recalculate this table by name through an EActionType.Recalc server
        /// action.
        /// </summary>
        public void Recalc()
        {
            ServerAction sa = new ServerAction { ActionType = EActionType.Recalc, TargetName = TableBaseObj.Name };
            StarMainPage.LanravanObjectServerFunctions.CallServerAction(true, "Recalc", sa, StarObj);
        }

        /// <summary>
        /// TableView must be non-null because GetGrid is called directly. If the grid is not a
        /// GridControl, nothing is hooked and no timers exist. Calling this twice attaches every
        /// handler a second time and replaces both timers.
        /// </summary>
        public void AddEvents()
        {
            GridControl table = TableView.GetGrid() as GridControl;
            if (table == null)
            {
                return;
            }
            table.MouseUp += GridOnMouseUp;
            table.HScrollBar.ValueChanged += HScrollBarOnValueChanged;
            table.VScrollBar.ValueChanged += VScrollBarOnValueChanged;

            // Handlers are attached before the timers are created, but both happen in this one
            // synchronous call, so the timers exist by the time a dispatched ValueChanged arrives.
            AddScrollAfterburner(table); // to catch slower scroll actions

            table.CellClick += GridOnCellClick;
            table.CurrentCellEditingComplete += GridOnCurrentCellEditingComplete;
        }

        /// <summary>
        /// Each tick stops its own timer, so it fires once per burst of scroll changes. It then
        /// re-runs the sync with the grid's own scrollbar as sender, passing its final value.
        /// </summary>
        private void AddScrollAfterburner(GridControl gridControl)
        {
            vScrollTimer = new DispatcherTimer();
            vScrollTimer.Interval = TimeSpan.FromMilliseconds(100);

            vScrollTimer.Tick += (sender, args) =>
            {
                vScrollTimer.Stop();
                ScrollBarValueChanging(gridControl.VScrollBar, true);
            };

            hScrollTimer = new DispatcherTimer();
            hScrollTimer.Interval = TimeSpan.FromMilliseconds(100);

            hScrollTimer.Tick += (sender, args) =>
            {
                hScrollTimer.Stop();
                ScrollBarValueChanging(gridControl.HScrollBar, false);
            };
        }

        /// <summary>
        /// Example: a vertical OnVertScrollChanging action with an empty TargetName copies this
        /// grid's value to every other table on the active page that shows a vertical scrollbar,
        /// with names compared case-insensitively. With TargetName "Detail", it copies only to the
        /// first page object named "DETAIL" in any case, with no type or scrollbar check. Update
        /// runs at the end unless inScrollMode caused an early return.
        /// </summary>
        private void ScrollBarValueChanging(object sender, bool isVerticalScrollBarIn)
        {
            if (inScrollMode) { return; }

            // When the sender is not a ScrollInfo, no table is synced, but Update still runs.
            ScrollInfo scrollInfo = sender as ScrollInfo;
            StarObj starObjStar = this.StarObj as StarObj;
            PresBaseObj pObj = starObjStar.PresObj;
            // A null action means no vertical sync is configured for this object on the page.
            ServerAction targetActionV = this.StarObj.StarMainPageI.BuilderOfObjects.GetFilteredAction(pObj, EActionEvent.OnVertScrollChanging);
            ServerAction targetActionH;

            if (targetActionV != null && isVerticalScrollBarIn)
            {
                StarObj targetObj = null;
                if (scrollInfo != null)
                {
                    string name = targetActionV.TargetName;
                    if (string.IsNullOrEmpty(name))
                    {
                        // update all other Tables
                        var ap = (this.StarObj.StarMainPageI as StarMainPage).ActPage;
                        // StarObj.VScrollChanging is raised once per synced table here, so with
                        // three other tables it runs three times.
                        foreach (StarObj s in ap)
                        {
                            if (s.PresObj.ObjectType == PresBaseObj.EObjectType.TableObj &&
                                s.PresObj.Name.ToUpper() != starObjStar.PresObj.Name.ToUpper())
                            {
                                ITableViewControl ctrl = s.SilverlightControlOriginalFe as ITableViewControl;
                                if (ctrl != null && ctrl.TableObj != null && ctrl.TableObj.TableDef != null && ctrl.TableObj.TableDef.ShowVerticalScrollbar)
                                {
                                    GridControl table = ctrl.GetGrid() as GridControl;
                                    if (table != null)
                                    {
                                        // The flag is set only around the assignment so the target
                                        // table's own ValueChanged handler returns immediately and
                                        // does not sync back to this table.
                                        inScrollMode = true;
                                        table.VScrollBar.Value = scrollInfo.Value;
                                        inScrollMode = false;
                                        this.StarObj.VScrollChanging(this, null);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        var ap = (this.StarObj.StarMainPageI as StarMainPage).ActPage;
                        foreach (StarObj s in ap)
                        {
                            // Stops at the first object whose name matches case-insensitively;
                            // when nothing matches, no table is changed.
                            if (name.ToUpper() == s.PresObj.Name.ToUpper())
                            {
                                targetObj = s;
                                break;
                            }
                        }
                        if (targetObj != null)
                        {
                            ITableViewControl ctrl = targetObj.SilverlightControlOriginalFe as ITableViewControl;
                            if (ctrl != null)
                            {
                                GridControl table = ctrl.GetGrid() as GridControl;
                                if (table != null)
                                {
                                    inScrollMode = true;
                                    table.VScrollBar.Value = scrollInfo.Value;
                                    inScrollMode = false;
                                    this.StarObj.VScrollChanging(this, null);
                                }
                            }
                        }
                    }
                }
            }

            // Fetched on every call, including vertical ones, but applied only when the change
            // came from the horizontal scrollbar.
            targetActionH = this.StarObj.StarMainPageI.BuilderOfObjects.GetFilteredAction(pObj, EActionEvent.OnHorzScrollChanging);

            if (targetActionH != null && !isVerticalScrollBarIn)
            {
                StarObj targetObj = null;
                if (scrollInfo != null)
                {
                    string name = targetActionH.TargetName;
                    if (string.IsNullOrEmpty(name))
                    {
                        // update all other Tables
                        var ap = (this.StarObj.StarMainPageI as StarMainPage).ActPage;
                        // Mirrors the vertical branch but checks ShowHorizontalScrollbar and
                        // raises StarObj.HScrollChanging once per synced table.
                        foreach (StarObj s in ap)
                        {
                            if (s.PresObj.ObjectType == PresBaseObj.EObjectType.TableObj &&
                                s.PresObj.Name.ToUpper() != starObjStar.PresObj.Name.ToUpper())
                            {
                                ITableViewControl ctrl = s.SilverlightControlOriginalFe as ITableViewControl;
                                if (ctrl != null && ctrl.TableObj != null && ctrl.TableObj.TableDef != null && ctrl.TableObj.TableDef.ShowHorizontalScrollbar)
                                {
                                    GridControl table = ctrl.GetGrid() as GridControl;
                                    if (table != null)
                                    {
                                        inScrollMode = true;
                                        table.HScrollBar.Value = scrollInfo.Value;
                                        inScrollMode = false;
                                        this.StarObj.HScrollChanging(this, null);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        var ap = (this.StarObj.StarMainPageI as StarMainPage).ActPage;
                        foreach (StarObj s in ap)
                        {
                            // The first object whose name matches case-insensitively becomes the
                            // target, whatever its type.
                            if (name.ToUpper() == s.PresObj.Name.ToUpper())
                            {
                                targetObj = s;
                                break;
                            }
                        }
                        if (targetObj != null)
                        {
                            ITableViewControl ctrl = targetObj.SilverlightControlOriginalFe as ITableViewControl;
                            if (ctrl != null)
                            {
                                GridControl table = ctrl.GetGrid() as GridControl;
                                if (table != null)
                                {
                                    inScrollMode = true;
                                    table.HScrollBar.Value = scrollInfo.Value;
                                    inScrollMode = false;
                                    this.StarObj.HScrollChanging(this, null);
                                }
                            }
                        }
                    }
                }
            }
            Update();
        }

        /// <summary>
        /// Runs after each scroll sync. HasChanges looks at the whole DataSet, but AcceptChanges is
        /// applied only to the SuperDataset table; without a table it does nothing.
        /// </summary>
        private void Update()
        {

            DataTable srcTable = this.SuperDataset.Table;
            if (srcTable == null)
            {
                return;
            }
            if (srcTable.DataSet.HasChanges())
            {
                srcTable.AcceptChanges();
            }
        }

        /// <summary>
        /// Restarting the timer means only the last change in a burst leads to a tick. For example,
        /// changes at 0, 30 and 60 ms give three immediate syncs plus one more at about 160 ms.
        /// </summary>
        private void VScrollBarOnValueChanged(object sender, EventArgs e)
        {
            vScrollTimer.Stop();
            vScrollTimer.Start();
            ScrollBarValueChanging(sender, true);
        }

        /// <summary>
        /// Same as the vertical handler, using hScrollTimer and the horizontal sync path.
        /// </summary>
        private void HScrollBarOnValueChanged(object sender, EventArgs e)
        {
            hScrollTimer.Stop();
            hScrollTimer.Start();

            ScrollBarValueChanging(sender, false);
        }

        /// <summary>
        /// Forwards the end of a cell edit to StarObj.CellChanged with the original sender and
        /// arguments.
        /// </summary>
        private void GridOnCurrentCellEditingComplete(object sender, SyncfusionRoutedEventArgs args)
        {
            this.StarObj.CellChanged(sender, args);
        }

        /// <summary>
        /// Forwards every mouse-up on the grid to StarObj.ClickFromMouseUp.
        /// </summary>
        private void GridOnMouseUp(object sender, MouseButtonEventArgs e)
        {
            this.StarObj.ClickFromMouseUp(sender, e);
        }

        /// <summary>
        /// CellClicked runs for every click, so a double click produces both a CellClicked and a
        /// CellDoubleClicked call.
        /// </summary>
        private void GridOnCellClick(object sender, GridCellClickEventArgs e)
        {
            this.StarObj.CellClicked(sender, e);

            if (e.ClickCount == 2)
            {
                this.StarObj.CellDoubleClicked(sender, e);
            }
        }

        public void ReplaceUltimateRow(StarElement oldvar, StarElement newvar, bool recalc)
        {
            PresHelper.NotYetImplemented("ReplaceUltimateRow");
        }

        /// <summary>
        /// Does nothing without a TableView. Failures are passed to WriteToDebugWithoutThrow with
        /// the code 712 instead of being raised.
        /// </summary>
        public void SetColCaption(int index, string caption)
        {
            if (TableView != null)
            {
                try
                {
                    TableView.SetColumnHeader(index, caption);
                }
                catch (Exception ex)
                {
                    GeneralControlsHelper.WriteToDebugWithoutThrow(ex, 712, "SetColCaption");
                }
            }
        }

        /// <summary>
        /// DataTable column count minus one, for example 7 columns give 6. It is 0 when there is no
        /// table, and -1 for a table with no columns.
        /// </summary>
        public int NumberDataTableColumns
        {
            get
            {
                DataTable srcTable = this.SuperDataset.Table;
                if (srcTable == null)
                {
                    return 0;
                }
                return srcTable.Columns.Count - 1;
            }
        }

        public void SortOff()
        {
            PresHelper.NotYetImplemented("SortOff");
        }

        /// <summary>
        /// Returns false when there is no TableView; otherwise it returns the view's result. The
        /// default decimalchar 'x' is passed through unchanged.
        /// </summary>
        public bool SetInputData(int band, int row, int col, string key, string wert, char decimalchar = 'x')
        {
            bool ret;
            if (TableView != null)
            {
                ret = TableView.SetInputData(band, row, col, key, wert, decimalchar);
            }
            else
            {
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Row and col are used as grid model indices with no shift. A null TableView or grid
        /// throws inside the try block and is only logged.
        /// </summary>
        public void SetBackColor(int row, int col, ArgbColor color)
        {
            try
            {
                GridControl.Model[row, col].Background =
                    StyleHelper.SolidColorBrushFromArgbColor(color);
            }
            catch (Exception ex)
            {
                Logger.Log(ex.ToString());
            }
        }

        /// <summary>
        /// Same as SetBackColor, but sets the cell's Foreground brush.
        /// </summary>
        public void SetForeColor(int row, int col, ArgbColor color)
        {
            try
            {
                GridControl.Model[row, col].Foreground =
                    StyleHelper.SolidColorBrushFromArgbColor(color);
            }
            catch (Exception ex)
            {
                Logger.Log(ex.ToString());
            }
        }

        /// <summary>
        /// Callers give zero-based data indices. The column is shifted by one, and the row is
        /// shifted only when UseUltimateRows is off. Example: row 4, col 2 with RowCount 3 become
        /// row 5, col 3; the loop then adds rows 3, 4 and 5, setting each as the shown dataset row,
        /// and leaves RowCount at 6.
        /// </summary>
        public void SetGridCellText(int rowIndex, int colIndex, string s)
        {

            try
            {
                colIndex++;
                Logger.LogDebug($"TableObj SetGridCellText col/row={colIndex}/{rowIndex} value='{s}'");
                if (TableView != null && GridControl != null)
                {
                    if (!this.AllPowerData.TempDataSource.UseUltimateRows)
                    {
                        rowIndex++;
                    }

                    for (int i = GridControl.Model.RowCount; i <= rowIndex; i++)
                    {
                        GridControl.Model.RowCount++;
                        TableView.SetShownDatasetRowIndex(i);
                    }
                    // Grows ColumnCount until it exceeds the shifted column index, so the write
                    // below stays inside the model.
                    for (int i = GridControl.Model.ColumnCount; i <= colIndex; i++)
                    {
                        GridControl.Model.ColumnCount++;
                    }

                    TableView.SetShownDatasetRowIndex(rowIndex);
                    // The cell receives the string returned by SetNextValue, which can differ from
                    // s.
                    string returnStr = TableView.SetNextValue(s, rowIndex, colIndex);
                    GridControl.Model[rowIndex, colIndex].CellValue = returnStr;
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex.ToString());
            }
        }

        /// <summary>
        /// A valid row lies in [0, RowCount) and a valid column in [1, ColumnCount), so column 0 is
        /// rejected here. When GridControl is null, the lifted comparisons against null are false,
        /// so only a negative row or a column ≤ 0 can reject.
        /// </summary>
        public void SetCellText(int rowIndex, int colIndex, string s)
        {
            try
            {
                Logger.LogDebug($"TableObj SetCellText col/row={colIndex}/{rowIndex} value='{s}'");
                if (this.TableView != null)
                {
                    bool showerrors = true;
                    // Errors are shown only when the active page does not separate server and
                    // client script and the project enables ShowScriptErrors; otherwise a bad
                    // index is ignored silently.
                    if (StarMainPage.ActPage != null && StarMainPage.ActPage.PresPage.SeparateServerAndClientScriptAfterObjects)
                    {
                        showerrors = false;
                    }
                    if (rowIndex >= this.GridControl?.Model.RowCount || rowIndex < 0
                       || colIndex >= this.GridControl?.Model.ColumnCount || colIndex <= 0)
                    {
                        if (showerrors && StarMainPage.PresProject.ShowScriptErrors)
                        {
                            string message = ResourceExtensions.GetLocalized("ErrorSetCellText") + $" for table = '{this.Name}' row = {rowIndex} col = {colIndex}";
                            if (rowIndex >= this.GridControl?.Model.RowCount || rowIndex < 0)
                            {
                                message += Environment.NewLine + ResourceExtensions.GetLocalized("ErrorGetCellValueRow");
                            }
                            if (colIndex >= this.GridControl?.Model.ColumnCount || colIndex <= 0)
                            {
                                message += Environment.NewLine + ResourceExtensions.GetLocalized("ErrorGetCellValueCol");
                            }
                            // The dialog task is not awaited, so the method returns while the
                            // message may still be open.
                            StarMainPage.DialogService.ShowInfoDialogAsync(
                                message, ResourceExtensions.GetLocalized("Accept"), "LANRAVAN.starlight+", 500, 200, false);
                        }
                    }
                    else
                    {
                        this.TableView.SetCellText(rowIndex, colIndex, s);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex.ToString());
            }
        }

        /// <summary>
        /// Uses the same bounds as SetCellText. It returns false only when the error dialog was
        /// shown, so an out-of-range write with errors hidden, or a caught exception, still returns
        /// true.
        /// </summary>
        public bool SetCellValue(int rowIndex, int colIndex, double rr)
        {
            bool ret = true;
            try
            {
                if (this.TableView != null)
                {
                    if (rowIndex >= this.GridControl?.Model.RowCount || rowIndex < 0
                        || colIndex >= this.GridControl?.Model.ColumnCount || colIndex <= 0)
                    {
                        if (!StarMainPage.ActPage.PresPage.SeparateServerAndClientScriptAfterObjects
                            && StarMainPage.PresProject.ShowScriptErrors)
                        {
                            string message = ResourceExtensions.GetLocalized("ErrorSetCellValue") + $" for table = '{this.Name}' row = {rowIndex} col = {colIndex}";
                            if (rowIndex >= this.GridControl?.Model.RowCount || rowIndex < 0)
                            {
                                message += Environment.NewLine + ResourceExtensions.GetLocalized("ErrorGetCellValueRow");
                            }
                            if (colIndex >= this.GridControl?.Model.ColumnCount || colIndex <= 0)
                            {
                                message += Environment.NewLine + ResourceExtensions.GetLocalized("ErrorGetCellValueCol");
                            }
                            StarMainPage.DialogService.ShowInfoDialogAsync(
                                message, ResourceExtensions.GetLocalized("Accept"), "LANRAVAN.starlight+", 500, 200, false);
                            ret = false;
                        }
                    }
                    else
                    {
                        this.TableView.SetCellValue(rowIndex, colIndex, rr);
                    }
                }
            }
            catch (Exception)
            {
                Logger.Log("Fehler beim Schreiben der Daten in die Tabelle - Funktion SetCellValue");
            }
            return ret;
        }

        /// <summary>
        /// Throws when TableView is null and is null when the grid is not a GridControl; callers
        /// use ?. for the second case.
        /// </summary>
        public GridControl GridControl
        {
            get { return this.TableView.GetGrid() as GridControl; }
        }

        /// <summary>
        /// Unlike the setters, column 0 is accepted here. Every rejection, including a null model
        /// cell or an exception, returns 0.0, which cannot be told apart from a real zero.
        /// </summary>
        public double GetCellValue(int rowIndex, int colIndex)
        {
            double ret = 0.0;
            try
            {
                if (rowIndex >= this.GridControl?.Model.RowCount || rowIndex < 0
                    || colIndex >= this.GridControl?.Model.ColumnCount || colIndex < 0)
                {
                    if (!StarMainPage.ActPage.PresPage.SeparateServerAndClientScriptAfterObjects
                        && StarMainPage.PresProject.ShowScriptErrors)
                    {
                        string message = ResourceExtensions.GetLocalized("ErrorGetCellValue") + $" for table = '{this.Name}' row = {rowIndex} col = {colIndex}";
                        if (rowIndex >= this.GridControl?.Model.RowCount || rowIndex < 0)
                        {
                            message += Environment.NewLine + ResourceExtensions.GetLocalized("ErrorGetCellValueRow");
                        }
                        if (colIndex >= this.GridControl?.Model.ColumnCount || colIndex < 0)
                        {
                            message += Environment.NewLine + ResourceExtensions.GetLocalized("ErrorGetCellValueCol");
                        }
                        StarMainPage.DialogService.ShowInfoDialogAsync(
                            message, ResourceExtensions.GetLocalized("Accept"), "LANRAVAN.starlight+", 500, 200, false);
                    }
                }
                else if (this.GridControl?.Model[rowIndex, colIndex] == null)
                {
                    if (!StarMainPage.ActPage.PresPage.SeparateServerAndClientScriptAfterObjects
                        && StarMainPage.PresProject.ShowScriptErrors)
                    {
                        string message = ResourceExtensions.GetLocalized("ErrorGetCellValue");
                        string messageExt = ResourceExtensions.GetLocalized("ErrorGetCellValueExt");
                        message += Environment.NewLine + string.Format(messageExt, this.Name, this.PageName);
                        message += $" for row = {rowIndex} col = {colIndex}";
                        StarMainPage.DialogService.ShowInfoDialogAsync(
                            message, ResourceExtensions.GetLocalized("Accept"), "LANRAVAN.starlight+", 500, 200, false);
                    }
                }
                else
                {
                    ret = TableView.GetCellValue(rowIndex, colIndex);
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex.ToString());
            }
            return ret;
        }

        /// <summary>
        /// Reads column 1 of the top selected row. For example, with rows 3–5 selected it returns
        /// the text of Model[3, 1]. A column-only selection or an error gives "".
        /// </summary>
        public string GetRowCaption()
        {
            try
            {
                GridRangeInfo vCellRange = GridControl.Model.SelectedCells;
                if (vCellRange.IsRows || vCellRange.IsCells)
                {
                    return GridControl.Model[vCellRange.Top, 1].Text;
                }
                else
                {
                    return "";
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex.ToString());
                return "";
            }
        }

        /// <summary>
        /// Reads header row 0 of the leftmost selected column. A row-only selection or an error
        /// gives "".
        /// </summary>
        public string GetColCaption()
        {
            try
            {

                GridRangeInfo vCellRange = GridControl.Model.SelectedCells;
                if (vCellRange.IsCols || vCellRange.IsCells)
                {
                    return GridControl.Model[0, vCellRange.Left].Text;
                }
                else
                {
                    return "";
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex.ToString());
                return "";
            }
        }

        /// <summary>
        /// A missing grid is logged as a warning and shown only under the same script-error
        /// settings. The bounds match GetCellValue, with column 0 allowed, and every rejection
        /// returns "".
        /// </summary>
        public string GetCellText(int rowIndex, int colIndex)
        {
            string ret = "";
            try
            {
                Logger.LogDebug($"TableObj GetCellText row/col={rowIndex}/{colIndex}'");

                GridControl gridControl = TableView.GetGrid() as GridControl;

                if (gridControl == null)
                {
                    string message = string.Format(ResourceExtensions.GetLocalized("FehlerGetCellText"),
                        this.Name, this.PageName);
                    if (!StarMainPage.ActPage.PresPage.SeparateServerAndClientScriptAfterObjects
                         && StarMainPage.PresProject.ShowScriptErrors)
                    {
                        this.DialogService.ShowInfoDialogAsync(
                            message, "OK", "LANRAVAN.starlight+", 500, 300, false).ConfigureAwait(true);
                    }
                    Logger.LogWarning("TableObj GetCellText " + message);
                }
                else
                {
                    Logger.LogDebug($"TableObj GetCellText from Model col/row={colIndex}/{rowIndex}");
                    Logger.LogDebug($"TableObj GetCellText Model colcount/rowcount={gridControl.Model.ColumnCount}/{gridControl.Model.RowCount}");

                    if (rowIndex >= this.GridControl?.Model.RowCount || rowIndex < 0
                        || colIndex >= this.GridControl?.Model.ColumnCount || colIndex < 0)
                    {
                        if (!StarMainPage.ActPage.PresPage.SeparateServerAndClientScriptAfterObjects
                            && StarMainPage.PresProject.ShowScriptErrors)
                        {
                            string message = ResourceExtensions.GetLocalized("ErrorGetCellText") + $" for table = '{this.Name}' row = {rowIndex} col = {colIndex}";
                            if (rowIndex >= this.GridControl?.Model.RowCount || rowIndex < 0)
                            {
                                message += Environment.NewLine + ResourceExtensions.GetLocalized("ErrorGetCellValueRow");
                            }
                            if (colIndex >= this.GridControl?.Model.ColumnCount || colIndex < 0)
                            {
                                message += Environment.NewLine + ResourceExtensions.GetLocalized("ErrorGetCellValueCol");
                            }
                            StarMainPage.DialogService.ShowInfoDialogAsync(
                                message, ResourceExtensions.GetLocalized("Accept"), "LANRAVAN.starlight+", 500, 200, false).ConfigureAwait(true);
                        }
                    }
                    else
                    {
                        ret = TableView.GetCellText(rowIndex, colIndex);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex.ToString());
            }
            return ret;
        }
        #endregion


        /// <summary>
        /// Starts the action through CallThreadedServerFunction and returns true right away,
        /// whatever the server later does.
        /// </summary>
        public bool ExecuteActionList(string actionkey, bool colsorows)
        {
            ServerAction sa = new ServerAction
            {
                ActionType = EActionType.ExecuteActionList,
                TargetName = this.TableBaseObj.Name,
                ObjectUid = this.TableBaseObj.SessionObjectUid,
                StringParam1 = actionkey,
                BoolParam1 = colsorows
            };
            StarMainPage.LanravanObjectServerFunctions.CallThreadedServerFunction(false, "TableObj", sa, StarObj, true);
            return true;
        }

        /// <summary>
        /// Delegates to the view. A null TableView or any failure is logged and swallowed.
        /// </summary>
        public void SetCellValueInDataBase(int rowindex, int colindex, double rr)
        {
            try
            {
                TableView.SetCellValueInDataBase(rowindex, colindex, rr);
            }
            catch (Exception ex)
            {
                Logger.Log(ex.ToString());
            }
        }

        /// <summary>
        /// Returns the first table of SuperDataset, or null when there is no SuperDataset.
        /// </summary>
        public DataTable DataTable
        {
            get
            {
                if (this.SuperDataset != null)
                {
                    return this.SuperDataset.Tables[0];
                }
                return null;
            }
        }

        /// <summary>
        /// Replaces every occurrence on the client, then sends the whole new statement. Example:
        /// "SELECT * FROM A WHERE x=1" with "x=1" → "x=2" sends "... WHERE x=2". It returns false
        /// when no statement is known.
        /// </summary>
        public bool ReplaceSqlQuery(string oldstring, string newstring, bool recalc)
        {
            string sqlString = GetSqlQuery();
            if (string.IsNullOrEmpty(sqlString))
            {
                return false;
            }
            sqlString = sqlString.Replace(oldstring, newstring);
            NewSqlQuery(sqlString);
            return true;
        }

        /// <summary>
        /// Returns "" rather than null when no AllPowerData is attached, so ReplaceSqlQuery stops
        /// early in that case.
        /// </summary>
        public string GetSqlQuery()
        {
            if (AllPowerData != null)
            {
                return AllPowerData.StarDataset.SqlStatement;
            }
            return "";
        }

        /// <summary>
        /// The action carries the GUI culture and the number/date culture along with the full query
        /// text for this table's session object.
        /// </summary>
        public void NewSqlQuery(string newquery)
        {
            ServerAction sa = new ServerAction();
            sa.LanguageGui = StarMainPage.StarSettings.Culture;
            sa.CultureNumberFormat = StarMainPage.StarSettings.CultureForNumberDateFormat;
            sa.ActionType = EActionType.NewSqlQuery;
            sa.TargetName = this.TableBaseObj.Name;
            sa.ObjectUid = this.TableBaseObj.SessionObjectUid;
            sa.StringParam1 = newquery;
            StarMainPage.LanravanObjectServerFunctions.CallServerAction(true, "NewSqlQuery", sa, StarObj);
        }

        /// <summary>
        /// The server does the replacement, with the old and new text in StringParam1 and
        /// StringParam2. No culture fields are set, and it is sent under the same "NewSqlQuery"
        /// call name.
        /// </summary>
        public void ReplaceSqlQuery(string oldquery, string newquery)
        {
            ServerAction sa = new ServerAction();
            sa.ActionType = EActionType.ReplaceSqlQuery;
            sa.TargetName = this.TableBaseObj.Name;
            sa.StringParam1 = oldquery;
            sa.StringParam2 = newquery;
            sa.ObjectUid = this.TableBaseObj.SessionObjectUid;
            StarMainPage.LanravanObjectServerFunctions.CallServerAction(true, "NewSqlQuery", sa, StarObj);
        }

        /// <summary>
        /// Does nothing when there is no TableView.
        /// </summary>
        public void SortColByIndex(int colindexIn, bool doDescendingIn)
        {
            TableView?.SortColByIndex(colindexIn, doDescendingIn);
        }
    }
}
