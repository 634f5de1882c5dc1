/*
 * Lets the user pick a page from another project and set the name under which it is imported into
 * the active project. Init fills the source combo box with every project name except the active
 * one. Choosing a source loads its page names into the bindable PageNames collection, sorted
 * case-insensitively. Picking a page or editing the name checks it case-insensitively against the
 * active project's pages. A clash turns the name red, enables the override checkbox and clears
 * validPageName, and checking override marks the name valid again. Callers read the result through
 * the getter methods after Init.
 */
#region NameSpaces

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using VelnoNia;
using CalvoVia.Project;
using Syncfusion.Data.Extensions;
using BelveRio.CommonControls;
using GalmeVo.WPF.StaticHelpers;

#endregion NameSpaces

namespace GalmeVo.WPF.CommonControls.Controls.Common
{
    /// <summary>
    /// Interaction logic for ImportDashboardPage.xaml
    /// </summary>
    public partial class ImportDashboardPage : UserControl, IDisposable, IImportDashboardPage, INotifyPropertyChanged
    {
        /// <summary>
        /// Raised by Close so the host can react when the page closes; as a public field, any
        /// caller can also replace or invoke it.
        /// </summary>
        public EventHandler OnClosed;
        private ObservableCollection<string> _pageNames;

       public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The setter raises PropertyChanged, so controls bound to PageNames pick up each newly
        /// assigned collection.
        /// </summary>
        public ObservableCollection<string> PageNames
        {
            get { return _pageNames; }
            set
            {
                _pageNames = value;
                OnPropertyChanged(nameof(PageNames));
            }
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Starts false. The selection, text and override handlers set it, and IsAllowedName and
        /// GetData return it.
        /// </summary>
        public bool validPageName;
        private List<PresProject> AllPresProjects;
        private PresProject ActPresProjects;

        private readonly SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle
            (IntPtr.Zero,
              true);

        private PresProject sourceProject;
        private bool rtDisposed;

        public ImportDashboardPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Both arguments are dereferenced, so neither may be null. With projects A, B and C and B
        /// active, the combo box lists A and C and selects A, B is shown as the destination, and
        /// the override checkbox starts disabled.
        /// </summary>
        public void Init(IStarMainPage starMainPage, List<PresProject> allPresProjects, PresProject actPresProject)
        {
            AllPresProjects = allPresProjects;
            ActPresProjects = actPresProject;

            cbAllProjects.ItemsSource = null;
            if (allPresProjects.Count > 0)
            {
                var items = allPresProjects.Select(p => p.ProjectName).ToList();
                items.Remove(actPresProject.ProjectName);

                cbAllProjects.ItemsSource = items;
                cbAllProjects.SelectedIndex = 0;
                this.DataContext = this;
            }

            tbDestinationProject.Text = actPresProject.ProjectName;
            cbOverridePage.IsEnabled = false;
        }

        public bool IsAllowedName()
        {
            return validPageName;
        }

        public string GetNewPageName()
        {
            return tbNewPageName.Text.Trim();
        }

        public string GetOriginalPageName()
        {
            // Returns null if no page is selected.
            return lvDashboardPages?.SelectedItems.Count > 0 ? lvDashboardPages.SelectedItems[0]?.ToString() : null;
        }

        public bool GetOverrideFlag()
        {
            return cbOverridePage?.IsChecked == true;
        }

        public bool GetData(bool showMessagesIn)
        {
            return validPageName;
        }

        public PresProject GetSourceProject()
        {
            return sourceProject;
        }

        private void Close()
        {
            OnClosed?.Invoke(this, EventArgs.Empty);
        }
        #region Implementation of IDisposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// rtDisposed turns repeated calls into no-ops, and the handle is released only on the path
        /// from Dispose(), not when pmDisposing is false.
        /// </summary>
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

        /// <summary>
        /// Finds the chosen name among all projects and stores that project as sourceProject, which
        /// GetSourceProject returns. Page names are sorted ordinal and case-insensitive, so
        /// "alpha", "Beta" and "gamma" keep that order. Replacing PageNames raises PropertyChanged,
        /// so the page list refreshes.
        /// </summary>
        private void comboboxAllProjects_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedItem is null if the selection is cleared; no project then matches.
            var selectedProjectName = cbAllProjects.SelectedItem?.ToString();
            sourceProject = AllPresProjects.FirstOrDefault(p => p.ProjectName == selectedProjectName);

            PageNames = new ObservableCollection<string>();
            var items = sourceProject?.PageNames;
            items?.Sort(StringComparer.OrdinalIgnoreCase);

            // Runs even when no project matched, so items can be null here; the list is then empty.
            PageNames = items?.ToObservableCollection() ?? new ObservableCollection<string>();

            this.DataContext = this;
        }
        #endregion Implementation of IDisposable

        /// <summary>
        /// Copies the selected page name into the new-name box, which also runs
        /// tbNewPageName_TextChanged when the text differs. It then checks the name
        /// case-insensitively against the active project, so "sales" clashes with "Sales": the text
        /// turns red, override is enabled and validPageName is cleared. Clearing the selection
        /// changes nothing.
        /// </summary>
        private void ListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (lvDashboardPages?.SelectedItems.Count > 0)
            {
                tbNewPageName.Text = lvDashboardPages.SelectedItems[0]?.ToString()??"";

                bool result = ActPresProjects.PageNames.Any(pageName => string.Equals(pageName, tbNewPageName.Text, StringComparison.OrdinalIgnoreCase));
                cbOverridePage.IsEnabled = result;

                tbNewPageName.Foreground = result ? new SolidColorBrush(Colors.Red) : new SolidColorBrush(Colors.Black);
                validPageName = !result;
            }
        }

        /// <summary>
        /// Override accepts the clashing name, so the text goes black and the name counts as valid.
        /// </summary>
        private void cbOverridePage_Checked(object sender, RoutedEventArgs e)
        {
            tbNewPageName.Foreground = new SolidColorBrush(Colors.Black);
            validPageName = true;
        }

        /// <summary>
        /// Puts the selected page's name back into the box and recomputes the color and
        /// validPageName from the clash check.
        /// </summary>
        private void cbOverridePage_Unchecked(object sender, RoutedEventArgs e)
        {
            if (lvDashboardPages.SelectedItems.Count > 0)
            {
                tbNewPageName.Text = lvDashboardPages.SelectedItems[0]?.ToString()??"";

                bool result = ActPresProjects.PageNames.Any(pageName => string.Equals(pageName, tbNewPageName.Text, StringComparison.OrdinalIgnoreCase));
                tbNewPageName.Foreground = result ? new SolidColorBrush(Colors.Red) : new SolidColorBrush(Colors.Black);
                validPageName = !result;
            }
        }

        /// <summary>
        /// Runs on every edit, including text set by the other handlers. Red means a clash that
        /// override has not accepted, while validPageName is false on any clash, whether or not
        /// override is checked.
        /// </summary>
        private void tbNewPageName_TextChanged(object sender, TextChangedEventArgs e)
        {
            bool pageNameExist = ActPresProjects.PageNames.Any(pageName => string.Equals(pageName, tbNewPageName.Text, StringComparison.OrdinalIgnoreCase));
            cbOverridePage.IsEnabled = pageNameExist;

            //verhindern das bei Override auch wieder rot angezeigt wird
            if (!pageNameExist)
            {
                // The Unchecked handler is detached while the checkbox is cleared, because it
                // would copy the selected list item back into the box and overwrite the text being
                // typed.
                cbOverridePage.Unchecked -= cbOverridePage_Unchecked;
                cbOverridePage.IsChecked = false;
                cbOverridePage.Unchecked += cbOverridePage_Unchecked;
            }


            tbNewPageName.Foreground = (pageNameExist && cbOverridePage.IsChecked != true) ? new SolidColorBrush(Colors.Red) : new SolidColorBrush(Colors.Black);
            validPageName = !pageNameExist;
        }
        }
}
