/*
 * Code-behind for a user control whose constructor only loads its XAML; the Loaded handler is
 * empty.
 */
using System.Windows;
using System.Windows.Controls;
using GalmeVo.WPF.CommonControls.Models.UltimateDesigner;

namespace GalmeVo.WPF.CommonControls.UltimateDesigner;

/// <summary>
/// Interaktionslogik für ColumnOrRowPanelView.xaml
/// </summary>
public partial class ColumnOrRowPanelView : UserControl
{
    public ColumnOrRowPanelView()
    {
        InitializeComponent();
    }


    private void ColumnOrRowPanelView_OnLoaded(object sender, RoutedEventArgs e)
    {
    }

    /// <summary>
    /// Null whenever DataContext is unset or holds another type.
    /// </summary>
    public ColumnOrRowPanelViewModel ViewModel => DataContext as ColumnOrRowPanelViewModel;
}
