/*
 * Collects a name to add or rename and, optionally, whether to clone from one entry of a supplied
 * list. Init fills the text box, installs CanExecuteOkFunc and may reveal the clone checkbox and
 * list. SetData supplies the names the entry must not duplicate and fills the list. Checking the
 * box enables the list and sets DoClonePlanner, and a string selected in the list becomes
 * CloneName.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using GalmeVo.WPF.Localization;
using BelveRio.CommonControls;

namespace GalmeVo.WPF.CommonControls.Controls.Common
{
    /// <summary>
    /// Interaction logic for SimpleAddOrRename.xaml
    /// </summary>
    public partial class SimpleAddOrRename : IInitializableSettingsView
    {
        #region Constructor
        public SimpleAddOrRename()
        {
            this.InitializeComponent();
        }

        public SimpleAddOrRename(string _title)
        {
            InitializeComponent();
            tbTitle.Text = _title.GetLocalized();
        }
        /// <summary>
        /// The localized title is used as a format string with count as {0}, so a template "{0}
        /// selected" with count 3 reads "3 selected".
        /// </summary>
        public SimpleAddOrRename(string _title, int count)
        {
            InitializeComponent();
            var txt = _title.GetLocalized();
            tbTitle.Text = string.Format(txt, count);
        }
        #endregion //Constructor
        public void Init()
        {
        }

        #region IInitializableSettingsView
        /// <summary>
        /// Null or empty name gives an empty box. The tooltip text, once localized, becomes both
        /// the checkbox caption and its tooltip, and only when withClone is true.
        /// </summary>
        public void Init(string name, bool withClone = false, string _tooltip = null)
        {
            if (!string.IsNullOrEmpty(name))
            {
                this.tbAddOrRename.Text = name;
            }
            else
            {
                this.tbAddOrRename.Text = string.Empty;
            }

            // The lambda re-evaluates CanExec on every call, so OK follows the current text and
            // list.
            this.CanExecuteOkFunc = () => { return this.CanExec(); };

            // Focusing and selecting all means the first keystroke replaces the suggested name.
            this.tbAddOrRename.Focus();
            this.tbAddOrRename.SelectAll();

            if (withClone)
            {
                this.cbCreateClone.Visibility = this.cmbList.Visibility = Visibility.Visible;
                // Init with clone resets cloneName, so a list selection made before this call is
                // forgotten; calling Init before SetData keeps a preselected name.
                this.cloneName = string.Empty;
                if (!string.IsNullOrEmpty(_tooltip))
                {
                    var localized = _tooltip.GetLocalized();
                    this.cbCreateClone.Content = localized;
                    ToolTipService.SetToolTip(this.cbCreateClone, localized);
                }
            }
        }

        public Func<bool> CanExecuteOkFunc;
        #endregion //IInitializableSettingsView

        public bool DoClonePlanner
        {
            get
            {
                return this.doClone;
            }

            set
            {
                this.doClone = value;
            }
        }

        public string CloneName
        {
            get
            {
                return this.cloneName;
            }

            set
            {
                this.cloneName = value;
            }
        }

        private bool CanExec()
        {
            // The OK check needs non-empty text that matches no list entry exactly,
            // case-sensitive. With list {"A","B"}, "B" fails and "b" passes. A null list checks
            // length only.
            return this.tbAddOrRename.Text.Length > 0 && (this.liste == null || !this.liste.Exists(delegate (string x) { return x == this.tbAddOrRename.Text; }));
        }

        public string GetData()
        {
            return this.tbAddOrRename.Text;
        }

        /// <summary>
        /// _liste must be non-null because Count is read immediately. An empty list collapses the
        /// clone controls. A non-empty one fills the list but keeps it disabled until the checkbox
        /// is checked, and a non-negative selPlannerIndex preselects that entry.
        /// </summary>
        public void SetData(List<string> _liste, int selPlannerIndex = -1)
        {
            this.liste = _liste;
            if (this.liste.Count == 0)
            {
                this.cbCreateClone.Visibility = this.cmbList.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.cmbList.ItemsSource = this.liste;
                this.cmbList.IsEnabled = false;
                if (selPlannerIndex >= 0)
                {
                    this.cmbList.SelectedIndex = selPlannerIndex;
                }
            }
        }

        private void CbCreateClone_Checked(object sender, RoutedEventArgs e)
        {
            // Enablement of the list and the clone flag always change together.
            this.cmbList.IsEnabled = this.doClone = true;
        }

        private void CbCreateClone_Unchecked(object sender, RoutedEventArgs e)
        {
            this.cmbList.IsEnabled = this.doClone = false;
        }

        private void CmbList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only string selections update cloneName, so clearing the selection keeps the
            // previous name.
            if (((System.Windows.Controls.ComboBox)sender).SelectedItem is string planerName)
            {
                this.cloneName = planerName;
            }
        }

        #region private declarations
        private bool doClone;
        private string cloneName;
        private List<string> liste;
        #endregion //private declarations
    }
}
