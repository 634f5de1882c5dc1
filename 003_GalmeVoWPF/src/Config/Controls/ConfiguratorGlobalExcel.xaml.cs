/*
 * Hosts the page that records where an Excel executable lives, binding to itself rather than to a
 * view model. SetData stores the shared StarGenSettings reference, Init copies its XylonaPath into
 * the text box, and UpdateData validates the text box and writes it back before calling the
 * optional callback. A browse button accepts only files whose name contains EXCEL.EXE and a clear
 * button empties the path. checkData enforces the same rules, showing a message box for each
 * rejection.
 */
using GalmeVo.WPF.StaticHelpers;
using Microsoft.Win32;
using Microsoft.Win32.SafeHandles;
using Syncfusion.UI.Xaml.Grid;
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using GalmeVo.WPF.Localization;
using CalvoVia.MetaInfos;
using BelveRio.CommonControls;
using System.Xml.Serialization;
using System.Windows.Media;

namespace GalmeVo.WPF.Config.Controls
{
    /// <summary>
    /// Interaction logic for ConfiguratorGlobalExcel.xaml
    /// </summary>
    public partial class ConfiguratorGlobalExcel : UserControl, IConfiguratorGlobalExcel, ISettingsView<StarGenSettings>, IDisposable, IInitializableSettingsView
    {
        /// <summary>
        /// Set only by SetData; while null, Init leaves the text box untouched and checkData
        /// returns false.
        /// </summary>
        private StarGenSettings rtStarGenSettings;

        /// <summary>
        /// Reads and writes the text box directly, so the control's text is the only copy of the
        /// path until UpdateData stores it.
        /// </summary>
        public string ExcelFilename
        {
            get { return tbExcelFileName.Text; }
            set { tbExcelFileName.Text = value; }
        }

        /// <summary>
        /// Resource Handle
        /// </summary>
        readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);

        /// <summary>
        /// Resource Disposed
        /// </summary>
        private bool rtDisposed = false;

       
        #region CTOR
        /// <summary>
        /// Standard CTor
        /// </summary>
        public ConfiguratorGlobalExcel()
        {

            InitializeComponent();
            // Binding to itself lets XAML bindings resolve against this control's own properties.
            this.DataContext = this;
        }
        #endregion

        /// <inheritdoc />
        public void Init()
        {
            FillDialogData();
        }

        /// <inheritdoc />
        public void SetData(StarGenSettings data)
        {
            this.rtStarGenSettings = data;
        }

        public bool CheckUpdateData()
        {
            return checkData();
        }

        public void UpdateData(Action<StarGenSettings> afterUpdateAction)
        {
            // The validation result is discarded: the callback runs whether or not the path was
            // written, receiving the settings object unchanged when validation fails.
            UpdateData();

            if (afterUpdateAction is not null)
            {
                afterUpdateAction(this.rtStarGenSettings);
            }
        }
        
        public void UpdateDataTileControl()
        {
            //Nothing to do
        }

        #region Events and DelegateCommands von GUI-Elementen
        private void bExcelFile_Click(object pmSender, RoutedEventArgs pmE)
        {
            try
            {

                var savedFileDialog = new OpenFileDialog();
                savedFileDialog.Filter = "EXCEL.EXE (*.exe)|*.exe";
                savedFileDialog.FileName = "EXCEL.EXE";
                if (savedFileDialog.ShowDialog() == true)
                {
                    // ToUpper makes the match case-insensitive, so a name like C:\Office\excel.exe
                    // is accepted; the second test is the exact negation, so exactly one branch
                    // runs.
                    if ((savedFileDialog.FileName.ToUpper().Contains("EXCEL.EXE")))
                    {
                        this.tbExcelFileName.Text = savedFileDialog.FileName;
                        // Resets the text colour to black once a matching file is chosen.
                        this.tbExcelFileName.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                    }
                    if ((!(savedFileDialog.FileName.ToUpper().Contains("EXCEL.EXE"))))
                    {
                        MessageBox.Show(string.Format("noexcelfile".GetTs("Die Datei '{0}' ist keine gültige Excel-Datei!"), savedFileDialog.FileName));
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the dialog or message box is logged and swallowed, leaving
                // the text box as it was.
                PrinoVia.Helpers.Logger.Log(ex);
            }
        }
        #endregion Events and DelegateCommands von GUI-Elementen

        #region privates


        private void FillDialogData()
        {
            if (rtStarGenSettings is not null)
            {
                this.ExcelFilename = rtStarGenSettings.XylonaPath;
            }
        }

        /// <summary>
        /// Writes XylonaPath only when checkData passes, so a rejected path never reaches the
        /// settings.
        /// </summary>
        private bool UpdateData()
        {
            bool atSuccess = checkData();

            if (atSuccess)
            {
                this.rtStarGenSettings.XylonaPath = this.ExcelFilename;
            }

            return atSuccess;
        }

        private bool checkData()
        {
            bool atCheck = false;

            // Without settings there is nothing to validate against, so the result stays false.
            if (this.rtStarGenSettings is not null)
            {
                // An empty path skips both checks and counts as valid, which lets the clear button
                // store an empty XylonaPath.
                if (!String.IsNullOrEmpty(this.ExcelFilename))
                {
                    // Existence is checked before the name, so a missing file reports the
                    // not-found message even if its name is also wrong.
                    if (
                        !(File.Exists(this.ExcelFilename)))
                    {
                        MessageBox.Show(string.Format("noexcelfile2".GetTs("Die Excel-Datei '{0}' ist nicht existent. Bitte Pfad prüfen!"), this.ExcelFilename));
                        return false;
                    }

                    // Same case-insensitive EXCEL.EXE test as the browse button, here also
                    // covering text typed by hand.
                    if (
                                    !(this.tbExcelFileName.Text.ToUpper().Contains("EXCEL.EXE")))
                    {
                        MessageBox.Show(string.Format("noexcelfile3".GetTs("Die Datei '{0}' ist keine gültige Excel-Datei!"), this.ExcelFilename));
                        return false;
                    }
                }

                atCheck = true;
            }

            return atCheck;
        }       
     #endregion
       
        /// <summary>
        /// <see cref="IDisposable.Dispose()"/>
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Same guard as the general page: rtDisposed makes repeat calls return early, and the
        /// handle is released only on the pmDisposing path.
        /// </summary>
        private void Dispose(bool pmDisposing)
        {
            if (rtDisposed)
            {
                return;
            }

            if (pmDisposing)
            {
                rtHandle.Dispose();
                // Free any other managed objects here.  
            }

            rtDisposed = true;
        }

        private void BtnClear_Click(object sender, RoutedEventArgs e)
        {
            // Emptying the path passes checkData, so the next UpdateData clears XylonaPath in the
            // settings.
            this.ExcelFilename = string.Empty;
        }
    }


  

}
