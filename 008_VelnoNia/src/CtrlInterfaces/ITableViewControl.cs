using System.Data;
using System.Threading.Tasks;
using VelnoNia.DIalogsInterfaces;
using CalvoVia.AllPower;
using VelnoNia.PresInterfaces;
using CalvoVia.Themes;

namespace VelnoNia.CtrlInterfaces
{
    /// <summary>
    /// Table view contract: cell access, sending and writing values, SQL query handling, sorting
    /// and expand or collapse.
    /// </summary>
    public interface ITableViewControl : IViewControl
    {
        ITableObj TableObj { get; set; }

        void Recalc();

        SendData SendValues { get; set; }

        object GetGrid();

        ISuperDataset SuperDataset { get; }

        /// <summary>
        /// Reloads from the last server result by default; pass false to refresh without reloading.
        /// </summary>
        string Refresh(bool pmReloadFromAllPower = true);

        object GetTableTitleTextBlock();

        object GetTableFooterTextBlock();

        Task<string> InitForRuntime(AllPowerResult pmAllPowerResult, IStarHelper pmStarHelper, IQueryHelper queryHelper, string tobjResourceID, IStarMainPage starMainPage, LanravanThemeItem theme);

        SendValue SetActualCellInfos();

        bool IsHitTestVisible { get; set; }

        /// <summary>
        /// Current cell position, in the same index space as the row and column arguments of the
        /// cell methods below.
        /// </summary>
        int CurrentRowIndex { get; }

        int CurrentColIndex { get; }

        int NumberRows { get; }

        int NumberCols { get; }

        SendValue SetActualCellInfosWithActualValue();

        /// <summary>
        /// Three overloads answer the same question by array indexes, by column and row
        /// definitions, or for another table object.
        /// </summary>
        bool IsBasis(int pmOlapArrayColIndex, int pmOlapArrayRowIndex);

        bool IsBasis(ColRowDefinition coldef, ColRowDefinition rowdef);

        bool IsBasis(ITableObj mikobj, ColRowDefinition coldef, ColRowDefinition rowdef);

        /// <summary>
        /// Runs a named action list triggered from a button.
        /// </summary>
        Task PerformTableActionFromButton(string actionListNameIn);

        /// <summary>
        /// Returns a bool, unlike SetGridCellText, which returns nothing.
        /// </summary>
        bool SetCellText(int rowindex, int colindex, string s);

        void SetShownDatasetRowIndex(int pmDatasetRowIndex);

        string SetNextValue(string valueIn, int rowIndexIn, int colIndexIn);

        void SetGridCellText(int rowindex, int colindex, string s);

        void SetCellValue(int rowindex, int colindex, double rr);

        string GetCellText(int row, int col);

        double GetCellValue(int row, int col);

        void SetColumnHeader(int index, string caption);

        /// <summary>
        /// Band, row and column address the input cell; decimalchar tells how the value text is to
        /// be parsed.
        /// </summary>
        bool SetInputData(int band, int row, int col, string key, string wert, char decimalchar); //only Version 6

        void SetOldValueInDataGridCell();

        void SetWidthAndHeight(double width, double height);

        void Send();

        string GettCurrentCellText();

        bool ExecuteActionList(string actionkey, bool colsorows);

        /// <summary>
        /// Async send; the flags default to false, so by default there is no recalc and errors are
        /// not suppressed.
        /// </summary>
        Task SendData(bool recalc = false, bool suppresserrors = false);

        StarDataSource DataSource { get; set; }

        void SetRowAttributes();

        void SetScale(StarAnalysisOptions.EScaleType escale);

        /// <summary>
        /// Die Rows und Columns der Table auf decimals setzen.
        /// </summary>
        void SetDecimals(int nr);

        bool Enabled { get; set; }

        bool Visible { get; set; }

        bool AllowDrillDown { get; }

        /// <summary>
        /// Returns a bool, unlike SetCellValue, which returns nothing.
        /// </summary>
        bool SetCellValueInDataBase(int rowindex, int colindex, double rr);

        void RecalcOtherObject(string name);

        /// <summary>
        /// Wir speichern eine komprimierte Version des letzten allPowerResult mit der Datzaset in der resourceid (wie im RepositoryPage).
        /// Fügen in den allPowerResult eine TableDef für jede Tabelle mit Daten ein.Damit können die Tabellen mit den Daten rekonstruiert werden.
        /// Im RepositoryPage steht die ResourceID noch drin(undo).
        /// wird im RUntime-Ereignishandler aufgerufen in FormMain.xaml.cs
        /// später beim laden der Seite wird diese Funktion zur Rekonstruktion der Table aufgerufen(RuntimeUtilities.xaml.BuildPresentationData())
        /// </summary>
        Task<string> RefreshFromRuntime();

        DataTable DataTable { get; }

        /// <summary>
        /// Die StringFunktion mit dem alten String durch einen neuen ersetzen.Wird zB aufgerf, wenn eine andere Tabelle eine berechnete Spalte auf diese Tabelle sendet (checkRefColumns).
        /// </summary>
        bool ReplaceSqlQuery(string oldstring, string newstring, bool recalc);

        string GetSqlQuery();

        void NewSqlQuery(string newquery);

        /// <summary>
        /// Overload without the recalc flag and without a result.
        /// </summary>
        void ReplaceSqlQuery(string oldquery, string newquery);

        /// <summary>
        /// The planner start info arrives already serialized as bytes.
        /// </summary>
        Task ShowPlannerEndDialogIfNecessaryAsync(IStarObj starObjIn, byte[] serPlannerStartInfosIn);

        /// <summary>
        /// Updates by default; pass false to skip the update.
        /// </summary>
        Task RefreshFromAdhoc(bool pmDoUpdate = true);

        /// <summary>
        /// Sorts by a column index, in descending order when the flag is true.
        /// </summary>
        void SortColByIndex(int colindexIn, bool doDescendingIn);

        /// <summary>
        /// Both flags are settable, so an implementation must decide what happens when both are
        /// true.
        /// </summary>
        bool ExpandAllRows { get; set; }

        bool CollapseAllRows { get; set; }

        /// <summary>
        /// wird von der Tabelle aufgerufen um die Scrolllage zu ändern bzw. das aussehen der "Vorlage".
        /// </summary>
        System.Action<bool,int,int,bool> CallPreview { get; set; }
    }
}
