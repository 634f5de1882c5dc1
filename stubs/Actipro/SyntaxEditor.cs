// Stand-in for ActiproSoftware.Windows.Controls.SyntaxEditor.SyntaxEditor: a plain control with the
// document (language, modified flag), the active view (caret position, visible lines) and the
// print dialog call that the script editor uses; it draws no text and has no print support.
using System.Collections.Generic;
using System.Windows.Controls;
using ActiproSoftware.Text;

namespace ActiproSoftware.Windows.Controls.SyntaxEditor
{
    public class SyntaxEditor : Control
    {
        public SyntaxEditor()
        {
            Document = new EditorDocument();
            ActiveView = new EditorView();
        }

        public EditorDocument Document { get; set; }

        public IEditorView ActiveView { get; }

        /// <summary>The stand-in has no printing; the call shows nothing.</summary>
        public void ShowPrintDialog()
        {
        }

        private sealed class EditorView : IEditorView
        {
            public ITextViewSelection Selection { get; } = new TextViewSelection();

            public IList<object> VisibleViewLines { get; } = new List<object>();
        }

        private sealed class TextViewSelection : ITextViewSelection
        {
            public TextPosition CaretPosition { get; set; }
        }
    }

    public class EditorDocument : ICodeDocument
    {
        public ISyntaxLanguage Language { get; set; }

        public bool IsModified { get; set; }
    }

    public interface IEditorView
    {
        ITextViewSelection Selection { get; }

        IList<object> VisibleViewLines { get; }
    }

    public interface ITextViewSelection
    {
        TextPosition CaretPosition { get; set; }
    }
}
