/*
 * Shows a theme item and its contents as a check-box tree so the user can choose which items to
 * move. The constructor picks one mode: if the selected item has children,
 * PopulateTreeItemsWithHierarchy builds one disabled, pre-checked root with nested children, and
 * the filter, sort and search controls are disabled; otherwise PopulateTreeItems builds a flat
 * list. Each filter, sort and search handler rebuilds the list into both tree.ItemsSource and
 * origItemsSource, which the show-only-selected box swaps back in later. Callers read
 * ThemeItemsToBeMoved for the checked top-level entries and CanExecuteOkFunc to decide whether
 * confirming is allowed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using BelveRio.Infrastructure;
using BelveRio.Helpers;
using BelveRio.Config;
using PrinoVia.Helpers;
using CalvoVia.Themes;
using PrinoVia;
using VelnoNia;
using Syncfusion.Windows.Controls;
using Syncfusion.Windows.Controls.Ribbon;
using Microsoft.Win32;
using GalmeVo.WPF.CommonModels;
using System.ServiceModel;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using GalmeVo.WPF.Presentation;
using DevExpress.Xpf.Map;
using BelveRio;
using System.Xml.Serialization;
using Unity;

namespace SolriNia.WPF.Theme
{
    /// <summary>
    /// Interaktionslogik für SelectThemeItems4Move.xaml
    /// </summary>
    public partial class SelectThemeItems4Move : UserControl
    {
        /// <summary>
        /// Row model for the tree; the properties marked XmlIgnore hold display state and nesting
        /// and are left out when the item is XML-serialized.
        /// </summary>
        [Serializable]
        public class ThemeItem
        {
            public string Name { get; set; }
            public string ResourceID { get; set; }
            public string ParentID { get; set; }
            public ELanravanThemeItemType Type { get; set; }
            public EStarUserRights UserRights { get; set; }
            public string FullPath { get; set; }
            public bool IsSelected { get; set; }
            public string OriginaleName { get; set; }
            public bool? IsChecked { get; set; }
            public bool IsInitiallySelected { get; set; }
            public List<string> FileNames { get; set; }

            /// <summary>
            /// Display-only members from here on; Children is ignored as well, so a serialized item
            /// carries no nested items.
            /// </summary>
            [XmlIgnore]
            public string ToolTip { get; set; }
            [XmlIgnore]
            public Visibility IsVisible { get; set; }
            [XmlIgnore]
            public bool IsEnabled { get; set; }
            [XmlIgnore]
            public List<ThemeItem> Children { get; set; }

            /// <summary>
            /// Parameterless constructor for serialization; unlike the conversion constructor it
            /// leaves FileNames null and IsChecked unset.
            /// </summary>
            public ThemeItem()
            {
                Children = new List<ThemeItem>();

                IsEnabled = true;
            }

            /// <summary>
            /// Copies identity, type and rights from a LanravanThemeItem and starts it checked;
            /// callers' object initializers then replace Name with a decorated label.
            /// </summary>
            public ThemeItem(LanravanThemeItem item)
            {
                IsChecked = true;
                IsEnabled = true;

                ResourceID = item.ResourceID;
                Type = item.Type;
                // OriginaleName keeps the plain caption because Name is overwritten right after
                // construction, e.g. "Sales" becomes " Sales | <type name>".
                OriginaleName = Name = item.Caption;
                Children = new List<ThemeItem>();
                FileNames = new List<string>();
                FullPath = String.Empty;
                UserRights = item.UserRights;
            }
        }

        /// <summary>
        /// Public list field; nothing in this class reads or writes it.
        /// </summary>
        public List<ThemeItem> ThemeItems;
        /// <summary>
        /// Set in the constructor to CanExec, so the host can ask whether at least one entry is
        /// checked.
        /// </summary>
        public Func<Boolean> CanExecuteOkFunc;

        readonly IDialogService dialogService;
        readonly WcfConnector wcfConnector;

        string actualSearch;
        List<ThemeItem> selectedItems;
        /// <summary>
        /// Number of top-level entries from the last hierarchy build; in hierarchy mode this is 0
        /// or 1, not the displayed document count.
        /// </summary>
        public int ItemsCount { get; private set; }
        /// <summary>
        /// Running count for the label text; AddChilds adds one per descendant when withHierarchy
        /// is set.
        /// </summary>
        int addedItemsCount;
        List<LanravanThemeItem> actThemeItems;
        LanravanThemeItem selectedThemeItem;
        /// <summary>
        /// Fixed by the constructor; every rebuild handler branches on it.
        /// </summary>
        bool withHierarchy;

        public List<ThemeItem> ThemeItemsToBeMoved
        {
            // Looks only at the current top-level tree.Items, so nested children are not returned
            // and, while show-only-selected is active, the filtered view is what gets read.
            get
            {
                selectedItems = new List<ThemeItem>();
                foreach (ThemeItem item in tree.Items)
                {
                    if (item != null)
                    {
                        if (item.IsChecked == true)
                        {
                            selectedItems.Add(item);
                        }
                    }
                }
                return selectedItems;
            }
        }

        /// <summary>
        /// checkItFirst builds the initial view with a pre-checked root; checkIt with checkItFirst
        /// false keeps existing check marks across a rebuild by matching ResourceID.
        /// </summary>
        public List<ThemeItem> PopulateTreeItemsWithHierarchy(bool checkItFirst, bool checkIt)
        {
            List<ThemeItem> items = new List<ThemeItem>();
            List<ThemeItem> checkedItems = new List<ThemeItem>();

            // Snapshot of checked top-level rows taken before the tree is replaced, since the new
            // items start with fresh IsChecked values.
            if (checkIt && !checkItFirst)
            {
                foreach (ThemeItem actThemeItem in tree.Items)
                {
                    if (actThemeItem != null)
                    {
                        if (actThemeItem.IsChecked == true)
                        {
                            checkedItems.Add(actThemeItem);
                        }
                    }
                }
            }

            addedItemsCount = 0;
            // Works on a deep clone so building labels and children never touches the caller's
            // selectedThemeItem.
            LanravanThemeItem actThemeItem1 = ProtobufHelper.DeepClone(selectedThemeItem);

            if (actThemeItem1.Children?.Count > 0 )
            {
                ThemeItem themeItem = new ThemeItem(actThemeItem1)
                {
                    Name = $" {actThemeItem1.Caption} | {CalvoVia.Functions.EnumUtils.FirstName(actThemeItem1.Type)} | Count: {actThemeItem1.Children.Count}",
                    FullPath = actThemeItem1.Caption,
                    ParentID = actThemeItem1.ResourceID
                };
                // Replacing themeItem here means AddChilds below fills the root that is actually
                // added to the result, shown without the child count and locked as checked.
                if (checkItFirst)
                {
                    themeItem = new ThemeItem(actThemeItem1)
                    {
                        Name = $" {actThemeItem1.Caption} | {CalvoVia.Functions.EnumUtils.FirstName(actThemeItem1.Type)}",
                        FullPath = actThemeItem1.Caption,
                        ParentID = actThemeItem1.ResourceID,
                        IsEnabled = false,
                        IsChecked = true
                    };
                    items.Add(themeItem);
                    addedItemsCount++;
                }

                // Recurses through all descendants; with a root holding two children, one of which
                // has three, addedItemsCount ends at 1 + 2 + 3 = 6.
                AddChilds(actThemeItem1, themeItem, actThemeItem1.ResourceID);
            }
            else
            {
                // The item is hidden when the toggle for its type is unchecked; types with no
                // toggle among these checks always stay visible.
                bool showItem = true;
                if (actThemeItem1.Type == ELanravanThemeItemType.GRAPHIC && BtnGraphic.IsChecked == false) { showItem = false; }
                if (actThemeItem1.Type == ELanravanThemeItemType.GRAPHICMULTI && BtnGraphicMulti.IsChecked == false) { showItem = false; }
                if (actThemeItem1.Type.IsAnyOf(ELanravanThemeItemType.TABLE, ELanravanThemeItemType.SUMMARYREPORT) && BtnTable.IsChecked == false) { showItem = false; }
                if (actThemeItem1.Type == ELanravanThemeItemType.TACHO && BtnTacho.IsChecked == false) { showItem = false; }
                if (actThemeItem1.Type == ELanravanThemeItemType.MAP && BtnMap.IsChecked == false) { showItem = false; }
                if (actThemeItem1.Type.IsAnyOf(ELanravanThemeItemType.CHARTSUNBURST, ELanravanThemeItemType.CHARTXYLONA) && BtnXylona.IsChecked == false) { showItem = false; }

                // checkItFirst overrides the type filter so the initial view always shows the
                // selected item.
                if (showItem || checkItFirst == true)
                {
                    ThemeItem themeItem = new ThemeItem(actThemeItem1)
                    {
                        Name = $" {actThemeItem1.Caption} | {CalvoVia.Functions.EnumUtils.FirstName(actThemeItem1.Type)}",
                        FullPath = actThemeItem1.Caption,
                        ParentID = actThemeItem1.ResourceID,
                        IsChecked = selectedThemeItem.Caption.Equals(actThemeItem1.Caption) | checkItFirst == true ? true : false
                    };

                    if (checkIt)
                    {
                        // With an empty snapshot the default check state above is kept instead of
                        // unchecking everything.
                        if (checkedItems.Count > 0)
                        {
                            themeItem.IsChecked = ItemIsChecked(checkedItems, themeItem);
                        }
                    }
                    items.Add(themeItem);
                    addedItemsCount++;
                }
            }

            // Shows addedItemsCount, which includes nested items, while ItemsCount below counts
            // only the returned top-level list.
            tbItemsCount.Text = string.Format(ResourceExtensions.GetLocalized("DocumentCount"), addedItemsCount);
            ItemsCount = items.Count;
            return items;
        }

        /// <summary>
        /// Linear search by ResourceID; true as soon as any previously checked row has the same ID.
        /// </summary>
        bool ItemIsChecked(List<ThemeItem> checkedThemeItems, ThemeItem oneThemeItem)
        {
            foreach (ThemeItem item in checkedThemeItems)
            {
                if (item.ResourceID == oneThemeItem.ResourceID)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Last fully built list, kept so unchecking show-only-selected can restore it after a
        /// filtered view replaced ItemsSource.
        /// </summary>
        List<ThemeItem> origItemsSource = new List<ThemeItem>();

        public SelectThemeItems4Move(List<LanravanThemeItem> pmActThemeItems, LanravanThemeItem pmSelectedThemeItem)
        {
            InitializeComponent();
            this.wcfConnector = WcfStaticInstances.Container.Resolve<IWcfConnector>() as WcfConnector;

            CanExecuteOkFunc = () =>
            {
                return CanExec();
            };

            actThemeItems = pmActThemeItems;
            selectedThemeItem = pmSelectedThemeItem;

            tbTitle.Text = ResourceExtensions.GetLocalized("SelectMultipleDocuments");

            // Detached so setting BtnGraphic.IsChecked below does not run Btn_CheckedUnchecked and
            // rebuild the tree before the mode is chosen; it is reattached at the end.
            this.BtnGraphic.Checked -= this.Btn_CheckedUnchecked;

            this.BtnTable.IsChecked = true;
            this.BtnGraphic.IsChecked = true;
            this.BtnGraphicMulti.IsChecked = true;
            this.BtnTacho.IsChecked = true;
            this.BtnMap.IsChecked = true;
            this.BtnXylona.IsChecked = true;
            this.BtnAllOthers.IsChecked = true;

            if (selectedThemeItem.Children?.Count > 0)
            {
                // Must be set before building, because AddChilds only counts descendants while
                // withHierarchy is true.
                withHierarchy = true;
                tree.ItemsSource = origItemsSource = PopulateTreeItemsWithHierarchy(true, true);
            }
            else
            {
                withHierarchy = false;
                tree.ItemsSource = origItemsSource = PopulateTreeItems(false, false);
            }

            // In hierarchy mode the type filters, sort, search and show-only-selected controls are
            // locked, as the nested tree is always shown whole.
            BtnTable.IsEnabled = !withHierarchy;
            BtnGraphic.IsEnabled = !withHierarchy;
            BtnGraphicMulti.IsEnabled = !withHierarchy;
            BtnTacho.IsEnabled = !withHierarchy;
            BtnMap.IsEnabled = !withHierarchy;
            BtnXylona.IsEnabled = !withHierarchy;
            BtnAllOthers.IsEnabled = !withHierarchy;
            BtnSort.IsEnabled = !withHierarchy;
            AutoSuggestBox.IsEnabled = !withHierarchy;
            cbShowOnlySelectedItems.IsEnabled = !withHierarchy;

            this.BtnGraphic.Checked += this.Btn_CheckedUnchecked;

        }

        /// <summary>
        /// True when at least one top-level row is checked; null rows and nested rows are ignored.
        /// </summary>
        bool CanExec()
        {
            foreach (ThemeItem item in tree.Items)
            {
                if (item?.IsChecked == true)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Depth-first recursion: each LanravanThemeItem child becomes a ThemeItem under childs,
        /// and children that have their own children are descended into before the next sibling.
        /// </summary>
        void AddChilds(LanravanThemeItem actThemeItem, ThemeItem childs, string ParentID)
        {
            foreach (LanravanThemeItem themeItem in actThemeItem.Children)
            {
                ThemeItem item;
                if (themeItem.Children?.Count > 0)
                {
                    // Items with children get a " | Files: n" suffix; leaves get only caption and
                    // type.
                    item = new ThemeItem(themeItem)
                    {
                        Name = $" {themeItem.Caption} | {CalvoVia.Functions.EnumUtils.FirstName(themeItem.Type)} | Files: {themeItem.Children.Count}",
                        FullPath = childs.FullPath + "/" + actThemeItem.Caption,
                        ParentID = actThemeItem.ResourceID
                    };
                }
                else
                {
                    item = new ThemeItem(themeItem)
                    {
                        Name = $" {themeItem.Caption} | {CalvoVia.Functions.EnumUtils.FirstName(themeItem.Type)}",
                        FullPath = childs.FullPath + "/" + actThemeItem.Caption,
                        ParentID = actThemeItem.ResourceID
                    };
                }

                if (withHierarchy)
                {
                    addedItemsCount++;
                }

                childs.Children.Add(item);

                if (themeItem.Children?.Count > 0)
                {
                    AddChilds(themeItem, item, actThemeItem.ResourceID);
                }
            }
        }

        /// <summary>
        /// Any type toggle change rebuilds the current mode's list, keeping existing check marks.
        /// </summary>
        private void Btn_CheckedUnchecked(object sender, RoutedEventArgs e)
        {
            if (withHierarchy)
            {
                tree.ItemsSource = origItemsSource = PopulateTreeItemsWithHierarchy(false, true);
            }
            else
            {
                tree.ItemsSource = origItemsSource = PopulateTreeItems(true, false);
            }

            // The box is cleared with its Unchecked handler detached, so it does not swap
            // ItemsSource again right after the rebuild.
            cbShowOnlySelectedItems.Unchecked -= this.cbShowOnlySelectedItems_Unchecked;
            cbShowOnlySelectedItems.IsChecked = false;
            cbShowOnlySelectedItems.Unchecked += this.cbShowOnlySelectedItems_Unchecked;
        }

        /// <summary>
        /// Filtering replaces only tree.ItemsSource with the checked top-level rows;
        /// origItemsSource is left as it is so the full list can come back.
        /// </summary>
        private void showOnlySelected(bool showOnlySelected, bool sortItems = false)
        {
            if (showOnlySelected)
            {
                List<ThemeItem> themeItems = new List<ThemeItem>();

                foreach (ThemeItem themeItem in tree.Items)
                {
                    if (themeItem != null)
                    {
                        if (themeItem.IsChecked == true)
                        {
                            themeItems.Add(themeItem);
                        }
                    }
                }
                tree.ItemsSource = themeItems;
            }
            else
            {
                tree.ItemsSource = origItemsSource;
            }
        }

        private void cbShowOnlySelectedItems_Checked(object sender, RoutedEventArgs e)
        {
            showOnlySelected(true, false);
        }

        private void cbShowOnlySelectedItems_Unchecked(object sender, RoutedEventArgs e)
        {
            showOnlySelected(false, false);
        }

        /// <summary>
        /// Rebuilds like a filter change and also clears show-only-selected, since the new list
        /// replaces any filtered view.
        /// </summary>
        private void BtnSort_Click(object sender, RoutedEventArgs e)
        {
            if (withHierarchy)
            {
                tree.ItemsSource = origItemsSource = PopulateTreeItemsWithHierarchy(false, true);
            }
            else
            {
                tree.ItemsSource = origItemsSource = PopulateTreeItems(true, false);
            }

            cbShowOnlySelectedItems.Unchecked -= this.cbShowOnlySelectedItems_Unchecked;
            cbShowOnlySelectedItems.IsChecked = false;
            cbShowOnlySelectedItems.Unchecked += this.cbShowOnlySelectedItems_Unchecked;
        }

        private void BtnSort_Checked(object sender, RoutedEventArgs e)
        {
            if (withHierarchy)
            {
                tree.ItemsSource = origItemsSource = PopulateTreeItemsWithHierarchy(false, true);
            }
            else
            {
                // The only call that passes true as the second argument to PopulateTreeItems;
                // hierarchy mode rebuilds the same way for both sort states.
                tree.ItemsSource = origItemsSource = PopulateTreeItems(true, true);
            }
        }

        private void BtnSort_Unchecked(object sender, RoutedEventArgs e)
        {
            if (withHierarchy)
            {
                tree.ItemsSource = origItemsSource = PopulateTreeItemsWithHierarchy(false, true);
            }
            else
            {
                tree.ItemsSource = origItemsSource = PopulateTreeItems(true, false);
            }
        }

        private void AutoSuggestBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            BtnClearSearch.Visibility = (AutoSuggestBox.Text.Length > 0 ? Visibility.Visible : Visibility.Hidden);

            // Text containing "»" leaves the tree and actualSearch unchanged.
            if (!AutoSuggestBox.Text.Contains("»"))
            {
                // The term is stored before rebuilding; both the empty and the non-empty case
                // rebuild the list with check marks kept.
                actualSearch = AutoSuggestBox.Text;
                if (actualSearch.Length > 0)
                {
                    if (withHierarchy)
                    {
                        tree.ItemsSource = origItemsSource = PopulateTreeItemsWithHierarchy(false, true);
                    }
                    else
                    {
                        tree.ItemsSource = origItemsSource = PopulateTreeItems(true, false);
                    }
                }
                else
                {
                    if (withHierarchy)
                    {
                        tree.ItemsSource = origItemsSource = PopulateTreeItemsWithHierarchy(false, true);
                    }
                    else
                    {
                        tree.ItemsSource = origItemsSource = PopulateTreeItems(true, false);
                    }
                }
            }
        }

        private void BtnClearSearch_Click(object sender, RoutedEventArgs e)
        {
            // Clears the field and the box together, hides the clear button, then rebuilds the
            // unfiltered list for the current mode.
            actualSearch = AutoSuggestBox.Text = string.Empty;
            BtnClearSearch.Visibility = Visibility.Hidden;
            if (withHierarchy)
            {
                tree.ItemsSource = origItemsSource = PopulateTreeItemsWithHierarchy(false, true);
            }
            else
            {
                tree.ItemsSource = origItemsSource = PopulateTreeItems(true, false);
            }
        }
    }
}
