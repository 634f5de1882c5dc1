/*
 * Attached properties that send a window's closing through a view-model command and let the
 * view-model close the window by writing a value. Setting Command, on a window or on an element
 * inside one, hooks that window's Closing event. OnClosing then passes the current CloseRequest to
 * the command and cancels the close when CanExecute is false. The element holding Command is
 * stored on the window so OnClosing can read the command back from it. Writing CloseRequest closes
 * the window, first setting DialogResult on owned windows.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using GalmeVo.WPF.StaticHelpers;

namespace GalmeVo.WPF.Behaviors
{
    public static class WindowCloseCommandBehaviour
    {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.RegisterAttached("Command", typeof(ICommand),
                typeof(WindowCloseCommandBehaviour), new UIPropertyMetadata(null, OnCommandChanged));

        /// <summary>
        /// Defaults to a new object rather than null. The first non-null value written is therefore
        /// only cleared to null by OnCloseRequestChanged, and the next one closes the window.
        /// </summary>
        public static readonly DependencyProperty CloseRequestProperty =
            DependencyProperty.RegisterAttached("CloseRequest", typeof(object),
                typeof(WindowCloseCommandBehaviour), new FrameworkPropertyMetadata(new object(), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnCloseRequestChanged));

        public static readonly DependencyProperty GetOriginalControlProperty =
            DependencyProperty.RegisterAttached("GetOriginalControl", typeof(DependencyObject),
                typeof(WindowCloseCommandBehaviour), new UIPropertyMetadata(null));

        public static ICommand GetCommand(DependencyObject o)
        {
            return (ICommand)o.GetValue(CommandProperty);
        }

        public static void SetCommand(DependencyObject o, ICommand value)
        {
            o.SetValue(CommandProperty, value);
        }

        public static object GetCloseRequest(DependencyObject o)
        {
            return o.GetValue(CloseRequestProperty);
        }

        public static void SetCloseRequest(DependencyObject o, object value)
        {
            o.SetValue(CloseRequestProperty, value);
        }

        private static void OnCommandChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is Window window)
            {
                SetOnClosing(sender, e, window);
            }
            else
            {
                (sender as FrameworkElement).Loaded += (s, arg) =>
                {
                    var ownerWindow = (sender as Window) ?? VisualTreeHelpers.FindParent<Window>(sender);
                    SetOnClosing(sender, e, ownerWindow);
                };
            }
        }

        private static void SetOnClosing(DependencyObject sender, DependencyPropertyChangedEventArgs e, Window window)
        {
            SetOriginalControl(window, sender);
            // Removing the handler first keeps at most one handler per window when Command changes
            // more than once. A null command leaves it removed.
            window.Closing -= OnClosing;
            if (e.NewValue is ICommand)
                window.Closing += OnClosing;
        }

        private static void OnClosing(object sender, CancelEventArgs e)
        {
            var dependencyWindow = (DependencyObject)GetOriginalControl((Window)sender);
            ICommand command = GetCommand(dependencyWindow);
            if (command == null) return;
            var parameter = GetCloseRequest(dependencyWindow);
            if (command.CanExecute(parameter))
                command.Execute(parameter);
            else
                e.Cancel = true;
        }

        private static void OnCloseRequestChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Only a change from null to non-null closes the window. A non-null value replacing
            // another non-null value is reset to null below, which arms the next write. Clearing
            // Command first unhooks Closing on a window and makes OnClosing find no command, so
            // the command cannot veto this close.
            if (e.OldValue == null && e.NewValue != null)
            {
                var val = (bool?)e.NewValue;

                // Disable Closing event.
                sender.SetValue(CommandProperty, null);

                var window = (sender as Window) ?? VisualTreeHelpers.FindParent<Window>(sender);
                // if sender window has parent window and was shown as a dialog, set dialog result.
                if (window?.Owner != null && window?.DialogResult != val)
                {
                    // WPF throws InvalidOperationException when DialogResult is set on a window
                    // not shown with ShowDialog. On a dialog, setting it already closes the
                    // window.
                    try
                    {
                        window.DialogResult = val;
                    }
                    catch (InvalidOperationException)
                    {
                        // Window was not shown as a dialog; it is closed below.
                    }
                }

                window?.Close();
            }
            else if (e.NewValue != null)
            {
                sender.SetValue(CloseRequestProperty, null);
            }
        }

        public static object GetOriginalControl(Window o)
        {
            return (DependencyObject)o.GetValue(GetOriginalControlProperty);
        }

        public static void SetOriginalControl(Window o, DependencyObject value)
        {
            o.SetValue(GetOriginalControlProperty, value);
        }
    }
}
