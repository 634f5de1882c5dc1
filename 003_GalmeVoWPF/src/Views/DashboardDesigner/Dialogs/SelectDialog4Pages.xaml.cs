/*
 * Shows a list of name and alias pairs in a grid and returns the selected pair, with the title set
 * from the localized name of the action type. One of three SetData overloads fills Pages from
 * plain strings, from the project's pages or from method names, binds it to the grid and selects
 * the first row. GetData then reads whichever row is selected.
 */
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Presentation.MainPage;
using CalvoVia.Server;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using Syncfusion.UI.Xaml.Grid;

namespace GalmeVo.WPF.Views.DashboardDesigner.Dialogs;

public partial class SelectDialog4Pages : UserControl
{
    public class PagesClass
    {
        public string Name { get; set; }

        public string Alias { get; set; }
    }

    /// <summary>
    /// Orders pages by Name using the culture-sensitive string.Compare; only the project-page
    /// overload sorts.
    /// </summary>
    private class PageComparer : IComparer<PagesClass>
    {
        public int Compare(PagesClass x, PagesClass y)
        {
            if (x.Name == y.Name)
            {
                return 0;
            }

            return string.Compare(x.Name, y.Name);
        }
    }

    public List<PagesClass> Pages
    {
        get => pages;
        set => pages = value;
    }

    /// <summary>
    /// SetData never clears this list, so each call appends to any entries already present.
    /// </summary>
    private List<PagesClass> pages = [];

    private readonly EActionType eAction;

    public SelectDialog4Pages(EActionType eActionType)
    {
        InitializeComponent();
        eAction = eActionType;
        tbTitle.Text = CalvoVia.Functions.EnumUtils.FirstName(eActionType).GetLocalized();
    }

    /// <summary>
    /// Entries get an empty alias, and the second grid column is hidden because it would show
    /// nothing here.
    /// </summary>
    internal void SetData(List<string> liste)
    {
        foreach (string str in liste)
        {
            Pages.Add(new PagesClass { Name = str, Alias = string.Empty });
        }

        CtlDataGrid.ItemsSource = Pages;

        CtlDataGrid.SelectedIndex = 0;
        CtlDataGrid.Columns[1].IsHidden = true;
    }

    internal bool SetData(StarMainPage starMainPage)
    {
        foreach (CalvoVia.Project.PageContent pageContent in starMainPage.PresProject.PageContents)
        {
            // Pages whose name contains LAYOUT or TEMPLATE in any letter case are skipped, and for
            // SWITCHTOPAGE the page currently shown is skipped as well.
            if (!pageContent.PageName.ToUpper().Contains("LAYOUT") &&
                !pageContent.PageName.ToUpper().Contains("TEMPLATE"))
            {
                if (!(eAction == EActionType.SWITCHTOPAGE && starMainPage.ActPage.PresPage.PageName.Text == pageContent.PageName))
                {
                    Pages.Add(new PagesClass { Name = pageContent.PageName, Alias = pageContent.PageAlias });
                }
            }

        }

        // For CALLPAGE a @CURRENTPAGE entry is added before sorting, so the comparer places it
        // among the page names.
        if (eAction == EActionType.CALLPAGE)
        {
            Pages.Add(new PagesClass { Name = "@CURRENTPAGE", Alias = string.Empty });
        }

        // Returns false without binding the grid when nothing is left to choose, for example
        // SWITCHTOPAGE on a project whose only other pages are layouts.
        if (pages.Count == 0)
        {
            return false;
        }

        Pages.Sort(new PageComparer());

        CtlDataGrid.ItemsSource = Pages;

        CtlDataGrid.SelectedIndex = 0;

        return true;
    }

    internal void SetData(MethodInfo[] methods)
    {
        foreach (MethodInfo method in methods)
        {
            // Alias is left unset here, so GetData returns a null alias for these rows.
            Pages.Add(new PagesClass { Name = method.Name });
        }

        CtlDataGrid.ItemsSource = Pages;

        CtlDataGrid.SelectedIndex = 0;
        CtlDataGrid.Columns[1].IsHidden = true;
    }

    public (string name, string alias) GetData()
    {
        // Returns (null, null) when no row is selected.
        if (CtlDataGrid.SelectedItem is PagesClass item)
        {
            return (item.Name, item.Alias);
        }

        return (null, null);
    }

    private void CtlDataGrid_CellDoubleTapped(object sender, GridCellDoubleTappedEventArgs e)
    {
    }
}
