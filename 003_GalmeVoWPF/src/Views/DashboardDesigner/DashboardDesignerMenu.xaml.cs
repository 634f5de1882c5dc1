/*
 * Code-behind for the dashboard designer menu. It keeps the toolbar from showing an empty tab and
 * toggles whether hidden objects appear on the design surface. The view model comes from
 * DataContext. Both toggle handlers follow the same order: read the current flag, show a wait
 * cursor, clear the selection, set the main page's BlockEvents, update every object marked
 * invisible, flip the flag, then reset BlockEvents and the cursor.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalmeVo.WPF.Presentation.MainPage;
using GalmeVo.WPF.ViewModels.DashboardDesigner;
using System.Linq;
using GalmeVo.WPF.CommonControls.Helpers;

namespace GalmeVo.WPF.Views.DashboardDesigner;

public partial class DashboardDesignerMenu
{
    /// <summary>
    /// Returns null when DataContext is unset or another type. The tab handler guards against that
    /// with null-conditional access; the click handlers do not.
    /// </summary>
    DashboardDesignerMenuViewModel dashboardDesignerMenuViewModel
    {
        get
        {
            return DataContext as DashboardDesignerMenuViewModel;
        }
    }

    public DashboardDesignerMenu()
    {
        InitializeComponent();
    }

    private void TabItem_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        // if disabling tabs changes overall Content we should focus the first tab to avoid empty Tab
        try
        {
            // A missing view model or main page counts as false here, so the reselection logic
            // still runs.
            if (dashboardDesignerMenuViewModel?.StarMainPage?.DontChangeTabSelection ?? false)
            {
                return;
            }

            // Cast is lazy, so a non-TabItem item only throws when the query runs below; the empty
            // catch swallows it.
            var tabs = toolbarTabs.Items.Cast<TabItem>();

            // Acts only when the currently selected tab becomes disabled. For example, if the
            // selected tab is disabled, the first enabled tab in item order is selected. If no tab
            // is enabled, the selection is left unchanged.
            if (sender is TabItem tab && e.NewValue is false && toolbarTabs.SelectedItem == tab)
            {
                var firstTab = tabs.Where(x => x.IsEnabled).FirstOrDefault();
                if (firstTab != null)
                    toolbarTabs.SelectedItem = firstTab;
            }
        }
        catch (System.Exception)
        {
        }
    }

    private void BtnMakeAllVisible_Click(object sender, RoutedEventArgs e)
    {
        {
            // The flag is read before it is flipped below. If ShowHidden is true, hidden objects
            // are collapsed and made non-clickable; if false, they are shown and become clickable.
            var visibility = dashboardDesignerMenuViewModel.ShowHidden ? Visibility.Collapsed : Visibility.Visible;
            Mouse.OverrideCursor = Cursors.Wait;
            dashboardDesignerMenuViewModel.SelectionManager.ClearSelection();
            dashboardDesignerMenuViewModel.StarMainPage.BlockEvents = true;

            foreach (StarObj pageObj in dashboardDesignerMenuViewModel.StarMainPage.ActPage)
            {
                // Only objects whose presentation object has Visible false are changed; visible
                // objects are never touched.
                if (pageObj.PresObj.Visible is false)
                {
                    pageObj.SilverlightControlOriginalFe.Visibility = visibility;
                    pageObj.SilverlightControlOriginalFe.IsHitTestVisible = !dashboardDesignerMenuViewModel.ShowHidden;
                    
                    // For a Grid wrapper, only its first child gets the same visibility and hit
                    // testing; an empty Grid is skipped.
                    if (pageObj.SilverlightControlOriginalFe is Grid container)
                    {
                        if (container.Children.Count > 0)
                        {
                            container.Children[0].Visibility = visibility;
                            container.Children[0].IsHitTestVisible = !dashboardDesignerMenuViewModel.ShowHidden;
                        }
                    }
                }
            }

            dashboardDesignerMenuViewModel.ShowHidden = !dashboardDesignerMenuViewModel.ShowHidden;
            dashboardDesignerMenuViewModel.StarMainPage.BlockEvents = false;
            GeneralHelper.DoEvents();
            Mouse.OverrideCursor = null;
        }
    }

    private void BtnShowHiddenLayoutObjects_Click(object sender, RoutedEventArgs e)
    {
        // Mirrors the handler above, but uses LayoutPage and ShowHiddenLayoutObjects, so the two
        // toggles act independently.
        var visibility = dashboardDesignerMenuViewModel.ShowHiddenLayoutObjects ? Visibility.Collapsed : Visibility.Visible;
        Mouse.OverrideCursor = Cursors.Wait;
        dashboardDesignerMenuViewModel.SelectionManager.ClearSelection();
        dashboardDesignerMenuViewModel.StarMainPage.BlockEvents = true;

        foreach (StarObj pageObj in dashboardDesignerMenuViewModel.StarMainPage.LayoutPage)
        {
            if (pageObj.PresObj.Visible is false)
            {
                pageObj.SilverlightControlOriginalFe.Visibility = visibility;
                pageObj.SilverlightControlOriginalFe.IsHitTestVisible = !dashboardDesignerMenuViewModel.ShowHiddenLayoutObjects;

                if (pageObj.SilverlightControlOriginalFe is Grid container)
                {
                    if (container.Children.Count > 0)
                    {
                        container.Children[0].Visibility = visibility;
                        container.Children[0].IsHitTestVisible = !dashboardDesignerMenuViewModel.ShowHiddenLayoutObjects;
                    }
                }
            }
        }

        dashboardDesignerMenuViewModel.ShowHiddenLayoutObjects = !dashboardDesignerMenuViewModel.ShowHiddenLayoutObjects;
        dashboardDesignerMenuViewModel.StarMainPage.BlockEvents = false;
        GeneralHelper.DoEvents();
        Mouse.OverrideCursor = null;
    }
}
