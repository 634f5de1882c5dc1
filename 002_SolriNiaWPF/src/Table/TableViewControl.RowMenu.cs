/*
 * Builds the table grid's right-click menus and handles the copy, paste and ad-hoc analysis
 * actions those menus offer. GetRowMenu fills the row-header menu, and GetContextMenuForRuntime
 * fills the runtime cell menu. Both clear the menu they are given and refill it from state on the
 * partial class: rtAllPowerResult, the rt* row and column indices, isPreview and CellGrid. Those
 * fields must therefore describe the clicked cell before either builder runs. Most items come from
 * AddMenuItem by EMenuItemType. Separators are usually added only when the last item is not
 * already one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Syncfusion.Windows.Controls.Grid;
using Unity;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.Localization;
using SolriNia.WPF.Helpers;
using SolriNia.WPF.Models;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using BelveRio.Models;
using VelnoNia;
using VelnoNia.CtrlInterfaces;
using CalvoVia.AllPower;
using CalvoVia.Controls.Table;
using PrinoVia.Helpers;
using static GalmeVo.WPF.CommonControls.Helpers.GeneralHelper;
using static SolriNia.WPF.Helpers.StaticInstances;
using UiHelper = GalmeVo.WPF.CommonControls.Helpers.UiHelper;

namespace SolriNia.WPF.Table;

/// <summary>
///     Interaktionslogik für TableViewControl.xaml
/// </summary>
public partial class TableViewControl : ITableViewControl
{
    #region private Methods
    
    /// <summary>
    /// Rebuilds the row-header menu in place. It always adds a disabled caption item and a copy
    /// item, with no paste item. In preview mode the only other item is Recalculate. Otherwise it
    /// adds drill, search, definitions, saved subsets, expand and collapse, zoom reset, recalculate
    /// and options. The menu returned by AddMenuItem is reassigned to the local variable after each
    /// call.
    /// </summary>
    private void GetRowMenu(ContextMenu lcContextMenu)
    {
        Logger.LogDebug("START GetRowMenu");
        lcContextMenu.Items.Clear();

        // A disabled, non-checkable item that acts only as the menu's caption.
        lcContextMenu.Items.Add(new MenuItem { Header = "Row".GetLocalized(), IsCheckable = false, IsEnabled = false });
        lcContextMenu.Items.Add(UiHelper.GetCustomContextMenuSeparator());

        // Passing true suppresses the paste item. AddContextMenuCopyPaste ends with its own
        // separator.
        AddContextMenuCopyPaste(lcContextMenu, true);

        if (!isPreview)
        {
            if (!rtAllPowerResult.StarDataset.IsRelational)
            {
                // Drill items need drill-down enabled and a hierarchy other than PlotPartitioned.
                // They also need either rtActCellColIndex of 0 or an in-range star column whose
                // MemIdTupel passes MemTupleValidForDrill, plus a row index inside Rows. Each
                // bounds check comes before the array access it guards, so short-circuiting
                // prevents out-of-range reads.
                if (((rtAllPowerResult.TableDef?.AllowDrillDown ?? false) &&
                     (rtAllPowerResult.TableDef?.Hierarchie !=
                      CalvoVia.Controls.Table.PresTableDef.EHierarchie.PlotPartitioned)) &&
                    (rtActCellColIndex == 0 || ((rtStarDatasetColIndex >= 0) &&
                                                (rtStarDatasetColIndex < rtAllPowerResult.StarDataset.Cols.Length) &&
                                                MemTupleValidForDrill(rtAllPowerResult.StarDataset
                                                    .Cols[rtStarDatasetColIndex].MemIdTupel))) &&
                    (rtStarDatasetRowIndex >= 0) && (rtAllPowerResult.StarDataset.Rows.Length > rtStarDatasetRowIndex))
                {
                    var lcRow = rtAllPowerResult.StarDataset.Rows[rtStarDatasetRowIndex];
                    // Aggregate and PartitionAggregate rows never get drill items.
                    if ((lcRow.ColRowType != CalvoVia.AllPower.ColRowDefinition.EColRowType.Aggregate) &&
                        (lcRow.ColRowType !=
                         CalvoVia.AllPower.ColRowDefinition.EColRowType.PartitionAggregate))
                    {
                        lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.DrillDownRow);
                        lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.DrillUpRow);
                    }
                }
            }


            // Prevents a double separator. If the drill items were skipped, the last item is the
            // separator from the copy block, so nothing is added here.
            if (lcContextMenu.Items.Count > 0 && lcContextMenu.Items[^1] is not Separator)
                lcContextMenu.Items.Add(UiHelper.GetCustomContextMenuSeparator());
            lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.Search);

            lcContextMenu.Items.Add(UiHelper.GetCustomContextMenuSeparator());

            if (!rtAllPowerResult.StarDataset.IsRelational)
            {
                lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.RowsDefinition);

                lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.ColsDefinition);

                lcContextMenu.Items.Add(UiHelper.GetCustomContextMenuSeparator());

                // AddSavedSubsetMenu adds a trailing separator only when it actually added a
                // subset item.
                lcContextMenu = AddSavedSubsetMenu(lcContextMenu);
            }

            lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.ExpandAll);

            lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.CollapseAll);

            if (lcContextMenu.Items.Count > 0 && lcContextMenu.Items[^1] is not Separator)
                lcContextMenu.Items.Add(UiHelper.GetCustomContextMenuSeparator());

            // The reset item appears only when the grid is zoomed, for example at a scale of 1.5.
            // At a scale of exactly 1 it is skipped.
            if (CellGrid.ZoomScale != 1)
            {
                lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.ResetZooming);

                if (lcContextMenu.Items.Count > 0 && lcContextMenu.Items[^1] is not Separator)
                    lcContextMenu.Items.Add(UiHelper.GetCustomContextMenuSeparator());
            }

            lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.Recalculate);

            if (lcContextMenu.Items.Count > 0 && lcContextMenu.Items[^1] is not Separator)
                lcContextMenu.Items.Add(UiHelper.GetCustomContextMenuSeparator());

            lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.OptionsDotDotDot);
        }
        else
            lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.Recalculate);

        Logger.LogDebug("END GetRowMenu");
    }

    /// <summary>
    /// Rebuilds the runtime cell menu. It holds copy and paste, Recalculate, optional ad-hoc
    /// launch, filter and filter-off items, and a comment item, each subject to its own condition.
    /// </summary>
    private void GetContextMenuForRuntime(bool canUserLaunchAdhoc, ContextMenu runtimeContextMenu)
    {
        Logger.LogDebug("START GetContextMenuForRuntime");

        // Comments require AllowComments and a non-empty CommentCubeId. A null result or TableDef
        // makes this false.
        var showComments = ((rtAllPowerResult?.TableDef?.AllowComments ?? false)
                            && !string.IsNullOrEmpty(rtAllPowerResult?.TableDef?.CommentCubeId));

        runtimeContextMenu.Items.Clear();

        // When either Cols or Rows is null, the menu gets one informational item and the method
        // returns early. Everything below indexes Cols, so this return must stay ahead of that
        // code.
        if ((rtAllPowerResult.StarDataset.Cols == null) || (rtAllPowerResult.StarDataset.Rows == null))
        {
            runtimeContextMenu.Items.Add(new MenuItem
            {
                Header = "Keine Daten",
                Icon = TextBlockSegoe("\uEB90")
            });
            return;
        }

        AddContextMenuCopyPaste(runtimeContextMenu);


        // Recalculate is built here by hand and wired straight to Refresh, not created through
        // AddMenuItem.
        var menuItem = new MenuItem
        {
            Header = GetHeaderForContxetMenu("Recalculate".GetLocalized()),
            Icon = TextBlockSegoe("\uE72C")
        };
        menuItem.Click += Refresh;
        runtimeContextMenu.Items.Add(menuItem);

        runtimeContextMenu.Items.Add(UiHelper.GetCustomContextMenuSeparator());

        if (canUserLaunchAdhoc) AddMenuItem(runtimeContextMenu, EMenuItemType.CallAdhoc);


        // When a whole column is selected, the shared star column index is overwritten from the
        // selection. For example, Right 5 with rtHeaderColsCount 2 gives index 3. This assignment
        // persists beyond this menu build.
        if (CellGrid.Model.SelectedRanges.Count > 0 && CellGrid.Model.SelectedRanges[0].IsCols) 
            rtStarDatasetColIndex = CellGrid.Model.SelectedRanges[0].Right - rtHeaderColsCount;

        // A column counts as a date column when its index is in range and its type is
        // PartitionLeftHeader.
        bool isDateCol = (rtStarDatasetColIndex >= 0) &&
                         (rtStarDatasetColIndex <
                          rtAllPowerResult.StarDataset.Cols.Length) &&
                         (rtAllPowerResult.StarDataset.Cols[rtStarDatasetColIndex].ColRowType ==
                          CalvoVia.AllPower.ColRowDefinition.EColRowType.PartitionLeftHeader);

        // Ranking, Graph and Image columns count as special and get no filter items.
        bool isSpecialCol = (rtStarDatasetColIndex >= 0) &&
                            (rtStarDatasetColIndex <
                             rtAllPowerResult.StarDataset.Cols.Length) &&
                            ((rtAllPowerResult.StarDataset.Cols[rtStarDatasetColIndex].StarLightColType ==
                              EStarLightColType.Ranking) ||
                             (rtAllPowerResult.StarDataset.Cols[rtStarDatasetColIndex].StarLightColType ==
                              EStarLightColType.Graph) ||
                             (rtAllPowerResult.StarDataset.Cols[rtStarDatasetColIndex].StarLightColType ==
                              EStarLightColType.Image));

        // FirstColFilter covers the header area, where the index is negative. OtherColFilter
        // covers data columns, where the index is 0 or more. Either case also requires no
        // additional element columns. For relational data, index 0 counts as the first column and
        // the additional-column condition is dropped.
        bool show = (((rtAllPowerResult.TableDef?.FirstColFilter ?? false) && (rtStarDatasetColIndex < 0)) ||
                     ((rtAllPowerResult.TableDef?.OtherColFilter ?? false) && (rtStarDatasetColIndex >= 0))) &&
                    (rtAdditionalElementColCount == 0);
        if (rtAllPowerResult.StarDataset.IsRelational)
            show = ((rtAllPowerResult.TableDef?.FirstColFilter ?? false) && (rtStarDatasetColIndex <= 0)) ||
                   ((rtAllPowerResult.TableDef?.OtherColFilter ?? false) && (rtStarDatasetColIndex > 0));

        // Filter is offered only for the Normal hierarchy. FilterOff is added only when an entry
        // in rtFilterDefs already targets this same column index.
        if (!isSpecialCol && !isDateCol && rtAllPowerResult.TableDef?.Hierarchie ==
            CalvoVia.Controls.Table.PresTableDef.EHierarchie.Normal && show)
        {
            AddMenuItem(runtimeContextMenu, EMenuItemType.Filter);
            if (rtFilterDefs.Exists(def => def.FilterColIndex == rtStarDatasetColIndex))
                AddMenuItem(runtimeContextMenu, EMenuItemType.FilterOff);
        }

        // The comment item also needs a non-negative rtActStarCellColIndex, and ShouldUseCellMenu
        // must accept the active cell's row and column.
        if (showComments && rtActStarCellColIndex >= 0 &&
            ShouldUseCellMenu(rtAllPowerResult, rtActCellRowIndex, rtActCellColIndex))
        {
            AddMenuItem(runtimeContextMenu, EMenuItemType.Comment);
        }

        Logger.LogDebug("END GetContextMenuForRuntime");
    }

    /// <summary>
    /// Adds a saved row-subset item and a saved column-subset item. Each needs the matching
    /// "ultimate" flag to be false and exactly one stored subset. A null comparison result counts
    /// as not false, so that item is skipped. Relational datasets return the menu unchanged.
    /// </summary>
    private ContextMenu AddSavedSubsetMenu(ContextMenu lcContextMenu)
    {
        var subsetMenuAdded = false;
        if (rtAllPowerResult.StarDataset.IsRelational)
            return lcContextMenu;
        
        if (rtAllPowerResult?.TempDataSource.UseUltimateRows == false)
            if (rtAllPowerResult?.TempDataSource.RowSubsets.Subsets.Count == 1)
            {
                lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.SavedRowSubset);
                subsetMenuAdded = true;
            }

        if (rtAllPowerResult?.TempDataSource.UseUltimateCols == false)
            if (rtAllPowerResult?.TempDataSource.ColSubsets.Subsets.Count == 1)
            {
                lcContextMenu = AddMenuItem(lcContextMenu, EMenuItemType.SavedColSubset);
                subsetMenuAdded = true;
            }

        if (subsetMenuAdded) lcContextMenu.Items.Add(UiHelper.GetCustomContextMenuSeparator());
        return lcContextMenu;
    }

    /// <summary>
    /// Always adds Copy and always ends with a separator. Paste is added only when onlyCopy is
    /// false, editing is allowed, the star column index lies within Cols, and that column is not
    /// ReadOnly.
    /// </summary>
    private void AddContextMenuCopyPaste(ContextMenu runtimeContextMenu, bool onlyCopy = false)
    {
        Logger.LogDebug("START AddContextMenuCopyPaste");

        var copyMenuItem = new MenuItem
        {
            Header = GetHeaderForContxetMenu("Copy".GetLocalized()),
            Icon = TextBlockSegoe("\uE8C8"),
            InputGestureText = "CtrlC".GetLocalized()
        };
        copyMenuItem.Click += Copy;
        runtimeContextMenu.Items.Add(copyMenuItem);

        if (!onlyCopy && (rtAllPowerResult.TableDef.AllowEditing) &&
            (rtStarDatasetColIndex >= 0) && (rtStarDatasetColIndex < rtAllPowerResult.StarDataset.Cols.Length) &&
            (!rtAllPowerResult.StarDataset.Cols[rtStarDatasetColIndex].ReadOnly))
        {
            var pasteMenuItem = new MenuItem
            {
                Header = GetHeaderForContxetMenu("Paste".GetLocalized()),
                Icon = TextBlockSegoe("\uE77F"),
                InputGestureText = "CtrlV".GetLocalized()
            };
            pasteMenuItem.Click += Paste;
            runtimeContextMenu.Items.Add(pasteMenuItem);
        }

        runtimeContextMenu.Items.Add(UiHelper.GetCustomContextMenuSeparator());
        Logger.LogDebug("END AddContextMenuCopyPaste");
    }

    /// <summary>
    /// Click handler for the copy item; the work is done by CopyTableGridDataAsync.
    /// </summary>
    private void Copy(object pmSender, RoutedEventArgs pmE)
    {
       CopyTableGridDataAsync();
    }

    /// <summary>
    /// An async void event handler. Pasting is skipped when the current cell's type is "Static".
    /// </summary>
    private async void Paste(object pmSender, RoutedEventArgs pmE)
    {
        if (CellGrid.Model[CellGrid.CurrentCell.RowIndex,CellGrid.CurrentCell.ColumnIndex].CellType !="Static")
           await PasteTableGridDataAsync();
    }

    /// <summary>
    /// Opens ad-hoc analysis from the runtime view. If the developer project has unsaved changes,
    /// the user is asked first, and a negative answer cancels the navigation.
    /// </summary>
    private void AdHocAnalysisItemOnClick(object sender, RoutedEventArgs e)
    {
        INavigationService lcNavigation = SolriNia.WPF.Helpers.StaticInstances.Container.Resolve<INavigationService>();
        IStarMainPage lcStarMainPage = SolriNia.WPF.Helpers.StaticInstances.Container.Resolve<IStarMainPage>();
        if (lcStarMainPage.DeveloperProjectIsDirty())
        {
            if (DataContext is IDashboardDesignerViewControl lcDashboardDesignerViewControl)
            {
                // Inside a dashboard designer, Ask4Continue receives a callback that saves the
                // project through the dispatcher.
                if (!lcStarMainPage.Ask4Continue(() =>
                {
                    _dispatcher.Run(async () =>
                    {
                        await lcDashboardDesignerViewControl.SaveProject(false).ConfigureAwait(true);
                    });
                }))
                    return;
            }
            else
            {
                if (!lcStarMainPage.Ask4Continue())
                    return;
            }
        }

        // Passes this control as ViewControl and the current page's name, limiting the target to
        // contained objects and showing public themes.
        var lcNParam = new NavigationParameters
        {
            OnlyObjectsIn = true,
            PageName = lcStarMainPage.ActPage.PageName.Text,
            ShowPublicThemes = true,
            ViewControl = this,
            ResourceCaption = ""
        };


        // Both static flags are set before NavigateToView runs, marking the launch as coming from
        // runtime.
        NavigationTemporaryHelper.WasAdhocLaunchedFromRuntime = true;
        NavigationTemporaryHelper.WasAnalyseDocumentLaunchedFromRuntime = true;
        lcNavigation.NavigateToView(NavigationConstants.PageKeysEnum.AdHocAnalysis, new List<object> { lcNParam });
    }

    #endregion private Methods
}
