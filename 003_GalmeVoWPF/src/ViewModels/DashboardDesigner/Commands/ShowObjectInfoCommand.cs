/*
 * Shows a read-only info dialog for the object wrapper passed as parameter, without using the
 * dialog's result.
 */
using GalmeVo.WPF.Helpers;
using GalmeVo.WPF.Views.DashboardDesigner.Dialogs;
using GalmeVo.WPF.Wiring;
using BelveRio.Infrastructure;
using VelnoNia.PresInterfaces;
using System;
using Unity;
using Microsoft.Win32.SafeHandles;

namespace GalmeVo.WPF.ViewModels.DashboardDesigner.Commands
{
    public class ShowObjectInfoCommand : ASelectedObjectsCommand, IDisposable
    {
        #region Private fields
        private readonly IDialogService _dialogService;
        #endregion

        #region Constructors
        public ShowObjectInfoCommand(IStarSettings starSettings, DashboardDesignerEvents designerEvents, DashboardDesignerSelectionManager selectionManager) : base(starSettings, designerEvents, selectionManager)
        {
            _dialogService = WpfContainerManager.Container.Resolve<IDialogService>();
        }
        #endregion

        #region Overrides of ASelectedObjectsCommand
        public override void Execute(object parameter, object parameter2)
        {
        }

        public override void Execute(object parameter)
        {
            // The direct cast throws for any other parameter type, and a null parameter fails when
            // StarObject is read.
            SimpleInfoDialog simpleInfoDialog = new SimpleInfoDialog(((StarObjectViewModelWrapper)parameter).StarObject);
            // The task is not awaited, so Execute returns without waiting for the dialog to close.
            _dialogService.ShowDialogWithResultAsync(new DialogPar
            {
                Content = simpleInfoDialog,
                DialogType = DialogType.Ok,
                Width = 500,
                Height = 500,
                CanDownSize = false,
                CanMaximize = false,
            }).ConfigureAwait(true);
        }
        #endregion

    }
}
