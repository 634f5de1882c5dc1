/*
 * Shows modal and non-modal WPF dialog windows and reports how each one was closed as a
 * DialogResult, or as a bool for the content-only variant. Most public methods follow one pattern:
 * create a TaskCompletionSource, build a DialogWindow through DialogHelper or _CreateDialogWindow
 * inside a dispatcher helper call, wire Loaded, Closing and Closed handlers that talk to the
 * hosted view, call ShowDialog, then wait on the task before returning it. Only the first stored
 * result counts, so either the window's Closed handler or a view's InvokeCloseControl event can
 * decide the outcome. Exceptions during setup are logged and become eNone or false. The short
 * ShowContentDialogWithResultAsync overloads only fill in localized button texts and a 500 by 300
 * size before delegating to the seven-argument overload.
 */
using GalmeVo.WPF.CommonControls.Dialog;
using BelveRio.Infrastructure;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Unity;
using CommonControls = GalmeVo.WPF.CommonControls;
using System;
using GalmeVo.WPF.Localization;
using Localization = GalmeVo.WPF.Localization;
using System.Dynamic;
using System.Diagnostics;
using PrinoVia.Helpers;
using System.Linq;
using System.Threading.Tasks;
using MessageBoxImage = System.Windows.MessageBoxImage;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxResult = System.Windows.MessageBoxResult;
using WindowsMessageBox = System.Windows.MessageBox;
using MessageBoxIcon = VelnoNia.PresInterfaces.MessageBoxIcon;
using MessageBoxButtons = VelnoNia.PresInterfaces.MessageBoxButtons;
using System.Windows.Input;

namespace GalmeVo.WPF.Services
{
    /// <summary>
    /// Holds no per-dialog state, so every call builds its own window, handlers and completion
    /// source.
    /// </summary>
    public class DialogService : IDialogService
    {
        /// <summary>
        /// Every method except the DialogPar overload creates and shows its window through Run or
        /// RunAsync on this helper; the DialogPar overload runs on the calling thread.
        /// </summary>
        private readonly IDispatcherHelper _dispatcherHelper;
        /// <summary>
        /// Only the generic methods use the container, to resolve the view instance from their
        /// TView type argument.
        /// </summary>
        private readonly IUnityContainer _container;

        public DialogService(IDispatcherHelper dispatcherHelper, IUnityContainer container)
        {
            _dispatcherHelper = dispatcherHelper;
            _container = container;
        }
        /// <summary>
        /// Message-only form with an empty title, the localized "Accept" and "cancel" texts as
        /// buttons, and a fixed 500 by 300 size.
        /// </summary>
        public async Task<DialogResult> ShowContentDialogWithResultAsync(string msg)
        {
            // This completion source bridges the dispatcher call: RunAsync is awaited first, then
            // the result stored here is awaited and returned.
            TaskCompletionSource<DialogResult> completion = new TaskCompletionSource<DialogResult>();
            await _dispatcherHelper.RunAsync(async () =>
            {
                var workCompletion = await ShowContentDialogWithResultAsync(msg, "", Localization.ResourceExtensions.GetLocalized("Accept"), Localization.ResourceExtensions.GetLocalized("cancel"), 500, 300);

                // SetResult is used because only this lambda writes to this completion source, and
                // it runs only after the nested dialog has produced its result.
                completion.SetResult(workCompletion);
            });

            return await completion.Task;
        }
        /// <summary>
        /// Treats the first argument as a resource key. When the localized text is null, empty or
        /// whitespace, defaultText is shown instead; for example, if GetLocalized returns "" and
        /// defaultText is "Save?", the dialog shows "Save?". Buttons and size match the
        /// message-only form.
        /// </summary>
        public async Task<DialogResult> ShowContentDialogWithResultAsync(string resourceKey, string defaultText = "")
        {
            TaskCompletionSource<DialogResult> completion = new TaskCompletionSource<DialogResult>();
            await _dispatcherHelper.RunAsync(async () =>
            {
                string localized = Localization.ResourceExtensions.GetLocalized(resourceKey);
                var workCompletion = await ShowContentDialogWithResultAsync(string.IsNullOrWhiteSpace(localized) ? defaultText : localized, "", Localization.ResourceExtensions.GetLocalized("Accept"), Localization.ResourceExtensions.GetLocalized("cancel"), 500, 300);

                completion.SetResult(workCompletion);
            });

            return await completion.Task;
        }
        /// <summary>
        /// Like the message-only form, but the caller supplies the title and the primary button
        /// text; only the cancel text is localized here.
        /// </summary>
        public async Task<DialogResult> ShowContentDialogWithResultAsync(string msg, string title, string primaryButtonText)
        {
            TaskCompletionSource<DialogResult> completion = new TaskCompletionSource<DialogResult>();
            await _dispatcherHelper.RunAsync(async () =>
            {
                var workCompletion = await ShowContentDialogWithResultAsync(msg, title, primaryButtonText, Localization.ResourceExtensions.GetLocalized("cancel"), 500, 300);

                completion.SetResult(workCompletion);
            });

            return await completion.Task;
        }
        /// <summary>
        /// Core two-button message dialog. When localize is true, the message and both button texts
        /// go through GetLocalized, but the title is always used exactly as given. The method
        /// blocks on the completion task, so the task it returns is already complete.
        /// </summary>
        public Task<DialogResult> ShowContentDialogWithResultAsync(string msg, string title, string primaryButtonText, string cancelButtonText, double width, double height, bool localize = false)
        {
            TaskCompletionSource<DialogResult> completion = new TaskCompletionSource<DialogResult>();

            _dispatcherHelper.Run(() =>
            {
                // The window is created, wired and shown inside the dispatcher call. Any exception
                // thrown in this block is logged and becomes eNone instead of propagating to the
                // caller.
                try
                {
                    DialogWindow window = CommonControls.Dialog.DialogHelper.GetDialogWindow(localize ? msg.GetLocalized() : msg, localize ? primaryButtonText.GetLocalized() : primaryButtonText, localize ? cancelButtonText.GetLocalized() : cancelButtonText, width, height);
                    // Closed is the normal completion path: it publishes the view model's
                    // DialogResult and returns focus to the owner window. TrySetResult ignores the
                    // call if a result was already stored.
                    window.Closed += (pmSender, pmArgs) =>
                    {
                        completion.TrySetResult(window.ViewModel.DialogResult);

                        Window owner = window.Owner;
                        owner?.Focus();
                    };

                    // The title goes onto the window's view model after construction; it is not
                    // passed into GetDialogWindow here.
                    window.ViewModel.Title = title;

                    // ShowDialog is modal and returns only after the window has closed, so the
                    // Closed handler has already stored the result by the next line.
                    window.ShowDialog();
                    window.Focus();

                    // Finally we return the selected value.
                    return;
                }
                catch (Exception ex)
                {
                    Logger.Log(ex);

                    // Debugger.Break runs only when a debugger is attached; without one, only the
                    // log entry remains.
                    if (Debugger.IsAttached)
                    {
                        Debugger.Break();
                    }
                    // Reached only when setup or display throws. eNone tells the caller that no
                    // button choice was made.
                    completion.TrySetResult(DialogResult.eNone);
                }
            });

            // Blocks the calling thread until a result exists, so the task is already complete
            // when it is returned.
            completion.Task.Wait();
            return completion.Task;
        }
        /// <summary>
        /// Three-button version of the overload above. The added secondary button text is localized
        /// under the same localize flag; the Closed handling and the eNone fallback are unchanged.
        /// </summary>
        public Task<DialogResult> ShowContentDialogWithResultAsync(string msg, string title, string primaryButtonText, string secondaryButtonText, string cancelButtonText, double width, double height, bool localize = false)
        {
            TaskCompletionSource<DialogResult> completion = new TaskCompletionSource<DialogResult>();

            _dispatcherHelper.Run(() =>
            {
                try
                {
                    DialogWindow window = CommonControls.Dialog.DialogHelper.GetDialogWindow(localize ? msg.GetLocalized() : msg, localize ? primaryButtonText.GetLocalized() : primaryButtonText, localize ? secondaryButtonText.GetLocalized() : secondaryButtonText, localize ? cancelButtonText.GetLocalized() : cancelButtonText, width, height);
                    window.Closed += (pmSender, pmArgs) =>
                    {
                        completion.TrySetResult(window.ViewModel.DialogResult);

                        Window owner = window.Owner;
                        owner?.Focus();
                    };

                    window.ViewModel.Title = title;

                    window.ShowDialog();
                    window.Focus();

                    // Finally we return the selected value.
                    return;
                }
                catch (Exception ex)
                {
                    Logger.Log(ex);

                    if (Debugger.IsAttached)
                    {
                        Debugger.Break();
                    }
                    completion.TrySetResult(DialogResult.eNone);
                }
            });

            completion.Task.Wait();
            return completion.Task;
        }
        /// <summary>
        /// Hosts a view of type TView, resolved from the Unity container, with OK and cancel
        /// buttons. okPressed and cancelPressed run while the window closes with the matching
        /// result, and okPressedFunc returning true keeps the window open after OK.
        /// canExecuteOkFunc, disableMaximizing and isOkDefault are passed straight to DialogHelper.
        /// </summary>
        public Task<DialogResult> ShowContentDialogWithResultAsync<TView>(INotifyPropertyChanged viewModel, string primaryButtonText, string cancelButtonText, double width, double height, Action okPressed = null, Func<bool> okPressedFunc = null, Action cancelPressed = null, Func<bool> canExecuteOkFunc = null, bool disableMaximizing = false, bool isOkDefault = false)
        {
            TaskCompletionSource<DialogResult> completion = new TaskCompletionSource<DialogResult>();

            // Find the corresponding view and dataContext.
            _dispatcherHelper.Run(() =>
            {
                try
                {
                    // Build the view and set it in the window(?).
                    var view = _container.Resolve(typeof(TView));
                    // DataContext is bound only when the resolved view is a UserControl and a view
                    // model was given; otherwise it is not touched here.
                    if (view is UserControl v && viewModel != null)
                    {
                        v.DataContext = viewModel;
                    }

                    DialogWindow window = CommonControls.Dialog.DialogHelper.GetDialogWindow(view, primaryButtonText, cancelButtonText, width, height, canExecuteOkFunc, disableMaximizing, false, isOkDefault);
                    // Lets a view that implements INotifyAboutLoaded start its own work once the
                    // window has loaded.
                    window.Loaded += (sender, args) =>
                    {
                        if (view is INotifyAboutLoaded n && n is not null)
                        {
                            n.InvokeControlLoaded();
                        }
                    };
                    // Runs on every close attempt and can veto it through args.Cancel. The order
                    // of the checks below decides which callbacks run.
                    window.Closing += (sender, args) =>
                    {
                        if (view is INotifyAboutClosing n)
                        {
                            // A view can refuse an OK close. For example, if the result is eOK and
                            // CanCloseNotificationAction returns false, the close is cancelled,
                            // and the early return also skips CloseNotificationAction, okPressed
                            // and okPressedFunc.
                            if (window.ViewModel.DialogResult == DialogResult.eOK && !n.CanCloseNotificationAction())
                            {
                                args.Cancel = true;
                                return;
                            }

                            // The view learns the result before the caller's own callbacks run.
                            n.CloseNotificationAction?.Invoke(window.ViewModel.DialogResult);
                        }

                        // okPressed runs on every OK close attempt that gets this far, including
                        // one that okPressedFunc then cancels, so it can run more than once for a
                        // single dialog.
                        if (window.ViewModel.DialogResult == DialogResult.eOK)
                        {
                            okPressed?.Invoke();
                        }
                        if (window.ViewModel.DialogResult == DialogResult.eCancel)
                        {
                            cancelPressed?.Invoke();
                        }

                        // okPressedFunc is called only for eOK. A true return cancels the close
                        // and keeps the window open; false lets it close.
                        if (window.ViewModel.DialogResult == DialogResult.eOK && okPressedFunc is not null && okPressedFunc())
                        {
                            args.Cancel = true;
                        }
                    };
                    // After the window closes, the result is published, an IDisposable view is
                    // disposed, and the owner is refocused. The window view model is disposed
                    // last, after its DialogResult has been read.
                    window.Closed += (pmSender, pmArgs) =>
                    {
                        completion.TrySetResult(window.ViewModel.DialogResult);

                        if (view is IDisposable d && d is not null)
                        {
                            d.Dispose();
                        }

                        Window owner = window.Owner;
                        owner?.Focus();

                        window.ViewModel.Dispose();
                    };
                    // A view model that implements IClosableControl can end the dialog itself, and
                    // the event argument becomes the result.
                    if (viewModel != null)
                    {
                        if (viewModel is IClosableControl c)
                        {
                            c.InvokeCloseControl += (pmSender, pmArgs) =>
                            {
                                // Storing the result before Close makes this value win over the
                                // one the Closed handler reads, because TrySetResult keeps only
                                // the first result.
                                completion.TrySetResult(pmArgs);

                                if (view is IDisposable d && d is not null)
                                {
                                    d.Dispose();
                                }
                                window.Close();
                            };
                        }
                    }

                    // An IDialog view model supplies the window title; without one, no title is
                    // set here.
                    if (viewModel != null)
                    {
                        if (viewModel is IDialog d)
                        {
                            window.ViewModel.Title = d.Title;
                        }
                    }

                    // Blocks inside the dispatcher call until the window closes.
                    window.ShowDialog();
                    window.Focus();

                    // Finally we return the selected value.
                    return;
                }
                catch (Exception ex)
                {
                    Logger.Log(ex);

                    if (Debugger.IsAttached)
                    {
                        Debugger.Break();
                    }
                    completion.TrySetResult(DialogResult.eNone);
                }
            });

            // As in the other overloads, the caller waits for the result before receiving the
            // task.
            completion.Task.Wait();
            return completion.Task;
        }

        /// <summary>
        /// Shows a view of type TView without caller-supplied buttons or size. It completes with
        /// true once the window closes, or false if setup failed. Size and minimum size come from
        /// the view model when it implements ISize or IMinSize.
        /// </summary>
        public Task ShowContentDialogAsync<TView>(INotifyPropertyChanged viewModel)
        {
            TaskCompletionSource<bool> completion = new TaskCompletionSource<bool>();

            // Find the corresponding view and dataContext.
            _dispatcherHelper.Run(() =>
            {
                try
                {
                    // Build the view and set it in the window(?).
                    var view = _container.Resolve(typeof(TView));
                    if (view is UserControl v && viewModel != null)
                    {
                        v.DataContext = viewModel;
                    }

                    // The out values stay null unless the view model implements the matching
                    // interface. The out order is height, width, minHeight, minWidth, while
                    // _CreateDialogWindow takes width, height, minWidth, minHeight.
                    _CheckIfViewHasPredefinedSize(viewModel, out int? height, out int? width, out int? minHeight, out int? minWidth);
                    DialogWindow window = _CreateDialogWindow(width, height, minWidth, minHeight, view);

                    window.Loaded += (sender, args) =>
                    {
                        if (view is INotifyAboutLoaded n && n is not null)
                        {
                            n.InvokeControlLoaded();
                        }
                    };

                    // Only the view's own closing check runs here; this form has no OK or cancel
                    // callbacks.
                    window.Closing += (sender, args) =>
                    {
                        if (view is INotifyAboutClosing n)
                        {
                            if (window.ViewModel.DialogResult == DialogResult.eOK && !n.CanCloseNotificationAction())
                            {
                                args.Cancel = true;
                                return;
                            }

                            n.CloseNotificationAction?.Invoke(window.ViewModel.DialogResult);
                        }
                    };

                    // Completes with true whichever button closed the window; the dialog result
                    // itself is not reported.
                    window.Closed += (pmSender, pmArgs) =>
                    {
                        completion.TrySetResult(true);

                        if (view is IDisposable d && d is not null)
                        {
                            d.Dispose();
                        }

                        Window owner = window.Owner;
                        owner?.Focus();
                    };

                    // The handlers above read window.ViewModel only when they fire, so assigning
                    // it after wiring them still works. The title set below lands on this new view
                    // model.
                    window.ViewModel = new DialogWindowViewModel(window);


                    if (viewModel != null)
                    {
                        if (viewModel is IDialog d)
                        {
                            window.ViewModel.Title = d.Title;
                        }
                    }


                    // Closing from the view model through IClosableControl also completes with
                    // true, whatever the event argument is.
                    if (viewModel != null)
                    {
                        if (viewModel is IClosableControl c)
                        {
                            c.InvokeCloseControl += (pmSender, pmArgs) =>
                            {
                                completion.TrySetResult(true);
                                window.Close();
                            };
                        }
                    }

                    window.ShowDialog();
                    window.Focus();

                    // Finally we return the selected value.
                    return;
                }
                catch (Exception ex)
                {
                    Logger.Log(ex);

                    if (Debugger.IsAttached)
                    {
                        Debugger.Break();
                    }
                    // Failure during setup or display is reported as false.
                    completion.TrySetResult(false);
                }
            });

            completion.Task.Wait();
            return completion.Task;
        }
        /// <summary>
        /// Builds a plain DialogWindow owned by the application's main window. Any requested size
        /// larger than the primary monitor's working area is shrunk first.
        /// </summary>
        private static DialogWindow _CreateDialogWindow(int? width, int? height, int? minWidth, int? minHeight, object view)
        {
            // Ensure, that view port of the screen is not exceeded.
            CommonControls.Helpers.Monitor primaryMonitor = CommonControls.Helpers.Monitor.AllMonitors?.SingleOrDefault(x => x.IsPrimary);
            // SingleOrDefault gives null when AllMonitors is null or no monitor is primary, and
            // the clamping below is then skipped. It throws if more than one monitor reports
            // IsPrimary.
            if (primaryMonitor is not null)
            {
                // A comparison with a null size is false, so unset values stay null. An oversized
                // value becomes the working area minus a twentieth: a width of 2500 on a 1920-wide
                // area gives 1920 - 1920 / 20 = 1824.
                if (width > primaryMonitor.WorkingArea.Width)
                    width = (int)(primaryMonitor.WorkingArea.Width - primaryMonitor.WorkingArea.Width / 20);
                if (height > primaryMonitor.WorkingArea.Height)
                    height = (int)(primaryMonitor.WorkingArea.Height - primaryMonitor.WorkingArea.Height / 20);
                if (minWidth > primaryMonitor.WorkingArea.Width)
                    minWidth = (int)(primaryMonitor.WorkingArea.Width - primaryMonitor.WorkingArea.Width / 20);
                if (minHeight > primaryMonitor.WorkingArea.Height)
                    minHeight = (int)(primaryMonitor.WorkingArea.Height - primaryMonitor.WorkingArea.Height / 20);

            }


            DialogWindow window;
            // The window gets the given size and is centered on the screen only when both width
            // and height are known. If either is missing, both are ignored and the window is
            // centered on its owner.
            if (width != null && height != null)
            {
                window = new DialogWindow((int)width, (int)height)
                {
                    Content = view,
                    Owner = Application.Current.MainWindow,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen
                };
            }
            else
            {
                window = new DialogWindow
                {
                    Content = view,
                    Owner = Application.Current.MainWindow,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                };
            }

            // Minimum sizes apply whichever branch above created the window.
            if (minWidth != null)
                window.MinWidth = (double)minWidth;
            if (minHeight != null)
                window.MinHeight = (double)minHeight;
            return window;
        }
        /// <summary>
        /// Reads optional size hints from the view model. A null view model, or one that implements
        /// neither ISize nor IMinSize, leaves all four outputs null. The two interfaces are checked
        /// separately, so a view model can supply either or both.
        /// </summary>
        private void _CheckIfViewHasPredefinedSize(INotifyPropertyChanged viewModel, out int? height, out int? width, out int? minHeight, out int? minWidth)
        {
            width = null;
            height = null;
            minWidth = null;
            minHeight = null;

            if (viewModel is not null)
            {
                if (viewModel is ISize sizeView)
                {
                    width = sizeView.Width;
                    height = sizeView.Height;
                }
                if (viewModel is IMinSize minSizeView)
                {
                    minWidth = minSizeView.MinWidth;
                    minHeight = minSizeView.MinHeight;
                }
            }
        }

        /// <summary>
        /// Hosts an already built view object with OK and cancel buttons. Minimum sizes are applied
        /// only when positive, so the default -1 or a 0 leaves the window's minimum unchanged. The
        /// title comes from the view when it implements IDialog.
        /// </summary>
        public Task<DialogResult> ShowDialogWithResultAsync(object view, string primaryButtonText, string cancelButtonText, double width, double height, Func<bool> canExecuteOkFunc = null, double minHeight = -1, double minWidth = -1)
        {
            TaskCompletionSource<DialogResult> completion = new TaskCompletionSource<DialogResult>();

            _dispatcherHelper.Run(() =>
            {
                try
                {
                    DialogWindow window = CommonControls.Dialog.DialogHelper.GetDialogWindow(view, primaryButtonText, cancelButtonText, width, height, canExecuteOkFunc);
                    if (minHeight > 0)
                    {
                        window.MinHeight = minHeight;
                    }
                    if (minWidth > 0)
                    {
                        window.MinWidth = minWidth;
                    }

                    window.Loaded += (sender, args) =>
                    {
                        if (view is INotifyAboutLoaded n && n is not null)
                        {
                            n.InvokeControlLoaded();
                        }
                    };
                    // Only the view's INotifyAboutClosing check can veto the close; this overload
                    // has no OK or cancel callbacks.
                    window.Closing += (sender, args) =>
                    {
                        if (view is INotifyAboutClosing n)
                        {
                            if (window.ViewModel.DialogResult == DialogResult.eOK && !n.CanCloseNotificationAction())
                            {
                                args.Cancel = true;
                                return;
                            }

                            n.CloseNotificationAction?.Invoke(window.ViewModel.DialogResult);
                        }
                    };
                    // Unlike the generic overload, this handler does not dispose the view; the
                    // window view model is disposed after its result is read.
                    window.Closed += (pmSender, pmArgs) =>
                    {
                        completion.TrySetResult(window.ViewModel.DialogResult);

                        Window owner = window.Owner;
                        owner?.Focus();

                        window.ViewModel.Dispose();
                    };

                    // Here the view itself, not a separate view model, may implement
                    // IClosableControl. Its event argument becomes the result ahead of the Closed
                    // handler's value.
                    if (view is not null)
                    {
                        if (view is IClosableControl c)
                        {
                            c.InvokeCloseControl += (pmSender, pmArgs) =>
                            {
                                completion.TrySetResult(pmArgs);
                                window.Close();
                            };
                        }
                    }

                    if (view is not null)
                    {
                        if (view is IDialog d)
                        {
                            window.ViewModel.Title = d.Title;
                        }
                    }

                    window.ShowDialog();
                    window.Focus();

                    // Finally we return the selected value.
                    return;
                }
                catch (Exception ex)
                {
                    Logger.Log(ex);

                    if (Debugger.IsAttached)
                    {
                        Debugger.Break();
                    }
                    completion.TrySetResult(DialogResult.eNone);
                }
            });

            completion.Task.Wait();
            return completion.Task;
        }

        /// <summary>
        /// Same flow as the overload above, but with an explicit title and no minimum sizes. The
        /// given title is used even if the view implements IDialog.
        /// </summary>
        public Task<DialogResult> ShowDialogWithResultAsync(object view, string title, string primaryButtonText, string cancelButtonText, double width, double height, Func<bool> canExecuteOkFunc = null)
        {
            TaskCompletionSource<DialogResult> completion = new TaskCompletionSource<DialogResult>();

            _dispatcherHelper.Run(() =>
            {
                try
                {
                    DialogWindow window = CommonControls.Dialog.DialogHelper.GetDialogWindow(view, primaryButtonText, cancelButtonText, width, height, canExecuteOkFunc);
                    window.Loaded += (sender, args) =>
                    {
                        if (view is INotifyAboutLoaded n && n is not null)
                        {
                            n.InvokeControlLoaded();
                        }
                    };
                    window.Closing += (sender, args) =>
                    {
                        if (view is INotifyAboutClosing n)
                        {
                            if (window.ViewModel.DialogResult == DialogResult.eOK && !n.CanCloseNotificationAction())
                            {
                                args.Cancel = true;
                                return;
                            }

                            n.CloseNotificationAction?.Invoke(window.ViewModel.DialogResult);
                        }
                    };
                    window.Closed += (pmSender, pmArgs) =>
                    {
                        completion.TrySetResult(window.ViewModel.DialogResult);

                        Window owner = window.Owner;
                        owner?.Focus();

                        window.ViewModel.Dispose();
                    };

                    if (view is not null)
                    {
                        if (view is IClosableControl c)
                        {
                            c.InvokeCloseControl += (pmSender, pmArgs) =>
                            {
                                completion.TrySetResult(pmArgs);
                                window.Close();
                            };
                        }
                    }

                    window.ViewModel.Title = title;

                    window.ShowDialog();
                    window.Focus();

                    // Finally we return the selected value.
                    return;
                }
                catch (Exception ex)
                {
                    Logger.Log(ex);

                    if (Debugger.IsAttached)
                    {
                        Debugger.Break();
                    }
                    completion.TrySetResult(DialogResult.eNone);
                }
            });

            completion.Task.Wait();
            return completion.Task;
        }

        /// <summary>
        /// Shows the views of different height and width with ONLY one OK button and no separator ...  because it contains the table, messages, messagages boxes...
        /// </summary>
        public Task<DialogResult> ShowInfoDialogWithResultAsync(string title, object view, string primaryButtonText, double width, double height)
        {
            // Single-button window with NoResize. The result flow matches the other overloads that
            // host a view, but this one does not dispose the window view model on close.
            TaskCompletionSource<DialogResult> completion = new TaskCompletionSource<DialogResult>();

            _dispatcherHelper.Run(() =>
            {
                try
                {
                    DialogWindow window = CommonControls.Dialog.DialogHelper.GetDialogWindow(view, primaryButtonText, width, height, System.Windows.ResizeMode.NoResize);
                    window.Loaded += (sender, args) =>
                    {
                        if (view is INotifyAboutLoaded n && n is not null)
                        {
                            n.InvokeControlLoaded();
                        }
                    };
                    window.Closing += (sender, args) =>
                    {
                        if (view is INotifyAboutClosing n)
                        {
                            if (window.ViewModel.DialogResult == DialogResult.eOK && !n.CanCloseNotificationAction())
                            {
                                args.Cancel = true;
                                return;
                            }

                            n.CloseNotificationAction?.Invoke(window.ViewModel.DialogResult);
                        }
                    };
                    // Here Closed only publishes the result and refocuses the owner.
                    window.Closed += (pmSender, pmArgs) =>
                    {
                        completion.TrySetResult(window.ViewModel.DialogResult);

                        Window owner = window.Owner;
                        owner?.Focus();
                    };

                    if (view is not null)
                    {
                        if (view is IClosableControl c)
                        {
                            c.InvokeCloseControl += (pmSender, pmArgs) =>
                            {
                                completion.TrySetResult(pmArgs);
                                window.Close();
                            };
                        }
                    }

                    window.ViewModel.Title = title;

                    window.ShowDialog();
                    window.Focus();

                    // Finally we return the selected value.
                    return;
                }
                catch (Exception ex)
                {
                    Logger.Log(ex);

                    if (Debugger.IsAttached)
                    {
                        Debugger.Break();
                    }
                    completion.TrySetResult(DialogResult.eNone);
                }
            });

            completion.Task.Wait();
            return completion.Task;
        }

        /// <summary>
        /// Shows a plain message with one button and waits for it to close; the dialog result is
        /// not returned. An empty cancel text is passed to DialogHelper, and
        /// pmIgnoreCenterAlignment is forwarded as its last argument.
        /// </summary>
        public async Task ShowInfoDialogAsync(string msg, string okButton = "OK", string defaultTitle = "LANRAVAN.starlight+", double width = 500, double height = 300, bool pmIgnoreCenterAlignment = false)
        {
            TaskCompletionSource<DialogResult> completion = new TaskCompletionSource<DialogResult>();
            // RunAsync is awaited with a synchronous lambda, and the completion task is then
            // waited on before the method finishes.
            await _dispatcherHelper.RunAsync(() =>
            {
                try
                {
                    DialogWindow window = CommonControls.Dialog.DialogHelper.GetDialogWindow(msg, okButton, string.Empty, width, height, null, false, pmIgnoreCenterAlignment);
                    window.ViewModel.Title = defaultTitle;
                    window.Closed += (pmSender, pmArgs) =>
                    {
                        completion.TrySetResult(window.ViewModel.DialogResult);

                        Window owner = window.Owner;
                        owner?.Focus();
                    };
                    window.ShowDialog();
                    window.Focus();

                    // Finally we return the selected value.
                    return;
                }
                catch (Exception ex)
                {
                    Logger.Log(ex);

                    if (Debugger.IsAttached)
                    {
                        Debugger.Break();
                    }
                    completion.TrySetResult(DialogResult.eNone);
                }
            });

            // Blocks until the Closed handler or the catch block has stored a result.
            completion.Task.Wait();
        }

        /// <summary>
        /// Shows the views of different height and width with OK and CANCEL buttons
        /// </summary>
        public Task<DialogResult> ShowDialogWithResultAsync(DialogPar par)
        {
            // Unlike the other overloads, this one runs on the calling thread without the
            // dispatcher helper and takes every setting from par. When par asks for a non-modal
            // window, the returned task is still pending when the method returns.
            TaskCompletionSource<DialogResult> completion = new TaskCompletionSource<DialogResult>();

            // A par that is already marked as localized is used as is, so its texts are localized
            // only once.
            if (par.IsLocalized == false)
            {
                par.Localize();
            }

            // Setting OverrideCursor to null removes any application-wide cursor override, so the
            // normal pointer shows while the dialog is up.
            Mouse.OverrideCursor = null;
            try
            {
                DialogWindow window = CommonControls.Dialog.DialogHelper.GetDialogWindow(par);
                window.ShowInTaskbar = par.ShowInTaskbar;

                // in the case of showing the processes screen, the user can think, that the app is in the idle mode
                if (par.ShowCenterScreen == true)
                {
                    window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                }

                // Gives the window back through par so the caller can reach it. This matters for a
                // non-modal window, because the method returns before that window closes.
                par.ResultWindow = window;

                window.Loaded += (sender, args) =>
                {
                    if (par.Content is INotifyAboutLoaded n && n is not null)
                    {
                        n.InvokeControlLoaded();
                    }
                };
                // Uses the same veto order as the generic content overload but has no OK action:
                // CancelPressed runs on eCancel, and OkPressedFunc returning true keeps the window
                // open after OK.
                window.Closing += (sender, args) =>
                {
                    if (par.Content is INotifyAboutClosing n)
                    {
                        if (window.ViewModel.DialogResult == DialogResult.eOK && !n.CanCloseNotificationAction())
                        {
                            args.Cancel = true;
                            return;
                        }

                        n.CloseNotificationAction?.Invoke(window.ViewModel.DialogResult);
                    }

                    if (window.ViewModel.DialogResult == DialogResult.eCancel)
                    {
                        par.CancelPressed?.Invoke();
                    }

                    if (window.ViewModel.DialogResult == DialogResult.eOK && par.OkPressedFunc is not null && par.OkPressedFunc())
                    {
                        args.Cancel = true;
                    }
                };
                window.Closed += (pmSender, pmArgs) =>
                {
                    completion.TrySetResult(window.ViewModel.DialogResult);

                    Window owner = window.Owner;
                    owner?.Focus();

                    // The window view model is disposed only after its DialogResult has been
                    // stored.
                    window.ViewModel.Dispose();
                };

                if (par.Content is not null)
                {
                    if (par.Content is IClosableControl c)
                    {
                        c.InvokeCloseControl += (pmSender, pmArgs) =>
                        {
                            completion.TrySetResult(pmArgs);
                            window.Close();
                        };
                    }
                }

                // Sets at most one icon flag; eNone or any other value sets none of them here.
                if (par.DialogIcon == DialogIcon.eError)
                {
                    window.ViewModel.ErrorIconVisible = true;
                }
                else if (par.DialogIcon == DialogIcon.eInfo)
                {
                    window.ViewModel.InfoIconVisible = true;
                }
                else if (par.DialogIcon == DialogIcon.eQuestion)
                {
                    window.ViewModel.QuestionIconVisible = true;
                }

                // To discover, if dialog has to change the vertical alignment
                if (window.Content is TextBlock txtContent)
                {
                    // With an icon shown, text content starts 80 units in from the left edge.
                    if (par.DialogIcon != DialogIcon.eNone)
                    {
                        txtContent.Margin = new Thickness(80, 0, 0, 0);
                    }
                }
                else
                {
                    // For content other than text, cancel is never the default button. OK is
                    // switched off as default unless par.IsOkButtonDefault is true, in which case
                    // it is left as it was.
                    window.ViewModel.IsCancelDefault = false;
                    if (par.IsOkButtonDefault == false)
                        window.ViewModel.OkButtonIsDefault = false;
                }

                // Title and size come from par and are set on the window view model after the
                // content-specific changes.
                window.ViewModel.Title = par.Title;
                window.ViewModel.Width = par.Width;
                window.ViewModel.Height = par.Height;

                // Show returns at once, and the task completes later from Closed or
                // InvokeCloseControl. ShowDialog blocks until the window has closed.
                if (par.ShowNotModal == true)
                {
                    window.Show();
                }
                else
                {
                    window.ShowDialog();
                }

                window.Focus();
            }
            catch (Exception ex)
            {
                Logger.Log(ex);

                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
                completion.TrySetResult(DialogResult.eNone);
            }

            completion.Task.ConfigureAwait(true);
            return completion.Task;
        }

        /// <summary>
        /// Converts the presentation MessageBoxIcon to WPF's MessageBoxImage. Exclamation and Hand
        /// both become Warning, and None or any unlisted value becomes Information.
        /// </summary>
        private static MessageBoxImage MapDialogIconType(MessageBoxIcon iconType)
        {
            switch (iconType)
            {
                case MessageBoxIcon.Asterisk:
                    return MessageBoxImage.Information;
                case MessageBoxIcon.Question:
                    return MessageBoxImage.Question;
                case MessageBoxIcon.Exclamation:
                    return MessageBoxImage.Warning;
                case MessageBoxIcon.Hand:
                    return MessageBoxImage.Warning;
                case MessageBoxIcon.None:
                default:
                    return MessageBoxImage.Information;
            }
        }

        /// <summary>
        /// Picks a glyph code string for each icon. Asterisk, None and any unlisted value share one
        /// code; the other icons each get their own.
        /// </summary>
        private static string MapDialogIconGlyph(MessageBoxIcon iconType)
        {
            switch (iconType)
            {
                case MessageBoxIcon.Asterisk:
                    return "F13F";
                case MessageBoxIcon.Question:
                    return "F142";
                case MessageBoxIcon.Exclamation:
                    return "F13B";
                case MessageBoxIcon.Hand:
                    return "E7BA";
                case MessageBoxIcon.None:
                default:
                    return "F13F";
            }
        }

        /// <summary>
        /// Maps the presentation button set to WPF's MessageBoxButton one to one, falling back to
        /// OK for any unlisted value.
        /// </summary>
        private static MessageBoxButton MapDialogButtonsType(MessageBoxButtons buttons)
        {
            switch (buttons)
            {
                case MessageBoxButtons.OK:
                    return MessageBoxButton.OK;
                case MessageBoxButtons.OKCancel:
                    return MessageBoxButton.OKCancel;
                case MessageBoxButtons.YesNo:
                    return MessageBoxButton.YesNo;
                case MessageBoxButtons.YesNoCancel:
                    return MessageBoxButton.YesNoCancel;
                default:
                    return MessageBoxButton.OK;
            }
        }

        /// <summary>
        /// Converts a WPF MessageBoxResult into this service's DialogResult. OK and Yes both give
        /// eOK, No gives eYesNoCancel, and any value outside the five listed throws
        /// NotImplementedException.
        /// </summary>
        private DialogResult MapToDialogResult(MessageBoxResult result)
        {
            switch (result)
            {
                case MessageBoxResult.OK:
                    return DialogResult.eOK;
                case MessageBoxResult.Cancel:
                    return DialogResult.eCancel;
                case MessageBoxResult.No:
                    return DialogResult.eYesNoCancel;
                case MessageBoxResult.Yes:
                    return DialogResult.eOK;
                case MessageBoxResult.None:
                    return DialogResult.eNone;
                default:
                    throw new NotImplementedException("Other results not mapped");
            }
        }
    }
}
