// Stand-in for the layout and notification controls
// (SfAccordion, SfGridSplitter, SfBadge): the members the program's code and XAML use; no drawing.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Syncfusion.Windows.Controls.Layout
{
    public enum AccordionSelectionMode
    {
        One,
        OneOrMore,
        ZeroOrOne,
        ZeroOrMore
    }

    /// <summary>An accordion stand-in: a selector of headered items.</summary>
    public class SfAccordion : System.Windows.Controls.Primitives.Selector, System.IDisposable
    {
        /// <summary>Raised after the selection changed: Remove for each item closed, Add for each item opened.</summary>
        public event System.Collections.Specialized.NotifyCollectionChangedEventHandler SelectedItemsChanged;

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            if (e.RemovedItems.Count > 0)
            {
                SelectedItemsChanged?.Invoke(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Remove, e.RemovedItems));
            }
            if (e.AddedItems.Count > 0)
            {
                SelectedItemsChanged?.Invoke(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Add, e.AddedItems));
            }
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// SelectionMode is stored but nothing reads it. The WPF Selector base keeps a single
        /// selected item, so OneOrMore and ZeroOrMore still allow only one open item in this stub,
        /// unlike Syncfusion's SfAccordion, which keeps several items expanded in those modes.
        /// </summary>
        public static readonly DependencyProperty SelectionModeProperty = DependencyProperty.Register(nameof(SelectionMode), typeof(AccordionSelectionMode), typeof(SfAccordion), new PropertyMetadata(AccordionSelectionMode.One));
        public AccordionSelectionMode SelectionMode { get => (AccordionSelectionMode)GetValue(SelectionModeProperty); set => SetValue(SelectionModeProperty, value); }
        public static readonly DependencyProperty HeaderTemplateProperty = DependencyProperty.Register(nameof(HeaderTemplate), typeof(DataTemplate), typeof(SfAccordion), new PropertyMetadata(null));
        public DataTemplate HeaderTemplate { get => (DataTemplate)GetValue(HeaderTemplateProperty); set => SetValue(HeaderTemplateProperty, value); }
        public static readonly DependencyProperty ItemBackgroundProperty = DependencyProperty.Register(nameof(ItemBackground), typeof(Brush), typeof(SfAccordion), new PropertyMetadata(null));
        public Brush ItemBackground { get => (Brush)GetValue(ItemBackgroundProperty); set => SetValue(ItemBackgroundProperty, value); }
        public static readonly DependencyProperty ItemHeaderBackgroundProperty = DependencyProperty.Register(nameof(ItemHeaderBackground), typeof(Brush), typeof(SfAccordion), new PropertyMetadata(null));
        public Brush ItemHeaderBackground { get => (Brush)GetValue(ItemHeaderBackgroundProperty); set => SetValue(ItemHeaderBackgroundProperty, value); }
        public static readonly DependencyProperty ItemHeaderBorderThicknessProperty = DependencyProperty.Register(nameof(ItemHeaderBorderThickness), typeof(Thickness), typeof(SfAccordion), new PropertyMetadata(default(Thickness)));
        public Thickness ItemHeaderBorderThickness { get => (Thickness)GetValue(ItemHeaderBorderThicknessProperty); set => SetValue(ItemHeaderBorderThicknessProperty, value); }
        public static readonly DependencyProperty ItemMarginProperty = DependencyProperty.Register(nameof(ItemMargin), typeof(Thickness), typeof(SfAccordion), new PropertyMetadata(default(Thickness)));
        public Thickness ItemMargin { get => (Thickness)GetValue(ItemMarginProperty); set => SetValue(ItemMarginProperty, value); }
        public static readonly DependencyProperty SelectedBackgroundProperty = DependencyProperty.Register(nameof(SelectedBackground), typeof(Brush), typeof(SfAccordion), new PropertyMetadata(null));
        public Brush SelectedBackground { get => (Brush)GetValue(SelectedBackgroundProperty); set => SetValue(SelectedBackgroundProperty, value); }
        public static readonly DependencyProperty SelectedBorderThicknessProperty = DependencyProperty.Register(nameof(SelectedBorderThickness), typeof(Thickness), typeof(SfAccordion), new PropertyMetadata(default(Thickness)));
        public Thickness SelectedBorderThickness { get => (Thickness)GetValue(SelectedBorderThicknessProperty); set => SetValue(SelectedBorderThicknessProperty, value); }

        protected override DependencyObject GetContainerForItemOverride() => new SfAccordionItem();

        protected override bool IsItemItsOwnContainerOverride(object item) => item is SfAccordionItem;
    }

    /// <summary>An item of an <see cref="SfAccordion"/>.</summary>
    public class SfAccordionItem : HeaderedContentControl, IDisposable
    {
        public void Dispose()
        {
        }

        /// <summary>
        /// This IsSelected is registered separately from the Selector base's selection, so setting
        /// it on an item neither selects nor expands that item in the accordion, unlike
        /// Syncfusion's SfAccordionItem.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register(nameof(IsSelected), typeof(bool), typeof(SfAccordionItem), new PropertyMetadata(false));
        public bool IsSelected { get => (bool)GetValue(IsSelectedProperty); set => SetValue(IsSelectedProperty, value); }
    }

    /// <summary>A grid splitter stand-in.</summary>
    public class SfGridSplitter : GridSplitter
    {
    }
}

namespace Syncfusion.Windows.Controls.Notification
{
    /// <summary>A badge stand-in.</summary>
    public class SfBadge : ContentControl
    {
        public static readonly DependencyProperty ShapeProperty = DependencyProperty.Register(nameof(Shape), typeof(BadgeShape), typeof(SfBadge), new PropertyMetadata(BadgeShape.Oval));
        public BadgeShape Shape { get => (BadgeShape)GetValue(ShapeProperty); set => SetValue(ShapeProperty, value); }
        public static readonly DependencyProperty FillProperty = DependencyProperty.Register(nameof(Fill), typeof(BadgeFill), typeof(SfBadge), new PropertyMetadata(BadgeFill.Default));
        public BadgeFill Fill { get => (BadgeFill)GetValue(FillProperty); set => SetValue(FillProperty, value); }
    }

    public enum BadgeShape
    {
        None,
        Oval,
        Rectangle
    }

    public enum BadgeFill
    {
        Default,
        Error    }
}
