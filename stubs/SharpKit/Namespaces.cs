// Stand-in for SharpKit's SharpKit.JavaScript namespace (C#-to-JavaScript compiler attributes). CalvoVia's
// files import the namespace but use none of its types.
namespace SharpKit.JavaScript
{
    internal static class NamespaceHolder
    {
    }
}
