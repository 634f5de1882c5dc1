/*
 * Code-behind for the project-level tab. The constructor records the project's GroupID so later
 * group selections can be compared against it. Checking the check box sends an AddCheckOutPage
 * command to the server and marks the current page as checked out in DashboardDesignerHelper;
 * unchecking only clears that local mark. A group selection whose ID differs from the recorded one
 * asks for confirmation, and if it is not confirmed, an info message names the original group.
 */
using System.Windows.Controls;
using BelveRio.Infrastructure;
using CalvoVia.Functions;
using CalvoVia.MetaInfos;
using CalvoVia.Project;
using static CalvoVia.Project.WcfServerommands;
using GalmeVo.WPF.Helpers;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Presentation.MainPage;
using GalmeVo.WPF.Views.DashboardDesigner.Dialogs;
using GalmeVo.WPF.Wiring;
using SolriNia.WPF.Helpers;
using Unity;
using VelnoNia;

namespace GalmeVo.WPF.Views.DashboardDesigner.Tabs;

/// <summary>
/// Interaction logic for ExtendedProjectTab.xaml
/// </summary>
public partial class ExtendedProjectTab : UserControl
{

    /// <summary>
    /// Stays null when no StarMainPage is resolved or its project has no GroupID; in that case any
    /// matched group with an ID counts as changed.
    /// </summary>
    private string groupIDOnInit;
    private IDialogService? _dialogService;
    public ExtendedProjectTab()
    {
        InitializeComponent();
        StarMainPage? starMainPage = WpfContainerManager.Container.Resolve<IStarMainPage>() as StarMainPage;
        if (starMainPage != null)
        {
            if (starMainPage.PresProject?.GroupID != null)
            {
                groupIDOnInit = starMainPage.PresProject?.GroupID;
            }
        }
    }

    public IDialogService DialogService
    {
        get
        {
            // Resolved on first access and cached in the field for later calls.
            _dialogService ??= StaticInstances.Container.Resolve<IDialogService>();
            return _dialogService;
        }
    }

    private void CheckBox_Checked(object sender, System.Windows.RoutedEventArgs e)
    {
        EServerComand Command = EServerComand.AddCheckOutPage;
        var _cmd = new CommandInfos();

        string SessionID = "SESSION_ID_PLACEHOLDER";
        // The CommandInfos instance is serialized with BinarySerializerWithIdent into the byte
        // payload of the command.
        byte[] _cmdByte = CompressAndSerializer.Serialize(_cmd, CompressAndSerializer.ESerializerType.BinarySerializerWithIdent);

        StarMainPage? SMP = WpfContainerManager.Container.Resolve<IStarMainPage>() as StarMainPage;

        if (SMP != null)
        {
            // The returned call is not awaited, so the page is marked locally right after the
            // request is started.
            SMP.WcfServerFunctions.CallWcfServerCheckOutCommandAsync(null, SessionID, Command, _cmdByte);
            if (SMP?.ActPage?.PageName != null)
            {
                DashboardDesignerHelper.CheckOutPage(SMP.ActPage.PageName.Text);
            }
        }
    }

    /// <summary>
    /// Unchecking sends no server command; it only clears the local check-out mark when a page name
    /// exists.
    /// </summary>
    private void CheckBox_Unchecked(object sender, System.Windows.RoutedEventArgs e)
    {
        StarMainPage? SMP = WpfContainerManager.Container.Resolve<IStarMainPage>() as StarMainPage;

        if (SMP?.ActPage?.PageName != null)
        {
            DashboardDesignerHelper.ClearCheckOutPage(SMP.ActPage.PageName.Text);
        }
    }


    private async void cbPresProjectGroupId_SelectionChangedAsync(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
    {
        StarMainPage? starMainPage = WpfContainerManager.Container.Resolve<IStarMainPage>() as StarMainPage;

        if (starMainPage != null)
        {
            var groupIDText = ((System.Windows.Controls.ComboBox)sender).SelectedItem as string;
            // The selected caption is matched against DesignerUserGroupsWithId; Find returns the
            // first group with that caption, or null.
            UserGroup? selectedGroup = starMainPage.MetaData.DesignerUserGroupsWithId.Find(g => g.Caption == groupIDText);

            // A caption with no match or the same ID as at construction skips the confirmation.
            if (selectedGroup != null && selectedGroup.ID != groupIDOnInit)
            {
                // ConfigureAwait(true) keeps the code after the await on the UI thread.
                var result = await DialogService!.ShowContentDialogWithResultAsync("ChangeGroupIdMessage".GetLocalized()).ConfigureAwait(true);
                if (result != DialogResult.OK)
                {
                    // The original group is looked up in UserGroups by ID; if none is found, the
                    // message ends with an empty caption after ": ".
                    UserGroup? userGroupOnInit = starMainPage.MetaData.UserGroups.Find(g => g.ID == groupIDOnInit);

                    var cancelMessage = "ChangeBackGroupId".GetLocalized() + ": " + userGroupOnInit?.Caption;

                    // The info dialog is not awaited, and the combo box selection is not changed
                    // here.
                    DialogService?.ShowInfoDialogAsync(cancelMessage, "OK", "LANRAVAN.starlight+", 500, 300, false);
                }
            }
        }
    }

}
