/*
 * Shows read-only details about the signed-in user on a settings page and lets the user pick or
 * clear a profile image. The host passes in the settings, the StarHelper and the AdhocConfigModel
 * through the setters and then calls Init. Init fills the text blocks and check boxes from
 * rtStarHelper.WcfConnector.ExtendedUserInfos and from the IStarSettings resolved in the
 * constructor. A chosen image is kept as bytes in the AdhocConfigModel and read back through
 * GetAdhocConfigModel, which drops those bytes if the preview was cleared.
 */
using Microsoft.Win32;
using Microsoft.Win32.SafeHandles;
using GalmeVo.WPF.CommonControls.Controls.Element;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.Config.Controls;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using BelveRio.CommonControls;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using BelveRio.Models;
using VelnoNia.PresInterfaces;
using PrinoVia.Helpers;
using CalvoVia.MetaInfos;
using CalvoVia.Project;
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Unity;

namespace GalmeVo.WPF.Config.Controls
{
    public partial class ConfiguratorUserInfo : UserControl, ISettingsView<StarGenSettings>, IDisposable, IInitializableSettingsView, IConfiguratorUserInfo
    {
        /// <summary>
        /// Dereferenced directly by FillDialogData, TalveTroServer, GetUserRole and
        /// btOpenMetaInfo_Click, so SetStarHelper must be called before Init and before those
        /// buttons are used.
        /// </summary>
        private StarHelper rtStarHelper;
        /// <summary>
        /// Read only for the single sign-on state and by checkData; while it is null,
        /// CheckUpdateData returns false and the SSO box stays unchecked.
        /// </summary>
        private StarGenSettings rtStarGenSettings;
        /// <summary>
        /// May be null for FillDialogData and the file dialog, which both check it, but
        /// GetAdhocConfigModel expects it to be set.
        /// </summary>
        private AdhocConfigModel rtAdhocConfigModel;
        private IStarSettings _starSettings;
        private IDialogService _dialogService;
        /// <summary>
        /// Owned handle created over IntPtr.Zero and released by Dispose(true).
        /// </summary>
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);
        /// <summary>
        /// Set once Dispose has run so that later calls return at once.
        /// </summary>
        private bool rtDisposed;

        public ConfiguratorUserInfo()
        {
            InitializeComponent();
            // Lets the XAML bindings resolve against the control's own members.
            DataContext = this;

            // Resolved here rather than in Init, so _starSettings is ready before FillDialogData
            // and TalveTroServer read it without checks.
            this._starSettings = GalmeVo.WPF.Wiring.WpfContainerManager.Container.Resolve<IStarSettings>();
            this._dialogService = GalmeVo.WPF.Wiring.WpfContainerManager.Container.Resolve<IDialogService>();
        }

        public void Init()
        {
            // The only public call that fills the UI, so SetData, SetStarHelper and
            // SetAdhocConfigModel must come first.
            FillDialogData();
        }

        public void SetData(StarGenSettings data)
        {
            rtStarGenSettings = data;
        }

        public void SetStarHelper(StarHelper pmStarHelper)
        {
            rtStarHelper = pmStarHelper;
        }

        public void SetAdhocConfigModel(AdhocConfigModel pmAdhocConfigModel)
        {
            rtAdhocConfigModel = pmAdhocConfigModel;
        }

        public AdhocConfigModel GetAdhocConfigModel()
        {
            // The preview child decides whether an image is kept: bDeleteUserImage_Click only
            // empties the preview, and the stored bytes are cleared here when the model is read
            // back.
            if (ImagePreviewRect.Child == null)
                rtAdhocConfigModel.UserImage = null;
            return rtAdhocConfigModel;
        }

        public string TalveTroServer(bool showEndpoint = true)
        {
            // A server set in IStarSettings wins over anything the connection reports and is
            // returned unchanged whatever showEndpoint is.
            if (!string.IsNullOrEmpty(_starSettings.Server))
                return _starSettings.Server;

            // In both branches the IIS URL is preferred over ServerUrl, and a null UserInfos goes
            // straight to the fallback text.
            UserInfos pmLocUser = rtStarHelper.WcfConnector.ExtendedUserInfos.UserInfos;
            if (pmLocUser != null)
            {
                if (showEndpoint)
                {
                    if (!string.IsNullOrEmpty(pmLocUser.ServerUrlIis))
                        return pmLocUser.ServerUrlIis;
                    if (!string.IsNullOrEmpty(pmLocUser.ServerUrl))
                        return pmLocUser.ServerUrl;
                }
                else
                {
                    if (!string.IsNullOrEmpty(pmLocUser.ServerUrlIis))
                        return pmLocUser.ServerUrlIis.ToLower().Replace("/service.svc", "");
                    // Same trimming for ServerUrl; the URL is lowercased first, so the lowercase
                    // path matches whatever casing the server reported.
                    if (!string.IsNullOrEmpty(pmLocUser.ServerUrl))
                        return pmLocUser.ServerUrl.ToLower().Replace("/talvetrowcf/talvetrowcfservice", "");
                }
            }

            // Localized fallback when no URL is known, so callers always get a string they can
            // display.
            return "StarServerUndefined".GetLocalized();
        }

        /// <summary>
        /// Reports only whether a settings object was supplied; nothing is validated or written
        /// back.
        /// </summary>
        public bool CheckUpdateData() => checkData();

        private bool IsRemoteSession()
        {
            // Windows sets SESSIONNAME to a name starting with "RDP-Tcp" in Remote Desktop
            // sessions; a missing variable counts as a local session.
            var sessionName = Environment.GetEnvironmentVariable("SESSIONNAME");
            return sessionName != null && sessionName.StartsWith("RDP-Tcp");
        }

        public void UpdateData(Action<StarGenSettings> afterUpdateAction)
        {
            // Runs the same check as CheckUpdateData and discards its result.
            UpdateData();
        }

        public void UpdateDataTileControl() { }

        private void FillDialogData()
        {
            // SSO shows as on only when the settings ask for Windows authentication and either
            // ForceSSO or ForceSSO2 is set; without settings it stays off.
            var hasWinAu = false;
            if (rtStarGenSettings != null)
                hasWinAu = rtStarGenSettings.WindowsAuthentication && (_starSettings.ForceSSO || _starSettings.ForceSSO2);

            // The note is only made visible here and is never hidden, so its default state comes
            // from the XAML.
            if (IsRemoteSession())
                tbRdpSession.Visibility = Visibility.Visible;

            cbIsSso.IsChecked = hasWinAu;

            // Reused further down to show several permissions as granted whatever their own flags
            // say.
            var isAdmin = rtStarHelper.WcfConnector.ExtendedUserInfos.UserInfos.HasSyreVoAdmin;

            // Rebuilds the preview from the stored bytes as a 50x50 ellipse with a uniformly
            // stretched brush; the preview and the default-image button are always toggled in
            // opposite directions.
            if (rtAdhocConfigModel?.UserImage != null)
            {
                var bitmapImage = BitmapImageHelper.ByteArrayToBitmapSource(rtAdhocConfigModel.UserImage);
                var imageBrush = new ImageBrush() { Stretch = Stretch.Uniform, ImageSource = bitmapImage };
                ImagePreviewRect.Child = new Ellipse()
                {
                    Fill = imageBrush,
                    Margin = new Thickness(1),
                    Width = 50,
                    Height = 50
                };
                ImagePreviewRect.Visibility = Visibility.Visible;
                BtnDefaultUserImage.Visibility = Visibility.Collapsed;
            }
            else
            {
                ImagePreviewRect.Child = null;
                ImagePreviewRect.Visibility = Visibility.Collapsed;
                BtnDefaultUserImage.Visibility = Visibility.Visible;
            }

            var serverVersion = rtStarHelper.WcfConnector.ExtendedUserInfos.UserInfos.ServerYyqVersion;
            // The text shows the trimmed base URL with the server version, and the tooltip shows
            // the full endpoint.
            tbConnectionLnk.Text = $"{"URL".GetLocalized()}: {TalveTroServer(false)} [Server version: {serverVersion}]";
            tbConnectionLnk.ToolTip = TalveTroServer();

            var eMail = rtStarHelper.WcfConnector.ExtendedUserInfos.UserInfos.EmailAdress;
            tbMail.Text = string.IsNullOrEmpty(eMail) ? "NoMailGiven".GetLocalized() : eMail;

            tbTitle.Text = "Information " + rtStarHelper.WcfConnector.User;
            // The second database's name is appended only when more than one database is connected
            // and a name is configured.
            if (rtStarHelper.WcfConnector.ExtendedUserInfos.MetaData.Databases.Count > 1 &&
               !string.IsNullOrEmpty(_starSettings.Name2ndDB))
                tbTitle.Text = tbTitle.Text + $", {_starSettings.Name2ndDB} ({"SecondDB".GetLocalized()})";

            tbUserDomain.Text = rtStarHelper.WcfConnector.Domain;


            cbIsAdmin.IsChecked = isAdmin;
            cbIsBuilderAdmin.IsChecked = rtStarHelper.WcfConnector.ExtendedUserInfos.UserInfos.HasArjunaBuilder;
            cbIsUmaAdmin.IsChecked = rtStarHelper.WcfConnector.ExtendedUserInfos.UserInfos.HasUmaAdmin;

            var isSyrevoBaseAdmin = false;
            // Membership in a group whose ID is "1" changes the wording of the group count below;
            // the loop stops at the first match.
            foreach (var lcAdminRole in rtStarHelper.WcfConnector.ExtendedUserInfos.MetaData.UserGroups)
            {
                if (lcAdminRole.ID.Equals("1"))
                {
                    isSyrevoBaseAdmin = true;
                    break;
                }
            }

            // Items must be empty before ItemsSource is assigned, or WPF throws
            // InvalidOperationException; the combo box then shows the first group caption.
            cbUserGroups.Items.Clear();
            cbUserGroups.ItemsSource = rtStarHelper.WcfConnector.ExtendedUserInfos.MetaData.UserGroups.Select(c => c.Caption).ToArray();
            cbUserGroups.SelectedIndex = 0;

            // With exactly one group, that group being ID "1" gives the only-base text; other
            // counts, zero included, use the inclusive or exclusive wording, e.g. three groups
            // including ID "1" give "3 " plus GroupsInclusiveSyreVoBase.
            if (cbUserGroups.Items.Count == 1)
            {
                if (isSyrevoBaseAdmin)
                    tbUserGroupsCount.Text = "GroupsOnlySyreVoBase".GetLocalized();
                else
                    tbUserGroupsCount.Text = $"{cbUserGroups.Items.Count} {"GroupUserGroups".GetLocalized()}";
            }
            else
            {
                if (isSyrevoBaseAdmin)
                    tbUserGroupsCount.Text = $"{cbUserGroups.Items.Count} {"GroupsInclusiveSyreVoBase".GetLocalized()}";
                else
                    tbUserGroupsCount.Text = $"{cbUserGroups.Items.Count} {"GroupsExclusiveSyreVoBase".GetLocalized()}";
            }


            // The label shows the database count, e.g. two databases give "(2)".
            lbDatabases.Text = $"{"ConnectedDatabases".GetLocalized()} ({rtStarHelper.WcfConnector.ExtendedUserInfos.MetaData.Databases.Count})";
            var dbcs = string.Join(",", rtStarHelper.WcfConnector.ExtendedUserInfos.MetaData.Databases.Select(c => c.Caption).ToArray());
            // Lists longer than 50 characters are cut to 45 plus "...", and the full list goes
            // into the tooltip; shorter lists leave the tooltip as the XAML set it.
            if (dbcs.Length > 50)
            {
                tbUserDbc.ToolTip = dbcs;
                dbcs = $"{dbcs.Substring(0, 45)}{"..."}";
            }

            tbUserDbc.Text = dbcs;

            tbParams.Text = $"{"Parameters".GetLocalized()}: {GetParams()}";

            // GetUserRole returns unlocalized role keys except for the localized "None".
            gbModuleRights.Header = $"{"ModuleRights".GetLocalized()} {"BasedOnRole".GetLocalized()} {GetUserRole()})";

            // Allow flags check their box as flag || isAdmin, and Block flags as !flag || isAdmin;
            // the "by admin" note appears exactly when the box is checked only because the user is
            // an admin.
            cbHasPublicThemes.IsChecked = rtStarHelper.WcfConnector.ExtendedUserInfos.UserInfos.AllowChangePublicThemes || isAdmin;

            if (!rtStarHelper.WcfConnector.ExtendedUserInfos.UserInfos.AllowChangePublicThemes && isAdmin)
                this.tbPubThemeByAdmin.Visibility = Visibility.Visible;
            else
                this.tbPubThemeByAdmin.Visibility = Visibility.Collapsed;

            // E.g. BlockPrivateThemes true for an admin leaves the box checked and shows
            // tbPrivThemeByAdmin.
            cbHasPrivateThemes.IsChecked = !rtStarHelper.WcfConnector.ExtendedUserInfos.UserInfos.BlockPrivateThemes || isAdmin;

            if (rtStarHelper.WcfConnector.ExtendedUserInfos.UserInfos.BlockPrivateThemes && isAdmin)
                this.tbPrivThemeByAdmin.Visibility = Visibility.Visible;
            else
                this.tbPrivThemeByAdmin.Visibility = Visibility.Collapsed;

            cbAllowRelational.IsChecked = rtStarHelper.WcfConnector.ExtendedUserInfos.UserInfos.AllowConfigRDB || isAdmin;

            if (!rtStarHelper.WcfConnector.ExtendedUserInfos.UserInfos.AllowConfigRDB && isAdmin)
                this.tbAllowRelational.Visibility = Visibility.Visible;
            else
                this.tbAllowRelational.Visibility = Visibility.Collapsed;

            // Same pattern for the input right: a blocked admin still sees the box checked, with
            // the note shown.
            cbAllowInput.IsChecked = !rtStarHelper.WcfConnector.ExtendedUserInfos.UserInfos.BlockInput || isAdmin;
            if (rtStarHelper.WcfConnector.ExtendedUserInfos.UserInfos.BlockInput && isAdmin)
                this.tbInputAllowedByAdmin.Visibility = Visibility.Visible;
            else
                this.tbInputAllowedByAdmin.Visibility = Visibility.Collapsed;

            cbAllowExcel.IsChecked = !rtStarHelper.WcfConnector.ExtendedUserInfos.UserInfos.BlockExcel || isAdmin;
            if (rtStarHelper.WcfConnector.ExtendedUserInfos.UserInfos.BlockExcel && isAdmin)
                this.tbExcelAllowedByAdmin.Visibility = Visibility.Visible;
            else
                this.tbExcelAllowedByAdmin.Visibility = Visibility.Collapsed;


            // Same pattern for client import, using the Allow form of the rule.
            cbAllowClientImport.IsChecked = rtStarHelper.WcfConnector.ExtendedUserInfos.UserInfos.AllowClientImport || isAdmin;
            if (!rtStarHelper.WcfConnector.ExtendedUserInfos.UserInfos.AllowClientImport && isAdmin)
                this.tbClientImportAllowed.Visibility = Visibility.Visible;
            else
                this.tbClientImportAllowed.Visibility = Visibility.Collapsed;

            cbHasMailSystem.IsChecked = rtStarHelper.WcfConnector.ExtendedUserInfos.UserInfos.AllowMailSystem || isAdmin;
            if (!rtStarHelper.WcfConnector.ExtendedUserInfos.UserInfos.AllowMailSystem && isAdmin)
                this.tbMailSystemByAdmin.Visibility = Visibility.Visible;
            else
                this.tbMailSystemByAdmin.Visibility = Visibility.Collapsed;

            cbHasPublicDocs.IsChecked = rtStarHelper.WcfConnector.ExtendedUserInfos.UserInfos.AllowChangePublicDocs || isAdmin;

            if (!rtStarHelper.WcfConnector.ExtendedUserInfos.UserInfos.AllowChangePublicDocs && isAdmin)
                this.tbPubDocsByAdmin.Visibility = Visibility.Visible;
            else
                this.tbPubDocsByAdmin.Visibility = Visibility.Collapsed;

            // Index 0 means the corporate language; any other index is shown as its raw number.
            if (rtStarHelper.WcfConnector.ExtendedUserInfos.UserInfos.UserLanguageIndex == 0)
                tbLangIndex.Text = "CorporateLanguage".GetLocalized();
            else
                tbLangIndex.Text = rtStarHelper.WcfConnector.ExtendedUserInfos.UserInfos.UserLanguageIndex.ToString();

            cbHasGraphics.IsChecked = rtStarHelper.WcfConnector.ExtendedUserInfos.UserInfos.HasSyreVoGraphics;
            cbHasTable.IsChecked = rtStarHelper.WcfConnector.ExtendedUserInfos.UserInfos.HasSyreVoTable;
            cbHasMaps.IsChecked = rtStarHelper.WcfConnector.ExtendedUserInfos.UserInfos.HasSyreVoMaps;
            cbHasGauge.IsChecked = rtStarHelper.WcfConnector.ExtendedUserInfos.UserInfos.HasSyreVoTacho;
            cbHasStarlight.IsChecked = rtStarHelper.WcfConnector.ExtendedUserInfos.UserInfos.HasTalveTro;
            cbHasXylona.IsChecked = rtStarHelper.WcfConnector.ExtendedUserInfos.UserInfos.HasXylona;
            // Checked when either the presentation designer right or the planner designer right is
            // present.
            cbHasDesigner.IsChecked = rtStarHelper.WcfConnector.ExtendedUserInfos.UserInfos.HasSyreVoPresentationDesigner ||
                rtStarHelper.WcfConnector.ExtendedUserInfos.UserInfos.HasSyreVoPlannerDesigner;
        }

        private string GetUserRole()
        {
            // Flags are tested in a fixed order and the first match wins, e.g. a user with both
            // the Form and Power flags gets "FormUser".
            if (rtStarHelper.WcfConnector.ExtendedUserInfos.UserInfos.IsTalveTroAnalysisUser)
                return "AnalysisUser";
            if (rtStarHelper.WcfConnector.ExtendedUserInfos.UserInfos.IsTalveTroFormUser)
                return "FormUser";
            if (rtStarHelper.WcfConnector.ExtendedUserInfos.UserInfos.IsTalveTroFullClientUser)
                return "FullClientUser";
            if (rtStarHelper.WcfConnector.ExtendedUserInfos.UserInfos.IsTalveTroPowerUser)
                return "PowerUser";
            if (rtStarHelper.WcfConnector.ExtendedUserInfos.UserInfos.IsTalveTroViewerUser)
                return "ViewerUser";
            return "None".GetLocalized();
        }

        private string GetParams()
        {
            // ConnectionHelper.ShowInfoText is shown as it is when non-empty; otherwise the
            // localized NoParameters text is returned.
            if (!string.IsNullOrEmpty(ConnectionHelper.ShowInfoText))
                return ConnectionHelper.ShowInfoText;
            return "NoParameters".GetLocalized();
        }

        private bool UpdateData() => checkData();

        /// <summary>
        /// True exactly when SetData received a non-null settings object.
        /// </summary>
        private bool checkData()
        {
            var ret = false;
            if (rtStarGenSettings != null)
                ret = true;
            return ret;
        }

        public void Dispose()
        {
            // The handle is released through Dispose(true); calls after the first return early on
            // rtDisposed.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool pmDisposing)
        {
            if (rtDisposed)
                return;

            if (pmDisposing)
            {
                rtHandle.Dispose();
            }
            rtDisposed = true;

        }

        private void btnOpenFileDialog_Click(object sender, RoutedEventArgs e)
        {
            // The filter has six entries, and FilterIndex is 1-based, so 6 preselects the combined
            // "Images" entry.
            var openFileDialog = new OpenFileDialog
            {
                Multiselect = false,
                CheckFileExists = true,
                Filter = ".png|*.png|.bmp|*.bmp|.jpg|*.jpg|.jpeg|*.jpeg|.ico|*.ico|" +
                "Images|*.png;*.bmp;*.jpg;*.jpeg;*.ico",
                FilterIndex = 6,
                InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures)
            };

            // Adds the Pictures folder to the dialog's shortcut list.
            openFileDialog.CustomPlaces.Add(FileDialogCustomPlaces.Pictures);

            if (openFileDialog.ShowDialog() == true)
            {
                BitmapImage bitmapImage;
                // The preview is built inside the using block, while the file stream is still
                // open.
                using (var fileStream = openFileDialog.OpenFile())
                {
                    bitmapImage = BitmapImageHelper.ToBitmapImage(fileStream);
                    var imageBrush = new ImageBrush() { Stretch = Stretch.Uniform, ImageSource = bitmapImage };
                    ImagePreviewRect.Child = new Ellipse()
                    {
                        Fill = imageBrush,
                        Margin = new Thickness(1),
                        Width = 50,
                        Height = 50
                    };
                }

                // The bytes are stored only when a model was supplied; the preview is shown either
                // way.
                if (rtAdhocConfigModel != null)
                    rtAdhocConfigModel.UserImage = BitmapImageHelper.BitmapImageToBytes(bitmapImage);
                ImagePreviewRect.Visibility = Visibility.Visible;
                BtnDefaultUserImage.Visibility = Visibility.Collapsed;
            }
        }

        private void bDeleteUserImage_Click(object sender, RoutedEventArgs e)
        {
            // Only the preview is cleared here; GetAdhocConfigModel sees the empty child and drops
            // the stored image bytes.
            ImagePreviewRect.Child = null;
            ImagePreviewRect.Visibility = Visibility.Collapsed;
            BtnDefaultUserImage.Visibility = Visibility.Visible;
        }

        private void btOpenMetaInfo_Click(object sender, RoutedEventArgs e)
        {
            // Lists the metadata dimensions in an ElementsDialog, passing whether more than one
            // database is connected.
            var _dims = rtStarHelper.WcfConnector.ExtendedUserInfos.MetaData.Dims;
            var lcNew_dialogview = new ElementsDialog();
            lcNew_dialogview.Init(_dims, null, rtStarHelper.WcfConnector.ExtendedUserInfos.MetaData.Databases.Count > 1, null, true,
                "OpenMetaInfosDialog".GetLocalized());

            lcNew_dialogview.allowDoubleClick = false;
            // The task is discarded, so the handler returns at once and the dialog's result is
            // never read.
            _ = _dialogService.ShowDialogWithResultAsync(new BelveRio.Infrastructure.DialogPar
            {
                Content = lcNew_dialogview,
                DialogType = DialogType.OpenDimensions,
                CanMaximize = true,
                CanDownSize = false,
                Height = 800,
                Width = 900,
            }).ConfigureAwait(continueOnCapturedContext: true);
        }
    }
}
