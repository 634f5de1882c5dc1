/*
 * Declares two contracts: one for calls to a server and one for opening a document. Several
 * operations come in pairs: one returns a Task, and the other takes a ManagedAutoResetEvent or
 * returns its result directly. Server replies arrive as ServerData and are turned into
 * AllPowerResult values by the conversion members.
 */
using CalvoVia.Server;
using CalvoVia.Project;
using CalvoVia.MetaInfos;
using CalvoVia.Controls;
using System.Threading.Tasks;
using CalvoVia.AllPower;
using System.Collections.Generic;
using System;
using VelnoNia.CtrlInterfaces;

namespace VelnoNia.PresInterfaces
{
    /// <summary>
    /// The three properties are mutable state shared by callers and implementations, so any code
    /// holding the instance can replace them.
    /// </summary>
    public interface IWcfServerFunctions
    {
        IStarMainPage StarMainPage { get; set; }
        /// <summary>
        /// Settable slot for a ServerData reply, kept apart from the values that methods return.
        /// </summary>
        ServerData ServerCommandResult { get; set; }
        List<StarElement> ExclusionElementListByTreeSpec { get; set; }
        string GetElementSPrefix();
        void CheckDim(StarDim stardim);
        string GetMenCaption(StarElement elemnt);
        /// <summary>
        /// The fromcache flag is passed along with the byte buffer; the interface does not say how
        /// each value is treated.
        /// </summary>
        StorageDim GetDimFromBytes(byte[] compressed, bool fromcache);
        Task<ExcelBaseObj> CallGetDocument(ExcelBaseObj docobject);
        /// <summary>
        /// Returns nothing, so any outcome must come back through the passed event or docobject.
        /// CallGetDocument is the Task-returning counterpart.
        /// </summary>
        void GetDocumentAsync(ManagedAutoResetEvent ar, ExcelBaseObj docobject);
        StarDim CallGetElements(StarDim starDimIn, PresItemInfos iteminfos);
        Task<EServerResult> WriteRepositoryFile(string documentName, ExcelBaseObj.EDocumentType documentType, string groupId, string userId, byte[] compressedDocumentBuffer);
        void CallExecuteSeverAction(string objectuidIn, ServerAction serveraction, ManagedAutoResetEvent reset, IStarLightLanravanObj starLightLanravanObjIn, List<ServerAction> actionListIn, bool calledfromadhoc);
        /// <summary>
        /// Same parameters as CallExecuteSeverAction except for the reset event, which the Task
        /// replaces.
        /// </summary>
        Task CallExecuteSeverActionAsync(string objectuidIn, ServerAction serveraction, IStarLightLanravanObj starLightLanravanObjIn, List<ServerAction> actionListIn, bool calledfromadhoc);
        Task CallSaveStarLight(List<SaveStarLight> savelist);
        Task CallServerCommand(string caller, string pw, WcfServerommands.EServerComand command, string serveraddress, byte[] data);
        Task<PresProject> CallGetSerializedPresProject(string projectname, bool allowcache);
        Task CallWcfServerCheckOutCommandAsync(ManagedAutoResetEvent ar, string pw, WcfServerommands.EServerComand command, byte[] infos);
        AllPowerResult ConvertByteToAllPowerResult(ServerData serverdata);

        Task<ServerData> GetImportDefsAsync(ManagedAutoResetEvent ar, string dbName, int dbIntType, string cubeId);
        /// <summary>
        /// Returns every converted result as a list and also hands back one AllPowerResult through
        /// the out parameter.
        /// </summary>
        List<AllPowerResult> ConvertByteToAllPowerResultMulti(ServerData serverdata, out AllPowerResult resultOut);
        Task CallExecuteServerActions(string objectuid, List<ServerAction> sendserveractions, IStarLightLanravanObj starLightLanravanObj);
        /// <summary>
        /// Default values on interface parameters come from the declared type at the call site, so
        /// callers using this interface get false even if an implementation declares another
        /// default.
        /// </summary>
        void CallOpenAllPowerObject(AllPowerInfos infos, IStarObj starobj, bool adHocIn = false);
        /// <summary>
        /// arIn may be omitted; it then defaults to null. CallWriteOlapDataOldStyle is the
        /// synchronous counterpart without the event.
        /// </summary>
        Task<bool> CallWriteOlapDataOldStyleAsync(string cubename, List<string> els, double val, double oldval, string valtext, ManagedAutoResetEvent arIn = null);
        bool CallWriteOlapDataOldStyle(string cubename, List<string> els, double val, double oldval, string valtext);
        Task CallWriteOlapDataWithPlannerInfosAsync(IStarLightLanravanObj mikobj, ITableViewControl pmTableViewControl, int colindex, int rowindex, double val, double oldval, string valtext, byte[] serPlannerStartInfos, Action resetBusyFunc);
        Task<double> LanravanDataAsync(string dbidIn, string cubenameIn, int optionIn, int yearoffsetIn, string[] elementsIn);
        void CallOpenAllPowerObjectMulti(AllPowerInfos infos, IStarObj starobj, bool adHocIn = false);
        void FillDataset(IStarLightLanravanObj starLightLanravanObj, AllPowerResult lastallpowerresult);
        void WriteUserFavorites();
        void ReadUserFavorites();
    }

    public interface IXylonaHelper
    {
        /// <summary>
        /// useStatic and utfCryptPwIn are optional and default to false and null.
        /// </summary>
        void CallXylona(IStarObj starObjIn, IStarMainPage starMainPageIn, EExcelDocOpenType docType, string path, string cryptpw, string server, string serverurl, bool useStatic = false, string utfCryptPwIn = null);
    }

}
