/*
 * Provides the body of a dialog for adding or editing a radio button. SetData fills the group
 * combo from radio buttons on the active page and prefills the name and text boxes. Lost-focus
 * handlers copy the text boxes into backing fields, and Validate, reachable through canExecute,
 * decides whether the entry is acceptable. The caption button opens a nested modal dialog and
 * replaces CaptionTranslations with its result. ListNames starts empty and the combo is filled
 * only in SetData, so SetData should run before the dialog is used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using BelveRio.Infrastructure;
using VelnoNia.PresInterfaces;
using PrinoVia.Helpers;
using CalvoVia.Controls;
using Unity;
using GalmeVo.WPF.Presentation.MainPage;
using GalmeVo.WPF.CommonControls.UltimateDesigner.Dialogs;
using GalmeVo.WPF.Localization;

namespace  GalmeVo.WPF.Views.DashboardDesigner.Dialogs
{
    /// <summary>
    /// Interaction logic for AddRadioButtonDialog.xaml
    /// </summary>
    public partial class AddRadioButtonDialog : UserControl
    {
        private string groupId;
        private string rbName;
        private string rbText;
        private RadioButtonBaseObj rtRadioButton;

        readonly IDialogService _dialogService;
        private readonly IStarSettings _starSettings;
        private readonly StarMainPage starMainPage;
        private readonly int UserLanguageIndex;

        /// <summary>
        /// Wraps the private Validate so code outside the class can evaluate the current input.
        /// </summary>
        public Func<bool> canExecute;

        public string GroupId { get => groupId; set => groupId = value; }
        public string RbName { get => rbName; set => rbName = value; }
        public string RbText { get => rbText; set => rbText = value; }
        public RadioButtonBaseObj RtRadioButton { get => rtRadioButton; set => rtRadioButton = value; }
        private List<string> listNames = new List<string>();
        public List<string> ListNames { get => listNames; set => listNames = value; }
        public List<string> CaptionTranslations { get; set; }

        public AddRadioButtonDialog()
        {
            InitializeComponent();

            // resolve
            _dialogService = WcfStaticInstances.Container.Resolve<IDialogService>();
            _starSettings = WcfStaticInstances.Container.Resolve<IStarSettings>();
            starMainPage = (StarMainPage)WcfStaticInstances.Container.Resolve<VelnoNia.IStarMainPage>();
            UserLanguageIndex = starMainPage.WcfConnector.ExtendedUserInfos.UserInfos.UserLanguageIndex;
            // BtnEditLanguage_Click indexes entries 0 and UserLanguageIndex, so a caller must fill
            // this list to at least UserLanguageIndex + 1 entries before that button can be
            // clicked.
            CaptionTranslations = new List<string>();

            // With only one login language, the translation editor is hidden.
            if (_starSettings.LoginLanguages.Count == 1)
                SetEditLanguageInvisible();

            canExecute = () => Validate();
        }

        public void SetEditLanguageInvisible()
        {
            BtnEditLanguage.Visibility = Visibility.Collapsed;
        }

        internal void SetData(StarObj _starObj, StarMainPage _starMainPage, RadioButtonBaseObj selectedRadioButton, List<string> _listOfNames, string _name = null)
        {
            ListNames = _listOfNames;

            // Collects each distinct, non-empty group id from radio buttons on the active page;
            // Items.Contains skips repeats.
            foreach (StarObj item in _starMainPage.ActPage)
            {
                if (item.PresObj is RadioButtonBaseObj libRadioButton && !string.IsNullOrEmpty(libRadioButton.RadioButtonGroupId))
                {
                    if (!cmbGroups.Items.Contains(libRadioButton.RadioButtonGroupId))
                        cmbGroups.Items.Add(libRadioButton.RadioButtonGroupId);
                }
            }

            // Selecting the first group fires CbGroups_SelectionChanged, which copies it into
            // tbGroupID and GroupId.
            if (cmbGroups.Items.Count > 0)
                cmbGroups.SelectedIndex = 0;

            if (selectedRadioButton != null)
            {
                rbName = tbName.Text = selectedRadioButton.Name;
                rbText = tbText.Text = selectedRadioButton.Text;

                // _listOfNames is the same list as ListNames, so removing the edited button's own
                // name lets an unchanged name pass the uniqueness check. The caller's list is
                // changed as well.
                _listOfNames.Remove(RbName);

                tbTitle.Text = "Edit".GetLocalized();
                tbTitle.Text += " 'RadioButton'";
                cmbGroups.SelectedValue = selectedRadioButton.RadioButtonGroupId;
            }
            else
            {
                tbTitle.Text = "Add".GetLocalized();
                tbTitle.Text += " 'RadioButton'";
                // In add mode, the suggested _name, which may be null, becomes both the name and
                // the caption text.
                rbName = rbText = tbText.Text = tbName.Text = _name;
            }
        }

        /// <summary>
        /// Accepts only a non-empty name that is not in ListNames, starts with a letter and
        /// contains only letters, digits or '_', plus a non-empty group id. For example, "rb_1"
        /// passes, while "1rb" and "rb-1" fail.
        /// </summary>
        private bool Validate()
        {
            if (tbName.Text.Length == 0 || ListNames.Contains(tbName.Text))
                return false;
            if (!char.IsLetter(tbName.Text[0]))
                return false;
            foreach (char c in tbName.Text)
            {
                if (!char.IsLetter(c) && !char.IsDigit(c) && c != '_')
                    return false;
            }
            if (tbGroupID.Text.Length == 0)
                return false;

            return true;
        }
        private void CbGroups_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only string selections are copied; a cleared selection yields null and leaves the
            // text box untouched.
            if (cmbGroups.SelectedValue is string text)
                GroupId = tbGroupID.Text = text;
        }

        private void TbGroupID_LostFocus(object sender, RoutedEventArgs e)
        {
            GroupId = tbGroupID.Text;
            // Clearing the group text also clears the combo selection, so it does not show a group
            // that no longer applies.
            if (string.IsNullOrEmpty(GroupId))
                cmbGroups.SelectedIndex = -1;
        }

        private void TbName_LostFocus(object sender, RoutedEventArgs e)
        {
            tbError.Visibility = Visibility.Collapsed;
            // A duplicate name keeps the previous rbName and shows the localized error with the
            // rejected name inserted.
            if (!ListNames.Contains(tbName.Text))
                rbName = tbName.Text;
            else
            {
                tbError.Visibility = Visibility.Visible;
                string translation = "RadioBottunNotUnique".GetLocalized();
                tbError.Text = string.Format(translation, tbName.Text);
            }
        }

        private void TbText_LostFocus(object sender, RoutedEventArgs e)
        {
            rbText = tbText.Text;
        }

        private void BtnEditLanguage_Click(object sender, RoutedEventArgs e)
        {
            // Seeds empty default (index 0) and user-language entries with the current text, so
            // the editor starts from what is shown.
            if (string.IsNullOrEmpty(CaptionTranslations[0]))
                CaptionTranslations[0] = tbText.Text;
            if (string.IsNullOrEmpty(CaptionTranslations[UserLanguageIndex]))
                CaptionTranslations[UserLanguageIndex] = tbText.Text;

            var dialogItem = new EditCaptionsDialog(CaptionTranslations, _starSettings, _dialogService, UserLanguageIndex);
            dialogItem.SetPlaceholderInvisible();
            var dialogPar = new DialogPar()
            {
                Content = dialogItem,
                DialogType = DialogType.OkCancel,
                Height = dialogItem.CalculateHeight(),
                Width = 500,
                CanMaximize = false,
                CanResize = false,
            };
            // Waits synchronously for the asynchronous dialog's result.
            var editResult = _dialogService.ShowDialogWithResultAsync(dialogPar).ConfigureAwait(true).GetAwaiter().GetResult();
            if (editResult == DialogResult.Ok)
            {
                var (text, translations) = dialogItem.GetData();
                // Entry 0 becomes the text returned by GetData, and the rest are copied from index
                // 1 on. For example, translations ["a","b","c"] with text "x" give ["x","b","c"].
                CaptionTranslations = new List<string>(translations.Count) { text, };
                for (int i = 1; i < translations.Count; i++)
                {
                    CaptionTranslations.Add(translations[i]);
                }
                // The box shows the caption for the user's own language.
                tbText.Text = CaptionTranslations[UserLanguageIndex];
            }
        }
    }
}
