// Stand-in for ActiproSoftware.Windows.Controls.SyntaxEditor.SyntaxEditor: a plain control with the
// text (a bindable dependency property, as the real editor's Text), the document (language, modified
// flag), the active view (caret position, the lines the view shows) and the print dialog call that
// the script editor uses; it draws no text and has no print support.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using ActiproSoftware.Text;

namespace ActiproSoftware.Windows.Controls.SyntaxEditor
{
    public class SyntaxEditor : Control
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            "Text", typeof(string), typeof(SyntaxEditor),
            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public SyntaxEditor()
        {
            Document = new EditorDocument();
            ActiveView = new EditorView(this);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public EditorDocument Document { get; set; }

        public EditorView ActiveView { get; }

        /// <summary>The stand-in has no printing; the call shows nothing.</summary>
        public void ShowPrintDialog()
        {
        }
    }

    public class EditorView
    {
        private readonly SyntaxEditor editor;

        internal EditorView(SyntaxEditor editor)
        {
            this.editor = editor;
        }

        public EditorViewSelection Selection { get; } = new EditorViewSelection();

        /// <summary>
        /// The stand-in does not scroll, so the view shows every line of the text.
        /// </summary>
        public IList<string> VisibleViewLines => (editor.Text ?? string.Empty).Split('\n');
    }

    public class EditorViewSelection
    {
        public TextPosition CaretPosition { get; set; }
    }

    public class EditorDocument
    {
        public ISyntaxLanguage Language { get; set; }

        public bool IsModified { get; set; }
    }
}
