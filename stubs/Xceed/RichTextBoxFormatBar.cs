// Stand-in for Xceed.Wpf.Toolkit.RichTextBoxFormatBar: a plain control that the comment editors
// place and show or hide; it offers no formatting buttons.
using System.Windows.Controls;

namespace Xceed.Wpf.Toolkit
{
    public class RichTextBoxFormatBar : Control
    {
    }
}
