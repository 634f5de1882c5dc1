// Stand-in for the XAML namespace mapping of the Syncfusion assembly Syncfusion.SfGauge.WPF.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.syncfusion.com/wpf", "Syncfusion.UI.Xaml.Gauges")]
[assembly: XmlnsDefinition("http://schemas.syncfusion.com/wpf", "Syncfusion.UI.Xaml.CircularGauge")]
