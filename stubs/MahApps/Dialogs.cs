// Stand-in for MahApps.Metro's MahApps.Metro.Controls.Dialogs namespace. The program's files
// import the namespace (Dialog/DialogHelper.cs, OptionsControlQueryEditor.xaml.cs) but use none
// of its types.
namespace MahApps.Metro.Controls.Dialogs
{
    internal static class NamespaceHolder
    {
    }
}
