/*
 * A dialog lists messages in one grid; selecting a message deserializes its attached byte arrays
 * into theme items, which appear in a second grid. The constructor copies the incoming messages
 * into a working list and sizes the window through PreferHeight. Only when canOpen is true does it
 * set canExecute and wire double-click opening. Double-clicking a theme item calls the
 * DoOpenDocument delegate and shows a localized warning through the dialog service when that call
 * does not return true. F7 or the refresh button rebuilds the working list from the caller's
 * messages.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using GalmeVo.WPF.Localization;
using BelveRio.Infrastructure;
using PrinoVia.Models;
using CalvoVia.Functions;
using CalvoVia.Themes;

namespace GalmeVo.WPF.Dialog
{
    /// <summary>
    /// Interaction logic for ShowLanravanMessages.xaml
    /// </summary>
    public partial class ShowLanravanMessages
    {
        public Func<bool> canExecute;
        private readonly List<LanravanThemeItem> lanravanThemeItems;
        private readonly IDialogService _dialogService;
        private List<LanravanMessage> messages;
        private readonly List<LanravanMessage> _orgMessages;

        public int PreferHeight { get; private set; }
        public LanravanThemeItem SelectedThemeItem { get; private set; }
        public Func<LanravanThemeItem, bool> DoOpenDocument;

        public ShowLanravanMessages(List<LanravanMessage> lanravanMessages, bool canOpen = false, IDialogService dialogService = null)
        {
            InitializeComponent();
            // Keeps the caller's list so DoRefresh can rebuild fresh copies from it later.
            _orgMessages = lanravanMessages;
            messages = new List<LanravanMessage>();
            foreach (LanravanMessage mm in lanravanMessages)
            {
                messages.Add(new LanravanMessage(mm.Header, mm.Content, mm.AttachedResIds));
            }

            dgMessages.ItemsSource = messages;
            lanravanThemeItems = new List<LanravanThemeItem>();
            dgLanravanThemes.AutoGeneratingColumn += GalmeVo.WPF.CommonControls.Helpers.GeneralHelper.ShowEnumsByFirstName;
            _dialogService = dialogService;
            // The line estimate starts at the message count and adds the extra lines of each
            // multi-line content.
            int preferNumberOfLines = messages.Count;
            tbNumber.Text = $"({preferNumberOfLines.ToString()})";

            foreach (LanravanMessage mm in messages)
            {
                // Splitting on both '\n' and '\r' makes "a\r\nb" yield three pieces, so a CRLF
                // break adds two lines to the estimate.
                string[] lines = mm.Content.Split('\n', '\r');
                if (lines.Length > 1)
                {
                    preferNumberOfLines += lines.Length - 1;
                }
            }

            if (preferNumberOfLines > 5)
            {
                // Each line beyond five adds 10 to a base of 320, e.g. 8 lines gives 350, and 20
                // lines gives 470, which is capped to 450.
                PreferHeight = 320 + (preferNumberOfLines - 5) * 10;
                if (PreferHeight > 450)
                {
                    PreferHeight = 450;
                }
            }
            else
            {
                PreferHeight = 350;
            }

            if (canOpen)
            {
                // When canOpen is false, canExecute stays null and double-click is not wired.
                canExecute = () =>
                {
                    return CanExecute();
                };
                dgLanravanThemes.MouseDoubleClick += DgLanravanThemes_MouseDoubleClick;
            }

            PreviewKeyUp += ShowLanravanMessages_PreviewKeyUp;
        }

        private void ShowLanravanMessages_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F7)
            {
                DoRefresh();
                e.Handled = true;
            }
        }

        private bool CanExecute()
        {
            return SelectedThemeItem != null;
        }


        private void DgMessages_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count == 0)
            {
                return;
            }

            LanravanMessage lanravanMessage = e.AddedItems[0] as LanravanMessage;

            dgLanravanThemes.IsEnabled = messages.Count > 0;

            // One list instance is reused, so it is cleared before the selected message's
            // attachments are deserialized into it.
            lanravanThemeItems.Clear();
            foreach (byte[] byteArray in lanravanMessage.AttachedResIds)
            {
                int cSize;
                LanravanThemeItem lanravanThemeItem = CompressAndSerializer.Deserialize<LanravanThemeItem>(byteArray, out cSize) as LanravanThemeItem;
                lanravanThemeItems.Add(lanravanThemeItem);
            }

            // Resetting ItemsSource to null first makes the grid re-read the same list instance,
            // which raises no change notifications itself.
            dgLanravanThemes.ItemsSource = null;
            dgLanravanThemes.ItemsSource = lanravanThemeItems;
            // Clearing the selection keeps no theme item from the previous message selected.
            dgLanravanThemes.SelectedIndex = -1;
            dgLanravanThemes.IsEnabled = !(lanravanThemeItems.Count == 0);
        }

        private void DgLanravanThemes_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // SelectedThemeItem is null unless exactly one item was added.
            SelectedThemeItem = e.AddedItems.Count == 1 ? e.AddedItems[0] as LanravanThemeItem : null;
        }

        private void DgLanravanThemes_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (dgLanravanThemes.SelectedItem is LanravanThemeItem lanravanThemeItem)
            {
                Mouse.OverrideCursor = Cursors.Wait;
                // A null DoOpenDocument yields null, which is not true, so the warning is shown.
                if (DoOpenDocument?.Invoke(lanravanThemeItem) != true)
                {
                    // The dialog call is not awaited, so the wait cursor is cleared right after it
                    // starts.
                    _dialogService.ShowDialogWithResultAsync(new DialogPar() { Content = "ThemeItemNotFound".GetLocalized(), DialogIcon = DialogIcon.Warning, DialogType = DialogType.Ok, CanResize = false }).ConfigureAwait(true);
                }
                Mouse.OverrideCursor = null;
            }
        }

        private void DoRefresh()
        {
            // The handler is detached so clearing items and setting SelectedIndex to -1 do not run
            // DgMessages_SelectionChanged. It is reattached at the end.
            dgMessages.SelectionChanged -= DgMessages_SelectionChanged;
            messages.Clear();
            dgMessages.ItemsSource = null;
            foreach (LanravanMessage mm in _orgMessages)
            {
                messages.Add(new LanravanMessage(mm.Header, mm.Content, mm.AttachedResIds));
            }

            tbNumber.Text = $"({messages.Count.ToString()})";
            dgMessages.ItemsSource = messages;
            dgMessages.SelectedIndex = -1;
            dgMessages.SelectionChanged += DgMessages_SelectionChanged;
            dgMessages.Focus();
        }

        private void BtnRefreshPreview_OnClick(object sender, System.Windows.RoutedEventArgs e)
        {
            DoRefresh();
        }
    }
}
