// Stand-in for Syncfusion.UI.Xaml.TreeView.ScrollToPosition: where SfTreeView.BringIntoView places a node.
namespace Syncfusion.UI.Xaml.TreeView
{
    public enum ScrollToPosition
    {
        Start,
        Center    }
}
