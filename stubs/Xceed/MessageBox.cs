// Stand-in for Xceed.Wpf.Toolkit.MessageBox: TableOptionsStyles.xaml.cs names the type in a using
// alias only; no member is used.
namespace Xceed.Wpf.Toolkit
{
    public static class MessageBox
    {
    }
}
