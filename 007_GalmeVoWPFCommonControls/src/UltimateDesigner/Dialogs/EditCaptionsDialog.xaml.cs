/*
 * Lets a user edit one native caption plus up to ten translations, one text box per configured
 * login language, and hands the edited texts back to the caller. Each of the three constructors
 * fills the native box and passes a caption list to SetTextboxesVisible, which shows only the rows
 * that LoginLanguages covers and focuses the row for the user's language. The caller then reads
 * the result with one of the GetData overloads, and every one of these steps uses the same
 * per-language test "LoginLanguages.Count > i". The placeholder buttons open a second dialog and
 * splice the text it returns into the matching box at the caret or over the selection.
 * CalculateHeight gives the caller a height that grows with the number of languages.
 */
using BelveRio.Helpers;
using BelveRio.Infrastructure;

using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace GalmeVo.WPF.CommonControls.UltimateDesigner.Dialogs
{
    public partial class EditCaptionsDialog : UserControl
    {
        /// <summary>
        /// Chooses which caption pair of the row is edited: false means NativeCaption and
        /// CaptionTranslations, true means NativeCaption2 and CaptionTranslations2. Only the
        /// row-based constructor sets it, so the other two leave it false.
        /// </summary>
        private readonly bool useSecond;
        /// <summary>
        /// Backing field for the row being edited, and the object whose translation arrays
        /// GetData(row) fills in.
        /// </summary>
        private CalvoVia.AllPower.StarUltimateColRow starUltimateColRow;
        public CalvoVia.AllPower.StarUltimateColRow StarUltimateColRow
        {
            get => starUltimateColRow;
            // Stores what ProtobufHelper.Clone returns for the value rather than the value itself,
            // so later edits go to that stored object.
            set => starUltimateColRow = PrinoVia.Helpers.ProtobufHelper.Clone(value);
        }
        private readonly IDialogService _dialogService;
        private readonly VelnoNia.PresInterfaces.IStarSettings _starSettings;
        /// <summary>
        /// Index of the language row that gets keyboard focus with its text selected: 0 is the
        /// native box and 1 to 10 are tbLang1 to tbLang10. An index with no visible row sets no
        /// focus.
        /// </summary>
        private int UserLanguageIndex = 0;

        /// <summary>
        /// Edits one caption pair of a row, chosen by _useSecond. Pair this constructor with
        /// GetData(row), because that overload reads the stored row, which only this constructor
        /// sets.
        /// </summary>
        public EditCaptionsDialog(CalvoVia.AllPower.StarUltimateColRow _starUltimateColRow,
                                  VelnoNia.PresInterfaces.IStarSettings starSettings,
                                  bool _useSecond,
                                  IDialogService dialogService,
                                  int userIndex)
        {
            InitializeComponent();
            useSecond = _useSecond;
            // Goes through the property setter, so the row stored here is the Clone result, and
            // the null-array fix below changes that stored row.
            StarUltimateColRow = _starUltimateColRow;
            _dialogService = dialogService;
            _starSettings = starSettings;
            UserLanguageIndex = userIndex;

            if (!useSecond)
            {
                tbNative.Text = StarUltimateColRow.NativeCaption;
                // A null translation array is replaced with LanguagesHelper.CreateEmptyStrings(),
                // so the box filling here and the writes in SetCaptionTranslations later have an
                // array to index into.
                if (StarUltimateColRow.CaptionTranslations == null)
                {
                    StarUltimateColRow.CaptionTranslations = LanguagesHelper.CreateEmptyStrings();
                }
                List<string> CaptionList = new();
                // Translations are indexed by language, so entry 1 goes to tbLang1 and so on.
                // Entry 0 is not shown, because the native box takes its text from NativeCaption.
                CaptionList.AddRange(StarUltimateColRow.CaptionTranslations);
                SetTextboxesVisible(CaptionList);
            }
            else
            {
                tbNative.Text = StarUltimateColRow.NativeCaption2;
                if (StarUltimateColRow.CaptionTranslations2 == null)
                {
                    StarUltimateColRow.CaptionTranslations2 = LanguagesHelper.CreateEmptyStrings();
                }
                List<string> CaptionList = new();
                CaptionList.AddRange(StarUltimateColRow.CaptionTranslations2);
                SetTextboxesVisible(CaptionList);
            }
        }

        /// <summary>
        /// CaptionsList holds the native caption at index 0, followed by one translation per
        /// language. An empty list leaves the native box blank, and each missing entry leaves its
        /// language box empty.
        /// </summary>
        public EditCaptionsDialog(List<string> CaptionsList,
                                  VelnoNia.PresInterfaces.IStarSettings starSettings,
                                  IDialogService dialogService,
                                  int userIndex)
        {
            InitializeComponent();
            _dialogService = dialogService;
            _starSettings = starSettings;
            UserLanguageIndex = userIndex;

            if (CaptionsList.Count > 0)
            {
                tbNative.Text = CaptionsList[0];
            }
            SetTextboxesVisible(CaptionsList);
        }

        /// <summary>
        /// The native text comes from _title1. SetTextboxesVisible reads the translations from
        /// index 1 on, so entry 0 of _title1Translations is never shown.
        /// </summary>
        public EditCaptionsDialog(string _title1,
                                  List<string> _title1Translations,
                                  VelnoNia.PresInterfaces.IStarSettings starSettings,
                                  IDialogService dialogService,
                                  int userLanguageIndex)
        {
            InitializeComponent();
            _dialogService = dialogService;
            _starSettings = starSettings;
            UserLanguageIndex = userLanguageIndex;

            tbNative.Text = _title1;
            SetTextboxesVisible(_title1Translations);
        }

        /// <summary>
        /// Always hides the native placeholder button, and hides the button of each language row
        /// whose language exists. With 4 languages, for example, the native button and buttons 1 to
        /// 3 are collapsed. If _starSettings is null, each "?." comparison is null &gt; n, which is
        /// false, so only the native button is hidden.
        /// </summary>
        public void SetPlaceholderInvisible()
        {
            bEditPlaceHolder.Visibility = Visibility.Collapsed;
            if (_starSettings?.LoginLanguages.Count > 1)
            {
                bEditPlaceHolder1.Visibility = Visibility.Collapsed;
            }
            if (_starSettings?.LoginLanguages.Count > 2)
            {
                bEditPlaceHolder2.Visibility = Visibility.Collapsed;
            }
            if (_starSettings?.LoginLanguages.Count > 3)
            {
                bEditPlaceHolder3.Visibility = Visibility.Collapsed;
            }
            if (_starSettings?.LoginLanguages.Count > 4)
            {
                bEditPlaceHolder4.Visibility = Visibility.Collapsed;
            }
            if (_starSettings?.LoginLanguages.Count > 5)
            {
                bEditPlaceHolder5.Visibility = Visibility.Collapsed;
            }
            if (_starSettings?.LoginLanguages.Count > 6)
            {
                bEditPlaceHolder6.Visibility = Visibility.Collapsed;
            }
            if (_starSettings?.LoginLanguages.Count > 7)
            {
                bEditPlaceHolder7.Visibility = Visibility.Collapsed;
            }
            if (_starSettings?.LoginLanguages.Count > 8)
            {
                bEditPlaceHolder8.Visibility = Visibility.Collapsed;
            }
            if (_starSettings?.LoginLanguages.Count > 9)
            {
                bEditPlaceHolder9.Visibility = Visibility.Collapsed;
            }
            if (_starSettings?.LoginLanguages.Count > 10)
            {
                bEditPlaceHolder10.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Repeats one block for each language index i from 1 to 10: when LoginLanguages has more
        /// than i entries it makes row i visible, puts LoginLanguages[i] into its label, puts
        /// CaptionsList[i] into its box if the list is long enough, and focuses the box when i
        /// equals UserLanguageIndex. Languages past index 10 get no row.
        /// </summary>
        private void SetTextboxesVisible(List<string> CaptionsList)
        {
            // The native box is focused before the language rows are filled, so a matching
            // language row later in this method takes focus after it.
            if(UserLanguageIndex == 0)
            { 
                tbNative.Focus();
                tbNative.SelectAll();
            }

            if (_starSettings?.LoginLanguages.Count > 1)
            {

                // The label is set only when the language name is non-empty. Otherwise the label
                // keeps the text it already had.
                if (!string.IsNullOrEmpty(_starSettings.LoginLanguages[1]))
                {
                    lbLang1.Text = _starSettings.LoginLanguages[1];
                }
                spLang1.Visibility = Visibility.Visible;
                // A caption list shorter than the language list is allowed. For example, with 5
                // languages and 3 captions, tbLang3 and tbLang4 stay empty but are still shown.
                if (CaptionsList.Count > 1)
                {
                    tbLang1.Text = CaptionsList[1];
                }
                if (UserLanguageIndex == 1)
                {
                    tbLang1.Focus();
                    tbLang1.SelectAll(); 
                }
            }
            if (_starSettings?.LoginLanguages.Count > 2)
            {

                if (!string.IsNullOrEmpty(_starSettings.LoginLanguages[2]))
                {
                    lbLang2.Text = _starSettings.LoginLanguages[2];
                }
                spLang2.Visibility = Visibility.Visible;
                if (CaptionsList.Count > 2)
                {
                    tbLang2.Text = CaptionsList[2];
                }
                if (UserLanguageIndex == 2)
                {
                    tbLang2.Focus();
                    tbLang2.SelectAll();
                }
            }
            if (_starSettings?.LoginLanguages.Count > 3)
            {

                if (!string.IsNullOrEmpty(_starSettings.LoginLanguages[3]))
                {
                    lbLang3.Text = _starSettings.LoginLanguages[3];
                }
                spLang3.Visibility = Visibility.Visible;
                if (CaptionsList.Count > 3)
                {
                    tbLang3.Text = CaptionsList[3];
                }
                if (UserLanguageIndex == 3)
                {
                    tbLang3.Focus();
                    tbLang3.SelectAll();
                }
            }
            if (_starSettings?.LoginLanguages.Count > 4)
            {

                if (!string.IsNullOrEmpty(_starSettings.LoginLanguages[4]))
                {
                    lbLang4.Text = _starSettings.LoginLanguages[4];
                }
                spLang4.Visibility = Visibility.Visible;
                if (CaptionsList.Count > 4)
                {
                    tbLang4.Text = CaptionsList[4];
                }
                if (UserLanguageIndex == 4)
                {
                    tbLang4.Focus();
                    tbLang4.SelectAll();
                }
            }
            if (_starSettings?.LoginLanguages.Count > 5)
            {

                if (!string.IsNullOrEmpty(_starSettings.LoginLanguages[5]))
                {
                    lbLang5.Text = _starSettings.LoginLanguages[5];
                }
                spLang5.Visibility = Visibility.Visible;
                if (CaptionsList.Count > 5)
                {
                    tbLang5.Text = CaptionsList[5];
                }
                if (UserLanguageIndex == 5)
                {
                    tbLang5.Focus();
                    tbLang5.SelectAll();
                }
            }
            if (_starSettings?.LoginLanguages.Count > 6)
            {

                if (!string.IsNullOrEmpty(_starSettings.LoginLanguages[6]))
                {
                    lbLang6.Text = _starSettings.LoginLanguages[6];
                }
                spLang6.Visibility = Visibility.Visible;
                if (CaptionsList.Count > 6)
                {
                    tbLang6.Text = CaptionsList[6];
                }
                if (UserLanguageIndex == 6)
                {
                    tbLang6.Focus();
                    tbLang6.SelectAll();
                }
            }
            if (_starSettings?.LoginLanguages.Count > 7)
            {

                if (!string.IsNullOrEmpty(_starSettings.LoginLanguages[7]))
                {
                    lbLang7.Text = _starSettings.LoginLanguages[7];
                }
                spLang7.Visibility = Visibility.Visible;
                if (CaptionsList.Count > 7)
                {
                    tbLang7.Text = CaptionsList[7];
                }
                if (UserLanguageIndex == 7)
                {
                    tbLang7.Focus();
                    tbLang7.SelectAll();
                }
            }
            if (_starSettings?.LoginLanguages.Count > 8)
            {

                if (!string.IsNullOrEmpty(_starSettings.LoginLanguages[8]))
                {
                    lbLang8.Text = _starSettings.LoginLanguages[8];
                }
                spLang8.Visibility = Visibility.Visible;
                if (CaptionsList.Count > 8)
                {
                    tbLang8.Text = CaptionsList[8];
                }
                if (UserLanguageIndex == 8)
                {
                    tbLang8.Focus();
                    tbLang8.SelectAll();
                }
            }
            if (_starSettings?.LoginLanguages.Count > 9)
            {

                if (!string.IsNullOrEmpty(_starSettings.LoginLanguages[9]))
                {
                    lbLang9.Text = _starSettings.LoginLanguages[9];
                }
                spLang9.Visibility = Visibility.Visible;
                if (CaptionsList.Count > 9)
                {
                    tbLang9.Text = CaptionsList[9];
                }
                if (UserLanguageIndex == 9)
                {
                    tbLang9.Focus();
                    tbLang9.SelectAll();
                }
            }
            if (_starSettings?.LoginLanguages.Count > 10)
            {

                if (!string.IsNullOrEmpty(_starSettings.LoginLanguages[10]))
                {
                    lbLang10.Text = _starSettings.LoginLanguages[10];
                }
                spLang10.Visibility = Visibility.Visible;
                if (CaptionsList.Count > 10)
                {
                    tbLang10.Text = CaptionsList[10];
                }
                if (UserLanguageIndex == 10)
                {
                    tbLang10.Focus();
                    tbLang10.SelectAll();
                }
            }
            
        }

        /// <summary>
        /// Builds a list that starts with the native text and adds one box text for each visible
        /// language row, using the same count test as SetTextboxesVisible. For example, with 3
        /// languages the list is [native, tbLang1, tbLang2], and with 15 languages it is capped at
        /// 11 entries. The native text is also returned on its own as the first tuple item.
        /// </summary>
        public (string, List<string>) GetData()
        {
            List<string> LModCaptions = new List<string>();
            LModCaptions.Add(tbNative.Text);

            if (_starSettings?.LoginLanguages.Count > 1)
            {
                LModCaptions.Add(tbLang1.Text);
            }
            if (_starSettings?.LoginLanguages.Count > 2)
            {
                LModCaptions.Add(tbLang2.Text);
            }
            if (_starSettings?.LoginLanguages.Count > 3)
            {
                LModCaptions.Add(tbLang3.Text);
            }
            if (_starSettings?.LoginLanguages.Count > 4)
            {
                LModCaptions.Add(tbLang4.Text);
            }
            if (_starSettings?.LoginLanguages.Count > 5)
            {
                LModCaptions.Add(tbLang5.Text);
            }
            if (_starSettings?.LoginLanguages.Count > 6)
            {
                LModCaptions.Add(tbLang6.Text);
            }
            if (_starSettings?.LoginLanguages.Count > 7)
            {
                LModCaptions.Add(tbLang7.Text);
            }
            if (_starSettings?.LoginLanguages.Count > 8)
            {
                LModCaptions.Add(tbLang8.Text);
            }
            if (_starSettings?.LoginLanguages.Count > 9)
            {
                LModCaptions.Add(tbLang9.Text);
            }
            if (_starSettings?.LoginLanguages.Count > 10)
            {
                LModCaptions.Add(tbLang10.Text);
            }
            return (tbNative.Text, LModCaptions);
        }

        /// <summary>
        /// Writes the edited caption pair into the given row. The translations are first written
        /// into the array of the stored row, and that same array instance is then assigned to the
        /// passed row, so both rows refer to one array afterwards.
        /// </summary>
        public void GetData(CalvoVia.AllPower.StarUltimateColRow _starUltimateColRow)
        {
            if (!useSecond)
            {
                // Only the native caption is copied straight from the box. Index 0 of the
                // translation array is left as it was.
                _starUltimateColRow.NativeCaption = tbNative.Text;
                SetCaptionTranslations(StarUltimateColRow.CaptionTranslations);
                _starUltimateColRow.CaptionTranslations = StarUltimateColRow.CaptionTranslations;
            }
            else
            {
                _starUltimateColRow.NativeCaption2 = tbNative.Text;
                SetCaptionTranslations(StarUltimateColRow.CaptionTranslations2);
                _starUltimateColRow.CaptionTranslations2 = StarUltimateColRow.CaptionTranslations2;
            }
        }

        /// <summary>
        /// Overwrites entries 1 to 10 of Captions in place from the visible language boxes and
        /// never touches entry 0. The array must have at least min(LoginLanguages.Count, 11)
        /// entries, because a shorter array makes an index such as Captions[3] throw once that row
        /// is visible.
        /// </summary>
        private void SetCaptionTranslations(string[] Captions)
        {
            if (_starSettings?.LoginLanguages.Count > 1)
            {
                Captions[1] = tbLang1.Text;
            }
            if (_starSettings?.LoginLanguages.Count > 2)
            {
                Captions[2] = tbLang2.Text;
            }
            if (_starSettings?.LoginLanguages.Count > 3)
            {
                Captions[3] = tbLang3.Text;
            }
            if (_starSettings?.LoginLanguages.Count > 4)
            {
                Captions[4] = tbLang4.Text;
            }
            if (_starSettings?.LoginLanguages.Count > 5)
            {
                Captions[5] = tbLang5.Text;
            }
            if (_starSettings?.LoginLanguages.Count > 6)
            {
                Captions[6] = tbLang6.Text;
            }
            if (_starSettings?.LoginLanguages.Count > 7)
            {
                Captions[7] = tbLang7.Text;
            }
            if (_starSettings?.LoginLanguages.Count > 8)
            {
                Captions[8] = tbLang8.Text;
            }
            if (_starSettings?.LoginLanguages.Count > 9)
            {
                Captions[9] = tbLang9.Text;
            }
            if (_starSettings?.LoginLanguages.Count > 10)
            {
                Captions[10] = tbLang10.Text;
            }
        }

        /// <summary>
        /// All eleven placeholder buttons share this handler, and the clicked button decides which
        /// text box receives the chosen placeholder.
        /// </summary>
        private void bEditPlaceHolder_Click(object sender, RoutedEventArgs e)
        {
            PlaceHolderDialog dialog = new PlaceHolderDialog();
            dialog.Init();

            DialogPar ldp = new DialogPar
            {
                Content = dialog,
                DialogType = DialogType.OkCancel,
                Height = 630,
                Width = 300,
                CanMaximize = false,
                CanResize = false
            };

            // Blocks the UI thread until the placeholder dialog closes and then reads its result.
            // Cancel or any other non-OK result leaves every box unchanged.
            var result = _dialogService.ShowDialogWithResultAsync(ldp).ConfigureAwait(true).GetAwaiter().GetResult();
            if (result == DialogResult.OK)
            {
                string Placeholder = dialog.GetData();
                // The sender is matched against the buttons by reference. A sender that is not one
                // of the eleven buttons is ignored.
                if(sender is Button button)
                {
                    if (button == bEditPlaceHolder)
                    {
                        SetTextBoxText(tbNative, Placeholder);
                    }
                    else if (button == bEditPlaceHolder1)
                    {
                        SetTextBoxText(tbLang1, Placeholder);
                    }
                    else if (button == bEditPlaceHolder2)
                    {
                        SetTextBoxText(tbLang2, Placeholder);
                    }
                    else if (button == bEditPlaceHolder3)
                    {
                        SetTextBoxText(tbLang3, Placeholder);
                    }
                    else if (button == bEditPlaceHolder4)
                    {
                        SetTextBoxText(tbLang4, Placeholder);
                    }
                    else if (button == bEditPlaceHolder5)
                    {
                        SetTextBoxText(tbLang5, Placeholder);
                    }
                    else if (button == bEditPlaceHolder6)
                    {
                        SetTextBoxText(tbLang6, Placeholder);
                    }
                    else if (button == bEditPlaceHolder7)
                    {
                        SetTextBoxText(tbLang7, Placeholder);
                    }
                    else if (button == bEditPlaceHolder8)
                    {
                        SetTextBoxText(tbLang8, Placeholder);
                    }
                    else if (button == bEditPlaceHolder9)
                    {
                        SetTextBoxText(tbLang9, Placeholder);
                    }
                    else if (button == bEditPlaceHolder10)
                    {
                        SetTextBoxText(tbLang10, Placeholder);
                    }
                }
            }
        }

        /// <summary>
        /// Puts the placeholder at the cursor of the box. If text is selected, it replaces the
        /// selection, and a null placeholder then counts as empty. For example, with "Total X" and
        /// "X" selected at 6 with length 1, placeholder "{P}" gives "Total {P}". With no selection
        /// the placeholder is inserted at CaretIndex.
        /// </summary>
        private void SetTextBoxText(TextBox textBox, string placeholder)
        {
            if(!string.IsNullOrEmpty(textBox.SelectedText))
            {
                // The selection start is read before Text is reassigned, because the assignment
                // resets the selection.
                int selectionStart = textBox.SelectionStart;
                textBox.Text = textBox.Text.Remove(selectionStart, textBox.SelectionLength).Insert(selectionStart, placeholder ?? string.Empty);
                return;
            }
            textBox.Text = textBox.Text.Insert(textBox.CaretIndex, placeholder);
        }

        /// <summary>
        /// Returns 190 when there are at most one language. Otherwise it returns 330 plus 70 for
        /// each language beyond three, so 2 languages give 260, 3 give 330 and 5 give 470. Unlike
        /// the other methods it reads _starSettings without "?.", so the settings must be set
        /// before this is called.
        /// </summary>
        public int CalculateHeight()
        {
            int result = 190;
            if (_starSettings.LoginLanguages.Count > 1)
            {
                result = 330 + 70 * (_starSettings.LoginLanguages.Count - 3);
            }

            return result;
        }
    }

}
