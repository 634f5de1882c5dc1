/*
 * Subclasses the WPF RichTextBox to act as a standard Lanravan control that shows and edits the
 * text of the star object's presentation object. The constructor sizes the box from pmPresBaseObj
 * and loads PresObj.Text into a single-paragraph FlowDocument. It then hooks OnTextChanged, so
 * every edit writes the plain text back to PresBaseObject.textbase, and styles the box through a
 * private overload that only changes properties the appearance actually specifies. The public
 * AdjustToPresAppearance instead resets every property, using defaults for empty values, and
 * applies underline and alignment block by block. CleanUp detaches the write-back before swapping
 * the document.
 */
using BelveRio.Helpers;
using GalmeVo.WPF.CommonControls.Controls;
using GalmeVo.WPF.Presentation.Controls;
using GalmeVo.WPF.Presentation.MainPage;
using GalmeVo.WPF.StaticHelpers;
using VelnoNia.PresInterfaces;
using CalvoVia.Appearance;
using CalvoVia.Controls;
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace GalmeVo.WPF.Presentation.NativeControls;

public sealed class RichTextBox : System.Windows.Controls.RichTextBox, IStandardLanravanControl // Note: Sync with LanravanNativePage if changing here
    {
        public PresAppearance PresAppearance { get; set; }
        public PresBaseObj PresBaseObject { get; set; }
        public bool VisibilityChangedDuringPrinting { get; set; }
        public IStarObj StarObj { get; set; }

        public StandardRichTextBox StandardRichTextBox { get; set; }

        public RichTextBox(PresBaseObj pmPresBaseObj,
                       StarObj pmStarObj)
        {
            StarObj = pmStarObj;

            // Without pmPresBaseObj the size stays automatic.
            if(pmPresBaseObj != null){
                Width = pmPresBaseObj.Width;
                Height = pmPresBaseObj.Height;
            }

            // Base size that the private appearance overload replaces only when a positive point
            // size is given.
            FontSize = 13;
            // Unlike the other native controls, PresBaseObject is taken even without an
            // appearance. It must be non-null for the text load and for every later OnTextChanged.
            PresBaseObject = pmStarObj.PresObj;
            if (pmStarObj.PresObj != null && pmStarObj.PresObj.PresAppearance != null)
            {
                PresAppearance = pmStarObj.PresObj.PresAppearance;
            }
            HorizontalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Auto;
            VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Auto;
            // The text comes from StarObj.PresObj, not pmPresBaseObj.
            _AddContentToControl(PresBaseObject.Text);
            // Uses the private StarObj overload, which keeps the current values where the
            // appearance is empty instead of resetting them to defaults.
            AdjustToPresAppearance(pmStarObj);
        }

    public void CleanUp()
    {
        PresAppearance = null;
        PresBaseObject = null;
        StarObj = null;
        StandardRichTextBox = null;
        // Swaps in an empty document, as Document rejects null. The write-back handler goes first,
        // since the swap raises TextChanged and PresBaseObject is null by now.
        TextChanged -= OnTextChanged;
        Document = new FlowDocument();
    }

    private void _AddContentToControl(string text)
        {
            // The new document and its paragraph are in place before the handler is attached, so
            // loading the initial text does not write back.
            Document = new FlowDocument();
            Document.Blocks.Add(new Paragraph(new Run(text)));
            TextChanged += OnTextChanged;
        }

        private void OnTextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // Rebuilds the whole plain text on every change. TextRange.Text ends each paragraph
            // with a line break, so typing "abc" stores "abc" followed by a newline.
            PresBaseObject.textbase = new TextRange(Document.ContentStart, Document.ContentEnd).Text;
        }

        /// <summary>
        /// Values other than Disabled and Hidden simply leave the box visible and enabled, without
        /// throwing.
        /// </summary>
        public void SetVisibility(EUIVisibility pmVisiStatus)
        {
            // Resets to visible and enabled first, so the previous state never carries over.
            // Hidden keeps its layout space.
            IsEnabled = true;
            Visibility = Visibility.Visible;
            switch (pmVisiStatus)
            {
                case EUIVisibility.Disabled:
                    IsEnabled = false;
                    break;
                case EUIVisibility.Hidden:
                    IsEnabled = false;
                    Visibility = Visibility.Hidden;
                    break;
            }
        }

        private void AdjustToPresAppearance(StarObj starObjIn)
        {
            // Returns when the star object, its PresObj or the appearance is null.
            if (starObjIn?.PresObj?.PresAppearance == null)
                return;

            // Each property changes only when the appearance sets it. Constructor values, such as
            // FontSize 13, therefore survive empty entries.
            if (!starObjIn.PresObj.PresAppearance.BackColor.isEmpty)
                Background = StyleHelper.GetSolidColorBrushFromArgbColor(starObjIn.PresObj.PresAppearance.BackColor);

            if (!starObjIn.PresObj.PresAppearance.ForeColor.isEmpty)
                Foreground = StyleHelper.GetSolidColorBrushFromArgbColor(starObjIn.PresObj.PresAppearance.ForeColor);

            if (!starObjIn.PresObj.PresAppearance.BorderColor.isEmpty)
                BorderBrush = StyleHelper.GetSolidColorBrushFromArgbColor(starObjIn.PresObj.PresAppearance.BorderColor);

            // Zero is applied and removes the border. Only a negative value keeps the current
            // thickness.
            if (starObjIn.PresObj.PresAppearance.BorderThickness >= 0)
                BorderThickness = new Thickness(starObjIn.PresObj.PresAppearance.BorderThickness);

            // This overload converts the size with ConvertPointsToUwp, while the public overload
            // uses PointsToPixels.
            if (starObjIn.PresObj.PresAppearance.FontData.SizeInPoints > 0)
                FontSize = StyleHelper.ConvertPointsToUwp(starObjIn.PresObj.PresAppearance.FontData.SizeInPoints);

            if (!string.IsNullOrEmpty(starObjIn.PresObj.PresAppearance.FontData.Name))
                FontFamily = new FontFamily(starObjIn.PresObj.PresAppearance.FontData.Name);

            StyleHelper.SetHorizontalAndVerticalAlignmentOfContent(starObjIn.PresObj.PresAppearance, this);

            // Weight and style are always set, since their flags have no empty state.
            FontWeight = starObjIn.PresObj.PresAppearance.FontData.Bold ? FontWeights.Bold : FontWeights.Normal;
            FontStyle = starObjIn.PresObj.PresAppearance.FontData.Italic ? FontStyles.Italic : FontStyles.Normal;
        }

        public void AdjustToPresAppearance(PresAppearance presAppearance)
        {
            if (presAppearance == null)
                return;

            // Empty colours fall back to a white background with black text and border.
            Background = presAppearance.BackColor.isEmpty ? StyleHelper.WhiteBrush : StyleHelper.GetSolidColorBrushFromArgbColor(presAppearance.BackColor);
            Foreground = presAppearance.ForeColor.isEmpty ? StyleHelper.BlackBrush : StyleHelper.GetSolidColorBrushFromArgbColor(presAppearance.ForeColor);

            BorderBrush = presAppearance.BorderColor.isEmpty ? StyleHelper.BlackBrush : StyleHelper.GetSolidColorBrushFromArgbColor(presAppearance.BorderColor);
            // A negative thickness falls back to 1, while 0 removes the border. For example, -1
            // gives 1, 0 gives 0 and 2 gives 2.
            BorderThickness = presAppearance.BorderThickness >= 0 ? new Thickness(presAppearance.BorderThickness) : new Thickness(1);

            FontSize = presAppearance.FontData.SizeInPoints > 0 ? StyleHelper.PointsToPixels(presAppearance.FontData.SizeInPoints) : StyleHelper.PointsToPixels(StyleHelper.DefaultFontSize);
            FontFamily = string.IsNullOrEmpty(presAppearance.FontData.Name) ? new FontFamily(StyleHelper.DefaultFontName) : new FontFamily(presAppearance.FontData.Name);

            FontWeight = presAppearance.FontData.Bold ? FontWeights.Bold : FontWeights.Normal;
            FontStyle = presAppearance.FontData.Italic ? FontStyles.Italic : FontStyles.Normal;

            // The helpers set alignment first. The per-block switches below then overwrite the
            // control-level values whenever the document has at least one block.
            StyleHelper.SetHorizontalAndVerticalAlignmentOfContent(presAppearance, this);
            StyleHelper.SetHorizontalAndVerticalAlignment(presAppearance, this, typeof(RichTextBox));

            // Only blocks present at this call are touched. Blocks added later are not restyled
            // until the next call.
            foreach (var block in Document.Blocks)
            {
                if (presAppearance.FontData.Underline)
                    (block as Paragraph)?.TextDecorations?.Add(TextDecorations.Underline);
                else
                {
                    // Blocks that are not a Paragraph (lists, tables) are skipped, as in the
                    // underline branch above.
                    if ((block as Paragraph)?.TextDecorations?.TryRemove(TextDecorations.Underline, out var textDecorationLocations) == true)
                        (block as Paragraph)!.TextDecorations = textDecorationLocations;
                }

                // Besides each block's TextAlignment, the control's own HorizontalAlignment is
                // set, so the box itself moves within its parent. Auto behaves as Left, and an
                // unknown value throws ArgumentOutOfRangeException.
                switch (presAppearance.TextHAlign)
                {
                    case PresAppearance.HAlign.Left:
                        block.TextAlignment = TextAlignment.Left;
                        HorizontalContentAlignment = HorizontalAlignment.Left;
                        HorizontalAlignment = HorizontalAlignment.Left;
                        break;
                    case PresAppearance.HAlign.Right:
                        block.TextAlignment = TextAlignment.Right;
                        HorizontalContentAlignment = HorizontalAlignment.Right;
                        HorizontalAlignment = HorizontalAlignment.Right;
                        break;
                    case PresAppearance.HAlign.Center:
                        block.TextAlignment = TextAlignment.Center;
                        HorizontalContentAlignment = HorizontalAlignment.Center;
                        HorizontalAlignment = HorizontalAlignment.Center;
                        break;
                    case PresAppearance.HAlign.Auto:
                        block.TextAlignment = TextAlignment.Left;
                        HorizontalContentAlignment = HorizontalAlignment.Left;
                        HorizontalAlignment = HorizontalAlignment.Left;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                // Auto maps to Top here, whereas RadioButton centres on Auto. An unknown value
                // throws.
                switch (presAppearance.TextVAlign)
                {
                    case PresAppearance.VAlign.Top:
                        VerticalContentAlignment = VerticalAlignment.Top;
                        VerticalAlignment = VerticalAlignment.Top;
                        break;
                    case PresAppearance.VAlign.Center:
                        VerticalContentAlignment = VerticalAlignment.Center;
                        VerticalAlignment = VerticalAlignment.Center;
                        break;
                    case PresAppearance.VAlign.Bottom:
                        VerticalContentAlignment = VerticalAlignment.Bottom;
                        VerticalAlignment = VerticalAlignment.Bottom;
                        break;
                    case PresAppearance.VAlign.Auto:
                        VerticalContentAlignment = VerticalAlignment.Top;
                        VerticalAlignment = VerticalAlignment.Top;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

    /// <summary>
    /// Explicit implementation that forwards the interface's Style to FrameworkElement.Style.
    /// </summary>
    Style IStandardLanravanControl.Style { get => Style; set => Style = value; }
}
