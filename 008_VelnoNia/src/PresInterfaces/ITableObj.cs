/*
 * Extends the shared analysis-object contract with table operations: reading and writing cells by
 * row and column index, cell colors, showing and hiding columns, sorting, and editing the table's
 * SQL query. SendValues holds the data for editable tables, and SendData sends it.
 */
using System.Data;
using System.Threading.Tasks;
using VelnoNia.CtrlInterfaces;
using CalvoVia.AllPower;
using CalvoVia.Appearance;
using CalvoVia.Controls.Table;

namespace VelnoNia.PresInterfaces
{
	public interface ITableObj : IStarLightLanravanObj
	{
		IStarMainPage MainPage { get; set; }
		ITableViewControl TableView { get; }
		bool AllowAfterCalculation { get; set; }
		bool AllowDoubleClick { get; set; }
		bool AllowSimpleClick { get; set; }
		TableBaseObj TableBaseObj { get; set; }
		PresTableDef TableDef { get; set; }
		/// <summary>
        /// <see cref="SendValues"/>
        /// </summary>
        /// <member name="LB  SendValues">called when recalc is toggled/clicked</member>
        /// <value>having memobj of editable table used to support writeback()</value>
        SendData SendValues { get; set; }
        /// <summary>
        /// Both flags default to false, so a plain SendData() call neither recalculates nor
        /// suppresses errors.
        /// </summary>
        Task SendData(bool recalc = false, bool suppresserrors = false);
        HideColActions HideColActions { get; set; }

        #region copied stuff from StatTable

        /// <summary>
        /// Cell setters and getters take the row index first and then the column, matching
        /// NumberRows and NumberCols.
        /// </summary>
        void SetBackColor(int row, int col, ArgbColor color);
		void SetForeColor(int row, int col, ArgbColor color);
		void SetCellText(int rowindex, int colindex, string s);
		bool SetCellValue(int rowindex, int colindex, double rr);

		void SetGridCellText(int rowindex, int colindex, string s);

        int NumberRows { get; }
        int NumberCols { get; }

        string SessionObjectUid { get; set; }

        double GetCellValue(int rowindex, int colindex);
        string GetCellText(int row, int col);
        string GetColCaption();
        string GetRowCaption();
        void SetRowAttributes();

        string ActiveCellText { get; }
        void Send();
        bool ExecuteActionList(string actionkey, bool colsorows);
        void AddEvents();
        bool Visible { get; set; }
        bool Enabled { get; set; }
        void ShowCols(int col);

        void HideCols(int col);

        DataTable DataTable { get; }

        /// <summary>
        /// This ReplaceSqlQuery overload returns a bool and takes a recalc flag. The two-string
        /// overload below returns nothing and takes no flag.
        /// </summary>
        bool ReplaceSqlQuery(string oldstring, string newstring, bool recalc);

        string GetSqlQuery();

        void NewSqlQuery(string newquery);

        void ReplaceSqlQuery(string oldquery, string newquery);
        void SortColByIndex(int colindexIn, bool doDescendingIn);
        #endregion
    }
}
