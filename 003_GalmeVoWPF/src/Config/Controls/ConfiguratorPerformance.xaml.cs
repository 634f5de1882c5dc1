/*
 * Edits performance settings held in a StarGenSettings object and deletes cached user folders.
 * SetData supplies the settings object. Init copies its values into the checkboxes and numeric
 * editors, and UpdateData writes the controls back into the same object before handing it to a
 * callback. The small-value editor is enabled only while its checkbox is checked. The delete-cache
 * button finds per-database, per-user folders under the roaming application data folder, asks for
 * yes/no confirmation and deletes them, using the database names and user from the StarHelper set
 * through SetStarHelper. SetData must run before UpdateData, and SetStarHelper must run before the
 * delete button is clicked.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using DevExpress.Xpf.Editors.Helpers;
using Microsoft.Win32.SafeHandles;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Presentation.Controls;
using GalmeVo.WPF.Wiring;
using BelveRio.CommonControls;
using BelveRio.Infrastructure;
using PrinoVia.Helpers;
using CalvoVia.MetaInfos;
using Unity;

namespace GalmeVo.WPF.Config.Controls
{
    public partial class ConfiguratorPerformance : IDisposable, IConfiguratorPerformance, ISettingsView<StarGenSettings>, IInitializableSettingsView
    {
        /// <summary>
        /// Source of the database names and user name that select the cache folders. It is null
        /// until SetStarHelper runs, and the delete handler uses it without a null check.
        /// </summary>
        private StarHelper rtStarHelper;
        /// <summary>
        /// Settings object shared with the caller. Init reads from it and UpdateConfigurator writes
        /// into it in place, so the caller sees the edits through its own reference.
        /// </summary>
        private StarGenSettings rtStarGenSettings;
        
        /// <summary>
        /// Owned by this control and released only through Dispose(true).
        /// </summary>
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);

        /// <summary>
        /// Set on the first Dispose so later calls return at once.
        /// </summary>
        private bool rtDisposed;
        
        public ConfiguratorPerformance()
        {
            InitializeComponent();
        }

        public void SetStarHelper(StarHelper pmStarHelper)
        {
            rtStarHelper = pmStarHelper;
        }
        
        /// <summary>
        /// Writes the controls into the settings before the callback runs, so the callback receives
        /// the updated object. This throws if SetData was never called, because UpdateConfigurator
        /// dereferences the settings.
        /// </summary>
        public void UpdateData(Action<StarGenSettings> afterUpdateAction)
        {
            UpdateConfigurator();
            
            afterUpdateAction(rtStarGenSettings);
        }

        public void UpdateDataTileControl()
        {
            //do nothing
        }

        public void SetData(StarGenSettings starGenSettings)
        {
            rtStarGenSettings = starGenSettings;
        }
        public void Init()
        {
            // Without settings the controls keep the values they were created with.
            if (rtStarGenSettings is null)
                return;
            
            // Converts the integer threshold to double for the numeric editor. UpdateConfigurator
            // converts it back with Convert.ToInt32, which rounds half to even, so 2.5 becomes 2
            // and 3.5 becomes 4.
            nupdFastBitmapSeriesThreshold.Value = Convert.ToDouble(rtStarGenSettings.FastBitmapSeriesThreshold);
            UseDocCache.IsChecked = rtStarGenSettings.EnableDocCache; 
            UseDataCache.IsChecked = rtStarGenSettings.EnableDataCache;
            CbPreLoadMetaData.IsChecked = rtStarGenSettings.PreloadMetadata;
            HideSmallValues.IsChecked = rtStarGenSettings.SuppressSmallValues;
            nudSmallValue.Value = rtStarGenSettings.SmallValues;
            UseSLPlusProtocol.IsChecked = rtStarGenSettings.UseSLPlusProtocol;
            StartXylonaWithSheetInParameter.IsChecked = rtStarGenSettings.StartXylonaWithSheetInParameter;
        }

        private void UpdateConfigurator()
        {
            rtStarGenSettings.FastBitmapSeriesThreshold = Convert.ToInt32(nupdFastBitmapSeriesThreshold.Value);
            // A null (indeterminate) checkbox state is stored as false. The lines below do the
            // same for each flag.
            rtStarGenSettings.EnableDocCache = UseDocCache.IsChecked ?? default(bool);
            rtStarGenSettings.EnableDataCache = UseDataCache.IsChecked ?? default(bool);  
            rtStarGenSettings.PreloadMetadata = CbPreLoadMetaData.IsChecked ?? default(bool);  
            rtStarGenSettings.SuppressSmallValues = HideSmallValues.IsChecked ?? default(bool);
            rtStarGenSettings.SmallValues = ObjectToDoubleConverter.TryConvertToDouble(nudSmallValue.Value);
            rtStarGenSettings.UseSLPlusProtocol = UseSLPlusProtocol.IsChecked ?? default(bool);
            rtStarGenSettings.StartXylonaWithSheetInParameter = StartXylonaWithSheetInParameter.IsChecked ?? default(bool);
        }

        public bool CheckUpdateData()
        {
            return true; // always ok
        }
             
        /// <summary>
        /// Together with the Unchecked handler below, this ties the small-value editor's enabled
        /// state to the HideSmallValues checkbox.
        /// </summary>
        private void HideSmallValues_Checked(object sender, RoutedEventArgs e)
        {
            nudSmallValue.IsEnabled = true;
        }

        private void HideSmallValues_Unchecked(object sender, RoutedEventArgs e)
        {
            nudSmallValue.IsEnabled = false;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The handle is disposed only on the managed path. The flag is set afterwards so a
        /// repeated call does nothing.
        /// </summary>
        private void Dispose(bool pmDisposing)
        {
            if (rtDisposed)
                return;
            if (pmDisposing)
                rtHandle.Dispose();
            rtDisposed = true;
        }

        /// <summary>
        /// Chooses a branch by the number of database names. Exactly one name uses the
        /// single-folder branch. Any other count, including zero, loops over all names, and an
        /// empty array ends in the "no caches" message.
        /// </summary>
        private async void BnDeleteCache_OnClick(object sender, RoutedEventArgs e)
        {
            bool singlecache = rtStarHelper.WcfConnector.DatabaseNames.Length == 1;
            string username = rtStarHelper.WcfConnector.User;
            List<string> multiList = new List<string>();

            if (!singlecache)
            {
                foreach (var db in rtStarHelper.WcfConnector.DatabaseNames)
                {
                    // The path is roaming application data, then fixed vendor and product
                    // segments, then "User", the database name and the user name. Only folders
                    // that exist are collected, so the confirmation lists just those.
                    string appResources = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                        "LANRAVAN GmbH", "BrataTia", "User", db, username);
                    if (System.IO.Directory.Exists(appResources)) multiList.Add(appResources);
                }

                // When nothing is found, the handler logs and shows a message and returns without
                // opening the confirmation dialog.
                if (multiList.Count < 1)
                {
                    var msg = ResourceExtensions.GetLocalized("NoCachesFound");
                    Logger.LogInfo(msg);
                    LanravanMessageBox.Show(msg);
                    return;
                }
                
                // The dialog service is resolved from the container at click time, not held as a
                // field.
                var dialogSvc = WpfContainerManager.Container.Resolve<IDialogService>();
                string folders = string.Join(Environment.NewLine, multiList);
                var dialogResult = await dialogSvc.ShowDialogWithResultAsync(new DialogPar()
                {
                    Content = ResourceExtensions.GetLocalized("DeleteCache") + "\n" + folders,
                    DialogType = DialogType.YesNo,
                    DialogIcon = DialogIcon.Question,
                    Width = 650
                });
                if (dialogResult == DialogResult.Yes)
                {
                    try
                    {
                        foreach (var f in multiList)
                        {
                            // Existence is checked again because a folder may be gone by the time
                            // the dialog closes. The first failed recursive delete jumps to the
                            // catch, and folders deleted before it stay deleted.
                            if (System.IO.Directory.Exists(f)) System.IO.Directory.Delete(f, true);
                        }
                            
                        var msg = ResourceExtensions.GetLocalized("CacheWindow: LANRAVAN.starlight+ cache has been deleted for multiple databases.");
                        Logger.LogInfo(msg);
                        LanravanMessageBox.Show(msg);
                    }
                    catch (Exception ex)
                    {
                        var msg = $"{ResourceExtensions.GetLocalized("Error while deleting LANRAVAN.starlight+ cache for multiple databases:")} {ex.Message}";
                        Logger.LogInfo(msg);
                        LanravanMessageBox.Show(msg);
                    }
                }
            }
            else
            {
                // Uses the same path layout as the multi-database loop, for the only database
                // name.
                string spluscache = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    "LANRAVAN GmbH", "BrataTia", "User", rtStarHelper.WcfConnector.DatabaseNames[0], username);

                if (!System.IO.Directory.Exists(spluscache))
                {
                    var msg = ResourceExtensions.GetLocalized("NoCachesFound");
                    Logger.LogInfo(msg);
                    LanravanMessageBox.Show(msg);
                    return;
                }
                
                var dialogSvc = WpfContainerManager.Container.Resolve<IDialogService>();
                var dialogResult = await dialogSvc.ShowDialogWithResultAsync(new DialogPar()
                {
                    Content = ResourceExtensions.GetLocalized("DeleteCache") + "\n" + spluscache,
                    DialogType = DialogType.YesNo,
                    DialogIcon = DialogIcon.Question,
                    Width = 650
                });
                if (dialogResult == DialogResult.Yes)
                {
                    try
                    {
                        // If the folder vanished while the dialog was open, nothing is deleted and
                        // no message is shown.
                        if (System.IO.Directory.Exists(spluscache))
                        {
                            System.IO.Directory.Delete(spluscache, true);
                            var msg = ResourceExtensions.GetLocalized("LANRAVAN.starlight+ cache has been deleted.");
                            Logger.LogInfo(msg);
                            LanravanMessageBox.Show(msg);
                        }
                    }
                    catch (Exception ex)
                    {
                        var msg = $"{ResourceExtensions.GetLocalized("Error while deleting LANRAVAN.starlight+ cache:")} {ex.Message}";
                        Logger.LogInfo(msg);
                        LanravanMessageBox.Show(msg);
                    }
                }
            }
        }
    }
}
