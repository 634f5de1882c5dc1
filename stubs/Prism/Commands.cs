// Stand-in for Prism's Prism.Commands namespace. The program's files import the namespace
// (Table/TableViewControl.DoubleCell.cs) but use none of its types.
namespace Prism.Commands
{
    internal static class NamespaceHolder
    {
    }
}
