/*
 * Shows a database's tables and views as a tree, fetches a table's column names the first time it
 * is picked, and turns the current pick into a SELECT statement exposed through SQLCommand. Init
 * stores the helper and connection specs, fetches the name records, builds the tree, and only then
 * subscribes to selection changes, so no query is composed before the tree exists. The selection
 * handler keeps the chosen table and the ordered column list in shared fields. AdjustQuery
 * rebuilds the query text from them after each removed or added node.
 */
using VelnoNia;
using Syncfusion.UI.Xaml.TreeView;
using Syncfusion.UI.Xaml.TreeView.Engine;
using GalmeVo.WPF.Localization;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace GalmeVo.WPF.CommonControls.Controls.Common.AdHocRelational
{
    /// <summary>
    ///     Interaction logic for MetadataRelationalPanel.xaml
    /// </summary>
    public partial class MetadataRelationalPanel : UserControl
    {
        private IStarHelper rtStarHelper;
        /// <summary>
        /// Connection specs passed unchanged to both helper calls. AdjustQuery also reads the first
        /// element, so the array must hold at least one entry once a selection occurs.
        /// </summary>
        private string[] rtWorkFullDbcSpec;
        /// <summary>
        /// Each record must split on '|' into exactly four fields: field 0 names the root node,
        /// fields 1 and 2 form a node label, and field 3 chooses the Views or Tables group.
        /// </summary>
        private string[] rtWorkTableNames;
        /// <summary>
        /// Columns picked under the current table, without duplicates and in click order, which
        /// becomes the column order of the SELECT list.
        /// </summary>
        private List<string> rtSelectedColumnNames;
        /// <summary>
        /// Root label plus node label, e.g. root "Sales" and node "[dbo].[Orders]" give
        /// "[Sales].[dbo].[Orders]", which becomes the FROM target.
        /// </summary>
        private string rtSelectedTableName;

        /// <summary>
        /// Labels of the level-1 group nodes; the handler identifies table and view nodes by
        /// comparing their parent's content with these.
        /// </summary>
        private const string rtTablesTag = "Tables";
        private const string rtViewsTag = "Views";

        private string rtSqlCommand;

        public MetadataRelationalPanel()
        {
            this.InitializeComponent();
        }

        //--------------------------------------Properties

        public string SQLCommand
        {
            get { return rtSqlCommand; }
        }

        //--------------------------------------Methods

	    public async Task Init(IStarHelper pmStarHelper, params string[] pmDbcSpecs)
	    {
		    rtStarHelper = pmStarHelper;
		    this.rtWorkFullDbcSpec = pmDbcSpecs;
		    // A fresh list on every Init, so columns picked before a re-init are dropped.
		    this.rtSelectedColumnNames = new List<string>();

		    // On failure the method returns before building the tree or subscribing, leaving the
		    // panel empty and SQLCommand null.
		    if (!await this.GetTableNames(this.rtWorkFullDbcSpec))
		    {
			    return;
		    }

			this.InitTree();

			this.SfTreeView.SelectionChanged += this.SfTreeView_SelectionChanged;
	    }

	    /// <summary>
	    /// Handles deselections first, then selections. Tree levels are 0 root, 1 Tables/Views
	    /// group, 2 table or view, 3 column.
	    /// </summary>
	    private async void SfTreeView_SelectionChanged(object sender, ItemSelectionChangedEventArgs pmE)
        {
	        // Becomes true once an added table or view node is handled and stays true for the rest
	        // of this event, so later added items still produce SELECT *.
	        var lcSelectStarFromTable = false;

	        foreach (TreeViewNode lcTreeViewNode in pmE.RemovedItems)
	        {
		        if (lcTreeViewNode.Level == 3)
		        {
			        // Drops a deselected column; the Contains check makes a name that is not in
			        // the list harmless.
			        if (this.rtSelectedColumnNames.Contains((string)lcTreeViewNode.Content))
			        {
				        this.rtSelectedColumnNames.Remove((string)lcTreeViewNode.Content);
			        }
		        }
		        // Rebuilds from the explicit column list after each removed item.
		        AdjustQuery(lcSelectStarFromTable);
	        }

	        foreach (var lcObject in pmE.AddedItems)
	        {
		        var lcSelectedTreeViewNode = (TreeViewNode)lcObject;

		        if (lcSelectedTreeViewNode.ParentNode == null)
		        {
			        // The root has no parent; returning here also skips any remaining added items
			        // and the query rebuild for this event.
			        return;
		        }

		        if ((lcSelectedTreeViewNode.ParentNode.Level == 1) && (lcSelectedTreeViewNode.ParentNode.Content.Equals(rtTablesTag)))
		        {
			        var lcNewTable = (string)lcSelectedTreeViewNode.Content;
			        if (!string.IsNullOrEmpty(this.rtSelectedTableName) && (!this.rtSelectedTableName.Equals(lcNewTable)))
			        {
				        // Picking another table clears the multi-selection so that only this node
				        // stays selected.
				        this.SfTreeView.SelectedItems.Clear();
				        this.SfTreeView.SelectedItem = lcSelectedTreeViewNode;
			        }

			        this.rtSelectedTableName = $"[{lcSelectedTreeViewNode.ParentNode.ParentNode.Content}].{(string)lcSelectedTreeViewNode.Content}";
			        // A newly picked table starts with no columns.
			        this.rtSelectedColumnNames.Clear();
			        // Columns are fetched only the first time; after that the node keeps its
			        // loaded children.
			        if (!lcSelectedTreeViewNode.HasChildNodes)
			        {
				        // The helper receives the node label only, e.g. "[dbo].[Orders]", not the
				        // root-prefixed name.
				        var lcColumnNames = await this.rtStarHelper.GetColumnNamesAsync(this.rtWorkFullDbcSpec, lcSelectedTreeViewNode.Content.ToString());
				        if ((lcColumnNames != null) && (lcColumnNames.Length > 0))
				        {
					        foreach (var lcColumnName in lcColumnNames)
					        {
						        var lcWorkTreeViewNode = new TreeViewNode();
						        lcWorkTreeViewNode.Content = lcColumnName;
						        lcSelectedTreeViewNode.ChildNodes.Add(lcWorkTreeViewNode);
					        }
				        }

				        lcSelectedTreeViewNode.IsExpanded = true;
			        }
			        // Picking a table or view itself asks for SELECT * rather than a column list.
			        lcSelectStarFromTable = true;
		        }
		        else if ((lcSelectedTreeViewNode.ParentNode.Level == 1) && (lcSelectedTreeViewNode.ParentNode.Content.Equals(rtViewsTag)))
		        {
			        // Same steps as the table branch, applied to nodes under the Views group.
			        var lcNewTable = (string)lcSelectedTreeViewNode.Content;
			        if (!string.IsNullOrEmpty(this.rtSelectedTableName) && (!this.rtSelectedTableName.Equals(lcNewTable)))
			        {
				        this.SfTreeView.SelectedItems.Clear();
				        this.SfTreeView.SelectedItem = lcSelectedTreeViewNode;
			        }

			        this.rtSelectedTableName = $"[{lcSelectedTreeViewNode.ParentNode.ParentNode.Content}].{(string)lcSelectedTreeViewNode.Content}";
			        this.rtSelectedColumnNames.Clear();
			        if (!lcSelectedTreeViewNode.HasChildNodes)
			        {
				        var lcColumnNames = await this.rtStarHelper.GetColumnNamesAsync(this.rtWorkFullDbcSpec, lcSelectedTreeViewNode.Content.ToString());
				        if ((lcColumnNames != null) && (lcColumnNames.Length > 0))
				        {
					        foreach (var lcColumnName in lcColumnNames)
					        {
						        var lcWorkTreeViewNode = new TreeViewNode();
						        lcWorkTreeViewNode.Content = lcColumnName;
						        lcSelectedTreeViewNode.ChildNodes.Add(lcWorkTreeViewNode);
					        }
				        }

				        lcSelectedTreeViewNode.IsExpanded = true;
			        }
			        lcSelectStarFromTable = true;
		        }
		        else
		        {
			        if (lcSelectedTreeViewNode.Level == 3)
			        {
				        // Three parents up is the root and one up is the table node, so the name
				        // matches the format stored when a table is picked.
				        var lcNewSelectedTableName = $"[{lcSelectedTreeViewNode.ParentNode.ParentNode.ParentNode.Content}].{(string)lcSelectedTreeViewNode.ParentNode.Content}";
				        // A column from another table switches the current table, leaves only this
				        // node selected, and discards the columns picked under the old one.
				        if (!string.IsNullOrEmpty(this.rtSelectedTableName) && (!this.rtSelectedTableName.Equals(lcNewSelectedTableName)))
				        {
					        this.SfTreeView.SelectedItems.Clear();
					        this.SfTreeView.SelectedItem = lcSelectedTreeViewNode;
					        this.rtSelectedTableName = lcNewSelectedTableName;
					        this.rtSelectedColumnNames.Clear();
				        }

				        // Prevents a column from appearing twice when it is reselected.
				        if (!this.rtSelectedColumnNames.Contains((string)lcSelectedTreeViewNode.Content))
				        {
					        this.rtSelectedColumnNames.Add((string)lcSelectedTreeViewNode.Content);
				        }
			        }
		        }
		        // Rebuilds once per added item, so the last item handled decides the final text.
		        AdjustQuery(lcSelectStarFromTable);
	        }
        }

        /// <summary>
        /// Joins the picked columns with " , ", wrapping each in the given brackets. For example,
        /// "Id" and "Name" with [ and ] give "[Id] , [Name]", and an empty list gives an empty
        /// string.
        /// </summary>
        private string SqlSelectColumns2(string openBracket, string closeBracket)
        {
	        var lcSqlSelectColumns = new StringBuilder();
	        foreach (var lcString in this.rtSelectedColumnNames)
	        {
		        if (lcSqlSelectColumns.Length > 0)
		        {
			        lcSqlSelectColumns.Append(" , ");
		        }
		        lcSqlSelectColumns.Append($"{openBracket}{lcString}{closeBracket}");
	        }
	        return lcSqlSelectColumns.ToString();
        }

        private void AdjustQuery(bool pmSelectStarFromTable)
        {
	        string bracketOpen = "";
	        string bracketClose = "";
	        // Only connection specs starting with "mssql", in any letter case, get square
	        // brackets; other sources receive bare column names.
	        if (rtWorkFullDbcSpec[0].ToLower().StartsWith("mssql"))
	        {
		        bracketOpen = "[";
		        bracketClose = "]";
	        }

	        if (pmSelectStarFromTable)
	        {
		        this.tbQuery.Text = $"SELECT * FROM {this.rtSelectedTableName}";
	        }
	        else
	        {
		        var lcSqlSelectColumns = SqlSelectColumns2(bracketOpen, bracketClose);
		        this.tbQuery.Text = $"SELECT {lcSqlSelectColumns} FROM {this.rtSelectedTableName}";
	        }

			// Kept in step with the text box so that SQLCommand returns exactly what the user
			// sees.
			rtSqlCommand = this.tbQuery.Text;
        }

		private async Task<bool> GetTableNames(string[] dbcSpecsIn)
		{
			try
			{
				// On failure the names stay unset and false is returned, so Init skips building the tree.
				this.rtWorkTableNames = await this.rtStarHelper.GetTableNamesAsync(dbcSpecsIn);
				return true;
			}
			catch
			{
				return false;
			}
		}

        /// <summary>
        /// Builds the tree in two passes over the records. The first pass finds the root label and
        /// which groups are needed; the second adds each table or view under its group.
        /// </summary>
        private void InitTree()
        {
	        // Disabled during the build. A malformed record returns before re-enabling, so the
	        // control then stays disabled with an empty tree.
	        this.IsEnabled = false;

			this.SfTreeView.Nodes.Clear();
			this.SfTreeView.SelectionForegroundColor = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
	        // Multiple selection lets several column nodes be picked together.
	        this.SfTreeView.SelectionMode = Syncfusion.UI.Xaml.TreeView.SelectionMode.Multiple;

	        var lcRootTreeViewNode = new TreeViewNode();
	        // Used as the root label only if no record supplies one.
	        var lcRootName = rtTablesTag;
	        var lcViewExists = false;
	        var lcTableExists = false;
	        foreach (string lcTableName in rtWorkTableNames)
	        {
		        var lcNames = lcTableName.Split('|');
		        if (lcNames.Length == 4)
		        {
			        // Every record overwrites the root label, so the last record's first field
			        // wins.
			        lcRootName = lcNames[0];
			        if (lcNames[3].ToUpper().Equals("VIEW"))
			        {
				        lcViewExists = true;
			        }
                    else if (lcNames[3].ToUpper().Equals("BASE TABLE"))
			        {
				        lcTableExists = true;
			        }
		        }
		        else
		        {
			        // A single record without exactly four fields aborts the whole build.
			        return;
		        }
	        }

	        lcRootTreeViewNode.Content = lcRootName;
	        this.SfTreeView.Nodes.Add(lcRootTreeViewNode);

	        var lcTablesTreeViewNode = new TreeViewNode();
	        lcTablesTreeViewNode.Content = rtTablesTag;
	        var lcViewsTreeViewNode = new TreeViewNode();
	        lcViewsTreeViewNode.Content = rtViewsTag;
	        // A group node is added only if at least one record has its type; records of any other
	        // type add no group.
	        if (lcTableExists)
	        {
		        lcRootTreeViewNode.ChildNodes.Add(lcTablesTreeViewNode);
	        }
	        if (lcViewExists)
	        {
		        lcRootTreeViewNode.ChildNodes.Add(lcViewsTreeViewNode);
	        }

	        foreach (string lcTableName in rtWorkTableNames)
	        {
		        var lcNames = lcTableName.Split('|');
				if (lcNames.Length == 4)
		        {
			        var lcWorkTreeViewNode = new TreeViewNode();
					// For example, the record "Sales|dbo|Orders|BASE TABLE" gives the label
					// "[dbo].[Orders]" under Tables.
					lcWorkTreeViewNode.Content = "[" + lcNames[1] + "].[" + lcNames[2] + "]";
			        if (lcNames[3].ToUpper().Equals("VIEW"))
			        {
				        lcViewsTreeViewNode.ChildNodes.Add(lcWorkTreeViewNode);
			        }
			        else if (lcNames[3].ToUpper().Equals("BASE TABLE"))
			        {
				        lcTablesTreeViewNode.ChildNodes.Add(lcWorkTreeViewNode);
			        }
				}
	        }
	        this.IsEnabled = true;
	        // Expands the root so the groups are visible.
	        lcRootTreeViewNode.IsExpanded = true;
        }
    }
}
