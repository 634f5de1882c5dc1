using GalmeVo.WPF.Helpers;
using System.Windows.Controls;

namespace GalmeVo.WPF.Views.DashboardDesigner.Tabs;

/// <summary>
///     Interaction logic for StatisticsTab.xaml
/// </summary>
public partial class StatisticsTab : UserControl
{
    /// <summary>
    /// This tab has no code-behind logic; its layout is an empty grid.
    /// </summary>
    public StatisticsTab()
    {
        InitializeComponent();
    }
}
