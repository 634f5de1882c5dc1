using System.Windows;

namespace SolriNia.WPF;

/// <summary>
/// Interaction logic for LanravanContentDialog.xaml
/// </summary>
public partial class LanravanContentDialog : Window
{
    /// <summary>
    /// Only loads the XAML; the window has no logic of its own.
    /// </summary>
    public LanravanContentDialog()
    {
        InitializeComponent();

    }
}
