// Stand-in for the XAML namespace mapping of the Syncfusion assembly Syncfusion.SfTreeNavigator.WPF.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.syncfusion.com/wpf", "Syncfusion.Windows.Controls.Navigation")]
