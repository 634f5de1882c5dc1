/*
 * Runs the search panel of a table view: a text box for the searched text, a combo box for the
 * search mode and three check boxes, all packed into a TableViewControl.SearchPar. The constructor
 * fills the text box and preselects the mode whose displayed text equals the localized form of the
 * given condition. Later mode changes store the chosen item's Name as the condition. Pressing
 * continue hands a fresh parameter set to the parent's RunSelectRow, and GetData returns the same
 * set to a caller instead.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using GalmeVo.WPF.Localization;

namespace SolriNia.WPF.Table
{
    public partial class TableSearch : UserControl
    {
        /// <summary>
        /// Delegate wrapping CanExecute, assigned at the end of the constructor; it reads the text
        /// box each time it is invoked, so it always reflects the current text.
        /// </summary>
        public Func<bool> canExecute;

        /// <summary>
        /// Current search condition: starts as the constructor argument and is replaced by the
        /// selected combo item's Name on each selection change.
        /// </summary>
        private string rtSearchCondition;

        private TableViewControl rtParentTableViewControl;

        public string SearchItem
        {
            get { return tbSearchItem.Text; }
        }

        public string SearchCondition
        {
            get { return rtSearchCondition; }
        }

        public TableSearch(TableViewControl parent, string searchItem, string searchCondition)
        {
            InitializeComponent();
            Localize();
            rtSearchCondition = searchCondition;
            SetToolTips();

            rtParentTableViewControl = parent;
            tbSearchItem.Text = searchItem;
            // Delete is only enabled while there is text to clear; TbSearchItem_TextChanged keeps
            // this in step afterwards.
            btnDelete.IsEnabled = !string.IsNullOrEmpty(searchItem);

            // The combo items show localized text, so the condition key is localized first and
            // compared to each item's Content; if none match, the combo keeps its XAML selection
            // while the condition keeps the passed value.
            string lrKriter = searchCondition.GetLocalized();
            for (int i = 0; i < cmbSearchMode.Items.Count; i++)
            {
                ComboBoxItem liKriterRadioButton = cmbSearchMode.Items[i] as ComboBoxItem;
                if (liKriterRadioButton != null && liKriterRadioButton.Content.ToString() == lrKriter)
                {
                    cmbSearchMode.SelectedIndex = i;
                    break;
                }
            }

            canExecute =  () => { return CanExecute(); };
            tbSearchItem.Focus();
        }

        public bool CanExecute()
        {
            // Whitespace alone still counts as text here, so a search of only spaces is allowed.
            return !string.IsNullOrEmpty(tbSearchItem.Text);
        }

        private void Localize()
        {
        }

        public TableViewControl.SearchPar GetData()
        {
            TableViewControl.SearchPar par = new TableViewControl.SearchPar();
            par.SearchCondition = this.SearchCondition;
            par.SearchedText = this.SearchItem;
            // GetValueOrDefault turns an unchecked or indeterminate box (null) into false, for all
            // three options.
            par.AtEndToStart = this.cbEndToStart.IsChecked.GetValueOrDefault();
            par.CaseSensitive = this.cbCaseSensitive.IsChecked.GetValueOrDefault();
            par.Forward = this.cbForward.IsChecked.GetValueOrDefault();
            return par;
        }

        private void TbSearchItem_TextChanged(object sender, TextChangedEventArgs e)
        {
            btnDelete.IsEnabled = !string.IsNullOrEmpty(tbSearchItem.Text);
        }

        private void CmbSearchMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBoxItem liKriterRadioButton = cmbSearchMode.SelectedItem as ComboBoxItem;
            // The item's Name, not its displayed Content, becomes the condition, so the stored
            // value stays a key; an item with null Content leaves the previous condition in place.
            if (liKriterRadioButton?.Content != null)
                rtSearchCondition = liKriterRadioButton.Name;
            tbSearchItem.Focus();
        }

        private void BtnDelete_Click(object sender, RoutedEventArgs e)
        {
            tbSearchItem.Text = "";
            tbSearchItem.Focus();
        }

        private void BtnContinueSearch_Click(object sender, RoutedEventArgs e)
        {
            TableViewControl.SearchPar par = new TableViewControl.SearchPar();
            par.SearchCondition = this.SearchCondition;
            par.SearchedText = this.SearchItem;
            par.AtEndToStart = this.cbEndToStart.IsChecked.GetValueOrDefault();
            par.CaseSensitive = this.cbCaseSensitive.IsChecked.GetValueOrDefault();
            par.Forward = this.cbForward.IsChecked.GetValueOrDefault();
            // Builds the same parameter set as GetData and lets the parent table select the
            // matching row.
            rtParentTableViewControl.RunSelectRow(par); 
        }

        private void SetToolTips()
        {
            ToolTipService.SetToolTip(cmbSearchMode, "SearchMode".GetLocalized());
            ToolTipService.SetToolTip(btnContinueSearch, "ContinueSearch".GetLocalized());
            ToolTipService.SetToolTip(btnDelete, "DeleteText".GetLocalized());
        }
    }
}
