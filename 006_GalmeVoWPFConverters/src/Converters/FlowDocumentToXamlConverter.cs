/*
 * Wraps a plain string in a FlowDocument and reads the plain text back out, so a string property
 * can bind to a rich-text control.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Markup;

namespace GalmeVo.WPF.Converters.Converters
{
  [ValueConversion(typeof(string), typeof(FlowDocument))]
  public class FlowDocumentToXamlConverter : IValueConverter
  {
    #region Methods and Implement 

    #region Methods

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // A null source still gets an empty document, so the target never receives null.
      var flowDoc = new FlowDocument();

      if (null != value)
      {
        // The cast throws for non-string values; the text is placed as one Run in one Paragraph,
        // with no markup parsing.
        var str = (string) value;
        flowDoc.Blocks.Add(new Paragraph(new Run(str)));
      }

      return flowDoc;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if (null == value)
      {
        return string.Empty;
      }

      // The reverse direction returns the document's plain text, matching what Convert accepts.
      var doc = (FlowDocument) value;
      var text = new TextRange(doc.ContentStart, doc.ContentEnd).Text;
      // TextRange adds a line break after the last paragraph, so "abc" comes back as "abc\r\n";
      // cutting one trailing CRLF returns "abc" and the text round-trips unchanged.
      return text.EndsWith("\r\n", StringComparison.Ordinal) ? text.Substring(0, text.Length - 2) : text;
    }

    #endregion

    #endregion
  }
}
