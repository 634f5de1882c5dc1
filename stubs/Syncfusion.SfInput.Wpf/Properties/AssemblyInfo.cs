// Stand-in for the XAML namespace mapping of the Syncfusion assembly Syncfusion.SfInput.Wpf.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.syncfusion.com/wpf", "Syncfusion.Windows.Controls.Input")]
[assembly: XmlnsDefinition("http://schemas.syncfusion.com/wpf", "Syncfusion.SfInput")]
