/*
 * A WPF user control for choosing the destination theme when moving one theme item, optionally
 * with its children or with a set of items picked from the source theme. The constructor sets up
 * the child-related controls and hooks the combo box and Loaded events. SetDataAsync fills the
 * theme combo through FillComboThemeAsync and loads the public documents that the caption
 * uniqueness check scans. Until it runs the combo is empty, so CanExecute returns false.
 * selectedTheme, lastThemeTreeItemName and listLanravanThemeItems are shared between selection
 * changes and validation, and GetTheme, GetSelectedThemeItems and GetDoRecursive return the
 * outcome.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using BelveRio.Infrastructure;
using VelnoNia;
using PrinoVia;
using PrinoVia.Helpers;
using CalvoVia.Themes;
using Unity;

namespace SolriNia.WPF.Theme
{
    /// <summary>
    /// ThemeMoveDocument.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ThemeMoveDocument : UserControl
    {
        private readonly EStarUserRights userRights;
        public LanravanThemeItem _LanravanThemeItem { get; set; }

        /// <summary>
        /// Stays null until the multiple-documents dialog closes with Ok, so GetSelectedThemeItems
        /// returns null before that.
        /// </summary>
        private List<SelectThemeItems4Move.ThemeItem> _themeItemsToBeMove;

        private readonly IWcfConnector _wcfConnector;
        private readonly IDialogService _dialogService;

        /// <summary>
        /// When false, FillComboThemeAsync adds only non-public themes to the combo.
        /// </summary>
        private readonly bool allowNewPublicThemes;
        /// <summary>
        /// Starts as the source theme and then follows the combo selection through
        /// CmbTheme_SelectionChanged.
        /// </summary>
        private LanravanTheme selectedTheme;
        public LanravanTheme PreSelectedTheme;
        private readonly ELanravanThemeItemType selectedThemeItemType;

        public Func<bool> canExecute;
        public Func<bool> validate4Ok;
        /// <summary>
        /// Holds the caption that last passed the uniqueness check for the current theme, so the
        /// scan is skipped until a theme change resets it to null.
        /// </summary>
        private string lastThemeTreeItemName;
        private readonly string imagesFolderPath = $"pack://application:,,,/{Assembly.GetExecutingAssembly().GetName().Name};component/Images/";
        /// <summary>
        /// Public documents of the item's type, loaded in SetDataAsync; while it is still empty the
        /// uniqueness check finds no clash.
        /// </summary>
        private List<LanravanThemeItem> listLanravanThemeItems = new List<LanravanThemeItem>();

        public ThemeMoveDocument(LanravanThemeItem pmLanravanThemeItem, LanravanTheme pmLanravanTheme)
        {
            InitializeComponent();

            selectedThemeItemType = pmLanravanThemeItem.Type;
            var langELanravanThemeItemType = ($"ELanravanThemeItemType.{CalvoVia.Functions.EnumUtils.FirstName(selectedThemeItemType)}").GetLocalized();
            _LanravanThemeItem = ProtobufHelper.DeepClone(pmLanravanThemeItem);
            userRights = _LanravanThemeItem.UserRights;

            // Both start at the source theme; FillComboThemeAsync later leaves that theme out of
            // the combo.
            PreSelectedTheme = selectedTheme = pmLanravanTheme;

            _wcfConnector = WcfStaticInstances.Container.Resolve<IWcfConnector>();
            _dialogService = WcfStaticInstances.Container.Resolve<IDialogService>();

            // The children label and checkbox appear only when the item has children. In that case
            // the box starts checked and enabled; with 0 children it is collapsed and unchecked,
            // so GetDoRecursive returns false.
            lbMoveChildren.Visibility = pmLanravanThemeItem.Children.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
            cbMoveChildren.Visibility = pmLanravanThemeItem.Children.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
            cbMoveChildren.IsChecked = cbMoveChildren.Visibility == Visibility.Visible;
            cbMoveChildren.IsEnabled = cbMoveChildren.Visibility == Visibility.Visible;

            cmbTheme.SelectionChanged += CmbTheme_SelectionChanged;

            allowNewPublicThemes = _wcfConnector.ExtendedUserInfos.UserInfos.AllowChangePublicThemes || _wcfConnector.ExtendedUserInfos.UserInfos.HasSyreVoAdmin;
            tbOrgName.Text = pmLanravanThemeItem.Caption;

            Loaded += ThemeMoveDocument_Loaded;

            // Exposed as Func<bool> so a host can query the private checks without a reference to
            // the methods themselves.
            canExecute = () => CanExecute();
            validate4Ok = () => Validate4Ok();
        }

        #region SetData
        public LanravanTheme GetTheme()
        {
            return selectedTheme;
        }
        public List<SelectThemeItems4Move.ThemeItem> GetSelectedThemeItems()
        {
            return _themeItemsToBeMove;
        }
        public bool GetDoRecursive()
        {
            // The constructor sets IsChecked to true or false, so Value is defined here.
            return cbMoveChildren.IsChecked.Value;
        }
        /// <summary>
        /// One combo entry. Image holds a one-character string chosen by whether the theme is
        /// public.
        /// </summary>
        public class LanravanThemeWrapper
        {
            public string Image { get; set; }
            public string Caption { get; set; }
            public LanravanTheme LanravanTheme { get; set; }
        }

        private List<LanravanThemeWrapper> lanravanThemeWrapper = new List<LanravanThemeWrapper>();

        #region CommandOption

        private bool CanExecute()
        {
            // Needs at least one destination theme in the combo in addition to a valid name.
            return cmbTheme.Items.Count > 0 && ThemeTreeItemNameValid();
        }
        private bool Validate4Ok()
        {
            return ThemeTreeItemNameValid();
        }

        #endregion CommandOption

        /// <summary>
        /// The check runs only for a public destination theme and a non-accordion item, and clears
        /// the error otherwise. Example: the item caption is "Report" and the destination group is
        /// G; if the list holds a non-accordion document in G captioned "report", the comparison
        /// ignores case, so the error is shown and the method returns false.
        /// </summary>
        private bool ThemeTreeItemNameValid()
        {
            if (selectedTheme.IsPublic && selectedThemeItemType != ELanravanThemeItemType.Document_Accordion)
            {
                // Skips the rescan when this caption already passed for the current theme.
                if (lastThemeTreeItemName == null || !lastThemeTreeItemName.Equals(_LanravanThemeItem.Caption))
                {
                    var strGroupId = selectedTheme.GroupId;
                    foreach (var lanravanThemeItem in listLanravanThemeItems)
                    {
                        if (lanravanThemeItem.GroupId == strGroupId && lanravanThemeItem.Type != ELanravanThemeItemType.Document_Accordion &&
                            lanravanThemeItem.Caption.Equals(_LanravanThemeItem.Caption, StringComparison.OrdinalIgnoreCase))
                        {
                            tbError.Text = ("DocumentIDNotUnique").GetLocalized();
                            tbError.Visibility = Visibility.Visible;
                            return false;
                        }
                    }

                    lastThemeTreeItemName = _LanravanThemeItem.Caption;
                }
            }

            // Each path that returns true clears any earlier error text.
            tbError.Text = "";
            tbError.Visibility = Visibility.Collapsed;
            return true;
        }
        /// <summary>
        /// Both values are filled by FillComboThemeAsync and reset at the start of SetDataAsync.
        /// </summary>
        private int countInvalidAdditionalVisibility { get; set; }
        private List<string> InvalidThemeNames { get; set; }
        /// <summary>
        /// The parameter shadows the field of the same name, so GetPublicDocs is called on the
        /// passed connector while FillComboThemeAsync uses the field.
        /// </summary>
        public async Task<bool> SetDataAsync(WcfConnector _wcfConnector)
        {
            tbOldTheme.Text = PreSelectedTheme.Caption;

            // Reset before filling so the hidden count and names start fresh.
            countInvalidAdditionalVisibility = 0;
            InvalidThemeNames = new List<string>();
            await FillComboThemeAsync(PreSelectedTheme);
            if (countInvalidAdditionalVisibility > 0)
            {
                // Example: one hidden theme uses the "ThemeHidden" text; five hidden themes format
                // "ThemesHidden" with 5.
                var summary = countInvalidAdditionalVisibility == 1 ? string.Format(("ThemeHidden").GetLocalized()) : string.Format(("ThemesHidden").GetLocalized(), countInvalidAdditionalVisibility);
                // InvalidThemeNames keeps at most three names, so above three the "AndOthers" text
                // is appended after them.
                ToolTipService.SetToolTip(tbInvalid, countInvalidAdditionalVisibility > 3 ? summary + Environment.NewLine + string.Join(", ", InvalidThemeNames) + ("AndOthers").GetLocalized() : summary + Environment.NewLine + string.Join(", ", InvalidThemeNames));
            }
            else
            {
                // With no hidden themes the info panel is collapsed.
                spThemesInfo.Visibility = Visibility.Collapsed;
            }

            var lanravanThemeItems = await _wcfConnector.StarHelper.GetPublicDocs(selectedThemeItemType, true).ConfigureAwait(true);
            listLanravanThemeItems = lanravanThemeItems;
            // selectedTheme is now the first combo entry, because the fill set SelectedIndex to 0.
            // The loop removes only the first document in that theme's group whose caption matches
            // exactly (case-sensitive), so that entry does not trip the uniqueness check.
            if (selectedTheme.IsPublic && _LanravanThemeItem.ThemeIsPublic)
            {
                for (var index = 0; index < listLanravanThemeItems.Count; index++)
                {
                    var lanravanThemeItem = listLanravanThemeItems[index];
                    if (lanravanThemeItem.GroupId == selectedTheme.GroupId && lanravanThemeItem.Caption.Equals(_LanravanThemeItem.Caption))
                    {
                        listLanravanThemeItems.RemoveAt(index);
                        break;
                    }
                }
            }

            SetIcon();
            return true;
        }
        /// <summary>
        /// Themes with an empty caption or either reserved caption are skipped. Public themes with
        /// additional visibility are only counted as hidden, and the excluded theme is dropped by
        /// caption. Each remaining theme needs admin rights or rights other than None. The list is
        /// then sorted, bound and given a selection.
        /// </summary>
        private async Task<bool> FillComboThemeAsync(LanravanTheme pmExceludedTheme = null)
        {
            var lanravanThemes = await _wcfConnector.GetAllThemesAsync(true).ConfigureAwait(true);
            foreach (var lanravanTheme in lanravanThemes.Themes)
            {
                if (!string.IsNullOrEmpty(lanravanTheme.Caption) && lanravanTheme.Caption != "WebSpread" && lanravanTheme.Caption != "pseudo-dummy-notreferenced")
                {
                    if (lanravanTheme.IsPublic && UserInfosAcessHelper.IsAdditionalVisibilityTheme(lanravanTheme.GroupId, _wcfConnector.ExtendedUserInfos))
                    {
                        ++countInvalidAdditionalVisibility;
                        // Counting continues past three, but only the first three names are
                        // collected.
                        if (countInvalidAdditionalVisibility < 4)
                        {
                            InvalidThemeNames.Add(lanravanTheme.Caption);
                        }
                    }
                    else if (pmExceludedTheme == null || !lanravanTheme.Caption.Equals(pmExceludedTheme.Caption))
                    {
                        if (_wcfConnector.ExtendedUserInfos.UserInfos.HasSyreVoAdmin || lanravanTheme.UserRights != EStarUserRights.None)
                        {
                            if (!allowNewPublicThemes)
                            {
                                if (!lanravanTheme.IsPublic)
                                {
                                    lanravanThemeWrapper.Add(new LanravanThemeWrapper
                                    {
                                        Caption = lanravanTheme.Caption,
                                        LanravanTheme = lanravanTheme,
                                        Image = "\uE13D"
                                    });
                                }
                            } else
                            {
                                lanravanThemeWrapper.Add(new LanravanThemeWrapper
                                {
                                    Caption = lanravanTheme.Caption,
                                    LanravanTheme = lanravanTheme,
                                    Image = lanravanTheme.IsPublic ? "\uE902" : "\uE13D"
                                });
                            }

                        }
                    }
                }
            }
            // Orders entries by caption using string.Compare, which compares by the current
            // culture.
            lanravanThemeWrapper.Sort(new LanravanThemeWrapperComparer());
            cmbTheme.DataContext = lanravanThemeWrapper;
            cmbTheme.ItemsSource = lanravanThemeWrapper;
            // With an excluded theme the first entry is selected, which raises SelectionChanged
            // and updates selectedTheme. Otherwise the entry whose caption matches selectedTheme
            // is selected, and nothing is selected if no caption matches.
            if (pmExceludedTheme != null && cmbTheme.Items?.Count > 0)
            {
                cmbTheme.SelectedIndex = 0;
            }
            else if (selectedTheme != null)
            {
                for (var i = 0; i < lanravanThemeWrapper.Count; i++)
                {
                    if (lanravanThemeWrapper[i].Caption == selectedTheme.Caption)
                    {
                        cmbTheme.SelectedIndex = i;
                        break;
                    }
                }
            }
            else
            {
                // Reached only when there is no excluded theme and no current theme.
                cmbTheme.SelectedIndex = 0;
            }

            return true;
        }

        #region SetAdditionalInfos UseOlderCaptions

        #region ExecuteCommands

        private void ThemeMoveDocument_Loaded(object sender, RoutedEventArgs e)
        {
            cmbTheme.Focus();
        }

        #endregion ExecuteCommands

        #endregion SetAdditionalInfos UseOlderCaptions
        #region CommandOption

        /// <summary>
        /// Copies the rights from the chosen item's DataContext onto _LanravanThemeItem. Items
        /// whose DataContext is not an EStarUserRights value are ignored.
        /// </summary>
        private void cmbRights_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is ComboBox comboBox && comboBox.SelectedItem is ComboBoxItem item && item.DataContext != null)
            {
                if (item.DataContext is EStarUserRights rights)
                {
                    _LanravanThemeItem.UserRights = rights;
                }
            }
        }
        /// <summary>
        /// A new theme means a new group, so the cached caption is cleared and the next validation
        /// scans again.
        /// </summary>
        private void CmbTheme_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is ComboBox cb && cb.SelectedItem is LanravanThemeWrapper wrapper)
            {
                selectedTheme = wrapper.LanravanTheme;
                lastThemeTreeItemName = null;
            }
        }

        #endregion CommandOption
        /// <summary>
        /// Descends through nodes that have children without counting them, and adds one for each
        /// checked leaf. Example: children A (checked leaf), B (unchecked leaf) and C, whose only
        /// child D is checked, add 2.
        /// </summary>
        private int CountCheckedItems(SelectThemeItems4Move.ThemeItem themeItemToBeMoved, int count)
        {
            if (themeItemToBeMoved.Children?.Count > 0)
            {
                foreach (var item in themeItemToBeMoved.Children)
                {
                    count = CountCheckedItems(item, count);
                }
            }
            else if (themeItemToBeMoved.IsChecked.GetValueOrDefault())
            {
                count++;
            }

            return count;
        }
        private void btnThemeMoveMultipleDocuments_Click(object sender, RoutedEventArgs e)
        {
            var lanravanThemeItems = PreSelectedTheme.ThemeItems;
            var first = lanravanThemeItems[0];
            var selectThemeItems4Move = new SelectThemeItems4Move(lanravanThemeItems, _LanravanThemeItem);
            // Example: with fewer than 14 source items and ItemsCount 5, the height is 350 + 5 *
            // 20 = 450; otherwise it stays 600.
            var initialHeight = 600;
            if (lanravanThemeItems.Count < 14)
            {
                initialHeight = 350 + (selectThemeItems4Move.ItemsCount * 20);
            }

            // The handler blocks on the result, so it continues only after the dialog closes.
            var res = _dialogService.ShowDialogWithResultAsync(new DialogPar { Content = selectThemeItems4Move, DialogType = DialogType.OkCancel, Width = 600, Height = initialHeight, CanDownSize = false, CanExecuteOkFunc = selectThemeItems4Move.CanExecuteOkFunc }).ConfigureAwait(true).GetAwaiter().GetResult();

            // On Cancel the previous selection and label stay as they were.
            if (res == DialogResult.Ok)
            {
                _themeItemsToBeMove = selectThemeItems4Move.ThemeItemsToBeMoved;

                // Example: a single top item that is checked and has 3 checked descendant leaves
                // gives count 1 and recursiveCount 4, so the label shows 3 descendants.
                if (_themeItemsToBeMove.Count == 1 && _themeItemsToBeMove[0].Children.Count > 0)
                {
                    var count = _themeItemsToBeMove[0].IsChecked.GetValueOrDefault() ? 1 : 0;
                    var recursiveCount = CountCheckedItems(_themeItemsToBeMove[0], count);
                    tbOrgName.Text = $"{_themeItemsToBeMove[0].OriginaleName}... ({"undweitere".GetLocalized()} {"Descendents".GetLocalized()}: {recursiveCount - count})";
                }
                else if (_themeItemsToBeMove.Count > 1)
                {
                    // Example: 4 selected items show the first name and 3 further items.
                    tbOrgName.Text = $"{_themeItemsToBeMove[0].OriginaleName}... ({"weitere_".GetLocalized()}: {_themeItemsToBeMove.Count - 1})";
                }
                else if (_themeItemsToBeMove.Count == 1)
                {
                    tbOrgName.Text = _themeItemsToBeMove[0].OriginaleName;
                }
            }
        }
        /// <summary>
        /// Returns 0 for equal captions and otherwise defers to string.Compare.
        /// </summary>
        private class LanravanThemeWrapperComparer : IComparer<LanravanThemeWrapper>
        {
            public int Compare(LanravanThemeWrapper x, LanravanThemeWrapper y)
            {
                if (x.Caption == y.Caption)
                {
                    return 0;
                }

                return string.Compare(x.Caption, y.Caption);
            }
        }

        #endregion SetData
    }
}
