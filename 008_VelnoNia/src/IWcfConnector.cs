/*
 * Declares the connector members for the server: login and session handling, fetching
 * AllPowerResult objects by AllPowerInfos, theme item or ServerAction, reading and writing
 * repository files, documents and single data values, running server actions and commands, and
 * loading dimensions. Session and user state such as ActualProject, StarSettings, User,
 * DatabaseName and NoError is exposed as properties, so the implementing object holds it across
 * calls. Most calls return Tasks, several also exist in a synchronous form, and a few take a
 * ManagedAutoResetEvent alongside their arguments.
 */
using CalvoVia.AllPower;
using CalvoVia.Project;
using CalvoVia.Server;
using CalvoVia.SerialPdf;
using CalvoVia.Themes;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using VelnoNia.PresInterfaces;
using CalvoVia.Controls;
using CalvoVia.MetaInfos;

namespace VelnoNia
{
    public interface IWcfConnector
    {
        /// <summary>
        /// Subscribers receive IInfoLogItem values through the standard EventHandler pattern.
        /// </summary>
        event EventHandler<IInfoLogItem> LogTrafficEventHandler;

        /// <summary>
        /// Two overloads: one takes a full AllPowerInfos, the other a theme item with pmNoCalc and
        /// pmIgnorePublicThemes, both false when omitted.
        /// </summary>
        Task<AllPowerResult> GetAllPowerAsync(AllPowerInfos pmAllPowerInfos);

        Task<AllPowerResult> GetAllPowerAsync(LanravanThemeItem pmLanravanThemeItem, bool pmNoCalc = false, bool pmIgnorePublicThemes = false);

        Task<double> GetLanravanDataAsync(StarDataCell pmStarDataCell);

        void AddSyreVoMessage(string pmNewSyreVoMessage);

        PresProject ActualProject { get; set; }

        ExtendedUserInfos ExtendedUserInfos { get; }

        List<UserGroup> GroupMemberships { get; }

        PresInterfaces.IStarSettings StarSettings { get; set; }

        StarGenSettings StarGenSettings { get; }

        bool NoError { get; }

        string PrimaryDatabaseName { get; }

        IStarHelper StarHelper { get; }

        string User { get; }

        string UserAsFilename { get; }

        string NetTcpServerUrl { get; set; }

        string ServerUrl { get; }

        Task<List<StarPresentationPagePrintDefs>> GetPdfSerialDefinitionsAsync();

        Task SetPdfSerialDefinitionsAsync(List<StarPresentationPagePrintDefs> list);

        /// <summary>
        /// token defaults to CancellationToken.None, so callers that cannot cancel may leave it
        /// out.
        /// </summary>
        Task<AllPowerResult> GetAllPowerResultByServerActionAsync(ServerAction pmServeraction, CancellationToken token = default(CancellationToken), string pmAllPowerResultInstanceId = "");

        /// <summary>
        /// Returns a list of results for one ServerAction instead of a single result.
        /// </summary>
        Task<List<AllPowerResult>> GetAllPowerResultByServerActionListAsync(ServerAction pmServeraction, CancellationToken token = default(CancellationToken));
        /// <summary>
        /// Unlike its neighbours this takes a required token, so callers must pass one, even
        /// CancellationToken.None.
        /// </summary>
        Task<string> GetDashboardExportByAllPowerResultList(List<AllPowerResult> pmAllPowerResultList, CancellationToken token, ELanravanThemeItemType pmType);

        StarSubset CallGetPdfSubsetElements(StarDim starDimIn, PresItemInfos itemInfos);

        Task<bool> CanUserLaunchAdhoc();

        Task<bool> IsPowerUser();

        Task<bool> CanUserLaunchInput();

        Task<bool> CloseSessionAsync();

        Task<List<AllPowerResult>> GetAllPowerMultiDocAsync(LanravanThemeItem pmLanravanThemeItem, CancellationToken token = default(CancellationToken));

        Task<List<PresProject>> GetAllProjects();

        Task<LanravanThemes> GetAllThemesAsync(bool pmUseCache);

        List<ELanravanThemeItemType> GetThemeTypes();

        StarDim GetDimFromDimId(DimId pmDimId, bool pmCheckView);

        StarDims GetAllDimsAndViews(string pmDatabaseCaption);

        Task<string> GetExtendedUserInfos(IStarMainPage starMainPage, int pmLanguageIndex = 0);

        Task<string> GetGenSettings();

        Task<ServerData> GetServerDataByServerActionAsync(ServerAction serverAction);

        Task<string> InitializeAsync();

        /// <summary>
        /// Login returns nothing, whereas LoginSuccess turns a login result string into a bool; the
        /// last two parameters are optional and default to null.
        /// </summary>
        void Login(string pmInUrl, string pmInProject, string pmInName, string pmInPwd, string pmInUId, bool checkSsoLogin, string authInfosIn = null, Dictionary<string, string[]> otherLoginsIn = null);

        bool LoginSuccess(string pmLoginResult);

        Task<string> OpenSession();

        Task<string> SetGenSettings(StarGenSettings genSettingsIn);

        /// <summary>
        /// Takes a ManagedAutoResetEvent as well as returning a Task, like several members further
        /// down.
        /// </summary>
        Task<ExcelBaseObj> GetDocumentAsync(ManagedAutoResetEvent ar, ExcelBaseObj docobject);

        void StartSyreVoMessagesPolling();

        /// <summary>
        /// The document arrives as a compressed byte array, with group and user ids alongside.
        /// </summary>
        Task<EServerResult> WriteRepositoryFileAsync(ManagedAutoResetEvent ar, string documentName, ExcelBaseObj.EDocumentType documentType, string groupId, string userId, byte[] compressedDocumentBuffer);

        /// <summary>
        /// Reads a repository file by its path, from the shared repository or the user's; Data of
        /// the answer holds the whole file. Null when there is no session.
        /// </summary>
        Task<ServerData> ReadRepositoryFileAsync(string sourceFullPath, bool shared);

        Task<ServerData> CallOpenAllPowerObjectAsync(ManagedAutoResetEvent ar, AllPowerInfos infos, IStarObj starobj, bool adHocIn, IStarMainPage starMainPage);

        void OpenAllPowerObjectSetInfos(IStarLightLanravanObj starLightLanravanObj, AllPowerResult result);

        Task<ServerData> SendDataAsync(string objectuid, SendData senddata, bool suppresserrors);

        /// <summary>
        /// Named Async but returns void, so callers cannot await it.
        /// </summary>
        void CallGetSerializedItemsAsync(ManagedAutoResetEvent ar, StarDim starDimIn, PresItemInfos iteminfos, IStarMainPage starMainPage);

        Task<ServerData> GetPresentationPage(string pmProjectNameIn, string pmPageNameIn);

        Task CallSetLanguageAsync(ManagedAutoResetEvent evt, int langIndex, IStarMainPage starMainPage);

        /// <summary>
        /// The second overload adds projectName; this one takes no project.
        /// </summary>
        Task<ServerData> CompileAssembly(bool save, string code, string pageName);

        Task<ServerData> CompileAssembly(bool save, string code, string pageName, string projectName);

        Task<ServerData> CallLanravanDataAsync(string dbidIn, string cubenameIn, int optionIn, int yearoffsetIn, string[] elementsIn);

        /// <summary>
        /// Synchronous variant taking two ManagedAutoResetEvent values, ar and reset; the overloads
        /// below return Tasks.
        /// </summary>
        void CallExecuteServerAction(ManagedAutoResetEvent ar, ServerAction actionIn, ManagedAutoResetEvent reset, IStarLightLanravanObj starLightLanravanObjIn, bool calledfromadhoc, IStarMainPage starMainPage);

        Task CallExecuteServerActionAsync(ServerAction actionIn, IStarLightLanravanObj starLightLanravanObjIn, bool calledfromadhoc, IStarMainPage starMainPage);

        /// <summary>
        /// Overloaded by argument: a lone ServerAction returns ServerData, while the overload above
        /// takes the target object and page and returns a plain Task.
        /// </summary>
        Task<ServerData> CallExecuteServerActionAsync(ServerAction serveraction);

        /// <summary>
        /// This, CallExecuteServerActionsSync and CallExecuteServerActions take the same list; only
        /// the Sync one returns ServerData directly instead of a Task.
        /// </summary>
        Task<ServerData> CallExecuteServerActionsAsync(List<ServerAction> serveractions);

        ServerData CallExecuteServerActionsSync(List<ServerAction> serveractions);

        Task<ServerData> CallExecuteServerActions(List<ServerAction> serveractions);

        Task<ServerData> CallGetDocumentAsync(ELanravanThemeItemType xlrSheetLocal, bool idorname, string docobjectDocumentName);

        Task<ServerData> CallSerializedPresProjectAsync2(string pmProjectNameIn);

        Task<ServerData> GetImportDefs(string dbName, int dbIntType, string cubeId);

        Task<ServerData> WriteDataOldStyle(string cubeName, List<string> els, double val, double oldval, string valtext);

        /// <summary>
        /// Takes the new value val and the previous oldval, plus cell position and planner infos as
        /// bytes.
        /// </summary>
        Task<ServerData> WriteDataWithPlannerInfos(int colindex, int rowindex, string objectuid, double val, double oldval, string valtext, byte[] infosBytes);

        StarDim LoadElementsIfNecessary(DimId dimid, IStarMainPage starMainPage);

        string GetLastError();

        string CallSetP(string caller, string name, string pw, string uid, bool mikbisruntime);

        void FillDataset(IStarLightLanravanObj starLightLanravanObj, AllPowerResult lastallpowerresult);

        void GetDimsIfNecessary(AllPowerResult result, IStarMainPage starMainPage);

        Task<ServerData> CallSaveStarLight(byte[] parameters);

        Task<ServerData> CallServerCommand(WcfServerommands.EServerComand command, byte[] infos, byte[] data);

        void EvaluateMetaCache(IStarMainPage starMainPage);

        bool AbortCurrentCalculation(IStarMainPage starMainPageIn);

        bool IsValidSession();

        string DatabaseName { get; }

        String[] DatabaseNames { get; }

        void ClearExtendedUserInfos();

        string Guid { get; }

        /// <summary>
        /// Unlike the event above, this is a plain Action property, so assigning with = drops any
        /// handler set earlier.
        /// </summary>
        Action BeforeClosingSession { get; set; }

        /// <summary>
        /// InClosing and IsInitialized are read-only flags exposed for callers to check.
        /// </summary>
        bool InClosing { get; }

        bool IsInitialized { get; }

        /// <summary>
        /// Import von Daten, die in der Funktion als Dateibuffer mitgegeben werden.
        /// </summary>
        Task<ServerData> CallDoImport(string importName, string dbName, int dbIntType, string cubeId, bool withdatafile, byte[] datafilebuffer);
    }
}
