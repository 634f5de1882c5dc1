// Stand-in for Syncfusion.Windows.Controls.Navigation (SfTreeNavigator): an items control with a selected
// item and the members the program's code and XAML use; no drawing.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Syncfusion.Windows.Controls.Navigation
{
    /// <summary>
    /// A tree navigator stand-in: marks its selected item as selected and raises <see cref="SelectionChanged"/> when
    /// it changes.
    /// </summary>
    public class SfTreeNavigator : ItemsControl, IDisposable
    {
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(nameof(SelectedItem), typeof(object), typeof(SfTreeNavigator), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedItemChanged));
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register(nameof(Header), typeof(object), typeof(SfTreeNavigator), new PropertyMetadata(null));
        public object Header { get => GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
        public static readonly DependencyProperty NavigationModeProperty = DependencyProperty.Register(nameof(NavigationMode), typeof(NavigationMode), typeof(SfTreeNavigator), new PropertyMetadata(NavigationMode.Default));
        public NavigationMode NavigationMode { get => (NavigationMode)GetValue(NavigationModeProperty); set => SetValue(NavigationModeProperty, value); }

        public event SelectionChangedEventHandler SelectionChanged;

        private static void OnSelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var navigator = (SfTreeNavigator)d;
            if (e.OldValue is SfTreeNavigatorItem oldItem)
            {
                oldItem.IsSelected = false;
            }
            if (e.NewValue is SfTreeNavigatorItem newItem)
            {
                newItem.IsSelected = true;
            }
            var removed = e.OldValue == null ? new List<object>() : new List<object> { e.OldValue };
            var added = e.NewValue == null ? new List<object>() : new List<object> { e.NewValue };
            navigator.SelectionChanged?.Invoke(navigator, new SelectionChangedEventArgs(Selector.SelectionChangedEvent, removed, added));
        }

        /// <summary>Selects the given item.</summary>
        public void Select(object item)
        {
            SelectedItem = item;
        }

        /// <summary>
        /// Dispose does nothing in this stub, whereas Syncfusion's SfTreeNavigator releases its
        /// resources when disposed.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public enum NavigationMode
    {
        Default,
        Extended
    }

    /// <summary>An item of an <see cref="SfTreeNavigator"/>.</summary>
    public class SfTreeNavigatorItem : HeaderedItemsControl
    {
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register(nameof(IsSelected), typeof(bool), typeof(SfTreeNavigatorItem), new PropertyMetadata(false));
        public bool IsSelected { get => (bool)GetValue(IsSelectedProperty); set => SetValue(IsSelectedProperty, value); }
    }
}
