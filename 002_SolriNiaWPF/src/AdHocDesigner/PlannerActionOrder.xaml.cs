/*
 * Lets the user reorder the items of an UltimateInitActionList by moving the selected grid row up
 * or down one place. Init binds the grid straight to the list's Items, so each swap changes the
 * caller's list in place, and GetData hands back that same list. Selection changes decide which
 * move buttons show. Each swap sets a flag that CanExecuteOkFunc reports. Init must run before any
 * selection or click, since those handlers read actionList without a null check.
 */
using CalvoVia.AllPower;

using System;
using System.Windows;
using System.Windows.Controls;

namespace SolriNia.WPF.AdHocDesigner
{
    /// <summary>
    /// Interaktionslogik für PlannerActionOrder.xaml
    /// </summary>
    public partial class PlannerActionOrder : UserControl
    {
        /// <summary>
        /// The constructor sets this to return the modified flag, so it yields true only after at
        /// least one swap.
        /// </summary>
        public Func<bool>? CanExecuteOkFunc { get; set; }
        private UltimateInitActionList? actionList;
        /// <summary>
        /// Once a swap sets this, it stays true; Init does not clear it.
        /// </summary>
        private bool modified;

        public PlannerActionOrder()
        {
            InitializeComponent();
            CtlDataGrid.AutoGeneratingColumn += GalmeVo.WPF.CommonControls.Helpers.GeneralHelper.ShowEnumsByFirstName;

            CanExecuteOkFunc = () => IsModified();
            tbTitle.Text = GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("OrderPlannerAction");

        }


        public void Init(UltimateInitActionList liste)
        {
            actionList = liste;
            // The buttons start collapsed until a single-row selection decides which of them
            // apply.
            CtlDataGrid.ItemsSource = liste.Items;
            BtnUp.Visibility = Visibility.Collapsed;
            BtnDown.Visibility = Visibility.Collapsed;
        }

        private bool IsModified()
        {
            return modified;
        }

        public UltimateInitActionList? GetData()
        {
            return actionList;
        }
        private void BtnUp_Click(object sender, RoutedEventArgs e)
        {
            var selectedIndex = CtlDataGrid.SelectedIndex;
            // With 3 items, index 0 does nothing and index 2 swaps with index 1, leaving the
            // selection on index 1.
            if (selectedIndex > 0 && selectedIndex <= actionList.Items.Count - 1)
            {
                // Unbinding and rebinding the source makes the grid rebuild its rows from the
                // swapped list, and the selection is then set on the moved item.
                CtlDataGrid.ItemsSource = null;
                var old = actionList.Items[selectedIndex - 1];
                actionList.Items[selectedIndex - 1] = actionList.Items[selectedIndex];
                actionList.Items[selectedIndex] = old;
                CtlDataGrid.ItemsSource = actionList.Items;
                CtlDataGrid.SelectedIndex = selectedIndex - 1;
                modified = true;
            }

        }
        private void BtnDown_Click(object sender, RoutedEventArgs e)
        {
            var selectedIndex = CtlDataGrid.SelectedIndex;
            // With 3 items, index 1 swaps with index 2, while index 2 or -1 (no selection) does
            // nothing.
            if (selectedIndex >= 0 && selectedIndex < actionList.Items.Count - 1)
            {
                CtlDataGrid.ItemsSource = null;
                var old = actionList.Items[selectedIndex + 1];
                actionList.Items[selectedIndex + 1] = actionList.Items[selectedIndex];
                actionList.Items[selectedIndex] = old;
                CtlDataGrid.ItemsSource = actionList.Items;
                CtlDataGrid.SelectedIndex = selectedIndex + 1;
                modified = true;
            }
        }

        private void CtlDataGrid_SelectionChanged(object? sender, Syncfusion.UI.Xaml.Grid.GridSelectionChangedEventArgs e)
        {
            // Both buttons are hidden first and shown only for a single selection: Up not on the
            // first row, Down not on the last, so a one-row list shows neither.
            BtnUp.Visibility = Visibility.Collapsed;
            BtnDown.Visibility = Visibility.Collapsed;
            if (CtlDataGrid.SelectedItems.Count == 1)
            {
                if (CtlDataGrid.SelectedIndex > 0)
                {
                    BtnUp.Visibility = Visibility.Visible;

                }
                if (CtlDataGrid.SelectedIndex < actionList.Items.Count - 1)
                {
                    BtnDown.Visibility = Visibility.Visible;

                }
            }

        }
    }
}
