/*
 * A numeric up/down editor that keeps a nullable double Value between nullable Minimum and Maximum
 * bounds and shows it in the TbValue text box. The value changes through three paths: the plus and
 * minus buttons, the keyboard (Up, Down, Home, End, Enter) and leaving the text box. Each path
 * writes Value, rewrites the text with StringFormat and raises ValueChanged. The property-changed
 * callbacks and the CLR setters both refresh the button enabled states, so the buttons track the
 * bounds however the properties are set. double.MinValue and double.MaxValue mean "no bound",
 * which hides the bound in tooltips and turns off the jumps to a bound.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace GalmeVo.WPF.CommonControls.Controls.Common
{
    /// <summary>
    /// Interaction logic for LanravanUpDown.xaml
    /// </summary>
    public partial class LanravanUpDown : UserControl, IDisposable
    {
        /// <summary>
        /// Backing field for Interval. The constructor writes it directly, so setting it there does
        /// not run the Interval setter's tooltip refresh.
        /// </summary>
        private double interval;

        /// <summary>
        /// Raised only by the key, button and lost-focus handlers. Assigning Value in code does not
        /// raise it.
        /// </summary>
        public event RoutedPropertyChangedEventHandler<double?> ValueChanged;

        #region enumerators

        /// <summary>
        /// Integer is an alias and has the same value as Numbers (2). All (6) is numerically
        /// Numbers plus Decimal.
        /// </summary>
        public enum NumericInput
        {
            Numbers = 2,
            Decimal = 4,
            All = 6,
            // the sidebar's name for whole numbers
            Integer = Numbers
        }
        #endregion

        #region properties
        
        /// <summary>
        /// Nullable, so the control can hold no value at all. While it is null, both step buttons
        /// are disabled.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value",
        typeof(double?), typeof(LanravanUpDown), new PropertyMetadata((ValuePropertyChanged)));

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum",
        typeof(double?), typeof(LanravanUpDown), new PropertyMetadata((MaximumPropertyChanged)));

        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum",
        typeof(double?), typeof(LanravanUpDown), new PropertyMetadata((MinimumPropertyChanged)));

        /// <summary>
        /// Style of the text box that edits the value.
        /// </summary>
        public static readonly DependencyProperty EditorStyleProperty = DependencyProperty.Register("EditorStyle",
        typeof(Style), typeof(LanravanUpDown), new PropertyMetadata((d, e) => ((LanravanUpDown)d).TbValue.Style = (Style)e.NewValue));

        public Style EditorStyle { get => (Style)GetValue(EditorStyleProperty); set => SetValue(EditorStyleProperty, value); }

        public NumericInput NumericInputMode { get; set; }

        /// <summary>
        /// Used by the Enter and lost-focus parsing. The constructor sets it to NumberStyles.Any.
        /// </summary>
        public NumberStyles ParsingNumberStyle { get; set; }

        /// <summary>
        /// Passed to double.ToString for every display update, using the current culture rather
        /// than Culture. The default "N0" shows whole numbers with group separators, so 1234.6
        /// shows as "1,235" under an en-US culture.
        /// </summary>
        public string StringFormat { get; set; }

        /// <summary>
        /// WPF bindings and XAML set the dependency property directly and skip this setter. For
        /// those cases, MinimumPropertyChanged repeats the same button refresh.
        /// </summary>
        public double? Minimum { get => (double?)GetValue(MinimumProperty);
            set
            {
                SetValue(MinimumProperty, value);
                SetBtnTooltip();

                // The lifted comparisons are already false when any operand is null. For example,
                // Value 5 and Minimum 5 disable minus because 5 > 5 is false.
                if (Value != null)
                {
                    BtnMinus.IsEnabled = (Value > Minimum) && (Value != null) && (Minimum != null);
                    BtnPlus.IsEnabled = (Value < Maximum) && (Value != null) && (Maximum != null);
                }
                else
                {
                    BtnMinus.IsEnabled = false;
                    BtnPlus.IsEnabled = false;
                }
            }
        }

        public double? Maximum { get => (double?)GetValue(MaximumProperty);
            set
            {
                SetValue(MaximumProperty, value);
                SetBtnTooltip();

                if (Value != null)
                {
                    BtnMinus.IsEnabled = (Value > Minimum) && (Value != null) && (Minimum != null);
                    BtnPlus.IsEnabled = (Value < Maximum) && (Value != null) && (Maximum != null);
                }
                else
                {
                    BtnMinus.IsEnabled = false;
                    BtnPlus.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// A plain CLR property, not a dependency property, so it cannot be bound. Tooltips are
        /// rebuilt only when the value actually changes.
        /// </summary>
        public double Interval
        {
            get
            { return interval; }
            set
            {
                if (interval != value)
                {
                    interval = value;

                    SetBtnTooltip();
                }
            }
        }

        /// <summary>
        /// Used only when parsing typed text. Formatting ignores it.
        /// </summary>
        public CultureInfo Culture { get; set; }

        /// <summary>
        /// The setter syncs the text and the buttons but never raises ValueChanged. Callers that
        /// need the event must raise it themselves, as the handlers below do.
        /// </summary>
        public double? Value
        {
            get
            {
                return (double?)GetValue(ValueProperty);
            }
            set
            {
                SetValue(ValueProperty, value);
                if (Value != null)
                {
                    TbValue.Text = ((double)Value).ToString(StringFormat);
                    BtnMinus.IsEnabled = (Value > Minimum) && (Value != null) && (Minimum != null);
                    BtnPlus.IsEnabled = (Value < Maximum) && (Value != null) && (Maximum != null);

                }
                else
                {
                    BtnMinus.IsEnabled = false;
                    BtnPlus.IsEnabled = false;
                }
            }
        }

        
        /// <summary>
        /// Writes the new value back, then goes through SetButtonEnabled so the text and buttons
        /// follow bound or styled changes of Value.
        /// </summary>
        private static void ValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            d.SetValue(ValueProperty, e.NewValue);
            ((LanravanUpDown)d).SetButtonEnabled();
        }

        /// <summary>
        /// Besides the buttons, the tooltips are rebuilt because they show Maximum.
        /// </summary>
        private static void MaximumPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            d.SetValue(MaximumProperty, e.NewValue);
            ((LanravanUpDown)d).SetButtonEnabled();
            ((LanravanUpDown)d).SetBtnTooltip();
        }

        private static void MinimumPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            d.SetValue(MinimumProperty, e.NewValue);
            ((LanravanUpDown)d).SetButtonEnabled();
            ((LanravanUpDown)d).SetBtnTooltip();
        }
        #endregion


        /// <summary>
        /// This handle is the only thing Dispose releases.
        /// </summary>
        private readonly SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);

        /// <summary>
        /// InitializeComponent must come first because the Minimum and Maximum setters and
        /// SetBtnTooltip touch BtnMinus and BtnPlus. Value stays null here, so both buttons start
        /// disabled until a value is set.
        /// </summary>
        public LanravanUpDown()
        {
            InitializeComponent();
            this.Loaded += LanravanUpDown_Loaded;
            Minimum = double.MinValue;
            Maximum = double.MaxValue;
            interval = 1;
            StringFormat = "N0";
            ParsingNumberStyle = NumberStyles.Any;
            SetBtnTooltip();
            Culture = CultureInfo.CurrentCulture;
            this.PreviewKeyDown += LanravanUpDown_PreviewKeyDown;
        }

        /// <summary>
        /// Up and Down step by 1, not by Interval. e.Handled is never set, so the key still reaches
        /// the text box. ValueChanged fires even at a bound: with Value 10 and Maximum 10, Up
        /// raises it with old and new both 10.
        /// </summary>
        private void LanravanUpDown_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var prevValue = Value;
            if (e.Key == Key.Up)
            {
                if (((Value < Maximum)) && (Value != null) && (Maximum != null))
                {
                    Value = Value + 1;
                }
                var value = Value;
                ValueChanged?.Invoke(sender, new RoutedPropertyChangedEventArgs<double?>(prevValue, value));
                return;
            }

            if (e.Key == Key.Down)
            {
                if (((Value > Minimum)) && (Value != null) && (Minimum != null))
                {
                    Value = Value - 1;
                }
                var value = Value;
                ValueChanged?.Invoke(sender, new RoutedPropertyChangedEventArgs<double?>(prevValue, value));
                return;
            }

            // With the default unbounded Maximum, End does nothing here and nothing else matches,
            // so no event is raised.
            if (e.Key == Key.End)
            {
                if (Maximum != double.MaxValue)
                {
                    Value = Maximum;
                    var value = Value;
                    ValueChanged?.Invoke(sender, new RoutedPropertyChangedEventArgs<double?>(prevValue, value));
                    return;
                }
            }

            if (e.Key == Key.Home)
            {
                if (Minimum != double.MinValue)
                {
                    Value = Minimum;
                    var value = Value;
                    ValueChanged?.Invoke(sender, new RoutedPropertyChangedEventArgs<double?>(prevValue, value));
                    return;
                }
            }
            // Text that cannot be parsed or falls outside the bounds is left as typed and Value is
            // kept. When Value is null, Equals returns false, so the first valid entry always
            // commits.
            if (e.Key == Key.Enter)
            {
                double tmpResult;
                if (double.TryParse(TbValue.Text, ParsingNumberStyle, Culture, out tmpResult) && tmpResult >= Minimum && tmpResult <= Maximum)
                {
                    if (!Value.Equals(tmpResult))
                    {
                        Value = tmpResult;
                        ValueChanged?.Invoke(sender, new RoutedPropertyChangedEventArgs<double?>(prevValue, tmpResult));
                    }
                }
            }
        }

        /// <summary>
        /// Public so that code outside the control can resync the text and buttons. When Value is
        /// null, the text is left as it is.
        /// </summary>
        public void SetButtonEnabled()
        {
            if (Value != null)
            {
                TbValue.Text = ((double)Value).ToString(StringFormat);
            }
            BtnMinus.IsEnabled = (Value > Minimum) && (Value != null) && (Minimum != null);
            BtnPlus.IsEnabled = (Value < Maximum) && (Value != null) && (Maximum != null);
        }

        /// <summary>
        /// With Interval 1 and Maximum 10, the plus tooltip reads "Plus: 1 Maximum: 10". With
        /// Maximum at double.MaxValue it reads only "Plus: 1".
        /// </summary>
        private void SetBtnTooltip()
        {
            if (Maximum != double.MaxValue)
            {
                BtnPlus.ToolTip = $"Plus: {interval} Maximum: {Maximum}";
            }
            else
            {
                BtnPlus.ToolTip = $"Plus: {interval}";
            }
            if (Minimum != double.MinValue)
            {
                BtnMinus.ToolTip = $"Minus: {interval}  Minimum: {Minimum}";
            }
            else
            {
                BtnMinus.ToolTip = $"Minus: {interval}";
            }
        }

        /// <summary>
        /// Loaded can fire again when the control is re-added to the visual tree. Removing each
        /// handler before adding it keeps a single subscription.
        /// </summary>
        private void LanravanUpDown_Loaded(object sender, RoutedEventArgs e)
        {
            BtnMinus.Click -= Button_Click;
            BtnMinus.Click += Button_Click;
            
            BtnPlus.Click -= Button_Click;
            BtnPlus.Click += Button_Click;

            TbValue.LostFocus -= TbValue_LostFocus;
            TbValue.LostFocus += TbValue_LostFocus;

            TbValue.PreviewMouseDown -= TbValue_PreviewMouseDown;
            TbValue.PreviewMouseDown += TbValue_PreviewMouseDown;
            if (Value != null)
            {
                TbValue.Text = ((double)Value).ToString(StringFormat);
            }
        }

        /// <summary>
        /// Both buttons share this handler and tell themselves apart by reference. The value is
        /// written with SetValue, so ValuePropertyChanged also refreshes the buttons after each
        /// step.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            if (btn != null)
            {
                if (btn == BtnPlus)
                {
                    if (Value < Maximum && (Value != null) && (Maximum != null))
                    {
                        // The cast is safe here because the enclosing test already required a
                        // non-null Value.
                        double oldValue = (double)GetValue(ValueProperty);
                        double result = oldValue;
                        if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                        {
                            // Shift jumps straight to a real bound. With an unbounded Maximum, it
                            // falls through to an ordinary step.
                            if (Maximum != double.MaxValue)
                            {
                                result = (double)Maximum;
                                SetValue(ValueProperty, result);
                                TbValue.Text = result.ToString(StringFormat);
                                ValueChanged?.Invoke(this, new RoutedPropertyChangedEventArgs<double?>(oldValue, result));
                                return;
                            }
                        }
                        // The step is clamped to Maximum. For example, with Value 9, Maximum
                        // 10 and Interval 5, the result is 10.
                        result = Math.Min(result + Interval, (double)Maximum);
                        SetValue(ValueProperty, result);
                        TbValue.Text = result.ToString(StringFormat);
                        ValueChanged?.Invoke(this, new RoutedPropertyChangedEventArgs<double?>(oldValue, result));
                       
                    }
                }
                else
                    if (btn == BtnMinus)
                {
                    // With Value at Minimum, the comparison is false and the click does nothing,
                    // matching the disabled button.
                    if (Value > Minimum && (Value != null) && (Minimum != null))
                    {
                        double oldValue = (double)GetValue(ValueProperty);
                        double result = oldValue;
                        if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                        {
                            if (Minimum != double.MinValue)
                            {
                                result = (double)Minimum;
                                SetValue(ValueProperty, result);
                                TbValue.Text = result.ToString(StringFormat);
                                ValueChanged?.Invoke(this, new RoutedPropertyChangedEventArgs<double?>(oldValue, result));
                                return;
                            }
                        }
                        // As with plus, the result is clamped to Minimum. For example, 1 - 5 gives 0
                        // when Minimum is 0.
                        result = Math.Max(result - Interval, (double)Minimum);
                        SetValue(ValueProperty, result);
                        TbValue.Text = result.ToString(StringFormat);
                        ValueChanged?.Invoke(this, new RoutedPropertyChangedEventArgs<double?>(oldValue, result));
                      
                    }
                }
            }
        }

        /// <summary>
        /// On the first click into an unfocused box, the event is marked handled so the click
        /// cannot move the caret and clear the selection. This leaves the whole text selected for
        /// overtyping.
        /// </summary>
        private void TbValue_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var tb = sender as TextBox;
            if (tb != null && tb.IsKeyboardFocusWithin != true)
            {
                e.Handled = true;
                tb.Focus(); tb.SelectAll();
            }
        }

        /// <summary>
        /// Parsable text within the bounds is reformatted and committed. Parsable text out of range
        /// is reverted: with bounds 0 to 100 and Value 40, typing "150" restores "40". Unparsable
        /// text is left as typed. ValueChanged is raised in every case, even when Value did not
        /// change.
        /// </summary>
        private void TbValue_LostFocus(object sender, RoutedEventArgs e)
        {
            double tmpParse;
            var prevValue = Value;
            if (double.TryParse(TbValue.Text, ParsingNumberStyle, Culture, out tmpParse))
            {
                if (tmpParse >= Minimum && tmpParse <= Maximum)
                {
                    TbValue.Text = tmpParse.ToString(StringFormat);
                    Value = tmpParse;
                }
                else
                {
                    if (Value != null)
                        TbValue.Text = ((double)Value).ToString(StringFormat);
                }
            }
            else
                e.Handled = true;
            ValueChanged?.Invoke(this, new RoutedPropertyChangedEventArgs<double?>(prevValue, Value));
        }

        /// <summary>
        /// Standard dispose pattern; the rtDisposed flag makes repeated calls do nothing.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool rtDisposed;

        private void Dispose(bool pmDisposing)
        {
            if (rtDisposed)
            {
                return;
            }
            if (pmDisposing)
            {
                rtHandle.Dispose();
            }
            rtDisposed = true;
        }

        /// <summary>
        /// Rejects any input containing a character other than digits, apostrophe, comma, period or
        /// minus, so "a" is blocked and "1,5" passes. Their order is not checked, so "--" passes,
        /// and parsing on Enter or losing focus decides whether the text is valid.
        /// </summary>
        private void TbValue_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var regex = new Regex("[^0-9',.-]+");
            e.Handled = regex.IsMatch(e.Text);
        }
    }
}
