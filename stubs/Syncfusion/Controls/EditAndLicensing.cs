// Stand-in for Syncfusion.Windows.Edit (EditControl, the code editor) and Syncfusion.Licensing (licence
// registration): the members the program calls; the registration checks no key and grants nothing.
using System.Windows.Controls;

namespace Syncfusion.Windows.Edit
{
    /// <summary>A code editor stand-in on a text box.</summary>
    public class EditControl : TextBox
    {
        /// <summary>The text's lines.</summary>
        public IList<string> Lines => (Text ?? string.Empty).Split('\n');

        /// <summary>Puts the caret at the start of the 1-based line.</summary>
        public void GoToLine(int lineNumber)
        {
            if (lineNumber >= 1 && lineNumber <= LineCount)
            {
                CaretIndex = GetCharacterIndexFromLineIndex(lineNumber - 1);
                ScrollToLine(lineNumber - 1);
            }
        }
    }
}

namespace Syncfusion.Licensing
{
    /// <summary>Licence registration stand-in: takes the key and does nothing with it.</summary>
    public static class SyncfusionLicenseProvider
    {
        public static void RegisterLicense(string licenseKey)
        {
        }
    }
}
