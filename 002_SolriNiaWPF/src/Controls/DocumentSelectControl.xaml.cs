/*
 * Lets the user pick one theme item from a list given through SetData, filtering the grid whenever
 * the search text, search mode or case toggle changes. Each of those events calls FillThemeItems,
 * which rebuilds the bound collection from the stored list by running EvaluateCondition on every
 * caption. Init must run after construction: it localizes the mode labels and condition strings
 * first, and only then selects the first search mode, so a mode handler that runs compares against
 * filled-in strings. A double-click on a row records that row as the selection and raises
 * InvokeCloseControl with Ok.
 */
using GalmeVo.WPF.Localization;
using BelveRio.CommonControls;
using BelveRio.Infrastructure;
using CalvoVia.Themes;
using Syncfusion.UI.Xaml.Grid;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace SolriNia.WPF.Controls
{
    public partial class DocumentSelectControl : System.Windows.Controls.UserControl, IInitializableSettingsView, IClosableControl
    {
        #region const names

        /// <summary>
        /// Localized labels of the search modes, filled only by Localize; EvaluateCondition
        /// compares the chosen mode against them, so they stay null until Init has run.
        /// </summary>
        private string CondContains;
        private string CondStartsWith;
        private string CondEndsWith;

        #endregion

        #region public properties

        /// <summary>
        /// Filtered list bound to the grid; FillThemeItems refills it in place rather than
        /// replacing it, so ThemeItemsCollection keeps returning the same instance.
        /// </summary>
        private ObservableCollection<LanravanThemeItem> themeItemsCollection = new ObservableCollection<LanravanThemeItem>();

        public LanravanThemeItem SelectedThemeItem { get { return rtSelectedThemeItem; } }

        /// <summary>
        /// Set by grid selection changes and by a double-click; null when nothing is selected or
        /// the row is not a LanravanThemeItem.
        /// </summary>
        private LanravanThemeItem rtSelectedThemeItem = null;

        /// <summary>
        /// Read live from the text box, so every filter pass uses the current text.
        /// </summary>
        private string rtSearchItem => tbSearchItem.Text;

        /// <summary>
        /// Localized label of the chosen search mode, set when the mode selection changes.
        /// </summary>
        private string rtSearchCondition = null;

        private bool rtSearchConditionCaseSensitive = false;

        /// <summary>
        /// Full, unfiltered list from SetData; while it is null FillThemeItems returns without
        /// touching the grid.
        /// </summary>
        private List<LanravanThemeItem> rtThemesList = null;

        public ObservableCollection<LanravanThemeItem> ThemeItemsCollection
        {
            get { return themeItemsCollection; }
        }

        #endregion

        #region event

        public event EventHandler<DialogResult> InvokeCloseControl;
        #endregion

        public DocumentSelectControl()
        {
            InitializeComponent();
            // Column auto-generation goes through the shared ShowEnumsByFirstName handler.
            xdtAvailableThemeItems.AutoGeneratingColumn += GalmeVo.WPF.CommonControls.Helpers.GeneralHelper.ShowEnumsByFirstName;
            tbSearchItem.Focus();
        }

        #region IInitializableSettingsView

        public void Init()
        {
            Localize();
            SetToolTips();
            // Runs after Localize so the condition strings already exist when the mode handler
            // reads the selected item.
            cmbSearchMode.SelectedIndex = 0;
            rtSearchConditionCaseSensitive = false;
        }

        #endregion

        #region other/private methods

        private void Localize()
        {
            // Each label is stored twice, as control content and as the condition string compared
            // later, so both come from the same resource key.
            this.StartsWith.Content = ResourceExtensions.GetLocalized("StartsWith");
            CondStartsWith = ResourceExtensions.GetLocalized("StartsWith");

            this.EndsWith.Content = ResourceExtensions.GetLocalized("EndsWith");
            CondEndsWith = ResourceExtensions.GetLocalized("EndsWith");

            this.Contains.Content = ResourceExtensions.GetLocalized("Contains");
            CondContains = ResourceExtensions.GetLocalized("Contains");
        }

        private void FillThemeItems()
        {
            if (rtThemesList == null)
                return;

            // The grid is detached while the collection is cleared and refilled, then attached
            // again to the same collection.
            xdtAvailableThemeItems.ItemsSource = null;

            themeItemsCollection.Clear();
            // Example: with search text "ab", mode StartsWith and case off, caption "Abc" passes
            // because "ABC" starts with "AB", while "cab" is left out.
            foreach (var themeItem in rtThemesList)
            {
                if (EvaluateCondition(themeItem.Caption))
                    themeItemsCollection.Add(themeItem);
            }
               
            xdtAvailableThemeItems.ItemsSource = themeItemsCollection;

            // The localized DocumentCount text is used as a format string, with the filtered row
            // count as its only argument.
            lbDocumentCount.Content = string.Format(ResourceExtensions.GetLocalized("DocumentCount"), themeItemsCollection.Count);
        }
        #endregion

        /// <summary>
        /// Returns whether a caption passes the current filter: empty search text lets every item
        /// through; otherwise the mode string selects StartsWith or EndsWith, and any other mode
        /// falls back to Contains.
        /// </summary>
        private bool EvaluateCondition(string pmValue)
        {
            if (string.IsNullOrEmpty(rtSearchItem))
                return true;

            bool retVal;

            if (rtSearchConditionCaseSensitive)
            {
                if (rtSearchCondition.Equals(CondStartsWith))
                {
                    retVal = pmValue.StartsWith(tbSearchItem.Text);
                }
                else
                {
                    if (rtSearchCondition.Equals(CondEndsWith))
                    {
                        retVal = pmValue.EndsWith(tbSearchItem.Text);
                    }
                    else
                    {
                        retVal = pmValue.Contains(tbSearchItem.Text);
                    }
                }
            }
            else
            {
                // Case-insensitive matching upper-cases both the caption and the search text with
                // the current culture before comparing.
                if (rtSearchCondition.Equals(CondStartsWith))
                {
                    retVal = pmValue.ToUpper().StartsWith(tbSearchItem.Text.ToUpper());
                }
                else
                {
                    if (rtSearchCondition.Equals(CondEndsWith))
                    {
                        retVal = pmValue.ToUpper().EndsWith(tbSearchItem.Text.ToUpper());
                    }
                    else
                    {
                        retVal = pmValue.ToUpper().Contains(tbSearchItem.Text.ToUpper());
                    }
                }
            }

            return retVal;
        }

        #region other/private methods
        /// <summary>
        /// Sets the header to the localized "Add" text followed by the item type's first name in
        /// quotes, stores the list and shows it filtered by the current search.
        /// </summary>
        public void SetData(ELanravanThemeItemType pmLanravanThemeItemType, List<LanravanThemeItem> pmThemesList)
        {
            string winHeader = ResourceExtensions.GetLocalized("Add");
            tbTitle.Text = $"{winHeader} '{CalvoVia.Functions.EnumUtils.FirstName(pmLanravanThemeItemType)}'";

            // The list is kept by reference; each later refilter reads whatever it holds at that
            // moment.
            rtThemesList = pmThemesList;

            FillThemeItems();
        }
        #endregion

        #region events

        private void TbSearchItem_TextChanged(object sender, TextChangedEventArgs e)
        {
            FillThemeItems();
        }

        private void CmbSearchMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The item's Name, not its content, is looked up as the resource key, so it yields the
            // same localized text that Localize stored in the matching condition field.
            ComboBoxItem comboBoxItem = (ComboBoxItem)((ComboBox)sender).SelectedItem;

            // With no item selected, the previous mode is kept.
            if (comboBoxItem?.Content != null)
            {
                this.rtSearchCondition = ResourceExtensions.GetLocalized(comboBoxItem.Name);
            }

            tbSearchItem.Focus();
            FillThemeItems();
        }

        private void BtnDelete_Click(object sender, RoutedEventArgs e)
        {
            // An empty search text makes EvaluateCondition accept everything, so the refill shows
            // the whole list.
            tbSearchItem.Text = "";
            tbSearchItem.Focus();

            FillThemeItems();
        }

        /// <summary>
        /// Failures while setting tooltips are swallowed, so they cannot stop Init.
        /// </summary>
        private void SetToolTips()
        {
            try
            {
                SetToolTips(cmbSearchMode, ResourceExtensions.GetLocalized("SearchMode"));
                SetToolTips(btnCaseSensitive, ResourceExtensions.GetLocalized("CaseSensitive"));
                SetToolTips(btnDelete, ResourceExtensions.GetLocalized("DeleteText"));
            }
            catch (Exception)
            {
            }
        }

        private void SetToolTips(DependencyObject pmObject, string pmString)
        {
            try
            {
                System.Windows.Controls.ToolTipService.SetToolTip(pmObject, pmString);
            }
            catch (Exception)
            {
            }
        }
        #endregion

        private void xdtAvailableThemeItems_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            // Null when nothing is selected or the row is not an LanravanThemeItem.
            rtSelectedThemeItem = xdtAvailableThemeItems.SelectedItem as LanravanThemeItem;
        }

        /// <summary>
        /// The toggle's state is copied into the flag, with an unset state counting as off, and the
        /// list is filtered again.
        /// </summary>
        private void BtnCaseSensitive_Click(object sender, RoutedEventArgs e)
        {
            if (btnCaseSensitive.IsChecked.GetValueOrDefault())
            {
                rtSearchConditionCaseSensitive = true;
            }
            else
            {
                rtSearchConditionCaseSensitive = false;
            }

            FillThemeItems();
        }

        private void XdtAvailableThemeItems_OnCellDoubleTapped(object sender, GridCellDoubleTappedEventArgs e)
        {
            // Reads the grid's selection here as well, so the selection stored before the close
            // event is the double-clicked row.
            rtSelectedThemeItem = xdtAvailableThemeItems.SelectedItem as LanravanThemeItem;
            this.InvokeCloseControl?.Invoke(this, DialogResult.Ok);
        }
    }
}
