/*
 * Stores an AdhocConfigModel as XML in a per-user roaming application data folder and keeps the
 * last model read or written cached in memory. Read returns the cached model unless forced.
 * Otherwise it first pulls the file from a remote repository, then deserializes the local copy.
 * Write serializes the model back to disk and can push the file to the repository. Both methods
 * use one shared lock for file access, and the repository calls are async methods wrapped in
 * blocking helpers so they can run inside that lock.
 */
using BelveRio.Models;
using BelveRio.Infrastructure;
using PrinoVia.Helpers;
using VelnoNia;
using GalmeVo.WPF.Helpers;
using GalmeVo.WPF.Wiring;
using System;
using System.IO;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Unity;


namespace GalmeVo.WPF.Config
{
    public class AdhocConfigService : IAdhocConfigService
    {



        /// <summary>
        /// Holds the last model returned by Read or passed to Write; Read serves it without
        /// touching disk until a forced read.
        /// </summary>
        private AdhocConfigModel adhocConfig;
        /// <summary>
        /// The user id passed to the repository helper. Download refreshes it from the main page
        /// settings on every call, while upload fills it only when it is still null.
        /// </summary>
        private string UserId;
        /// <summary>
        /// Guards every read and write of the config file. Read calls Write while holding this
        /// lock, which works because Monitor locks are reentrant on the same thread.
        /// </summary>
        private readonly object _adhocLock = new object();

        /// <summary>
        /// Never returns null: any failure ends in a fresh default model, which also replaces the
        /// cache. With skipRepositoryIn true only the local file is read.
        /// </summary>
        public AdhocConfigModel Read(
            bool forceReadIn=false,
            bool skipRepositoryIn=false)
        {

            if (adhocConfig != null && !forceReadIn)
                return adhocConfig;
            AdhocConfigModel configModel = null;
            // The inner try blocks catch every deserialization exception. An
            // InvalidOperationException raised elsewhere in this block, such as from the
            // repository fetch, is swallowed without logging; any other exception is logged.
            try
            {

                lock (_adhocLock)
                {
                    if (!skipRepositoryIn)
                        GetFileFromRepository();

                    var filePath = Path.Combine(AppDataLanravanFolderPath,
                                                                        FileName);
                    FileInfo fileInfo = new FileInfo(filePath);
                    bool isCorrupt = false;
                    // A file that exists but has fewer than 250 bytes counts as corrupt, so a
                    // 0-byte or 120-byte file takes the first branch.
                    if (fileInfo != null && fileInfo.Exists && fileInfo.Length < 250) isCorrupt = true;
                    if (!File.Exists(filePath) | isCorrupt)
                    {
                        using (FileStream fs = new FileStream(filePath, FileMode.OpenOrCreate))
                        {
                            try
                            {
                                var serializer = new XmlSerializer(typeof(AdhocConfigModel));
                                configModel = (AdhocConfigModel)serializer.Deserialize(fs);
                            }
                            catch (Exception err)
                            {
                                Logger.Log(err);
                            }
                        }
                        // A model recovered in this branch is written back at once and pushed to
                        // the repository, which replaces the local and remote copies together.
                        if (configModel != null)
                            Write(configModel, true);
                    }
                    else
                    {
                        using (FileStream fs = new FileStream(filePath, FileMode.OpenOrCreate))
                        {
                            try
                            {
                                var serializer = new XmlSerializer(typeof(AdhocConfigModel));
                                configModel = (AdhocConfigModel)serializer.Deserialize(fs);
                            }
                            catch (Exception err)
                            {
                                Logger.LogError(err);
                            }
                        }
                    }
                }
            }
            catch (System.InvalidOperationException)
            {
                //Managed
            }
            catch (Exception err)
            {
                Logger.Log(err);
            }

            // Covers a missing, unreadable or undeserializable file as well as a swallowed
            // exception, so callers always get an object.
            if (configModel == null)
            {
                configModel = new AdhocConfigModel();
            }
            adhocConfig = configModel;
            return configModel;
        }

        /// <summary>
        /// Returns an empty string on success. Only exceptions outside the inner try, such as a
        /// failed directory creation, come back as a message; serialization and upload errors are
        /// only logged.
        /// </summary>
        public string Write(AdhocConfigModel adhocConfigModelIn, bool saveToRepositoryIn = false)
        {

            // The cache is updated before the disk write, so Read returns this model even if
            // saving fails.
            adhocConfig = adhocConfigModelIn;

            string errorMessage = "";
            try
            {
                lock (_adhocLock)
                {
                    var serializer = new XmlSerializer(typeof(AdhocConfigModel));
                    var filePath = Path.Combine(AppDataLanravanFolderPath,
                                                                        FileName);

                    if (!Directory.Exists(AppDataLanravanFolderPath))
                    {
                        Directory.CreateDirectory(AppDataLanravanFolderPath);
                    }
                    try
                    {
                        // FileMode.Create truncates an existing file, so no bytes from longer old
                        // content remain after the new model.
                        using (FileStream fs = new FileStream(filePath, FileMode.Create))
                        {
                            serializer.Serialize(fs, adhocConfig);
                        }
                        // The upload runs only after the stream is disposed, so the repository
                        // gets the fully written file.
                        if (saveToRepositoryIn)
                            SendFileToRepository();
                    }
                    catch (Exception err)
                    {
                        Logger.LogError(err);
                    }

                }


            }
            catch (Exception err)
            {
                errorMessage = err.Message;
            }

            return errorMessage;
        }
        private string _appDataLanravanFolderPath;
        /// <summary>
        /// Rebuilt from the roaming ApplicationData folder on every access; the backing field only
        /// keeps the last computed value.
        /// </summary>
        public string AppDataLanravanFolderPath
        {
            get
            {
                var pathComponents = new[]
                {
                    Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    "LANRAVAN GmbH",
                    "BrataTia",
                    "Adhoc",
                };
                _appDataLanravanFolderPath = Path.Combine(
                    pathComponents);

                return _appDataLanravanFolderPath;
            }
        }
        private const string FileName = "Adhoc.cfg";

        /// <summary>
        /// The remote copy uses a different file name than the local one, with an empty
        /// sub-repository.
        /// </summary>
        public async Task<string> SendFileToRepositoryAsync()
        {
            var filePath = Path.Combine(AppDataLanravanFolderPath,
                    FileName);
            string subRep = "";

            if (UserId == null)
            {
                var starMainPage = WpfContainerManager.Container.Resolve<IStarMainPage>();
                if (starMainPage != null && starMainPage.StarSettings != null)
                {
                    UserId = starMainPage.StarSettings.SyreVoUid;
                }

            }
            return await GalmeVo.WPF.Helpers.RepositoryFileHelper.SendFileToRepository(filePath, 
                UserId, subRep, $"StarlightAdhoc.cfg");
        }
        private string SendFileToRepository()
        {
            // Blocks the calling thread until the upload finishes, which lets Write call it inside
            // the lock.
            return AsyncHelpers.RunSync(() => SendFileToRepositoryAsync());
        }

        public async Task<string> GetFileFromRepositoryAsync()
        {
            var filePath = Path.Combine(AppDataLanravanFolderPath,
                                                        FileName);
            string subRep = "";

            // The user id is re-read from the resolved main page before every download. If the
            // page or its settings are missing, the previous value, possibly null, is used.
            var starMainPage = WpfContainerManager.Container.Resolve<IStarMainPage>();
            if (starMainPage != null && starMainPage.StarSettings != null)
            {
                UserId = starMainPage.StarSettings.SyreVoUid;
            }
            return await GalmeVo.WPF.Helpers.RepositoryFileHelper.GetFileFromRepository($"StarlightAdhoc.cfg", 
                UserId, subRep, filePath);
        }

        private string GetFileFromRepository()
        {
            return AsyncHelpers.RunSync(() => GetFileFromRepositoryAsync());
        }

    }
}
