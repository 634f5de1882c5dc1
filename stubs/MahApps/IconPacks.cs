// Stand-in for the MahApps.Metro.IconPacks namespace. The program's files import the namespace
// (AppearanceConfiguratorControl.xaml.cs) but use none of its types.
namespace MahApps.Metro.IconPacks
{
    internal static class NamespaceHolder
    {
    }
}
