/*
 * Shows dialogs asynchronously and reports the closing button as a DialogResult. Its inputs range
 * from a plain message to a view model with its view type, or a ready view object.
 */
using BelveRio.Infrastructure;
using System;
using System.ComponentModel;
using System.Threading.Tasks;

namespace BelveRio.Infrastructure
{
    public interface IDialogServiceBasic
    {
        /// <summary>
        /// With a single string argument, C# overload resolution picks this overload over the
        /// resourceKey one, because it prefers a candidate that needs no default arguments. Callers
        /// must pass defaultText to reach the resourceKey overload.
        /// </summary>
        Task<DialogResult> ShowContentDialogWithResultAsync(string msg);

        Task<DialogResult> ShowContentDialogWithResultAsync(string resourceKey, string defaultText = "");

        /// <summary>
        /// Three strings select this overload. A fourth string moves the call to the overload with
        /// a cancel button, and a fifth to the one that adds a secondary button.
        /// </summary>
        Task<DialogResult> ShowContentDialogWithResultAsync(string msg, string title, string primaryButtonText);

        Task<DialogResult> ShowContentDialogWithResultAsync(string msg, string title,
                                                    string primaryButtonText, string cancelButtonText,
                                                    double width = 500, double height = 300,
                                                    bool localize = false);

        Task<DialogResult> ShowContentDialogWithResultAsync(string msg, string title,
                                                    string primaryButtonText, string secondaryButtonText, string cancelButtonText,
                                                    double width = 500, double height = 300,
                                                    bool localize = false);

        Task<DialogResult> ShowInfoDialogWithResultAsync(string title, object view, string primaryButtonText, double width, double height);

        /// <summary>
        /// TView is supplied only as a type argument beside the view model. All the callbacks,
        /// including canExecuteOkFunc, default to null, and both flags default to false.
        /// </summary>
        Task<DialogResult> ShowContentDialogWithResultAsync<TView>(INotifyPropertyChanged viewModel,
            string primaryButtonText = "OK", string cancelButtonText = "Cancel", double width = 900, double height = 500,
            Action okPressed = null, Func<bool> okPressedFunc = null, Action cancelPressed = null,
            Func<bool> canExecuteOkFunc = null, bool disableMaximizing = false, bool isOkDefault = false);

        Task ShowContentDialogAsync<TView>(INotifyPropertyChanged viewModel);

        /// <summary>
        /// Both minimum sizes default to -1 when the caller gives none.
        /// </summary>
        Task<DialogResult> ShowDialogWithResultAsync(object view, string primaryButtonText, string cancelButtonText, double width, double height, Func<bool> canExecuteOkFunc = null, double minHeight = -1, double minWidht = -1);

        Task<DialogResult> ShowDialogWithResultAsync(object view, string title, string primaryButtonText, string cancelButtonText, double width, double height, Func<bool> canExecuteOkFunc = null);
        Task<DialogResult> ShowDialogWithResultAsync(DialogPar par);
    }
}
