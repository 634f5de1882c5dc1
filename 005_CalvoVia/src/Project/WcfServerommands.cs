namespace CalvoVia.Project
{
    /// <summary>
    /// The wcf serverommands.
    /// </summary>
    public class WcfServerommands
    {
        #region Enums

        /// <summary>
        /// The e server comand.
        /// </summary>
        public enum EServerComand
        {
            /// <summary>
            /// The get user infos.
            /// </summary>
            GetUserInfos = 1,

            /// <summary>
            /// The reset server.
            /// </summary>
            ResetServer = 0,

            /// <summary>
            /// The send zip file to repository.
            /// </summary>
            SendZipFileToRepository = 2,

            /// <summary>
            /// The reset data cache.
            /// </summary>
            ResetDataCache,

            /// <summary>
            /// The stop server.
            /// </summary>
            StopServer,

            /// <summary>
            /// The restart server.
            /// </summary>
            RestartServer,

            /// <summary>
            /// The send lanravan bis zip file to repository.
            /// </summary>
            SendSyreVoZipFileToRepository,

            /// <summary>
            /// The get lanravan bis zip file from repository.
            /// </summary>
            GetSyreVoZipFileFromRepository,

            /// <summary>
            /// The reset server no cache.
            /// </summary>
            ResetServerNoCache,

            /// <summary>
            /// The check out page.
            /// </summary>
            CheckOutPage,

            /// <summary>
            /// The check out project.
            /// </summary>
            CheckOutProject,

            /// <summary>
            /// The ask CheckoutPage.
            /// </summary>
            AskCheckoutPage,

            /// <summary>
            /// The ClearAllPowerCache.
            /// </summary>
            ClearAllPowerCache,

            /// <summary>
            /// The CheckOutPageAndProject. 
            /// </summary>
            CheckOutPageAndProject,

            /// <summary>
            /// The ClearCheckOutProject.
            /// </summary>
            ClearCheckOutProject,

            /// <summary>
            /// The ResetServerAndInit.
            /// </summary>
            ResetServerAndInit,

            /// <summary>
            /// The ConvertFileToFileLocal.
            /// </summary>
            ConvertFileToFileLocal,

            /// <summary>
            /// The ClearCheckOutPage.
            /// </summary>
            ClearCheckOutPage, 

            /// <summary>
            /// The CheckIfCheckedOutPage.
            /// </summary>
            CheckIfCheckedOutPage,

            /// <summary>
            /// The checkIfUserProjectKilled.
            /// </summary>
            CheckIfUserProjectKilled,

            /// <summary>
            /// The KillAllStarhips.
            /// </summary>
            KillAllStarhips,
            CheckIfKilled = 21,
            CheckOutDevServerGenSettingsClear = 22,
            CheckOutFolder = 23,
            ReStart = 24,
            ReloadCache = 25,
            ResetCacheAndLoadMetadata = 26,
            SearchForUncheckedOutPageForDeveloperInMuliCollab = 27,
            StartCheckOutDevServer = 28,
            StartCheckOutDevServerGenSettings = 29,
            // other names the views use for these commands
            AddCheckOutPage = CheckOutPage,
            ConvertFile2FileLocal = ConvertFileToFileLocal
        }

        #endregion
    }
}
