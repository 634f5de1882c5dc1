/*
 * Renders a shape-type presentation object as a WPF control: a Viewbox holds a Grid with one drawn
 * element (a dashed or solid line, a rectangle, or a geometry from path markup) and a TextBlock on
 * top of it. The constructor builds that tree through SetContent, binds the text to LanguageText
 * and then follows SizeChanged. SetContent can run again to swap the shape while reusing the grid,
 * viewbox and text block. AdjustToPresAppearance styles whichever element is current, and both it
 * and the size handler resize that element to the control.
 */
using GalmeVo.WPF.CommonControls.Controls;
using GalmeVo.WPF.Presentation.MainPage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using Path = System.Windows.Shapes.Path;

namespace GalmeVo.WPF.Presentation.NativeControls
{
    /// <summary>
    /// A LANRAVAN shape.
    /// </summary>
    public class LanravanShape : ContentControl, IStandardLanravanControl
    {
        #region Private properties
        /// <summary>
        /// Source object for the LanguageText binding; it is not the object the shape is built
        /// from.
        /// </summary>
        private CalvoVia.Controls.PresBaseObj presBaseObj;
        private TextBlock textblock;
        /// <summary>
        /// Visual tree built by SetContent: viewbox holds grid, grid holds at most one of path,
        /// line or rectangle plus textblock. Each branch of SetContent nulls the other two shape
        /// fields, so at most one of them is non-null at any time.
        /// </summary>
        private Grid grid;
        private Viewbox viewbox;
        private Path path;
        private Line line;
        private Rectangle rectangle;
        /// <summary>
        /// Path markup of the last geometry shape, kept from SetContent.
        /// </summary>
        string Data;
        #endregion

        #region Public properties

        /// <summary>
        /// Explicit interface implementation, so this is a separately stored value and not the WPF
        /// Style of the control.
        /// </summary>
        Style IStandardLanravanControl.Style { get; set; }
        public CalvoVia.Appearance.PresAppearance PresAppearance
        {
            get; set;
        }
        public CalvoVia.Controls.PresBaseObj PresBaseObject
        {
            get; set;
        }
        public bool VisibilityChangedDuringPrinting
        {
            get; set;
        }
        public VelnoNia.PresInterfaces.IStarObj StarObj { get; set; }
        #endregion

        #region Constructors
        /// <summary>
        /// Creates a shape control of the given size.
        /// </summary>
        public LanravanShape(CalvoVia.Controls.PresBaseObj pmPresBaseObj, double pmWith, double pmHeight, StarObj pmStarObj)
        {
            StarObj = pmStarObj;
            this.Width = pmWith;
            this.Height = pmHeight;
            // Inherited by the text block until AdjustToPresAppearance sets its own font size.
            this.FontSize = 13;
            presBaseObj = pmPresBaseObj;
            // PresBaseObject and PresAppearance stay null unless the object carries an appearance.
            if (pmStarObj.PresObj?.PresAppearance != null)
            {
                PresBaseObject = pmStarObj.PresObj;
                PresAppearance = pmStarObj.PresObj.PresAppearance;
            }
            // A PresObj that is null or not a ShapeBaseObj fails the type test in SetContent, so
            // no content and no text block are created.
            SetContent(pmStarObj.PresObj);
            // Subscribed after the content exists; earlier size changes are covered by the sizes
            // SetContent sets itself.
            SizeChanged += LanravanShape_SizeChanged;
            Binding b = new Binding("LanguageText");
            b.Source = presBaseObj;
            // textblock exists here only if SetContent built a shape above. The binding then replaces the
            // text taken from PresObj.Text with LanguageText from the object passed in.
            if (textblock != null)
            {
                textblock.SetBinding(TextBlock.TextProperty, b);
            }
           
        }
        #endregion

        #region Event handlers
        private void LanravanShape_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Keeps the viewbox at the control's size. A 200x40 resize gives the viewbox 200x40
            // and, for a line, X2 = 200.
            if (viewbox != null)
            {
                viewbox.Height = e.NewSize.Height;
                viewbox.Width = e.NewSize.Width;
            }

            if (line != null)
            {
                // Only the length changes; Y1 and Y2 stay 0, so the line stays horizontal and is
                // centred vertically in the grid.
                line.X2 = e.NewSize.Width;
            }
            else if (path != null)
            {
                path.Width = e.NewSize.Width;
                path.Height = e.NewSize.Height;
            }
            else if (rectangle != null)
            {
                rectangle.Width = e.NewSize.Width;
                rectangle.Height = e.NewSize.Height;
            }
        }
        #endregion
        #region Public methods
        /// <summary>
        /// Does nothing before a shape is built. Assigning Text directly replaces the LanguageText
        /// binding set in the constructor.
        /// </summary>
        public void SetText(string text)
        {
            if (textblock != null)
            {
                textblock.Text = text;
            }
            
        }
        /// <summary>
        /// Set / Replace the content of this mikshape with a new shape object
        /// </summary>
        /// <param name="pmPresBaseObj"></param>
        public void SetContent(CalvoVia.Controls.PresBaseObj pmPresBaseObj)
        {
            // Objects of any other type leave the current content unchanged.
            if (pmPresBaseObj is CalvoVia.Controls.ShapeBaseObj)
            {
                CalvoVia.Controls.ShapeBaseObj shape = (CalvoVia.Controls.ShapeBaseObj)pmPresBaseObj;
                if (grid == null)
                {
                    grid = new Grid();
                }
                else
                {
                    // The grid is reused; clearing it drops the old shape and the text block, and
                    // both are added again below.
                    grid.Children.Clear();
                }
                if (viewbox == null)
                {
                    viewbox = new Viewbox();
                }

                DoubleCollection myStrokeDashArray = null;
                // A leading '#' picks a built-in figure by name; anything else is parsed as path
                // markup. A '#' name not listed below touches none of the shape fields, so the
                // previous element, if any, is added again.
                if (shape.PathData[0] == '#')
                {
                    // Lines are not scaled, which keeps their stroke at 1 unit; the rectangle
                    // branch switches back to Fill.
                    viewbox.Stretch = Stretch.None;
                    if (shape.PathData == "#Line1")
                    {
                        path = null;
                        rectangle = null;
                        this.line = new Line() { X2 = pmPresBaseObj.Width };
                        // Dash lengths are multiples of StrokeThickness: at thickness 1 this draws
                        // 2-unit dashes with 4-unit gaps. #Line2 uses 4 and 6, and #Line3 is
                        // solid.
                        line.StrokeDashArray = new DoubleCollection() { 2, 4 };
                        line.Stroke = Brushes.Black;
                        line.StrokeThickness = 1;
                        line.VerticalAlignment = VerticalAlignment.Center;
                    }
                    else if (shape.PathData == "#Line2")
                    {
                        path = null;
                        rectangle = null;
                        this.line = new Line() { X2 = pmPresBaseObj.Width };
                        line.StrokeDashArray = new DoubleCollection() { 4, 6 };
                        line.Stroke = Brushes.Black;
                        line.StrokeThickness = 1;
                        line.VerticalAlignment = VerticalAlignment.Center;
                    }
                    else if (shape.PathData == "#Line3")
                    {
                        path = null;
                        rectangle = null;
                        this.line = new Line() { X2 = pmPresBaseObj.Width };
                        line.Stroke = Brushes.Black;
                        line.StrokeThickness = 1;
                        line.VerticalAlignment = VerticalAlignment.Center;
                    }
                    else if (shape.PathData== "#Rect")
                    {
                        path = null;
                        line = null;
                        this.rectangle = new Rectangle();
                        rectangle.Stroke = Brushes.Black;
                        rectangle.StrokeThickness = 1;
                        rectangle.VerticalAlignment = VerticalAlignment.Center;
                        viewbox.Stretch = Stretch.Fill;
                    }

                }
                else
                {
                    rectangle = null;
                    line = null;
                    Data = shape.PathData;
                    // With Stretch.Fill and a fixed size, the parsed geometry is scaled to fill
                    // the object's width and height, whatever its own coordinates.
                    this.path = new Path()
                    {
                        Stretch = Stretch.Fill,
                        Width = pmPresBaseObj.Width,
                        Height = pmPresBaseObj.Height,
                        Data = Geometry.Parse(Data),
                    };
                    path.StrokeDashArray = myStrokeDashArray;
                    viewbox.Stretch = Stretch.Fill;
                }
                // Sized from the object at build time; SizeChanged and AdjustToPresAppearance
                // later resize it to the control.
                viewbox.Height = pmPresBaseObj.Height;
                viewbox.Width = pmPresBaseObj.Width;
                if (path != null)
                {
                    grid.Children.Add(path);
                }
                else if (line != null)
                {
                    grid.Children.Add(line);
                }
                else if (rectangle != null)
                {
                    grid.Children.Add(rectangle);
                }
                // The text block is created once and kept, so a binding set on it survives later
                // SetContent calls until Text is assigned directly.
                if (textblock == null)
                {
                    textblock = new TextBlock()
                    {
                        Text = pmPresBaseObj.Text,
                        HorizontalAlignment = HorizontalAlignment.Center ,                        
                        VerticalAlignment = VerticalAlignment.Center            

                    };
                }
                else
                {
                    textblock.Text = pmPresBaseObj.Text;
                }
                // Added after the shape so it is drawn on top of it in the grid.
                grid.Children.Add(textblock);
                viewbox.Child = grid;
                // Setting Content to the same viewbox would not count as a change; clearing it
                // first makes the control take the viewbox as new content.
                this.Content = null;
                this.Content = viewbox;
            }
        }

        private void AdjustToPresAppearance(VelnoNia.PresInterfaces.IStarObj pmStarObjIn)
        {
            _ = pmStarObjIn?.PresObj?.PresAppearance;
        }

        /// <summary>
        /// Adjusts the presentation of this mikcontrol to the given PresAppearance.
        /// </summary>
        /// <param name="presAppearance">The PresAppearance, usually transmitted from the server.</param>
        public void AdjustToPresAppearance(CalvoVia.Appearance.PresAppearance presAppearance)
        {
            if (presAppearance == null)
            {
                return;
            }
            

            // Black background with an empty or black foreground is shown as transparent, e.g.
            // BackColor black and ForeColor empty gives a transparent control. Black with a red
            // foreground gives a black brush, and an empty BackColor is transparent.
            if (!presAppearance.BackColor.isEmpty)
            {
                if (presAppearance.BackColor.isBlack && (presAppearance.ForeColor.isEmpty || presAppearance.ForeColor.isBlack))
                {
                   Background=GalmeVo.WPF.StaticHelpers.StyleHelper.TransparentBrush;
                }
                else
                {
                    Background = GalmeVo.WPF.StaticHelpers.StyleHelper.GetSolidColorBrushFromArgbColor(presAppearance.BackColor);
                }
            }
            else
            {
                Background = GalmeVo.WPF.StaticHelpers.StyleHelper.TransparentBrush;
            }

            // Background is applied even when no shape was built; everything below needs the
            // visual tree.
            if (grid == null)
            {
                return;
            }

            if (viewbox != null)
            {
                // Uses the control's own Width and Height, which the constructor set explicitly.
                viewbox.Width = Width;
                viewbox.Height = Height;

            }

            if(path != null)
            {
                path.StrokeThickness = presAppearance.BorderThickness;
            }else if (line != null)
            {
                line.StrokeThickness = presAppearance.BorderThickness;
            }
            else if( rectangle != null)
            {
                rectangle.StrokeThickness = presAppearance.BorderThickness;
                rectangle.Width = Width;
                rectangle.Height = Height;
            }
            if (textblock != null)
            {
                // An empty font name falls back to the default font, and a size of zero or less
                // falls back to the default size.
                textblock.FontFamily = string.IsNullOrEmpty(presAppearance.FontData.Name) ? new FontFamily(StaticHelpers.StyleHelper.DefaultFontName) : new FontFamily(presAppearance.FontData.Name);
                textblock.FontSize = presAppearance.FontData.SizeInPoints > 0 ? presAppearance.FontData.SizeInPoints : StaticHelpers.StyleHelper.DefaultFontSize;
                textblock.Foreground = presAppearance.ForeColor.isEmpty ? System.Windows.Media.Brushes.Black : StaticHelpers.StyleHelper.GetSolidColorBrushFromArgbColor(presAppearance.ForeColor);
                textblock.TextDecorations = presAppearance.FontData.Underline ? TextDecorations.Underline : null;
                textblock.FontWeight = presAppearance.FontData.Bold ? FontWeights.Bold : FontWeights.Normal;
                textblock.FontStyle = presAppearance.FontData.Italic ? FontStyles.Italic : FontStyles.Normal;

                // Unknown alignment values fall back to centred, matching how the text block is
                // first created.
                switch (presAppearance.TextHAlign)
                {
                    case CalvoVia.Appearance.PresAppearance.HAlign.Left:
                        textblock.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                        break;
                    case CalvoVia.Appearance.PresAppearance.HAlign.Center:
                        textblock.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                        break;
                    case CalvoVia.Appearance.PresAppearance.HAlign.Right:
                        textblock.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                        break;
                    default:
                        textblock.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                        break;
                }

                switch (presAppearance.TextVAlign)
                {
                    case CalvoVia.Appearance.PresAppearance.VAlign.Top:
                        textblock.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                        break;
                    case CalvoVia.Appearance.PresAppearance.VAlign.Middle:
                        textblock.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                        break;
                    case CalvoVia.Appearance.PresAppearance.VAlign.Bottom:
                        textblock.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
                        break;
                    default:
                        textblock.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                        break;
                }
            }
            if (path != null)
            {
                path.Stroke = presAppearance.BorderColor.isEmpty ? System.Windows.Media.Brushes.Black : StaticHelpers.StyleHelper.GetSolidColorBrushFromArgbColor(presAppearance.BorderColor);
                // Filled with the control's background brush, so the inside of the shape matches
                // the surrounding area; a line has no fill.
                path.Fill = Background;
            }else if (line != null)
            {
                line.Stroke = presAppearance.BorderColor.isEmpty ? System.Windows.Media.Brushes.Black : StaticHelpers.StyleHelper.GetSolidColorBrushFromArgbColor(presAppearance.BorderColor);
            }
            else if(rectangle != null)
            {
                rectangle.Stroke = presAppearance.BorderColor.isEmpty ? System.Windows.Media.Brushes.Black : StaticHelpers.StyleHelper.GetSolidColorBrushFromArgbColor(presAppearance.BorderColor);
                rectangle.Fill = Background;

            }
        }

        /// <summary>
        /// Only the three public references are cleared; the built visuals, the private object
        /// reference and the size handler stay in place, so the control still shows its last
        /// content.
        /// </summary>
        public void CleanUp()
        {
            PresAppearance = null;
            PresBaseObject = null;
            StarObj=null;
        }

        #endregion
    }
}
