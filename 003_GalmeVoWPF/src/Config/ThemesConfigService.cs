/*
 * Loads and saves a ThemesConfigModel as XML files in a per-user application data folder and keeps
 * the last model read or written in one cache field. Unless forced, each Read overload returns the
 * cache. Otherwise it first tries to download the file through RepositoryFileHelper, then
 * deserializes the local file, and falls back to a new model on failure. The Write overloads
 * serialize to a local file and can upload it afterwards. Repository calls are async methods run
 * synchronously, and file access is serialized by one lock object.
 */
using log4net;
using GalmeVo.WPF.Helpers;
using GalmeVo.WPF.Wiring;
using BelveRio.Infrastructure;
using BelveRio.Models;
using VelnoNia;
using PrinoVia.Helpers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Xml.Serialization;
using PrinoVia;
using Unity;

namespace GalmeVo.WPF.Config
{
    /// <summary>
    /// Persistence class for themesData objects.
    /// </summary>
    public class ThemesConfigService : IThemesConfigService
    {
        /// <summary>
        /// Backing field that is reassigned on every read of AppDataLanravanFolderPath; nothing
        /// else reads it.
        /// </summary>
        private string _appDataLanravanFolderPath = null;
        /// <summary>
        /// Guards file reads and writes. C# lock is re-entrant on the same thread, so Read calling
        /// Write, and the named Read calling the other Read, do not deadlock while the lock is
        /// held.
        /// </summary>
        private readonly object _lockTheme = new object();
        /// <summary>
        /// Default local file name, used whenever no name or a null name is given.
        /// </summary>
        private const string FileName = "Themes.cfg";
        /// <summary>
        /// Single cache shared by both Read and both Write overloads whatever the file name; every
        /// Write replaces it before saving.
        /// </summary>
        private ThemesConfigModel themesConfigModel = null;
        /// <summary>
        /// Sent with every repository request. The upload path resolves it only while it is null,
        /// and the download path refreshes it on each call.
        /// </summary>
        private string UserId = null;

        #region public methods
        /// <summary>Reads the from file.</summary>
        /// <returns>The saved themesData, or a new one if none could be read.</returns>
        public ThemesConfigModel Read(bool forceReadIn = false, bool skipRepositoryIn = false)
        {
            // Returns the cached model without touching disk unless forced, even if that model was
            // last read or written for a different file name.
            if (themesConfigModel != null && forceReadIn == false)
                return themesConfigModel;

            ThemesConfigModel themesConfigModelReturn = null;

            try
            {
                lock (_lockTheme)
                {
                    // Download errors are only logged, so the local file is then used as it
                    // stands.
                    if (!skipRepositoryIn)
                    {
                        try
                        {
                            GetFileFromRepository(null);
                        }
                        catch (Exception ex)
                        {
                            Logger.LogError(ex);
                        }
                    }

                    // Existing files shorter than 250 bytes are flagged and take the same branch
                    // as a missing file, where any model they yield is written back and uploaded.
                    string filePath = Path.Combine(this.AppDataLanravanFolderPath, FileName);
                    FileInfo fileInfo = new FileInfo(filePath);
                    bool isIllegal = false;
                    if ((null != fileInfo) && fileInfo.Exists && (fileInfo.Length < 250))
                    {
                        isIllegal = true;
                    }

                    if (!File.Exists(filePath) || isIllegal)
                    {
                        using (FileStream fs = new FileStream(filePath, FileMode.OpenOrCreate))
                        {
                            try
                            {
                                XmlSerializer reader = new XmlSerializer(typeof(ThemesConfigModel));
                                themesConfigModelReturn = (ThemesConfigModel) reader.Deserialize(fs);
                            }
                            catch (Exception ex)
                            {
                                Logger.LogError(ex);
                            }
                        }

                        if (themesConfigModelReturn != null)
                        {
                            this.Write(themesConfigModelReturn, true); 
                        }
                    }
                    else
                    {
                        // Normal path: a parse error is logged and leaves the result null.
                        using (FileStream fs = new FileStream(filePath, FileMode.OpenOrCreate))
                        {
                            try
                            {
                                XmlSerializer reader = new XmlSerializer(typeof(ThemesConfigModel));
                                themesConfigModelReturn = (ThemesConfigModel) reader.Deserialize(fs);
                            }
                            catch (Exception ex)
                            {
                                Logger.LogError(ex);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            // Any failure ends here with a fresh default model, which is cached as well, so
            // unforced reads keep returning it until a forced read succeeds.
            if (themesConfigModelReturn == null)
            {
                themesConfigModelReturn = new ThemesConfigModel();
            }

            this.themesConfigModel = themesConfigModelReturn;
            return themesConfigModelReturn;
        }

        /// <summary>Writes the file with the provided themesData.</summary>
        public string Write(ThemesConfigModel themesConfigModelIn, bool saveToRepositoryIn)
        {
            // Returns an empty string on success. Serialization and upload errors are only logged,
            // so only exceptions outside the inner try, such as failing to create the folder,
            // produce a message.
            string ret = "";
            
            // The cache is updated before saving, so it holds the new model even if the file write
            // fails.
            this.themesConfigModel = themesConfigModelIn;
            
            try
            {
                lock (_lockTheme)
                {
                    var writer = new System.Xml.Serialization.XmlSerializer(typeof(ThemesConfigModel));
                    var filePath = Path.Combine(this.AppDataLanravanFolderPath, FileName);
                    if (!Directory.Exists(AppDataLanravanFolderPath))
                    {
                        Directory.CreateDirectory(AppDataLanravanFolderPath);
                    }

                    try
                    {
                        // FileMode.Create truncates any existing file before serializing.
                        using (FileStream file = new FileStream(filePath, FileMode.Create))
                        {
                            writer.Serialize(file, themesConfigModel);
                        }
                        // The upload runs synchronously while the lock is still held.
                        if (saveToRepositoryIn)
                        {
                            string.IsNullOrEmpty(this.SendFileToRepository(null));
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.LogError(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                ret = ex.Message;
            }
            return ret;
        }

        public string ThemesFileConfigPath { get; set; }
        #endregion public methods

        #region public methods (in memory file)
        /// <summary>
        /// Follows the same cache rules as the parameterless Read, but the path comes from
        /// FullFilename, and a missing file can be seeded from the default file.
        /// </summary>
        public ThemesConfigModel Read(string filenameIn, bool forceReadIn = false, bool skipRepositoryIn = false)
        {
            if (themesConfigModel != null && forceReadIn == false)
                return themesConfigModel;

            ThemesConfigModel themesConfigModelReturn = null;

            try
            {
                lock (_lockTheme)
                {
                    if (!skipRepositoryIn)
                    {
                        try
                        {
                            GetFileFromRepository(filenameIn);
                        }
                        catch (Exception ex)
                        {
                            Logger.LogError(ex);
                        }
                    }

                    string filePath = FullFilename(filenameIn);

                    // For a missing file, OpenOrCreate creates it empty. Deserializing that fails,
                    // and the catch then creates an empty file under the name with spaces removed.
                    if (!File.Exists(filePath)) 
                    {
                        using (FileStream fs = new FileStream(filePath, FileMode.OpenOrCreate))
                        {
                            try
                            {
                                XmlSerializer reader = new XmlSerializer(typeof(ThemesConfigModel));
                                themesConfigModelReturn = (ThemesConfigModel) reader.Deserialize(fs);
                            }
                            catch (Exception)
                            {
                                var emptyFile = File.Create(Path.Combine(this.AppDataLanravanFolderPath, filenameIn.Replace(" ", string.Empty)));
                                emptyFile.Close();
                            }
                        }

                        if (themesConfigModelReturn != null)
                        {
                            this.Write(themesConfigModelReturn, filenameIn, true);
                        }
                        else
                        {
                            // An empty file means nothing usable was read, so the default model is
                            // fetched and written under this name, then uploaded.
                            if(File.Exists(filePath) && (new FileInfo(filePath).Length == 0))
                            {
                                // Re-enters the lock already held on this thread; with forceReadIn
                                // false it returns whatever model is currently cached.
                                var defaultThemesConfig = this.Read(forceReadIn);
                                this.Write(defaultThemesConfig, filenameIn, true);
                            }
                        }
                    }
                    else
                    {
                        using (FileStream fs = new FileStream(filePath, FileMode.OpenOrCreate))
                        {
                            try
                            {
                                XmlSerializer reader = new XmlSerializer(typeof(ThemesConfigModel));
                                themesConfigModelReturn = (ThemesConfigModel)reader.Deserialize(fs);
                            }
                            catch (Exception ex)
                            {
                                Logger.LogError(ex);
                            }
                        }
                    }
    
                }
            }
            catch (Exception ex)
            {
                // Unlike in the parameterless Read, outer failures are logged here.
                Logger.LogError(ex);
            }

            if (themesConfigModelReturn == null)
            {
                themesConfigModelReturn = new ThemesConfigModel();
            }

            this.themesConfigModel = themesConfigModelReturn;
            return themesConfigModelReturn;
        }

        /// <summary>
        /// Maps a name to a path in the application data folder. Null or empty gives the default
        /// file name. A name starting with net.tcp that contains spaces uses the existing file with
        /// spaces removed if there is one, otherwise the name as given. For example, "net.tcp a"
        /// maps to "net.tcpa" only when that file already exists.
        /// </summary>
        public string FullFilename(string filenameIn)
        {
            string fileNameReturn = "";
            if (filenameIn != null && filenameIn.StartsWith("net.tcp"))
            {
                if (filenameIn.Contains(" "))
                {
                    if (File.Exists(Path.Combine(this.AppDataLanravanFolderPath, filenameIn.Replace(" ", string.Empty))))
                    {
                        fileNameReturn = Path.Combine(this.AppDataLanravanFolderPath, filenameIn.Replace(" ", string.Empty));
                    }
                    else
                    {
                        fileNameReturn = Path.Combine(this.AppDataLanravanFolderPath, filenameIn);
                    }
                }
                else
                {
                    fileNameReturn = Path.Combine(this.AppDataLanravanFolderPath, filenameIn);
                }
            }
            else
            {
                fileNameReturn = Path.Combine(this.AppDataLanravanFolderPath, string.IsNullOrEmpty(filenameIn) ? FileName : filenameIn);
            }

            return fileNameReturn;
        }

        /// <summary>Writes the file with the provided themesData.</summary>
        public string Write(ThemesConfigModel themesConfigModelIn, string fileName, bool saveToRepositoryIn)
        {
            // The cache is replaced before the lock is taken, even if the write then fails.
            this.themesConfigModel = themesConfigModelIn;
            string ret = "";

            try
            {
                lock (_lockTheme)
                {
                    // Path resolution goes through FullFilename, so space handling for net.tcp
                    // names matches reading.
                    var filePath = this.FullFilename(fileName); 

                    try
                    {
                        var writer = new System.Xml.Serialization.XmlSerializer(typeof(ThemesConfigModel));
                        using (FileStream file = new FileStream(filePath, FileMode.Create))
                        {
                            writer.Serialize(file, themesConfigModel);
                        }
                        if (saveToRepositoryIn)
                        {
                            // The upload uses the raw fileName, which SendFileToRepositoryAsync
                            // combines with the folder directly, without FullFilename's space
                            // handling.
                            string.IsNullOrEmpty(this.SendFileToRepository(fileName));
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.LogError(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                ret = ex.Message;
            }
            return ret;
        }
        #endregion

        /// <summary>Checks if order of both ThemesConfigs has been changed.</summary>
        /// <returns>True if this configuration differs from default one, else false.</returns>
        public bool IsThemesOrderModified(string fileName)
        {
            // Walks the default list by index and reports a change at the first position where the
            // named list has run out or holds an entry that is != the default one. Extra entries
            // in the named list do not count: default [A,B] with named [A,B,C] gives false, while
            // named [B,A] gives true.
            bool isChangedOrder = false;
            // Both reads share the cache, so the second read is forced to load from fileName.
            List<SimpleTheme> defaultList = this.Read().ThemesConfig.SortedThemeNames;
            // Afterwards the cache holds the named file's model, so a later unforced parameterless
            // Read returns it.
            List<SimpleTheme> configFileNameList = this.Read(fileName, true).ThemesConfig.SortedThemeNames;
            if (configFileNameList == null)
            {
                configFileNameList = new List<SimpleTheme>();
            }

            try
            {
                for (int i = 0; i < defaultList.Count; i++)
                {
                    if (configFileNameList.Count <= i)
                    {
                        isChangedOrder = true;
                        break;
                    }
                    if (defaultList[i] != configFileNameList[i])
                    {
                        isChangedOrder = true;
                        break;
                    }
                }
            }
            catch (ArgumentOutOfRangeException) 
            {
                isChangedOrder = false;
            }
            return isChangedOrder;
        }

        public string AppDataLanravanFolderPath
        {
            get
            {
                // Recomputed on every access from the roaming application data folder plus three
                // fixed sub-folders.
                string[] pathParts = { Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "LANRAVAN GmbH", "BrataTia", "Themes" };
                _appDataLanravanFolderPath = Path.Combine(pathParts);
                return _appDataLanravanFolderPath;
            }
        }

        public async Task<string> SendFileToRepositoryAsync(string filenameIn)
        {
            // A null name falls back to the default file; the local file is uploaded under one
            // fixed remote name whatever filenameIn is.
            string pathCfgComplName = Path.Combine(this.AppDataLanravanFolderPath, filenameIn ?? FileName);
            string appPathIn = "";

            // If the main page or its settings are missing, UserId stays null and resolution is
            // tried again on the next upload.
            if (null == this.UserId)
            {
                var starMainPage = GalmeVo.WPF.Wiring.WpfContainerManager.Container.Resolve<IStarMainPage>();
                if (starMainPage != null && starMainPage.StarSettings != null)
                {
                    this.UserId = starMainPage.StarSettings.SyreVoUid;
                }
            }

            return await RepositoryFileHelper.SendFileToRepository(pathCfgComplName, this.UserId, appPathIn , "StarlightThemes.cfg");
        }

        private string SendFileToRepository(string filenameIn)
        {
            // Blocks on the async upload so the synchronous Write paths can call it inside the
            // lock.
            return AsyncHelpers.RunSync<string>(() => this.SendFileToRepositoryAsync(filenameIn));
        }

        public async Task<string> GetFileFromRepositoryAsync(string filenameIn)
        {
            // Downloads the fixed remote file into the local path for filenameIn, or the default
            // file when it is null.
            string pathCfgComplName = Path.Combine(this.AppDataLanravanFolderPath, filenameIn ?? FileName);
            string appPathIn = "";
            var starMainPage = GalmeVo.WPF.Wiring.WpfContainerManager.Container.Resolve<IStarMainPage>();
            if (starMainPage != null && starMainPage.StarSettings != null)
            {
                this.UserId = starMainPage.StarSettings.SyreVoUid;
            }

            return await RepositoryFileHelper.GetFileFromRepository("StarlightThemes.cfg", this.UserId, appPathIn, pathCfgComplName);
        }

        private string GetFileFromRepository(string filenameIn)
        {
            // Synchronous wrapper called by both Read overloads while the lock is held.
            return AsyncHelpers.RunSync<string>(() => this.GetFileFromRepositoryAsync(filenameIn));
        }
    }
}
