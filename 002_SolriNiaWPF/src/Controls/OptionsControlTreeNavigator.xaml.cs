/*
 * Exposes the parts named in this control's XAML (tree navigator, popup, details grid, content
 * control and template text block) as read-only properties, so outside code can fill and drive
 * them.
 */
using System.Windows.Controls;

namespace SolriNia.WPF.Controls;

public partial class OptionsControlTreeNavigator : UserControl
{
    public OptionsControlTreeNavigator()
    {
        // This call assigns the named parts that the properties below return.
        InitializeComponent();
    }

    public Syncfusion.Windows.Controls.Navigation.SfTreeNavigator TreeNavigator
    {
        get { return CtlTreeNavigator; }
    }

    public System.Windows.Controls.Primitives.Popup Popup
    {
        get { return ctlPopup; }
    }

    public Grid GridOptionsDetails
    {
        get { return gridOptionsDetails; }
    }

    public ContentControl CtlContentControl
    {
        get { return ctlOptionsDetails; }
    }

    public TextBlock TextBlockTemplate
    {
        get { return tbTemplate; }
    }
}
