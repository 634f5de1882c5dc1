// Stand-in for the Syncfusion.Windows.Tools.Controls controls (ComboBoxAdv, DockingManager, GroupBar, ...):
// plain controls on the nearest WPF base with the members the program's code and XAML use; no drawing.
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.Windows.Media;

namespace Syncfusion.Windows.Tools.Controls
{
    /// <summary>A combo box stand-in.</summary>
    public class ComboBoxAdv : ComboBox
    {
        public static readonly DependencyProperty DefaultTextProperty = DependencyProperty.Register(nameof(DefaultText), typeof(string), typeof(ComboBoxAdv), new PropertyMetadata(null));
        public string DefaultText { get => (string)GetValue(DefaultTextProperty); set => SetValue(DefaultTextProperty, value); }
    }

    /// <summary>An item of a <see cref="ComboBoxAdv"/>.</summary>
    public class ComboBoxItemAdv : ComboBoxItem
    {
    }

    /// <summary>A button stand-in.</summary>
    public class ButtonAdv : Button
    {
        public static readonly DependencyProperty LabelProperty = DependencyProperty.Register(nameof(Label), typeof(string), typeof(ButtonAdv), new PropertyMetadata(null));
        public string Label { get => (string)GetValue(LabelProperty); set => SetValue(LabelProperty, value); }
        public static readonly DependencyProperty IsCheckableProperty = DependencyProperty.Register(nameof(IsCheckable), typeof(bool), typeof(ButtonAdv), new PropertyMetadata(false));
        public bool IsCheckable { get => (bool)GetValue(IsCheckableProperty); set => SetValue(IsCheckableProperty, value); }
        /// <summary>
        /// IsChecked changes only when it is set. A click does not toggle it even when IsCheckable
        /// is true, unlike Syncfusion's ButtonAdv, which then acts as a toggle button.
        /// </summary>
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register(nameof(IsChecked), typeof(bool), typeof(ButtonAdv), new PropertyMetadata(false));
        public bool IsChecked { get => (bool)GetValue(IsCheckedProperty); set => SetValue(IsCheckedProperty, value); }
    }

    public enum DockSide
    {
        None,
        Left,
        Top,
        Right,
        Bottom,
        Tabbed
    }

    public enum DockState
    {
        Hidden,
        Dock,
        Float,
        AutoHidden,
        Document
    }

    /// <summary>The arguments of the expanding and collapsing events of the tree controls.</summary>
    public class ExpandingCollapsingEventArgs : RoutedEventArgs
    {
        public bool Cancel { get; set; }
    }

    /// <summary>A docking host stand-in: holds its children, no docking.</summary>
    [ContentProperty(nameof(Children))]
    public class DockingManager : Control
    {
        public static readonly DependencyProperty UseDocumentContainerProperty = DependencyProperty.Register(nameof(UseDocumentContainer), typeof(bool), typeof(DockingManager), new PropertyMetadata(false));
        public bool UseDocumentContainer { get => (bool)GetValue(UseDocumentContainerProperty); set => SetValue(UseDocumentContainerProperty, value); }
        public static readonly DependencyProperty CollapseDefaultContextMenuItemsProperty = DependencyProperty.Register(nameof(CollapseDefaultContextMenuItems), typeof(bool), typeof(DockingManager), new PropertyMetadata(false));
        public bool CollapseDefaultContextMenuItems { get => (bool)GetValue(CollapseDefaultContextMenuItemsProperty); set => SetValue(CollapseDefaultContextMenuItemsProperty, value); }
        public static readonly DependencyProperty HeaderBackgroundProperty = DependencyProperty.Register(nameof(HeaderBackground), typeof(Brush), typeof(DockingManager), new PropertyMetadata(null));
        public Brush HeaderBackground { get => (Brush)GetValue(HeaderBackgroundProperty); set => SetValue(HeaderBackgroundProperty, value); }
        public static readonly DependencyProperty HeaderForegroundProperty = DependencyProperty.Register(nameof(HeaderForeground), typeof(Brush), typeof(DockingManager), new PropertyMetadata(null));
        public Brush HeaderForeground { get => (Brush)GetValue(HeaderForegroundProperty); set => SetValue(HeaderForegroundProperty, value); }
        public static readonly DependencyProperty HeaderForegroundSelectedProperty = DependencyProperty.Register(nameof(HeaderForegroundSelected), typeof(Brush), typeof(DockingManager), new PropertyMetadata(null));
        public Brush HeaderForegroundSelected { get => (Brush)GetValue(HeaderForegroundSelectedProperty); set => SetValue(HeaderForegroundSelectedProperty, value); }
        public static readonly DependencyProperty SelectedHeaderBackgroundProperty = DependencyProperty.Register(nameof(SelectedHeaderBackground), typeof(Brush), typeof(DockingManager), new PropertyMetadata(null));
        public Brush SelectedHeaderBackground { get => (Brush)GetValue(SelectedHeaderBackgroundProperty); set => SetValue(SelectedHeaderBackgroundProperty, value); }
        public static readonly DependencyProperty DockWindowContextMenuItemStyleProperty = DependencyProperty.Register(nameof(DockWindowContextMenuItemStyle), typeof(Style), typeof(DockingManager), new PropertyMetadata(null));
        public Style DockWindowContextMenuItemStyle { get => (Style)GetValue(DockWindowContextMenuItemStyleProperty); set => SetValue(DockWindowContextMenuItemStyleProperty, value); }
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.RegisterAttached("Header", typeof(object), typeof(DockingManager), new PropertyMetadata(null));
        public static object GetHeader(DependencyObject obj) => obj.GetValue(HeaderProperty);
        public static void SetHeader(DependencyObject obj, object value) => obj.SetValue(HeaderProperty, value);
        public static readonly DependencyProperty StateProperty = DependencyProperty.RegisterAttached("State", typeof(DockState), typeof(DockingManager), new PropertyMetadata(DockState.Dock));
        public static DockState GetState(DependencyObject obj) => (DockState)obj.GetValue(StateProperty);
        public static void SetState(DependencyObject obj, DockState value) => obj.SetValue(StateProperty, value);
        public static readonly DependencyProperty SideInDockedModeProperty = DependencyProperty.RegisterAttached("SideInDockedMode", typeof(DockSide), typeof(DockingManager), new PropertyMetadata(DockSide.Left));
        public static DockSide GetSideInDockedMode(DependencyObject obj) => (DockSide)obj.GetValue(SideInDockedModeProperty);
        public static void SetSideInDockedMode(DependencyObject obj, DockSide value) => obj.SetValue(SideInDockedModeProperty, value);
        public static readonly DependencyProperty DesiredWidthInDockedModeProperty = DependencyProperty.RegisterAttached("DesiredWidthInDockedMode", typeof(double), typeof(DockingManager), new PropertyMetadata(200d));
        public static double GetDesiredWidthInDockedMode(DependencyObject obj) => (double)obj.GetValue(DesiredWidthInDockedModeProperty);
        public static void SetDesiredWidthInDockedMode(DependencyObject obj, double value) => obj.SetValue(DesiredWidthInDockedModeProperty, value);
        public static readonly DependencyProperty CanCloseProperty = DependencyProperty.RegisterAttached("CanClose", typeof(bool), typeof(DockingManager), new PropertyMetadata(true));
        public static void SetCanClose(DependencyObject obj, bool value) => obj.SetValue(CanCloseProperty, value);
        public static readonly DependencyProperty CanFloatProperty = DependencyProperty.RegisterAttached("CanFloat", typeof(bool), typeof(DockingManager), new PropertyMetadata(true));
        public static void SetCanFloat(DependencyObject obj, bool value) => obj.SetValue(CanFloatProperty, value);

        public static readonly DependencyProperty CanAutoHideProperty = DependencyProperty.RegisterAttached("CanAutoHide", typeof(bool), typeof(DockingManager), new PropertyMetadata(true));
        public static void SetCanAutoHide(DependencyObject obj, bool value) => obj.SetValue(CanAutoHideProperty, value);
        public static readonly DependencyProperty CanDockProperty = DependencyProperty.RegisterAttached("CanDock", typeof(bool), typeof(DockingManager), new PropertyMetadata(true));
        public static void SetCanDock(DependencyObject obj, bool value) => obj.SetValue(CanDockProperty, value);
        public static readonly DependencyProperty CollapseDefaultContextMenuItemsInDocumentTabProperty = DependencyProperty.RegisterAttached("CollapseDefaultContextMenuItemsInDocumentTab", typeof(bool), typeof(DockingManager), new PropertyMetadata(false));
        public static void SetCollapseDefaultContextMenuItemsInDocumentTab(DependencyObject obj, bool value) => obj.SetValue(CollapseDefaultContextMenuItemsInDocumentTabProperty, value);
        public static readonly DependencyProperty DesiredMaxWidthInDockedModeProperty = DependencyProperty.RegisterAttached("DesiredMaxWidthInDockedMode", typeof(double), typeof(DockingManager), new PropertyMetadata(double.PositiveInfinity));
        public static void SetDesiredMaxWidthInDockedMode(DependencyObject obj, double value) => obj.SetValue(DesiredMaxWidthInDockedModeProperty, value);
        public static readonly DependencyProperty ShowCloseMenuItemProperty = DependencyProperty.RegisterAttached("ShowCloseMenuItem", typeof(bool), typeof(DockingManager), new PropertyMetadata(true));
        public static void SetShowCloseMenuItem(DependencyObject obj, bool value) => obj.SetValue(ShowCloseMenuItemProperty, value);
        public static readonly DependencyProperty ShowCloseAllMenuItemProperty = DependencyProperty.RegisterAttached("ShowCloseAllMenuItem", typeof(bool), typeof(DockingManager), new PropertyMetadata(true));
        public static void SetShowCloseAllMenuItem(DependencyObject obj, bool value) => obj.SetValue(ShowCloseAllMenuItemProperty, value);
        public static readonly DependencyProperty ShowCloseAllButThisMenuItemProperty = DependencyProperty.RegisterAttached("ShowCloseAllButThisMenuItem", typeof(bool), typeof(DockingManager), new PropertyMetadata(true));
        public static void SetShowCloseAllButThisMenuItem(DependencyObject obj, bool value) => obj.SetValue(ShowCloseAllButThisMenuItemProperty, value);

        /// <summary>
        /// Children are only kept in this collection. With no template the manager never places
        /// them on screen, and the attached State, SideInDockedMode, width and Can values set on
        /// them change nothing, whereas Syncfusion's DockingManager docks, floats or tabs each
        /// child by those values.
        /// </summary>
        public ObservableCollection<UIElement> Children { get; } = new ObservableCollection<UIElement>();

        /// <summary>
        /// This stub never raises DockStateChanged, DockStateChanging, CloseButtonClick,
        /// CloseAllTabs, CloseOtherTabs or TabClosed, since nothing here docks or closes a window,
        /// so handlers attached to them never run; Syncfusion's manager raises them as windows
        /// change state or tabs close.
        /// </summary>
        public event DockStateChangedEventHandler DockStateChanged;

        public static readonly DependencyProperty CollapseDefaultContextMenuItemsInDockProperty = DependencyProperty.RegisterAttached("CollapseDefaultContextMenuItemsInDock", typeof(bool), typeof(DockingManager), new PropertyMetadata(false));
        public static void SetCollapseDefaultContextMenuItemsInDock(DependencyObject obj, bool value) => obj.SetValue(CollapseDefaultContextMenuItemsInDockProperty, value);
        public static readonly DependencyProperty CollapseDefaultContextMenuItemsInFloatProperty = DependencyProperty.RegisterAttached("CollapseDefaultContextMenuItemsInFloat", typeof(bool), typeof(DockingManager), new PropertyMetadata(false));
        public static void SetCollapseDefaultContextMenuItemsInFloat(DependencyObject obj, bool value) => obj.SetValue(CollapseDefaultContextMenuItemsInFloatProperty, value);
        public static readonly DependencyProperty IsContextMenuVisibleProperty = DependencyProperty.RegisterAttached("IsContextMenuVisible", typeof(bool), typeof(DockingManager), new PropertyMetadata(true));
        public static void SetIsContextMenuVisible(DependencyObject obj, bool value) => obj.SetValue(IsContextMenuVisibleProperty, value);

        public static readonly DependencyProperty ActiveWindowProperty = DependencyProperty.Register(nameof(ActiveWindow), typeof(FrameworkElement), typeof(DockingManager), new PropertyMetadata(null, OnActiveWindowChanged));
        public FrameworkElement ActiveWindow { get => (FrameworkElement)GetValue(ActiveWindowProperty); set => SetValue(ActiveWindowProperty, value); }

        public CloseButtonType DocumentCloseButtonType { get; set; }

        public bool ShowTabItemContextMenu { get; set; }

        /// <summary>The tab control that holds the document windows.</summary>
        public DocumentContainer DocContainer { get; } = new DocumentContainer();

        public event PropertyChangedCallback ActiveWindowChanged;

        public event EventHandler<CloseButtonEventArgs> CloseButtonClick;

        public event EventHandler<CloseTabEventArgs> CloseAllTabs;

        public event EventHandler<CloseTabEventArgs> CloseOtherTabs;

        public event EventHandler<DockStateChangingEventArgs> DockStateChanging;

        public event TabClosedEventHandler TabClosed;

        /// <summary>Makes the child with the given name the active window.</summary>
        public void ActivateWindow(string name)
        {
            var window = Children.OfType<FrameworkElement>().FirstOrDefault(c => c.Name == name);
            if (window != null)
            {
                ActiveWindow = window;
            }
        }

        private static void OnActiveWindowChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DockingManager)d).ActiveWindowChanged?.Invoke(d, e);
        }
    }

    public delegate void DockStateChangedEventHandler(FrameworkElement sender, DockStateEventArgs e);

    /// <summary>The arguments of a closed document tab.</summary>
    public class CloseTabEventArgs : EventArgs
    {
        public bool Cancel { get; set; }
    }

    /// <summary>The tab control of a docking host's documents.</summary>
    public class DocumentContainer : TabControl
    {
    }

    public class DockStateEventArgs : EventArgs
    {
        public DockState NewState { get; set; }
    }

    /// <summary>A group bar stand-in: a selector of items with content.</summary>
    public class GroupBar : ItemsControl
    {
        /// <summary>
        /// SelectedIndex, SelectedItem and SelectedContent are three independent values in this
        /// stub. Setting one does not update the others, and SelectedObjectChanged is never raised,
        /// whereas Syncfusion's GroupBar keeps them in step with the selected item.
        /// </summary>
        public static readonly DependencyProperty SelectedIndexProperty = DependencyProperty.Register(nameof(SelectedIndex), typeof(int), typeof(GroupBar), new PropertyMetadata(-1));
        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(nameof(SelectedItem), typeof(object), typeof(GroupBar), new PropertyMetadata(null));
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public static readonly DependencyProperty SelectedContentProperty = DependencyProperty.Register(nameof(SelectedContent), typeof(object), typeof(GroupBar), new PropertyMetadata(null));
        public object SelectedContent { get => GetValue(SelectedContentProperty); set => SetValue(SelectedContentProperty, value); }

        public event RoutedEventHandler SelectedObjectChanged;
    }

    /// <summary>An expander stand-in.</summary>
    public class ExpanderExt : Expander
    {
    }
}

namespace Syncfusion.Windows.Tools.Controls
{
    public enum CloseButtonType
    {
        Common,
        IndividualOnMouseOver,
        Hide
    }

    public delegate void TabClosedEventHandler(object sender, CloseTabEventArgs e);

    /// <summary>The arguments of a click on a window's close button.</summary>
    public class CloseButtonEventArgs : EventArgs
    {
        public FrameworkElement TargetItem { get; set; }

        public bool Cancel { get; set; }
    }

    /// <summary>The arguments of a coming change of a window's dock state.</summary>
    public class DockStateChangingEventArgs : EventArgs
    {
        public FrameworkElement TargetElement { get; set; }

        public DockState PresentState { get; set; }

        public bool Cancel { get; set; }
    }

    /// <summary>A check box stand-in.</summary>
    public class CheckBoxAdv : CheckBox
    {
    }

    /// <summary>A text box stand-in with a watermark.</summary>
    public class WatermarkTextBox : TextBox
    {
    }
}
