// Stand-in for the Actipro SyntaxEditor XAML schema: the program's XAML reaches the editor through
// xmlns:syntaxeditor="http://schemas.actiprosoftware.com/winfx/xaml/syntaxeditor".
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.actiprosoftware.com/winfx/xaml/syntaxeditor", "ActiproSoftware.Windows.Controls.SyntaxEditor")]
