namespace PrinoVia.TalveTroWcf {
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    public class TalveTroWCFServiceClient : System.ServiceModel.ClientBase<ITalveTroWCFService>, ITalveTroWCFService {
        public TalveTroWCFServiceClient(EndpointConfiguration endpointConfiguration) : 
                base(TalveTroWCFServiceClient.GetBindingForEndpoint(endpointConfiguration), TalveTroWCFServiceClient.GetEndpointAddress(endpointConfiguration)) {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }

        public TalveTroWCFServiceClient(EndpointConfiguration endpointConfiguration, string remoteAddress) : 
                base(TalveTroWCFServiceClient.GetBindingForEndpoint(endpointConfiguration), new System.ServiceModel.EndpointAddress(remoteAddress)) {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }

        public TalveTroWCFServiceClient(EndpointConfiguration endpointConfiguration, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(TalveTroWCFServiceClient.GetBindingForEndpoint(endpointConfiguration), remoteAddress) {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }

        public TalveTroWCFServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> AdminGetOdboCubesAsync(CalvoVia.Project.SessionInfos sessioninfos, string metaInfoDir, string catalogFileName) {
            return base.Channel.AdminGetOdboCubesAsync(sessioninfos, metaInfoDir, catalogFileName);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> AdminGetOdboDimsAsync(CalvoVia.Project.SessionInfos sessioninfos, string metaInfoDir, string catalogFileName, string cubeFileName) {
            return base.Channel.AdminGetOdboDimsAsync(sessioninfos, metaInfoDir, catalogFileName, cubeFileName);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> AdminGetOdboHiersAsync(CalvoVia.Project.SessionInfos sessioninfos, string metaInfoDir, string catalogFileName, string cubeFileName, string dimFileName) {
            return base.Channel.AdminGetOdboHiersAsync(sessioninfos, metaInfoDir, catalogFileName, cubeFileName, dimFileName);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> AdminGetOdboMemsAsync(CalvoVia.Project.SessionInfos sessioninfos, string metaInfoDir, string catalogFileName, string cubeFileName, string dimFileName, string hierFileName) {
            return base.Channel.AdminGetOdboMemsAsync(sessioninfos, metaInfoDir, catalogFileName, cubeFileName, dimFileName, hierFileName);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> AdminClearMetaInfoAsync(CalvoVia.Project.SessionInfos sessioninfos, string dirName) {
            return base.Channel.AdminClearMetaInfoAsync(sessioninfos, dirName);
        }

        public System.Threading.Tasks.Task<AdminSetMetaInfoStartResponse> AdminSetMetaInfoStartAsync(AdminSetMetaInfoStartRequest request) {
            return base.Channel.AdminSetMetaInfoStartAsync(request);
        }

        public System.Threading.Tasks.Task<AdminSetMetaInfoAppendResponse> AdminSetMetaInfoAppendAsync(AdminSetMetaInfoAppendRequest request) {
            return base.Channel.AdminSetMetaInfoAppendAsync(request);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> AdminSetMetaInfoFinishAsync(CalvoVia.Project.SessionInfos sessioninfos, string fileName) {
            return base.Channel.AdminSetMetaInfoFinishAsync(sessioninfos, fileName);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> AdminGetMetaFileContentStartAsync(CalvoVia.Project.SessionInfos sessioninfos, string dirName, string fileName, int maxSize) {
            return base.Channel.AdminGetMetaFileContentStartAsync(sessioninfos, dirName, fileName, maxSize);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> AdminGetNextMetaFileContentAsync(CalvoVia.Project.SessionInfos sessioninfos, string fileName, int maxSize) {
            return base.Channel.AdminGetNextMetaFileContentAsync(sessioninfos, fileName, maxSize);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> AdminGetThemesAsync(CalvoVia.Project.SessionInfos sessioninfos, string groupID, string userID) {
            return base.Channel.AdminGetThemesAsync(sessioninfos, groupID, userID);
        }

        public System.Threading.Tasks.Task<AdminMoveThemeResponse> AdminMoveThemeAsync(AdminMoveThemeRequest request) {
            return base.Channel.AdminMoveThemeAsync(request);
        }

        public System.Threading.Tasks.Task<AdminMoveResourceResponse> AdminMoveResourceAsync(AdminMoveResourceRequest request) {
            return base.Channel.AdminMoveResourceAsync(request);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> AdminGetDocAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedResourceSpec) {
            return base.Channel.AdminGetDocAsync(sessioninfos, serializedResourceSpec);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> AdminSetDocAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDoc) {
            return base.Channel.AdminSetDocAsync(sessioninfos, serializedDoc);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> AdminSetFileContentStartAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedResourceSpec, byte[] fileContent, int bytesToWrite) {
            return base.Channel.AdminSetFileContentStartAsync(sessioninfos, serializedResourceSpec, fileContent, bytesToWrite);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> AdminSetFileContentAppendAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] fileContent, int bytesToWrite) {
            return base.Channel.AdminSetFileContentAppendAsync(sessioninfos, fileContent, bytesToWrite);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> AdminDeleteResourceAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedSourceResource) {
            return base.Channel.AdminDeleteResourceAsync(sessioninfos, serializedSourceResource);
        }

        public System.Threading.Tasks.Task<AdminRepToZipFileResponse> AdminRepToZipFileAsync(AdminRepToZipFileRequest request) {
            return base.Channel.AdminRepToZipFileAsync(request);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> AdminRepFromZipFileAsync(CalvoVia.Project.SessionInfos sessioninfos, string zipFileFullPath, bool updateRep) {
            return base.Channel.AdminRepFromZipFileAsync(sessioninfos, zipFileFullPath, updateRep);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> AdminGetFirstFileContentByResourceSpecAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedResourceSpec, int maxSize) {
            return base.Channel.AdminGetFirstFileContentByResourceSpecAsync(sessioninfos, serializedResourceSpec, maxSize);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> AdminGetFirstFileContentByFilePathAsync(CalvoVia.Project.SessionInfos sessioninfos, string fileFullPath, int maxSize, bool shared) {
            return base.Channel.AdminGetFirstFileContentByFilePathAsync(sessioninfos, fileFullPath, maxSize, shared);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> AdminGetNextFileContentAsync(CalvoVia.Project.SessionInfos sessioninfos, int maxSize) {
            return base.Channel.AdminGetNextFileContentAsync(sessioninfos, maxSize);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> AdminGetExtendedResourceSpecs1Async(CalvoVia.Project.SessionInfos sessioninfos, string groupID, string userID, EResourceType resourceType, bool all, bool onlyReferencedResources) {
            return base.Channel.AdminGetExtendedResourceSpecs1Async(sessioninfos, groupID, userID, resourceType, all, onlyReferencedResources);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> AdminGetExtendedResourceSpecs2Async(CalvoVia.Project.SessionInfos sessioninfos, string groupID, string userID, EResourceType resourceType, EResoureReferenceSpec referenceSpec) {
            return base.Channel.AdminGetExtendedResourceSpecs2Async(sessioninfos, groupID, userID, resourceType, referenceSpec);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> AdminGetExtendedResourceSpecs3Async(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedSimpleSpecs) {
            return base.Channel.AdminGetExtendedResourceSpecs3Async(sessioninfos, serializedSimpleSpecs);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> SetBasisElementsOnServerAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, string cubeid, string dimid, int viewID, byte[] idsfile) {
            return base.Channel.SetBasisElementsOnServerAsync(sessioninfos, serializedDbcIdentificator, cubeid, dimid, viewID, idsfile);
        }

        public System.Threading.Tasks.Task<SyreVoPlannerFuncResponse> SyreVoPlannerFuncAsync(SyreVoPlannerFuncRequest request) {
            return base.Channel.SyreVoPlannerFuncAsync(request);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetFileListAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, int cmd, int maxsize, string cubeid) {
            return base.Channel.GetFileListAsync(sessioninfos, serializedDbcIdentificator, cmd, maxsize, cubeid);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetFileList2Async(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, int cmd, string cubeid) {
            return base.Channel.GetFileList2Async(sessioninfos, serializedDbcIdentificator, cmd, cubeid);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> PutFileListAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, int cmd, string cubeid, string text) {
            return base.Channel.PutFileListAsync(sessioninfos, serializedDbcIdentificator, cmd, cubeid, text);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> CallServerBatchAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, string serverBatchName, string clientBatchContent, string dataContent, string defContent) {
            return base.Channel.CallServerBatchAsync(sessioninfos, serializedDbcIdentificator, serverBatchName, clientBatchContent, dataContent, defContent);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> WriteDataNetLanravanAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, int cubeID, System.Collections.Generic.List<int> viewIdTuple, System.Collections.Generic.List<int> viewNodeIdTuple, double value) {
            return base.Channel.WriteDataNetLanravanAsync(sessioninfos, serializedDbcIdentificator, cubeID, viewIdTuple, viewNodeIdTuple, value);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> WriteTextNetLanravanAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, int cubeID, System.Collections.Generic.List<int> viewIdTuple, System.Collections.Generic.List<int> viewNodeIdTuple, string value) {
            return base.Channel.WriteTextNetLanravanAsync(sessioninfos, serializedDbcIdentificator, cubeID, viewIdTuple, viewNodeIdTuple, value);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> WriteDataLanravanAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, string cubeID, ELanravanCubeType cubeType, byte[] serializedColSubset, byte[] serializedRowSubset, byte[] serializedSlicers, byte[] serializedCells, System.Collections.Generic.List<int> allDimIDs, int option) {
            return base.Channel.WriteDataLanravanAsync(sessioninfos, serializedDbcIdentificator, cubeID, cubeType, serializedColSubset, serializedRowSubset, serializedSlicers, serializedCells, allDimIDs, option);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> WriteTextLanravanAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, string cubeID, ELanravanCubeType cubeType, byte[] serializedColSubset, byte[] serializedRowSubset, byte[] serializedSlicers, byte[] serializedCells, System.Collections.Generic.List<int> allDimIDs) {
            return base.Channel.WriteTextLanravanAsync(sessioninfos, serializedDbcIdentificator, cubeID, cubeType, serializedColSubset, serializedRowSubset, serializedSlicers, serializedCells, allDimIDs);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> WriteLanravanCellAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, string cubeID, ELanravanCubeType cubeType, byte[] serializedWriteCell, int option) {
            return base.Channel.WriteLanravanCellAsync(sessioninfos, serializedDbcIdentificator, cubeID, cubeType, serializedWriteCell, option);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> WriteLanravanCellsAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, string cubeID, ELanravanCubeType cubeType, byte[] serializedWriteCells, int option) {
            return base.Channel.WriteLanravanCellsAsync(sessioninfos, serializedDbcIdentificator, cubeID, cubeType, serializedWriteCells, option);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> WriteLanravanBlockDataAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, string cubeID, ELanravanCubeType cubeType, byte[] serializedWriteCells) {
            return base.Channel.WriteLanravanBlockDataAsync(sessioninfos, serializedDbcIdentificator, cubeID, cubeType, serializedWriteCells);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetLockAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedResourceSpec) {
            return base.Channel.GetLockAsync(sessioninfos, serializedResourceSpec);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> SetLockAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedResourceSpecs, byte[] serializedLock) {
            return base.Channel.SetLockAsync(sessioninfos, serializedResourceSpecs, serializedLock);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> RemoveLockAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedResourceSpecs, string userID) {
            return base.Channel.RemoveLockAsync(sessioninfos, serializedResourceSpecs, userID);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> IsActualAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedExtendedResourceSpec) {
            return base.Channel.IsActualAsync(sessioninfos, serializedExtendedResourceSpec);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetNonActualsAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedExtendedResourceSpecs) {
            return base.Channel.GetNonActualsAsync(sessioninfos, serializedExtendedResourceSpecs);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetRefencesCountAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedResourceSpec) {
            return base.Channel.GetRefencesCountAsync(sessioninfos, serializedResourceSpec);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetResourceSpecAsync(CalvoVia.Project.SessionInfos sessioninfos, string groupID, string userID, EResourceType resourceType, string resourceID) {
            return base.Channel.GetResourceSpecAsync(sessioninfos, groupID, userID, resourceType, resourceID);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetResourceSpecsAsync(CalvoVia.Project.SessionInfos sessioninfos, string groupID, string userID, EResourceType resourceType, EResoureReferenceSpec referenceSpec) {
            return base.Channel.GetResourceSpecsAsync(sessioninfos, groupID, userID, resourceType, referenceSpec);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetResourceSpecsByCaptionAsync(CalvoVia.Project.SessionInfos sessioninfos, string groupID, string userID, EResourceType resourceType, string resourceCaption) {
            return base.Channel.GetResourceSpecsByCaptionAsync(sessioninfos, groupID, userID, resourceType, resourceCaption);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetResourceSpecsYoungerThanAsync(CalvoVia.Project.SessionInfos sessioninfos, string groupID, string userID, EResourceType resourceType, System.DateTime youngerThan, bool onlyReferencedResources) {
            return base.Channel.GetResourceSpecsYoungerThanAsync(sessioninfos, groupID, userID, resourceType, youngerThan, onlyReferencedResources);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetResourceSpecsByIDAsync(CalvoVia.Project.SessionInfos sessioninfos, EResourceType resourceType, string resourceID) {
            return base.Channel.GetResourceSpecsByIDAsync(sessioninfos, resourceType, resourceID);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetResourceSpecs2Async(CalvoVia.Project.SessionInfos sessioninfos, string groupID, string userID, EResourceType resourceType, bool all, bool onlyReferencedResources) {
            return base.Channel.GetResourceSpecs2Async(sessioninfos, groupID, userID, resourceType, all, onlyReferencedResources);
        }

        public System.Threading.Tasks.Task<GetFileContentResponse> GetFileContentAsync(GetFileContentRequest request) {
            return base.Channel.GetFileContentAsync(request);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetFirstFileContentPathedAsync(CalvoVia.Project.SessionInfos sessioninfos, string sourceFullPath, int maxSize, bool shared) {
            return base.Channel.GetFirstFileContentPathedAsync(sessioninfos, sourceFullPath, maxSize, shared);
        }

        public System.Threading.Tasks.Task<GetFirstFileContentResponse> GetFirstFileContentAsync(GetFirstFileContentRequest request) {
            return base.Channel.GetFirstFileContentAsync(request);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetNextFileContentAsync(CalvoVia.Project.SessionInfos sessioninfos, int maxSize) {
            return base.Channel.GetNextFileContentAsync(sessioninfos, maxSize);
        }

        public System.Threading.Tasks.Task<SetFileContentResponse> SetFileContentAsync(SetFileContentRequest request) {
            return base.Channel.SetFileContentAsync(request);
        }

        public System.Threading.Tasks.Task<SetFileContentStartResponse> SetFileContentStartAsync(SetFileContentStartRequest request) {
            return base.Channel.SetFileContentStartAsync(request);
        }

        public System.Threading.Tasks.Task<SetFileContentAppendResponse> SetFileContentAppendAsync(SetFileContentAppendRequest request) {
            return base.Channel.SetFileContentAppendAsync(request);
        }

        public System.Threading.Tasks.Task<SetFileContentFinishResponse> SetFileContentFinishAsync(SetFileContentFinishRequest request) {
            return base.Channel.SetFileContentFinishAsync(request);
        }

        public System.Threading.Tasks.Task<MoveResourceResponse> MoveResourceAsync(MoveResourceRequest request) {
            return base.Channel.MoveResourceAsync(request);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> DeleteResourceAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedSourceResource) {
            return base.Channel.DeleteResourceAsync(sessioninfos, serializedSourceResource);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> RepToZipFileAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedExcludeDirectories, byte[] serializedExcludeFiles) {
            return base.Channel.RepToZipFileAsync(sessioninfos, serializedExcludeDirectories, serializedExcludeFiles);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> RepFromZipFileAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedZipSpec, bool updateRep) {
            return base.Channel.RepFromZipFileAsync(sessioninfos, serializedZipSpec, updateRep);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> SaveStarLightRepositoryAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedStarLightFiles) {
            return base.Channel.SaveStarLightRepositoryAsync(sessioninfos, serializedStarLightFiles);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> SessionGetAvailableSessionsAsync(CalvoVia.Project.SessionInfos sessioninfos, EDataBaseType dbtypeforauth, string userName, string userPassWord, string authDB, string dbServer, byte[] serializedTzi) {
            return base.Channel.SessionGetAvailableSessionsAsync(sessioninfos, dbtypeforauth, userName, userPassWord, authDB, dbServer, serializedTzi);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> DbcGetAvailableSessionsAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, string serverUrl, string dbName, string userName, byte[] serializedTzi) {
            return base.Channel.DbcGetAvailableSessionsAsync(sessioninfos, serializedDbcIdentificator, serverUrl, dbName, userName, serializedTzi);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> SessionDestroySessionAsync(CalvoVia.Project.SessionInfos sessioninfos, EDataBaseType dbtypeforauth, string userName, string userPassWord, string authDB, string dbServer, string sessionID) {
            return base.Channel.SessionDestroySessionAsync(sessioninfos, dbtypeforauth, userName, userPassWord, authDB, dbServer, sessionID);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> UncommittedWritesCountAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator) {
            return base.Channel.UncommittedWritesCountAsync(sessioninfos, serializedDbcIdentificator);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetUseTransactionAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator) {
            return base.Channel.GetUseTransactionAsync(sessioninfos, serializedDbcIdentificator);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> SetUseTransactionAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, bool value) {
            return base.Channel.SetUseTransactionAsync(sessioninfos, serializedDbcIdentificator, value);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> SetSessionEndAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator) {
            return base.Channel.SetSessionEndAsync(sessioninfos, serializedDbcIdentificator);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> CommitAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator) {
            return base.Channel.CommitAsync(sessioninfos, serializedDbcIdentificator);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> RollBackAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator) {
            return base.Channel.RollBackAsync(sessioninfos, serializedDbcIdentificator);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> RollBackToSavePointAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, string savePointName) {
            return base.Channel.RollBackToSavePointAsync(sessioninfos, serializedDbcIdentificator, savePointName);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> SetSavePointAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, string caption, string description) {
            return base.Channel.SetSavePointAsync(sessioninfos, serializedDbcIdentificator, caption, description);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetSavePointsAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator) {
            return base.Channel.GetSavePointsAsync(sessioninfos, serializedDbcIdentificator);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> OpenWcfSessionAsync(string projectname, string username, System.Collections.Generic.List<CalvoVia.Project.WcfInfos> oldwcfinfos) {
            return base.Channel.OpenWcfSessionAsync(projectname, username, oldwcfinfos);
        }

        public System.Threading.Tasks.Task<bool> CloseWcfSessionAsync(CalvoVia.Project.SessionInfos sessioninfos) {
            return base.Channel.CloseWcfSessionAsync(sessioninfos);
        }

        public System.Threading.Tasks.Task<string> PingAsync(string name) {
            return base.Channel.PingAsync(name);
        }

        public System.Threading.Tasks.Task<string> ExtendedPingAsync(int fn, string servername) {
            return base.Channel.ExtendedPingAsync(fn, servername);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> WriteRepositoryFileAsync(CalvoVia.Project.SessionInfos sessioninfos, string documentName, CalvoVia.Controls.ExcelBaseObj.EDocumentType documentType, string groupId, string userId, byte[] compressedDocumentBuffer) {
            return base.Channel.WriteRepositoryFileAsync(sessioninfos, documentName, documentType, groupId, userId, compressedDocumentBuffer);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetPdfSerialDefinitionsAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] bytes) {
            return base.Channel.GetPdfSerialDefinitionsAsync(sessioninfos, bytes);
        }

        public System.Threading.Tasks.Task<string> SetPdfSerialDefinitionsAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] infos) {
            return base.Channel.SetPdfSerialDefinitionsAsync(sessioninfos, infos);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetGenSettingsAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] bytes) {
            return base.Channel.GetGenSettingsAsync(sessioninfos, bytes);
        }

        public System.Threading.Tasks.Task<string> SetGenSettingsAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] infos) {
            return base.Channel.SetGenSettingsAsync(sessioninfos, infos);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> RecalcExcelAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] bytes) {
            return base.Channel.RecalcExcelAsync(sessioninfos, bytes);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> RecalcAllPowerAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] savebytes) {
            return base.Channel.RecalcAllPowerAsync(sessioninfos, savebytes);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> OpenWcfSession2Async(CalvoVia.Project.ETalveTroClient caller, int userid, string projectname, string username, System.Collections.Generic.List<CalvoVia.Project.WcfInfos> oldwcfinfos) {
            return base.Channel.OpenWcfSession2Async(caller, userid, projectname, username, oldwcfinfos);
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.List<string>> GetLoginNamesAsync(string projectname, string username) {
            return base.Channel.GetLoginNamesAsync(projectname, username);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetServerStatisticsAsync(CalvoVia.Project.SessionInfos sessioninfos) {
            return base.Channel.GetServerStatisticsAsync(sessioninfos);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetServerInfosAsync(CalvoVia.Project.SessionInfos sessioninfos, EFunctionTypeInfos type) {
            return base.Channel.GetServerInfosAsync(sessioninfos, type);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetGeneralServerStatisticsAsync(CalvoVia.Project.SessionInfos sessioninfos, int func) {
            return base.Channel.GetGeneralServerStatisticsAsync(sessioninfos, func);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetServerStatusAsync(CalvoVia.Project.SessionInfos sessioninfos) {
            return base.Channel.GetServerStatusAsync(sessioninfos);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetMetaInfosAsync(CalvoVia.Project.SessionInfos sessioninfos) {
            return base.Channel.GetMetaInfosAsync(sessioninfos);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.EServerResult> SetLanguageAsync(CalvoVia.Project.SessionInfos sessioninfos, int languageindex) {
            return base.Channel.SetLanguageAsync(sessioninfos, languageindex);
        }

        public System.Threading.Tasks.Task<string> SyreVoLogoutAsync(CalvoVia.Project.SessionInfos sessioninfos) {
            return base.Channel.SyreVoLogoutAsync(sessioninfos);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> WcfservercommandAsync(CalvoVia.Project.SessionInfos sessioninfos, CalvoVia.Project.WcfServerommands.EServerComand command, byte[] infos, byte[] data) {
            return base.Channel.WcfservercommandAsync(sessioninfos, command, infos, data);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> WriteDataWithPlannerInfosAsync(CalvoVia.Project.SessionInfos sessioninfos, int colindex, int rowindex, string objectuid, double val, double oldval, string valtext, byte[] serializedParameter) {
            return base.Channel.WriteDataWithPlannerInfosAsync(sessioninfos, colindex, rowindex, objectuid, val, oldval, valtext, serializedParameter);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> WriteDataAsync(CalvoVia.Project.SessionInfos sessioninfos, int colindex, int rowindex, string objectuid, double val, double oldval, string valtext, byte[] serCompElementIn) {
            return base.Channel.WriteDataAsync(sessioninfos, colindex, rowindex, objectuid, val, oldval, valtext, serCompElementIn);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetDataAsync(CalvoVia.Project.SessionInfos sessioninfos, CalvoVia.Server.LoadOnDemandRequest request) {
            return base.Channel.GetDataAsync(sessioninfos, request);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> WriteDataOldStyleAsync(CalvoVia.Project.SessionInfos sessioninfos, string cube, System.Collections.Generic.List<string> els, double val, double oldval, string valtext) {
            return base.Channel.WriteDataOldStyleAsync(sessioninfos, cube, els, val, oldval, valtext);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> SendDataAsync(CalvoVia.Project.SessionInfos sessioninfos, string objectuid, byte[] senddata) {
            return base.Channel.SendDataAsync(sessioninfos, objectuid, senddata);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> WriteCommentAsync(CalvoVia.Project.SessionInfos sessioninfos, int colindex, int rowindex, string objectuid, string valtext) {
            return base.Channel.WriteCommentAsync(sessioninfos, colindex, rowindex, objectuid, valtext);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> TextConnectionAsync(CalvoVia.Project.SessionInfos sessioninfos, int length) {
            return base.Channel.TextConnectionAsync(sessioninfos, length);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetVBAssemblyAsync(CalvoVia.Project.SessionInfos sessioninfos) {
            return base.Channel.GetVBAssemblyAsync(sessioninfos);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> CompileAssemblyAsync(CalvoVia.Project.SessionInfos sessioninfos, bool save, string code, string pagename) {
            return base.Channel.CompileAssemblyAsync(sessioninfos, save, code, pagename);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> CompileAssemblyWithProjectNameAsync(CalvoVia.Project.SessionInfos sessioninfos, bool save, string code, string pagename, string projectname) {
            return base.Channel.CompileAssemblyWithProjectNameAsync(sessioninfos, save, code, pagename, projectname);
        }

        public System.Threading.Tasks.Task<string> SetPAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] infos) {
            return base.Channel.SetPAsync(sessioninfos, infos);
        }

        public System.Threading.Tasks.Task<string> SyreVoLogin2Async(CalvoVia.Project.SessionInfos sessioninfos, byte[] infos) {
            return base.Channel.SyreVoLogin2Async(sessioninfos, infos);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetTraceAsync(CalvoVia.Project.SessionInfos sessioninfos, string name) {
            return base.Channel.GetTraceAsync(sessioninfos, name);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetErrorTraceAsync(CalvoVia.Project.SessionInfos sessioninfos, string name) {
            return base.Channel.GetErrorTraceAsync(sessioninfos, name);
        }

        public System.Threading.Tasks.Task<string> GetResourceByNameAsync(CalvoVia.Project.SessionInfos sessioninfos, CalvoVia.AllPower.EPresResourceType type, string name) {
            return base.Channel.GetResourceByNameAsync(sessioninfos, type, name);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetSerializedPresProjectAsync(CalvoVia.Project.SessionInfos sessioninfos) {
            return base.Channel.GetSerializedPresProjectAsync(sessioninfos);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetSerializedPresProject2Async(CalvoVia.Project.SessionInfos sessioninfos, string projectname) {
            return base.Channel.GetSerializedPresProject2Async(sessioninfos, projectname);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetDocumentAsync(CalvoVia.Project.SessionInfos sessioninfos, bool doid, string idorname, CalvoVia.Themes.ELanravanThemeItemType specifictypeIn) {
            return base.Channel.GetDocumentAsync(sessioninfos, doid, idorname, specifictypeIn);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetSerializedPresPageAsync(CalvoVia.Project.SessionInfos sessioninfos, string name) {
            return base.Channel.GetSerializedPresPageAsync(sessioninfos, name);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetSerializedPresPage2Async(CalvoVia.Project.SessionInfos sessioninfos, string name, string projectname) {
            return base.Channel.GetSerializedPresPage2Async(sessioninfos, name, projectname);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetSerializedThemesAsync(CalvoVia.Project.SessionInfos sessioninfos, bool allIn, CalvoVia.Themes.ELanravanThemeItemType specifictypeIn) {
            return base.Channel.GetSerializedThemesAsync(sessioninfos, allIn, specifictypeIn);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetSerializedThemesSomeTypesAsync(CalvoVia.Project.SessionInfos sessioninfos, bool allIn, System.Collections.Generic.List<CalvoVia.Themes.ELanravanThemeItemType> showThemeItemTypeIn) {
            return base.Channel.GetSerializedThemesSomeTypesAsync(sessioninfos, allIn, showThemeItemTypeIn);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> CreateNewDocumentAsync(CalvoVia.Project.SessionInfos sessioninfos, bool allIn, CalvoVia.Themes.ELanravanThemeItemType resTypeIn, string nameIn, bool isPublic, string themeResId, string themeGroupId, string themeUserId) {
            return base.Channel.CreateNewDocumentAsync(sessioninfos, allIn, resTypeIn, nameIn, isPublic, themeResId, themeGroupId, themeUserId);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> SaveDocumentAsync(CalvoVia.Project.SessionInfos sessioninfos, bool allIn, string resIdIn, string groupIdIn, string userIdIn, CalvoVia.Themes.ELanravanThemeItemType themeItemType) {
            return base.Channel.SaveDocumentAsync(sessioninfos, allIn, resIdIn, groupIdIn, userIdIn, themeItemType);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetSerializedItemsAsync(CalvoVia.Project.SessionInfos sessioninfos, CalvoVia.Project.PresItemInfos2 iteminfos) {
            return base.Channel.GetSerializedItemsAsync(sessioninfos, iteminfos);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> OpenAllPowerObjectAsync(CalvoVia.Project.SessionInfos sessioninfos, CalvoVia.AllPower.AllPowerInfos infos) {
            return base.Channel.OpenAllPowerObjectAsync(sessioninfos, infos);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetObjectInfosAsync(CalvoVia.Project.SessionInfos sessioninfos, CalvoVia.AllPower.DocumentInfo infos) {
            return base.Channel.GetObjectInfosAsync(sessioninfos, infos);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> ExecuteServerScriptAsync(CalvoVia.Project.SessionInfos sessioninfos, CalvoVia.Project.ServerScript serverscript) {
            return base.Channel.ExecuteServerScriptAsync(sessioninfos, serverscript);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> ExecuteServerActionAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] actionbytes) {
            return base.Channel.ExecuteServerActionAsync(sessioninfos, actionbytes);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> ExecuteServerActionsAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] actionsbytes) {
            return base.Channel.ExecuteServerActionsAsync(sessioninfos, actionsbytes);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetUserInfosAsync(CalvoVia.Project.SessionInfos sessioninfos) {
            return base.Channel.GetUserInfosAsync(sessioninfos);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> ChangePresentationPageAsync(CalvoVia.Project.SessionInfos sessioninfos, string pagename, CalvoVia.Project.ObjectInfos pageobjectinfos) {
            return base.Channel.ChangePresentationPageAsync(sessioninfos, pagename, pageobjectinfos);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> SaveStarLightAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] savebytes) {
            return base.Channel.SaveStarLightAsync(sessioninfos, savebytes);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetExtendedUserInfosAsync(CalvoVia.Project.SessionInfos sessioninfos, int lang, bool b1, string s1) {
            return base.Channel.GetExtendedUserInfosAsync(sessioninfos, lang, b1, s1);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> UWPGetActualMemAsync(CalvoVia.Project.SessionInfos sessioninfos, string dbNameIn, string cubeID, CalvoVia.MetaInfos.EStarDimType dimTypeIn, string datasetViewIdIn, string datasetViewnodeIdIn) {
            return base.Channel.UWPGetActualMemAsync(sessioninfos, dbNameIn, cubeID, dimTypeIn, datasetViewIdIn, datasetViewnodeIdIn);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetAllProjectsAsync(CalvoVia.Project.SessionInfos sessioninfos) {
            return base.Channel.GetAllProjectsAsync(sessioninfos);
        }

        public System.Threading.Tasks.Task<EActivateResult> CallAcAsync(byte[] infos) {
            return base.Channel.CallAcAsync(infos);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> CloseSyreVoServerSessionAsync(CalvoVia.Project.SessionInfos sessioninfos, ECloseNetmikSessionOption closeOption) {
            return base.Channel.CloseSyreVoServerSessionAsync(sessioninfos, closeOption);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> EchoAsync(CalvoVia.Project.SessionInfos sessioninfos, string echostring) {
            return base.Channel.EchoAsync(sessioninfos, echostring);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> OpenServerSessionAsync(CalvoVia.Project.SessionInfos sessioninfos, bool checkLicense, byte[] userEncryptedName, byte[] userEncryptedPassWord, byte[] userEncryptedAuthentifikationDB, byte[] userEncryptedWindowsDomain, byte[] userEncryptedMaschineName, byte[] userEncryptedDnsDomain, bool newPrivatePwd, string clientCultureInfo, byte[] userEncryptedDbServer, string sessionID, bool dbcMonitor) {
            return base.Channel.OpenServerSessionAsync(sessioninfos, checkLicense, userEncryptedName, userEncryptedPassWord, userEncryptedAuthentifikationDB, userEncryptedWindowsDomain, userEncryptedMaschineName, userEncryptedDnsDomain, newPrivatePwd, clientCultureInfo, userEncryptedDbServer, sessionID, dbcMonitor);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> CacheDirPathAsync(CalvoVia.Project.SessionInfos sessioninfos, string machine) {
            return base.Channel.CacheDirPathAsync(sessioninfos, machine);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetDatabaseConnectionSpecsAsync(CalvoVia.Project.SessionInfos sessioninfos, bool all) {
            return base.Channel.GetDatabaseConnectionSpecsAsync(sessioninfos, all);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetDatabaseConnectionSpecsForTypeAsync(CalvoVia.Project.SessionInfos sessioninfos, EDataBaseType dbtype, bool all) {
            return base.Channel.GetDatabaseConnectionSpecsForTypeAsync(sessioninfos, dbtype, all);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> AddDatabaseConnectionAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDatabaseConnection) {
            return base.Channel.AddDatabaseConnectionAsync(sessioninfos, serializedDatabaseConnection);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> AddPrivateDatabaseConnectionAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDatabaseConnectionSpec, byte[] encryptedPwd) {
            return base.Channel.AddPrivateDatabaseConnectionAsync(sessioninfos, serializedDatabaseConnectionSpec, encryptedPwd);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> ChangePrivatePasswordAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] encryptedDbName, byte[] encryptedUserName, byte[] encryptedOldPwd, byte[] encryptedNewPwd) {
            return base.Channel.ChangePrivatePasswordAsync(sessioninfos, encryptedDbName, encryptedUserName, encryptedOldPwd, encryptedNewPwd);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> SessionFunctionAsync(CalvoVia.Project.SessionInfos sessioninfos, ESessionFunction sessionfunction, byte[] serializedParameter) {
            return base.Channel.SessionFunctionAsync(sessioninfos, sessionfunction, serializedParameter);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetPropertyAsync(CalvoVia.Project.SessionInfos sessioninfos, ESessionProperty sessionPropertyType) {
            return base.Channel.GetPropertyAsync(sessioninfos, sessionPropertyType);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> SetPropertyAsync(CalvoVia.Project.SessionInfos sessioninfos, ESessionProperty sessionPropertyType, byte[] propValue) {
            return base.Channel.SetPropertyAsync(sessioninfos, sessionPropertyType, propValue);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetAllUsersAsync(CalvoVia.Project.SessionInfos sessioninfos, EUserFilter filter) {
            return base.Channel.GetAllUsersAsync(sessioninfos, filter);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> RemoveDatabaseConnectionAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator) {
            return base.Channel.RemoveDatabaseConnectionAsync(sessioninfos, serializedDbcIdentificator);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> ClearPrivateThemesAsync(CalvoVia.Project.SessionInfos sessioninfos) {
            return base.Channel.ClearPrivateThemesAsync(sessioninfos);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> ClearPublicThemesAsync(CalvoVia.Project.SessionInfos sessioninfos) {
            return base.Channel.ClearPublicThemesAsync(sessioninfos);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> AcknowledgeSyreVoMessagesAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedMsgIds) {
            return base.Channel.AcknowledgeSyreVoMessagesAsync(sessioninfos, serializedMsgIds);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> BroadcastSyreVoMessageAsync(CalvoVia.Project.SessionInfos sessioninfos, string msgCaption, string msgDescription, byte[] serializedContent, byte[] serializedRecipientGroups, byte[] serializedRecipientUsers) {
            return base.Channel.BroadcastSyreVoMessageAsync(sessioninfos, msgCaption, msgDescription, serializedContent, serializedRecipientGroups, serializedRecipientUsers);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetThemeAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedThemeResSpec) {
            return base.Channel.GetThemeAsync(sessioninfos, serializedThemeResSpec);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> ReOpenAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator) {
            return base.Channel.ReOpenAsync(sessioninfos, serializedDbcIdentificator);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> DbcFunctionAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, EDbcFunction dbcFunction, byte[] serializedParameter) {
            return base.Channel.DbcFunctionAsync(sessioninfos, serializedDbcIdentificator, dbcFunction, serializedParameter);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> UserFuncRightsAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator) {
            return base.Channel.UserFuncRightsAsync(sessioninfos, serializedDbcIdentificator);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> UnitDescriptionsAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator) {
            return base.Channel.UnitDescriptionsAsync(sessioninfos, serializedDbcIdentificator);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetCubeSpecAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDatabaseConnectionSpec, byte[] serializedCubeSpec) {
            return base.Channel.GetCubeSpecAsync(sessioninfos, serializedDatabaseConnectionSpec, serializedCubeSpec);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetDimInfosAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator) {
            return base.Channel.GetDimInfosAsync(sessioninfos, serializedDbcIdentificator);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetFunctionStatisticsAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator) {
            return base.Channel.GetFunctionStatisticsAsync(sessioninfos, serializedDbcIdentificator);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetText1Async(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, byte[] parameters) {
            return base.Channel.GetText1Async(sessioninfos, serializedDbcIdentificator, parameters);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetText2Async(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, byte[] serializedMemIds, int cubeID, bool byGetMultiple) {
            return base.Channel.GetText2Async(sessioninfos, serializedDbcIdentificator, serializedMemIds, cubeID, byGetMultiple);
        }

        public System.Threading.Tasks.Task<GetText4Response> GetText4Async(GetText4Request request) {
            return base.Channel.GetText4Async(request);
        }

        public System.Threading.Tasks.Task<string> GetLanravanOlapDatabaseServerAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, string databaseID) {
            return base.Channel.GetLanravanOlapDatabaseServerAsync(sessioninfos, serializedDbcIdentificator, databaseID);
        }

        public System.Threading.Tasks.Task<int> GetLanravanOlapDatabasePortAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, string databaseID) {
            return base.Channel.GetLanravanOlapDatabasePortAsync(sessioninfos, serializedDbcIdentificator, databaseID);
        }

        public System.Threading.Tasks.Task CloseLanravanAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator) {
            return base.Channel.CloseLanravanAsync(sessioninfos, serializedDbcIdentificator);
        }

        public System.Threading.Tasks.Task<AskAttributeMemberListResponse> AskAttributeMemberListAsync(AskAttributeMemberListRequest request) {
            return base.Channel.AskAttributeMemberListAsync(request);
        }

        public System.Threading.Tasks.Task<AskLanravanQueryResponse> AskLanravanQueryAsync(AskLanravanQueryRequest request) {
            return base.Channel.AskLanravanQueryAsync(request);
        }

        public System.Threading.Tasks.Task CloseNetLanravanAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, ECloseNetmikSessionOption closeOption) {
            return base.Channel.CloseNetLanravanAsync(sessioninfos, serializedDbcIdentificator, closeOption);
        }

        public System.Threading.Tasks.Task ConnectNetLanravanAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, string serverNameAndPort, string dbSessionID) {
            return base.Channel.ConnectNetLanravanAsync(sessioninfos, serializedDbcIdentificator, serverNameAndPort, dbSessionID);
        }

        public System.Threading.Tasks.Task<AskLanravanNetQueryResponse> AskLanravanNetQueryAsync(AskLanravanNetQueryRequest request) {
            return base.Channel.AskLanravanNetQueryAsync(request);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> ReadDataOdboAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, string mdxQuery, byte[] serializedQueryOptions) {
            return base.Channel.ReadDataOdboAsync(sessioninfos, serializedDbcIdentificator, mdxQuery, serializedQueryOptions);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> ImportClientFileAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, string cubeid, int mode, string defname, string text) {
            return base.Channel.ImportClientFileAsync(sessioninfos, serializedDbcIdentificator, cubeid, mode, defname, text);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> ReadDataBulkListAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, byte[] serializedarametersArrays) {
            return base.Channel.ReadDataBulkListAsync(sessioninfos, serializedDbcIdentificator, serializedarametersArrays);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> ReadDataBulkAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, byte[] parametersArray) {
            return base.Channel.ReadDataBulkAsync(sessioninfos, serializedDbcIdentificator, parametersArray);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> ReadDataCompressedAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, byte[] parameters) {
            return base.Channel.ReadDataCompressedAsync(sessioninfos, serializedDbcIdentificator, parameters);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> ReadDataAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, ELanravanCubeType cubeType, SerializableFilterQueryCollection filterQueries, int cubeID, ELanravanQueryOption queryOption, System.Collections.Generic.List<int> allDimIDs, SerializableLanravanSubset periodMems, SerializableLanravanSubsetCollection colSubsets, SerializableLanravanSubsetCollection rowSubsets, SerializableLanravanSlicerMemCollection slicers, SerializableLanravanSubsetCollection extendedSlicers, SerializableSyreVoAttributeCollection syreVoAttributes, bool hideAbstractMems, bool forceGetSingle, SerializableForecastSpec forecastSpec, bool askForDataversion) {
            return base.Channel.ReadDataAsync(sessioninfos, serializedDbcIdentificator, cubeType, filterQueries, cubeID, queryOption, allDimIDs, periodMems, colSubsets, rowSubsets, slicers, extendedSlicers, syreVoAttributes, hideAbstractMems, forceGetSingle, forecastSpec, askForDataversion);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> ReadDataExt2Async(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, ELanravanCubeType cubeType, byte[] serializedFilterQueries, int cubeID, ELanravanQueryOption queryOption, System.Collections.Generic.List<int> allDimIDs, byte[] serializedPeriodMems, byte[] serializedColSubsets, byte[] serializedRowSubsets, byte[] serializedSlicers, byte[] serializedExtendedSlicers, byte[] serializedSyreVoAttributes, bool hideAbstractMems, bool removeEmptyRows, bool removeEmptyCols) {
            return base.Channel.ReadDataExt2Async(sessioninfos, serializedDbcIdentificator, cubeType, serializedFilterQueries, cubeID, queryOption, allDimIDs, serializedPeriodMems, serializedColSubsets, serializedRowSubsets, serializedSlicers, serializedExtendedSlicers, serializedSyreVoAttributes, hideAbstractMems, removeEmptyRows, removeEmptyCols);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> ReadDataExtAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, ELanravanCubeType cubeType, byte[] serializedFilterQueries, int cubeID, ELanravanQueryOption queryOption, System.Collections.Generic.List<int> allDimIDs, byte[] serializedPeriodMems, byte[] serializedColSubsets, byte[] serializedRowSubsets, byte[] serializedSlicers, byte[] serializedExtendedSlicers, byte[] serializedSyreVoAttributes, bool hideAbstractMems) {
            return base.Channel.ReadDataExtAsync(sessioninfos, serializedDbcIdentificator, cubeType, serializedFilterQueries, cubeID, queryOption, allDimIDs, serializedPeriodMems, serializedColSubsets, serializedRowSubsets, serializedSlicers, serializedExtendedSlicers, serializedSyreVoAttributes, hideAbstractMems);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> ReadTextBulkAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, byte[] parametersArray) {
            return base.Channel.ReadTextBulkAsync(sessioninfos, serializedDbcIdentificator, parametersArray);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> ReadTextCompressedAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, byte[] parameters) {
            return base.Channel.ReadTextCompressedAsync(sessioninfos, serializedDbcIdentificator, parameters);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> ReadTextAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, ELanravanCubeType cubeType, SerializableFilterQueryCollection filterQueries, int cubeID, ELanravanQueryOption queryOption, System.Collections.Generic.List<int> allDimIDs, SerializableLanravanSubsetCollection colSubsets, SerializableLanravanSubsetCollection rowSubsets, SerializableLanravanSlicerMemCollection slicers, SerializableSyreVoAttributeCollection syreVoAttributes, bool hideAbstractMems, bool forceGetSingle, SerializableForecastSpec forecastSpec, bool askForDataversion) {
            return base.Channel.ReadTextAsync(sessioninfos, serializedDbcIdentificator, cubeType, filterQueries, cubeID, queryOption, allDimIDs, colSubsets, rowSubsets, slicers, syreVoAttributes, hideAbstractMems, forceGetSingle, forecastSpec, askForDataversion);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetAllActIDsAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, string cubeID, string yearDimID, string weekDimID, string peroidDimID, int yearViewID, int weekViewID, int periodViewID, int datasetViewID) {
            return base.Channel.GetAllActIDsAsync(sessioninfos, serializedDbcIdentificator, cubeID, yearDimID, weekDimID, peroidDimID, yearViewID, weekViewID, periodViewID, datasetViewID);
        }

        public System.Threading.Tasks.Task<GetUserInfos2Response> GetUserInfos2Async(GetUserInfos2Request request) {
            return base.Channel.GetUserInfos2Async(request);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> PutLanravanOlapServerFeatureAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, int func, int param1, int param2) {
            return base.Channel.PutLanravanOlapServerFeatureAsync(sessioninfos, serializedDbcIdentificator, func, param1, param2);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> CheckServerStatusAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, string databaseID, string pcName, int cmd) {
            return base.Channel.CheckServerStatusAsync(sessioninfos, serializedDbcIdentificator, databaseID, pcName, cmd);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetSerializableMemsByteArrayAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, byte[] serializedViewSpec, bool fetchKeys) {
            return base.Channel.GetSerializableMemsByteArrayAsync(sessioninfos, serializedDbcIdentificator, serializedViewSpec, fetchKeys);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> SendFileMBAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, int func, string sourcePath, string destPath, bool doCompress, bool doCrypt) {
            return base.Channel.SendFileMBAsync(sessioninfos, serializedDbcIdentificator, func, sourcePath, destPath, doCompress, doCrypt);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> ReadDataSingleValuesAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, byte[] parametersArray) {
            return base.Channel.ReadDataSingleValuesAsync(sessioninfos, serializedDbcIdentificator, parametersArray);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> ReadTextSingleValuesAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, byte[] parametersArray) {
            return base.Channel.ReadTextSingleValuesAsync(sessioninfos, serializedDbcIdentificator, parametersArray);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetDocContentsAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedResourceSpecCollection) {
            return base.Channel.GetDocContentsAsync(sessioninfos, serializedResourceSpecCollection);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetImportDefsAsync(CalvoVia.Project.SessionInfos sessioninfos, string dbName, int dbIntType, string cubeId) {
            return base.Channel.GetImportDefsAsync(sessioninfos, dbName, dbIntType, cubeId);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> DoImportAsync(CalvoVia.Project.SessionInfos sessioninfos, string importName, string dbName, int dbType, string cubeID, bool withDataFile, byte[] dataFileBuffer) {
            return base.Channel.DoImportAsync(sessioninfos, importName, dbName, dbType, cubeID, withDataFile, dataFileBuffer);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> StarlightFunctionAsync(CalvoVia.Project.SessionInfos sessioninfos, EStarlightFunction starlightFunction, byte[] serializedParameter) {
            return base.Channel.StarlightFunctionAsync(sessioninfos, starlightFunction, serializedParameter);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> LanravanDataAsync(CalvoVia.Project.SessionInfos sessioninfos, string dbidIn, string cubenameIn, int optionIn, int yearoffsetIn, System.Collections.Generic.List<string> elementsIn) {
            return base.Channel.LanravanDataAsync(sessioninfos, dbidIn, cubenameIn, optionIn, yearoffsetIn, elementsIn);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetGroupingSummaryAsync(CalvoVia.Project.SessionInfos sessioninfos) {
            return base.Channel.GetGroupingSummaryAsync(sessioninfos);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> OpenAdminSessionAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] encryptedAdminName, byte[] encryptedAdminPassWord, byte[] encryptedAuthentication) {
            return base.Channel.OpenAdminSessionAsync(sessioninfos, encryptedAdminName, encryptedAdminPassWord, encryptedAuthentication);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> CloseAdminSessionAsync(CalvoVia.Project.SessionInfos sessioninfos) {
            return base.Channel.CloseAdminSessionAsync(sessioninfos);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetAdminPropertyAsync(CalvoVia.Project.SessionInfos sessioninfos, EAdminSessionProperty propertyType) {
            return base.Channel.GetAdminPropertyAsync(sessioninfos, propertyType);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> SetAdminPropertyAsync(CalvoVia.Project.SessionInfos sessioninfos, EAdminSessionProperty propertyType, byte[] propValue) {
            return base.Channel.SetAdminPropertyAsync(sessioninfos, propertyType, propValue);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> AdminSessionFunctionAsync(CalvoVia.Project.SessionInfos sessioninfos, EAdminSessionFunction sessionfunction, byte[] serializedParameter) {
            return base.Channel.AdminSessionFunctionAsync(sessioninfos, sessionfunction, serializedParameter);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> AdminBroadcastSyreVoMessageAsync(CalvoVia.Project.SessionInfos sessioninfos, string msgCaption, string msgDescription, byte[] serializedMsgContent, byte[] serializedRecipientGroups, byte[] serializedRecipientUsers) {
            return base.Channel.AdminBroadcastSyreVoMessageAsync(sessioninfos, msgCaption, msgDescription, serializedMsgContent, serializedRecipientGroups, serializedRecipientUsers);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> AdminBroadcastSyreVoMessage2Async(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedMsgContent) {
            return base.Channel.AdminBroadcastSyreVoMessage2Async(sessioninfos, serializedMsgContent);
        }

        public System.Threading.Tasks.Task<CalvoVia.Project.ServerData> AdminGetOdboCatalogAsync(CalvoVia.Project.SessionInfos sessioninfos, string metaInfoDir) {
            return base.Channel.AdminGetOdboCatalogAsync(sessioninfos, metaInfoDir);
        }

        public virtual System.Threading.Tasks.Task OpenAsync() {
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndOpen));
        }

        public virtual System.Threading.Tasks.Task CloseAsync() {
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginClose(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndClose));
        }

        private static System.ServiceModel.Channels.Binding GetBindingForEndpoint(EndpointConfiguration endpointConfiguration) {
            if ((endpointConfiguration == EndpointConfiguration.BasicHttpBinding_ITalveTroWCFService)) {
                System.ServiceModel.BasicHttpBinding result = new System.ServiceModel.BasicHttpBinding();
                result.MaxBufferSize = int.MaxValue;
                result.ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max;
                result.MaxReceivedMessageSize = 2147483647;
                result.AllowCookies = true;
                return result;
            }
            if ((endpointConfiguration == EndpointConfiguration.NetTcpBinding_ITalveTroWCFService)) {
                System.ServiceModel.NetTcpBinding result = new System.ServiceModel.NetTcpBinding();
                result.MaxBufferSize = int.MaxValue;
                result.ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max;
                result.MaxReceivedMessageSize = 2147483647;
                result.Security.Mode = System.ServiceModel.SecurityMode.None;
                return result;
            }
            throw new System.InvalidOperationException(string.Format("Es wurde kein Endpunkt mit dem Namen \"{0}\" gefunden.", endpointConfiguration));
        }

        private static System.ServiceModel.EndpointAddress GetEndpointAddress(EndpointConfiguration endpointConfiguration) {
            if ((endpointConfiguration == EndpointConfiguration.BasicHttpBinding_ITalveTroWCFService)) {
                return new System.ServiceModel.EndpointAddress("http://wcfhost.example:8888/TalveTroWCF/TalveTroWCFService/");
            }
            if ((endpointConfiguration == EndpointConfiguration.NetTcpBinding_ITalveTroWCFService)) {
                return new System.ServiceModel.EndpointAddress("net.tcp://wcfhost.example:4502/TalveTroWCF/TalveTroWCFService/");
            }
            throw new System.InvalidOperationException(string.Format("Es wurde kein Endpunkt mit dem Namen \"{0}\" gefunden.", endpointConfiguration));
        }
        
        /// <summary>
        /// Represents the endpoint configurations supported by the client.
        /// </summary>
        public enum EndpointConfiguration {
            
            /// <summary>
            /// Equivalent configuration signature: basicHttpBinding.
            /// </summary>
            BasicHttpBinding_ITalveTroWCFService,
            
            /// <summary>
            /// Equivalent configuration signature: netTcpBinding.
            /// </summary>
            NetTcpBinding_ITalveTroWCFService,
        }
    }
}
