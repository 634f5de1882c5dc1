/*
 * Toggles project ownership through DashboardDesignerHelper. When the settings report that the
 * developer owns the project, Execute clears the checkout; otherwise it checks the project out.
 */
using VelnoNia;
using VelnoNia.PresInterfaces;
using System;
using GalmeVo.WPF.Helpers;

namespace GalmeVo.WPF.ViewModels.DashboardDesigner.Commands
{
    public class ToggleLockProjectCommand : ADesignerModeCommand
    {
        public ToggleLockProjectCommand(IStarSettings starSettings) : base(starSettings)
        {
        }

        public override void Execute(object parameter, object parameter2)
        {
        }

        /// <summary>
        /// Being async void, this returns to the caller at the first await, before the helper call
        /// finishes.
        /// </summary>
        public override async void Execute(object parameter)
        {
            if (_starSettings.DeveloperOwnsProject)
            {
                await DashboardDesignerHelper.ClearCheckOut();
            }
            else
            {
                await DashboardDesignerHelper.CheckOutProject();
            }
        }

    }
}
