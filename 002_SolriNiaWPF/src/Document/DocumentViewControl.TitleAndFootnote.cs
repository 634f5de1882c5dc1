using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using GalmeVo.WPF.StaticHelpers;
using SolriNia.WPF.Map;
using SolriNia.WPF.Result;
using BelveRio.Infrastructure;
using BelveRio.Models;
using VelnoNia;
using CalvoVia.AllPower;
using CalvoVia.Appearance;
using CalvoVia.Controls.Graph;
using CalvoVia.Controls.Map;
using CalvoVia.Controls.Table;
using CalvoVia.Controls.Tacho;
using CalvoVia.MetaInfos;

namespace SolriNia.WPF.Document;

/// <summary>
/// Interaktionslogik für DocumentViewControl.xaml
/// </summary>
public partial class DocumentViewControl : UserControl, IDisposable, IDocumentViewControl
{
    internal void SetAdditionalTitle(AllPowerResult actualAllPowerResult, TextBlock tb)
    {
        // With no additional title text the block collapses whatever the definition flags say; the
        // per-type checks below repeat the empty test and also honour ShowAdditionalTitle.
        if (string.IsNullOrEmpty(actualAllPowerResult.StarDataset.TitleAdditional))
        {
            tb.Visibility = Visibility.Collapsed;
        }
        else
        {
            PresAppearance currentAppearance;
            PresAppearance.HAlign horizontalAlignment;
            string text;
            Brush background;
            Brush foreground;
            var tachoDef = actualAllPowerResult.TachoDef;
            if (tachoDef != null)
            {
                if (!actualAllPowerResult.TachoDef.ShowAdditionalTitle ||
                    string.IsNullOrEmpty(actualAllPowerResult.StarDataset.TitleAdditional))
                {
                    tb.Visibility = Visibility.Collapsed;
                    return;
                }
                currentAppearance = tachoDef.TitleAdditionalAppearance;
                background = actualAllPowerResult.TachoDef.BackGroundColor != null
                    ? tachoDef.BackGroundColor.GetSolidColorBrushFromArgbColor()
                    : Brushes.Transparent;
                foreground = currentAppearance.ForeColor.GetSolidColorBrushFromArgbColor();
                horizontalAlignment = tachoDef.AdditionalTitleTextHAlign;
                text = actualAllPowerResult.StarDataset.TitleAdditional;
            }
            else
            {
                var graphDef = actualAllPowerResult.GraphDef;
                if (graphDef != null)
                {
                    if (!graphDef.ShowAdditionalTitle ||
                        string.IsNullOrEmpty(actualAllPowerResult.StarDataset.TitleAdditional))
                    {
                        tb.Visibility = Visibility.Collapsed;
                        return;
                    }
                    currentAppearance = graphDef.TitleAdditionalAppearance;
                    background = graphDef.BackGroundColor != null
                        ? graphDef.BackGroundColor.GetSolidColorBrushFromArgbColor()
                        : Brushes.Transparent;
                    foreground = currentAppearance.ForeColor.GetSolidColorBrushFromArgbColor();
                    horizontalAlignment = graphDef.AdditionalTitleTextHAlign;
                    text = actualAllPowerResult.StarDataset.TitleAdditional;
                }
                else
                {
                    var mapDef = actualAllPowerResult.MapDef;
                    if (mapDef != null)
                    {
                        if (!mapDef.ShowAdditionalTitle ||
                            string.IsNullOrEmpty(actualAllPowerResult.StarDataset.TitleAdditional))
                        {
                            tb.Visibility = Visibility.Collapsed;
                            return;
                        }
                        currentAppearance = mapDef.TitleAdditionalAppearance;
                        background = actualAllPowerResult.MapDef.BackGroundColor != null
                            ? actualAllPowerResult.MapDef.BackGroundColor.GetSolidColorBrushFromArgbColor()
                            : Brushes.Transparent;
                        foreground = currentAppearance.ForeColor.GetSolidColorBrushFromArgbColor();
                        horizontalAlignment = mapDef.AdditionalTitleTextHAlign;
                        text = actualAllPowerResult.StarDataset.TitleAdditional;
                    }
                    else
                    {
                        // A result with no gauge, graph or map definition leaves the text block
                        // untouched, including its current visibility.
                        return;
                    }
                }
            }

            SetTextBox(tb, currentAppearance, horizontalAlignment, text, background, foreground);
        }
    }

    internal void SetTitle(AllPowerResult actualAllPowerResult, TextBlock tb, TextBlock tbPdfTitle, Viewbox vbImage,
        Border bImagePreviewRect, MapViewControl.ColsInfo colsInfo = null, bool forceTitle = false)
    {
        if ((rtWcfConnector?.StarHelper?.StarGenSettings?.PdfShowTitle ?? false) &&
            (!string.IsNullOrEmpty(rtWcfConnector.StarHelper.StarGenSettings.PdfTitle) ||
            rtWcfConnector.StarHelper.StarGenSettings.PdfTitleImage != null))
        {
            var presAppearance = rtWcfConnector.StarHelper.StarGenSettings.PdfTitleAppearance;
            Brush background;
            // Background order is map, gauge, graph, table: the first definition with a colour
            // wins, else transparent.
            if (actualAllPowerResult.MapDef?.BackGroundColor != null)
            {
                background = actualAllPowerResult.MapDef.BackGroundColor.GetSolidColorBrushFromArgbColor();
            }
            else if (actualAllPowerResult.TachoDef?.BackGroundColor != null)
            {
                background = actualAllPowerResult.TachoDef.BackGroundColor.GetSolidColorBrushFromArgbColor();
            }
            else if (actualAllPowerResult.GraphDef?.BackGroundColor != null)
            {
                background = actualAllPowerResult.GraphDef.BackGroundColor.GetSolidColorBrushFromArgbColor();
            }
            else if (actualAllPowerResult.TableDef?.BackGroundColor != null)
            {
                background = actualAllPowerResult.TableDef.BackGroundColor.GetSolidColorBrushFromArgbColor();
            }
            else
            {
                background = Brushes.Transparent;
            }

            // A transparent PDF title colour is replaced by black in the shared settings object
            // itself, so the change persists for every later caller that reads PdfTitleAppearance.
            if (presAppearance.ForeColor.ColorIsTransparent())
            {
                presAppearance.ForeColor = new SolidColorBrush(Colors.Black).GetArgbColorFromBrush();
            }

            var foreground = presAppearance.ForeColor.GetSolidColorBrushFromArgbColor();
            var horizontalAlignment = rtWcfConnector.StarHelper.StarGenSettings.PdfTitleHorAlign;
            var verAlignment = rtWcfConnector.StarHelper.StarGenSettings.PdfTitleVerAlign;
            if (!string.IsNullOrEmpty(rtWcfConnector.StarHelper.StarGenSettings.PdfTitle))
            {
                var text = rtWcfConnector.StarHelper.StarGenSettings.PdfTitle;
                tbPdfTitle.Height = rtWcfConnector.StarHelper.StarGenSettings.PdfTitleHeight;
                SetTextBox(tbPdfTitle, presAppearance, horizontalAlignment, text, background, foreground);
                SetVerAlignment(tbPdfTitle, verAlignment);
                // The PDF title is fully styled but left collapsed, as are the image box and
                // preview, so it stays hidden in the on-screen view until something else makes it
                // visible.
                tbPdfTitle.Visibility = Visibility.Collapsed;
                vbImage.Visibility = Visibility.Collapsed;
                if (bImagePreviewRect != null)
                {
                    // Clearing the preview child drops any title image set by an earlier call, so
                    // text and image never show together.
                    bImagePreviewRect.Child = null;
                    bImagePreviewRect.Visibility = Visibility.Collapsed;
                }

                // 10 units above and 5 below separate the PDF title from the content that follows.
                tbPdfTitle.Margin = new Thickness(0, 10, 0, 5);
            }
            else
            {
                // With no title text, the image branch only runs when a preview border is
                // supplied; otherwise nothing is set for the PDF title.
                if (rtWcfConnector.StarHelper.StarGenSettings.PdfTitleImage != null && bImagePreviewRect != null)
                {
                    tbPdfTitle.Visibility = Visibility.Collapsed;
                    vbImage.Visibility = Visibility.Collapsed;
                    vbImage.Height = rtWcfConnector.StarHelper.StarGenSettings.PdfTitleHeight;
                    vbImage.Width = rtWcfConnector.StarHelper.StarGenSettings.PdfTitleWidth;
                    var source =
                        rtWcfConnector.StarHelper.StarGenSettings.PdfTitleImage.ByteArrayToBitmapSource();
                    var imageBrush = new ImageBrush
                    {
                        Stretch = Stretch.Uniform,
                        ImageSource = source
                    };
                    // The preview rectangle is fixed at 250 by 250 whatever PdfTitleWidth and
                    // PdfTitleHeight say; those sizes go to the view box only, and Uniform stretch
                    // keeps the image's aspect ratio inside the square.
                    var pdfTitleImageRect = new Rectangle
                    {
                        Fill = imageBrush,
                        Margin = new Thickness(1),
                        Width = 250,
                        Height = 250
                    };
                    bImagePreviewRect.Child = pdfTitleImageRect;
                    tbPdfTitle.Text = "";
                }
            }
        }

        if (string.IsNullOrEmpty(actualAllPowerResult.StarDataset.Title))
        {
            tb.Visibility = Visibility.Collapsed;
        }
        else
        {
            Brush background;
            Brush foreground;
            string title;
            PresAppearance currentAppearance;
            PresAppearance.HAlign horizontalAlignment;
            var mapDef = actualAllPowerResult.MapDef;
            if (mapDef != null)
            {
                if (!mapDef.ShowTitle || string.IsNullOrEmpty(actualAllPowerResult.StarDataset.Title))
                {
                    tb.Visibility = Visibility.Collapsed;
                    return;
                }
                currentAppearance = mapDef.Title1Appearance;
                background = actualAllPowerResult.MapDef.BackGroundColor != null
                    ? actualAllPowerResult.MapDef.BackGroundColor.GetSolidColorBrushFromArgbColor()
                    : Brushes.Transparent;
                foreground = currentAppearance.ForeColor.GetSolidColorBrushFromArgbColor();
                horizontalAlignment = mapDef.MainTitleTextHAlign;
                // Only when the columns carry key figures and the map's Title1 holds the "@COLDIM"
                // marker is the default column caption in the dataset title swapped for the field
                // caption; otherwise the title is used as is.
                if (colsInfo?.HasKeyFigures == true)
                {
                    title = actualAllPowerResult.MapDef.Title1.Contains("@COLDIM")
                        ? actualAllPowerResult.StarDataset.Title.Replace(colsInfo.DefaultCaption, colsInfo.FieldCaption)
                        : actualAllPowerResult.StarDataset.Title;
                }
                else
                {
                    title = actualAllPowerResult.StarDataset.Title;
                }
            }
            else
            {
                var graphDef = actualAllPowerResult.GraphDef;
                // Graphs alone honour forceTitle: a graph with ShowTitle off still gets its title
                // when forceTitle is true, while maps, tables and gauges ignore the flag.
                if (graphDef != null)
                {
                    if ((!graphDef.ShowTitle && !forceTitle) || string.IsNullOrEmpty(actualAllPowerResult.StarDataset.Title))
                    {
                        tb.Visibility = Visibility.Collapsed;
                        return;
                    }
                    currentAppearance = graphDef.Title1Appearance;
                    background = actualAllPowerResult.GraphDef.BackGroundColor != null
                        ? actualAllPowerResult.GraphDef.BackGroundColor.GetSolidColorBrushFromArgbColor()
                        : Brushes.Transparent;
                    foreground = currentAppearance.ForeColor.GetSolidColorBrushFromArgbColor();
                    horizontalAlignment = graphDef.MainTitleTextHAlign;
                    title = actualAllPowerResult.StarDataset.Title;
                }
                else
                {
                    var tableDef = actualAllPowerResult.TableDef;
                    if (tableDef != null)
                    {
                        // A table shown as a data field never gets a title, even with ShowTitle on
                        // and a non-empty dataset title.
                        if (!tableDef.ShowTitle || tableDef.ShowTableAsDataField ||
                            string.IsNullOrEmpty(actualAllPowerResult.StarDataset.Title))
                        {
                            tb.Visibility = Visibility.Collapsed;
                            return;
                        }
                        currentAppearance = tableDef.Title1Appearance;
                        background = actualAllPowerResult.TableDef.BackGroundColor != null
                            ? actualAllPowerResult.TableDef.BackGroundColor.GetSolidColorBrushFromArgbColor()
                            : Brushes.Transparent;
                        foreground = currentAppearance.ForeColor.GetSolidColorBrushFromArgbColor();
                        horizontalAlignment = tableDef.MainTitleTextHAlign;
                        title = actualAllPowerResult.StarDataset.Title;
                        if (!string.IsNullOrEmpty(actualAllPowerResult.StarDataset.UnitTitle) && tableDef.ShowUnitTitle)
                        {
                            title = title + " (" + actualAllPowerResult.StarDataset.UnitTitle + ")";
                        }

                        // Tables use a tight 1-unit vertical margin; other types keep whatever
                        // margin the block already had.
                        tb.Margin = new Thickness(0, 1, 0, 1);
                    }
                    else
                    {
                        var tachoDef = actualAllPowerResult.TachoDef;
                        if (tachoDef != null)
                        {
                            if (!tachoDef.ShowTitle || string.IsNullOrEmpty(actualAllPowerResult.StarDataset.Title))
                            {
                                tb.Visibility = Visibility.Collapsed;
                                return;
                            }
                            currentAppearance = tachoDef.Title1Appearance;
                            background = actualAllPowerResult.TachoDef.BackGroundColor != null
                                ? actualAllPowerResult.TachoDef.BackGroundColor.GetSolidColorBrushFromArgbColor()
                                : Brushes.Transparent;
                            foreground = currentAppearance.ForeColor.GetSolidColorBrushFromArgbColor();
                            horizontalAlignment = tachoDef.MainTitleTextHAlign;
                            title = actualAllPowerResult.StarDataset.Title;
                            if (!string.IsNullOrEmpty(actualAllPowerResult.StarDataset.UnitTitle) &&
                                tachoDef.ShowUnitTitle)
                            {
                                title = title + " (" + actualAllPowerResult.StarDataset.UnitTitle + ")";
                            }
                        }
                        else
                        {
                            // A result with none of the four definitions leaves the title block as
                            // it was.
                            return;
                        }
                    }
                }
            }

            SetTextBox(tb, currentAppearance, horizontalAlignment, title, background, foreground);
        }
    }

    internal void SetFootnote(AllPowerResult actualAllPowerResult, TextBlock tb, TextBlock tbPdfFooter,
        MapViewControl.ColsInfo colsInfo = null)
    {
        PresAppearance currentAppearance = null;
        var horizontalAlignment = PresAppearance.HAlign.Left;
        string text = string.Empty;
        Brush background;
        Brush foreground;
        if ((rtWcfConnector?.StarHelper?.StarGenSettings?.PdfShowFootnote ?? false) &&
            !string.IsNullOrEmpty(rtWcfConnector.StarHelper.StarGenSettings.PdfFootnote))
        {
            var presAppearance = rtWcfConnector.StarHelper.StarGenSettings.PdfFootnoteAppearance;
            if (actualAllPowerResult.MapDef?.BackGroundColor != null)
            {
                background = actualAllPowerResult.MapDef.BackGroundColor.GetSolidColorBrushFromArgbColor();
            }
            else if (actualAllPowerResult.TachoDef?.BackGroundColor != null)
            {
                background = actualAllPowerResult.TachoDef.BackGroundColor.GetSolidColorBrushFromArgbColor();
            }
            else if (actualAllPowerResult.GraphDef?.BackGroundColor != null)
            {
                background = actualAllPowerResult.GraphDef.BackGroundColor.GetSolidColorBrushFromArgbColor();
            }
            else if (actualAllPowerResult.TableDef?.BackGroundColor != null)
            {
                background = actualAllPowerResult.TableDef.BackGroundColor.GetSolidColorBrushFromArgbColor();
            }
            else
            {
                background = Brushes.Transparent;
            }

            // As with the PDF title, a transparent footnote colour is overwritten with black on
            // the stored settings object, not on a copy.
            if (presAppearance.ForeColor.ColorIsTransparent())
            {
                presAppearance.ForeColor = new SolidColorBrush(Colors.Black).GetArgbColorFromBrush();
            }

            foreground = presAppearance.ForeColor.GetSolidColorBrushFromArgbColor();
            horizontalAlignment = rtWcfConnector.StarHelper.StarGenSettings.PdfFootnoteHorAlign;
            var footnote = rtWcfConnector.StarHelper.StarGenSettings.PdfFootnote;
            // The PDF footer is only styled when a target block is passed, and it too is left
            // collapsed.
            if (tbPdfFooter != null)
            {
                SetTextBox(tbPdfFooter, presAppearance, horizontalAlignment, footnote, background, foreground);
                tbPdfFooter.Visibility = Visibility.Collapsed;
                // 3 on the sides, 5 above, 10 below.
                tbPdfFooter.Margin = new Thickness(3, 5, 3, 10);
            }
        }

        if (string.IsNullOrEmpty(actualAllPowerResult.StarDataset.FooterTitle))
        {
            tb.Visibility = Visibility.Collapsed;
        }
        else
        {
            if (actualAllPowerResult.MapDef != null)
            {
                // Visibility depends on the definition's own FootNote being non-empty, while the
                // text displayed comes from the dataset's FooterTitle; both must be set for the
                // footnote to appear.
                if (!actualAllPowerResult.MapDef.ShowFootNote ||
                    string.IsNullOrEmpty(actualAllPowerResult.MapDef.FootNote))
                {
                    tb.Visibility = Visibility.Collapsed;
                    return;
                }
                currentAppearance = actualAllPowerResult.MapDef.FootNoteAppearance;
                background = actualAllPowerResult.MapDef.BackGroundColor != null
                    ? actualAllPowerResult.MapDef.BackGroundColor.GetSolidColorBrushFromArgbColor()
                    : Brushes.Transparent;
                // The map's footnote appearance object is changed in place here; graph footnotes
                // get no such fallback and keep a transparent colour.
                if (currentAppearance.ForeColor.ColorIsTransparent())
                {
                    currentAppearance.ForeColor = new SolidColorBrush(Colors.Black).GetArgbColorFromBrush();
                }

                foreground = currentAppearance.ForeColor.GetSolidColorBrushFromArgbColor();
                horizontalAlignment = actualAllPowerResult.MapDef.FootNoteTextHAlign;
                // Same rule as the map title: the footer caption is swapped only with key-figure
                // columns and an "@COLDIM" marker in the map footnote. The check reads
                // MapDef.FootNote, but the text shown is StarDataset.FooterTitle.
                text = colsInfo?.HasKeyFigures == true
                    ? actualAllPowerResult.MapDef.FootNote.Contains("@COLDIM")
                        ? actualAllPowerResult.StarDataset.FooterTitle.Replace(colsInfo.DefaultCaption,
                            colsInfo.FieldCaption)
                        : actualAllPowerResult.StarDataset.FooterTitle
                    : actualAllPowerResult.StarDataset.FooterTitle;
            }
            else
            {
                if (actualAllPowerResult.GraphDef != null)
                {
                    if (!actualAllPowerResult.GraphDef.ShowFootNote ||
                        string.IsNullOrEmpty(actualAllPowerResult.GraphDef.FootNote))
                    {
                        tb.Visibility = Visibility.Collapsed;
                        return;
                    }
                    currentAppearance = actualAllPowerResult.GraphDef.FootNoteAppearance;
                    background = actualAllPowerResult.GraphDef.BackGroundColor != null
                        ? actualAllPowerResult.GraphDef.BackGroundColor.GetSolidColorBrushFromArgbColor()
                        : Brushes.Transparent;
                    foreground = currentAppearance.ForeColor.GetSolidColorBrushFromArgbColor();
                    horizontalAlignment = actualAllPowerResult.GraphDef.FootNoteTextHAlign;
                    text = actualAllPowerResult.StarDataset.FooterTitle;
                }
                else if (actualAllPowerResult.TableDef != null)
                {
                    if (!actualAllPowerResult.TableDef.ShowFootNote || actualAllPowerResult.TableDef.ShowTableAsDataField || string.IsNullOrEmpty(actualAllPowerResult.TableDef.FootNote))
                    {
                        tb.Visibility = Visibility.Collapsed;
                        return;
                    }
                    currentAppearance = actualAllPowerResult.TableDef.FootNoteAppearance;
                    background = actualAllPowerResult.TableDef.BackGroundColor != null
                        ? actualAllPowerResult.TableDef.BackGroundColor.GetSolidColorBrushFromArgbColor()
                        : Brushes.Transparent;
                    horizontalAlignment = actualAllPowerResult.TableDef.FootNoteTextHAlign;
                    if (currentAppearance.ForeColor.ColorIsTransparent())
                    {
                        currentAppearance.ForeColor = new SolidColorBrush(Colors.Black).GetArgbColorFromBrush();
                    }

                    foreground = currentAppearance.ForeColor.GetSolidColorBrushFromArgbColor();
                    text = actualAllPowerResult.StarDataset.FooterTitle;
                }
                else if (actualAllPowerResult.TachoDef != null)
                {
                    if (!actualAllPowerResult.TachoDef.ShowFootNote ||
                        string.IsNullOrEmpty(actualAllPowerResult.TachoDef.FootNote))
                    {
                        tb.Visibility = Visibility.Collapsed;
                        return;
                    }
                    currentAppearance = actualAllPowerResult.TachoDef.FootNoteAppearance;
                    background = actualAllPowerResult.TachoDef.BackGroundColor != null
                        ? actualAllPowerResult.TachoDef.BackGroundColor.GetSolidColorBrushFromArgbColor()
                        : Brushes.Transparent;
                    horizontalAlignment = actualAllPowerResult.TachoDef.FootNoteTextHAlign;
                    if (currentAppearance.ForeColor.ColorIsTransparent())
                    {
                        currentAppearance.ForeColor = new SolidColorBrush(Colors.Black).GetArgbColorFromBrush();
                    }

                    foreground = currentAppearance.ForeColor.GetSolidColorBrushFromArgbColor();
                    text = actualAllPowerResult.StarDataset.FooterTitle;
                }
                else
                {
                    // Likewise, with no definition the footnote block is left as it was.
                    return;
                }
            }

            SetTextBox(tb, currentAppearance, horizontalAlignment, text, background, foreground);
            tb.Margin = new Thickness(3);
        }
    }

    /// <summary>
    /// Makes the block visible and applies font, colours, alignment and text. Height is fixed from
    /// the line count, so text must not be null.
    /// </summary>
    private void SetTextBox(TextBlock tb, PresAppearance presAppearance, PresAppearance.HAlign hAlign, string text,
        Brush background, Brush foreground)
    {
        tb.Visibility = Visibility.Visible;
        // An empty font name keeps the block's current font family rather than creating an empty
        // FontFamily.
        if (!string.IsNullOrEmpty(presAppearance.FontData.Name))
        {
            tb.FontFamily = new FontFamily(presAppearance.FontData.Name);
        }
        tb.FontSize = StyleHelper.ConvertPointsToUwp(presAppearance.FontData.SizeInPoints);
        // LineSpacing is read after the family is set, so the height matches the font actually
        // used.
        var lineSpacingOrg = tb.FontFamily.LineSpacing;
        tb.TextDecorations = presAppearance.FontData.Underline ? TextDecorations.Underline : null;
        // Height = size × line spacing × (newlines + 1); for example 12 × 1.2 × 3 = 43.2 for a
        // text with two line breaks. Lines wrapped by width are not counted.
        var count = text.Count(t => t == '\n');
        tb.Height = tb.FontSize * lineSpacingOrg * (count + 1);
        tb.Foreground = foreground;
        tb.FontStyle = presAppearance.FontData.Italic ? FontStyles.Italic : FontStyles.Normal;
        tb.FontWeight = presAppearance.FontData.Bold ? FontWeights.Bold : FontWeights.Normal;
        SetAlignment(tb, hAlign);
        tb.Background = background;
        tb.Text = text;
    }


    /// <summary>
    /// Sets both the text alignment and the block's own placement, so a block narrower than its
    /// container still moves to that side. A value outside these four changes nothing.
    /// </summary>
    private void SetAlignment(TextBlock tb, PresAppearance.HAlign haligne)
    {
        switch (haligne)
        {
            case PresAppearance.HAlign.Left:
                tb.TextAlignment = TextAlignment.Left;
                tb.HorizontalAlignment = HorizontalAlignment.Left;
                break;
            // Standard behaves like Left.
            case PresAppearance.HAlign.Standard:
                tb.TextAlignment = TextAlignment.Left;
                tb.HorizontalAlignment = HorizontalAlignment.Left;
                break;
            case PresAppearance.HAlign.Right:
                tb.TextAlignment = TextAlignment.Right;
                tb.HorizontalAlignment = HorizontalAlignment.Right;
                break;
            // Default centres the text.
            case PresAppearance.HAlign.Default:
                tb.TextAlignment = TextAlignment.Center;
                tb.HorizontalAlignment = HorizontalAlignment.Center;
                break;
        }
    }

    private void SetVerAlignment(TextBlock tb, PresAppearance.VAlign vertAlign)
    {
        switch (vertAlign)
        {
            // Standard behaves like Middle. Any other value leaves the current vertical alignment.
            case PresAppearance.VAlign.Standard:
            case PresAppearance.VAlign.Middle:
                tb.VerticalAlignment = VerticalAlignment.Center;
                break;
            case PresAppearance.VAlign.Top:
                tb.VerticalAlignment = VerticalAlignment.Top;
                break;
            case PresAppearance.VAlign.Bottom:
                tb.VerticalAlignment = VerticalAlignment.Bottom;
                break;
        }
    }

    // second copy of DocumentViewControl.ChangeSlicerAsync: the copy in DocumentViewControl.SlicerAndServerActions.cs is kept
#if SECOND_COPY
    /// <summary>
    /// Setzt bei aktivierter Serienelemente-Vorgabe den Slicer auf die entsprechende Slicervorgabe und versorgt die neuen Choose-Elemente-Äste mit Daten. Alle synchronisierten Choose-Elemente-Äste erhalten die gleiche Slicervorgabe.
    /// </summary>
    /// <param name="changeOnlySyncSlicerIn">Die Slicervorgabe darf nur in synchronisierten Choose-Elemente-Ästen geändert werden.</param>
    /// <param name="pmStarElement">Das Element für den geänderten Slicer.</param>
    /// <param name="actualAllPowerId" > Die AllPowerId, welche die Methode auslöst.</param>
    /// <param name="resultViewControlIn">Wenn diese Methode durch den Doppelclick auf einen BubbleChart angestossen wird, soll sich nur die zugrunde liegende AllPower aktualiseren, aber keine Synchronisationen beeinflussen.</param>
    public async Task ChangeSlicerAsync(StarElement pmStarElement, bool changeOnlySyncSlicerIn,
        string actualAllPowerId = "", IResultViewControl resultViewControlIn = null, bool indicateChange = true)
    {
        MandatoryHelper.CheckForNull(pmStarElement, nameof(pmStarElement));
        // Returns at once when no stored element preset matches a dimension of this cube.
        // HasPreSettings also reloads the preset list used below.
        if (!HasPreSettings(pmStarElement.Cube))
        {
            await Task.CompletedTask;
            return;
        }
        foreach (var dim in pmStarElement.Cube.Dims)
        {
            var viewnodeId = GetPreSettingViewnodeId(dim.DimId);
            if (!string.IsNullOrEmpty(viewnodeId))
            {
                // The caller's AllPower id is used only for a dimension of the triggering cube
                // itself, same database and master; any other dimension uses its first AllPower
                // id, so AllPowerIds must not be empty.
                var allPowerId = !string.IsNullOrEmpty(actualAllPowerId) &&
                                 dim.DimId.DatabaseId == pmStarElement.Cube.DatabaseId &&
                                 dim.DimId.MasterId == pmStarElement.Cube.CubeMasterId
                    ? actualAllPowerId
                    : dim.AllPowerIds[0];
                // The current slicer member is saved before the preset is applied and restored
                // after the loop body ("set the original slicer preset again").
                var currentViewnodeId = PresAppearance.GetDisplayMemberX(pmStarElement, allPowerId);
                var j = await DataService.GetDataForMetaTaskAsync(null, viewnodeId, "", allPowerId, 0, 0, null,
                    pmStarElement);
                if (j != null)
                {
                    dynamic changeStarElement = null;
                    var memberArray = (object[]) StaticHelpers.PropertyHelper.GetPropValue(j, "MemberArray");
                    // No members for the preset means this dimension is skipped, which also skips
                    // the restore step below.
                    if (memberArray.Length <= 0) continue;
                    switch (pmStarElement)
                    {
                        case StarDim starDim:
                        {
                            var value = (object[]) StaticHelpers.PropertyHelper.GetPropValue(memberArray[0], "Value");
                            dynamic dynValue = value[0];
                            dynamic starDimOld =
                                pmStarElement.Cube.Dims.FirstOrDefault(t => t.DimId.Equals(starDim.DimId));
                            if (starDimOld != null)
                            {
                                // A preset view node of "0" clears the slicer member instead of
                                // naming one.
                                if (viewnodeId.Equals("0"))
                                {
                                    starDimOld.DisplayMemberXOfSlicer = null;
                                }
                                else
                                {
                                    // An empty name, or the names "timeline" and "senseless", also
                                    // clear the slicer rather than being stored as a member.
                                    if (string.IsNullOrEmpty(dynValue.Name) || dynValue.Name == "timeline" || dynValue.Name == "senseless")
                                    {
                                        starDimOld.DisplayMemberXOfSlicer = null;
                                    }
                                    else
                                    {
                                        starDimOld.DisplayMemberXOfSlicer = dynValue.Name;
                                    }
                                }

                                changeStarElement = starDimOld;
                            }
                            else
                            {
                                this.CtlResult.PortalInformation("Notify", "ElementPreSettingMissing");
                            }
                            break;
                        }
                        case StarTimeline _:
                        {
                            var value = (object[]) StaticHelpers.PropertyHelper.GetPropValue(memberArray[0], "Value");
                            dynamic dynValue = value[0];
                            // Looked up by the element's own DimId among the cube's dimensions.
                            dynamic starTimeline = pmStarElement.Cube.Dims.FirstOrDefault(t => t.DimId.Equals(pmStarElement.DimId));
                            if (starTimeline != null)
                            {
                                if (viewnodeId.Equals("0"))
                                {
                                    starTimeline.DisplayMemberXOfSlicer = null;
                                }
                                else
                                {
                                    if (string.IsNullOrEmpty(dynValue.Name) || dynValue.Name == "timeline" || dynValue.Name == "senseless")
                                    {
                                        starTimeline.DisplayMemberXOfSlicer = null;
                                    }
                                    else
                                    {
                                        starTimeline.DisplayMemberXOfSlicer = dynValue.Name;
                                    }
                                }
                                changeStarElement = starTimeline;
                            }
                            else
                            {
                                this.CtlResult.PortalInformation("Notify", "ElementPreSettingMissing");
                            }
                            break;
                        }
                    }

                    if (changeStarElement != null)
                    {
                        //in allen synchronisierten ResultViewControlns den gleichen Slicer anzeigen
                        foreach (var cube in pmStarElement.AllPower.Cubes)
                        {
                            foreach (var resultVC in Context.ResultViewControls)
                            {
                                var starElement = resultVC.StarDataset.Cube.Dims.FirstOrDefault(t => t.DimId.Equals(changeStarElement.DimId));
                                if (starElement == null) continue;
                                // In sync-only mode the triggering control itself is skipped; only
                                // the synchronized ones change.
                                if (changeOnlySyncSlicerIn && resultVC.MingiNo == resultViewControlIn?.MingiNo) continue;
                                // A control is updated when its cube shares a non-empty SyncJobId
                                // with the trigger's cube, or when no trigger control is given and
                                // the cube syncs with the current dataset's AllPower, or when it
                                // is the trigger control itself.
                                if (!string.IsNullOrEmpty(cube.SyncJobId) && cube.SyncJobId == resultViewControlIn?.StarDataset.Cube.SyncJobId || StarDatasetHelper.SyncWithOtherAllPowers(cube, StarDatasetHelper.ActualStarDataset.AllPower) && resultViewControlIn == null || resultVC.MingiNo == resultViewControlIn?.MingiNo)
                                {
                                    // Controls on the same cube as the element get the caller's
                                    // AllPower id; others keep their own.
                                    var allPowerIdNew = resultVC.StarDataset.Cube.CubeMasterId.Equals(pmStarElement.Cube.CubeMasterId) && resultVC.StarDataset.Cube.DatabaseId.Equals(pmStarElement.Cube.DatabaseId) ? actualAllPowerId : resultVC.StarDataset.AllPower.AllPowerId;
                                    switch (starElement)
                                    {
                                        case StarDim starDim:
                                            switch (changeStarElement)
                                            {
                                                case StarDim _:
                                                {
                                                    // changeToScreen returning false leaves the
                                                    // control's slicer member unchanged.
                                                    if (!changeToScreen(resultVC, starDim, null, allPowerIdNew, indicateChange)) break;
                                                    starDim.DisplayMemberXOfSlicer = null;
                                                    break;
                                                }
                                                case StarTimeline starTimeline:
                                                {
                                                    if (!changeToScreen(resultVC, starDim, starTimeline, allPowerIdNew, indicateChange)) break;
                                                    starDim.DisplayMemberXOfSlicer = starTimeline.DisplayMemberXOfSlicer;
                                                    break;
                                                }
                                            }

                                            break;
                                        case StarTimeline starTimeline:
                                            switch (changeStarElement)
                                            {
                                                case StarDim oDim:
                                                {
                                                    if (!changeToScreen(resultVC, oDim, starTimeline, allPowerIdNew, indicateChange)) break;
                                                    starTimeline.DisplayMemberXOfSlicer = null;
                                                    break;
                                                }
                                                case StarTimeline _:
                                                {
                                                    if (!changeToScreen(resultVC, null, starTimeline, allPowerIdNew, indicateChange)) break;
                                                    starTimeline.DisplayMemberXOfSlicer = null;
                                                    break;
                                                }
                                            }

                                            break;
                                    }
                                }
                            }
                        }
                    }
                }

                //wieder die ursprüngliche Slicervorgabe setzen
                var dimOld = pmStarElement.Cube.Dims.FirstOrDefault(t => t.DimId.Equals(dim.DimId));
                if (dimOld != null)
                {
                    // Timeline dimensions restore through the cube's TimelineDim, not the matched
                    // entry; other dimension types not listed are not restored.
                    switch (dim.DimType)
                    {
                        case DimType.NormalDim:
                        case DimType.Entity:
                        case DimType.Predict:
                            dimOld.DisplayMemberXOfSlicer = currentViewnodeId;
                            break;
                        case DimType.Timeline:
                            pmStarElement.Cube.TimelineDim.DisplayMemberXOfSlicer = currentViewnodeId;
                            break;
                    }
                }
            }
            else
            {
                var currentViewnodeId = PresAppearance.GetDisplayMemberX(pmStarElement, actualAllPowerId);
                if (string.IsNullOrEmpty(currentViewnodeId))
                {
                    // With no current member, the notice appears only when the first timeline
                    // dimension's key-figure view node is not "0"; an AllPower with no timeline
                    // dimension shows no notice.
                    if (pmStarElement.AllPower.AllDims.FirstOrDefault((t =>
                            t.DimType == DimType.Timeline))
                        ?.RelatedViewNodeIdKeyFigure.Equals("0") == false)
                    {
                        MessageBoxHelper.AtlasInformation("Notify", "ElementsHavePresetting");
                    }
                }
            }
        }

        await Task.CompletedTask;
    }
#endif

    /// <summary>
    /// Reloads the ad hoc config each call and refreshes usePreSettingsOnOpening and the preset
    /// list as side effects. With no cube, any preset counts.
    /// </summary>
    private bool HasPreSettings(StarCube cubeIn = null)
    {
        var adHocModel = rtAdHocConfigService.Read(false, false);
        usePreSettingsOnOpening = (adHocModel != null) && adHocModel.UseElementPreSettingsOnOpeningDocument;
        if (adHocModel?.ElementSettings?.Count > 0)
        {
            // The list is only replaced when presets exist; an empty config keeps any list loaded
            // earlier.
            preSettings = new List<string>(adHocModel.ElementSettings);
            if (cubeIn != null)
            {
                foreach (var starDim in cubeIn.Dims)
                {
                    if (!string.IsNullOrEmpty(GetPreSettingViewnodeId(starDim.DimId)))
                    {
                        return true;
                    }
                }
            }
            else
            {
                return true;
            }
        }

        return false;
    }

    private string GetPreSettingViewnodeId(DimId dimIdIn)
    {
        return GetPreSettingViewnodeId(dimIdIn.DatabaseId, dimIdIn.MasterId, dimIdIn.ViewId);
    }

    /// <summary>
    /// Each preset is "database;dimension;view;viewnode"; the first entry matching all three ids
    /// wins, so duplicates after it are ignored. Entries with fewer than four parts are skipped.
    /// </summary>
    private string GetPreSettingViewnodeId(string databaseIdIn, string dimIdIn, string viewIdIn)
    {
        if (preSettings?.Count > 0)
        {
            foreach (var settRel in preSettings)
            {
                var rel = settRel.Split(';');
                // For example "D1;M7;V2;0" applied to dimension M7 of D1 in view V2 returns "0",
                // which clears the slicer.
                if (rel.Length > 3 && rel[0].Equals(databaseIdIn) && rel[1].Equals(dimIdIn) &&
                    rel[2].Equals(viewIdIn))
                {
                    return rel[3];
                }
            }
        }

        return null;
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    private void Dispose(bool pmDisposing)
    {
        // Repeated calls do nothing once disposal has run.
        if (rtDisposed) return;

        if (pmDisposing)
        {
            rtHandle.Dispose();
            // Hosted content is disposed directly when it supports it; otherwise a grid's result
            // views are disposed one by one.
            if (CtlResult.Content is IDisposable disposable)
            {
                disposable.Dispose();
            }
            else
            {
                //is not IDisable?? then may be its a grid containing IDisable
                if (CtlResult.Content is Grid content)
                {
                    // A grid with only one child is not searched, so a lone result view is not
                    // disposed here.
                    if (content.Children.Count > 1)
                    {
                        foreach (var child in content.Children)
                        {
                            if (child is ResultViewControl && child is IDisposable)
                            {
                                (child as ResultViewControl).Dispose();
                            }
                        }
                    }
                }
            }
            // Detaching the content afterwards drops the control's references to it.
            CtlResult.Content = null;

            if (CtlToolBox?.Content!=null)
            {
                if (CtlToolBox!=null && CtlToolBox.Content is IDisposable disposable2 )
                {
                    disposable2.Dispose();
                }
            }

            if (CtlToolBox != null)
            {
                // Failures while clearing the toolbox content are swallowed so that disposal still
                // completes and the flag is set.
                try
                {
                    CtlToolBox.Content = null;
                }
                catch (Exception)
                {

                }
            }
        }

        rtDisposed = true;
    }
}
