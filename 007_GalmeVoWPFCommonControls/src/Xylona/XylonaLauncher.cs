/*
 * Writes launch files for an external Xylona process into the temp folder. WriteXylonaFile builds
 * a text file with one value per line from document, user, server and theme data, each value's
 * position fixed by its order. It saves the same UTF-8 content twice: directly in the temp path
 * and again in a subfolder there. Write saves the launcher settings as a small appSettings XML
 * file and returns its path, and XylonaArguments builds the command-line switches. The settings
 * object passed to the constructor is the fallback when Write receives null.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Xml;
using GalmeVo.WPF.Localization;
using VelnoNia.PresInterfaces;
using CalvoVia.MetaInfos;
using CalvoVia.Server;
using CalvoVia.Themes;
using System.Text;
namespace GalmeVo.WPF.CommonControls.Xylona
{
    /// <summary>
    /// Plain settings with public fields; the string paths start empty rather than null, and Write
    /// turns each field into one XML element.
    /// </summary>
    public class SerializableXylonaLauncherSettings
    {
        public bool UseSLTempFile;
        public bool StartXylona;
        public bool StartXlr;
        public bool CopyTempFile;
        public string ExcelPath = "";
        public string LocalDocPath = "";
        public string LanravanXlreportPath = "";
    }

    public class XylonaLauncher
    {
        private SerializableXylonaLauncherSettings settings;

        private const string xylonaExtension = "starxylona";
        private const string xlrfile4 = "MIKBISDOC2.XLR-starxylona";
        /// <summary>
        /// Encoding.UTF8 makes StreamWriter write a byte order mark at the start of each new file.
        /// </summary>
        private static readonly Encoding encoding = Encoding.UTF8;

        /// <summary>
        /// Returns the fixed switches plus an upper-cased language tag when one is set; for example
        /// "de" gives " /XLL /XMSL /LAN:DE", and no language gives just " /XLL /XMSL ".
        /// </summary>
        public static string XylonaArguments()
        {
            string args = " /XLL /XMSL ";
            string sLanguage = LanguageHelper.GetLanguage();
            if (!String.IsNullOrEmpty(sLanguage)) args += "/LAN:" + sLanguage.ToUpper();
            return args;
        }


        public XylonaLauncher(SerializableXylonaLauncherSettings settingsIn)
        {
            settings = settingsIn;
        }

        /// <summary>
        /// Each AppendLine is one line of the file, and the //N markers give the positions of the
        /// first nine. Missing inputs still write a line (empty or "0"), so later values keep their
        /// positions. Returns true once both files are written; I/O errors from the writes
        /// propagate as exceptions.
        /// </summary>
        public async Task<bool> WriteXylonaFile(EExcelDocOpenType docTypeIn, LanravanThemeItem ttiIn, ExtendedUserInfos userInfosIn,
            string filenameIn, string userNameIn, string cryptpwIn, string serverIn, string serverurlIn)
        {
            string tempPath = Path.GetTempPath();
            var content = new StringBuilder();
            content.AppendLine("X99B99-SYREVO"); //0
            content.AppendLine(((int)docTypeIn).ToString()); //1
            content.AppendLine(filenameIn); //2

            string databaseName = "";
            // Only the first database of the user's metadata is used; a MIKREPORT database gets
            // ":NETMIK" appended, so "Sales" becomes "Sales:NETMIK".
            if (userInfosIn != null)
            {
                StarDatabase database = userInfosIn.MetaData.Databases[0];
                if (database != null)
                {
                    databaseName = database.Caption;
                    if (database.DatabaseType == EStarDatabaseType.MIKREPORT) databaseName += ":NETMIK";
                }
            }
            content.AppendLine(databaseName); //3
            content.AppendLine(userNameIn); //4
            // An explicit password argument wins over the one in the user infos. With neither,
            // line 5 is left empty.
            if (!string.IsNullOrEmpty(cryptpwIn))
            {
                content.AppendLine(cryptpwIn); //5
            }
            else if (userInfosIn != null)
            {
                content.AppendLine(userInfosIn.UserInfos.Cryptpw); //5
            }
            else
            {
                content.AppendLine(""); //5
            }

            content.AppendLine("1"); //6
            // Server and URL follow the same precedence as the password: an explicit argument,
            // then the user infos, then an empty line.
            if (!string.IsNullOrEmpty(serverIn))
            {
                content.AppendLine(serverIn); //7
            }
            else if (userInfosIn != null)
            {
                content.AppendLine(userInfosIn.UserInfos.Server); //7
            }
            else
            {
                content.AppendLine(""); //7
            }

            if (!string.IsNullOrEmpty(serverurlIn))
            {
                content.AppendLine(serverurlIn); //8
            }
            else if (userInfosIn != null)
            {
                // The IIS URL is preferred; the plain ServerUrl is used only when the IIS URL is
                // empty.
                string sUrl = userInfosIn.UserInfos.ServerUrlIis;
                if (!string.IsNullOrEmpty(sUrl))
                {
                    content.AppendLine(sUrl); //8
                }
                else
                {
                    string sUrlnr = userInfosIn.UserInfos.ServerUrl;
                    // A URL that does not start with "http" is wrapped unless it already starts
                    // with "net" and ends with the service name. For example "host:808" becomes
                    // "net.host:808/talvetrowcf/talvetrowcfservice".
                    if (!sUrlnr.StartsWith("http", StringComparison.InvariantCultureIgnoreCase))
                    {
                        if (!sUrlnr.StartsWith("net") || !sUrlnr.EndsWith("talvetrowcfservice"))
                        {
                            sUrlnr = String.Format("net.{0}/talvetrowcf/talvetrowcfservice",
                                userInfosIn.UserInfos.ServerUrl);
                        }
                    }

                    content.AppendLine(sUrlnr); //8
                }
            }
            else
            {
                content.AppendLine(""); //8
            }

            // The next four values are the theme item's resource, numeric type, user and group, or
            // four zeros when there is no theme item.
            if (ttiIn != null)
            {
                content.AppendLine(ttiIn.ResourceID);
                content.AppendLine(((int)ttiIn.Type).ToString());
                content.AppendLine(ttiIn.UserId);
                content.AppendLine(ttiIn.GroupId);
            }
            else
            {
                content.AppendLine("0");
                content.AppendLine("0");
                content.AppendLine("0");
                content.AppendLine("0");
            }

            // The password value defaults to "0" and is replaced only by a non-empty "pw" entry in
            // the user data.
            string passwort = "0";

            if (userInfosIn?.UserInfos?.UserData != null)
                if (userInfosIn.UserInfos.UserData.ContainsKey("pw"))
                {
                    string pw = userInfosIn.UserInfos.UserData["pw"];
                    if (!string.IsNullOrEmpty(pw)) passwort = pw;
                }

            content.AppendLine(!string.IsNullOrEmpty(passwort) ? passwort : "");


            // A file name takes priority. With only a theme item "-" is written, and with neither
            // an empty line is written.
            if (!string.IsNullOrEmpty(filenameIn))
            {
                content.AppendLine(filenameIn);
            }
            else if (ttiIn != null)
            {
                content.AppendLine("-");
            }
            else
            {
                content.AppendLine("");
            }

            // An empty line, the user name again and the numeric doc importance follow.
            content.AppendLine("");
            content.AppendLine(userNameIn);
            try
            {
                const int imp = (int)EImportance.doc;
                content.AppendLine(imp.ToString());
            }
            catch (Exception)
            {
                // ignored
            }

            // A second theme block of six values follows: resource, type, user, group, a constant
            // 0 and a read-only flag that is 1 only for Reports rights. Without a theme item, six
            // empty lines keep the count.
            if (ttiIn != null)
            {
                content.AppendLine(ttiIn.ResourceID);
                content.AppendLine(((int)ttiIn.Type).ToString());
                content.AppendLine(ttiIn.UserId);
                content.AppendLine(ttiIn.GroupId);
                content.AppendLine("0");
                var readonlyInt = ttiIn.UserRights == EStarUserRights.Reports ? 1 : 0;
                content.AppendLine(readonlyInt.ToString());
            }
            else
            {
                content.AppendLine("");
                content.AppendLine("");
                content.AppendLine("");
                content.AppendLine("");
                content.AppendLine("");
                content.AppendLine("");
            }

            // A trailing empty line ends the content.
            content.AppendLine("");

            // Write to local tmp
            string fullpath = Path.Combine(tempPath, xlrfile4);
            // FileMode.Create replaces any earlier file of the same name, so each call leaves only
            // the latest content.
            using (FileStream fs = new FileStream(fullpath, FileMode.Create))
            {
                using StreamWriter outputFile = new StreamWriter(fs, encoding);
                await outputFile.WriteAsync(content.ToString());
            }

            // Write to a subfolder of the temp path
            string path = Path.Combine(Path.GetTempPath(), "LANRAVAN GmbH", "LanravanXylona");
            // CreateDirectory also creates any missing parent folders; the Exists check only skips
            // the call.
            if (!Directory.Exists(path)) Directory.CreateDirectory(path);
            fullpath = Path.Combine(path, xlrfile4);

            using (FileStream fs = new FileStream(fullpath, FileMode.Create))
            {
                using StreamWriter outputFile = new StreamWriter(fs, encoding);
                await outputFile.WriteAsync(content.ToString());
            }

            return true;
        }


        /// <summary>
        /// Uses the argument when given, otherwise the constructor settings, and returns null when
        /// both are null. Produces configuration/appSettings with one child element per setting,
        /// e.g. &lt;StartXylona&gt;True&lt;/StartXylona&gt;; booleans are written as "True" or
        /// "False" and null paths as empty text. The file start.xylona in the temp path is
        /// overwritten on each call, and its full path is returned.
        /// </summary>
        public async Task<string> Write(SerializableXylonaLauncherSettings settingsIn)
        {
            SerializableXylonaLauncherSettings setting = settingsIn ?? settings;
            if (setting != null)
            {
                XmlDocument xDoc = new XmlDocument();
                XmlElement xRoot = xDoc.CreateElement("configuration");
                xDoc.AppendChild(xRoot);

                XmlElement appSettings = xDoc.CreateElement("appSettings");
                xRoot.AppendChild(appSettings);

                XmlElement pathNode = xDoc.CreateElement("ExcelPath");
                pathNode.InnerText = setting.ExcelPath ?? "";
                appSettings.AppendChild(pathNode);

                pathNode = xDoc.CreateElement("LocalDocPath");
                pathNode.InnerText = setting.LocalDocPath ?? "";
                appSettings.AppendChild(pathNode);

                pathNode = xDoc.CreateElement("UseSLTempFile");
                pathNode.InnerText = setting.UseSLTempFile ? "True" : "False";

                appSettings.AppendChild(pathNode);
                pathNode = xDoc.CreateElement("StartXylona");
                pathNode.InnerText = setting.StartXylona ? "True" : "False";
                appSettings.AppendChild(pathNode);
                pathNode = xDoc.CreateElement("StartXlr");
                pathNode.InnerText = setting.StartXlr ? "True" : "False";
                appSettings.AppendChild(pathNode);
                pathNode = xDoc.CreateElement("CopyTempFile");
                pathNode.InnerText = setting.CopyTempFile ? "True" : "False";
                appSettings.AppendChild(pathNode);
                pathNode = xDoc.CreateElement("LanravanXlreportPath");
                pathNode.InnerText = setting.LanravanXlreportPath ?? "";
                appSettings.AppendChild(pathNode);

                string dp = Path.Combine(Path.GetTempPath(), "start.xylona");

                // Close flushes the writer, so the file is complete only after that call.
                XmlWriter writer = XmlWriter.Create(dp);
                xDoc.Save(writer);
                writer.Close();
                

                return dp;
            }

            return null;
        }

    
    }
}
