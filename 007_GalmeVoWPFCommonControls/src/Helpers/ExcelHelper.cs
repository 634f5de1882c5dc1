/*
 * Exports report data to Excel and starts Excel on the result. It works either from a theme's
 * local file (StartXylona) or from workbook bytes fetched from the server (CreateXls, which hands
 * the bytes to saveDynamicXlsExport). StartXylona for report themes, and CreateXls and
 * saveDynamicXlsExport for non-static exports, first check the Excel COM add-in's registry entry.
 * They stop with a localized info dialog when that entry is missing or its LoadBehavior reads 2.
 * Both paths write a launcher file through XylonaLauncher, then resolve excel.exe with
 * GetExcelPath, which asks the user when no known location exists. Export requests are
 * ServerAction objects whose StringParam2 carries the list separator from the ad hoc config,
 * falling back to a semicolon.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.Win32;
using Syncfusion.UI.Xaml.Grid;
using Unity;
using BelveRio.Infrastructure;
using BelveRio.Helpers;
using BelveRio.Models;
using VelnoNia;
using VelnoNia.PresInterfaces;
using VelnoNia.CtrlInterfaces;
using PrinoVia;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Project;
using CalvoVia.Server;
using CalvoVia.Themes;
using GalmeVo.WPF.CommonControls.Xylona;
using GalmeVo.WPF.Localization;
using static System.Diagnostics.FileVersionInfo;
using static System.Environment;

namespace GalmeVo.WPF.CommonControls.Helpers
{
    // Excel interection operations
	public static class ExcelHelper
	{
        /// <summary>
        /// Resolves IAdhocConfigService from the shared container and calls Read on every access,
        /// so code that needs several values reads it once into a local, as ListSeparator does.
        /// </summary>
        public static AdhocConfigModel Settings { get { return CommonControlsStaticInstances.Container.Resolve<IAdhocConfigService>().Read(false, false); } }

        /// <summary>
        /// When set, saveDynamicXlsExport passes it to GetExcelPath instead of the ad hoc config's
        /// ExcelPath; StartXylona does not read it.
        /// </summary>
        public static string DefaultExcelPath { get; set; }

        /// <summary>
        /// Returns the ad hoc config's separator, or ";" when the config is null or its separator
        /// is null or empty.
        /// </summary>
        private static string ListSeparator()
        {
            var settings = Settings;
            if (settings != null && !String.IsNullOrEmpty(settings.ListSeparator))
                return settings.ListSeparator;
            return ";";
        }

        /// <summary>
        /// Builds an export request for one result: drilldown and all-tables flags off, an empty
        /// StringParam1, and isStaticIn in BoolParam3. ObjectUid is null when pmAllPowerResult is
        /// null, because of the null-conditional access.
        /// </summary>
        public static ServerAction CreateXlsServerAction(AllPowerResult pmAllPowerResult, bool isStaticIn = false)
        {
            string sep = ListSeparator();
            if (String.IsNullOrEmpty(sep))
                sep = ";";

            var action = new ServerAction()
            {
                ActionType = EActionType.EExecuteXlsExport,
                BoolParam1 = false, //drilldownIn,
                BoolParam2 = false, //allTablesFromPageIn,
                BoolParam3 = isStaticIn,
                StringParam1 = "", //drilldown,
                StringParam2 = sep,
                TargetName = "AdHocObject",
                ObjectUid = pmAllPowerResult?.ActiveAllPowerControlID
            };
            return action;
        }

        /// <summary>
        /// Returns true only when the add-in's LoadBehavior value (name matched case-insensitively)
        /// reads "2", which callers treat as the add-in being disabled. "3", any other value, a
        /// missing key or any exception all give false.
        /// </summary>
        public static bool GetComAddInStatus()
        {
            try
            {
                RegistryKey RegKeyProgID = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Office\Excel\Addins\" + "SyreVoXLR.AddinModule");

                if (RegKeyProgID != null)
                {
                    var commandList = RegKeyProgID.GetValueNames();
                    foreach (string command in commandList)
                    {

                        if (command.ToLower().Equals("loadbehavior"))
                        {
                            string value = RegKeyProgID.GetValue(command).ToString();
                            if (value != null && value.Equals("2"))
                                return true;
                            if (value != null && value.Equals("3"))
                                return false;
                        }
                    }
                }
            }
            catch (Exception) { }
            return false;
        }

        /// <summary>
        /// Only the presence of the add-in's key under the current user's Excel Addins hive counts;
        /// its values are not read, and any exception while opening it yields false.
        /// </summary>
        public static bool IsComAddInRegistered()
        {
            try
            {
                using (RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Office\Excel\Addins\" + "SyreVoXLR.AddinModule"))
                {
                    return registryKey != null;
                }
            }

            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Opens a theme's local file through a launcher file and excel.exe. For interactive,
        /// external and interactive-to-Excel-plus report themes it first requires the COM add-in to
        /// be registered and not reported disabled by GetComAddInStatus.
        /// </summary>
        public static void StartXylona(LanravanThemeItem theme, WcfConnector rtWcfConnector, bool isXlreport)
        {
            if (theme.Type == ELanravanThemeItemType.EInteractiveReport || theme.Type == ELanravanThemeItemType.EExternalReport || theme.Type == ELanravanThemeItemType.EInteractiveReportToExcelplus)
            {
                if (!IsComAddInRegistered())
                {
                    CommonControlsStaticInstances.Container.Resolve<IDialogService>().ShowInfoDialogAsync(string.Format(ResourceExtensions.GetLocalized("ComAddInNotRegistered")), "OK", "LANRAVAN.starlight+");
                    return;
                }

                if (GetComAddInStatus())
                {
                    CommonControlsStaticInstances.Container.Resolve<IDialogService>().ShowInfoDialogAsync(string.Format(ResourceExtensions.GetLocalized("ComAddinDisabledXylonaCall")), "OK", "LANRAVAN.starlight+");
                    return;
                }
            }

            // The theme's FileName serves both as the document path written into the launcher file
            // and as the file whose existence gates starting Excel.
            string key = theme.FileName;

            bool localFile = true;
            bool localMode = true;

            // With localFile and localMode both true, this resolves to LocalDocPath = key,
            // CopyTempFile = false and StartXylona = false.
            var settings = new SerializableXylonaLauncherSettings
            {
                ExcelPath = "",
                UseSLTempFile = true,
                LocalDocPath = (localFile == true) ? key : ((localMode == true) ? key : ""),
                CopyTempFile = (localFile) ? false : true,
                StartXylona = (localFile) ? false : true
            };

            // The ternary only sets a default that the chain below overrides for four theme types.
            // For example, EExternalReport becomes StaticXls here and then Extern, while
            // EInteractiveReportToExcelplus matches no branch and keeps Intern.
            var xylonaType = theme.Type == ELanravanThemeItemType.EExternalReport
                ? EExcelDocOpenType.StaticXls
                : EExcelDocOpenType.Intern;

            if (theme.Type == ELanravanThemeItemType.EInteractiveReport)
                xylonaType = EExcelDocOpenType.Intern;
            else if (theme.Type == ELanravanThemeItemType.EExternalReport)
                xylonaType = EExcelDocOpenType.Extern;
            else if (theme.Type == ELanravanThemeItemType.EXlsStaticStative)
                xylonaType = EExcelDocOpenType.Intern;
            else if (theme.Type == ELanravanThemeItemType.ExcelTable)
                xylonaType = EExcelDocOpenType.Extern;

            var xylonaLauncher = new XylonaLauncher(settings);

            ExtendedUserInfos extendedUserInfos = rtWcfConnector?.ExtendedUserInfos;
            // Without a connector the flag is false and serverURL ends up empty; with
            // UseSLPlusProtocol set, the net.tcp URL is also left out, so the launcher file gets
            // an empty server URL.
            bool useSLPlusProtocol = rtWcfConnector != null && rtWcfConnector.StarGenSettings.UseSLPlusProtocol;
            string serverURL = (!string.IsNullOrEmpty(rtWcfConnector?.NetTcpServerUrl)) && (!useSLPlusProtocol) ? rtWcfConnector.NetTcpServerUrl : "";
            // rtWcfConnector.User is read with a null check, as the lines above allow a null
            // connector.
            var writeXylonaTask = xylonaLauncher.WriteXylonaFile(xylonaType, theme, extendedUserInfos, key, rtWcfConnector?.User, "", "", serverURL);
            
            // Blocks until the launcher write finishes, so the launcher file exists before Excel
            // is started below.
            var xylonaResultTask = writeXylonaTask.Result;

            // This path passes the ad hoc config's ExcelPath straight to GetExcelPath as the user
            // path.
            var excelPath = Settings?.ExcelPath;
            
            var rtWcfConXylonaPath = rtWcfConnector?.StarGenSettings?.XylonaPath;


            // Passing true lets GetExcelPath ask the user to locate excel.exe when none is found;
            // a null or empty result skips starting Excel.
            var excelexe = GetExcelPath(true, rtWcfConXylonaPath, excelPath);

            // A missing theme file ends the call with the localized FileNotFound message formatted
            // with the theme caption; the launcher file has already been written by then.
            if (!File.Exists(key))
            {
                CommonControlsStaticInstances.Container.Resolve<IDialogService>().ShowInfoDialogAsync(string.Format(ResourceExtensions.GetLocalized("FileNotFound"), theme.Caption), "OK", "LANRAVAN.starlight+");

                return;
            }

            if (!string.IsNullOrEmpty(excelexe))
            {
                var parameterText =  XylonaLauncher.XylonaArguments();

                if (File.Exists(excelexe))
                {
                    try
                    {
                        Process p = new Process();
                        p.StartInfo.FileName = excelexe;

                        // With StartXylonaWithSheetInParameter, the quoted theme file comes before
                        // the launcher arguments; a key of report.xlsx gives ` "report.xlsx" `
                        // followed by the argument text. Otherwise Excel receives only the
                        // launcher arguments.
                        if (rtWcfConnector?.StarGenSettings != null &&
                            rtWcfConnector.StarGenSettings.StartXylonaWithSheetInParameter)
                        {
                            p.StartInfo.Arguments = " \"" + key + "\" " + parameterText;
                        }
                        else
                        {
                            p.StartInfo.Arguments = " " + parameterText;
                        }

                        p.Start();
                    }
                    catch (Exception e)
                    {
                        // Failures to start Excel go to debug output and do not reach the caller.
                        GeneralControlsHelper.WriteToDebug(e);
                    }
                }
            }
        }

        /// <summary>
        /// Requests a dynamic Excel export from the server and hands the returned workbook bytes to
        /// saveDynamicXlsExport. Returns null only when a non-static export fails the add-in
        /// checks. Otherwise it returns the built ServerAction, even when no server call was made
        /// or no data came back.
        /// </summary>
        public static async Task<ServerAction> CreateXls(IWcfConnector wcfConnector, object sender, ServerAction actionIn, bool dothread, bool resetbusy, bool staticIn = false, bool allTablesFromPageIn = false, bool ultimateTablesIn = false, bool allTables = false, bool inworksheets = false, bool calledFromAdhoc = true)
        {
            if (!staticIn)
            {
                if (!IsComAddInRegistered())
                {
                    CommonControlsStaticInstances.Container.Resolve<IDialogService>().ShowInfoDialogAsync(string.Format(ResourceExtensions.GetLocalized("ComAddInNotRegistered")), "OK", "LANRAVAN.starlight+");
                    return null;
                }

                if (GetComAddInStatus())
                {
                    CommonControlsStaticInstances.Container.Resolve<IDialogService>().ShowInfoDialogAsync(string.Format(ResourceExtensions.GetLocalized("ComAddinDisabledXylonaCall")), "OK", "LANRAVAN.starlight+");
                    return null;
                }
            }

            // The target result comes from the sender itself or, for a view control, from its
            // ActualAllPowerResult; without one, no server request is sent.
            AllPowerResult allPowerResultIn = sender as AllPowerResult;
            if (allPowerResultIn == null && sender is IViewControl vw)
                allPowerResultIn = vw.ActualAllPowerResult;

            string staticString = "";
            string sep = ListSeparator();
            if (String.IsNullOrEmpty(sep))
                sep = ";";

            // Drilldown comes from actionIn's BoolParam1, and inworksheets maps to IntParam 1 or
            // 0. actionIn's ObjectUid is kept only when no AllPowerResult was found.
            var serveraction = new ServerAction()
            {
                ActionType = EActionType.EExecuteXlsExport,
                BoolParam1 = actionIn is null ? false : actionIn.BoolParam1, //drilldownIn,
                BoolParam2 = allTablesFromPageIn,
                StringParam1 = staticString,
                StringParam2 = sep,
                BoolParam3 = staticIn,
                IntParam = inworksheets ? 1 : 0,
                ObjectUid = (actionIn != null && allPowerResultIn == null) ? actionIn.ObjectUid : ""
            };

            // When an AllPowerResult exists, the UID was left empty above, so it is filled with
            // the active control ID.
            if (String.IsNullOrWhiteSpace(serveraction.ObjectUid) && allPowerResultIn != null)
                serveraction.ObjectUid = allPowerResultIn.ActiveAllPowerControlID;

            if (allPowerResultIn != null)
            {
                // The reply carries the workbook in Data, a password in StringResult and a server
                // name path in StringResult2, which are passed on as cryptpw and server.
                ServerData result = await wcfConnector.GetServerDataByServerActionAsync(serveraction);
                if (result != null)
                {
                    if (result.Data != null)
                    {
                        byte[] xlsm = result.Data;
                        string cryptPW = result.StringResult;
                        string serverNamePath = result.StringResult2;
                        bool useSLPlusProtocol = wcfConnector.StarGenSettings.UseSLPlusProtocol;
                        string serverURL = ((!string.IsNullOrEmpty(wcfConnector.NetTcpServerUrl)) && (!useSLPlusProtocol)) ? wcfConnector.NetTcpServerUrl : "";

                        // The drilldown flag fills saveDynamicXlsExport's isStaticInParam slot.
                        // calledFromAdhoc chooses between a temp-folder name and a save-dialog
                        // name, and staticIn becomes isStaticIn.
                        if (xlsm != null)
                        {
                            // Without actionIn, the action type of the built export request is used.
                            await saveDynamicXlsExport(wcfConnector, xlsm, cryptPW, serverNamePath, serverURL, serveraction.BoolParam1, calledFromAdhoc, serveraction.BoolParam3, actionIn?.ActionType ?? serveraction.ActionType);
                        }
                    }
                    else if (result.ErrorList != null)
                    {
                        // Server error strings are only logged, and only when no data came back;
                        // the user sees no dialog for them.
                        foreach (string item in result.ErrorList)
                        {
                            Logger.LogError(item);
                        }
                    }
                }
            }

            return serveraction;
        }

        /// <summary>
        /// Writes the workbook bytes to a file, writes the launcher file for it and starts Excel.
        /// The result is false on every exit, so it does not tell callers whether Excel was
        /// started; exceptions are logged, not rethrown.
        /// </summary>
        public static async Task<bool> saveDynamicXlsExport(IWcfConnector wcfConnector, byte[] xlssheet, string cryptpw, string server, string serverurl, bool isStaticInParam, bool calledFromAdHocIn = false, bool isStaticIn = false, EActionType eActionType = EActionType.ExportTableExcelCopy)
        {
            if (!isStaticIn)
            {
                if (!IsComAddInRegistered())
                {
                    CommonControlsStaticInstances.Container.Resolve<IDialogService>().ShowInfoDialogAsync(string.Format(ResourceExtensions.GetLocalized("ComAddInNotRegistered")), "OK", "LANRAVAN.starlight+");
                    return false;
                }

                if (GetComAddInStatus())
                {
                    CommonControlsStaticInstances.Container.Resolve<IDialogService>().ShowInfoDialogAsync(string.Format(ResourceExtensions.GetLocalized("ComAddinDisabledXylonaCall")), "OK", "LANRAVAN.starlight+");
                    return false;
                }
            }

            try
            {
                #region Create Temp Xls File in TempDirectory
                string tempPath = Path.GetTempPath();
                // Ad hoc calls get a free MappeN.xlsx name inside the temp folder. Runtime calls
                // get a full path from a save dialog, or an empty string when the user cancels,
                // which ends the export here.
                string tempFileName = calledFromAdHocIn ? findValidFilename() : FindValidFilenameRuntime();
                if(string.IsNullOrWhiteSpace(tempFileName))
                    return false;

                // Only the ad hoc name needs the temp folder prepended, since the dialog already
                // returns a full path.
                string fullFilePath = calledFromAdHocIn ? Path.Combine(tempPath, tempFileName) : tempFileName;

                try
                {
                    // FileMode.Create replaces the placeholder text that the name helpers wrote
                    // into the file with the workbook bytes.
                    using (FileStream fs = new FileStream(fullFilePath, FileMode.Create, FileAccess.Write))
                    {
                        fs.Write(xlssheet, 0, xlssheet.Length);

                        // Static exports point the launcher at the file with copying and starting
                        // off. Non-static ad hoc exports point at the file with both on, and
                        // non-static runtime exports leave LocalDocPath empty.
                        var settings = new SerializableXylonaLauncherSettings
                        {
                            ExcelPath = "",
                            UseSLTempFile = true,
                            LocalDocPath = isStaticIn ? fullFilePath : (calledFromAdHocIn ? fullFilePath : ""),
                            CopyTempFile = (isStaticIn) ? false : true,
                            StartXylona = (isStaticIn) ? false : true
                        };

                        var xylonaType = isStaticIn
                            ? EExcelDocOpenType.StaticXls
                            : EExcelDocOpenType.Intern;

                        // A connector URL ending in service.svc (case-insensitive) replaces
                        // serverurl outright. Otherwise a serverurl on localhost takes the
                        // connector's host when that host is not localhost, keeping scheme, port
                        // and path. So a localhost net.tcp URL on port 8000 becomes the same URL
                        // on the connector's host.
                        if (wcfConnector.ServerUrl.ToLower().EndsWith("service.svc"))
                        {
                            serverurl = wcfConnector.ServerUrl;
                        }
                        else if (!string.IsNullOrEmpty(serverurl))
                        {
                            var urlBuilder = new UriBuilder(serverurl);

                            if (urlBuilder.Host.Equals("localhost", StringComparison.OrdinalIgnoreCase))
                            {
                                var wcfBuilder = new UriBuilder(wcfConnector.ServerUrl);

                                if (!wcfBuilder.Host.Equals("localhost", StringComparison.OrdinalIgnoreCase))
                                {
                                    urlBuilder.Host = wcfBuilder.Host;
                                    serverurl = urlBuilder.ToString();
                                }
                            }
                        }

                        var xylonaLauncher = new XylonaLauncher(settings);
                        ExtendedUserInfos extendedUserInfos = wcfConnector.ExtendedUserInfos;
                        // The launcher gets no theme here, only the written file path, the
                        // connector's user and the adjusted server URL; Excel is started only when
                        // this write reports success.
                        bool writeSuccess = await xylonaLauncher.WriteXylonaFile(xylonaType, null, extendedUserInfos, fullFilePath, wcfConnector.User, "", "", serverurl);

                        if (writeSuccess)
                        {
                            var parameterText = XylonaLauncher.XylonaArguments();

                            // DefaultExcelPath takes precedence over the ad hoc config path as the
                            // user path for GetExcelPath.
                            var excelPath = String.IsNullOrEmpty(DefaultExcelPath)
                                ? Settings?.ExcelPath
                                : DefaultExcelPath;

                            var rtWcfConXylonaPath = wcfConnector.StarGenSettings?.XylonaPath;


                            var excelexe = GetExcelPath(true, rtWcfConXylonaPath, excelPath);

                            // With the default eActionType of ExportTableExcelCopy, Excel is not
                            // started: the file stays written and the method returns. CreateXls
                            // passes actionIn's type or EExecuteXlsExport.
                            if (string.IsNullOrEmpty(excelexe) || eActionType == EActionType.ExportTableExcelCopy)
                            {
                                return false;
                            }

                            // A static export opens the written file directly in Excel. Otherwise
                            // the launcher settings are written, and Excel starts with the
                            // launcher arguments alone, only when that write returns a non-null
                            // result.
                            if (isStaticIn)
                            {
                                Process excelProcess = new Process
                                {
                                    StartInfo =
                                    {
                                        FileName = excelexe,
                                        Arguments = " \"" + fullFilePath + "\" "
                                    }
                                };
                                excelProcess.Start();
                            }
                            else
                            {
                                var writeXylonaTask = await xylonaLauncher.Write(settings);

                                if (writeXylonaTask != null)
                                {
                                    Process excelProcess = new Process
                                    {
                                        StartInfo =
                                        {
                                            FileName = excelexe,
                                            Arguments = " " + parameterText
                                        }
                                    };

                                    excelProcess.Start();
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // Errors from writing the file, the launcher or starting Excel are logged by
                    // message only. The outer handler catches earlier failures, such as from the
                    // file name helpers, and logs the whole exception.
                    Logger.Log(e.Message);
                }
                #endregion
            }
            catch (Exception exc)
            {
                Logger.Log(exc);
            }

            return false;
        }

        /// <summary>
        /// Finds excel.exe by checking, in order, the user path, the global path and a fixed list
        /// of Office install folders, and returns the first that exists. If none exists and message
        /// is true, it asks the user to browse for EXCEL.EXE and saves a valid choice as the ad hoc
        /// config's ExcelPath. Returns null when nothing is found or chosen.
        /// </summary>
        public static string GetExcelPath(bool message, string globalExcelPath = "", string userExcelPath = "") // get excel.exe
        {
            bool success = true;
            string excelPath = "";

            if (!string.IsNullOrEmpty(userExcelPath))
            {
                excelPath = userExcelPath;

                if (File.Exists(excelPath))
                    return excelPath;
            }

            if (!string.IsNullOrEmpty(globalExcelPath) && File.Exists(globalExcelPath))
            {
                return globalExcelPath;
            }

            // The candidates run from the Office15 and Office16 root folders through the older
            // per-version folders under both Program Files roots, plus one path on drive D; the
            // first existing one ends the search.
            excelPath = @"C:\Program Files\Microsoft Office\root\Office15\excel.exe";
            if (!File.Exists(excelPath))
            {
                excelPath = @"C:\Program Files (x86)\Microsoft Office\root\Office15\excel.exe";
                if (!File.Exists(excelPath))
                {
                    excelPath = @"C:\Program Files\Microsoft Office\root\Office16\excel.exe"; // Office 16
                    if (!File.Exists(excelPath))
                    {
                        excelPath = @"C:\Program Files (x86)\Microsoft Office\root\Office16\excel.exe";
                        if (!File.Exists(excelPath))
                        {
                            excelPath = @"C:\Program Files (x86)\Microsoft Office\Office16\excel.exe";
                            if (!File.Exists(excelPath))
                            {
                                excelPath = @"D:\Program Files (x86)\Microsoft Office\Office16\excel.exe";
                                if (!File.Exists(excelPath))
                                {
                                    excelPath = @"C:\Program Files (x86)\Microsoft Office\Office15\excel.exe";
                                    if (!File.Exists(excelPath))
                                    {
                                        excelPath = @"C:\Program Files (x86)\Microsoft Office\Office14\excel.exe";
                                        if (!File.Exists(excelPath))
                                        {
                                            excelPath = @"C:\Program Files (x86)\Microsoft Office\Office13\excel.exe";
                                            if (!File.Exists(excelPath))
                                            {
                                                excelPath = @"C:\Program Files (x86)\Microsoft Office\Office12\excel.exe";
                                                if (!File.Exists(excelPath))
                                                {
                                                    excelPath = @"C:\Program Files\Microsoft Office\Office16\excel.exe";
                                                    if (!File.Exists(excelPath))
                                                    {
                                                        excelPath = @"C:\Program Files\Microsoft Office\Office15\excel.exe";
                                                        if (!File.Exists(excelPath))
                                                        {
                                                            excelPath = @"C:\Program Files\Microsoft Office\Office14\excel.exe";
                                                            if (!File.Exists(excelPath))
                                                            {
                                                                // When no fixed candidate exists, the user path is
                                                                // tried once more; success stays true only if that
                                                                // file exists now.
                                                                if (!string.IsNullOrEmpty(userExcelPath))
                                                                {
                                                                    excelPath = userExcelPath;
                                                                    if (!File.Exists(excelPath))
                                                                        success = false;
                                                                }
                                                                else
                                                                    success = false;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }


            if (success)
                return excelPath;

            if (message)
            {
                ResourceExtensions.GetLocalized("NoExcelFound");
                var dialogService = WcfStaticInstances.Container.Resolve<IDialogService>();
                // Waits synchronously for the OK/Cancel warning dialog; any result other than OK
                // leads to the null return.
                var dlgResult = dialogService.ShowDialogWithResultAsync(
                    new DialogPar
                    {
                        Content = ResourceExtensions.GetLocalized("NoExcelFound") +
                                  "\n\n" + ResourceExtensions.GetLocalized("SearchExcelManual"),
                        DialogType = DialogType.OKCancel,
                        DialogIcon = DialogIcon.Warning,
                        CanMaximize = false,
                        CanDownSize = false
                    }).ConfigureAwait(true).GetAwaiter().GetResult();

                if (dlgResult == DialogResult.OK)
                {
                    OpenFileDialog dlgOpenFile = new OpenFileDialog
                    {
                        Filter = "EXCEL.EXE (*.exe)|*.exe"
                    };

                    if (dlgOpenFile.ShowDialog() == true)
                    {
                        // The chosen file must end in EXCEL.EXE regardless of case. Any other file
                        // only brings up the localized noexcelfile message naming it, and null is
                        // returned, as it is when the file dialog is cancelled.
                        if (dlgOpenFile.FileName.ToUpper().EndsWith("EXCEL.EXE"))
                        {
                            excelPath = dlgOpenFile.FileName;

                            var configService = CommonControlsStaticInstances.Container.Resolve<IAdhocConfigService>();
                            AdhocConfigModel configmodel = configService.Read(false, false);

                            // Once saved, the choice is what StartXylona and saveDynamicXlsExport
                            // read from Settings.ExcelPath and pass as userExcelPath, so the first
                            // check returns it.
                            configmodel.ExcelPath = excelPath;
                            configService.Write(configmodel, false);

                            return excelPath;
                        }

                        if (!dlgOpenFile.FileName.ToUpper().EndsWith("EXCEL.EXE"))
                        {
                            string msg = string.Format(ResourceExtensions.GetLocalized("noexcelfile"),
                                dlgOpenFile.FileName);
                            dialogService.ShowInfoDialogAsync(msg, "OK", "LANRAVAN.starlight+", 500, 300, false);
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Finds the first MappeN.xlsx in the temp folder that does not exist yet, counting N from
        /// 1, and creates it with placeholder text before the workbook is written over it. With
        /// Mappe1.xlsx and Mappe2.xlsx present, it returns Mappe3.xlsx. The result is a bare file
        /// name that the caller combines with the temp path.
        /// </summary>
        private static string findValidFilename()
        {
            string pattern = "Mappe{0}.xlsx";

            string fileName = "";
            int count = 1;

            bool foundFilename = false;
            do
            {
                try
                {
                    do
                    {
                        fileName = string.Format(pattern, count);

                        // Path.GetTempPath ends with a directory separator, so plain concatenation
                        // forms a full path.
                        if (File.Exists(Path.GetTempPath() + fileName))
                            ++count;
                        else
                            foundFilename = true;
                    }
                    while (!foundFilename);

                    using (FileStream fs = File.Create(Path.GetTempPath() + fileName))
                    {
                        byte[] info = new UTF8Encoding(true).GetBytes("This is some text in the file.");

                        fs.Write(info, 0, info.Length);
                    }

                    foundFilename = true;
                }
                catch(Exception)
                {
                    ++count;
                }
            }
            while (!foundFilename);

            return fileName;
        }

        /// <summary>
        /// Suggests in a save dialog the first MappeN.xlsx name not found relative to the current
        /// directory, then creates the chosen file with placeholder text. Returns the chosen full
        /// path, or an empty string when the dialog is cancelled. If creating the file fails, the
        /// error goes to debug output and the path is still returned.
        /// </summary>
        private static string FindValidFilenameRuntime()
        {
            SaveFileDialog dlg = new SaveFileDialog();
            string pattern = "Mappe{0}.xlsx";
            string fileName = "";
            var count = 1;
            fileName = string.Format(pattern, count);


            bool foundFilename = false;
            do
            {
                fileName = string.Format(pattern, count);
                // The name is relative, so this check runs against the process's current working
                // directory, not necessarily the folder the user then picks.
                if (File.Exists(fileName))
                    ++count;
                else
                    foundFilename = true;
            }
            while (!foundFilename);

            dlg.FileName = fileName; // Default file name
            dlg.DefaultExt = "xlsx"; // Default file extension
            dlg.Filter = "Excel xlsx | *.xlsx"; // Filter files by extension

            if (dlg.ShowDialog() == true)
            {
                try
                {
                    using (FileStream fs = File.Create(dlg.FileName))
                    {
                        byte[] info = new UTF8Encoding(true).GetBytes("This is some text in the file.");

                        fs.Write(info, 0, info.Length);
                    }
                    foundFilename = true;
                }
                catch (Exception ex)
                {
                    GeneralControlsHelper.WriteToDebugWithoutThrow(ex);
                }
            }
            else
            {
                return string.Empty;
            }

            return dlg.FileName;
        }

        /// <summary>
        /// Sends an Excel export action through the page's BuildActions instead of calling the
        /// server directly; nothing happens when starObjIn or its LanravanObj is null. isXlreportIn
        /// travels in BoolParam1, staticIn in BoolParam3 and the list separator in StringParam2.
        /// </summary>
        public static async Task DoExportXylonaOrXlreport(IStarObj starObjIn, bool isXlreportIn, bool staticIn = false, object sender = null)
        {
            if (starObjIn != null && starObjIn.LanravanObj != null)
            {
                string sep = ListSeparator();
                if (String.IsNullOrEmpty(sep))
                    sep = ";";

                var action = new ServerAction()
                {
                    ActionType = EActionType.EExecuteXlsExport,
                    BoolParam1 = isXlreportIn,
                    BoolParam2 = false,
                    BoolParam3 = staticIn,
                    StringParam1 = "",
                    StringParam2 = sep
                };

                starObjIn.StarMainPageI.BuildActions.ExecuteServerAction(starObjIn, action, sender, action.TargetName, false, false);
            }
        }
    }
}
