using GalmeVo.WPF.Helpers;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Presentation.Controls;
using GalmeVo.WPF.Presentation.MainPage;
using VelnoNia;
using VelnoNia.PresInterfaces;
using System;
using System.Windows.Input;

namespace GalmeVo.WPF.ViewModels.DashboardDesigner.Commands
{
    /// <summary>
    /// A command that turns the designer mode on or off.
    /// </summary>
    public class ToggleDesignerModeCommand : ICommand
    {
        private readonly bool _userHasPermisson;
        private readonly IStarMainPage _mainPage;
        private readonly IDashboardDesignerViewControl _dashboardDesignerViewControl;


        /// <summary>
        /// Occurs when changes occur that affect whether or not the command should execute.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        public ToggleDesignerModeCommand(IDashboardDesignerViewControl dashboardDesignerViewControl, bool userHasPermisson, IStarMainPage mainPage)
        {
            if (dashboardDesignerViewControl == null)
            {
                throw new ArgumentNullException("dashboardDesignerViewControl");
            }
            _dashboardDesignerViewControl = dashboardDesignerViewControl;
            _userHasPermisson = userHasPermisson;
            _mainPage = mainPage;
            // Constructing the command clears the static change flags and the page's changed
            // objects, so creating a second instance discards pending change tracking.
            DashboardDesignerHelper.Changed = false;
            DashboardDesignerHelper.ChangedForCollaboration = false;
            // The main page may be null here, but CanExecute and Execute use it without a check,
            // so a null page only survives construction.
            _mainPage?.ResetObjectChanged();
        }

        /// <summary>
        /// Defines the method that determines whether the command can execute in its current state.
        /// </summary>
        /// <returns>
        /// true if this command can be executed; otherwise, false.
        /// </returns>
        /// <param name="parameter">Data used by the command.  If the command does not require data to be passed, this object can be set to null.
        ///                 </param>
        public bool CanExecute(object parameter)
        {
            var layoutPage = _mainPage.GetLayoutPage();
            // Disabled without permission and while the layout page is the active page.
            return _userHasPermisson && _mainPage.ActPage != layoutPage;
        }

        /// <summary>
        /// Defines the method to be called when the command is invoked.
        /// </summary>
        /// <param name="parameter">Data used by the command.  If the command does not require data to be passed, this object can be set to null.
        ///                 </param>
        public async void Execute(object parameter)
        {
            // The permission flag given at construction only gates CanExecute; the power-user role
            // is checked again against the server on every execution.
            if (await _mainPage.WcfConnector.IsPowerUser() && _dashboardDesignerViewControl is not null)
            {
                if (_dashboardDesignerViewControl.DashboardDesignerMode == EDesignerMode.Active)
                {
                    // Deactivating needs no checkout and removes the designer rectangle, which
                    // assumes the page is a StarMainPage.
                    _dashboardDesignerViewControl.DashboardDesignerMode = EDesignerMode.InActive;
                    ((StarMainPage)_mainPage).BuildPage.RemoveDesignerRectangle();
                }
                else
                {
                    // The checkout is awaited before the mode turns Active, so design mode is
                    // entered only after CheckOut completes without throwing.
                    await _dashboardDesignerViewControl.CheckOut();
                    _dashboardDesignerViewControl.DashboardDesignerMode = EDesignerMode.Active;
                    // The rectangle is drawn only for pages that do not use grid info.
                    if (!_mainPage.ActPage.PresPage.UseGridInfo)
                    {
                        ((StarMainPage)_mainPage).BuildPage.DrawDesgigerRectangle();
                    }
                }
            }
            else
            {
                // Reached both for non-power users and when the view control is null, so the
                // message may not match the cause.
                LanravanMessageBox.ShowInfo("NoPowerUserRole".GetLocalized());
            }
        }

        /// <summary>
        /// Shows or hides the designer toolbar.
        /// </summary>
        /// <param name="parameter"></param>
        public async void ExecuteToggleDesignerToolbar(object parameter)
        {
            if (await _mainPage.WcfConnector.IsPowerUser() && _dashboardDesignerViewControl is not null)
            {
                _dashboardDesignerViewControl.IsDashboardDesignerMenuVisible = !_dashboardDesignerViewControl.IsDashboardDesignerMenuVisible;
            }
            else
            {
                LanravanMessageBox.ShowInfo("NoPowerUserRole".GetLocalized());
            }
        }

        /// <summary>
        /// Invoke CanExecuteChanged
        /// </summary>
        public void InvokeCanExecuteChanged()
        {
            // Callers must raise this themselves when permission or the active page changes, since
            // CanExecute depends on both.
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
