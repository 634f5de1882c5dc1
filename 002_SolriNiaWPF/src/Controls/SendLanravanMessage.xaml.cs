/*
 * Builds a WPF composer that sends a message with a header and body to chosen users and groups,
 * optionally with public theme items attached, in one of three modes picked by radio buttons: to
 * logged-in users, as a stored message with an expiry time, or as mail. The constructor fills the
 * theme and group grids once from connector data. Each mode switch reloads user data from the
 * server and rebuilds the user grid. Checkbox handlers copy the grid checkbox states into row
 * objects and keep selection counts that gate the send button. Sending serializes the message into
 * one server action and reports a running count of successful sends.
 */
using BelveRio.Infrastructure;
using PrinoVia;
using CalvoVia.MetaInfos;
using CalvoVia.Project;
using CalvoVia.Server;
using CalvoVia.Themes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.ObjectModel;
using Unity;
using SolriNia.WPF.Helpers;
using PrinoVia.Helpers;
using System.Threading.Tasks;
using CalvoVia.Functions;
using VelnoNia;
using GalmeVo.WPF.Localization;

namespace SolriNia.WPF.Controls
{
    /// <summary>
    /// Interaction logic for SendLanravanMessage.xaml
    /// </summary>
    public partial class SendLanravanMessage
    {
        /// <summary>
        /// The connector resolved from the container is cast to its concrete type; its cached
        /// ExtendedUserInfos supplies the group list and the current user's own email address.
        /// </summary>
        private readonly PrinoVia.WcfConnector _wcfConnector;
        private readonly IDialogService _dialogService;
        private readonly List<DataItem> ThemeItems = new List<DataItem>();
        private readonly List<DataItem> GroupItems = new List<DataItem>();
        private readonly List<DataItem> UserItems = new List<DataItem>();
        /// <summary>
        /// The two selection counts are rebuilt by OnCheckedUser and OnCheckedGroup; SetSendButton
        /// reads them to require at least one recipient.
        /// </summary>
        private int selectedUserCount;
        private int selectedGroupCount;
        /// <summary>
        /// Number of successful sends while this control lives; it numbers the status label.
        /// </summary>
        private int gesendet;
        /// <summary>
        /// Reloaded on every mode switch by GetUserInfoAsync and the source of the user grid;
        /// separate from the connector's own cached copy.
        /// </summary>
        private ExtendedUserInfos ExtendedUserInfos;

        public SendLanravanMessage(ObservableCollection<LanravanTheme> rtLanravanThemesList, IDialogService dialogService)
        {
            InitializeComponent();
            _wcfConnector = StaticInstances.Container.Resolve<IWcfConnector>() as PrinoVia.WcfConnector;
            _dialogService = dialogService;

            // Only items of public themes and only chart, data grid, GIS and status viewer items
            // are offered as attachments; each row keeps its theme's caption for display.
            foreach (var mt in rtLanravanThemesList)
                if (mt.IsPublic)
                    foreach (var ti in mt.ThemeItems.Where(x => x.Type == ELanravanThemeItemType.Chart ||
                                                                x.Type == ELanravanThemeItemType.DataGrid ||
                                                                x.Type == ELanravanThemeItemType.GIS ||
                                                                x.Type == ELanravanThemeItemType.StatusViewer))
                        ThemeItems.Add(new DataItem { IsChecked = false, Caption = ti.Caption, Type = CalvoVia.Functions.EnumUtils.FirstName(ti.Type), ThemeItem = ti, ThemeCaption = mt.Caption });
            rbActivUser.Checked += Rb_Checked;
            rbSend.Checked += Rb_Checked;
            rbUseMail.Checked += Rb_Checked;

            // Groups come from the connector's cached data, sorted by caption, and are not
            // reloaded when the mode changes.
            foreach (var grp in _wcfConnector.ExtendedUserInfos.MetaData.UserGroups.OrderBy(x => x.Caption))
                GroupItems.Add(new DataItem { Caption = grp.Caption, Id = grp.ID, IsChecked = false });

            dgLanravanThemes.ItemsSource = ThemeItems;
            dgGroups.ItemsSource = GroupItems;
            dgUsers.ItemsSource = UserItems;
            BtnSend.IsEnabled = false;
            // The first user list is built on Loaded: checking rbActivUser there raises
            // Rb_Checked.
            Loaded += SendLanravanMessage_Loaded;
            // Mail mode is hidden when the current user has no email address of their own.
            if (string.IsNullOrEmpty(_wcfConnector.ExtendedUserInfos.UserInfos.EmailAdress))
                rbUseMail.Visibility = Visibility.Collapsed;
        }

        private void SendLanravanMessage_Loaded(object sender, RoutedEventArgs e)
        {
            rbActivUser.IsChecked = true;
            tbHeader.Focus();
        }

        /// <summary>
        /// Returns false when the server returns no user data; ConfigureAwait(true) resumes on the
        /// UI thread, which the caller needs because it updates controls afterwards.
        /// </summary>
        private async Task<bool> GetUserInfoAsync()
        {

            var ui = await _wcfConnector.GetExtendedUserInfosAsync(0).ConfigureAwait(true);
            ExtendedUserInfos = ui;
            if (ExtendedUserInfos is null)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Sending needs a non-empty header and body, loaded user data, and at least one checked
        /// user or group; attachments alone are not enough.
        /// </summary>
        private void SetSendButton()
        {
            BtnSend.IsEnabled = false;
            if (string.IsNullOrEmpty(tbContent.Text) ||
                string.IsNullOrEmpty(tbHeader.Text) ||
                ExtendedUserInfos is null)
                return;
            if (selectedGroupCount == 0 && selectedUserCount == 0)
                return;
            BtnSend.IsEnabled = true;
        }

        /// <summary>
        /// Every mode switch clears the user selection and reloads users from the server, so
        /// checked users never carry over between modes. The button stays disabled until a later
        /// checkbox or text change calls SetSendButton.
        /// </summary>
        private async void Rb_Checked(object sender, RoutedEventArgs e)
        {
            BtnSend.IsEnabled = false;
            if (sender is RadioButton activ)
            {
                // UserItems is a plain List with no change notification, so the grid is detached
                // here and attached again after refilling to make it read the new rows.
                dgUsers.ItemsSource = null;
                UserItems.Clear();
                selectedUserCount = 0;
                Mouse.OverrideCursor = Cursors.Wait;
                var rc = await GetUserInfoAsync().ConfigureAwait(true);
                // On failure the emptied list is reattached and the wait cursor cleared before the
                // message box, so the grid is usable and not left unbound.
                if (!rc)
                {
                    dgUsers.ItemsSource = UserItems;
                    Mouse.OverrideCursor = null;
                    MessageBox.Show($"{"ConnectionFailureMsgFromServer".GetLocalized()}");
                    return;
                }

                if (activ == rbActivUser)
                {
                    dgLanravanThemes.IsEnabled = true;
                    BtnReset.IsEnabled = true;
                    updTimer.IsEnabled = false;
                    tbEndTime.Visibility = Visibility.Collapsed;
                    // Active mode lists only logged-in users, sorted by caption.
                    foreach (var user in ExtendedUserInfos.MetaData.Users.OrderBy(x => x.Caption))
                        if (user.loggedIn)
                            UserItems.Add(new DataItem { Caption = user.Caption, Id = user.ID });

                }
                else if (activ == rbUseMail)
                {
                    dgLanravanThemes.IsEnabled = false;
                    BtnReset.IsEnabled = false;
                    updTimer.IsEnabled = false;
                    tbEndTime.Visibility = Visibility.Collapsed;
                    // Mail mode lists users that have both an email address and a caption, shown
                    // as "Caption (email)", without sorting.
                    foreach (var user in ExtendedUserInfos.MetaData.Users)
                        if (!String.IsNullOrEmpty(user.Email) && !String.IsNullOrEmpty(user.Caption))
                            UserItems.Add(new DataItem
                            {
                                Caption = $"{user.Caption} ({user.Email})",
                                Id = user.ID
                            });
                }
                else if (activ == rbSend)
                {
                    foreach (var user in ExtendedUserInfos.MetaData.Users.OrderBy(x => x.Caption))
                        if (!string.IsNullOrEmpty(user.Caption))
                            UserItems.Add(new DataItem { Caption = user.Caption, Id = user.ID });
                    dgLanravanThemes.IsEnabled = true;
                    BtnReset.IsEnabled = true;
                    updTimer.IsEnabled = true;
                    tbEndTime.Visibility = Visibility.Visible;
                    // Refreshes the end-time text at once so it matches the current timer value
                    // when the mode is entered.
                    updTimer_ValueChanged(sender, new RoutedPropertyChangedEventArgs<double?>((int)updTimer.Value, 0));
                }
                dgUsers.ItemsSource = UserItems;
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Builds the message from the flags that the checkbox handlers copied into the row
        /// objects, not from the grid cells.
        /// </summary>
        private async void BtnSend_Click(object sender, RoutedEventArgs e)
        {
            string emailAdress = _wcfConnector.ExtendedUserInfos.UserInfos.EmailAdress;
            var sent = gesendet;
            var text = tbContent.Text;
            // A footer with the sender's email address is appended after a blank line.
            text = $"{text}{Environment.NewLine}{Environment.NewLine}Gesendet durch LANRAVAN.starlight+ im Auftrag von {emailAdress}";
            TalveTroMessage message = new TalveTroMessage(tbHeader.Text, text);
            var selectedUsers = UserItems.Where(x => x.IsChecked);
            var selectedGroups = GroupItems.Where(x => x.IsChecked);
            var attached = ThemeItems.Where(x => x.IsChecked);
            if (selectedUsers.Any())
            {
                // Users and Groups stay unset when nothing is chosen for them.
                message.Users = new List<string>();
                foreach (var uid in selectedUsers)
                    message.Users.Add(uid.Id);
            }
            if (selectedGroups.Any())
            {
                message.Groups = new List<string>();
                foreach (var gid in selectedGroups)
                    message.Groups.Add(gid.Id);
            }
            // Theme items are never attached in mail mode, even if some are still checked.
            if ((bool)!rbUseMail.IsChecked && attached.Any())
            {
                message.LanravanThemeItems = new List<LanravanThemeItem>();
                foreach (var mti in attached)
                    message.LanravanThemeItems.Add(mti.ThemeItem);
            }
            if (rbSend.IsChecked == true)
            {
                // Stored messages expire the given number of hours after sending; a timer value of
                // 24 sets the expiry one day after the click.
                message.Persistance = true;
                message.ExperationDate = DateTime.Now.AddHours((int)updTimer.Value);
            }
            else if (rbUseMail.IsChecked == true)
            {
                message.SendMail = true;
            }
            Mouse.OverrideCursor = Cursors.Wait;
            ServerAction serverAction = new ServerAction
            {
                ActionType = EActionType.SendLanravanMessage
            };

            try
            {
                var bytes = CompressAndSerializer.Serialize(message);
                serverAction.ByteList = new List<byte[]> { bytes };
                var result = await _wcfConnector.CallExecuteServerActionAsync(serverAction).ConfigureAwait(true);
                Mouse.OverrideCursor = null;
                // Non-OK results show the result's enum name as a critical dialog, and the count
                // is not raised.
                if (result.ServerResult != EServerResult.OK)
                    _dialogService.ShowDialogWithResultAsync(new DialogPar
                    {
                        Content = CalvoVia.Functions.EnumUtils.FirstName(result.ServerResult),
                        DialogIcon = DialogIcon.Critical,
                        DialogType = DialogType.OK
                    }).ConfigureAwait(true);
                else
                {
                    // sent and the pre-incremented gesendet give the same number, and sent picks
                    // the singular or plural text. On the first success both are 1, giving "1."
                    // with the singular key; on the third both are 3, giving the plural key.
                    ++sent;
                    if (rbUseMail.IsChecked == true)
                    {
                        if (sent != 1)
                            lbSend.Content = $"{++gesendet}. {"MailsSent".GetLocalized()}.";
                        else
                            lbSend.Content = $"{++gesendet}. {"MailSent".GetLocalized()}.";
                    }
                    else
                    {
                        // The attachment count shown is the number of checked theme rows.
                        if (sent != 1)
                            lbSend.Content = $"{++gesendet}. {"MessagesSend".GetLocalized()}. ({"Attachments".GetLocalized()}: {attached.Count()})";
                        else
                            lbSend.Content = $"{++gesendet}. {"MessageSend".GetLocalized()}. ({"Attachments".GetLocalized()}: {attached.Count()})";
                    }
                    lbSend.Visibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and the cursor restored; the user gets no message.
                Mouse.OverrideCursor = null;
                Logger.Log(ex);
            }
        }

        private void Tb_TextChanged(object sender, TextChangedEventArgs e)
        {
            SetSendButton();
        }

        private void OnCheckedGroup(object sender, RoutedEventArgs e)
        {
            selectedGroupCount = 0;
            // Checkbox states are read from the cells; a row whose cell yields no CheckBox keeps
            // its previous flag and is not counted.
            foreach (DataItem selected in dgGroups.ItemsSource)
            {
                if (cbGroup.GetCellContent(selected) is CheckBox checkbox)
                {
                    if (checkbox.IsChecked == true)
                    {
                        selectedGroupCount++;
                        selected.IsChecked = true;
                    }
                    else
                        selected.IsChecked = false;
                }
            }
            SetSendButton();
        }

        private void OnCheckedUser(object sender, RoutedEventArgs e)
        {
            selectedUserCount = 0;
            foreach (DataItem selected in dgUsers.ItemsSource)
            {
                if (cbUser.GetCellContent(selected) is CheckBox checkbox)
                {
                    if (checkbox.IsChecked == true)
                    {
                        selectedUserCount++;
                        selected.IsChecked = true;
                    }
                    else
                        selected.IsChecked = false;
                }
            }
            SetSendButton();
        }

        private void OnCheckedAttachment(object sender, RoutedEventArgs e)
        {
            // Attachments have no count, since they do not decide whether sending is allowed.
            foreach (DataItem selected in dgLanravanThemes.ItemsSource)
            {
                if (cbAttach.GetCellContent(selected) is CheckBox checkbox)
                {
                    if (checkbox.IsChecked == true)
                    {
                        selected.IsChecked = true;
                    }
                    else
                        selected.IsChecked = false;
                }
            }
            SetSendButton();
        }

        private void updTimer_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double?> e)
        {
            // Shows the expiry as now plus the whole hours of the timer, with the fractional part
            // cut off by the int cast.
            var dt = DateTime.Now.AddHours((int)updTimer.Value);
            tbEndTime.Text = dt.ToShortDateString() + " " + dt.ToShortTimeString();
        }

        private void BtnReset_OnClick(object sender, RoutedEventArgs e)
        {
            ResetAttachments();
        }

        private void ResetAttachments()
        {
            // Only rows whose checkbox is checked are cleared, both the row flag and the visual
            // checkbox.
            foreach (DataItem selected in dgLanravanThemes.ItemsSource)
            {
                if (cbAttach.GetCellContent(selected) is CheckBox checkbox)
                {
                    if (checkbox.IsChecked == true)
                    {
                        selected.IsChecked = false;
                        checkbox.IsChecked = false;
                    }
                }
            }
        }

        private void btnGroupsAll_Click(object sender, RoutedEventArgs e)
        {
            // Only the visual checkboxes change here; the row flags and counts that sending reads
            // are set by OnCheckedGroup.
            foreach (DataItem selected in dgGroups.ItemsSource)
            {
                if (cbGroup.GetCellContent(selected) is CheckBox checkbox)
                    checkbox.IsChecked = true;
            }
        }

        private void btnGroupsNone_Click(object sender, RoutedEventArgs e)
        {
            foreach (DataItem selected in dgGroups.ItemsSource)
            {
                if (cbGroup.GetCellContent(selected) is CheckBox checkbox)
                    checkbox.IsChecked = false;
            }
        }

        /// <summary>
        /// As with groups, the row flags and the user count are updated by OnCheckedUser, not here.
        /// </summary>
        private void btnUsersAll_Click(object sender, RoutedEventArgs e)
        {
            foreach (DataItem selected in dgUsers.ItemsSource)
            {
                if (cbUser.GetCellContent(selected) is CheckBox checkbox)
                    checkbox.IsChecked = true;
            }
        }

        private void btnUsersNone_Click(object sender, RoutedEventArgs e)
        {
            foreach (DataItem selected in dgUsers.ItemsSource)
            {
                if (cbUser.GetCellContent(selected) is CheckBox checkbox)
                    checkbox.IsChecked = false;
            }
        }

        /// <summary>
        /// One row type for all three grids: theme rows fill ThemeItem, ThemeCaption and Type,
        /// while user and group rows fill Id, which is sent as the recipient key.
        /// </summary>
        private class DataItem
        {
            public bool IsChecked { get; set; }
            public string Caption { get; set; }
            public string Id { get; set; }
            public string ThemeCaption { get; set; }
            public string Type { get; set; }
            public LanravanThemeItem ThemeItem { get; set; }
        }
    }
}
