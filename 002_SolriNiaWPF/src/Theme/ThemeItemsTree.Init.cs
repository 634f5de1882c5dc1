using BelveRio.Models;
using CalvoVia.Themes;
using Syncfusion.UI.Xaml.TreeGrid;
using System;
using System.Windows;

namespace SolriNia.WPF.Theme
{
    public partial class ThemeItemsTree
    {
        /// <summary>
        /// Shows the item tree of the theme and selects the item with the resource id;
        /// pmExpanded keeps the expanded nodes and scroll position of this theme.
        /// </summary>
        public void Init(ThemesCompositeControl pmThemesCompositeControl, LanravanTheme pmLanravanTheme, string pmThemeItemResourceId,
            LanravanThemeItemExpanded pmExpanded)
        {
            rtThemesCompositeControl = pmThemesCompositeControl;
            rtLanravanTheme = pmLanravanTheme;
            rtThemeItemResourceId = pmThemeItemResourceId;
            lanravanThemeItemCollapsed = pmExpanded;
            TblTheme.Text = pmLanravanTheme.Caption;

            PopulateTheme();

            CtlTreeGrid.Loaded -= new RoutedEventHandler(this.CtlTreeGridLoaded);
            CtlTreeGrid.Loaded += new RoutedEventHandler(this.CtlTreeGridLoaded);
            CtlTreeGrid.RequestTreeItems -= new EventHandler<TreeGridRequestTreeItemsEventArgs>(this.RequestCtlTreeItems);
            CtlTreeGrid.RequestTreeItems += new EventHandler<TreeGridRequestTreeItemsEventArgs>(this.RequestCtlTreeItems);
            CtlTreeGrid.RepopulateTree();

            SelectThemeTreeItemAndScrollIntoView();
        }
    }
}
