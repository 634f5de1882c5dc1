/*
 * Edits a cloned theme in a form. The constructor fills the group and rights combo boxes and sets
 * the public or private look from the user's flags. The selection handlers and the public/private
 * toggle write straight into the clone and set IsModified, which CanExecute reads to decide
 * whether OK may run. Validate4Ok checks that the caption is unique among the other themes, and
 * GetData then copies the text boxes into the clone and returns it. In edit mode, SetEditMode must
 * run before CanExecute or Validate4Ok, because it fills the list they compare against.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.CommonControls.UltimateDesigner.Dialogs;
using GalmeVo.WPF.Localization;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using VelnoNia.PresInterfaces;
using PrinoVia;
using PrinoVia.Helpers;
using CalvoVia.MetaInfos;
using CalvoVia.Themes;
using Unity;

namespace SolriNia.WPF.Theme;

public partial class ThemeAdd : UserControl
{
    private const Visibility visible = Visibility.Visible;
    private const Visibility collapsed = Visibility.Collapsed;

    private readonly WcfConnector _wcfConnector;
    private readonly IDialogService _dialogService;
    /// <summary>
    /// All changes go to the object returned by Clone, and GetData hands this same object back.
    /// </summary>
    private LanravanTheme _LanravanTheme;

    /// <summary>
    /// Other themes used for the caption uniqueness check; SetEditMode fills it without the edited
    /// theme, otherwise the caller must set it.
    /// </summary>
    public List<LanravanTheme> LanravanThemes { get; set; }
    /// <summary>
    /// Sorted by caption, and CbxGroups is filled from it in the same order, so a combo box index
    /// is also an index into this list.
    /// </summary>
    private readonly List<UserGroup> _groupMemberships;
    /// <summary>
    /// Rights as they were at construction; CanExecute compares the clone's current rights against
    /// this value.
    /// </summary>
    private readonly EStarUserRights _starUserRights;
    private readonly IStarSettings _starSettings;
    private bool isEditMode;
    /// <summary>
    /// Set by every handler that changes the clone; once true, CanExecute in edit mode only still
    /// requires a non-empty caption.
    /// </summary>
    private bool IsModified;


    /// <summary>
    /// Point at CanExecute and Validate4Ok so a hosting dialog can call them as delegates.
    /// </summary>
    public Func<bool> canExecute;
    public Func<bool> validate4Ok;


    public ThemeAdd(LanravanTheme LanravanTheme, WcfConnector wcfConnector, IDialogService dialogService, bool isReadOnly)
    {
        InitializeComponent();
        _wcfConnector = wcfConnector;
        _dialogService = dialogService;
        _starSettings = PrinoVia.Helpers.WcfStaticInstances.Container.Resolve<IStarSettings>();
        _LanravanTheme = LanravanTheme.Clone();
        _groupMemberships = _wcfConnector.GroupMemberships.OrderBy(x => x.Caption).ToList();
        canExecute = CanExecute;
        validate4Ok = Validate4Ok;
        if (_starSettings.LoginLanguages.Count == 1) SetEditLanguageInvisible();

        // Runs before any caption slot is written by language index, so the array goes through the
        // helper whenever its length differs from the number of login languages.
        if (_LanravanTheme.CaptionList.Length != _starSettings.LoginLanguages.Count)
            _LanravanTheme.CaptionList = LanguagesHelper.ExpandCaptionList(_LanravanTheme.CaptionList);

        // Finds the position of the theme's group, e.g. groups A, B, C with the theme in B give 1;
        // with no match the first group is chosen if any exist.
        var selectedIndex = -1;
        var list = new List<string>();

        for (var i = 0; i < _groupMemberships.Count; i++)
        {
            list.Add(_groupMemberships[i].Caption);
            if (_groupMemberships[i].ID.Equals(_LanravanTheme.GroupId))
                selectedIndex = i;
        }

        CbxGroups.ItemsSource = list;
        if (selectedIndex != -1)
            CbxGroups.SelectedIndex = selectedIndex;
        else if (list.Count > 0)
            CbxGroups.SelectedIndex = 0;

        // A user blocked from private themes who lacks HasSyreVoAdmin but may change public themes
        // gets the theme forced to public; the same two flags decide below whether the toggle
        // works.
        var noPrivateThemesForNonBisAdmin =
            _wcfConnector.ExtendedUserInfos.UserInfos.BlockPrivateThemes &&
            !_wcfConnector.ExtendedUserInfos.UserInfos.HasSyreVoAdmin;
        var allowSwitchToPublic = _wcfConnector.ExtendedUserInfos.UserInfos.AllowChangePublicThemes ||
                                  _wcfConnector.ExtendedUserInfos.UserInfos.HasSyreVoAdmin;

        if (noPrivateThemesForNonBisAdmin & allowSwitchToPublic)
            _LanravanTheme.IsPublic = true;

        // A public theme whose group counts as an additional-visibility group gets another glyph,
        // a blank title and a disabled toggle.
        if (_LanravanTheme.IsPublic)
        {
            BtnToggleIcon.Text = "\ue902";
            CbxGroups.Visibility = visible;
            tbTitleType.Text = "'" + "PublicTheme".GetLocalized() + "'";
            ImageObject.Text = "\ue902";
            if (UserInfosAcessHelper.IsAdditionalVisibilityTheme(_LanravanTheme.GroupId, _wcfConnector.ExtendedUserInfos))
            {
                ImageObject.Text = "\ue7b3";
                tbTitle.Text = "";
                tbTitleType.Text = "AdditionalVisibilityTheme".GetLocalized() ?? "";
                BtnToggle.IsEnabled = false;
            }
        }
        else
        {
            BtnToggleIcon.Text = "\ue13d";
            CbxGroups.Visibility = collapsed;
            tbTitleType.Text = "'" + "PrivateTheme".GetLocalized() + "'";
            ImageObject.Text = "\ue13d";
        }

        if (_LanravanTheme.Caption != null) TbxCaption.Text = _LanravanTheme.Caption;
        // The initial selection happens before the SelectionChanged handler is attached, so it
        // does not set IsModified.
        GeneralHelper.FillComboWithEnum<EStarUserRights>(CbxRights, "EStarUserRights");
        GeneralHelper.SelectItemInComboBox<EStarUserRights>(CbxRights, _LanravanTheme.UserRights);
        _starUserRights = _LanravanTheme.UserRights;
        if (_LanravanTheme.Description != null) TbxDescription.Text = _LanravanTheme.Description;

        if (isReadOnly)
        {
            CbxGroups.Visibility = collapsed;
            CbxRights.IsEnabled = false;
            TbxCaption.IsEnabled = false;
            TbxDescription.IsEnabled = false;
            BtnEditLanguage.IsEnabled = false;
        }

        // The toggle gets a Click handler only when the theme is not an additional-visibility
        // theme, switching to public is allowed and private themes are not blocked; otherwise
        // clicking it does nothing.
        if (!UserInfosAcessHelper.IsAdditionalVisibilityTheme(_LanravanTheme.GroupId, _wcfConnector.ExtendedUserInfos) && allowSwitchToPublic &&
            !noPrivateThemesForNonBisAdmin)
            BtnToggle.Click += BtnToggle_Click;
        // Attached after the starting selections so that setting the initial values does not mark
        // the form modified.
        CbxGroups.SelectionChanged += CbxGroups_SelectionChanged1;
        CbxRights.SelectionChanged += CbxRights_SelectionChanged1;
        Loaded += ThemeAdd_Loaded;
    }

    /// <summary>
    /// Copies each theme whose caption differs from the edited one (case-sensitive), so the theme's
    /// own caption is not seen as a duplicate.
    /// </summary>
    public void SetEditMode(LanravanTheme lcLanravanTheme, List<LanravanTheme> rtLanravanThemesList)
    {
        tbTitle.Text = "Edit".GetLocalized();
        if (UserInfosAcessHelper.IsAdditionalVisibilityTheme(_LanravanTheme.GroupId, _wcfConnector.ExtendedUserInfos)) tbTitle.Text = "";

        isEditMode = true;
        LanravanThemes = new List<LanravanTheme>();
        foreach (var lanravanTheme in rtLanravanThemesList)
            if (!lanravanTheme.Caption.Equals(lcLanravanTheme.Caption))
                LanravanThemes.Add(lanravanTheme);
    }

    public void SetEditLanguageInvisible()
    {
        BtnEditLanguage.Visibility = Visibility.Collapsed;
        TbxCaption.Margin = new Thickness(0.0);
    }

    public void SetPropertiesOnly()
    {
        tbTitle.Text = "Properties".GetLocalized();
    }

    public bool CanExecute()
    {
        if (TbxCaption.Text.Length == 0) return false;

        if (isEditMode)
        {
            // you arrive here, when you have done changes
            if (IsModified) return true;

            // Both sides are upper-cased, so renaming to 'sales' while another theme is called
            // 'Sales' returns false.
            if (!_LanravanTheme.Caption.Equals(TbxCaption.Text)) return !LanravanThemes.Where(x => x.Caption.ToUpper() == TbxCaption.Text.ToUpper()).Any();
            // An emptied description does not count as a change here.
            if (!string.IsNullOrEmpty(TbxDescription.Text) && !string.Equals(_LanravanTheme.Description, TbxDescription.Text)) return true;

            return _starUserRights != _LanravanTheme.UserRights;
        }

        // In add mode, LanravanThemes must be set before this runs, because only SetEditMode fills
        // it here.
        return !LanravanThemes.Where(x => x.Caption.ToUpper() == TbxCaption.Text.ToUpper()).Any();
    }

    public bool Validate4Ok()
    {
        // This is the last check before OK. It compares captions ignoring case, so a theme that
        // keeps its own caption still passes. In edit mode, LanravanThemes no longer holds the
        // theme with the original caption.
        if (!string.Equals(_LanravanTheme.Caption, TbxCaption.Text) && LanravanThemes.Where(x => x.Caption.ToUpper() == TbxCaption.Text.ToUpper()).Any())
        {
            tbError.Text = "ThemeNameNotUnique".GetLocalized();
            tbError.Visibility = Visibility.Visible;
            return false;
        }

        // A passing check clears an earlier error so the message does not stay on screen.
        tbError.Text = "";
        tbError.Visibility = Visibility.Collapsed;
        return true;
    }

    /// <summary>
    /// For public themes the group comes from the selected index, and private themes get an empty
    /// group id. The caption goes into Caption, into slot 0 when that slot is empty, and into the
    /// slot of the user's language. Example: language index 2, an empty slot 0 and caption 'Ops'
    /// set slots 0 and 2 to 'Ops'.
    /// </summary>
    public LanravanTheme GetData()
    {
        if (_LanravanTheme.IsPublic)
        {
            if (CbxGroups.SelectedIndex > -1) _LanravanTheme.GroupId = _groupMemberships[CbxGroups.SelectedIndex].ID;
        }
        else
        {
            _LanravanTheme.GroupId = string.Empty;
        }

        _LanravanTheme.Caption = TbxCaption.Text;

        if (string.IsNullOrEmpty(_LanravanTheme.CaptionList[0]))
            _LanravanTheme.CaptionList[0] = TbxCaption.Text;

        var langIndex = _wcfConnector.ExtendedUserInfos.UserInfos.UserLanguageIndex;

        _LanravanTheme.CaptionList[langIndex] = TbxCaption.Text;

        _LanravanTheme.Description = TbxDescription.Text;

        return _LanravanTheme;
    }

    /// <summary>
    /// Focuses and selects the caption when shown, so typing replaces it.
    /// </summary>
    private void ThemeAdd_Loaded(object sender, RoutedEventArgs e)
    {
        TbxCaption.Focus();
        TbxCaption.SelectAll();
    }

    private void CbxRights_SelectionChanged1(object sender, SelectionChangedEventArgs e)
    {
        // Rights items carry the enum value in DataContext; items without one are ignored.
        var el = ((ComboBox)sender).SelectedItem as ComboBoxItem;
        if (el?.DataContext == null)
            return;

        if (el.DataContext is EStarUserRights userRights)
        {
            _LanravanTheme.UserRights = userRights;
            IsModified = true;
        }
    }

    private void CbxGroups_SelectionChanged1(object sender, SelectionChangedEventArgs e)
    {
        if (CbxGroups.SelectedIndex >= 0)
        {
            // Works because CbxGroups was filled from _groupMemberships in the same order.
            _LanravanTheme.GroupId = _groupMemberships[CbxGroups.SelectedIndex].ID;
            IsModified = true;
        }
    }

    /// <summary>
    /// Flips public/private and updates glyphs, title and tooltip. Turning public with no group
    /// selected selects the first one, which also fires CbxGroups_SelectionChanged1 and writes that
    /// group's id.
    /// </summary>
    private void BtnToggle_Click(object sender, RoutedEventArgs e)
    {
        _LanravanTheme.IsPublic = !_LanravanTheme.IsPublic;

        if (_LanravanTheme.IsPublic)
        {
            BtnToggleIcon.Text = "\ue902";
            ImageObject.Text = "\ue902";
            tbTitleType.Text = "'" + "PublicTheme".GetLocalized() + "'";
            BtnToggle.ToolTip = "PublicTheme".GetLocalized();
            CbxGroups.Visibility = visible;
            if (CbxGroups.SelectedIndex < 0)
                CbxGroups.SelectedIndex = 0;
        }
        else
        {
            BtnToggleIcon.Text = "\ue13d";
            ImageObject.Text = "\ue13d";
            tbTitleType.Text = "'" + "PrivateTheme".GetLocalized() + "'";
            BtnToggle.ToolTip = "PrivateTheme".GetLocalized();
            CbxGroups.Visibility = collapsed;
        }

        // Every toggle counts as a change, even one that switches back.
        IsModified = true;
    }

    /// <summary>
    /// Before the per-language caption editor opens, the current caption is written into slot 0
    /// when that slot is empty, and into the user's language slot when the array is long enough.
    /// </summary>
    private void BtnEditLanguage_Click(object sender, RoutedEventArgs e)
    {
        var list =
            new List<string>(LanguagesHelper.CreateEmptyStrings());

        if (string.IsNullOrEmpty(_LanravanTheme.CaptionList[0]))
            _LanravanTheme.CaptionList[0] = TbxCaption.Text;

        var langIndex =
            _wcfConnector.ExtendedUserInfos.UserInfos
                .UserLanguageIndex;
        if (_LanravanTheme.CaptionList.Count() > langIndex)
            _LanravanTheme.CaptionList[langIndex] = TbxCaption.Text;

        list[0] = _LanravanTheme.CaptionList[0];
        // The list from CreateEmptyStrings must hold at least as many entries as CaptionList, or
        // this index write throws ArgumentOutOfRangeException.
        for (var i = 1; i < _LanravanTheme.CaptionList.Length; i++)
            list[i] = _LanravanTheme.CaptionList[i];


        var dialog = new EditCaptionsDialog(list, _starSettings, _dialogService, langIndex);
        dialog.SetPlaceholderInvisible();
        var dialogResult = 
            _dialogService.ShowDialogWithResultAsync(new DialogPar()
            {
                Content = dialog, DialogType = DialogType.TwoButtons, Height = dialog.CalculateHeight(), Width = 500, CanMaximize = false, CanResize = false
            }).ConfigureAwait(true);

        // GetResult waits for the dialog on the calling thread, and the edited captions are taken
        // only when OK is chosen.
        if (dialogResult.GetAwaiter().GetResult() == DialogResult.Ok)
        {
            (string, List<string>) data = dialog.GetData();

            list.Clear();
            list.AddRange(data.Item2);

            // The dialog's list replaces the whole caption array. Caption takes the dialog's first
            // value only when it was empty, and the text box then shows the entry for the user's
            // language.
            _LanravanTheme.CaptionList = list.ToArray();

            if (string.IsNullOrEmpty(_LanravanTheme.Caption))
                _LanravanTheme.Caption = data.Item1;

            TbxCaption.Text = _LanravanTheme.CaptionList[_wcfConnector.ExtendedUserInfos.UserInfos.UserLanguageIndex];

            IsModified = true;
        }
    }
}
