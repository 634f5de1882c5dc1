/*
 * Holds what a PDF viewer dialog shows: either an in-memory stream with header text, or a URI with
 * launch size and title. Only ItemSource raises a change notification here; the other properties
 * are plain auto-properties, so this class does not announce later changes to them.
 */
using System;
using System.IO;
using BelveRio.Infrastructure;
using BelveRio.MVVM;

namespace BelveRio.ViewModels;

public class PdfViewerControlViewModel : ViewModelBase, IDialog, ISize
{
    private Stream _itemSource;

    public void SetPdfFile(MemoryStream stream, string text)
    {
        ItemSource = stream;
        HeaderText = text;
    }

    /// <summary>
    /// Set Url
    /// </summary>
    /// <param name="uri">Uri to open</param>
    /// <param name="width">Width of control launch</param>
    /// <param name="height">Height of control launch</param>
    /// <param name="text">Title of the control</param>
    public void SetPdfFile(Uri uri, int width, int height, string text)
    {
        Uri = uri;
        Height = height;
        Width = width;
        HeaderText = "";
        Title = text;
    }

    public string HeaderText { get; set; }

    public Stream ItemSource
    {
        get => _itemSource;
        set
        {
            // Any assignment, including null, marks IsStreamSet true, so a view can tell the
            // stream path was used.
            _itemSource = value;
            IsStreamSet = true;
            OnPropertyChanged(nameof(ItemSource));
        }
    }

    public bool IsStreamSet { get; set; }

    public Uri Uri { get; set; }

    public int? Width { get; set; }

    public int? Height { get; set; }
    public bool IsBeingDragged { get; set; }

    public string Title { get; set; }
    public bool ShowOpenButton { get; set; }
}
