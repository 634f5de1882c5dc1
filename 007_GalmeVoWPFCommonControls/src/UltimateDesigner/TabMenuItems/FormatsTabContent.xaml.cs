/*
 * Hosts the formats tab of the Ultimate designer; the constructor only loads its XAML.
 */
using System.Windows.Controls;

namespace GalmeVo.WPF.CommonControls.UltimateDesigner.TabMenuItems;

/// <summary>
/// Interaktionslogik für FormatsTabContent.xaml
/// </summary>
public partial class FormatsTabContent : UserControl
{
    public FormatsTabContent()
    {
        InitializeComponent();
    }
}
