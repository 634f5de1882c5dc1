// Stand-in for the ActiproSoftware.Text types the script editor uses: a caret position (line and
// character, both zero-based), the syntax language a document is set to, and the editor document
// with its modified flag.
namespace ActiproSoftware.Text
{
    public struct TextPosition
    {
        public TextPosition(int line, int character)
        {
            Line = line;
            Character = character;
        }

        public int Line { get; }

        public int Character { get; }
    }

    public interface ISyntaxLanguage
    {
    }

    public interface ITextDocument
    {
        bool IsModified { get; set; }
    }

    public interface ICodeDocument : ITextDocument
    {
        ISyntaxLanguage Language { get; set; }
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
