using System.Windows;

namespace SolriNia.WPF;

/// <summary>
/// Interaction logic for DocumentWindow.xaml
/// </summary>
public partial class DocumentWindow : Window
{
    /// <summary>
    /// Only loads the XAML; the window has no logic of its own.
    /// </summary>
    public DocumentWindow()
    {
        InitializeComponent();

    }
}
