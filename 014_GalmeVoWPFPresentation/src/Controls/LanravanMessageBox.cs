/*
 * Static helpers that show messages to the user by two routes. Info, error and warning notices,
 * the one-argument Show and NotYetImplemented build a DialogPar and pass it to an IDialogService.
 * The two-argument Show and Confirm call the WPF MessageBox directly. The dialog service is looked
 * up in the Unity container on first use and kept in a static field, so the container must be
 * ready before any service-based method runs. The service calls do not wait for the returned task.
 * Confirm is the only method here whose result reflects the button the user pressed.
 */
using BelveRio;
using BelveRio.Infrastructure;
using GalmeVo.WPF.Presentation.Helpers;
using Unity;
using System;
using System.Windows;

namespace GalmeVo.WPF.Presentation.Controls
{
    public static class LanravanMessageBox
    {
        /// <summary>
        /// Cached service; null until DialogService is first read.
        /// </summary>
        private static IDialogService _dialogService;

        private static IDialogService DialogService
        {
            get
            {
                // Resolved only on the first read; every later read returns the same instance.
                if (_dialogService == null)
                {
                    _dialogService = PresentationInstances.Container.Resolve<IDialogService>();
                }

                return _dialogService;
            }
        }

        public static void ShowInfo(string message)
        {
            // The returned task is not awaited, so ShowInfo returns once the dialog has been
            // requested. The dialog has an OK button and no icon, and cannot be maximized or
            // resized.
            DialogService.ShowDialogWithResultAsync(new DialogPar
            {
                Content = message,
                DialogType = DialogType.Ok,
                CanMaximize = false,
                CanResize = false,

            }).ConfigureAwait(true);
        }

        public static void ShowError(string message)
        {
            // Same as ShowInfo, with the exclamation icon added.
            DialogService.ShowDialogWithResultAsync(new DialogPar
            {
                Content = message,
                DialogType = DialogType.Ok,
                DialogIcon = DialogIcon.Exclamation,
                CanMaximize = false,
                CanResize = false,

            }).ConfigureAwait(true);
        }

        public static void ShowWarning(string message)
        {
            // Same as ShowInfo, with the warning icon added.
            DialogService.ShowDialogWithResultAsync(new DialogPar
            {
                Content = message,
                DialogType = DialogType.Ok,
                DialogIcon = DialogIcon.Warning,
                CanMaximize = false,
                CanResize = false,

            }).ConfigureAwait(true);
        }

        public static MessageBoxResult Show(string message)
        {
            // Cancel is returned in every case, whatever the user clicks.
            var result = MessageBoxResult.Cancel;
            // A null message shows nothing.
            if (message == null)
                return result;

            // Shown through the dialog service without waiting, so the user's choice never reaches
            // result.
            DialogService.ShowDialogWithResultAsync(new DialogPar
            {
                Content = message,
                DialogType = DialogType.Ok,
                DialogIcon = DialogIcon.Warning,
                CanMaximize = false,
                CanDownSize = false
            }).ConfigureAwait(true);
            
            return result;
        }

        public static MessageBoxResult Show(string message, string message2)
        {
            var result = MessageBoxResult.Cancel;
            if (message == null)
                return result;
            // A null title returns without showing anything; only an empty title gets the default
            // below.
            if (message2 == null)
                return result;

            if (string.IsNullOrEmpty(message2))
            {
                // An empty title is replaced by the product name followed by the version number.
                message2 = "LANRAVAN.starlight+ " + ClientVersion.StarLightVersionNo;
            }

            // The WPF MessageBox blocks until it is closed, and its result is not stored.
            MessageBox.Show(message, message2, MessageBoxButton.OK);
            
            return result;
        }

        public static bool Confirm(string message1In, string message2In)
        {
            string message = message1In;
            if (!string.IsNullOrEmpty(message2In))
            {
                // Example: ("Delete row?", "Cannot undo") shows "Delete row?" and "Cannot undo" on
                // two lines. A null or empty second part leaves the message unchanged.
                message += Environment.NewLine + message2In;
            }
            // True only for OK. Cancel, or closing the box, gives false.
            return (MessageBox.Show(message,
                                "LANRAVAN.starlight+" + ClientVersion.StarLightVersion,
                                MessageBoxButton.OKCancel) == MessageBoxResult.OK);
        }

        public static void NotYetImplemented(string function)
        {
            // The function name is appended to fixed English text that is not localized.
            DialogService.ShowDialogWithResultAsync(new DialogPar
            {
                Content = "This function is not yet implemented: " + function,
                DialogType = DialogType.Ok,
                CanMaximize = false,
                CanResize = false

            }).ConfigureAwait(true);
        }
    }
}
