/*
 * Mirrors a presentation object's layout, state and content onto its WPF elements through
 * dependency properties. SetStarObjDependencies binds each property of a StarObj to the property
 * of the same name on its PresBaseObj, or on ItemsObj for BackColor. When a bound value changes,
 * WPF calls the matching static callback. The callback casts the target back to StarObj and writes
 * the value to SilverlightControlOriginalFe or SilverlightControlWrappedFe. Every callback does
 * nothing while that element is null, so the elements have to be assigned before the bound values
 * can reach them. The size and visibility callbacks also read PresObj, UserRights and
 * StarSettings.DesignerMode instead of relying only on the new value.
 */
using System.Windows;
using CalvoVia.Appearance;
using VelnoNia.PresInterfaces;
using System;
using GalmeVo.WPF.CommonControls.Controls.Common;
using System.Windows.Media;
using GalmeVo.WPF.StaticHelpers;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using VelnoNia.CtrlInterfaces;
using GalmeVo.WPF.Presentation.Helpers;
using GalmeVo.WPF.Presentation.NativeControls;
using CalvoVia.Controls;
using Unity;
using TextBox = System.Windows.Controls.TextBox;

namespace GalmeVo.WPF.Presentation.MainPage
{
    /// <summary>
    /// Every property here is registered with StarObj as its owner type, and every callback casts
    /// its target to StarObj, so the callbacks act only on StarObj instances.
    /// </summary>
    public class StarObjDependency : DependencyObject
    {
        private static IStarSettings _starSettings;

        public ArgbColor BackColor
        {
            get
            {
                return (ArgbColor)GetValue(BackColorProperty);
            }
            set
            {
                SetValue(BackColorProperty, value);
            }
        }

        /// <summary>
        /// Resolved from PresentationInstances.Container on first access and then cached in the
        /// static field for all instances; the visibility and designer-size logic read DesignerMode
        /// from it.
        /// </summary>
        public static IStarSettings StarSettings
        {
            get
            {
                if (_starSettings == null)
                {
                    _starSettings = PresentationInstances.Container.Resolve<IStarSettings>();
                }
                return _starSettings;
            }
        }

        /// <summary>
        /// The default is null; each change runs OnBackColorChanged, which converts the ArgbColor
        /// to a WPF Color through StyleHelper.GetBackColor.
        /// </summary>
        public static readonly DependencyProperty BackColorProperty =
            DependencyProperty.Register("BackColor", typeof(ArgbColor),
            typeof(StarObj), new PropertyMetadata(null, OnBackColorChanged));


        public static void OnBackColorChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            StarObj starobj = obj as StarObj;
            if (starobj != null && starobj.SilverlightControlOriginalFe != null)
            {
                // A ComboTree wrapped inside the original element takes the colour as its
                // foreground, not its background, and pure white is swapped for black, so this
                // path never gives it a white foreground.
                if (starobj.SilverlightControlWrappedFe is ComboTree)
                {
                    var comboTree = starobj.SilverlightControlWrappedFe as ComboTree;
                    var backColor = StyleHelper.GetBackColor(e.NewValue as ArgbColor);
                    if (backColor == Colors.White)
                    {
                        backColor = Colors.Black;
                    };
                    comboTree.Foreground = new SolidColorBrush(backColor);
                }
                else
                {
                    // Any other element gets a new background brush only when the original element
                    // is a Control; panels and other non-Control elements are left as they are.
                    var ctl = starobj.SilverlightControlOriginalFe as Control;
                    if (ctl != null)
                    {
                        ctl.Background = new SolidColorBrush(StyleHelper.GetBackColor(e.NewValue as ArgbColor));
                    }
                }
            }
        }

        /// <summary>
        /// DateTime.Now is evaluated once, when the static field is initialised, so the default is
        /// that fixed moment and not the time of each read.
        /// </summary>
        public static readonly DependencyProperty DateTimeProperty =
        DependencyProperty.Register("DateTime", typeof(DateTime),
        typeof(StarObj), new PropertyMetadata(DateTime.Now, OnDateTimeChanged));
        /// <summary>
        /// Registered under the name LanguageText while the CLR wrapper below is called Text; the
        /// bindings in SetStarObjDependencies use the path LanguageText on their source objects.
        /// </summary>
        public static readonly DependencyProperty TextProperty =
          DependencyProperty.Register("LanguageText", typeof(string),
          typeof(StarObj), new PropertyMetadata("", OnTextChanged));

        /// <summary>
        /// Left, Top, Width, Height and ZIndex default to 0, and Visible and Enabled default to
        /// true. WPF calls a change callback only when the effective value changes, so binding to a
        /// source whose value equals the default (Left 0, Visible true) does not run the callback
        /// at bind time.
        /// </summary>
        public static readonly DependencyProperty LeftProperty =
          DependencyProperty.Register("Left", typeof(int),
          typeof(StarObj), new PropertyMetadata(0, new PropertyChangedCallback(OnLeftChanged)));

        public static readonly DependencyProperty TopProperty =
           DependencyProperty.Register("Top", typeof(int),
           typeof(StarObj), new PropertyMetadata(0, new PropertyChangedCallback(OnTopChanged)));

        public static readonly DependencyProperty WidthProperty =
           DependencyProperty.Register("Width", typeof(int),
           typeof(StarObj), new PropertyMetadata(0, new PropertyChangedCallback(OnWidthChanged)));

        public static readonly DependencyProperty HeightProperty =
           DependencyProperty.Register("Height", typeof(int),
           typeof(StarObj), new PropertyMetadata(0, new PropertyChangedCallback(OnHeightChanged)));

        public static readonly DependencyProperty ZIndexProperty =
            DependencyProperty.Register("ZIndex", typeof(int),
                typeof(StarObj), new PropertyMetadata(0, new PropertyChangedCallback(OnZIndexChanged)));

        public static readonly DependencyProperty VisibleProperty =
          DependencyProperty.Register("Visible", typeof(bool),
          typeof(StarObj), new PropertyMetadata(true, new PropertyChangedCallback(OnVisibleChanged)));

        public static readonly DependencyProperty EnabledProperty =
          DependencyProperty.Register("Enabled", typeof(bool),
              typeof(StarObj), new PropertyMetadata(true, new PropertyChangedCallback(OnEnabledChanged)));

        public DateTime DateTime
        {
            get
            {
                return (DateTime)GetValue(DateTimeProperty);
            }
            set
            {
                SetValue(DateTimeProperty, value);
            }
        }

        public string Text
        {
            get
            {
                return (string)GetValue(TextProperty);
            }
            set
            {
                SetValue(TextProperty, value);
            }
        }


        /// <summary>
        /// Stored as int; OnLeftChanged and OnTopChanged convert the value to double for the Canvas
        /// attached properties.
        /// </summary>
        public int Left
        {
            get
            {
                return (int)GetValue(LeftProperty);
            }
            set
            {
                SetValue(LeftProperty, value);
            }
        }
        public int Top
        {
            get
            {
                return (int)GetValue(TopProperty);
            }
            set
            {
                SetValue(TopProperty, value);
            }
        }
        public int Width
        {
            get
            {
                return (int)GetValue(WidthProperty);
            }
            set
            {
                SetValue(WidthProperty, value);
            }
        }
        public int Height
        {
            get
            {
                return (int)GetValue(HeightProperty);
            }
            set
            {
                SetValue(HeightProperty, value);
            }
        }
        public int ZIndex
        {
            get
            {
                return (int)GetValue(ZIndexProperty);
            }
            set
            {
                SetValue(ZIndexProperty, value);
            }
        }

        public bool Visible
        {
            get
            {
                return (bool)GetValue(VisibleProperty);
            }
            set
            {
                SetValue(VisibleProperty, value);
            }
        }

        public bool Enabled
        {
            get
            {
                return (bool)GetValue(EnabledProperty);
            }
            set
            {
                SetValue(EnabledProperty, value);
            }
        }


        /// <summary>
        /// Only a wrapped DatePicker is updated, with SelectedDate set to the new value; any other
        /// wrapped element ignores the change.
        /// </summary>
        public static void OnDateTimeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            StarObj starobj = obj as StarObj;
            if (starobj != null && starobj.SilverlightControlWrappedFe != null)
            {
                if (starobj.SilverlightControlWrappedFe is DatePicker)
                {
                    var datePicker = starobj.SilverlightControlWrappedFe as DatePicker;
                    datePicker.SelectedDate = (DateTime)e.NewValue;
                }
            }

        }

        /// <summary>
        /// Checks the wrapped control, not the original element; TextBox, RichTextBox and
        /// LanravanShape are handled and others ignore the text.
        /// </summary>
        public static void OnTextChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            StarObj starobj = obj as StarObj;
            if (starobj != null && starobj.SilverlightControlWrappedFe != null)
            {
                if (starobj.SilverlightControlWrappedFe is TextBox)
                {
                    var tb = starobj.SilverlightControlWrappedFe as TextBox;
                    tb.Text = (string)e.NewValue;
                }
                else if (starobj.SilverlightControlWrappedFe is System.Windows.Controls.RichTextBox)
                {
                    var rtb = starobj.SilverlightControlWrappedFe as System.Windows.Controls.RichTextBox;
                    // The whole document is replaced by one paragraph holding the new string as a
                    // single run, so any formatting already in the RichTextBox is discarded.
                    FlowDocument mcFlowDoc = new FlowDocument();
                    mcFlowDoc.Blocks.Add(new Paragraph(new Run((string)e.NewValue)));
                    rtb.Document = mcFlowDoc;

                }
                else if (starobj.SilverlightControlWrappedFe is LanravanShape)
                {
                    var shap = starobj.SilverlightControlWrappedFe as LanravanShape;
                    shap.SetText(e.NewValue as string);

                }
            }

        }

        public static void OnEnabledChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            StarObj starobj = obj as StarObj;
            if (starobj != null && starobj.SilverlightControlOriginalFe != null)
            {
                // IsEnabled is set only when the original element is a Control; other elements
                // keep their enabled state.
                if (starobj.SilverlightControlOriginalFe is System.Windows.Controls.Control)
                {
                    (starobj.SilverlightControlOriginalFe as System.Windows.Controls.Control).IsEnabled = (bool)e.NewValue;
                }
            }
        }

        public static void OnVisibleChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var starobj = obj as StarObj;
            if (starobj != null && starobj.SilverlightControlOriginalFe != null)
            {
                // Captures whether the element is shown before anything changes, so
                // CheckVisibility receives both the current on-screen state and the requested
                // value.
                bool setvisible = ((starobj.SilverlightControlOriginalFe).Visibility == Visibility.Visible);
                var newvaluebool = (bool)e.NewValue;

                starobj.CheckVisibility(starobj.PresObj, newvaluebool, setvisible);

                // Showing restores visibility and hit testing on the element and, for a Grid, on
                // its first child only; later or deeper children are not touched.
                if (newvaluebool)
                {
                    (starobj.SilverlightControlOriginalFe).Visibility = Visibility.Visible;
                    (starobj.SilverlightControlOriginalFe).IsHitTestVisible = true;
                    var grid = starobj.SilverlightControlOriginalFe as Grid;
                    if (grid != null)
                    {
                        if (grid.Children.Count > 0)
                        {
                            grid.Children[0].Visibility = Visibility.Visible;
                            grid.Children[0].IsHitTestVisible = true;

                        }
                    }
                    starobj.SetVisibleDragRectangle(true);

                }
                else
                {
                    (starobj.SilverlightControlOriginalFe).Visibility = Visibility.Collapsed;
                    // Outside designer mode a hidden element keeps its IsHitTestVisible setting;
                    // because it is Collapsed, it is not hit-tested anyway.
                    if (StarSettings.DesignerMode == EDesignerMode.Designer)
                    {
                        (starobj.SilverlightControlOriginalFe).IsHitTestVisible = false;
                    }
                    starobj.SetVisibleDragRectangle(false);
                }

                // Runs after either branch and overrides it. With UserRights false the element
                // ends up collapsed even when Visible is true: Visibility goes to Visible in the
                // branch above and then to Collapsed here.
                if (!starobj.UserRights)
                {
                    (starobj.SilverlightControlOriginalFe).Visibility = Visibility.Collapsed;
                    if (StarSettings.DesignerMode == EDesignerMode.Designer)
                    {
                        (starobj.SilverlightControlOriginalFe).IsHitTestVisible = false;
                    }
                }
            }

        }
        public static void OnZIndexChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            StarObj starobj = obj as StarObj;
            if (starobj != null && starobj.SilverlightControlOriginalFe != null)
            {
                // Sets the Panel.ZIndex attached property, which affects drawing order only while
                // the element's parent is a Panel.
                Panel.SetZIndex(starobj.SilverlightControlOriginalFe, (int)e.NewValue);
            }
        }

        public static void OnLeftChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var starobj = obj as StarObj;
            if (starobj != null && starobj.SilverlightControlOriginalFe != null)
            {
                // Canvas.Left and Canvas.Top take effect only while the element's parent is a
                // Canvas; the int value is widened to double.
                Canvas.SetLeft((starobj.SilverlightControlOriginalFe), Convert.ToDouble(e.NewValue));
            }
        }
        public static void OnTopChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var starobj = obj as StarObj;
            if (starobj != null && starobj.SilverlightControlOriginalFe != null)
            {
                Canvas.SetTop((starobj.SilverlightControlOriginalFe), Convert.ToDouble(e.NewValue));
            }
        }

        /// <summary>
        /// Acts only in designer mode. An object with a LanravanObj is resized through
        /// IViewControl.SetNewSize when the element implements that interface. Otherwise,
        /// RecordAnalysis and SlicerHierarchy objects copy the element's Width and Height two
        /// levels down. For example, a 300×200 Panel whose first child is a Panel holding a chart
        /// gets both nested first children set to 300×200.
        /// </summary>
        private static void CheckObjectsWithChildren(StarObj starobj, FrameworkElement el)
        {
            if (StarSettings.DesignerMode == EDesignerMode.Designer)
            {
                bool dosize = false;
                if (starobj.LanravanObj != null)
                {
                    var viewctrl = el as IViewControl;
                    if (viewctrl != null)
                    {
                        viewctrl.SetNewSize(el.Width, el.Height);
                    };
                }
                else
                {
                    if (starobj.PresObj.ObjectType == CalvoVia.Controls.PresBaseObj.EObjectType.RecordAnalysis || starobj.PresObj.ObjectType == CalvoVia.Controls.PresBaseObj.EObjectType.SlicerHierarchy)
                    {
                        dosize = true;
                    };
                }
                // dosize is set only on the path without a LanravanObj, so the nested copy never
                // runs for objects that have one.
                if (dosize)
                {
                    var pnl = el as Panel;
                    if (pnl != null)
                    {
                        if (pnl.Children.Count > 0)
                        {
                            var fel = pnl.Children[0] as FrameworkElement;
                            if (fel != null)
                            {
                                fel.Width = el.Width;
                                fel.Height = el.Height;

                                var pnl1 = fel as Panel;
                                if (pnl1 != null)
                                {
                                    if (pnl1.Children.Count > 0)
                                    {
                                        var fel1 = pnl1.Children[0] as FrameworkElement;
                                        if (fel1 != null)
                                        {
                                            fel1.Width = el.Width;
                                            fel1.Height = el.Height;
                                        }
                                    }

                                }

                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ignores e.NewValue and recomputes the width as PresObj.Width plus PresObj.WidthChange.
        /// Width 200 with WidthChange -20 gives 180, while 10 with -20 gives -10 and leaves the old
        /// width in place. CheckObjectsWithChildren runs in both cases, using the element's current
        /// Width.
        /// </summary>
        public static void OnWidthChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var starobj = obj as StarObj;
            if (starobj != null && starobj.SilverlightControlOriginalFe != null)
            {
                double newwidth = starobj.PresObj.Width + starobj.PresObj.WidthChange;
                if (newwidth >= 0)
                {
                    starobj.SilverlightControlOriginalFe.Width = newwidth;
                }
                CheckObjectsWithChildren(starobj, starobj.SilverlightControlOriginalFe);
            }

        }
        /// <summary>
        /// Same rule as OnWidthChanged, using PresObj.Height plus PresObj.HeightChange; a negative
        /// sum keeps the old height.
        /// </summary>
        public static void OnHeightChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var starobj = obj as StarObj;
            if (starobj != null && starobj.SilverlightControlOriginalFe != null)
            {
                double newheight = starobj.PresObj.Height + starobj.PresObj.HeightChange;
                if (newheight >= 0)
                {
                    starobj.SilverlightControlOriginalFe.Height = newheight;
                }
                CheckObjectsWithChildren(starobj, starobj.SilverlightControlOriginalFe);
            }

        }

        /// <summary>
        /// Binds layout, visibility, enabled state and back colour to the matching properties of
        /// obj, then adds a date or text binding that depends on obj's runtime type. The
        /// registrations set no two-way flag, so these bindings are one-way, from the source into
        /// the StarObj.
        /// </summary>
        public static void SetStarObjDependencies(StarObj starobj, CalvoVia.Controls.PresBaseObj obj)
        {
            // Set Bindings

            var bindingLeft = new System.Windows.Data.Binding("Left");
            bindingLeft.Source = obj;
            BindingOperations.SetBinding(starobj, LeftProperty, bindingLeft);

            var bindingTop = new System.Windows.Data.Binding("Top");
            bindingTop.Source = obj;
            BindingOperations.SetBinding(starobj, TopProperty, bindingTop);

            var bindingWitdh = new System.Windows.Data.Binding("Width");
            bindingWitdh.Source = obj;
            BindingOperations.SetBinding(starobj, WidthProperty, bindingWitdh);

            var bindingHeight = new System.Windows.Data.Binding("Height");
            bindingHeight.Source = obj;
            BindingOperations.SetBinding(starobj, HeightProperty, bindingHeight);

            var bindingZIndex = new System.Windows.Data.Binding("ZIndex");
            bindingZIndex.Source = obj;
            BindingOperations.SetBinding(starobj, ZIndexProperty, bindingZIndex);

            var bindingVisible = new System.Windows.Data.Binding("Visible");
            bindingVisible.Source = obj;
            BindingOperations.SetBinding(starobj, VisibleProperty, bindingVisible);

            var bindingEnabled = new System.Windows.Data.Binding("Enabled");
            bindingEnabled.Source = obj;
            BindingOperations.SetBinding(starobj, EnabledProperty, bindingEnabled);

            var bindingBackColor = new System.Windows.Data.Binding("BackColor");
            bindingBackColor.Source = obj;
            BindingOperations.SetBinding(starobj, BackColorProperty, bindingBackColor);

            // A second SetBinding on BackColorProperty replaces the binding to obj, so when
            // ItemsObj exists the back colour follows ItemsObj only.
            if (starobj.ItemsObj != null)
            {
                var itemsbindingBackColor = new System.Windows.Data.Binding("BackColor");
                itemsbindingBackColor.Source = starobj.ItemsObj;
                BindingOperations.SetBinding(starobj, BackColorProperty, itemsbindingBackColor);
            }

            // Set Type-Specific Bindings
            var objCalendar = obj as CalendarBaseObj;
            // Only calendar objects bind DateTime; for all other objects the property keeps its
            // registration default.
            if (objCalendar != null)
            {
                var bindingDateTime = new System.Windows.Data.Binding("DateTime");
                bindingDateTime.Source = objCalendar;
                BindingOperations.SetBinding(starobj, DateTimeProperty, bindingDateTime);
            }
            // Text, shape and rich-text sources all feed the same TextProperty through the path
            // LanguageText; each SetBinding on TextProperty replaces any earlier one.
            var objTextBox = obj as TextBoxBaseObj;
            if (objTextBox != null)
            {
                var bindingText = new System.Windows.Data.Binding("LanguageText");
                bindingText.Source = objTextBox;
                BindingOperations.SetBinding(starobj, TextProperty, bindingText);
            }
            var objShape = obj as ShapeBaseObj;
            if (objShape != null)
            {
                var bindingText = new System.Windows.Data.Binding("LanguageText");
                bindingText.Source = objShape;
                BindingOperations.SetBinding(starobj, TextProperty, bindingText);
            }

            var objRichTextBox = obj as RichTextBoxBaseObj;
            if (objRichTextBox != null)
            {
                var bindingRictText = new System.Windows.Data.Binding("LanguageText");
                bindingRictText.Source = objRichTextBox;
                BindingOperations.SetBinding(starobj, TextProperty, bindingRictText);
            }
        }
    }
}
