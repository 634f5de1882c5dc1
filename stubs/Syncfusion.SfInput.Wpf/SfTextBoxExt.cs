// Stand-in for Syncfusion.Windows.Controls.Input (SfTextBoxExt): a text box with the members the program's
// code and XAML use; no drawing.
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace Syncfusion.Windows.Controls.Input
{
    /// <summary>A text box stand-in with a watermark and suggestions.</summary>
    public class SfTextBoxExt : TextBox, IDisposable
    {
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(nameof(SelectedItem), typeof(object), typeof(SfTextBoxExt), new PropertyMetadata(null, OnSelectedItemChanged));
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public static readonly DependencyProperty WatermarkProperty = DependencyProperty.Register(nameof(Watermark), typeof(object), typeof(SfTextBoxExt), new PropertyMetadata(null));
        public object Watermark { get => GetValue(WatermarkProperty); set => SetValue(WatermarkProperty, value); }
        public static readonly DependencyProperty AutoCompleteSourceProperty = DependencyProperty.Register(nameof(AutoCompleteSource), typeof(IEnumerable), typeof(SfTextBoxExt), new PropertyMetadata(null));
        public IEnumerable AutoCompleteSource { get => (IEnumerable)GetValue(AutoCompleteSourceProperty); set => SetValue(AutoCompleteSourceProperty, value); }

        /// <summary>The index of the chosen suggestion among the suggestions; -1 when none is chosen.</summary>
        public int SuggestionIndex => SelectedItem == null || AutoCompleteSource == null ? -1 : AutoCompleteSource.Cast<object>().ToList().IndexOf(SelectedItem);

        public event PropertyChangedCallback SelectedItemChanged;

        private static void OnSelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((SfTextBoxExt)d).SelectedItemChanged?.Invoke(d, e);
        }

        public void Dispose()
        {
        }
    }
}
