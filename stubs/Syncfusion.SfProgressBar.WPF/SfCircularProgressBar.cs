// Stand-in for Syncfusion.UI.Xaml.ProgressBar (SfCircularProgressBar): a progress bar with the members the
// program's XAML sets; no drawing.
using System.Windows.Controls;

namespace Syncfusion.UI.Xaml.ProgressBar
{
    /// <summary>A circular progress bar stand-in.</summary>
    public class SfCircularProgressBar : System.Windows.Controls.ProgressBar
    {
    }
}
