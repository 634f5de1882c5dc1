/*
 * A rich text comment editor. The constructor fills the font-name box from server settings and the
 * size box from a fixed list, defaulting to Arial and 14. Init loads RTF into the RichTextBox,
 * sets the title and keyword text, and in viewer mode hides the toolbar and keyword area and makes
 * the text read-only. GetData saves the whole document as RTF and returns it with the keyword
 * text. The toolbar handlers format the selection, and Rtb_SelectionChanged mirrors the
 * selection's formatting back into the toolbar.
 */
using Microsoft.Win32;
using CalvoVia.Server;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Text;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Threading;
using Unity;
using VelnoNia;
using PrinoVia.Helpers;

namespace GalmeVo.WPF.Views.DashboardDesigner.Dialogs;

public partial class CommentEditor : System.Windows.Controls.UserControl
{
    #region Fields

    /// <summary>
    /// Resolved in the constructor and used only to read the available font names.
    /// </summary>
    private readonly IWcfConnector _wcfConnector;

    /// <summary>
    /// Bound to Fonttype, and stays empty when the server settings give no font names.
    /// </summary>
    readonly ObservableCollection<string> FontList = new ObservableCollection<string>();
    readonly ObservableCollection<string> FontSizes = new ObservableCollection<string>();

    #endregion

    #region Constructors

    public CommentEditor()
    {
        InitializeComponent();
        _wcfConnector = WcfStaticInstances.Container.Resolve<IWcfConnector>();

        if (_wcfConnector.StarGenSettings.AvailableFontNames != null)
            foreach (var p in _wcfConnector.StarGenSettings.AvailableFontNames)
            {
                FontList.Add(p);
            }
        Fonttype.ItemsSource = FontList;
        Fonttype.SelectedValue = "Arial";
        Rtb.FontFamily = new FontFamily("Arial");

        // Sizes are strings because Rtb_SelectionChanged selects them by the ToString of a size. A
        // 14-point selection matches "14", while a 13-point one matches no entry.
        FontSizes.Add("8");
        FontSizes.Add("9");
        FontSizes.Add("10");
        FontSizes.Add("11");
        FontSizes.Add("12");
        FontSizes.Add("14");
        FontSizes.Add("16");
        FontSizes.Add("18");
        FontSizes.Add("20");
        FontSizes.Add("22");
        FontSizes.Add("24");
        FontSizes.Add("26");
        FontSizes.Add("28");
        FontSizes.Add("36");
        FontSizes.Add("48");
        FontSizes.Add("72");

        Fontheight.ItemsSource = FontSizes;
        Fontheight.SelectedValue = "14";

        Rtb.Focus();
    }
    #endregion

    #region Methods

    public void Init(string text, string commentPlainText, string type, bool showKeywords, bool onlyViewerIn)
    {
        // An empty string loads nothing and leaves the document empty.
        if (text.Length > 0)
        {
            using (MemoryStream streamRtfIn = new MemoryStream(Encoding.Default.GetBytes(text)))
            {
                // Viewer mode replaces the whole document. Edit mode replaces the current
                // selection, which in a freshly built editor is the empty document.
                if (onlyViewerIn)
                {
                    new TextRange(Rtb.Document.ContentStart, Rtb.Document.ContentEnd).Load(streamRtfIn, DataFormats.Rtf);
                }
                else
                {
                    Rtb.Selection.Load(streamRtfIn, DataFormats.Rtf);
                }
            }
        }
        // The keyword box is only overwritten when a non-empty text is given.
        if (!string.IsNullOrEmpty(commentPlainText))
            tbKeywords.Text = commentPlainText;

        tbTitle.Text = type;
        if (showKeywords)
            KeyGrid.Visibility = Visibility.Visible;

        // This runs after the showKeywords step, so viewer mode hides the keyword area even when
        // showKeywords is true; Hidden still keeps the layout space.
        if (onlyViewerIn)
        {
            mainPanel.Visibility = Visibility.Hidden;
            KeyGrid.Visibility = Visibility.Hidden;
            Rtb.IsReadOnly = true;
        }
    }

    public (string Text, string commentPlainText) GetData()
    {
        Stream streamRtfOut = new MemoryStream();
        // Selecting everything makes the saved RTF cover the whole document, and the selection
        // stays on the whole document afterwards.
        Rtb.SelectAll();
        Rtb.Selection.Save(streamRtfOut, DataFormats.Rtf);
        // A MemoryStream fills the whole buffer in this single Read call.
        Byte[] bytes = new Byte[streamRtfOut.Length];
        streamRtfOut.Position = 0;
        streamRtfOut.Read(bytes, 0, (int)streamRtfOut.Length);

        return (Encoding.UTF8.GetString(bytes), tbKeywords.Text);
    }

    private void Fontheight_DropDownClosed(object sender, EventArgs e)
    {
        string fontSize = Fontheight.SelectedItem as string;
        if (fontSize != null)
        {
            // Focus goes back to the text box so typing continues with the new size.
            Rtb.Selection.ApplyPropertyValue(Control.FontSizeProperty, fontSize);
            Rtb.Focus();
        }
    }

    private void Fonttype_DropDownClosed(object sender, EventArgs e)
    {
        string fontFamily = Fonttype.SelectedItem as string;
        if (fontFamily != null)
        {
            Rtb.Selection.ApplyPropertyValue(FontFamilyProperty, fontFamily);
            Rtb.Focus();
        }
    }

    private void BtnTextColor_Click(object sender, RoutedEventArgs e)
    {
        System.Windows.Forms.ColorDialog dialog = new System.Windows.Forms.ColorDialog();
        // Limits the picker to its basic solid colours, without the custom colour section.
        dialog.SolidColorOnly = true;
        dialog.AnyColor = false;
        dialog.FullOpen = false;
        dialog.AllowFullOpen = false;
        if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
        {
            TextRange range = new TextRange(Rtb.Selection.Start, Rtb.Selection.End);
            try
            {
                // The colour goes in as a brush built from its ARGB values. A failed conversion is
                // ignored silently, and the button then shows whatever foreground the selection already has.
                Rtb.Selection.ApplyPropertyValue(FlowDocument.ForegroundProperty,
                    new SolidColorBrush(System.Windows.Media.Color.FromArgb(dialog.Color.A, dialog.Color.R, dialog.Color.G, dialog.Color.B)));
            }
            catch {}
                
            object colorProp = Rtb.Selection.GetPropertyValue(FlowDocument.ForegroundProperty);
            // A selection with mixed foregrounds gives UnsetValue, which is not a Brush, so the
            // button keeps its current foreground.
            if (colorProp is Brush colorBrush)
                BtnTextColor.Foreground = colorBrush;
            Rtb.Focus();
        }
    }

    private void Rtb_SelectionChanged(object sender, RoutedEventArgs e)
    {
        TextRange range;

        range = new TextRange(Rtb.Selection.Start, Rtb.Selection.End);

        // The font family is matched as its name text against the entries in the font list.
        object fontfamToShow =
            range.GetPropertyValue(FlowDocument.FontFamilyProperty).ToString();
        if (fontfamToShow != null)
        {
            Fonttype.SelectedValue = fontfamToShow;
        }

        else
        {
            Fonttype.SelectedValue = FlowDocument.FontFamilyProperty.DefaultMetadata.DefaultValue;
        }

        var fontSizeToShow = range.GetPropertyValue(FlowDocument.FontSizeProperty);
        // A selection with mixed sizes gives UnsetValue, so the FlowDocument default size is shown
        // instead.
        if (fontSizeToShow != DependencyProperty.UnsetValue)
        {
            Fontheight.SelectedValue = fontSizeToShow.ToString();
        }
        else
        {
            Fontheight.SelectedValue = FlowDocument.FontSizeProperty.DefaultMetadata.DefaultValue.ToString();
        }
        var foreground = range.GetPropertyValue(FlowDocument.ForegroundProperty);
        // Mixed foregrounds or a non-brush value show black on the colour button.
        if (foreground != DependencyProperty.UnsetValue && foreground is Brush brush)
        {
            BtnTextColor.Foreground = brush;
        }
        else
        {
            BtnTextColor.Foreground = Brushes.Black;
        }
    }


    #endregion
}
