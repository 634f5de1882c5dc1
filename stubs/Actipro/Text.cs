// Stand-in for the ActiproSoftware.Text types the script editor uses: a caret position (a zero-based
// line; the character the callers pass is always 0 and nothing reads it) and the syntax language a
// document is set to.
namespace ActiproSoftware.Text
{
    public struct TextPosition
    {
        public TextPosition(int line, int character)
        {
            Line = line;
        }

        public int Line { get; }
    }

    public interface ISyntaxLanguage
    {
    }
}

// Stand-in for ActiproSoftware.Text.Utility: DashboardDesignerMenuViewModel imports the namespace
// but uses none of its types.
namespace ActiproSoftware.Text.Utility
{
    internal static class NamespaceHolder
    {
    }
}
