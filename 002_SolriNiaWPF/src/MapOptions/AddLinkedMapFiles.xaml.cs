/*
 * A dialog control that lets the user pick up to which level linked map files are added, and
 * whether existing entries are deleted first. SetData fills the radio-button captions and makes
 * the initial choice. RadioButton_Checked keeps AddUpToLevel current as buttons are checked.
 * GetData must be called before DeleteBeforeImport is read, because only it copies the checkbox
 * state.
 */
namespace SolriNia.WPF.MapOptions
{
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using GalmeVo.WPF.Localization;

    public partial class AddLinkedMapFiles : UserControl
    {
        public int AddUpToLevel { get; set; }
        public bool DeleteBeforeImport { get; set; }

        int Level0count = 0;
        int Level1count = 0;

        string OutputFolder;

        public AddLinkedMapFiles()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// level0Items must hold at least one entry, because its first element always goes into the
        /// caption. level1Items is indexed only when it is non-empty. For example, level1Items of
        /// ["a","b","c"] gives the caption "Level1 - 3 items (a...)" with localized words, and
        /// preselects that button.
        /// </summary>
        public void SetData(List<string> level0Items, List<string> level1Items, string outputfolder)
        {
            // Both higher levels are collapsed first, so a repeated call with an empty level-1
            // list hides a button that an earlier call showed. rbLevel2 stays collapsed here.
            rbLevel1.Visibility = Visibility.Collapsed;
            rbLevel2.Visibility = Visibility.Collapsed;

            Level0count = level0Items.Count;
            Level1count = level1Items.Count;
            OutputFolder = outputfolder;

            if (Level1count > 0)
            {
                rbLevel1.Visibility = Visibility.Visible;
                rbLevel1.Content = $"{"Level1".GetLocalized()} - {Level1count} {"items".GetLocalized()} ({level1Items[0]}...)";
                rbLevel1.IsChecked = true;
            }
            else
            {
                rbLevel0.IsChecked = true;
            }

            rbLevel0.Content = $"{"Level0".GetLocalized()} - {Level0count} {"items".GetLocalized()} ({level0Items[0]}...)";
        }

        public void GetData()
        {
            // GetValueOrDefault turns an indeterminate (null) checkbox state into false.
            this.DeleteBeforeImport = cbDeleteBeforeAdding.IsChecked.GetValueOrDefault();
        }

        /// <summary>
        /// Maps the checked button to level 0, 1 or 2. Any other sender leaves AddUpToLevel
        /// unchanged.
        /// </summary>
        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton rb = sender as RadioButton;

            if (rb != null)
            {
                if (rb == this.rbLevel0)
                {
                    this.AddUpToLevel = 0;
                }
                else if (rb == this.rbLevel1)
                {
                    this.AddUpToLevel = 1;
                }
                else if (rb == this.rbLevel2)
                {
                    this.AddUpToLevel = 2;
                }
            }
        }

    }
}
