/*
 * Holds one column's filter state: two conditions with their texts, the AND/OR operator joining
 * them, a checklist of cell values, column details, and the localized strings and tooltip built
 * for display. The tooltip and localized strings are only stored here, since TableFilter fills
 * them in. Clone gives the copy its own list, but the TableFilterItem objects inside it stay
 * shared with the source. TableFilterItem pairs one cell value with its checked flag.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using CalvoVia.MetaInfos;
namespace SolriNia.WPF.Table
{
    public class TableFilterDefinition
    {
        private EFilterCondition filterCondition1;
        private string filterCondition1Text;
        private EFilterCondition filterCondition2;
        private string filterCondition2Text;
        private EFilterConditionOperator filterConditionOperator;
        private List<TableFilterItem> filterList;
        private bool isTextFilter;
        private bool isTextCol;
        private int filterColIndex;
        /// <summary>
        /// Plain stored text, not computed here. TableFilter sets the tooltip in GetData and the
        /// localized condition names in its combo handlers.
        /// </summary>
        public string Tooltip{get;set;}
        public string Filter1Localized{get;set;}
        public string Filter2Localized{get;set;}
        public string ContitionLocalized{get;set;}
        
        /// <summary>
        /// Starts with an empty list so a new definition has a usable FilterList, though the setter
        /// can still assign null.
        /// </summary>
        public TableFilterDefinition()
        {
            this.FilterList= new List<TableFilterItem>();
        }
        /// <summary>
        /// Filter condition
        /// </summary>
        public EFilterCondition FilterCondition1
        {
            get { return filterCondition1; }
            set { filterCondition1 = value; }
        }
        /// <summary>
        /// text to filter with.
        /// </summary>
        public string FilterCondition1Text
        {
            get { return filterCondition1Text; }
            set { filterCondition1Text = value; }
        }
        /// <summary>
        /// filter condition of 2
        /// </summary>
        public EFilterCondition FilterCondition2
        {
            get { return filterCondition2; }
            set { filterCondition2 = value; }
        }
        /// <summary>
        /// text to filter with.
        /// </summary>
        public string FilterCondition2Text
        {
            get { return filterCondition2Text; }
            set { filterCondition2Text = value; }
        }
        /// <summary>
        /// AND or OR of FilterOne and FilterTwo
        /// </summary>
        public EFilterConditionOperator FilterConditionOperator
        {
            get { return filterConditionOperator; }
            set { filterConditionOperator = value; }
        }
        /// <summary>
        /// List of values that filter exeptions from binding source.
        /// </summary>
        public List<TableFilterItem> FilterList
        {
            get { return filterList; }
            set { filterList = value; }
        }
        public bool IsTextFilter
        {
            get { return isTextFilter; }
            set { isTextFilter = value; }
        }
        public bool IsTextCol
        {
            get { return isTextCol; }
            set { isTextCol = value; }
        }
        public int FilterColIndex
        {
            get { return filterColIndex; }
            set { filterColIndex = value; }
        }
        /// <summary>
        /// Copies every property, but the list is a new one filled with the same item objects.
        /// Setting Checked on an item shows in both definitions, while adding or removing items
        /// affects only one.
        /// </summary>
        public TableFilterDefinition Clone()
        {
            TableFilterDefinition rtfilterClone = new TableFilterDefinition()
            {
                FilterCondition1 = this.FilterCondition1,
                FilterCondition1Text = this.FilterCondition1Text,
                FilterCondition2 = this.FilterCondition2,
                FilterCondition2Text = this.FilterCondition2Text,
                FilterConditionOperator = this.FilterConditionOperator,
                FilterList = new List<TableFilterItem>(),
                IsTextCol = this.IsTextCol,
                IsTextFilter = this.IsTextFilter,
                FilterColIndex=this.FilterColIndex,
                Tooltip=this.Tooltip,
                Filter1Localized=this.Filter1Localized,
                Filter2Localized=this.Filter2Localized,
                ContitionLocalized=this.ContitionLocalized
        };
            // AddRange throws ArgumentNullException if this definition's FilterList was set to
            // null.
            rtfilterClone.FilterList.AddRange(this.FilterList);
            return rtfilterClone;
        }
    }
    /// <summary>
    /// One distinct cell value of the column and whether it is checked in the filter checklist.
    /// </summary>
    public class TableFilterItem
    {
        private string cellValue;
        private bool checkedItem;

        public string CellValue
        {
            get { return cellValue; }
            set { cellValue = value; }
        }
        public bool Checked
        {
            get { return checkedItem; }
            set { checkedItem = value; }
        }
    }
}
