/*
 * Asks the user to confirm before the main window closes, from its top bar. On close, an optional
 * async handler is awaited first. Then a confirmation dialog's result is awaited: either the task
 * already held in Dialog, or a newly shown localized dialog. Closing proceeds only when that
 * result is OK. The instance disposes itself when the dispatcher helper raises ShuttingDown, after
 * unsubscribing.
 */
using GalmeVo.WPF.Localization;
using System.Windows;

using BelveRio.Infrastructure;

using GalmeVo.WPF.StaticHelpers;
using GalmeVo.WPF.Wiring;
using Unity;

#region Optional
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
#endregion

using Microsoft.VisualStudio.Threading;

namespace GalmeVo.WPF.ViewModels
{
    public class MainWindowTopBarViewModel : TopBarWindowViewModel, IDisposable
    {
        /// <summary>
        /// Awaited before the dialog is read in OnWindowClose, so a handler can run first or set
        /// Dialog.
        /// </summary>
        public AsyncEventHandler<EventArgs>? OnCloseDialogOpenning;

        private readonly IDialogService _dialogService;
        private readonly IDispatcherHelper _dispatcherHelper;
        
        private readonly SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);
        private bool rtDisposed = false;

        public MainWindowTopBarViewModel(Window window) : base(window)
        {
            _dialogService = WpfContainerManager.Container.Resolve<IDialogService>();
            _dispatcherHelper = WpfContainerManager.Container.Resolve<IDispatcherHelper>();
            
            if (_dispatcherHelper != null)
            {
                _dispatcherHelper.ShuttingDown += _dispatcherHelper_ShuttingDown;
            }
        }

        public Task<DialogResult> Dialog { get; set; }
        /// <summary>
        /// When Dialog is null, the localized dialog is shown here, before the returned delegate is
        /// invoked; the delegate only hands back that task.
        /// </summary>
        public Func<Task<DialogResult>> GetDialog()
        {
            if (Dialog is not null)
            {
                return new Func<Task<DialogResult>>(() => Dialog);
            }

            string topic = "CloseConfirmation".GetLocalized();
            string content = "ApplicationAboutToClose".GetLocalized();
            string OkLabel = "ProceedClosing".GetLocalized();
            string CancelLabel = "cancel".GetLocalized();

            var res = _dialogService.ShowContentDialogWithResultAsync(content, topic, OkLabel, CancelLabel, 600, 200, false);

            return new Func<Task<DialogResult>>(() => res);
        }
        
        public override async Task<bool> OnWindowClose()
        {

            if (OnCloseDialogOpenning is not null)
            {
                await OnCloseDialogOpenning.Invoke(this, EventArgs.Empty);
            }

            // Any result other than OK, such as cancel, keeps the window open.
            var res = await GetDialog()();
            // Clearing Dialog makes the next close show a new dialog instead of reusing a finished
            // task.
            Dialog = null;

            //Show confirmation dialog and proceed closing of the window
            return (res == DialogResult.OK);
        }

        private void _dispatcherHelper_ShuttingDown(object? sender, EventArgs e)
        {
            // Detaching first stops a later ShuttingDown event from reaching this instance again.
            _dispatcherHelper.ShuttingDown -= _dispatcherHelper_ShuttingDown;
            Dispose();
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool pmDisposing)
        {
            // Makes repeated Dispose calls, from shutdown and from an owner, do nothing.
            if (rtDisposed) return;

            if (pmDisposing)
            {
                rtHandle.Dispose();
                // Only a completed task is disposed; a pending dialog task is left as is.
                if (Dialog?.IsCompleted == true) Dialog.Dispose();
            }

            rtDisposed = true;
        }
        #endregion
    }
}
