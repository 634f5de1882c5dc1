// Stand-in for the Syncfusion.Windows.Shared controls (UpDown, MenuItemAdv, ...): plain controls on the
// nearest WPF base with the members the program's code and XAML use; no drawing.
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Syncfusion.Windows.Shared
{
    /// <summary>A numeric up-down stand-in: holds a value, raises <see cref="ValueChanged"/> when it changes.</summary>
    public class UpDown : Control
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(nameof(Value), typeof(double?), typeof(UpDown), new PropertyMetadata(null, OnValueChanged));
        public double? Value { get => (double?)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
        public static readonly DependencyProperty NumberDecimalDigitsProperty = DependencyProperty.Register(nameof(NumberDecimalDigits), typeof(int), typeof(UpDown), new PropertyMetadata(2));
        public int NumberDecimalDigits { get => (int)GetValue(NumberDecimalDigitsProperty); set => SetValue(NumberDecimalDigitsProperty, value); }

        public event PropertyChangedCallback ValueChanged;

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((UpDown)d).ValueChanged?.Invoke(d, e);
        }
    }

    /// <summary>A menu item stand-in.</summary>
    public class MenuItemAdv : MenuItem
    {
    }

    /// <summary>A menu stand-in.</summary>
    public class MenuAdv : Menu
    {
        public static readonly DependencyProperty ExpandModeProperty = DependencyProperty.Register(nameof(ExpandMode), typeof(ExpandModes), typeof(MenuAdv), new PropertyMetadata(ExpandModes.ExpandOnClick));
        public ExpandModes ExpandMode { get => (ExpandModes)GetValue(ExpandModeProperty); set => SetValue(ExpandModeProperty, value); }

        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register(nameof(Orientation), typeof(Orientation), typeof(MenuAdv), new PropertyMetadata(Orientation.Horizontal));
        public Orientation Orientation { get => (Orientation)GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }
    }

    public enum ExpandModes
    {
        ExpandOnClick,
        ExpandOnMouseOver
    }

    /// <summary>Base of objects that tell of property changes.</summary>
    public class NotificationObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
