/*
 * Edits local ad hoc settings, namely an executable path and a list separator, read and written
 * through IAdhocConfigService. It also shows the global path from StarGenSettings read-only. Init
 * fills the text boxes from a freshly read model. UpdateData validates the path and writes both
 * values back. SetData must run before Init for the global path to appear.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;
using Microsoft.Win32;
using Microsoft.Win32.SafeHandles;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Presentation.Controls;
using BelveRio.CommonControls;
using BelveRio.Infrastructure;
using BelveRio.Models;
using PrinoVia.Helpers;
using CalvoVia.MetaInfos;

namespace GalmeVo.WPF.Config.Controls
{
    public partial class ConfiguratorPrivateExcel : IDisposable, IConfiguratorPrivateExcel, ISettingsView<StarGenSettings>, IInitializableSettingsView
    {
        #region Fields
        /// <summary>
        /// Reads and writes the ad hoc configuration model. FillDialogData and UpdateData each read
        /// a fresh copy rather than keeping one.
        /// </summary>
        private readonly IAdhocConfigService _adhocConfigService;

        /// <summary>
        /// Used only to display XylonaPath; this control never writes to it.
        /// </summary>
        private StarGenSettings rtStarGenSettings;
        
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);

        private bool rtDisposed;
        #endregion
        
        #region Constructor
        public ConfiguratorPrivateExcel(IAdhocConfigService adhocConfigService)
        {
            _adhocConfigService = adhocConfigService;
            InitializeComponent();
        }
        #endregion

        #region IConfiguratorPrivateExcel
        public void Init()
        {
            FillDialogData();
        }

        public void SetData(StarGenSettings data)
        {
            rtStarGenSettings = data;
        }

        /// <summary>
        /// Delegates to the private UpdateData, which validates the input and saves it.
        /// </summary>
        public void UpdateData(Action<StarGenSettings> afterUpdateAction)
        {
            UpdateData();
        }
        public void UpdateDataTileControl()
        {
            //do nothing
        }
        #endregion

        #region Eventhandlers
        private void bExcelFile_Click(object pmSender, RoutedEventArgs pmE)
        {
            try
            {
                OpenFileDialog lmOfd = new OpenFileDialog
                {
                    Filter = @"EXCEL.EXE (*.exe)|*.exe",
                    FileName = @"EXCEL.EXE"
                };
                bool? lmResult = lmOfd.ShowDialog();
                if (lmResult.HasValue && lmResult.Value)
                {
                    // This is a case-insensitive substring test on the full path.
                    // "C:\Office\excel.exe" passes, while "C:\tools\notes.exe" shows the message
                    // below and leaves the text box unchanged.
                    if (lmOfd.FileName.ToUpper().Contains("EXCEL.EXE"))
                    {
                        tbExcelFileName.Text = lmOfd.FileName;
                        tbExcelFileName.Foreground = new SolidColorBrush(Colors.Black);
                    }

                    if (!lmOfd.FileName.ToUpper().Contains("EXCEL.EXE"))
                        MessageBox.Show(string.Format(ResourceExtensions.GetTs("noexcelfile", @"Die Datei '{0}' ist keine gültige Excel-Datei!"), lmOfd.FileName));
                }
            }
            catch (Exception lmEx)
            {
                Logger.Log(lmEx);
            }
        }
        #endregion
        #region Functions
        private void FillDialogData()
        {
            // The placeholder stays when the settings are missing or the path is blank. A path
            // that is set is shown red if the file is missing and green if it exists.
            tblGlobalExcelFile2.Text = ResourceExtensions.GetTs("NoGlobalPath", @"Kein globaler Excel-Pfad definiert");
            if (!string.IsNullOrWhiteSpace(rtStarGenSettings?.XylonaPath))
            {
                tblGlobalExcelFile2.Text = rtStarGenSettings.XylonaPath;
                if (!File.Exists(tblGlobalExcelFile2.Text))
                    tblGlobalExcelFile2.Foreground = new SolidColorBrush(Colors.Red);
                else
                    tblGlobalExcelFile2.Foreground = new SolidColorBrush(Colors.Green);
            }
            AdhocConfigModel lmJson = _adhocConfigService.Read(false, false);

            // A null model leaves both text boxes at their current values.
            if (lmJson is not null)
            {
                if (!string.IsNullOrEmpty(lmJson.ExcelPath))
                {
                    tbExcelFileName.Text = lmJson.ExcelPath;
                }

                if (!string.IsNullOrEmpty(lmJson.ListSeparator))
                {
                    tbXylonaSeparator.Text = lmJson.ListSeparator;
                }
            }
        }

        private bool UpdateData()
        {
            bool lmUpdated = false;
            AdhocConfigModel lmJson = _adhocConfigService.Read(false, false);
            if (lmJson is not null)
            {
                // An empty path skips validation and is saved as empty, which is how the value set
                // by BtnClear_Click reaches storage.
                if (!string.IsNullOrEmpty(tbExcelFileName.Text))
                {
                    // Existence is checked before the name, so a missing file gets the first
                    // message. Either failure returns false without writing anything.
                    if (!File.Exists(tbExcelFileName.Text))
                    {
                        MessageBox.Show(string.Format(ResourceExtensions.GetTs("noexcelfile2", @"Die Excel-Datei '{0}' ist nicht existent. Bitte Pfad prüfen!"), tbExcelFileName.Text));
                        return false; 
                    }
                    
                    if (!tbExcelFileName.Text.ToUpper().Contains("EXCEL.EXE"))
                    {
                        MessageBox.Show(string.Format(ResourceExtensions.GetTs("noexcelfile3", @"Die Datei '{0}' ist keine gültige Excel-Datei!"), tbExcelFileName.Text));
                        return false;
                    }
                }
                lmJson.ExcelPath = tbExcelFileName.Text;
                lmJson.ListSeparator = tbXylonaSeparator.Text;
                _adhocConfigService.Write(lmJson, false);
                lmUpdated = true;
            }

            // Returns false when the model could not be read or validation failed, and true after
            // Write.
            return lmUpdated;
        }

        public bool CheckUpdateData()
        {
            return true; // always ok
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        private void Dispose(bool pmDisposing)
        {
            if (rtDisposed)
                return;
            if (pmDisposing)
                rtHandle.Dispose();
            rtDisposed = true;
        }
        #endregion
        /// <summary>
        /// Only clears the text box; the empty value is persisted on the next UpdateData.
        /// </summary>
        private void BtnClear_Click(object sender, RoutedEventArgs e)
        {
            tbExcelFileName.Text = string.Empty;
        }
    }
}
