/*
 * Routes the dashboard designer's page actions to a DashboardPagesTabViewModel and decides which
 * of them are enabled, choosing each by a string command parameter. CanExecute reads the tab view
 * model's current page name, a permission flag fixed at construction and
 * DashboardDesignerHelper.CopiedPage. Execute only forwards the call. When the designer events
 * raise PageChanged, or InvokeCanExecuteChanged is called, CanExecuteChanged fires so that bound
 * controls query CanExecute again.
 */
using System;
using System.Windows.Input;
using GalmeVo.WPF.Helpers;
using GalmeVo.WPF.ViewModels.DashboardDesigner.Commands;
using VelnoNia;

namespace GalmeVo.WPF.ViewModels.DashboardDesigner.Commands
{
    /// <summary>
    /// Execute pages commands
    /// </summary>
    public class ExecutePageCommand : ICommand
    {
        /// <summary>
        /// User has permission for create new page
        /// </summary>
        private readonly bool _userHasPermisson;

        /// <summary>
        /// Main star page
        /// </summary>
        private readonly IStarMainPage _mainPage;
        /// <summary>
        /// Dashboard desinger page view model
        /// </summary>
        private DashboardPagesTabViewModel _tabViewModel;


        /// <summary>
        /// canExecuteChanged
        /// </summary>
        public event EventHandler CanExecuteChanged;

        /// <inheritdoc />
        public ExecutePageCommand(IStarMainPage mainPage, DashboardPagesTabViewModel tabViewModelIn, bool userHasPermissonIn, DashboardDesignerEvents _dashboardEvents)
        {
            // The permission flag is read only here, so a change of rights after construction
            // needs a new command.
            _userHasPermisson = userHasPermissonIn;
            _mainPage = mainPage;
            _tabViewModel = tabViewModelIn;

            // The designer events keep a reference to this command through this handler for as
            // long as they live.
            _dashboardEvents.PageChanged +=  _dashboardEvents_PageChanged;
        }

        private void _dashboardEvents_PageChanged(object sender, EventArgs e)
        {
            // Forwards the page switch so that buttons re-check CanExecute against the newly
            // active page's name.
            CanExecuteChanged?.Invoke(sender, new EventArgs());
        }

        /// <inheritdoc />
        public bool CanExecute(object parameter)
        {
            var page = (IStarPage)_mainPage.GetLayoutPage();
            // A null or non-string parameter matches no case and falls through to the permission
            // flag below.
            switch (parameter as string)
            {
                case "RemovePage":
                    // The page name is upper-cased before the test, so "Layout1" becomes "LAYOUT1"
                    // and removal is disabled even with permission.
                    return (_userHasPermisson && (!_tabViewModel.PageName.ToUpper().Contains("LAYOUT")));
                case "SortByZIndex":
                    return (!_tabViewModel.PageName.ToUpper().Contains("LAYOUT"));
                case "PastePage":
                    // Pasting is enabled only after some page has been copied into the shared
                    // helper.
                    return DashboardDesignerHelper.CopiedPage != null;
                case "ImportPage":
                case "ShowInfoPage":
                    return true;
                case "DublicatePage":
                    return (!_tabViewModel.PageName.ToUpper().Contains("LAYOUT"));
                case "RenamePage":
                    return (!_tabViewModel.PageName.ToUpper().Contains("LAYOUT"));
            }
            // Covers CreateNewPage and any unlisted parameter: they are enabled exactly when the
            // user has permission.
            return _userHasPermisson;
        }

        /// <inheritdoc />
        public void Execute(object parameter)
        {
            // A null or unknown parameter does nothing.
            switch (parameter as string)
            {
                case "CreateNewPage":
                    // The parameter strings must match exactly, including the spelling
                    // "DublicatePage". A null tab view model makes every case a no-op.
                    _tabViewModel?.CreateNewPage(null);
                    break;
                case "RemovePage":
                    _tabViewModel?.RemovePage();
                    break;
                case "DublicatePage":
                    _tabViewModel?.DuplicatePage();
                    break;
                case "PastePage":
                    _tabViewModel?.PastePage();
                    break;
                case "ImportPage":
                    _tabViewModel?.ImportPage();
                    break;
                case "SortByZIndex":
                    _tabViewModel?.SortByZIndex();
                    break;
                case "RenamePage":
                    _tabViewModel?.RenamePage();
                    break;
                case "ShowInfoPage":
                    _tabViewModel?.ShowInfoAboutPage();
                    break;
            }
        }

        /// <summary>
        /// Can execute changed
        /// </summary>
        public void InvokeCanExecuteChanged()
        {
            // Unlike the page-change handler, this passes the command itself as sender.
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
