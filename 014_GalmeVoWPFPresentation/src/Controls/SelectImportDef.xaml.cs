/*
 * User control that lets the user pick an import definition from a list and choose a .csv or .txt
 * data file. The constructor fills the list and preselects its first name. Picking a file reads
 * all its bytes into DataFileBuffer. A caller then reads SelectedImportDefName and DataFileBuffer,
 * calling GetData first to copy the current selection over on the UI thread.
 */
using System.IO;
using System.Windows.Controls;
using Microsoft.Win32;
using GalmeVo.WPF.Localization;

namespace GalmeVo.WPF.Presentation.Controls
{
    public partial class SelectImportDef : UserControl
    {
        #region Properties

        /// <summary>
        /// Null until an item is selected; the constructor preselects the first name when the list
        /// is not empty.
        /// </summary>
        public string SelectedImportDefName
        {
            get;
            set;
        }

        /// <summary>
        /// Holds the whole content of the chosen file; null until a file is picked.
        /// </summary>
        public byte[] DataFileBuffer
        {
            get;
            set;
        }

        /// <summary>
        /// Names shown in the list; set once in the constructor.
        /// </summary>
        private readonly string[] importdefs;

        #endregion

        #region Constructor

        public SelectImportDef(string[] importdefsIn)
        {
            this.InitializeComponent();

            Localize();
            this.SetTooltips();

            importdefs = importdefsIn;
            // Attached before FillDialogControls, so preselecting index 0 there already sets
            // SelectedImportDefName. A cleared selection (index -1) keeps the previous name.
            this.listboxImportDefs.SelectionChanged += (sender, args) =>
            {
                if (this.listboxImportDefs.SelectedIndex >= 0)
                {
                    this.SelectedImportDefName = this.listboxImportDefs.SelectedItem as string;
                }
            };

            // A null importdefsIn reaches importdefs.Length in here and throws.
            this.FillDialogControls();
        }
        #endregion

        private void Localize()
        {
            this.tbAvailableImpDefs.Text = "AvailableImpDefs".GetLocalized();
            this.tbImpFile.Text = "ImpFile".GetLocalized();
        }

        private void SetTooltips()
        {
            this.buttonOpenFile.ToolTip = "SelectImportfile".GetLocalized();
        }


        #region Interface xwtSelectImportDef

        public void GetData()
        {
            // Dispatcher.Invoke runs the read on the control's thread and blocks until it is done,
            // so GetData can be called from another thread.
            Dispatcher.Invoke(() =>
            {
                if (this.listboxImportDefs.SelectedIndex >= 0)
                {
                    this.SelectedImportDefName = this.listboxImportDefs.SelectedItem as string;
                }
            });
        }


        private void buttonFileOpen_Click(object sender, System.Windows.RoutedEventArgs args)
        {
            var strFilter = "ImpFile".GetLocalized();

            // Example: if "ImpFile" localizes to "Import file", the filter reads "Import file
            // (.csv,.txt)|*.csv; *.txt".
            var openFileDlg = new OpenFileDialog
            {
                Filter = strFilter + " (.csv,.txt)|*.csv; *.txt",
                FilterIndex = 1
            };

            // ShowDialog returns a nullable bool. Cancelling leaves the file name and the buffer
            // as they were.
            if (openFileDlg.ShowDialog() == true)
            {
                string fileName = openFileDlg.FileName;
                if (File.Exists(fileName))
                {
                    this.textboxFileName.Text = fileName;
                    // The whole file is read into memory at once; any read error propagates out of
                    // the click handler.
                    this.DataFileBuffer = File.ReadAllBytes(fileName);
                }
            }
        }


        #endregion

        #region Private Methods

        private void FillDialogControls()
        {
            this.listboxImportDefs.ItemsSource = importdefs;

            // An empty array leaves nothing selected, so SelectedImportDefName stays null.
            if (importdefs.Length != 0)
            {
                this.listboxImportDefs.SelectedIndex = 0;
            }
        }

        #endregion

        private void TextboxFileName_TextChanged(object sender, TextChangedEventArgs e)
        {

        }
    }
}
