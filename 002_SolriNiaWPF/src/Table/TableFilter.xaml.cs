/*
 * Edits a private copy of one column's filter definition. The constructor clones the passed
 * definition, loads its checklist into the view model and its conditions, texts and operator into
 * the controls, and only then attaches the combo box handlers. From then on, each control handler
 * writes its change straight into the copy. GetData copies the checklist back, builds the tooltip
 * and returns the copy, while canExecute reports whether any filter is set or any check changed.
 * The definition passed to the constructor is not modified here.
 */
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.Localization;
using PrinoVia.Helpers;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using CalvoVia.MetaInfos;
namespace SolriNia.WPF.Table
{
    /// <summary>
    /// Interaktionslogik für TableFilter.xaml
    /// </summary>
    public partial class TableFilter : UserControl
    {
        TableFilterDefinition rtTableFilterDefinition;
        int countAtStart;
        public Func<bool> canExecute;
        public TableFilter(TableViewControl parent, TableFilterDefinition pmTableFilterDefinition, string _rowCaption)
        {
            InitializeComponent();
            // The handlers below write into this clone rather than into the caller's definition.
            rtTableFilterDefinition= pmTableFilterDefinition.Clone();
            this.DataContext = rtTableFilterViewModel;
            // A stored second condition reopens with the extended section enabled and its box
            // checked.
            if (rtTableFilterDefinition.FilterCondition2 != EFilterCondition.NoCondition)
            {
                spExtended.IsEnabled = true;
                cbExtended.IsChecked = true;
            }
            tbTitle.Text = "Filtering".GetLocalized()+" '"+ _rowCaption.Replace("\r\n"," ")+"'";
            TbConditionDescription.Text = "ShowItemsWhereTheValue".GetLocalized();
            TbValueDescription.Text = "ShowSelectionOfItems".GetLocalized();
            this.DataContext = rtTableFilterViewModel;
            rtTableFilterViewModel.InitializeCheckedItemList(rtTableFilterDefinition.FilterList);
            tbFilterItem1.Focus();
            // Both combo boxes are filled before their SelectionChanged handlers are attached
            // further down, so preselecting the stored condition cannot run them, which would move
            // focus and overwrite the localized condition text.
            FillComboBoxWithFilterConditionsLocalized(cmbFilterMode1, rtTableFilterDefinition.FilterCondition1);
            tbFilterItem1.Text=rtTableFilterDefinition.FilterCondition1Text;
            btnDelete1.IsEnabled = !String.IsNullOrEmpty(tbFilterItem1.Text);
            rbConditonOperatorAnd.IsChecked = (rtTableFilterDefinition.FilterConditionOperator == EFilterConditionOperator.AND);
            rbConditonOperatorOr.IsChecked = (rtTableFilterDefinition.FilterConditionOperator == EFilterConditionOperator.OR);
            FillComboBoxWithFilterConditionsLocalized(cmbFilterMode2, rtTableFilterDefinition.FilterCondition2);
            tbFilterItem2.Text = rtTableFilterDefinition.FilterCondition2Text;
            cmbFilterMode1.SelectionChanged += CmbFilterMode1_SelectionChanged;
            cmbFilterMode2.SelectionChanged += CmbFilterMode2_SelectionChanged;
            // Exposes the private CanExecute as a public delegate, so the owner can ask whether
            // applying the filter makes sense.
            canExecute=() =>
            {
                return CanExecute();
            };
            // Snapshot of the checked count, compared again in CanExecute.
            this.countAtStart= rtTableFilterViewModel.Items.Where(x => x.IsChecked).Count();
        }
        /// <summary>
        /// Returns true if either text box has text, if the checked count differs from the start,
        /// or if any item is unchecked. Example: five items all checked at start, the user unchecks
        /// one, so the count is 4 instead of 5 and the result is true. It returns false only with
        /// both texts empty and every item checked, which includes an empty list.
        /// </summary>
        private bool CanExecute()
        {
            if (!String.IsNullOrEmpty(tbFilterItem1.Text) || !String.IsNullOrEmpty(tbFilterItem2.Text))
            {
                return true;
            }
            // Only a net change in the count shows up here, and swapping one check for another
            // keeps the count, so the loop below catches that case through the unchecked item.
            if(this.countAtStart != rtTableFilterViewModel.Items.Where(x=> x.IsChecked).Count())
            {
                return true;
            }
            foreach (var item in rtTableFilterViewModel.Items)
            {
                if (!item.IsChecked)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Example: ten items with three unchecked and condition 1 set gives the localized
        /// "FilteringOn", then ". 3 ", the localized "Filtered", then ": ", Filter1Localized and
        /// the quoted text. Filter1Localized changes only when the user picks a condition,
        /// otherwise it keeps the value the clone brought along.
        /// </summary>
        public TableFilterDefinition GetData()
        {
            // Replaces the list with fresh items rather than editing the existing ones, whose
            // objects the clone shares with the original definition.
            rtTableFilterDefinition.FilterList = rtTableFilterViewModel.GetFilteredList();
            int filterout=rtTableFilterDefinition.FilterList.Where(x => !x.Checked).Count();
            if (filterout == 0)
            {
                rtTableFilterDefinition.Tooltip = "FilteringOn".GetLocalized();
            }
            else
            {
                rtTableFilterDefinition.Tooltip = $"{"FilteringOn".GetLocalized()}. {filterout} {"Filtered".GetLocalized()}";
            }
            if (rtTableFilterDefinition.FilterCondition1 != EFilterCondition.NoCondition)
            {
                rtTableFilterDefinition.Tooltip +=$": {rtTableFilterDefinition.Filter1Localized} '{tbFilterItem1.Text}' ";
                // The second condition is appended only when the extended section is enabled, and
                // only inside the first-condition branch, so a second condition alone never
                // reaches the tooltip.
                if (spExtended.IsEnabled && rtTableFilterDefinition.FilterCondition2 != EFilterCondition.NoCondition)
                {
                    // ContitionLocalized is set only here, from the And button; anything else
                    // counts as Or.
                    rtTableFilterDefinition.ContitionLocalized=(rbConditonOperatorAnd.IsChecked == true)? "And".GetLocalized() : "Or".GetLocalized();
                    rtTableFilterDefinition.Tooltip +=$" {rtTableFilterDefinition.ContitionLocalized} {rtTableFilterDefinition.Filter2Localized} '{tbFilterItem2.Text}'";
                }
            }
            return rtTableFilterDefinition;

        }
        public TableFilterViewModel rtTableFilterViewModel = new TableFilterViewModel();
        public TableFilterDefinition TableFilterDefinition
        {
            get { return rtTableFilterDefinition; }
            set { rtTableFilterDefinition = value; }
        }
        /// <summary>
        /// Clears the box, refills it from the enum and selects the given value; nothing happens if
        /// Items is null.
        /// </summary>
        public void FillComboBoxWithFilterConditionsLocalized(ComboBox pmComboBox, EFilterCondition eFilterCondition )
        {
            if (pmComboBox.Items != null)
            {
                pmComboBox.Items.Clear();
                GeneralHelper.FillComboWithEnum<EFilterCondition>(pmComboBox, "EFilterCondition");
                GeneralHelper.SelectItemInComboBox<EFilterCondition>(pmComboBox, eFilterCondition);
            }

        }
        private void BtnDelete1_Click(object sender, RoutedEventArgs e)
        {
            tbFilterItem1.Text = string.Empty;
            tbFilterItem1.Focus();
        }
        private void BtnDelete2_Click(object sender, RoutedEventArgs e)
        {
            tbFilterItem2.Text = string.Empty;
            tbFilterItem2.Focus();
        }
        private void CmbFilterMode1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The casts expect a ComboBoxItem whose DataContext holds the EFilterCondition and
            // whose Content is the shown text.
            ComboBoxItem comboBoximem=(ComboBoxItem)((ComboBox)sender).SelectedItem;
            this.rtTableFilterDefinition. FilterCondition1= (EFilterCondition)comboBoximem.DataContext;
            this.rtTableFilterDefinition.Filter1Localized = comboBoximem.Content.ToString();
            tbFilterItem1.Focus();
        }
        private void CmbFilterMode2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBoxItem comboBoximem=(ComboBoxItem)((ComboBox)sender).SelectedItem;
            this.rtTableFilterDefinition. FilterCondition2= (EFilterCondition)comboBoximem.DataContext;
            this.rtTableFilterDefinition.Filter2Localized = comboBoximem.Content.ToString();
            tbFilterItem2.Focus();
        }
        private void RbConditonOperator_Click(object sender, RoutedEventArgs e)
        {
            // Anything other than a checked And button is stored as OR.
            rtTableFilterDefinition.FilterConditionOperator = rbConditonOperatorAnd.IsChecked == true ? EFilterConditionOperator.AND : EFilterConditionOperator.OR;
        }
        private void SetToolTips(DependencyObject pmObject, string pmString)
        {
            try
            {
                ToolTipService.SetToolTip(pmObject, pmString);
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }
        }
        private void TbFilterItem1_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Keeps the delete button and the copy's condition text in step with every edit.
            btnDelete1.IsEnabled = !String.IsNullOrEmpty(tbFilterItem1.Text);
            rtTableFilterDefinition.FilterCondition1Text = tbFilterItem1.Text;
        }
        private void TbFilterItem2_TextChanged(object sender, TextChangedEventArgs e)
        {
            btnDelete2.IsEnabled = !String.IsNullOrEmpty(tbFilterItem2.Text);
            rtTableFilterDefinition.FilterCondition2Text = tbFilterItem2.Text;
        }
        /// <summary>
        /// Event handler for the checkbox checked event for each checkbox
        /// which manages the enabled state of the select buttons
        /// </summary>
        /// <param name="pmSender"></param>
        /// <param name="pmE"></param>
        private void ToggleButton_OnChecked(object pmSender, RoutedEventArgs pmE)
        {
            rtTableFilterViewModel.SetButtons();
        }
        /// <summary>
        /// Event handler for the checkbox un-checked event for each checkbox
        /// which manages the enabled state of the select buttons
        /// </summary>
        /// <param name="pmSender"></param>
        /// <param name="pmE"></param>
        private void ToggleButton_OnUnchecked(object pmSender, RoutedEventArgs pmE)
        {
            rtTableFilterViewModel.SetButtons();
        }

        private void cbExtended_Checked(object sender, RoutedEventArgs e)
        {
            spExtended.IsEnabled = true;
        }

        private void cbExtended_Unchecked(object sender, RoutedEventArgs e)
        {
            // Disabling the section also clears the second text and selects the first entry, which
            // runs CmbFilterMode2_SelectionChanged and stores that entry's condition in
            // FilterCondition2.
            spExtended.IsEnabled = false;
            tbFilterItem2.Text = string.Empty;
            cmbFilterMode2.SelectedIndex = 0;
        }
        /// <summary>
        /// Event handler for the select all button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSelectAll_Click(object sender, RoutedEventArgs e)
        {
            // SetAllItemsToTheValue does not refresh the button flags itself, hence the SetButtons
            // call after it.
            rtTableFilterViewModel.SetAllItemsToTheValue(true);
            rtTableFilterViewModel.SetButtons();
        }
        /// <summary>
        /// Event handler for the unselect all button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnUnSelectAll_Click(object sender, RoutedEventArgs e)
        {
            rtTableFilterViewModel.SetAllItemsToTheValue(false);
            rtTableFilterViewModel.SetButtons();
        }
    }
}
