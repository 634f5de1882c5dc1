/*
 * Hosts an editor for one cell comment. The constructor loads the passed comment as a
 * FlowDocument, shows the slicer text above it and disables editing when the connected user's
 * input is blocked and the admin flag is not set. Text that looks like well-formed XML and parses
 * to a FlowDocument keeps its formatting; anything else becomes one unformatted paragraph.
 * CanExecute and the canExecute delegate report whether the document holds any non-whitespace
 * text. Copy and paste use the clipboard as plain text, and paste replaces the whole document.
 */
using Unity;
using Unity.Resolution;
using GalmeVo.WPF.Localization;
using BelveRio.Infrastructure;
using PrinoVia.Helpers;
using SolriNia.WPF.Helpers;
using VelnoNia;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Xml;

namespace SolriNia.WPF.Table;

/// <summary> Interaction logic for CellCommentControl.xaml </summary>
public partial class CellCommentControl : UserControl
{
    #region members
    private readonly IDialogService _dialogService;
    private readonly SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);
    private string rtOldComment;
    public Func<bool> canExecute;
    private bool canDelete;
    private bool rtDisposed = false;

    #endregion

    #region constructor

    public CellCommentControl(string pmSlicer, string pmComment, bool pmAllowFormatComment)
    {
        InitializeComponent();
        rtOldComment = pmComment;

        TblCellInfo.Text = pmSlicer;
        CtlTextBox.Document = ToFlowDocument(pmComment);                                                       

        _dialogService = StaticInstances.Container.Resolve<IDialogService>();
        var lcConnector = StaticInstances.Container.Resolve<IWcfConnector>();

        xceedRichTextBoxFormatBar.Visibility = pmAllowFormatComment ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

        // Editing is locked only when a connector exists, input is blocked and the admin flag is
        // false; otherwise the text box and paste button keep their XAML state.
        if (lcConnector != null && lcConnector.ExtendedUserInfos.UserInfos.BlockInput && !lcConnector.ExtendedUserInfos.UserInfos.HasSyreVoAdmin)
        {
            tbFooter.Text = "CommentNotWritable".GetLocalized();
            CtlTextBox.IsEnabled = btnPaste.IsEnabled = false;
        }

        // delegate for in place "execute test"
        canExecute = () =>
        {
            return CanExecute();
        };
        CtlTextBox.Focus();
    }

    #endregion

    #region public methods

    public bool CanExecute()
    {
        return !IsEmpty();
    }

    public bool IsEmpty()
    {
        // Reads the plain text of the full document range, so content made only of formatting,
        // whitespace or line breaks counts as empty.
        if (string.IsNullOrWhiteSpace(new TextRange(CtlTextBox.Document.ContentStart, CtlTextBox.Document.ContentEnd).Text))
        {
            return true;
        }
        return false;
    }

    /// <summary> Convert a string into a FlowDocument. Should be Xaml or plain text.
    /// Plain text documents will not contain any formatting. </summary>
    /// <param name="xamlString"> The string to convert. </param>
    /// <returns> The FlowDocument with text from the String given. </returns>
    private FlowDocument ToFlowDocument(string xamlString)
    {
        if (IsFlowDocument(xamlString))
        {
            try
            {
                // A result that is not a FlowDocument, or a XAML or XML parse error, falls through
                // to the plain-text path below.
                if (XamlReader.Load(XmlReader.Create(new StringReader(xamlString)), useRestrictiveXamlReader: true) is FlowDocument lcFlowDocument)
                {
                    return lcFlowDocument;
                }
            }
            catch (Exception lcException) when (lcException is XamlParseException || lcException is XmlException)
            {
            }
        }
        // Fallback: the raw string, including any markup characters, becomes one Run inside one
        // Paragraph.
        Paragraph lcTextBlock = new();
        lcTextBlock.Inlines.Add(new Run(xamlString));
        FlowDocument lcDocument = new();
        lcDocument.Blocks.Add(lcTextBlock);
        return lcDocument;
    }

    private bool IsFlowDocument(string xamlString)
    {
        // A null comment throws here, so ToFlowDocument and the constructor fail on null instead
        // of producing an empty document.
        if (xamlString == null)
        {
            throw new ArgumentNullException();
        }
        if (xamlString.StartsWith(@"<") && xamlString.EndsWith(@">"))
        {
            XmlDocument lcDocument = new XmlDocument();
            try
            {
                // Wrapping the text in Root lets several top-level elements pass the
                // well-formedness check. For example, "<a><b>" starts and ends with angle brackets
                // but fails here, so it is treated as plain text.
                lcDocument.LoadXml(string.Format("<Root>{0}</Root>", xamlString));
            }
            catch (XmlException)
            {
                return false;
            }
            return true;
        }
        return false;
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    private void Dispose(bool pmDisposing)
    {
        // Makes repeated Dispose calls no-ops.
        if (rtDisposed)
            return;

        if (pmDisposing)
        {
            rtHandle.Dispose();
        }
        rtDisposed = true;
    }
    #endregion

    #region events

    private void btnCopy_Click(object sender, System.Windows.RoutedEventArgs e)
    {
        if (CtlTextBox.Document != null)
        {
            TextRange lcTextRange = new TextRange(CtlTextBox.Document.ContentStart, CtlTextBox.Document.ContentEnd);
            // Only the plain text is copied, so formatting is lost.
            System.Windows.Clipboard.SetText(lcTextRange.Text);
            // Switches the copy button's glyph as feedback after copying.
            tbCopy.Text = "\uE73A";
        }
    }

    private void btnPaste_Click(object sender, System.Windows.RoutedEventArgs e)
    {
        // Replaces the document instead of inserting at the caret; clipboard text that parses as a
        // FlowDocument keeps its formatting.
        CtlTextBox.Document = ToFlowDocument(System.Windows.Clipboard.GetText());
    }

    #endregion

}
