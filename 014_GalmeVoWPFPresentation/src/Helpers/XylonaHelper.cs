/*
 * Hands a document request to an external launcher process: it writes a line-oriented
 * configuration file into the temp folder and then starts the resolved executable. CallXylona
 * checks user rights first. It then takes either the static path (WriteXlreportFile plus StartXlr)
 * or the add-in path, which needs a registered and enabled COM add-in before WriteXylonaFile and
 * StartXylona run. Both writers use the same fixed file name under the temp folder, so each call
 * replaces the previous configuration. The executable and launch arguments come from ExcelHelper
 * and XylonaLauncher, and the interface method forwards to the static entry point.
 */
using BelveRio.Helpers;
using CalvoVia.MetaInfos;
using VelnoNia;
using VelnoNia.PresInterfaces;
using System;
using System.Diagnostics;
using System.IO;
using System.Resources;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Localization.Localization;
using GalmeVo.WPF.CommonControls;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.CommonControls.Xylona;
using GalmeVo.WPF.StaticHelpers;
using PrinoVia.Helpers;
using VelnoNia.Factories;
using BelveRio.Infrastructure;
using Unity;
using System.Globalization;
using System.Text;
using System.Windows;
using System.Windows.Threading;
using CalvoVia.Controls;
using BelveRio;
using PrinoVia;
using Syncfusion.Data.Extensions;
using Unity.Lifetime;

namespace GalmeVo.WPF.Presentation.Helpers
{
    public class XylonaHelper : IXylonaHelper
    {
        private const string xylonaExtension = "starxylona";

        private static bool createSlashEParameter = false;

        /// <summary>
        /// Fixed name of the configuration file; both writers append it directly to the temp folder
        /// path.
        /// </summary>
        private const string xlrfile4 = "MIKBISDOC2.XLR-starxylona";

        #region Static Functions
        
        /// <summary>
        /// Entry point for opening a document through the launcher. path is the document path
        /// written into the configuration. Non-empty cryptpw, server and serverurl take precedence
        /// over the main page's values, although the static variant uses only cryptpw. useStatic
        /// selects the xlreport variant.
        /// </summary>
        internal static void CallXylona(IStarObj starObjIn, IStarMainPage starMainPageIn, EExcelDocOpenType docType, string path, string cryptpw, string server, string serverurl, bool useStatic = false, string utfCryptPwIn = null)
        {
            // Users with BlockExcel are stopped with a localized dialog unless they also hold the
            // admin right.
            if (starMainPageIn.UserInfos.BlockExcel && !starMainPageIn.UserInfos.HasSyreVoAdmin)
            {
                var text = ResourceExtensions.GetLocalized("ExcelBlocked");
                starMainPageIn.ShowDialog(text, false);
                return;
            }

            // The static variant skips both add-in checks.
            if (useStatic)
            {
                if (WriteXlreportFile(starObjIn, starMainPageIn, docType, path, cryptpw, server, serverurl))
                {
                    StartXlr(path, starMainPageIn);
                }
            }
            else
            {
                // Without a registered COM add-in nothing is written. The info dialog is not
                // awaited, so the method returns at once.
                if (!ExcelHelper.IsComAddInRegistered())
                {
                    var text = string.Format(ResourceExtensions.GetLocalized("ComAddInNotRegistered"));
                    CommonControlsStaticInstances.Container.Resolve<IDialogService>().ShowInfoDialogAsync(text, "OK", "LANRAVAN.starlight+", 500, 300);
                    return;
                }

                // A true status from GetComAddInStatus is treated as a disabled add-in and also
                // stops the call before any file is written.
                if (ExcelHelper.GetComAddInStatus())
                {
                    var text = string.Format(ResourceExtensions.GetLocalized("ComAddinDisabledXylonaCall"));
                    CommonControlsStaticInstances.Container.Resolve<IDialogService>().ShowInfoDialogAsync(text, "OK", "LANRAVAN.starlight+", 500, 300);
                    return;
                }

                if (WriteXylonaFile(starObjIn, starMainPageIn, docType, path, cryptpw, server, serverurl, utfCryptPwIn))
                {
                    StartXylona(path, starMainPageIn);
                }

            }
        }

        /// <summary>
        /// Starts the given path directly as a process; see StartApplication for why it must name
        /// an executable.
        /// </summary>
        internal static void CallFile(string path)
        {
            StartApplication(path);
        }
        
        /// <summary>
        /// Shared by both writers; a StreamWriter using Encoding.UTF8 on a new file writes a byte
        /// order mark before the first line.
        /// </summary>
        private static readonly Encoding encoding = Encoding.UTF8;

        /// <summary>
        /// Writes the full configuration as one value per line in a fixed order, so adding or
        /// removing a line shifts every later field. FileMode.Create truncates the file even when
        /// starMainPageIn is null, and in that case the file stays empty.
        /// </summary>
        private static bool WriteXylonaFile(IStarObj starObjIn, IStarMainPage starMainPageIn, EExcelDocOpenType docOpenType, string filename, string cryptpw, string server, string serverurl, string utfCryptPwIn) 
        {
            var tempPath = GetTempPath();

            // Path.GetTempPath ends with a separator, so plain concatenation works. If GetTempPath
            // failed and returned an empty string, the file lands in the current working
            // directory.
            string localFullFilename = tempPath + xlrfile4;
            Console.WriteLine("File path: " + localFullFilename);
            using (var stream = new FileStream(localFullFilename, FileMode.Create, FileAccess.Write))
            {
                if (stream != null)
                {
                    if (starMainPageIn != null)
                    {
                        StreamWriter writer = new StreamWriter(stream, encoding);
                        writer.WriteLine("X99B99-SYREVO");

                        // The document open type is written as its integer value, formatted
                        // culture-invariant.
                        writer.WriteLine(((int)docOpenType).ToString(CultureInfo.InvariantCulture));

                        string dbname = "";
                        writer.WriteLine(filename);

                        // The database name prefers the loaded dataset's name, then the caption of
                        // the first metadata database, and otherwise stays empty.
                        if (starObjIn != null && starObjIn.LanravanObj != null && starObjIn.LanravanObj.AllPowerData != null && starObjIn.LanravanObj.AllPowerData.StarDataset != null)
                        {
                            dbname = starObjIn.LanravanObj.AllPowerData.StarDataset.DatabaseName;
                        }
                        else if (starMainPageIn.MetaData != null && starMainPageIn.MetaData.Databases != null && starMainPageIn.MetaData.Databases.Count > 0)
                        {
                            dbname = starMainPageIn.MetaData.Databases[0].Caption;
                        }

                        // The suffix depends only on the type of the first metadata database, so
                        // it is appended even when the name came from the dataset; for example
                        // "Sales" becomes "Sales:NETMIK".
                        if (starMainPageIn.MetaData != null && starMainPageIn.MetaData.Databases != null && starMainPageIn.MetaData.Databases.Count > 0 && starMainPageIn.MetaData.Databases[0].DatabaseType == EStarDatabaseType.NETMIK)
                        {
                            dbname += ":NETMIK";
                        }
                        writer.WriteLine(dbname);

                        string username = starMainPageIn.GetUserName();
                        writer.WriteLine(username);

                        // A non-empty cryptpw argument beats the stored user value. A null result
                        // is written as an empty line, so the line count stays fixed.
                        string pw = !string.IsNullOrEmpty(cryptpw) ? cryptpw : starMainPageIn.UserInfos.Cryptpw;
                        writer.WriteLine(!string.IsNullOrEmpty(pw) ? pw : "");
                        writer.WriteLine("1");

                        // An explicit server beats UserInfos.Server, and the log records which
                        // source was used.
                        if (!string.IsNullOrEmpty(server))
                        {
                            writer.WriteLine(server);
                            Logger.Log("Server 1: " + server);
                        }
                        else
                        {
                            writer.WriteLine(starMainPageIn.UserInfos.Server);
                            Logger.Log("Server 2 (UserInfos): " + starMainPageIn.UserInfos.Server);
                        }

                        // Service URL line: when serverurl is passed and HttpSecure is on, a
                        // non-empty StarSettings.Server replaces it.
                        if (!string.IsNullOrEmpty(serverurl))
                        {
                            if (starMainPageIn.StarSettings.HttpSecure)
                            {
                                if (!string.IsNullOrEmpty(starMainPageIn.StarSettings.Server))
                                {
                                    var tempserverurl = starMainPageIn.StarSettings.Server.ToUpper().EndsWith("TALVETROWCFSERVICE") ? starMainPageIn.StarSettings.Server : string.Format("{0}/Service.svc", starMainPageIn.StarSettings.Server);
                                    writer.WriteLine(tempserverurl);
                                    Logger.Log("Server HTTPS: " + tempserverurl);
                                }
                                else
                                {
                                    writer.WriteLine(serverurl);
                                    Logger.Log("Server a: " + serverurl);
                                }
                            }
                            else
                            {
                                writer.WriteLine(serverurl);
                                Logger.Log("Server b: " + serverurl);
                            }

                        }
                        else
                        {
                            // Without a passed serverurl, the user infos URL is the base.
                            // HttpSecure with a non-empty StarSettings.Server overrides it by the
                            // same suffix rule as above.
                            var tempserverurl = starMainPageIn.UserInfos.ServerUrl;
                            
                            if (!tempserverurl.ToLower().EndsWith("service.svc") && !string.IsNullOrEmpty(serverurl))
                            {

                                var serverurlUriBuilder = new UriBuilder(serverurl);
                                if (serverurlUriBuilder.Host.Equals("localhost", StringComparison.OrdinalIgnoreCase))
                                {
                                    var userInfosUriBuilder = new UriBuilder(starMainPageIn.UserInfos.ServerUrl);
                                    if (!userInfosUriBuilder.Host.Equals("localhost", StringComparison.OrdinalIgnoreCase))
                                    {
                                        serverurlUriBuilder.Host = userInfosUriBuilder.Host;
                                        tempserverurl = serverurlUriBuilder.ToString();
                                    }
                                }

                            }

                            Logger.Log("tempserverurl 2: " + tempserverurl);
                            if (starMainPageIn.StarSettings.HttpSecure)
                            {
                                if(!string.IsNullOrEmpty(starMainPageIn.StarSettings.Server))
                                {
                                    tempserverurl = starMainPageIn.StarSettings.Server.ToUpper().EndsWith("TALVETROWCFSERVICE") ? starMainPageIn.StarSettings.Server : string.Format("{0}/Service.svc", starMainPageIn.StarSettings.Server);
                                    Logger.Log("tempserverurl 2: " + tempserverurl);
                                }
                            }
                            Logger.Log("tempserverurl 3: " + tempserverurl);
                            writer.WriteLine(tempserverurl);
                        }

                        // The theme identity takes four lines: resource ID, numeric type, user and
                        // group. Without a theme, four zeros keep every later line in its
                        // position.
                        if (starObjIn != null && starObjIn.ThemeItem != null)
                        {
                            writer.WriteLine(starObjIn.ThemeItem.ResourceID);
                            writer.WriteLine(((int)starObjIn.ThemeItem.Type).ToString());
                            writer.WriteLine(starObjIn.ThemeItem.UserId);
                            writer.WriteLine(starObjIn.ThemeItem.GroupId);
                        }
                        else
                        {
                            writer.WriteLine("0");
                            writer.WriteLine("0");
                            writer.WriteLine("0");
                            writer.WriteLine("0");
                        }

                        // When no UTF password was passed, a non-empty "pw" entry from the user
                        // data is used instead; otherwise an empty line is written.
                        if(string.IsNullOrEmpty(utfCryptPwIn) && starMainPageIn.UserInfos.UserData != null && starMainPageIn.UserInfos.UserData.ContainsKey("pw"))
                        {
                            var userDataPw = starMainPageIn.UserInfos.UserData["pw"];
                            if(!string.IsNullOrEmpty(userDataPw))
                            {
                                utfCryptPwIn = userDataPw;
                            }
                        }

                        writer.WriteLine(!string.IsNullOrEmpty(utfCryptPwIn) ? utfCryptPwIn : "");

                        // The document path and user name appear a second time, separated by a
                        // blank line.
                        writer.WriteLine(filename);
                        writer.WriteLine("");
                        writer.WriteLine(username);
                        try
                        {
                            /* Change the default excelversion and use Excel2010/XLSX per default rather than Excel2007/XLS */
                            const int ExVersion = 8;
                            writer.WriteLine(ExVersion);
                        }
                        catch (Exception ex)
                        {
                            Logger.Log(ex);
                        }

                        // Trailing fields: five blank lines, a 0 and a final blank line.
                        writer.WriteLine("");
                        writer.WriteLine("");
                        writer.WriteLine("");
                        writer.WriteLine("");
                        writer.WriteLine("");
                        writer.WriteLine("0");
                        writer.WriteLine("");

                        // Closing flushes the writer's buffer and releases the file before the
                        // copy below. Copying earlier could capture a partial file or fail on the
                        // open handle.
                        writer.Close();

                        // back up last export for troubleshooting
                        try
                        {
                            // A copy of the configuration goes to a fixed subfolder of temp and
                            // overwrites the previous copy. Failures here go only to debug output
                            // and do not change the result.
                            var backupPath = Path.Combine(Path.GetTempPath(), "LANRAVAN GmbH", "LanravanXylona");
                            Directory.CreateDirectory(backupPath);
                            File.Copy(localFullFilename, Path.Combine(backupPath, "LastExportConfig.txt"), true);
                            Logger.Log($"Backup of export config file to: {backupPath}");
                        }
                        catch (Exception backupEx)
                        {
                            backupEx.WriteToDebugWithoutThrow();
                        }
                    
                        return true;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the system temp folder. If it cannot be determined, it logs the error and
        /// returns an empty string, which makes callers build a relative path.
        /// </summary>
        public static string GetTempPath()
        {
            string tempPath = "";
            try
            {
                tempPath = Path.GetTempPath();
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }

            return tempPath;
        }
        /// <summary>
        /// Resolves the executable from the configured launcher path and the Excel path setting,
        /// then starts it hidden with arguments from XylonaLauncher; the path parameter is not
        /// used. Nothing starts when no executable is found or the file does not exist, and a
        /// failed start is only written to debug output.
        /// </summary>
        private static void StartXylona(string path, IStarMainPage starMainPage)
        {
            string xylonaPath = starMainPage?.WcfConnector?.StarGenSettings?.XylonaPath;

            string excelPath = ExcelHelper.Settings?.ExcelPath;

            var xylonaExe = ExcelHelper.GetExcelPath(true, xylonaPath, excelPath);

            if (!string.IsNullOrEmpty(xylonaExe))
            {
                var args = XylonaLauncher.XylonaArguments();
                if (File.Exists(xylonaExe))
                {
                    Process xylona = new Process();

                    xylona.StartInfo.FileName = xylonaExe;

                    // With UseShellExecute false the file is started directly rather than through
                    // file associations, which is what lets CreateNoWindow take effect.
                    xylona.StartInfo.UseShellExecute = false;
                    xylona.StartInfo.CreateNoWindow = true;
                    xylona.StartInfo.Arguments = " " + args;
                    try
                    {
                        xylona.Start();
                    }
                    catch (Exception ex)
                    {
                        ex.WriteToDebug();
                    }
                }
            }
        }

        /// <summary>
        /// With UseShellExecute false the name must refer to an executable; a document path fails
        /// to start, and that failure is logged rather than thrown.
        /// </summary>
        private static void StartApplication(string fileNameIn)
        {
            try
            {
                Process process = new Process();
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.FileName = fileNameIn;
                process.StartInfo.CreateNoWindow = true;
                process.Start();
            }
            catch (Exception e)
            {
                Logger.Log(e);
                PresHelper.WriteToDebug(e);

            }
        }

        /// <summary>
        /// Unlike StartXylona, this passes the xlreport path and the configuration file, each
        /// quoted, as its first arguments. A missing xlreport path shows the localized hint instead.
        /// </summary>
        private static void StartXlr(string filename, IStarMainPage starMainPageIn)
        {
            // Used only for the hint text shown when no xlreport path is set.
            var resmngr = new ResourceManager("Lanravan.StarLight.Utils.StringsToTranslateUtils", typeof(XylonaHelper).Assembly);

            string xylonaPath = starMainPageIn?.WcfConnector?.StarGenSettings?.XylonaPath;

            string excelPath = ExcelHelper.Settings?.ExcelPath;

            var xylonaExe = ExcelHelper.GetExcelPath(true, xylonaPath, excelPath);

            if (!string.IsNullOrEmpty(xylonaExe))
            {
                var xlrfilepath = starMainPageIn.StarSettings.UserSettings.XlreportPath;
                if (!string.IsNullOrEmpty(xlrfilepath))
                {
                    // Both paths are quoted so that paths containing spaces stay single arguments,
                    // for example "C:\Tools\report.exe" "C:\Docs\plan".
                    string xlrFilePath = string.Format(@"""{0}"" ""{1}""", xlrfilepath, filename);

                    var args = XylonaLauncher.XylonaArguments();

                    var xylona = new Process
                    {
                        StartInfo =
                        {
                            FileName = xylonaExe,
                            UseShellExecute = false,
                            CreateNoWindow = true,
                            Arguments = " " + xlrFilePath + " " + args
                        }
                    };
                    // Unlike StartXylona, there is no existence check and no try/catch here, so a
                    // failed start propagates to the caller of CallXylona.
                    xylona.Start();
                }
                else
                {
                    var pathXlr = resmngr.GetTs("pathXlr", "Bitte stellen Sie in den 'Benutzereinstellungen' den Pfad für LANRAVAN.xlreport ein.");
                    starMainPageIn.ShowDialog(pathXlr, false);
                }
            }
        }


        /// <summary>
        /// Shorter configuration for the static path, written to the same file name as
        /// WriteXylonaFile. It holds the header, -1 in place of the open type, the document, the
        /// database name without the type suffix, the StarSettings user name, and a password that
        /// falls back to UserInfos.Olappw. No backup copy is made.
        /// </summary>
        private static bool WriteXlreportFile(IStarObj starObjIn, IStarMainPage starMainPageIn, EExcelDocOpenType docOpenType, string filename, string cryptpw, string server, string serverurl)
        {
            using (var stream = new FileStream(GetTempPath() + xlrfile4, FileMode.Create, FileAccess.Write))
            {
                if (stream != null)
                {
                    if (starMainPageIn != null)
                    {
                        StreamWriter writer = new StreamWriter(stream, encoding);
                        writer.WriteLine("X99A99-SYREVO");

                        writer.WriteLine(-1);

                        string dbname = "";
                        writer.WriteLine(filename);

                        if (starObjIn != null && starObjIn.LanravanObj != null && starObjIn.LanravanObj.AllPowerData != null && starObjIn.LanravanObj.AllPowerData.StarDataset != null)
                        {
                            dbname = starObjIn.LanravanObj.AllPowerData.StarDataset.DatabaseName;
                        }
                        else if (starMainPageIn.MetaData != null && starMainPageIn.MetaData.Databases != null && starMainPageIn.MetaData.Databases.Count > 0)
                        {
                            dbname = starMainPageIn.MetaData.Databases[0].Caption;
                        }
                        writer.WriteLine(dbname);
                        string username = starMainPageIn.StarSettings.Name;
                        writer.WriteLine(username);
                        if (!string.IsNullOrEmpty(cryptpw))
                        {
                            writer.WriteLine(cryptpw);
                        }
                        else
                        {
                            writer.WriteLine(starMainPageIn.UserInfos.Olappw);
                        }

                        // A 1 followed by seven 0 lines fills the same seven positions where the
                        // full variant writes server, URL, the four theme values and the UTF
                        // password.
                        writer.WriteLine("1");
                        writer.WriteLine("0");
                        writer.WriteLine("0");
                        writer.WriteLine("0");
                        writer.WriteLine("0");
                        writer.WriteLine("0");
                        writer.WriteLine("0");
                        writer.WriteLine("0");

                        writer.WriteLine(filename);
                        writer.WriteLine("");
                        writer.WriteLine(username);

                        try
                        {
                            /* Change the default excelversion and use Excel2010/XLSX per default rather than Excel2007/XLS */
                            const int ExVersion = 8;
                            writer.WriteLine(ExVersion);
                        }
                        catch (Exception ex)
                        {
                            Logger.Log(ex);
                            PresHelper.WriteToDebug(ex);
                        }

                        // The file ends after two more lines, five fewer than the full variant.
                        writer.WriteLine("0");
                        writer.WriteLine("");

                        writer.Close();

                        return true;
                    }
                }
            }

            return true;
        }

        #endregion

        /// <summary>
        /// Explicit interface implementation, so the helper can be resolved through IXylonaHelper
        /// while internal callers use the static method directly.
        /// </summary>
        void IXylonaHelper.CallXylona(IStarObj starObjIn, IStarMainPage starMainPageIn, EExcelDocOpenType docType, string path, string cryptpw, string server, string serverurl, bool useStatic, string utfCryptPwIn)
        { 
           CallXylona(starObjIn, starMainPageIn, docType, path, cryptpw, server, serverurl, useStatic, utfCryptPwIn);
        }
    }
}
