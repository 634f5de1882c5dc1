// Stand-in for the XAML namespace mapping of the Syncfusion assembly Syncfusion.SfProgressBar.WPF.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.syncfusion.com/wpf", "Syncfusion.UI.Xaml.ProgressBar")]
