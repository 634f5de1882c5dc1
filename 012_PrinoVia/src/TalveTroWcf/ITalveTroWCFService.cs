#pragma warning disable 1591

namespace PrinoVia.TalveTroWcf {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="PrinoVia.TalveTroWcf.ITalveTroWCFService")]
    public interface ITalveTroWCFService
    {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/AdminGetOdboCubes", ReplyAction="http://tempuri.org/ITalveTroWCFService/AdminGetOdboCubesResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> AdminGetOdboCubesAsync(CalvoVia.Project.SessionInfos sessioninfos, string metaInfoDir, string catalogFileName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/AdminGetOdboDims", ReplyAction="http://tempuri.org/ITalveTroWCFService/AdminGetOdboDimsResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> AdminGetOdboDimsAsync(CalvoVia.Project.SessionInfos sessioninfos, string metaInfoDir, string catalogFileName, string cubeFileName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/AdminGetOdboHiers", ReplyAction="http://tempuri.org/ITalveTroWCFService/AdminGetOdboHiersResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> AdminGetOdboHiersAsync(CalvoVia.Project.SessionInfos sessioninfos, string metaInfoDir, string catalogFileName, string cubeFileName, string dimFileName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/AdminGetOdboMems", ReplyAction="http://tempuri.org/ITalveTroWCFService/AdminGetOdboMemsResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> AdminGetOdboMemsAsync(CalvoVia.Project.SessionInfos sessioninfos, string metaInfoDir, string catalogFileName, string cubeFileName, string dimFileName, string hierFileName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/AdminClearMetaInfo", ReplyAction="http://tempuri.org/ITalveTroWCFService/AdminClearMetaInfoResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> AdminClearMetaInfoAsync(CalvoVia.Project.SessionInfos sessioninfos, string dirName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/AdminSetMetaInfoStart", ReplyAction="http://tempuri.org/ITalveTroWCFService/AdminSetMetaInfoStartResponse")]
        System.Threading.Tasks.Task<AdminSetMetaInfoStartResponse> AdminSetMetaInfoStartAsync(AdminSetMetaInfoStartRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/AdminSetMetaInfoAppend", ReplyAction="http://tempuri.org/ITalveTroWCFService/AdminSetMetaInfoAppendResponse")]
        System.Threading.Tasks.Task<AdminSetMetaInfoAppendResponse> AdminSetMetaInfoAppendAsync(AdminSetMetaInfoAppendRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/AdminSetMetaInfoFinish", ReplyAction="http://tempuri.org/ITalveTroWCFService/AdminSetMetaInfoFinishResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> AdminSetMetaInfoFinishAsync(CalvoVia.Project.SessionInfos sessioninfos, string fileName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/AdminGetMetaFileContentStart", ReplyAction="http://tempuri.org/ITalveTroWCFService/AdminGetMetaFileContentStartResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> AdminGetMetaFileContentStartAsync(CalvoVia.Project.SessionInfos sessioninfos, string dirName, string fileName, int maxSize);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/AdminGetNextMetaFileContent", ReplyAction="http://tempuri.org/ITalveTroWCFService/AdminGetNextMetaFileContentResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> AdminGetNextMetaFileContentAsync(CalvoVia.Project.SessionInfos sessioninfos, string fileName, int maxSize);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/AdminGetThemes", ReplyAction="http://tempuri.org/ITalveTroWCFService/AdminGetThemesResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> AdminGetThemesAsync(CalvoVia.Project.SessionInfos sessioninfos, string groupID, string userID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/AdminMoveTheme", ReplyAction="http://tempuri.org/ITalveTroWCFService/AdminMoveThemeResponse")]
        System.Threading.Tasks.Task<AdminMoveThemeResponse> AdminMoveThemeAsync(AdminMoveThemeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/AdminMoveResource", ReplyAction="http://tempuri.org/ITalveTroWCFService/AdminMoveResourceResponse")]
        System.Threading.Tasks.Task<AdminMoveResourceResponse> AdminMoveResourceAsync(AdminMoveResourceRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/AdminGetDoc", ReplyAction="http://tempuri.org/ITalveTroWCFService/AdminGetDocResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> AdminGetDocAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedResourceSpec);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/AdminSetDoc", ReplyAction="http://tempuri.org/ITalveTroWCFService/AdminSetDocResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> AdminSetDocAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDoc);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/AdminSetFileContentStart", ReplyAction="http://tempuri.org/ITalveTroWCFService/AdminSetFileContentStartResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> AdminSetFileContentStartAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedResourceSpec, byte[] fileContent, int bytesToWrite);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/AdminSetFileContentAppend", ReplyAction="http://tempuri.org/ITalveTroWCFService/AdminSetFileContentAppendResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> AdminSetFileContentAppendAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] fileContent, int bytesToWrite);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/AdminDeleteResource", ReplyAction="http://tempuri.org/ITalveTroWCFService/AdminDeleteResourceResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> AdminDeleteResourceAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedSourceResource);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/AdminRepToZipFile", ReplyAction="http://tempuri.org/ITalveTroWCFService/AdminRepToZipFileResponse")]
        System.Threading.Tasks.Task<AdminRepToZipFileResponse> AdminRepToZipFileAsync(AdminRepToZipFileRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/AdminRepFromZipFile", ReplyAction="http://tempuri.org/ITalveTroWCFService/AdminRepFromZipFileResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> AdminRepFromZipFileAsync(CalvoVia.Project.SessionInfos sessioninfos, string zipFileFullPath, bool updateRep);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/AdminGetFirstFileContentByResourceSpec", ReplyAction="http://tempuri.org/ITalveTroWCFService/AdminGetFirstFileContentByResourceSpecResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> AdminGetFirstFileContentByResourceSpecAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedResourceSpec, int maxSize);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/AdminGetFirstFileContentByFilePath", ReplyAction="http://tempuri.org/ITalveTroWCFService/AdminGetFirstFileContentByFilePathResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> AdminGetFirstFileContentByFilePathAsync(CalvoVia.Project.SessionInfos sessioninfos, string fileFullPath, int maxSize, bool shared);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/AdminGetNextFileContent", ReplyAction="http://tempuri.org/ITalveTroWCFService/AdminGetNextFileContentResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> AdminGetNextFileContentAsync(CalvoVia.Project.SessionInfos sessioninfos, int maxSize);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/AdminGetExtendedResourceSpecs1", ReplyAction="http://tempuri.org/ITalveTroWCFService/AdminGetExtendedResourceSpecs1Response")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> AdminGetExtendedResourceSpecs1Async(CalvoVia.Project.SessionInfos sessioninfos, string groupID, string userID, EResourceType resourceType, bool all, bool onlyReferencedResources);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/AdminGetExtendedResourceSpecs2", ReplyAction="http://tempuri.org/ITalveTroWCFService/AdminGetExtendedResourceSpecs2Response")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> AdminGetExtendedResourceSpecs2Async(CalvoVia.Project.SessionInfos sessioninfos, string groupID, string userID, EResourceType resourceType, EResoureReferenceSpec referenceSpec);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/AdminGetExtendedResourceSpecs3", ReplyAction="http://tempuri.org/ITalveTroWCFService/AdminGetExtendedResourceSpecs3Response")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> AdminGetExtendedResourceSpecs3Async(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedSimpleSpecs);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/SetBasisElementsOnServer", ReplyAction="http://tempuri.org/ITalveTroWCFService/SetBasisElementsOnServerResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> SetBasisElementsOnServerAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, string cubeid, string dimid, int viewID, byte[] idsfile);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/SyreVoPlannerFunc", ReplyAction="http://tempuri.org/ITalveTroWCFService/SyreVoPlannerFuncResponse")]
        System.Threading.Tasks.Task<SyreVoPlannerFuncResponse> SyreVoPlannerFuncAsync(SyreVoPlannerFuncRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/GetFileList", ReplyAction="http://tempuri.org/ITalveTroWCFService/GetFileListResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetFileListAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, int cmd, int maxsize, string cubeid);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/GetFileList2", ReplyAction="http://tempuri.org/ITalveTroWCFService/GetFileList2Response")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetFileList2Async(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, int cmd, string cubeid);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/PutFileList", ReplyAction="http://tempuri.org/ITalveTroWCFService/PutFileListResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> PutFileListAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, int cmd, string cubeid, string text);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/CallServerBatch", ReplyAction="http://tempuri.org/ITalveTroWCFService/CallServerBatchResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> CallServerBatchAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, string serverBatchName, string clientBatchContent, string dataContent, string defContent);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/WriteDataNetLanravan", ReplyAction="http://tempuri.org/ITalveTroWCFService/WriteDataNetLanravanResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> WriteDataNetLanravanAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, int cubeID, System.Collections.Generic.List<int> viewIdTuple, System.Collections.Generic.List<int> viewNodeIdTuple, double value);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/WriteTextNetLanravan", ReplyAction="http://tempuri.org/ITalveTroWCFService/WriteTextNetLanravanResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> WriteTextNetLanravanAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, int cubeID, System.Collections.Generic.List<int> viewIdTuple, System.Collections.Generic.List<int> viewNodeIdTuple, string value);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/WriteDataLanravan", ReplyAction="http://tempuri.org/ITalveTroWCFService/WriteDataLanravanResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> WriteDataLanravanAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, string cubeID, ELanravanCubeType cubeType, byte[] serializedColSubset, byte[] serializedRowSubset, byte[] serializedSlicers, byte[] serializedCells, System.Collections.Generic.List<int> allDimIDs, int option);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/WriteTextLanravan", ReplyAction="http://tempuri.org/ITalveTroWCFService/WriteTextLanravanResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> WriteTextLanravanAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, string cubeID, ELanravanCubeType cubeType, byte[] serializedColSubset, byte[] serializedRowSubset, byte[] serializedSlicers, byte[] serializedCells, System.Collections.Generic.List<int> allDimIDs);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/WriteLanravanCell", ReplyAction="http://tempuri.org/ITalveTroWCFService/WriteLanravanCellResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> WriteLanravanCellAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, string cubeID, ELanravanCubeType cubeType, byte[] serializedWriteCell, int option);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/WriteLanravanCells", ReplyAction="http://tempuri.org/ITalveTroWCFService/WriteLanravanCellsResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> WriteLanravanCellsAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, string cubeID, ELanravanCubeType cubeType, byte[] serializedWriteCells, int option);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/WriteLanravanBlockData", ReplyAction="http://tempuri.org/ITalveTroWCFService/WriteLanravanBlockDataResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> WriteLanravanBlockDataAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, string cubeID, ELanravanCubeType cubeType, byte[] serializedWriteCells);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/GetLock", ReplyAction="http://tempuri.org/ITalveTroWCFService/GetLockResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetLockAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedResourceSpec);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/SetLock", ReplyAction="http://tempuri.org/ITalveTroWCFService/SetLockResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> SetLockAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedResourceSpecs, byte[] serializedLock);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/RemoveLock", ReplyAction="http://tempuri.org/ITalveTroWCFService/RemoveLockResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> RemoveLockAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedResourceSpecs, string userID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/IsActual", ReplyAction="http://tempuri.org/ITalveTroWCFService/IsActualResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> IsActualAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedExtendedResourceSpec);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/GetNonActuals", ReplyAction="http://tempuri.org/ITalveTroWCFService/GetNonActualsResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetNonActualsAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedExtendedResourceSpecs);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/GetRefencesCount", ReplyAction="http://tempuri.org/ITalveTroWCFService/GetRefencesCountResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetRefencesCountAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedResourceSpec);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/GetResourceSpec", ReplyAction="http://tempuri.org/ITalveTroWCFService/GetResourceSpecResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetResourceSpecAsync(CalvoVia.Project.SessionInfos sessioninfos, string groupID, string userID, EResourceType resourceType, string resourceID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/GetResourceSpecs", ReplyAction="http://tempuri.org/ITalveTroWCFService/GetResourceSpecsResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetResourceSpecsAsync(CalvoVia.Project.SessionInfos sessioninfos, string groupID, string userID, EResourceType resourceType, EResoureReferenceSpec referenceSpec);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/GetResourceSpecsByCaption", ReplyAction="http://tempuri.org/ITalveTroWCFService/GetResourceSpecsByCaptionResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetResourceSpecsByCaptionAsync(CalvoVia.Project.SessionInfos sessioninfos, string groupID, string userID, EResourceType resourceType, string resourceCaption);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/GetResourceSpecsYoungerThan", ReplyAction="http://tempuri.org/ITalveTroWCFService/GetResourceSpecsYoungerThanResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetResourceSpecsYoungerThanAsync(CalvoVia.Project.SessionInfos sessioninfos, string groupID, string userID, EResourceType resourceType, System.DateTime youngerThan, bool onlyReferencedResources);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/GetResourceSpecsByID", ReplyAction="http://tempuri.org/ITalveTroWCFService/GetResourceSpecsByIDResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetResourceSpecsByIDAsync(CalvoVia.Project.SessionInfos sessioninfos, EResourceType resourceType, string resourceID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/GetResourceSpecs2", ReplyAction="http://tempuri.org/ITalveTroWCFService/GetResourceSpecs2Response")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetResourceSpecs2Async(CalvoVia.Project.SessionInfos sessioninfos, string groupID, string userID, EResourceType resourceType, bool all, bool onlyReferencedResources);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/GetFileContent", ReplyAction="http://tempuri.org/ITalveTroWCFService/GetFileContentResponse")]
        System.Threading.Tasks.Task<GetFileContentResponse> GetFileContentAsync(GetFileContentRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/GetFirstFileContentPathed", ReplyAction="http://tempuri.org/ITalveTroWCFService/GetFirstFileContentPathedResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetFirstFileContentPathedAsync(CalvoVia.Project.SessionInfos sessioninfos, string sourceFullPath, int maxSize, bool shared);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/GetFirstFileContent", ReplyAction="http://tempuri.org/ITalveTroWCFService/GetFirstFileContentResponse")]
        System.Threading.Tasks.Task<GetFirstFileContentResponse> GetFirstFileContentAsync(GetFirstFileContentRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/GetNextFileContent", ReplyAction="http://tempuri.org/ITalveTroWCFService/GetNextFileContentResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetNextFileContentAsync(CalvoVia.Project.SessionInfos sessioninfos, int maxSize);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/SetFileContent", ReplyAction="http://tempuri.org/ITalveTroWCFService/SetFileContentResponse")]
        System.Threading.Tasks.Task<SetFileContentResponse> SetFileContentAsync(SetFileContentRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/SetFileContentStart", ReplyAction="http://tempuri.org/ITalveTroWCFService/SetFileContentStartResponse")]
        System.Threading.Tasks.Task<SetFileContentStartResponse> SetFileContentStartAsync(SetFileContentStartRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/SetFileContentAppend", ReplyAction="http://tempuri.org/ITalveTroWCFService/SetFileContentAppendResponse")]
        System.Threading.Tasks.Task<SetFileContentAppendResponse> SetFileContentAppendAsync(SetFileContentAppendRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/SetFileContentFinish", ReplyAction="http://tempuri.org/ITalveTroWCFService/SetFileContentFinishResponse")]
        System.Threading.Tasks.Task<SetFileContentFinishResponse> SetFileContentFinishAsync(SetFileContentFinishRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/MoveResource", ReplyAction="http://tempuri.org/ITalveTroWCFService/MoveResourceResponse")]
        System.Threading.Tasks.Task<MoveResourceResponse> MoveResourceAsync(MoveResourceRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/DeleteResource", ReplyAction="http://tempuri.org/ITalveTroWCFService/DeleteResourceResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> DeleteResourceAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedSourceResource);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/RepToZipFile", ReplyAction="http://tempuri.org/ITalveTroWCFService/RepToZipFileResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> RepToZipFileAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedExcludeDirectories, byte[] serializedExcludeFiles);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/RepFromZipFile", ReplyAction="http://tempuri.org/ITalveTroWCFService/RepFromZipFileResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> RepFromZipFileAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedZipSpec, bool updateRep);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/SaveStarLightRepository", ReplyAction="http://tempuri.org/ITalveTroWCFService/SaveStarLightRepositoryResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> SaveStarLightRepositoryAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedStarLightFiles);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/SessionGetAvailableSessions", ReplyAction="http://tempuri.org/ITalveTroWCFService/SessionGetAvailableSessionsResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> SessionGetAvailableSessionsAsync(CalvoVia.Project.SessionInfos sessioninfos, EDataBaseType dbtypeforauth, string userName, string userPassWord, string authDB, string dbServer, byte[] serializedTzi);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/DbcGetAvailableSessions", ReplyAction="http://tempuri.org/ITalveTroWCFService/DbcGetAvailableSessionsResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> DbcGetAvailableSessionsAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, string serverUrl, string dbName, string userName, byte[] serializedTzi);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/SessionDestroySession", ReplyAction="http://tempuri.org/ITalveTroWCFService/SessionDestroySessionResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> SessionDestroySessionAsync(CalvoVia.Project.SessionInfos sessioninfos, EDataBaseType dbtypeforauth, string userName, string userPassWord, string authDB, string dbServer, string sessionID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/UncommittedWritesCount", ReplyAction="http://tempuri.org/ITalveTroWCFService/UncommittedWritesCountResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> UncommittedWritesCountAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/GetUseTransaction", ReplyAction="http://tempuri.org/ITalveTroWCFService/GetUseTransactionResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetUseTransactionAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/SetUseTransaction", ReplyAction="http://tempuri.org/ITalveTroWCFService/SetUseTransactionResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> SetUseTransactionAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, bool value);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/SetSessionEnd", ReplyAction="http://tempuri.org/ITalveTroWCFService/SetSessionEndResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> SetSessionEndAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/Commit", ReplyAction="http://tempuri.org/ITalveTroWCFService/CommitResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> CommitAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/RollBack", ReplyAction="http://tempuri.org/ITalveTroWCFService/RollBackResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> RollBackAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/RollBackToSavePoint", ReplyAction="http://tempuri.org/ITalveTroWCFService/RollBackToSavePointResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> RollBackToSavePointAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, string savePointName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/SetSavePoint", ReplyAction="http://tempuri.org/ITalveTroWCFService/SetSavePointResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> SetSavePointAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, string caption, string description);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/GetSavePoints", ReplyAction="http://tempuri.org/ITalveTroWCFService/GetSavePointsResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetSavePointsAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/OpenWcfSession", ReplyAction="http://tempuri.org/ITalveTroWCFService/OpenWcfSessionResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> OpenWcfSessionAsync(string projectname, string username, System.Collections.Generic.List<CalvoVia.Project.WcfInfos> oldwcfinfos);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/CloseWcfSession", ReplyAction="http://tempuri.org/ITalveTroWCFService/CloseWcfSessionResponse")]
        System.Threading.Tasks.Task<bool> CloseWcfSessionAsync(CalvoVia.Project.SessionInfos sessioninfos);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/Ping", ReplyAction="http://tempuri.org/ITalveTroWCFService/PingResponse")]
        System.Threading.Tasks.Task<string> PingAsync(string name);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/ExtendedPing", ReplyAction="http://tempuri.org/ITalveTroWCFService/ExtendedPingResponse")]
        System.Threading.Tasks.Task<string> ExtendedPingAsync(int fn, string servername);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/WriteRepositoryFile", ReplyAction="http://tempuri.org/ITalveTroWCFService/WriteRepositoryFileResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> WriteRepositoryFileAsync(CalvoVia.Project.SessionInfos sessioninfos, string documentName, CalvoVia.Controls.ExcelBaseObj.EDocumentType documentType, string groupId, string userId, byte[] compressedDocumentBuffer);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/GetPdfSerialDefinitions", ReplyAction="http://tempuri.org/ITalveTroWCFService/GetPdfSerialDefinitionsResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetPdfSerialDefinitionsAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] bytes);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/SetPdfSerialDefinitions", ReplyAction="http://tempuri.org/ITalveTroWCFService/SetPdfSerialDefinitionsResponse")]
        System.Threading.Tasks.Task<string> SetPdfSerialDefinitionsAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] infos);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/GetGenSettings", ReplyAction="http://tempuri.org/ITalveTroWCFService/GetGenSettingsResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetGenSettingsAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] bytes);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/SetGenSettings", ReplyAction="http://tempuri.org/ITalveTroWCFService/SetGenSettingsResponse")]
        System.Threading.Tasks.Task<string> SetGenSettingsAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] infos);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/RecalcExcel", ReplyAction="http://tempuri.org/ITalveTroWCFService/RecalcExcelResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> RecalcExcelAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] bytes);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/RecalcAllPower", ReplyAction="http://tempuri.org/ITalveTroWCFService/RecalcAllPowerResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> RecalcAllPowerAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] savebytes);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/OpenWcfSession2", ReplyAction="http://tempuri.org/ITalveTroWCFService/OpenWcfSession2Response")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> OpenWcfSession2Async(CalvoVia.Project.ETalveTroClient caller, int userid, string projectname, string username, System.Collections.Generic.List<CalvoVia.Project.WcfInfos> oldwcfinfos);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/GetLoginNames", ReplyAction="http://tempuri.org/ITalveTroWCFService/GetLoginNamesResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<string>> GetLoginNamesAsync(string projectname, string username);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/GetServerStatistics", ReplyAction="http://tempuri.org/ITalveTroWCFService/GetServerStatisticsResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetServerStatisticsAsync(CalvoVia.Project.SessionInfos sessioninfos);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/GetServerInfos", ReplyAction="http://tempuri.org/ITalveTroWCFService/GetServerInfosResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetServerInfosAsync(CalvoVia.Project.SessionInfos sessioninfos, EFunctionTypeInfos type);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/GetGeneralServerStatistics", ReplyAction="http://tempuri.org/ITalveTroWCFService/GetGeneralServerStatisticsResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetGeneralServerStatisticsAsync(CalvoVia.Project.SessionInfos sessioninfos, int func);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/GetServerStatus", ReplyAction="http://tempuri.org/ITalveTroWCFService/GetServerStatusResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetServerStatusAsync(CalvoVia.Project.SessionInfos sessioninfos);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/GetMetaInfos", ReplyAction="http://tempuri.org/ITalveTroWCFService/GetMetaInfosResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetMetaInfosAsync(CalvoVia.Project.SessionInfos sessioninfos);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/SetLanguage", ReplyAction="http://tempuri.org/ITalveTroWCFService/SetLanguageResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.EServerResult> SetLanguageAsync(CalvoVia.Project.SessionInfos sessioninfos, int languageindex);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/SyreVoLogout", ReplyAction="http://tempuri.org/ITalveTroWCFService/SyreVoLogoutResponse")]
        System.Threading.Tasks.Task<string> SyreVoLogoutAsync(CalvoVia.Project.SessionInfos sessioninfos);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/Wcfservercommand", ReplyAction="http://tempuri.org/ITalveTroWCFService/WcfservercommandResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> WcfservercommandAsync(CalvoVia.Project.SessionInfos sessioninfos, CalvoVia.Project.WcfServerommands.EServerComand command, byte[] infos, byte[] data);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/WriteDataWithPlannerInfos", ReplyAction="http://tempuri.org/ITalveTroWCFService/WriteDataWithPlannerInfosResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> WriteDataWithPlannerInfosAsync(CalvoVia.Project.SessionInfos sessioninfos, int colindex, int rowindex, string objectuid, double val, double oldval, string valtext, byte[] serializedParameter);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/WriteData", ReplyAction="http://tempuri.org/ITalveTroWCFService/WriteDataResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> WriteDataAsync(CalvoVia.Project.SessionInfos sessioninfos, int colindex, int rowindex, string objectuid, double val, double oldval, string valtext, byte[] serCompElementIn);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/GetData", ReplyAction="http://tempuri.org/ITalveTroWCFService/GetDataResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetDataAsync(CalvoVia.Project.SessionInfos sessioninfos, CalvoVia.Server.LoadOnDemandRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/WriteDataOldStyle", ReplyAction="http://tempuri.org/ITalveTroWCFService/WriteDataOldStyleResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> WriteDataOldStyleAsync(CalvoVia.Project.SessionInfos sessioninfos, string cube, System.Collections.Generic.List<string> els, double val, double oldval, string valtext);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/SendData", ReplyAction="http://tempuri.org/ITalveTroWCFService/SendDataResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> SendDataAsync(CalvoVia.Project.SessionInfos sessioninfos, string objectuid, byte[] senddata);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/WriteComment", ReplyAction="http://tempuri.org/ITalveTroWCFService/WriteCommentResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> WriteCommentAsync(CalvoVia.Project.SessionInfos sessioninfos, int colindex, int rowindex, string objectuid, string valtext);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/TextConnection", ReplyAction="http://tempuri.org/ITalveTroWCFService/TextConnectionResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> TextConnectionAsync(CalvoVia.Project.SessionInfos sessioninfos, int length);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/GetVBAssembly", ReplyAction="http://tempuri.org/ITalveTroWCFService/GetVBAssemblyResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetVBAssemblyAsync(CalvoVia.Project.SessionInfos sessioninfos);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/CompileAssembly", ReplyAction="http://tempuri.org/ITalveTroWCFService/CompileAssemblyResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> CompileAssemblyAsync(CalvoVia.Project.SessionInfos sessioninfos, bool save, string code, string pagename);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/CompileAssemblyWithProjectName", ReplyAction="http://tempuri.org/ITalveTroWCFService/CompileAssemblyWithProjectNameResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> CompileAssemblyWithProjectNameAsync(CalvoVia.Project.SessionInfos sessioninfos, bool save, string code, string pagename, string projectname);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/SetP", ReplyAction="http://tempuri.org/ITalveTroWCFService/SetPResponse")]
        System.Threading.Tasks.Task<string> SetPAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] infos);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/SyreVoLogin2", ReplyAction="http://tempuri.org/ITalveTroWCFService/SyreVoLogin2Response")]
        System.Threading.Tasks.Task<string> SyreVoLogin2Async(CalvoVia.Project.SessionInfos sessioninfos, byte[] infos);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/GetTrace", ReplyAction="http://tempuri.org/ITalveTroWCFService/GetTraceResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetTraceAsync(CalvoVia.Project.SessionInfos sessioninfos, string name);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/GetErrorTrace", ReplyAction="http://tempuri.org/ITalveTroWCFService/GetErrorTraceResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetErrorTraceAsync(CalvoVia.Project.SessionInfos sessioninfos, string name);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/GetResourceByName", ReplyAction="http://tempuri.org/ITalveTroWCFService/GetResourceByNameResponse")]
        System.Threading.Tasks.Task<string> GetResourceByNameAsync(CalvoVia.Project.SessionInfos sessioninfos, CalvoVia.AllPower.EPresResourceType type, string name);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/GetSerializedPresProject", ReplyAction="http://tempuri.org/ITalveTroWCFService/GetSerializedPresProjectResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetSerializedPresProjectAsync(CalvoVia.Project.SessionInfos sessioninfos);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/GetSerializedPresProject2", ReplyAction="http://tempuri.org/ITalveTroWCFService/GetSerializedPresProject2Response")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetSerializedPresProject2Async(CalvoVia.Project.SessionInfos sessioninfos, string projectname);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/GetDocument", ReplyAction="http://tempuri.org/ITalveTroWCFService/GetDocumentResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetDocumentAsync(CalvoVia.Project.SessionInfos sessioninfos, bool doid, string idorname, CalvoVia.Themes.ELanravanThemeItemType specifictypeIn);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/GetSerializedPresPage", ReplyAction="http://tempuri.org/ITalveTroWCFService/GetSerializedPresPageResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetSerializedPresPageAsync(CalvoVia.Project.SessionInfos sessioninfos, string name);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/GetSerializedPresPage2", ReplyAction="http://tempuri.org/ITalveTroWCFService/GetSerializedPresPage2Response")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetSerializedPresPage2Async(CalvoVia.Project.SessionInfos sessioninfos, string name, string projectname);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/GetSerializedThemes", ReplyAction="http://tempuri.org/ITalveTroWCFService/GetSerializedThemesResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetSerializedThemesAsync(CalvoVia.Project.SessionInfos sessioninfos, bool allIn, CalvoVia.Themes.ELanravanThemeItemType specifictypeIn);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/GetSerializedThemesSomeTypes", ReplyAction="http://tempuri.org/ITalveTroWCFService/GetSerializedThemesSomeTypesResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetSerializedThemesSomeTypesAsync(CalvoVia.Project.SessionInfos sessioninfos, bool allIn, System.Collections.Generic.List<CalvoVia.Themes.ELanravanThemeItemType> showThemeItemTypeIn);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/CreateNewDocument", ReplyAction="http://tempuri.org/ITalveTroWCFService/CreateNewDocumentResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> CreateNewDocumentAsync(CalvoVia.Project.SessionInfos sessioninfos, bool allIn, CalvoVia.Themes.ELanravanThemeItemType resTypeIn, string nameIn, bool isPublic, string themeResId, string themeGroupId, string themeUserId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/SaveDocument", ReplyAction="http://tempuri.org/ITalveTroWCFService/SaveDocumentResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> SaveDocumentAsync(CalvoVia.Project.SessionInfos sessioninfos, bool allIn, string resIdIn, string groupIdIn, string userIdIn, CalvoVia.Themes.ELanravanThemeItemType themeItemType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/GetSerializedItems", ReplyAction="http://tempuri.org/ITalveTroWCFService/GetSerializedItemsResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetSerializedItemsAsync(CalvoVia.Project.SessionInfos sessioninfos, CalvoVia.Project.PresItemInfos2 iteminfos);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/OpenAllPowerObject", ReplyAction="http://tempuri.org/ITalveTroWCFService/OpenAllPowerObjectResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> OpenAllPowerObjectAsync(CalvoVia.Project.SessionInfos sessioninfos, CalvoVia.AllPower.AllPowerInfos infos);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/GetObjectInfos", ReplyAction="http://tempuri.org/ITalveTroWCFService/GetObjectInfosResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetObjectInfosAsync(CalvoVia.Project.SessionInfos sessioninfos, CalvoVia.AllPower.DocumentInfo infos);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/ExecuteServerScript", ReplyAction="http://tempuri.org/ITalveTroWCFService/ExecuteServerScriptResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> ExecuteServerScriptAsync(CalvoVia.Project.SessionInfos sessioninfos, CalvoVia.Project.ServerScript serverscript);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/ExecuteServerAction", ReplyAction="http://tempuri.org/ITalveTroWCFService/ExecuteServerActionResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> ExecuteServerActionAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] actionbytes);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/ExecuteServerActions", ReplyAction="http://tempuri.org/ITalveTroWCFService/ExecuteServerActionsResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> ExecuteServerActionsAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] actionsbytes);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/GetUserInfos", ReplyAction="http://tempuri.org/ITalveTroWCFService/GetUserInfosResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetUserInfosAsync(CalvoVia.Project.SessionInfos sessioninfos);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/ChangePresentationPage", ReplyAction="http://tempuri.org/ITalveTroWCFService/ChangePresentationPageResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> ChangePresentationPageAsync(CalvoVia.Project.SessionInfos sessioninfos, string pagename, CalvoVia.Project.ObjectInfos pageobjectinfos);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/SaveStarLight", ReplyAction="http://tempuri.org/ITalveTroWCFService/SaveStarLightResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> SaveStarLightAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] savebytes);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/GetExtendedUserInfos", ReplyAction="http://tempuri.org/ITalveTroWCFService/GetExtendedUserInfosResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetExtendedUserInfosAsync(CalvoVia.Project.SessionInfos sessioninfos, int lang, bool b1, string s1);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/UWPGetActualMem", ReplyAction="http://tempuri.org/ITalveTroWCFService/UWPGetActualMemResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> UWPGetActualMemAsync(CalvoVia.Project.SessionInfos sessioninfos, string dbNameIn, string cubeID, CalvoVia.MetaInfos.EStarDimType dimTypeIn, string datasetViewIdIn, string datasetViewnodeIdIn);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/GetAllProjects", ReplyAction="http://tempuri.org/ITalveTroWCFService/GetAllProjectsResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetAllProjectsAsync(CalvoVia.Project.SessionInfos sessioninfos);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/CallAc", ReplyAction="http://tempuri.org/ITalveTroWCFService/CallAcResponse")]
        System.Threading.Tasks.Task<EActivateResult> CallAcAsync(byte[] infos);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/CloseSyreVoServerSession", ReplyAction="http://tempuri.org/ITalveTroWCFService/CloseSyreVoServerSessionResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> CloseSyreVoServerSessionAsync(CalvoVia.Project.SessionInfos sessioninfos, ECloseNetmikSessionOption closeOption);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/Echo", ReplyAction="http://tempuri.org/ITalveTroWCFService/EchoResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> EchoAsync(CalvoVia.Project.SessionInfos sessioninfos, string echostring);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/OpenServerSession", ReplyAction="http://tempuri.org/ITalveTroWCFService/OpenServerSessionResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> OpenServerSessionAsync(CalvoVia.Project.SessionInfos sessioninfos, bool checkLicense, byte[] userEncryptedName, byte[] userEncryptedPassWord, byte[] userEncryptedAuthentifikationDB, byte[] userEncryptedWindowsDomain, byte[] userEncryptedMaschineName, byte[] userEncryptedDnsDomain, bool newPrivatePwd, string clientCultureInfo, byte[] userEncryptedDbServer, string sessionID, bool dbcMonitor);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/CacheDirPath", ReplyAction="http://tempuri.org/ITalveTroWCFService/CacheDirPathResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> CacheDirPathAsync(CalvoVia.Project.SessionInfos sessioninfos, string machine);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/GetDatabaseConnectionSpecs", ReplyAction="http://tempuri.org/ITalveTroWCFService/GetDatabaseConnectionSpecsResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetDatabaseConnectionSpecsAsync(CalvoVia.Project.SessionInfos sessioninfos, bool all);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/GetDatabaseConnectionSpecsForType", ReplyAction="http://tempuri.org/ITalveTroWCFService/GetDatabaseConnectionSpecsForTypeResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetDatabaseConnectionSpecsForTypeAsync(CalvoVia.Project.SessionInfos sessioninfos, EDataBaseType dbtype, bool all);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/AddDatabaseConnection", ReplyAction="http://tempuri.org/ITalveTroWCFService/AddDatabaseConnectionResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> AddDatabaseConnectionAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDatabaseConnection);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/AddPrivateDatabaseConnection", ReplyAction="http://tempuri.org/ITalveTroWCFService/AddPrivateDatabaseConnectionResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> AddPrivateDatabaseConnectionAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDatabaseConnectionSpec, byte[] encryptedPwd);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/ChangePrivatePassword", ReplyAction="http://tempuri.org/ITalveTroWCFService/ChangePrivatePasswordResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> ChangePrivatePasswordAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] encryptedDbName, byte[] encryptedUserName, byte[] encryptedOldPwd, byte[] encryptedNewPwd);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/SessionFunction", ReplyAction="http://tempuri.org/ITalveTroWCFService/SessionFunctionResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> SessionFunctionAsync(CalvoVia.Project.SessionInfos sessioninfos, ESessionFunction sessionfunction, byte[] serializedParameter);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/GetProperty", ReplyAction="http://tempuri.org/ITalveTroWCFService/GetPropertyResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetPropertyAsync(CalvoVia.Project.SessionInfos sessioninfos, ESessionProperty sessionPropertyType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/SetProperty", ReplyAction="http://tempuri.org/ITalveTroWCFService/SetPropertyResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> SetPropertyAsync(CalvoVia.Project.SessionInfos sessioninfos, ESessionProperty sessionPropertyType, byte[] propValue);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/GetAllUsers", ReplyAction="http://tempuri.org/ITalveTroWCFService/GetAllUsersResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetAllUsersAsync(CalvoVia.Project.SessionInfos sessioninfos, EUserFilter filter);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/RemoveDatabaseConnection", ReplyAction="http://tempuri.org/ITalveTroWCFService/RemoveDatabaseConnectionResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> RemoveDatabaseConnectionAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/ClearPrivateThemes", ReplyAction="http://tempuri.org/ITalveTroWCFService/ClearPrivateThemesResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> ClearPrivateThemesAsync(CalvoVia.Project.SessionInfos sessioninfos);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/ClearPublicThemes", ReplyAction="http://tempuri.org/ITalveTroWCFService/ClearPublicThemesResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> ClearPublicThemesAsync(CalvoVia.Project.SessionInfos sessioninfos);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/AcknowledgeSyreVoMessages", ReplyAction="http://tempuri.org/ITalveTroWCFService/AcknowledgeSyreVoMessagesResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> AcknowledgeSyreVoMessagesAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedMsgIds);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/BroadcastSyreVoMessage", ReplyAction="http://tempuri.org/ITalveTroWCFService/BroadcastSyreVoMessageResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> BroadcastSyreVoMessageAsync(CalvoVia.Project.SessionInfos sessioninfos, string msgCaption, string msgDescription, byte[] serializedContent, byte[] serializedRecipientGroups, byte[] serializedRecipientUsers);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/GetTheme", ReplyAction="http://tempuri.org/ITalveTroWCFService/GetThemeResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetThemeAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedThemeResSpec);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/ReOpen", ReplyAction="http://tempuri.org/ITalveTroWCFService/ReOpenResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> ReOpenAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/DbcFunction", ReplyAction="http://tempuri.org/ITalveTroWCFService/DbcFunctionResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> DbcFunctionAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, EDbcFunction dbcFunction, byte[] serializedParameter);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/UserFuncRights", ReplyAction="http://tempuri.org/ITalveTroWCFService/UserFuncRightsResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> UserFuncRightsAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/UnitDescriptions", ReplyAction="http://tempuri.org/ITalveTroWCFService/UnitDescriptionsResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> UnitDescriptionsAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/GetCubeSpec", ReplyAction="http://tempuri.org/ITalveTroWCFService/GetCubeSpecResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetCubeSpecAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDatabaseConnectionSpec, byte[] serializedCubeSpec);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/GetDimInfos", ReplyAction="http://tempuri.org/ITalveTroWCFService/GetDimInfosResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetDimInfosAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/GetFunctionStatistics", ReplyAction="http://tempuri.org/ITalveTroWCFService/GetFunctionStatisticsResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetFunctionStatisticsAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/GetText1", ReplyAction="http://tempuri.org/ITalveTroWCFService/GetText1Response")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetText1Async(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, byte[] parameters);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/GetText2", ReplyAction="http://tempuri.org/ITalveTroWCFService/GetText2Response")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetText2Async(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, byte[] serializedMemIds, int cubeID, bool byGetMultiple);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/GetText4", ReplyAction="http://tempuri.org/ITalveTroWCFService/GetText4Response")]
        System.Threading.Tasks.Task<GetText4Response> GetText4Async(GetText4Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/GetLanravanOlapDatabaseServer", ReplyAction="http://tempuri.org/ITalveTroWCFService/GetLanravanOlapDatabaseServerResponse")]
        System.Threading.Tasks.Task<string> GetLanravanOlapDatabaseServerAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, string databaseID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/GetLanravanOlapDatabasePort", ReplyAction="http://tempuri.org/ITalveTroWCFService/GetLanravanOlapDatabasePortResponse")]
        System.Threading.Tasks.Task<int> GetLanravanOlapDatabasePortAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, string databaseID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/CloseLanravan", ReplyAction="http://tempuri.org/ITalveTroWCFService/CloseLanravanResponse")]
        System.Threading.Tasks.Task CloseLanravanAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/AskAttributeMemberList", ReplyAction="http://tempuri.org/ITalveTroWCFService/AskAttributeMemberListResponse")]
        System.Threading.Tasks.Task<AskAttributeMemberListResponse> AskAttributeMemberListAsync(AskAttributeMemberListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/AskLanravanQuery", ReplyAction="http://tempuri.org/ITalveTroWCFService/AskLanravanQueryResponse")]
        System.Threading.Tasks.Task<AskLanravanQueryResponse> AskLanravanQueryAsync(AskLanravanQueryRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/CloseNetLanravan", ReplyAction="http://tempuri.org/ITalveTroWCFService/CloseNetLanravanResponse")]
        System.Threading.Tasks.Task CloseNetLanravanAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, ECloseNetmikSessionOption closeOption);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/ConnectNetLanravan", ReplyAction="http://tempuri.org/ITalveTroWCFService/ConnectNetLanravanResponse")]
        System.Threading.Tasks.Task ConnectNetLanravanAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, string serverNameAndPort, string dbSessionID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/AskLanravanNetQuery", ReplyAction="http://tempuri.org/ITalveTroWCFService/AskLanravanNetQueryResponse")]
        System.Threading.Tasks.Task<AskLanravanNetQueryResponse> AskLanravanNetQueryAsync(AskLanravanNetQueryRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/ReadDataOdbo", ReplyAction="http://tempuri.org/ITalveTroWCFService/ReadDataOdboResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> ReadDataOdboAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, string mdxQuery, byte[] serializedQueryOptions);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/ImportClientFile", ReplyAction="http://tempuri.org/ITalveTroWCFService/ImportClientFileResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> ImportClientFileAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, string cubeid, int mode, string defname, string text);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/ReadDataBulkList", ReplyAction="http://tempuri.org/ITalveTroWCFService/ReadDataBulkListResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> ReadDataBulkListAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, byte[] serializedarametersArrays);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/ReadDataBulk", ReplyAction="http://tempuri.org/ITalveTroWCFService/ReadDataBulkResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> ReadDataBulkAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, byte[] parametersArray);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/ReadDataCompressed", ReplyAction="http://tempuri.org/ITalveTroWCFService/ReadDataCompressedResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> ReadDataCompressedAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, byte[] parameters);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/ReadData", ReplyAction="http://tempuri.org/ITalveTroWCFService/ReadDataResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> ReadDataAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, ELanravanCubeType cubeType, SerializableFilterQueryCollection filterQueries, int cubeID, ELanravanQueryOption queryOption, System.Collections.Generic.List<int> allDimIDs, SerializableLanravanSubset periodMems, SerializableLanravanSubsetCollection colSubsets, SerializableLanravanSubsetCollection rowSubsets, SerializableLanravanSlicerMemCollection slicers, SerializableLanravanSubsetCollection extendedSlicers, SerializableSyreVoAttributeCollection syreVoAttributes, bool hideAbstractMems, bool forceGetSingle, SerializableForecastSpec forecastSpec, bool askForDataversion);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/ReadDataExt2", ReplyAction="http://tempuri.org/ITalveTroWCFService/ReadDataExt2Response")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> ReadDataExt2Async(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, ELanravanCubeType cubeType, byte[] serializedFilterQueries, int cubeID, ELanravanQueryOption queryOption, System.Collections.Generic.List<int> allDimIDs, byte[] serializedPeriodMems, byte[] serializedColSubsets, byte[] serializedRowSubsets, byte[] serializedSlicers, byte[] serializedExtendedSlicers, byte[] serializedSyreVoAttributes, bool hideAbstractMems, bool removeEmptyRows, bool removeEmptyCols);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/ReadDataExt", ReplyAction="http://tempuri.org/ITalveTroWCFService/ReadDataExtResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> ReadDataExtAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, ELanravanCubeType cubeType, byte[] serializedFilterQueries, int cubeID, ELanravanQueryOption queryOption, System.Collections.Generic.List<int> allDimIDs, byte[] serializedPeriodMems, byte[] serializedColSubsets, byte[] serializedRowSubsets, byte[] serializedSlicers, byte[] serializedExtendedSlicers, byte[] serializedSyreVoAttributes, bool hideAbstractMems);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/ReadTextBulk", ReplyAction="http://tempuri.org/ITalveTroWCFService/ReadTextBulkResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> ReadTextBulkAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, byte[] parametersArray);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/ReadTextCompressed", ReplyAction="http://tempuri.org/ITalveTroWCFService/ReadTextCompressedResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> ReadTextCompressedAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, byte[] parameters);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/ReadText", ReplyAction="http://tempuri.org/ITalveTroWCFService/ReadTextResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> ReadTextAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, ELanravanCubeType cubeType, SerializableFilterQueryCollection filterQueries, int cubeID, ELanravanQueryOption queryOption, System.Collections.Generic.List<int> allDimIDs, SerializableLanravanSubsetCollection colSubsets, SerializableLanravanSubsetCollection rowSubsets, SerializableLanravanSlicerMemCollection slicers, SerializableSyreVoAttributeCollection syreVoAttributes, bool hideAbstractMems, bool forceGetSingle, SerializableForecastSpec forecastSpec, bool askForDataversion);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/GetAllActIDs", ReplyAction="http://tempuri.org/ITalveTroWCFService/GetAllActIDsResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetAllActIDsAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, string cubeID, string yearDimID, string weekDimID, string peroidDimID, int yearViewID, int weekViewID, int periodViewID, int datasetViewID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/GetUserInfos2", ReplyAction="http://tempuri.org/ITalveTroWCFService/GetUserInfos2Response")]
        System.Threading.Tasks.Task<GetUserInfos2Response> GetUserInfos2Async(GetUserInfos2Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/PutLanravanOlapServerFeature", ReplyAction="http://tempuri.org/ITalveTroWCFService/PutLanravanOlapServerFeatureResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> PutLanravanOlapServerFeatureAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, int func, int param1, int param2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/CheckServerStatus", ReplyAction="http://tempuri.org/ITalveTroWCFService/CheckServerStatusResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> CheckServerStatusAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, string databaseID, string pcName, int cmd);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/GetSerializableMemsByteArray", ReplyAction="http://tempuri.org/ITalveTroWCFService/GetSerializableMemsByteArrayResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetSerializableMemsByteArrayAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, byte[] serializedViewSpec, bool fetchKeys);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/SendFileMB", ReplyAction="http://tempuri.org/ITalveTroWCFService/SendFileMBResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> SendFileMBAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, int func, string sourcePath, string destPath, bool doCompress, bool doCrypt);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/ReadDataSingleValues", ReplyAction="http://tempuri.org/ITalveTroWCFService/ReadDataSingleValuesResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> ReadDataSingleValuesAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, byte[] parametersArray);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/ReadTextSingleValues", ReplyAction="http://tempuri.org/ITalveTroWCFService/ReadTextSingleValuesResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> ReadTextSingleValuesAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, byte[] parametersArray);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/GetDocContents", ReplyAction="http://tempuri.org/ITalveTroWCFService/GetDocContentsResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetDocContentsAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedResourceSpecCollection);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/GetImportDefs", ReplyAction="http://tempuri.org/ITalveTroWCFService/GetImportDefsResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetImportDefsAsync(CalvoVia.Project.SessionInfos sessioninfos, string dbName, int dbIntType, string cubeId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/DoImport", ReplyAction="http://tempuri.org/ITalveTroWCFService/DoImportResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> DoImportAsync(CalvoVia.Project.SessionInfos sessioninfos, string importName, string dbName, int dbType, string cubeID, bool withDataFile, byte[] dataFileBuffer);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/StarlightFunction", ReplyAction="http://tempuri.org/ITalveTroWCFService/StarlightFunctionResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> StarlightFunctionAsync(CalvoVia.Project.SessionInfos sessioninfos, EStarlightFunction starlightFunction, byte[] serializedParameter);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/LanravanData", ReplyAction="http://tempuri.org/ITalveTroWCFService/LanravanDataResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> LanravanDataAsync(CalvoVia.Project.SessionInfos sessioninfos, string dbidIn, string cubenameIn, int optionIn, int yearoffsetIn, System.Collections.Generic.List<string> elementsIn);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/GetGroupingSummary", ReplyAction="http://tempuri.org/ITalveTroWCFService/GetGroupingSummaryResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetGroupingSummaryAsync(CalvoVia.Project.SessionInfos sessioninfos);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/OpenAdminSession", ReplyAction="http://tempuri.org/ITalveTroWCFService/OpenAdminSessionResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> OpenAdminSessionAsync(CalvoVia.Project.SessionInfos sessioninfos, byte[] encryptedAdminName, byte[] encryptedAdminPassWord, byte[] encryptedAuthentication);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/CloseAdminSession", ReplyAction="http://tempuri.org/ITalveTroWCFService/CloseAdminSessionResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> CloseAdminSessionAsync(CalvoVia.Project.SessionInfos sessioninfos);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/GetAdminProperty", ReplyAction="http://tempuri.org/ITalveTroWCFService/GetAdminPropertyResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> GetAdminPropertyAsync(CalvoVia.Project.SessionInfos sessioninfos, EAdminSessionProperty propertyType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/SetAdminProperty", ReplyAction="http://tempuri.org/ITalveTroWCFService/SetAdminPropertyResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> SetAdminPropertyAsync(CalvoVia.Project.SessionInfos sessioninfos, EAdminSessionProperty propertyType, byte[] propValue);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/AdminSessionFunction", ReplyAction="http://tempuri.org/ITalveTroWCFService/AdminSessionFunctionResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> AdminSessionFunctionAsync(CalvoVia.Project.SessionInfos sessioninfos, EAdminSessionFunction sessionfunction, byte[] serializedParameter);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/AdminBroadcastSyreVoMessage", ReplyAction="http://tempuri.org/ITalveTroWCFService/AdminBroadcastSyreVoMessageResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> AdminBroadcastSyreVoMessageAsync(CalvoVia.Project.SessionInfos sessioninfos, string msgCaption, string msgDescription, byte[] serializedMsgContent, byte[] serializedRecipientGroups, byte[] serializedRecipientUsers);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/AdminBroadcastSyreVoMessage2", ReplyAction="http://tempuri.org/ITalveTroWCFService/AdminBroadcastSyreVoMessage2Response")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> AdminBroadcastSyreVoMessage2Async(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedMsgContent);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITalveTroWCFService/AdminGetOdboCatalog", ReplyAction="http://tempuri.org/ITalveTroWCFService/AdminGetOdboCatalogResponse")]
        System.Threading.Tasks.Task<CalvoVia.Project.ServerData> AdminGetOdboCatalogAsync(CalvoVia.Project.SessionInfos sessioninfos, string metaInfoDir);
    }
}
#pragma warning restore 1591
