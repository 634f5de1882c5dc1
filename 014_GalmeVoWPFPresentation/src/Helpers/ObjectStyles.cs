/*
 * Turns the stored position, size and appearance data of presentation objects into WPF settings:
 * margins, sizes, fonts, alignment, backgrounds, borders, visibility and enabled state.
 * SetStyleFromAppearance is the main path. It finds or receives the control, sizes it, and builds
 * or merges a Style through SetFontStyle or SetButtonFontStyle and the two setStyle overloads. It
 * then paints the background with SetGradient or solid brushes. GetMargin and GetPositionleft
 * place objects using the project scale factor plus each object's change offsets, ColorChange
 * repeats the background decision as a separate step, and GetImage turns raw bytes into a
 * BitmapImage. The class keeps no state of its own, though SetStyleFromAppearance writes some
 * values back into the appearance it is given.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using GalmeVo.WPF.CommonControls.Controls.Common;
using GalmeVo.WPF.Presentation.Controls;
using GalmeVo.WPF.Presentation.MainPage;
using GalmeVo.WPF.StaticHelpers;
using GalmeVo.WPF.StaticHelpers.Extensions;
using VelnoNia.CtrlInterfaces;
using PrinoVia.Helpers;
using CalvoVia.Controls;
using CalvoVia.Controls.Annotations;
using CalvoVia.Controls.LanravanObjects;
using CalvoVia.Project;

using Appearance = CalvoVia.Appearance;

namespace GalmeVo.WPF.Presentation.Helpers
{
    public static class ObjectStyles
    {
        /// <summary>
        /// Computes the top-left margin as the stored position times scalefactor plus the
        /// LeftChange and TopChange offsets, with right and bottom left at 0. For example Left 100,
        /// LeftChange 10 and scale factor 1.5 give a left margin of 160. spage is read only for
        /// snapped annotations, and sobj is not read.
        /// </summary>
        public static System.Windows.Thickness GetMargin(StarPage spage, StarObj sobj, PresBaseObj obj, double scalefactor)
        {
            double left = (obj.Left * scalefactor) + obj.LeftChange;
            double top = (obj.Top * scalefactor) + obj.TopChange;
            var newmargin = new System.Windows.Thickness(left, top, 0, 0);

            // Top-docked objects keep only their (scaled) left offset and sit at top 0.
            if (obj.DockStyle == PresBaseObj.EDockStyle.Top)
            {
                newmargin = new System.Windows.Thickness(left, 0, 0, 0);
            }

            // An annotation snaps to another page object only when SnapObject is neither null,
            // empty nor "-" and both relative offsets exceed 0.01 in size. So an offset of exactly
            // 0 on either axis keeps the plain margin. A snap also replaces the result of the
            // Top-dock rule above.
            if (obj is AnnotationBaseObj)
            {
                AnnotationBaseObj annotationobj = obj as AnnotationBaseObj;
                if (!string.IsNullOrEmpty(annotationobj.SnapObject) && annotationobj.SnapObject != "-" && Math.Abs(annotationobj.LeftRelative) > 0.01 && Math.Abs(annotationobj.TopRelative) > 0.01)
                {
                    foreach (PresBaseObj oneboj in spage.PresPage.PageObjects)
                    {
                        // Matching is by exact name within the current page's objects. For
                        // example, a target at Left 200 with scale 1.5 and LeftChange 0, plus
                        // LeftRelative 20, puts the annotation's left edge at 320.
                        if (oneboj.Name == annotationobj.SnapObject)
                        {
                            // A snapped annotation is placed relative to the target's scaled
                            // position plus its change; the first object with that name wins, and
                            // with no match the earlier margin stays.
                            newmargin = new System.Windows.Thickness((oneboj.Left * scalefactor) + oneboj.LeftChange + annotationobj.LeftRelative, (oneboj.Top * scalefactor) + oneboj.TopChange + annotationobj.TopRelative, 0, 0);
                            break;
                        }
                    }
                }
            }

            return newmargin;
        }
        /// <summary>
        /// Returns a margin that carries one axis of the scaled position: the left offset for
        /// PositionChanging.Left, the top offset for PositionChanging.Top, and an all-zero
        /// thickness for any other value. spage and sobj are not read.
        /// </summary>
        public static System.Windows.Thickness GetPositionleft(StarPage spage, StarObj sobj, PresBaseObj obj, double scalefactor, PositionChanging pos)
        {
            double left = (obj.Left * scalefactor) + obj.LeftChange;
            double top = (obj.Top * scalefactor) + obj.TopChange;
            System.Windows.Thickness newmargin = new System.Windows.Thickness(0, 0, 0, 0);

            if (pos == (PositionChanging.Left))
            {

                newmargin = new System.Windows.Thickness(left, 0, 0, 0);
            }
            else if (pos == (PositionChanging.Top))
            {

                newmargin = new System.Windows.Thickness(0, top, 0, 0);
            }

            return newmargin;
        }


        /// <summary>
        /// Applies obj's size and appearance to a control and returns it. When control is null, the
        /// first child of container is used, and an Image child is stretched to the container's
        /// size. first marks the initial pass, which installs the bound TextBlock content and the
        /// button styles and replaces the Style. Later passes merge new setters into the existing
        /// Style instead. Any exception is logged and the control is returned as far as styling
        /// got, so it may be partly styled.
        /// </summary>
        public static System.Windows.Controls.Control SetStyleFromAppearance(StarMainPage starMainPageIn, StarPage spage, PresBaseObj obj, StarObj silverobj, Appearance.PresAppearance appearance, Grid container, System.Windows.Controls.Control control, bool first)
        {
            try
            {
                TextBlock textBlock = null;
                // If container has no children, the index throws and the outer catch returns the
                // still-null control.
                if (container != null && control == null)
                {
                    control = container.Children[0] as System.Windows.Controls.Control;
                    Image image = container.Children[0] as Image;
                    if (image != null)
                    {
                        image.Width = container.Width;
                        image.Height = container.Height;
                    }
                }
                // Nothing more to style when neither a control was passed nor the first child is a
                // Control; an Image child alone ends here after being resized.
                if (control == null) return null;

                // Each cast yields null unless the control has that type, and the branches below
                // are chosen by which of these are non-null. Several can be set at once; for
                // example, a Label is also a ContentControl.
                NativeControls.ComboBox combocontrol = control as NativeControls.ComboBox;
                ComboTree combotreecontrol = control as ComboTree;
                CheckBox checkcontrol = control as CheckBox;
                NativeControls.RadioButton radiocontrol = control as NativeControls.RadioButton;
                Button button = control as Button;
                Label labelcontrol = control as Label;
                TextBox textcontrol = control as TextBox;
                ListBox listboxcontrol = control as ListBox;
                CheckedListBoxControl listcheckcontrol = control as CheckedListBoxControl;
                Tree tree = control as Tree;
                Tree allelementtree = null;
                // The tree inside the wrapped items object later gets the same background as the
                // control, so its colors follow the outer control.
                if (silverobj?.ItemsObj != null)
                {
                    if ((silverobj.ItemsObj as ItemsObj)?.Tree != null)
                    {
                        allelementtree = (silverobj.ItemsObj as ItemsObj).Tree;
                    }
                }
                ContentControl ccontrol = control as ContentControl;
                ButtonBaseObj butobj = obj as ButtonBaseObj;
                LanravanObjBaseObj mikobj = obj as LanravanObjBaseObj;
                var allowcolorchange = true;
                var transparentbackground = false;
                // A flat button takes the flatButton resource style. A non-flat button counts as a
                // powerdesk button whenever the project's SyreVoStyle is anything other than None.
                var flatbutton = butobj != null && butobj.ButtonStyle == ButtonBaseObj.buttonStyles.flat;
                var powerdeskbutton = butobj != null && !flatbutton && starMainPageIn.PresProject.SyreVoStyle != ESyreVoStyle.None;


                // Stays 0 for LanravanObjBaseObj items, so their size below comes only from
                // WidthChange and HeightChange. For example Width 100 and WidthChange 20 give 20
                // here, and 100 * 1.5 + 20 = 170 for other objects with scale factor 1.5.
                double scalefactor = 0;
                // Lanravan objects read the project's mobile transparency flag, which is applied
                // at the very end of the method; every other object is scaled by the project's
                // ScaleFactor.
                if (mikobj != null)
                {
                    transparentbackground = starMainPageIn.PresProject.MobileLanravanObjectsTransparent;
                }
                else
                {

                    scalefactor = starMainPageIn.ProjectSettings.ScaleFactor;
                }

                // Top-left anchoring makes the margin from GetMargin act as an offset from the
                // parent's top-left corner.
                control.VerticalAlignment = VerticalAlignment.Top;
                control.HorizontalAlignment = HorizontalAlignment.Left;
                double width = (obj.Width * scalefactor) + obj.WidthChange;
                double height = (obj.Height * scalefactor) + obj.HeightChange;
                // Size is set only when both results are positive; otherwise the control keeps its
                // earlier or natural size. For example, a Lanravan object with HeightChange 0 gets
                // height 0 and keeps its size on both axes.
                if (height > 0 && width > 0)
                {
                    control.Width = width;
                    control.Height = height;
                }

                if (combotreecontrol != null)
                {
                    combotreecontrol.Height = control.Height;
                }
                if (combocontrol != null)
                {
                    control.Height = control.Height;

                    if (!appearance.BackColor.isEmpty)
                    {
                        control.Background = new SolidColorBrush(StyleHelper.GetForeColor(appearance.BackColor));
                    }
                }


                // A negative point size is clamped to 0 in the appearance object itself, so the
                // change persists for anything else that reads the same appearance.
                if (appearance.FontData.SizeInPoints < 0)
                {
                    appearance.FontData.SizeInPoints = 0;
                }
                float fontsize = appearance.FontData.SizeInPoints;
                // Converts points to WPF device-independent units (96 / 72), so 12 pt becomes
                // about 16.
                double fontfactor = 1.33333;
                // Convert.ToInt32 rounds to even, so sizes up to and including 0.5 pt count as
                // zero and leave the control's font size unchanged, while 0.6 pt rounds to 1 and
                // is applied.
                if (Convert.ToInt32(fontsize) > 0)
                {
                    control.FontSize = Convert.ToDouble(fontsize * fontfactor);
                }
                if (appearance.FontData.Name.isFilled())
                {
                    control.FontFamily = new FontFamily(appearance.FontData.Name);
                }

                // Generated text content and a Style are given only to plain content controls such
                // as buttons and labels. View controls, combo trees, checked list boxes and trees
                // are skipped, and a TextBox falls to the else branch instead.
                if (ccontrol != null && ((ccontrol is IViewControl) == false && (ccontrol is ComboTree) == false && (ccontrol is NativeControls.CheckedListBox) == false && (ccontrol is Tree) == false))
                {

                    // On the first pass, the content is replaced by a wrapping TextBlock bound to
                    // obj's LanguageText property, so the text comes from obj through data binding
                    // rather than as a copied string. The horizontal alignment code below also
                    // reads this TextBlock.
                    if (first)
                    {
                        textBlock = new TextBlock();
                        textBlock.TextWrapping = TextWrapping.Wrap;
                        System.Windows.Data.Binding myBinding = new System.Windows.Data.Binding("LanguageText");
                        myBinding.Source = obj;
                        textBlock.SetBinding(TextBlock.TextProperty, myBinding);
                        ccontrol.Content = textBlock;
                    }

                    if (first)
                    {
                        if (flatbutton)
                        {
                            button.Style = starMainPageIn.MainPage.Resources["flatButton"] as System.Windows.Style;
                        }
                        else if (powerdeskbutton)
                        {
                            button.Style = starMainPageIn.MainPage.Resources["flatButton"] as System.Windows.Style;
                            // Only the PowerDesk style overrides colors. It writes a centered
                            // gradient and a blue fore color into the appearance object itself, so
                            // the gradient code below and any later call with this appearance see
                            // these values.
                            if (starMainPageIn.PresProject.SyreVoStyle == CalvoVia.Project.ESyreVoStyle.PowerDesk)
                            {

                                appearance.BackColor = new Appearance.ArgbColor(197, 212, 255);
                                appearance.BackColor2 = new Appearance.ArgbColor(249, 252, 255);
                                appearance.BackColor2 = new Appearance.ArgbColor(197, 228, 255);
                                appearance.BackGradientStyle = Appearance.EGradientStyle.FromCenter;
                                appearance.ForeColor = ArgbColorsStar.ArgbFromWinColor(GalmeVo.WPF.StaticHelpers.WinColor.PowerDeskBlue);
                            }
                        }

                        // A button that already has a Style gets a copy with its font setters
                        // merged in; any other control gets a fresh ContentControl style. Both
                        // helpers read obj.PresAppearance, not the appearance parameter.
                        Style stylecontrol = control.Style;
                        if (button == null || stylecontrol == null)
                        {
                            stylecontrol = new Style(typeof(ContentControl));
                            SetFontStyle(obj, stylecontrol);
                        }
                        else
                        {
                            stylecontrol = StyleHelper.Clone(stylecontrol);
                            SetButtonFontStyle(obj, stylecontrol);
                        }
                        // Assigning the Style can throw; the error is logged and the remaining
                        // steps still run.
                        try
                        {
                            control.Style = stylecontrol;
                        }
                        catch (System.Exception ex)
                        {
                            Logger.Log(ex);
                            PresHelper.WriteToDebug(ex, 366, "SetStyleFromAppearance");
                        }
                    }
                    else
                    {
                        // Later passes build the same kind of style but merge it into the
                        // control's current Style when one exists. Setters already there are kept
                        // unless a new setter targets a property with the same name.
                        Style stylecontrol = control.Style;
                        if (button == null || stylecontrol == null)
                        {
                            stylecontrol = new Style(typeof(ContentControl));
                            SetFontStyle(obj, stylecontrol);
                        }
                        else
                        {
                            stylecontrol = StyleHelper.Clone(stylecontrol);
                            SetButtonFontStyle(obj, stylecontrol);
                        }

                        try
                        {
                            // A style is assigned outright only when the control has none;
                            // setStyle changes an existing Style only when that Style is not
                            // sealed.
                            if (control.Style == null)
                            {
                                control.Style = stylecontrol;
                            }
                            else
                            {
                                setStyle(control.Style, stylecontrol);
                            }
                        }
                        catch (System.Exception ex)
                        {
                            Logger.Log(ex);
                            PresHelper.WriteToDebug(ex, 399, "SetStyleFromAppearance");
                        }

                    }


                }
                else
                {
                    // A TextBox takes obj.Text as a plain value, with no binding.
                    if (textcontrol != null)
                    {
                        textcontrol.Text = obj.Text;
                    }
                }

                // Check boxes and radio buttons keep their content at the top-left whatever the
                // appearance says.
                if (checkcontrol != null || radiocontrol != null)
                {
                    control.VerticalContentAlignment = VerticalAlignment.Top;
                    control.HorizontalContentAlignment = HorizontalAlignment.Left;
                }
                else
                {
                    // VAlign.Left is handled like Center. A label also moves its own vertical
                    // alignment, so the label itself, not only its content, sits centered or at
                    // the bottom of its slot.
                    if (appearance.TextVAlign == Appearance.PresAppearance.VAlign.Left || appearance.TextVAlign == Appearance.PresAppearance.VAlign.Center)
                    {
                        control.VerticalContentAlignment = VerticalAlignment.Center;
                        if (labelcontrol != null)
                            labelcontrol.VerticalAlignment = VerticalAlignment.Center;

                    }
                    else if (appearance.TextVAlign == Appearance.PresAppearance.VAlign.Bottom)
                    {
                        control.VerticalContentAlignment = VerticalAlignment.Bottom;
                        if (labelcontrol != null)
                            labelcontrol.VerticalAlignment = VerticalAlignment.Bottom;

                    }
                    else if (appearance.TextVAlign == Appearance.PresAppearance.VAlign.Top)
                    {
                        control.VerticalContentAlignment = VerticalAlignment.Top;
                    }



                    // Horizontal alignment goes to the content and to the first matching inner
                    // element, in this order of precedence: text alignment for a TextBox, the
                    // label's own placement, or the generated TextBlock.
                    if (appearance.TextHAlign == Appearance.PresAppearance.HAlign.Center)
                    {
                        control.HorizontalContentAlignment = HorizontalAlignment.Center;
                        if (textcontrol != null)
                        {
                            textcontrol.TextAlignment = TextAlignment.Center;
                        }
                        else if (labelcontrol != null)
                        {
                            labelcontrol.HorizontalAlignment = HorizontalAlignment.Center;
                        }
                        else if (textBlock != null)
                        {
                            textBlock.TextAlignment = TextAlignment.Center;
                        }
                    }
                    else if (appearance.TextHAlign == Appearance.PresAppearance.HAlign.Left)
                    {
                        control.HorizontalContentAlignment = HorizontalAlignment.Left;
                        if (textcontrol != null)
                        {
                            textcontrol.TextAlignment = TextAlignment.Left;
                        }
                        else if (labelcontrol != null)
                        {
                            labelcontrol.HorizontalAlignment = HorizontalAlignment.Left;
                        }
                        else if (textBlock != null)
                        {
                            textBlock.TextAlignment = TextAlignment.Left;
                        }
                    }
                    else if (appearance.TextHAlign == Appearance.PresAppearance.HAlign.Right)
                    {
                        control.HorizontalContentAlignment = HorizontalAlignment.Right;
                        if (textcontrol != null)
                        {
                            textcontrol.TextAlignment = TextAlignment.Right;
                        }
                        else if (labelcontrol != null)
                        {
                            labelcontrol.HorizontalAlignment = HorizontalAlignment.Right;
                        }
                        else if (textBlock != null)
                        {
                            textBlock.TextAlignment = TextAlignment.Right;
                        }
                    }
                }

                // Zero padding lets the text use the control's full computed size.
                if (textcontrol != null)
                {
                    textcontrol.Padding = new System.Windows.Thickness(0);
                }
                else if (button != null)
                {
                    button.Padding = new System.Windows.Thickness(0);
                }



                // Computed after the PowerDesk overrides above, so the choice between a solid and
                // a transparent fill uses the overridden back color.
                var validbackcolor = appearance.BackColor != null && !appearance.BackColor.isEmpty;


                if (allowcolorchange)
                {
                    // A gradient is used only for non-buttons and for flat or powerdesk buttons,
                    // and only when the style is neither Horizontal nor Vertical and a second
                    // color is set. For example, a label with FromCenter and both colors set
                    // qualifies, but the label check below then skips painting it. A standard
                    // button in a project whose SyreVoStyle is None never gets a gradient.
                    bool gradient = true;
                    if (button == null || flatbutton || powerdeskbutton)
                    {
                        if (appearance.BackGradientStyle == Appearance.EGradientStyle.Horizontal || appearance.BackGradientStyle == Appearance.EGradientStyle.Vertical || appearance.BackColor2 == null || appearance.BackColor2.isEmpty)
                        {
                            gradient = false;
                        }
                    }
                    else
                    {
                        gradient = false;
                    }

                    if (gradient)
                    {
                        var color1 = StyleHelper.GetBackColor(appearance.BackColor);
                        var color2 = StyleHelper.GetBackColor(appearance.BackColor2);

                        // Without a first color, both gradient stops take the converted value of
                        // that missing color, so the fill is uniform.
                        if (appearance.BackColor == null)
                        {
                            color2 = color1;
                        }

                        if (labelcontrol == null)
                        {
                            SetGradient(color1, color2, control, appearance.BackGradientStyle);
                        }

                        if (allelementtree != null)
                        {
                            SetGradient(color1, color2, allelementtree, appearance.BackGradientStyle);
                        }
                    }
                    else if (validbackcolor)
                    {
                        // The solid fill goes to the control, the wrapped tree and the container
                        // alike, so the container's area around its child matches.
                        control.Background = new SolidColorBrush(StyleHelper.GetBackColor(appearance.BackColor));
                        if (allelementtree != null)
                        {
                            allelementtree.Background = new SolidColorBrush(StyleHelper.GetBackColor(appearance.BackColor));
                        }
                        if (container != null)
                        {
                            container.Background = new SolidColorBrush(StyleHelper.GetBackColor(appearance.BackColor));
                        }
                    }
                    else
                    {
                        // With no usable back color the control becomes transparent, so whatever
                        // lies behind it shows through.
                        control.Background = new SolidColorBrush(Colors.Transparent);
                    }
                }
                // The remaining steps set visibility, enabled state and borders. They run after
                // the color block, so the background changes they make replace the ones chosen
                // above.
                if (control != null)
                {
                    if (obj.Visible)
                    {
                        control.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        // Collapsed removes the control from layout entirely, so it takes no
                        // space, unlike a merely hidden element.
                        control.Visibility = Visibility.Collapsed;
                    }
                    if (obj.Enabled)
                    {
                        control.IsEnabled = true;
                    }
                    else
                    {
                        control.IsEnabled = false;
                    }

                    // Flat mode drops the border and, except for flat buttons, replaces any
                    // background chosen above with transparent.
                    if (obj.FlatMode)
                    {
                        control.BorderThickness = new System.Windows.Thickness(0);

                        if (!flatbutton)
                        {
                            control.Background = new SolidColorBrush(Colors.Transparent);
                        }
                    }
                    else
                    {
                        // A border brush is set only for a non-empty border color; otherwise the
                        // control keeps its current brush.
                        if (appearance.BorderColor != null && !appearance.BorderColor.isEmpty)
                        {
                            control.BorderBrush = StyleHelper.SolidColorBrushFromArgbColor(appearance.BorderColor);
                        }
                        // Combo boxes get a visible border in the appearance color or in black,
                        // with thickness 1 unless a non-zero BorderThickness replaces it at the
                        // end.
                        if (combocontrol != null)
                        {
                            if ((appearance.BorderColor != null && !appearance.BorderColor.isEmpty))
                            {
                                control.BorderBrush = StyleHelper.SolidColorBrushFromArgbColor(appearance.BorderColor);
                            }
                            else
                            {
                                control.BorderBrush = new SolidColorBrush(Colors.Black);
                            }
                            control.BorderThickness = new System.Windows.Thickness(1);

                            if (appearance.FontData.Bold)
                            {
                                control.FontWeight = FontWeights.Bold;
                            }
                            else
                            {
                                control.FontWeight = FontWeights.Normal;
                            }
                            if (appearance.FontData.Italic)
                            {
                                control.FontStyle = FontStyles.Italic;
                            }
                            else
                            {
                                control.FontStyle = FontStyles.Normal;
                            }
                        }
                        else if (combotreecontrol != null)
                        {
                            if ((appearance.BorderColor != null && !appearance.BorderColor.isEmpty))
                            {
                                combotreecontrol.BorderBrush = StyleHelper.SolidColorBrushFromArgbColor(appearance.BorderColor);
                            }
                            else
                            {
                                combotreecontrol.BorderBrush = new SolidColorBrush(Colors.Black);
                            }

                            if (appearance.FontData.Bold)
                            {
                                combotreecontrol.FontWeight = FontWeights.Bold;
                            }
                            else
                            {
                                combotreecontrol.FontWeight = FontWeights.Normal;
                            }
                            if (appearance.FontData.Italic)
                            {
                                combotreecontrol.FontStyle = FontStyles.Italic;
                            }
                            else
                            {
                                combotreecontrol.FontStyle = FontStyles.Normal;
                            }
                            // combotreecontrol is the same object as control, so the thickness set
                            // here is replaced at the end whenever BorderThickness is non-zero.
                            if (appearance.BorderThickness != 0)
                            {
                                combotreecontrol.BorderThickness = new System.Windows.Thickness(appearance.BorderThickness);
                            }
                            else
                            {
                                combotreecontrol.BorderThickness = new System.Windows.Thickness(0);
                            }

                            if (appearance.BackColor != null && !appearance.BackColor.isEmpty)
                            {
                                combotreecontrol.Background = StyleHelper.SolidColorBrushFromArgbColor(appearance.BackColor);
                            }
                        }
                        else if (tree != null || listboxcontrol != null || listcheckcontrol != null)
                        {
                            if (appearance.FontData.Bold)
                            {
                                control.FontWeight = FontWeights.Bold;
                            }
                            else
                            {
                                control.FontWeight = FontWeights.Normal;
                            }
                            if (appearance.FontData.Italic)
                            {
                                control.FontStyle = FontStyles.Italic;
                            }
                            else
                            {
                                control.FontStyle = FontStyles.Normal;
                            }

                            // Checked list boxes color the inner panel and each CheckBox child. A
                            // child of another type makes the cast throw, which ends styling
                            // through the outer catch.
                            if (listcheckcontrol != null)
                            {
                                if (appearance.BackColor != null && !appearance.BackColor.isEmpty)
                                {
                                    listcheckcontrol.SpCheckedListBox.Background = StyleHelper.SolidColorBrushFromArgbColor(appearance.BackColor);
                                }
                                if (appearance.ForeColor != null && !appearance.ForeColor.isEmpty)
                                {
                                    foreach (CheckBox oneitem in listcheckcontrol.SpCheckedListBox.Children)
                                    {
                                        oneitem.Foreground = StyleHelper.SolidColorBrushFromArgbColor(appearance.ForeColor);

                                    }
                                }
                            }

                            // Item colors go into ItemContainerStyle through setStyle, which
                            // changes nothing when that style is null or sealed. Existing items
                            // are then recolored directly, and that loop casts every item to
                            // ListBoxItem.
                            if (listboxcontrol != null)
                            {
                                if (appearance.BackColor != null && !appearance.BackColor.isEmpty)
                                {
                                    Setter setter = new Setter(ListBoxItem.BackgroundProperty, StyleHelper.SolidColorBrushFromArgbColor(appearance.BackColor));
                                    Setter setter2 = new Setter(ListBoxItem.ForegroundProperty, StyleHelper.SolidColorBrushFromArgbColor(appearance.ForeColor));
                                    setStyle(listboxcontrol.ItemContainerStyle, setter);
                                    setStyle(listboxcontrol.ItemContainerStyle, setter2);
                                }
                                if (appearance.ForeColor != null && !appearance.ForeColor.isEmpty)
                                {
                                    foreach (ListBoxItem oneitem in listboxcontrol.Items)
                                    {
                                        oneitem.Foreground = StyleHelper.SolidColorBrushFromArgbColor(appearance.ForeColor);

                                    }
                                }
                            }
                        }
                        else
                        {
                            // Other controls get no border by default. The check below restores
                            // one when the appearance sets a non-zero thickness; for example, 2
                            // gives a 2-unit border on all sides.
                            control.BorderThickness = new System.Windows.Thickness(0);
                        }
                        if (appearance.BorderThickness != 0)
                        {
                            control.BorderThickness = new System.Windows.Thickness(appearance.BorderThickness);
                        }

                    }

                    // Transparent mobile objects are cleared last, so this replaces every
                    // background set earlier in the method.
                    if (transparentbackground)
                    {
                        control.Background = new SolidColorBrush(Colors.Transparent);
                    }
                }



            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine(ex);
                PresHelper.WriteToDebug(ex, 743, "SetStyleFromAppearance");
            }
            // Returns the resolved control, which is the first container child when no control was
            // passed in.
            return control;
        }

        /// <summary>
        /// Repeats the background decision of SetStyleFromAppearance, with the button kinds, label,
        /// tree and valid-color result passed in by the caller. custombutton and themesbutton take
        /// the place of the flat and powerdesk checks, so a button with both false never gets a
        /// gradient. Nothing happens when allowColorChange is false.
        /// </summary>
        public static void ColorChange(Appearance.PresAppearance appearance, Grid container, System.Windows.Controls.Control control, bool allowColorChange, Button button, bool custombutton, bool themesbutton, Label label, Tree allelementtree, bool validbackcolor)
        {
            if (allowColorChange)
            {
                bool gradient = true;
                if (button == null || custombutton == true || themesbutton == true)
                {
                    if (appearance.BackGradientStyle == Appearance.EGradientStyle.Horizontal || appearance.BackGradientStyle == Appearance.EGradientStyle.Vertical || appearance.BackColor2 == null || appearance.BackColor2.isEmpty)
                    {
                        gradient = false;
                    }
                }
                else
                {
                    gradient = false;
                }

                if (gradient)
                {
                    var color1 = StyleHelper.GetBackColor(appearance.BackColor);
                    var color2 = StyleHelper.GetBackColor(appearance.BackColor2);

                    if (appearance.BackColor == null)
                    {
                        color2 = color1;
                    }

                    if (label == null)
                    {
                        SetGradient(color1, color2, control, appearance.BackGradientStyle);
                    }

                    if (allelementtree != null)
                    {
                        SetGradient(color1, color2, allelementtree, appearance.BackGradientStyle);
                    }
                }
                else if (validbackcolor)
                {
                    control.Background = new SolidColorBrush(StyleHelper.GetBackColor(appearance.BackColor));
                    if (allelementtree != null)
                    {
                        allelementtree.Background = new SolidColorBrush(StyleHelper.GetBackColor(appearance.BackColor));
                    }
                    if (container != null)
                    {
                        container.Background = new SolidColorBrush(StyleHelper.GetBackColor(appearance.BackColor));
                    }
                }
                else
                {
                    control.Background = new SolidColorBrush(Colors.Transparent);
                }
            }
        }

        /// <summary>
        /// Adds font setters to a Style, each replacing any setter for the same property name. The
        /// values are fixed: size 11 whenever obj's point size rounds to a non-zero integer, and
        /// Arial from the installed fonts whenever a font name is set. Bold and italic setters are
        /// added only when true, so a false flag leaves an existing FontWeight or FontStyle setter
        /// in place.
        /// </summary>
        private static void SetFontStyle(PresBaseObj obj, Style fontstyle)
        {
            if (Convert.ToInt32(obj.PresAppearance.FontData.SizeInPoints) != 0)
            {
                Setter fstyle = new Setter(Control.FontSizeProperty, double.Parse("11"));

                setStyle(fontstyle, fstyle);
            }
            if (obj.PresAppearance.FontData.Name.isFilled())
            {
                // SingleOrDefault gives null when no installed family has the source Arial and
                // throws if more than one does.
                Setter fstyle = new Setter(Control.FontFamilyProperty, Fonts.SystemFontFamilies.SingleOrDefault(x => x.Source.Equals("Arial")));

                setStyle(fontstyle, fstyle);
            }
            if (obj.PresAppearance.FontData.Bold)
            {
                Setter fstyle = new Setter(Control.FontWeightProperty, FontWeights.Bold);
                setStyle(fontstyle, fstyle);
            }
            if (obj.PresAppearance.FontData.Italic)
            {
                Setter fstyle = new Setter(Control.FontStyleProperty, FontStyles.Italic);

                setStyle(fontstyle, fstyle);
            }
        }


        /// <summary>
        /// Decodes raw image bytes into a BitmapImage. Null input returns null, and decoding errors
        /// are logged rather than thrown.
        /// </summary>
        public static BitmapImage GetImage(byte[] rawImageBytes)
        {
            BitmapImage bitmap = null;
            if (rawImageBytes != null)
            {
                try
                {
                    using (MemoryStream stream = new MemoryStream(rawImageBytes))
                    {
                        stream.Seek(0, SeekOrigin.Begin);
                        bitmap = new BitmapImage();
                        bitmap.BeginInit();
                        // OnLoad makes EndInit read the whole stream at once, so the image stays
                        // usable after the using block disposes the MemoryStream.
                        bitmap.CacheOption = BitmapCacheOption.OnLoad;
                        bitmap.StreamSource = stream;
                        bitmap.EndInit();
                    }
                }
                catch (Exception ex)
                {

                    Console.WriteLine(ex.ToString());
                    PresHelper.WriteToDebug(ex, 870, "GetImage");
                }


            }
            return bitmap;
        }

        /// <summary>
        /// Works like SetFontStyle for a copied button style, except that italic is always written,
        /// as Italic or Normal, so the copy never keeps an older italic setting. The font family
        /// here is created from the name Arial directly.
        /// </summary>
        private static void SetButtonFontStyle(PresBaseObj obj, Style fontstyle)
        {
            if (obj.PresAppearance.FontData.Italic)
            {
                Setter fstyle = new Setter(Control.FontStyleProperty, FontStyles.Italic);

                setStyle(fontstyle, fstyle);
            }
            else
            {
                Setter fstyle = new Setter(Control.FontStyleProperty, FontStyles.Normal);

                setStyle(fontstyle, fstyle);
            }
            if (Convert.ToInt32(obj.PresAppearance.FontData.SizeInPoints) != 0)
            {
                Setter fstyle = new Setter(Control.FontSizeProperty, 11d);
                setStyle(fontstyle, fstyle);
            }
            if (obj.PresAppearance.FontData.Name.isFilled())
            {
                Setter fstyle = new Setter(Control.FontFamilyProperty, new FontFamily("Arial"));

                setStyle(fontstyle, fstyle);
            }
            if (obj.PresAppearance.FontData.Bold)
            {
                Setter fstyle = new Setter(Control.FontWeightProperty, FontWeights.Bold);
                setStyle(fontstyle, fstyle);
            }
        }
        /// <summary>
        /// Inserts or replaces a setter, matching on the dependency property's name. The first
        /// setter with that name is removed and the new one is appended at the end, so setters can
        /// change order. A null or sealed style, or a null setter, is ignored.
        /// </summary>
        private static void setStyle(Style fontstyle, Setter fstyleIn)
        {
            if (fontstyle != null && !fontstyle.IsSealed && fstyleIn != null)
            {
                int pos = -1;
                for (int i = 0; i < fontstyle.Setters.Count; i++)
                {
                    Setter f = (Setter)fontstyle.Setters[i];

                    if (fstyleIn.Property.Name.Equals(f.Property.Name))
                    {
                        pos = i;
                        break;
                    }
                }
                if (pos >= 0)
                {
                    fontstyle.Setters.RemoveAt(pos);
                }
                fontstyle.Setters.Add(fstyleIn);
            }
        }

        /// <summary>
        /// Copies the setters of fstyleIn into fontstyle one at a time under the replace-by-name
        /// rule; triggers and other parts of fstyleIn are not copied.
        /// </summary>
        private static void setStyle(Style fontstyle, Style fstyleIn)
        {
            foreach (Setter instyle in fstyleIn.Setters)
            {
                setStyle(fontstyle, instyle);
            }
        }



        /// <summary>
        /// Replaces the control's background with the linear gradient brush that
        /// Gradients.GetLinearGradient builds for the two colors and the chosen style.
        /// </summary>
        private static void SetGradient(System.Windows.Media.Color gcolor1, System.Windows.Media.Color gcolor2, System.Windows.Controls.Control control, Appearance.EGradientStyle gstyle)
        {
            control.Background = Gradients.GetLinearGradient(gcolor1, gcolor2, gstyle);
        }
    }
}
