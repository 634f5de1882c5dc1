using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using BelveRio.ViewModels;
using Microsoft.Web.WebView2.Wpf;
using VelnoNia.DIalogsInterfaces;

namespace GalmeVo.WPF.Controls
{
    /// <summary>
    /// Shows the PDF of a PdfViewerControlViewModel (its DataContext) in a WebView2, which opens
    /// PDF files in its own viewer. A stream is written to a temporary file first.
    /// </summary>
    public class PdfViewerControl : UserControl, IPdfViewerControl
    {
        private readonly WebView2 _webView = new WebView2();

        public PdfViewerControl()
        {
            Content = _webView;
            DataContextChanged += PdfViewerControl_DataContextChanged;
        }

        public void SetStream(MemoryStream stream)
        {
            var tempFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".pdf");
            File.WriteAllBytes(tempFile, stream.ToArray());
            _webView.Source = new Uri(tempFile);
        }

        private void PdfViewerControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is not PdfViewerControlViewModel viewModel) return;

            if (viewModel.Uri != null)
            {
                _webView.Source = viewModel.Uri;
            }
            else if (viewModel.ItemSource != null)
            {
                var stream = new MemoryStream();
                if (viewModel.ItemSource.CanSeek) viewModel.ItemSource.Position = 0;
                viewModel.ItemSource.CopyTo(stream);
                SetStream(stream);
            }
        }
    }
}
