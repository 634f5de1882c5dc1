// Stand-in for Prism's Prism.Commands namespace. The program's files import the namespace
// (Table/TableViewControl.2.xaml.cs) but use none of its types.
namespace Prism.Commands
{
    internal static class NamespaceHolder
    {
    }
}
