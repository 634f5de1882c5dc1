/*
 * Builds DialogWindow instances centred over an owner, sized as requested, and bound to a
 * DialogWindowViewModel whose button texts, flags, default button and result values come from the
 * arguments. Each overload follows the same order: create the window, lower MinHeight/MinWidth so
 * the requested size holds, wrap string content in a TextBlock where supported, then assign
 * ViewModel, which also sets DataContext. The wrapping has to happen before the view model is
 * built, because its constructor checks for TextBlock content to enable copying. The DialogPar
 * overload adds owner, resize and result options.
 */
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using GalmeVo.WPF.CommonControls.Helpers;
using BelveRio.Infrastructure;
using VelnoNia;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GalmeVo.WPF.CommonControls.Dialog
{
    public static class DialogHelper
    {
        /// <summary>
        /// The cancel text decides the layout. If it is non-empty, OK and cancel are both set up,
        /// and isDefaultOk picks which of them is the default. If it is null or empty, the view
        /// model gets cancelButtonVisible false, and OK spans three columns and is the default.
        /// canExecuteOkFunc drives OK's CanExecute, and no validation function is passed.
        /// </summary>
        public static DialogWindow GetDialogWindow(object view, string primaryButtonText, string cancelButtonText,
            double width, double height, Func<bool> canExecuteOkFunc = null,
            bool disableMaximizing = false, bool pmIgnoreCenterAlignment = false, bool isDefaultOk = false)
        {
            // Owner is the application's main window, which CenterOwner uses as the reference for
            // placement.
            var dialogWindow = new DialogWindow
            {
                Content = view, Owner = Application.Current.MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterOwner ,
                Height = height,
                Width = width
            };

            // WPF lets MinHeight win over Height, so a requested size below the minimum would be
            // enlarged. For example, height 150 with MinHeight 200 lowers MinHeight to 150, so the
            // window opens at 150.
            if (height < dialogWindow.MinHeight) dialogWindow.MinHeight = height;
            if (width < dialogWindow.MinWidth) dialogWindow.MinWidth = width;
            // A plain string becomes a wrapping TextBlock with 20-unit side margins. It is centred
            // unless pmIgnoreCenterAlignment puts it at the top left.
            if (dialogWindow.Content is string)
            {
                var text = dialogWindow.Content.ToString();
                var ha = HorizontalAlignment.Center;
                var va = VerticalAlignment.Center;
	            if (pmIgnoreCenterAlignment)
	            {
					ha = HorizontalAlignment.Left;
					va = VerticalAlignment.Top;
	            }
                var tb = new TextBlock {
                    Text = text,
                    TextWrapping = TextWrapping.Wrap ,
                    HorizontalAlignment = ha,
                    VerticalAlignment = va,
                    Margin = new Thickness(20,0,20,0)
                };
                dialogWindow.Content = tb;
            }
            if (!string.IsNullOrEmpty(cancelButtonText))
            {
                // OkButtonIsDefault and IsCancelDefault are set as opposites, so exactly one of
                // the two buttons is the default.
                dialogWindow.ViewModel = new DialogWindowViewModel(dialogWindow,
                    canExecuteOkFunc: canExecuteOkFunc, disableMaximizing: disableMaximizing)
                {
                    OkCommandText = primaryButtonText,
                    CancelCommandText = cancelButtonText,
                    OkButtonIsDefault = isDefaultOk ? true : false,
                    IsCancelDefault = !isDefaultOk
                };
            }
            else
            {
                dialogWindow.ViewModel = new DialogWindowViewModel(dialogWindow, cancelButtonVisible: false,
                    canExecuteOkFunc: canExecuteOkFunc, disableMaximizing: disableMaximizing)
                {
                    OkCommandText = primaryButtonText,
                    CancelCommandText = cancelButtonText,
                    OkButtonColumnSpan = 3,
                    OkButtonIsDefault = true
                };
            }
           
            return dialogWindow;
        }

        /// <summary>
        /// In this three-button overload, the secondary and cancel flags each follow from whether
        /// their text is non-empty. String content is not wrapped and no default button is set, so
        /// the view model keeps cancel as default and an OK span of 1.
        /// </summary>
        public static DialogWindow GetDialogWindow(object view, string primaryButtonText, string secondaryButtonText,  string cancelButtonText,
            double width, double height, Func<bool> canExecuteOkFunc = null,
            bool disableMaximizing = false)
        {
            var dialogWindow = new DialogWindow
            {
                Content = view,
                         Owner = Application.Current.MainWindow,
                         WindowStartupLocation = WindowStartupLocation.CenterOwner, Height = height, Width = width
            };

            if (height < dialogWindow.MinHeight) dialogWindow.MinHeight = height;
            if (width < dialogWindow.MinWidth) dialogWindow.MinWidth = width;
            dialogWindow.ViewModel = new DialogWindowViewModel(dialogWindow, secondaryButtonVisible: !string.IsNullOrEmpty(secondaryButtonText), cancelButtonVisible: !string.IsNullOrEmpty(cancelButtonText),
                canExecuteOkFunc: canExecuteOkFunc, disableMaximizing: disableMaximizing)
            {
                OkCommandText = primaryButtonText,
                SecondaryCommandText = secondaryButtonText,
                CancelCommandText = cancelButtonText
            };
            return dialogWindow;
        }

        /// <summary>
        /// In this OK-only overload, OK spans three columns and has no enable condition, and
        /// OkButtonIsDefault keeps the view model's default.
        /// </summary>
        public static DialogWindow GetDialogWindow(object view, string primaryButtonText, double width, double height,  bool disableMaximizing = false)
        {
            var dialogWindow = new DialogWindow
            {
                Content = view,
                         Owner = Application.Current.MainWindow,
                         WindowStartupLocation = WindowStartupLocation.CenterOwner, Height = height, Width = width
            };

            if (height < dialogWindow.MinHeight) dialogWindow.MinHeight = height;
            if (width < dialogWindow.MinWidth) dialogWindow.MinWidth = width;
            dialogWindow.ViewModel = new DialogWindowViewModel(dialogWindow, secondaryButtonVisible: false, cancelButtonVisible: false,
                canExecuteOkFunc: null, disableMaximizing: disableMaximizing)
            {
                OkCommandText = primaryButtonText,
                OkButtonColumnSpan = 3
            };
            return dialogWindow;
        }
        /// <summary>
        /// This works like the OK-only overload, but takes ResizeMode from the caller and never
        /// disables maximizing.
        /// </summary>
        public static DialogWindow GetDialogWindow(object view, string primaryButtonText, double width, double height, ResizeMode resizemode)
        {
            var dialogWindow = new DialogWindow
            {
                Content = view,
                Owner = Application.Current.MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Height = height,
                Width = width,
                ResizeMode = resizemode
            };

            if (height < dialogWindow.MinHeight) dialogWindow.MinHeight = height;
            if (width < dialogWindow.MinWidth) dialogWindow.MinWidth = width;
            dialogWindow.ViewModel = new DialogWindowViewModel(dialogWindow, secondaryButtonVisible: false, cancelButtonVisible: false,
                canExecuteOkFunc: null, disableMaximizing: false)
            {
                OkCommandText = primaryButtonText,
                OkButtonColumnSpan = 3
            };
            return dialogWindow;
        }
        /// <summary>
        /// Owner is par.Parent when that is a Window, and the main window otherwise. CanResize
        /// false gives NoResize, and CanMaximize is passed inverted as disableMaximizing.
        /// </summary>
        public static DialogWindow GetDialogWindow(DialogPar par)
        {
            var rm = ResizeMode.CanResize;
            if (!par.CanResize) rm = ResizeMode.NoResize;
            var w = Application.Current.MainWindow;
            if (par.Parent is Window) w = par.Parent as Window;
            var dialogWindow = new DialogWindow
            {
                Content = par.Content,
                 Owner = w,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Height = par.Height,
                Width = par.Width,
                ResizeMode = rm
            };

            // With CanDownSize false, the minimum equals the requested size, so the dialog cannot
            // be shrunk below it. The two checks that follow then change nothing, because the
            // values are equal.
            if (!par.CanDownSize)
            {
                dialogWindow.MinHeight = par.Height;
                dialogWindow.MinWidth = par.Width;
            }
            if (par.Height < dialogWindow.MinHeight) dialogWindow.MinHeight = par.Height;
            if (par.Width < dialogWindow.MinWidth) dialogWindow.MinWidth = par.Width;
            // Unlike the first overload, string content here is always centred.
            if (dialogWindow.Content is string)
            {
                var text = dialogWindow.Content.ToString();
                var ha = HorizontalAlignment.Center;
                var va = VerticalAlignment.Center;
                var tb = new TextBlock
                {
                    Text = text,
                    TextWrapping = TextWrapping.Wrap,
                    HorizontalAlignment = ha,
                    VerticalAlignment = va,
                    Margin = new Thickness(20, 0, 20, 0)
                };
                dialogWindow.Content = tb;
            }
            // The secondary text takes precedence, so a non-empty SecondaryButtonText selects the
            // first branch even when the cancel text is empty.
            var hasSecondaryButton = !string.IsNullOrEmpty(par.SecondaryButtonText);
            var hasCancelButton = !string.IsNullOrEmpty(par.CancelButtonText);
            if (hasSecondaryButton)
            {
                // The positional arguments are dialogButtonsVisible, secondaryButtonVisible and
                // cancelButtonVisible. Validate4OK is passed, so OK closes only when it returns
                // true, and both the secondary and cancel results come from par.
                dialogWindow.ViewModel = new DialogWindowViewModel(dialogWindow,  true, true, true,
                    canExecuteOkFunc: par.CanExecuteOkFunc, disableMaximizing: !par.CanMaximize, validate4ok: par.Validate4OK)
                {
                    OkCommandText = par.PrimaryButtonText,
                    CancelCommandText = par.CancelButtonText,
                    OkButtonIsDefault = par.IsOkButtonDefault,
                    IsCancelDefault = !par.IsOkButtonDefault,
                    SecondaryCommandText = par.SecondaryButtonText,
                    SecondaryButtonResult = par.SecondaryButtonResult,
                    CancelButtonResult = par.CancelButtonResult
                };
            }
            else if (hasCancelButton)
            {
                // This is the same as the branch above without the secondary button, so
                // SecondaryButtonResult keeps the view model's default.
                dialogWindow.ViewModel = new DialogWindowViewModel(dialogWindow, true, false, true,
                    canExecuteOkFunc: par.CanExecuteOkFunc, disableMaximizing: !par.CanMaximize, validate4ok: par.Validate4OK)
                {
                    OkCommandText = par.PrimaryButtonText,
                    CancelCommandText = par.CancelButtonText,
                    OkButtonIsDefault = par.IsOkButtonDefault,
                    IsCancelDefault = !par.IsOkButtonDefault,
                    CancelButtonResult = par.CancelButtonResult
                };
            }
            else
            {
                
                // This branch gives a single default OK spanning three columns. Validate4OK is not
                // passed, so OK closes without validation. CancelButtonResult is not copied, so
                // closing the window reports Cancel.
                dialogWindow.ViewModel = new DialogWindowViewModel(dialogWindow,  true, false, false,
                    canExecuteOkFunc: par.CanExecuteOkFunc, disableMaximizing: !par.CanMaximize)
                {
                    OkCommandText = par.PrimaryButtonText,
                    CancelCommandText = par.CancelButtonText,
                    OkButtonColumnSpan = 3,
                    OkButtonIsDefault = true
                };
            }

            return dialogWindow;
        }

        /// <summary>
        /// Copies the TextBlock text when C is released while either Ctrl key is down.
        /// SetDataObject with copy true keeps the text on the clipboard after the application
        /// exits. Other senders and other content are ignored.
        /// </summary>
        private static void Window_KeyUp(object sender, KeyEventArgs e)
        {
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {
                if (e.Key == Key.C)
                {
                    var win = sender as DialogWindow;
                    if (win != null)
                    {
                        var textBlock = win.Content as TextBlock;
                        if (textBlock != null)
                        {
                            Clipboard.Clear();
                            Clipboard.SetDataObject(textBlock.Text, true);
                        }
                    }
                }
            }
        }
    }
}
