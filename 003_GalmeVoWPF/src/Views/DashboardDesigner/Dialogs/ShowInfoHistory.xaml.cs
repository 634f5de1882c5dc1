/*
 * Shows a dashboard's change history in a grid that starts out filtered to one page, and reports
 * which entry the user picked. The constructor binds the list, adds an equality filter for the
 * page name on the second column, and stores that name; the show-all checkbox removes or restores
 * that same filter. Selecting a row records its page, and CanExecute compares that page with the
 * stored one, so the caller's action is enabled only for entries of the current page. Tooltips are
 * built per row from the entry's kind of change, and CalculateHeight sizes the dialog from the
 * number of entries.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Views.DashboardDesigner.Other;
using CalvoVia.Controls;
using Syncfusion.Data;
using Syncfusion.UI.Xaml.Grid;

namespace GalmeVo.WPF.Views.DashboardDesigner.Dialogs;

public partial class ShowInfoHistory : UserControl
{
    /// <summary>
    /// The caller runs this delegate each time it needs an answer, so it reflects the current
    /// selection through CanExec rather than a stored flag.
    /// </summary>
    public Func<bool> CanExecute { get; private set; }

    private readonly string _pagename;
    /// <summary>
    /// Holds the page of the most recently selected history row and stays empty until a row is
    /// selected.
    /// </summary>
    private string selectedPage = string.Empty;

    private readonly List<DashboardHistory> _dashboardHistories;

    /// <summary>
    /// These field initializers run before the constructor body, so the labels are looked up once
    /// for each dialog instance.
    /// </summary>
    private string objectText = ResourceExtensions.GetLocalized("Object");
    private string methodeText = ResourceExtensions.GetLocalized("Methode");
    private string actionText = ResourceExtensions.GetLocalized("Action");

    public ShowInfoHistory(List<DashboardHistory> dashboardHistories, string pageName)
    {
        InitializeComponent();

        CtlDataGrid.ItemsSource = dashboardHistories;
        _dashboardHistories = dashboardHistories;
        // Column index 1 is the column filtered by page; this predicate hides entries from other
        // pages until the show-all checkbox clears it.
        CtlDataGrid.Columns[1].FilterPredicates.Add(new FilterPredicate
        {
            FilterType = FilterType.Equals,
            FilterValue = pageName
        });
        tbTitle.Text = ResourceExtensions.GetLocalized("ChangesOnThisPage") + " '" + pageName + "'";
        _pagename = pageName;
        CanExecute = () => { return CanExec(); };
    }

    private bool CanExec()
    {
        return _pagename.Equals(selectedPage);
    }

    public int GetData()
    {
        return CtlDataGrid.SelectedIndex;
    }

    private void ctlDataGrid_CellToolTipOpening(object sender, GridCellToolTipOpeningEventArgs e)
    {
        // Each branch replaces the tooltip only for its own kind of change; other kinds, and
        // ActionChange entries without server actions, keep the grid's default tooltip content.
        if (e.Record is DashboardHistory dashboardHistory)
            if (dashboardHistory.HistoryWork == DashboardHistoryWork.DelObject)
            {
                var stringText = ResourceExtensions.GetLocalized("DeletedValues");
                if (dashboardHistory.StarObjs != null)
                    foreach (var starObj in dashboardHistory.StarObjs)
                    {
                        stringText += $"\n{CalvoVia.Functions.EnumUtils.FirstName(starObj.PresObj.ObjectType)}: {starObj.PresObj.Name}";
                        if (dashboardHistory.RemovedActions != null)
                        {
                            // Counts the removed actions whose ObjName matches this object's name;
                            // for example, two matches append ' + (2 Actions)', and zero adds
                            // nothing.
                            var response = GetActionsFromObject(dashboardHistory.RemovedActions, starObj.PresObj.Name);
                            if (response > 0)
                                stringText += $" + ({response} Actions)";
                        }
                    }

                e.ToolTip.Content = stringText;
            }
            else if (dashboardHistory.HistoryWork == DashboardHistoryWork.ChangeObject)
            {
                // The header for moved objects is a fixed literal; each following line lists one
                // object's position and z-order.
                var resultInfo = "Verschoben";
                if (dashboardHistory.ObjectDatas != null)
                    foreach (var resultObject in dashboardHistory.ObjectDatas)
                        resultInfo += $"\n{resultObject.Name} Top:{resultObject.Top} Left:{resultObject.Left} ZIndex:{resultObject.ZIndex}";

                e.ToolTip.Content = resultInfo;
            }
            else if (dashboardHistory.HistoryWork == DashboardHistoryWork.RenameObject)
            {
                var toolTipText = ResourceExtensions.GetLocalized("LastModified");
                // The else below pairs with this null check, so the radio-button name and group
                // line appears only when there are no rename details.
                if (dashboardHistory.RenameExtends != null)
                    foreach (var renameExtend in dashboardHistory.RenameExtends)
                        if (string.IsNullOrEmpty(renameExtend.Uid))
                        {
                            // An entry without a Uid describes a method, so only its old method
                            // name is shown; entries with a Uid list the object and its action
                            // type.
                            toolTipText += "\n" + methodeText + ": " + renameExtend.MethodeOld;
                        }
                        else
                        {
                            toolTipText +=
                                $"\n{objectText}: '{renameExtend.ObjectName}' {actionText}: {CalvoVia.Functions.EnumUtils.FirstName(renameExtend.ActionType)}";
                        }
                else if (dashboardHistory.ObjectType == PresBaseObj.EObjectType.RadioButton)
                    toolTipText += "\nName: " + dashboardHistory.Name + " Group: " + dashboardHistory.RadioButtonGroupId;

                e.ToolTip.Content = toolTipText;
            }
            else if (dashboardHistory.HistoryWork == DashboardHistoryWork.ChangeDimOrSubset)
            {
                var historyINfo = ResourceExtensions.GetLocalized("LastModified");
                // The type and dimension are read without null checks.
                historyINfo += $"\n{objectText}: {dashboardHistory.Type.Name}\nStarDim: {dashboardHistory.StarDim.Caption}";

                e.ToolTip.Content = historyINfo;
            }
            else if (dashboardHistory.HistoryWork == DashboardHistoryWork.ActionChange)
            {
                if (dashboardHistory.ServerActions != null)
                {
                    var historyINfo = ResourceExtensions.GetLocalized("LastModified");
                    foreach (var serverAction in dashboardHistory.ServerActions)
                        historyINfo += $"\nAction: {CalvoVia.Functions.EnumUtils.FirstName(serverAction.ActionType)} {serverAction.Parameter} {serverAction.Parameter1}";

                    e.ToolTip.Content = historyINfo;
                }
            }
    }

    /// <summary>
    /// Uses string.Equals, which is an ordinal, case-sensitive match, and returns 0 for an empty
    /// list.
    /// </summary>
    private int GetActionsFromObject(List<RemovedAction> removedActions, string name)
    {
        var resultcounter = 0;
        foreach (var action in removedActions)
            if (action.ObjName.Equals(name))
                resultcounter++;
        return resultcounter;
    }

    /// <summary>
    /// Only a history entry updates selectedPage; when the selection is cleared, the previous page
    /// is kept, so CanExecute still reflects the last row chosen.
    /// </summary>
    private void CtlDataGrid_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
    {
        if (CtlDataGrid.SelectedItem is DashboardHistory dashboardHistory)
            selectedPage = dashboardHistory.Page;
    }

    /// <summary>
    /// Allows 28 units per entry plus 180, capped at 700. For example, 10 entries give 460, and 19
    /// entries give 712, which is clamped to 700.
    /// </summary>
    public int CalculateHeight()
    {
        var resultValue = _dashboardHistories.Count * 28 + 180;
        if (resultValue >= 700) return 700;
        return resultValue;
    }

    private void CbShowAll_Checked(object sender, RoutedEventArgs e)
    {
        CtlDataGrid.Columns[1].FilterPredicates.Clear();
    }

    private void CbShowAll_Unchecked(object sender, RoutedEventArgs e)
    {
        // Puts back the same page filter the constructor applied, using the stored page name.
        CtlDataGrid.Columns[1].FilterPredicates.Add(new FilterPredicate
        {
            FilterType = FilterType.Equals,
            FilterValue = _pagename
        });
    }
}
