/*
 * Handles the button clicks on the properties tab of the selected dashboard object. The two rename
 * buttons call the view model's CallRenameCommand with "Name" or "Text". The grid-values button
 * opens EditGridValues and, on OK, copies margins, column sizes, minimum sizes and alignments onto
 * SelectedObject. The view model is taken from DataContext on the first click and then kept.
 */
using BelveRio.Infrastructure;
using GalmeVo.WPF.ViewModels.DashboardDesigner;
using GalmeVo.WPF.Views.DashboardDesigner.Dialogs;
using GalmeVo.WPF.Wiring;
using Unity;

namespace GalmeVo.WPF.Views.DashboardDesigner.Tabs;

/// <summary>
/// Interaction logic for ObjectPropertiesTab.xaml
/// </summary>
public partial class ObjectPropertiesTab
{
    /// <summary>
    /// Set by ??= on the first click and kept afterwards, so a later DataContext change is not
    /// picked up.
    /// </summary>
    private DashboardObjectPropertiesTabViewModel dashboardObjectPropertiesTabViewModel; 
    // ReSharper disable once InconsistentNaming
    private readonly IDialogService _dialogService;
    public ObjectPropertiesTab()
    {
        InitializeComponent();
        _dialogService = WpfContainerManager.Container.Resolve<IDialogService>();
    }

    private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
    {
        dashboardObjectPropertiesTabViewModel ??= (DataContext as DashboardObjectPropertiesTabViewModel);

        if (sender is System.Windows.Controls.Button btn)
        {
            // btnName gives "Name"; any other button wired to this handler gives "Text".
            string type = (btn == this.btnName ? "Name" : "Text");

            dashboardObjectPropertiesTabViewModel.CallRenameCommand.Execute(type);
        }
    }


    private void btnEditValues_Click(object sender, System.Windows.RoutedEventArgs e)
    {
        dashboardObjectPropertiesTabViewModel ??= (DataContext as DashboardObjectPropertiesTabViewModel);

        // The dialog is built from the current SelectedObject.
        EditGridValues gridValues = new(dashboardObjectPropertiesTabViewModel.SelectedObject);

        // Blocks until the fixed-size OK/Cancel dialog closes; OK is the default button.
        var result = _dialogService!.ShowDialogWithResultAsync(new DialogPar
        {
            Content = gridValues,
            DialogType = DialogType.OKCancel,
            CanResize = false,
            CanMaximize = false,
            Width = 320,
            Height = 390,
            IsOkButtonDefault = true
        }).ConfigureAwait(true).GetAwaiter().GetResult();

        if (result == DialogResult.OK)
        {
            var model = gridValues.GetData();

            // The model's MarginButton maps to GridMarginButton; each value is copied only after
            // OK.
            dashboardObjectPropertiesTabViewModel.SelectedObject.GridMarginButton = model.MarginButton;
            dashboardObjectPropertiesTabViewModel.SelectedObject.GridMarginTop = model.MarginTop;
            dashboardObjectPropertiesTabViewModel.SelectedObject.GridMarginLeft = model.MarginLeft;
            dashboardObjectPropertiesTabViewModel.SelectedObject.GridMarginRight = model.MarginRight;

            dashboardObjectPropertiesTabViewModel.SelectedObject.GridColWidth = model.ColWidth;
            dashboardObjectPropertiesTabViewModel.SelectedObject.GridColHeight = model.ColHeight;

            dashboardObjectPropertiesTabViewModel.SelectedObject.GridColMinWidth = model.ColMinWidth;
            dashboardObjectPropertiesTabViewModel.SelectedObject.GridColMinHeight = model.ColMinHeight;

            dashboardObjectPropertiesTabViewModel.SelectedObject.HorizontalAlignment = model.HorizontalAlignment;
            dashboardObjectPropertiesTabViewModel.SelectedObject.VerticalAlignment = model.VerticalAlignment;
        }
    }
}
