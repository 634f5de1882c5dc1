/*
 * Text box that accepts only unsigned whole numbers and keeps them in sync with ValueP, up to
 * Maximum. PreviewTextInput drops typed input that holds a non-digit or whose own value exceeds
 * Maximum. TextChanged then parses the whole text and either writes ValueP or puts back the last
 * ValueP. Maximum and ValueP bind two-way by default.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Syncfusion.Windows.Shared;
using Microsoft.Win32.SafeHandles;

namespace GalmeVo.WPF.CommonControls.Controls
{
    public class UintTextBox : TextBox, IDisposable
    {
        /// <summary>
        /// Cast to uint, this gives a default Maximum of 2147483647.
        /// </summary>
        private static int _defaultMaxValue = int.MaxValue;

        public static readonly DependencyProperty ClearCommandProperty = DependencyProperty.RegisterAttached("ClearCommand", typeof(ICommand), typeof(UintTextBox), new PropertyMetadata(null, OnClearCommandChanged));
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(uint), typeof(UintTextBox), new FrameworkPropertyMetadata(((uint)_defaultMaxValue), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        /// <summary>
        /// The registered name "ValueP" matches the CLR property, which XAML bindings depend on.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("ValueP", typeof(uint), typeof(UintTextBox), new FrameworkPropertyMetadata(((uint)0), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public UintTextBox()
        {
            PreviewTextInput += UintTextBox_PreviewTextInput;
            TextChanged += UintTextBox_TextChanged;
        }

        public ICommand ClearCommand
        {
            get => (ICommand)GetValue(ClearCommandProperty);
            set => SetValue(ClearCommandProperty, value);
        }

        private static void OnClearCommandChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var newCommand = (ICommand)e.NewValue;
            var clearCommand = new DelegateCommand(x => {
                var uintBox = (UintTextBox)target;
                if (uintBox != null)
                {
                    uintBox.Text = "";
                    if (uintBox.ClearCommand != null)
                    {
                        if (uintBox.ClearCommand.CanExecute(null))
                        {
                            uintBox.ClearCommand.Execute(null);
                        }
                    }
                }
            }, x =>
            {
                var uintBox = (UintTextBox)target;
                return uintBox != null && uintBox.ClearCommand != null && uintBox.ClearCommand.CanExecute(null);
            });
        }

        public uint Maximum
        {
            get => (uint)GetValue(MaximumProperty);
            set => SetValue(MaximumProperty, value);
        }

        public uint ValueP
        {
            get => (uint)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        /// <summary>
        /// Only the newly typed chunk is checked here. Example: with Maximum 50, typing "7" after
        /// "9" passes, and TextChanged then rejects "97". With Maximum 0 this range check is
        /// skipped.
        /// </summary>
        private void UintTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.Text))
            {
                e.Handled = !IsValidNumericString(e.Text);
                if (Maximum > 0 && !e.Handled)
                {
                    e.Handled = uint.Parse(e.Text) > Maximum;
                }
            }
        }

        private void UintTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // If the text is empty, parsing fails and newValue is 0, so clearing the box sets
            // ValueP to 0; other text that fails to parse, such as an overflow, is reverted.
            var parsed = uint.TryParse(((UintTextBox)sender).Text, out var newValue);
            // Example: with Maximum 100, the text "250" parses to 250, which is over 100, so the
            // text is set back to ValueP, say "25". With Maximum 0 only empty text or "0" is
            // accepted.
            if ((parsed || string.IsNullOrEmpty(((UintTextBox)sender).Text)) && newValue <= Maximum)
            {
                ValueP = newValue;
            }
            else
            {
                Text = ValueP.ToString();
            }
        }

        /// <summary>
        /// Returns true for null or empty input; the caller checks for emptiness first.
        /// </summary>
        private bool IsValidNumericString(string pmString)
        {
            if (!string.IsNullOrEmpty(pmString))
            {
                for (var i = 0; i < pmString.Length; i++)
                {
                    // Only ASCII digits are accepted, as uint.Parse rejects other numeric characters.
                    if (pmString[i] < '0' || pmString[i] > '9') return false;
                }
            }

            return true;
        }

        #region IDisposable

        private bool rtDisposed;
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The rtDisposed flag makes repeated calls do nothing; the handle is disposed only on the
        /// disposing path.
        /// </summary>
        private void Dispose(bool pmDisposing)
        {
            if (rtDisposed) return;

            if (pmDisposing)
            {
                rtHandle.Dispose();
            }

            rtDisposed = true;
        }

        #endregion IDisposable
    }
}
