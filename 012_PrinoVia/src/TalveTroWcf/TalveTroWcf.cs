/*
 * Declares wrapped SOAP message contracts that carry the bodies of service operations. Request
 * types put a CalvoVia.Project.SessionInfos at Order 0, followed by the operation's arguments.
 * Response types put a CalvoVia.Project.ServerData result at Order 0, followed by values handed
 * back to the caller. A caller fills a request through its full constructor, and the service-model
 * runtime writes the public fields, in ascending Order, inside one element named by WrapperName.
 * The reply is read back the same way into a response type. Many arguments are opaque byte arrays
 * whose inner format is settled outside these types. The types share no state and do nothing
 * beyond storing fields.
 */
namespace PrinoVia.TalveTroWcf {

    [System.Diagnostics.DebuggerStepThrough()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "AdminSetMetaInfoStartResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public partial class AdminSetMetaInfoStartResponse {

        /// <summary>
        /// Because IsWrapped is true, both body members become children of a single
        /// AdminSetMetaInfoStartResponse element. Order 0 puts the ServerData result ahead of
        /// fileName. Renumbering the Order values changes the element sequence the other side has
        /// to match.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)]
        public CalvoVia.Project.ServerData AdminSetMetaInfoStartResult;

        /// <summary>
        /// The string the caller sees here is whatever the reply carried. If the reply has no such
        /// element, the field keeps its default of null, and nothing in this type substitutes a
        /// value.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)]
        public string fileName;

        /// <summary>
        /// Leaves both fields at their defaults (null), so anything built through this constructor
        /// must have its fields set before use.
        /// </summary>
        public AdminSetMetaInfoStartResponse() {
        }

        public AdminSetMetaInfoStartResponse(CalvoVia.Project.ServerData AdminSetMetaInfoStartResult, string fileName) {
            // The parameter has the same name as the field, so the this. prefix is what makes the
            // value reach the field. Without it the parameter would be assigned to itself and the
            // field would stay null.
            this.AdminSetMetaInfoStartResult = AdminSetMetaInfoStartResult;
            this.fileName = fileName;
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "AdminSetMetaInfoAppend", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public partial class AdminSetMetaInfoAppendRequest {

        /// <summary>
        /// The wire element is named by WrapperName ("AdminSetMetaInfoAppend"), not by the class
        /// name. Renaming the class leaves the message unchanged, but editing WrapperName changes
        /// what the service receives.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)]
        public CalvoVia.Project.SessionInfos sessioninfos;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)]
        public string fileName;

        /// <summary>
        /// The whole array is serialized, whatever its length. With the default text encodings it
        /// is written as base64, so a 4096-byte buffer becomes 5464 characters (1366 groups of 4).
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 2)]
        public byte[] buffer;

        /// <summary>
        /// Sent as a separate number, unrelated to buffer.Length. Nothing here checks that it lies
        /// between 0 and buffer.Length. For example, a 4096-byte buffer with bytesToWrite 1000
        /// still puts all 4096 bytes on the wire, along with the value 1000.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 3)]
        public int bytesToWrite;

        public AdminSetMetaInfoAppendRequest() {
        }

        /// <summary>
        /// The array is stored by reference, not copied. If the caller changes its buffer after
        /// building the request but before sending it, the changed bytes are what get sent.
        /// </summary>
        public AdminSetMetaInfoAppendRequest(CalvoVia.Project.SessionInfos sessioninfos, string fileName, byte[] buffer, int bytesToWrite) {
            this.sessioninfos = sessioninfos;
            this.fileName = fileName;
            this.buffer = buffer;
            this.bytesToWrite = bytesToWrite;
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "AdminSetMetaInfoAppendResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public partial class AdminSetMetaInfoAppendResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)]
        public CalvoVia.Project.ServerData AdminSetMetaInfoAppendResult;

        /// <summary>
        /// fileName travels in both the Append request and this response. The caller therefore gets
        /// back the service's value, which may differ from the one it sent.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)]
        public string fileName;

        /// <summary>
        /// With this constructor, both AdminSetMetaInfoAppendResult and fileName start as null
        /// until deserialization or the caller fills them.
        /// </summary>
        public AdminSetMetaInfoAppendResponse() {
        }

        public AdminSetMetaInfoAppendResponse(CalvoVia.Project.ServerData AdminSetMetaInfoAppendResult, string fileName) {
            this.AdminSetMetaInfoAppendResult = AdminSetMetaInfoAppendResult;
            this.fileName = fileName;
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "AdminMoveTheme", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public partial class AdminMoveThemeRequest {

        /// <summary>
        /// Like every request type in this namespace, the session object sits at Order 0 so it is
        /// the first child of the wrapper element.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)]
        public CalvoVia.Project.SessionInfos sessioninfos;

        /// <summary>
        /// An opaque byte array: this type neither builds nor checks its contents. Sender and
        /// service must agree on how the bytes are produced and read.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)]
        public byte[] serializedThemeSpec;

        /// <summary>
        /// destGroupID and destUserID are independent strings. Nothing here requires either one to
        /// be set, and any left unset is sent as null.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 2)]
        public string destGroupID;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 3)]
        public string destUserID;

        /// <summary>
        /// If the empty constructor is used and copy is never assigned, the message carries false.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 4)]
        public bool copy;

        public AdminMoveThemeRequest() {
        }

        /// <summary>
        /// The parameters follow the Order values 0 to 4, so positional arguments match the wire
        /// layout. Swapping destGroupID and destUserID still compiles, because both are strings,
        /// and would silently send each value under the other's element.
        /// </summary>
        public AdminMoveThemeRequest(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedThemeSpec, string destGroupID, string destUserID, bool copy) {
            this.sessioninfos = sessioninfos;
            this.serializedThemeSpec = serializedThemeSpec;
            this.destGroupID = destGroupID;
            this.destUserID = destUserID;
            this.copy = copy;
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "AdminMoveThemeResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public partial class AdminMoveThemeResponse {

        /// <summary>
        /// The result occupies Order 0, so it is read before serializedCopiedResources.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)]
        public CalvoVia.Project.ServerData AdminMoveThemeResult;

        /// <summary>
        /// Holds whatever bytes the reply carried, or null if it carried none. Callers that read it
        /// have to allow for the null case.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)]
        public byte[] serializedCopiedResources;

        public AdminMoveThemeResponse() {
        }

        public AdminMoveThemeResponse(CalvoVia.Project.ServerData AdminMoveThemeResult, byte[] serializedCopiedResources) {
            this.AdminMoveThemeResult = AdminMoveThemeResult;
            this.serializedCopiedResources = serializedCopiedResources;
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "AdminMoveResource", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public partial class AdminMoveResourceRequest {

        /// <summary>
        /// Has the same layout as AdminMoveThemeRequest, except that serializedResourceSpec is
        /// inserted at Order 1. That moves serializedThemeSpec to 2, destGroupID to 3, destUserID
        /// to 4 and copy to 5.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)]
        public CalvoVia.Project.SessionInfos sessioninfos;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)]
        public byte[] serializedResourceSpec;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 2)]
        public byte[] serializedThemeSpec;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 3)]
        public string destGroupID;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 4)]
        public string destUserID;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 5)]
        public bool copy;

        public AdminMoveResourceRequest() {
        }

        /// <summary>
        /// serializedResourceSpec and serializedThemeSpec are adjacent byte-array parameters, so
        /// passing them in the wrong order compiles without complaint. Each then goes out under the
        /// other's element name.
        /// </summary>
        public AdminMoveResourceRequest(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedResourceSpec, byte[] serializedThemeSpec, string destGroupID, string destUserID, bool copy) {
            this.sessioninfos = sessioninfos;
            this.serializedResourceSpec = serializedResourceSpec;
            this.serializedThemeSpec = serializedThemeSpec;
            this.destGroupID = destGroupID;
            this.destUserID = destUserID;
            this.copy = copy;
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "AdminMoveResourceResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public partial class AdminMoveResourceResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)]
        public CalvoVia.Project.ServerData AdminMoveResourceResult;

        /// <summary>
        /// Shares its field name with AdminMoveThemeResponse, but it sits in a different wrapper
        /// element, AdminMoveResourceResponse, so the two replies stay distinct on the wire.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)]
        public byte[] serializedCopiedResources;

        public AdminMoveResourceResponse() {
        }

        public AdminMoveResourceResponse(CalvoVia.Project.ServerData AdminMoveResourceResult, byte[] serializedCopiedResources) {
            this.AdminMoveResourceResult = AdminMoveResourceResult;
            this.serializedCopiedResources = serializedCopiedResources;
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "AdminRepToZipFile", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public partial class AdminRepToZipFileRequest {

        /// <summary>
        /// The request carries only the session and two opaque byte arrays. Any list structure
        /// inside them is encoded and decoded outside these types.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)]
        public CalvoVia.Project.SessionInfos sessioninfos;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)]
        public byte[] serializedExcludeDirectories;

        /// <summary>
        /// Like serializedExcludeDirectories, this is optional as far as this type goes. A null
        /// array is accepted by the constructor and stored unchanged.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 2)]
        public byte[] serializedExcludeFiles;

        public AdminRepToZipFileRequest() {
        }

        public AdminRepToZipFileRequest(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedExcludeDirectories, byte[] serializedExcludeFiles) {
            // All three values are stored exactly as passed, with no null checks. The arrays are
            // kept by reference.
            this.sessioninfos = sessioninfos;
            this.serializedExcludeDirectories = serializedExcludeDirectories;
            this.serializedExcludeFiles = serializedExcludeFiles;
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "AdminRepToZipFileResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public partial class AdminRepToZipFileResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)]
        public CalvoVia.Project.ServerData AdminRepToZipFileResult;

        /// <summary>
        /// The reply returns only a path string, not the archive's bytes. Any access to the file it
        /// names happens through other calls.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)]
        public string zipFileFullPath;

        public AdminRepToZipFileResponse() {
        }

        /// <summary>
        /// Assigns the result and the path without checking either, so a null path from the caller
        /// or the service is kept as is.
        /// </summary>
        public AdminRepToZipFileResponse(CalvoVia.Project.ServerData AdminRepToZipFileResult, string zipFileFullPath) {
            this.AdminRepToZipFileResult = AdminRepToZipFileResult;
            this.zipFileFullPath = zipFileFullPath;
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "SyreVoPlannerFunc", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public partial class SyreVoPlannerFuncRequest {

        /// <summary>
        /// This wrapper has seven members, at Order 0 to 6. The session comes first and the opaque
        /// serializedPlaninfo comes last.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)]
        public CalvoVia.Project.SessionInfos sessioninfos;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)]
        public byte[] serializedDbcIdentificator;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 2)]
        public string cubeID;

        /// <summary>
        /// cubeID and memid are both plain strings that are only passed through. Nothing here
        /// validates their form or requires them to be set.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 3)]
        public string memid;

        /// <summary>
        /// func and option1 are bare ints with no enum or range check in this type. Any value,
        /// including a negative one, is serialized as given.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 4)]
        public int func;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 5)]
        public int option1;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 6)]
        public byte[] serializedPlaninfo;

        public SyreVoPlannerFuncRequest() {
        }

        /// <summary>
        /// The parameters follow the Order values. Because cubeID and memid are both strings, and
        /// func and option1 are both ints, swapping either pair compiles and sends the values under
        /// the wrong elements.
        /// </summary>
        public SyreVoPlannerFuncRequest(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, string cubeID, string memid, int func, int option1, byte[] serializedPlaninfo) {
            this.sessioninfos = sessioninfos;
            this.serializedDbcIdentificator = serializedDbcIdentificator;
            this.cubeID = cubeID;
            this.memid = memid;
            this.func = func;
            this.option1 = option1;
            this.serializedPlaninfo = serializedPlaninfo;
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "SyreVoPlannerFuncResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public partial class SyreVoPlannerFuncResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)]
        public CalvoVia.Project.ServerData SyreVoPlannerFuncResult;

        /// <summary>
        /// nrresults, nrErrors and mikresult are plain ints. If the reply omits one of them, it
        /// stays 0, which cannot be told apart from a real 0 sent by the service.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)]
        public int nrresults;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 2)]
        public int nrErrors;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 3)]
        public int mikresult;

        public SyreVoPlannerFuncResponse() {
        }

        /// <summary>
        /// Stores the result and the three counters in Order sequence. Nothing here checks that the
        /// counters agree with each other or with the result.
        /// </summary>
        public SyreVoPlannerFuncResponse(CalvoVia.Project.ServerData SyreVoPlannerFuncResult, int nrresults, int nrErrors, int mikresult) {
            this.SyreVoPlannerFuncResult = SyreVoPlannerFuncResult;
            this.nrresults = nrresults;
            this.nrErrors = nrErrors;
            this.mikresult = mikresult;
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetFileContent", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public partial class GetFileContentRequest {

        /// <summary>
        /// The resource spec is sent in the request and returned again in the response. The caller
        /// should use the returned copy, which the service may have changed.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)]
        public CalvoVia.Project.SessionInfos sessioninfos;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)]
        public byte[] serializedExtendedResourceSpec;

        public GetFileContentRequest() {
        }

        public GetFileContentRequest(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedExtendedResourceSpec) {
            this.sessioninfos = sessioninfos;
            this.serializedExtendedResourceSpec = serializedExtendedResourceSpec;
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetFileContentResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public partial class GetFileContentResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)]
        public CalvoVia.Project.ServerData GetFileContentResult;

        /// <summary>
        /// The bytes here come from the reply, not from the request object. A caller that keeps
        /// only its request's array will not see the service's version.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)]
        public byte[] serializedExtendedResourceSpec;

        public GetFileContentResponse() {
        }

        public GetFileContentResponse(CalvoVia.Project.ServerData GetFileContentResult, byte[] serializedExtendedResourceSpec) {
            this.GetFileContentResult = GetFileContentResult;
            this.serializedExtendedResourceSpec = serializedExtendedResourceSpec;
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetFirstFileContent", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public partial class GetFirstFileContentRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)]
        public CalvoVia.Project.SessionInfos sessioninfos;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)]
        public byte[] serializedExtendedResourceSpec;

        /// <summary>
        /// Sent as given. Nothing here caps it or rejects zero or negative values, and it does not
        /// limit how much data comes back in this type.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 2)]
        public int maxSize;

        public GetFirstFileContentRequest() {
        }

        public GetFirstFileContentRequest(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedExtendedResourceSpec, int maxSize) {
            this.sessioninfos = sessioninfos;
            this.serializedExtendedResourceSpec = serializedExtendedResourceSpec;
            this.maxSize = maxSize;
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetFirstFileContentResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public partial class GetFirstFileContentResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)]
        public CalvoVia.Project.ServerData GetFirstFileContentResult;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)]
        public byte[] serializedExtendedResourceSpec;

        public GetFirstFileContentResponse() {
        }

        public GetFirstFileContentResponse(CalvoVia.Project.ServerData GetFirstFileContentResult, byte[] serializedExtendedResourceSpec) {
            this.GetFirstFileContentResult = GetFirstFileContentResult;
            this.serializedExtendedResourceSpec = serializedExtendedResourceSpec;
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "SetFileContent", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public partial class SetFileContentRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)]
        public CalvoVia.Project.SessionInfos sessioninfos;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)]
        public byte[] serializedExtendedResourceSpec;

        /// <summary>
        /// The entire content is sent in one message. Its size is limited only by the binding's
        /// message limits, not by anything in this type.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 2)]
        public byte[] fileContent;

        public SetFileContentRequest() {
        }

        public SetFileContentRequest(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedExtendedResourceSpec, byte[] fileContent) {
            this.sessioninfos = sessioninfos;
            this.serializedExtendedResourceSpec = serializedExtendedResourceSpec;
            this.fileContent = fileContent;
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "SetFileContentResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public partial class SetFileContentResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)]
        public CalvoVia.Project.ServerData SetFileContentResult;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)]
        public byte[] serializedExtendedResourceSpec;

        public SetFileContentResponse() {
        }

        public SetFileContentResponse(CalvoVia.Project.ServerData SetFileContentResult, byte[] serializedExtendedResourceSpec) {
            this.SetFileContentResult = SetFileContentResult;
            this.serializedExtendedResourceSpec = serializedExtendedResourceSpec;
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "SetFileContentStart", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public partial class SetFileContentStartRequest {

        /// <summary>
        /// The Start, Append and Finish requests share the same first three members: session, spec
        /// and content. On the wire, only the WrapperName tells them apart.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)]
        public CalvoVia.Project.SessionInfos sessioninfos;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)]
        public byte[] serializedExtendedResourceSpec;

        /// <summary>
        /// With this constructor the array is stored by reference. Reusing one buffer for the next
        /// chunk before this message is sent would overwrite what it sends.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 2)]
        public byte[] fileContent;

        public SetFileContentStartRequest() {
        }

        public SetFileContentStartRequest(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedExtendedResourceSpec, byte[] fileContent) {
            this.sessioninfos = sessioninfos;
            this.serializedExtendedResourceSpec = serializedExtendedResourceSpec;
            this.fileContent = fileContent;
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "SetFileContentStartResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public partial class SetFileContentStartResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)]
        public CalvoVia.Project.ServerData SetFileContentStartResult;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)]
        public byte[] serializedExtendedResourceSpec;

        public SetFileContentStartResponse() {
        }

        public SetFileContentStartResponse(CalvoVia.Project.ServerData SetFileContentStartResult, byte[] serializedExtendedResourceSpec) {
            this.SetFileContentStartResult = SetFileContentStartResult;
            this.serializedExtendedResourceSpec = serializedExtendedResourceSpec;
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "SetFileContentAppend", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public partial class SetFileContentAppendRequest {

        /// <summary>
        /// This has the same shape as SetFileContentStartRequest. Only the wrapper element name
        /// decides which service operation the body is matched to.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)]
        public CalvoVia.Project.SessionInfos sessioninfos;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)]
        public byte[] serializedExtendedResourceSpec;

        /// <summary>
        /// Each Append message carries its own content array. Nothing here keeps an offset or
        /// running total across calls, so any tracking of how far the data has got is done
        /// elsewhere.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 2)]
        public byte[] fileContent;

        public SetFileContentAppendRequest() {
        }

        public SetFileContentAppendRequest(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedExtendedResourceSpec, byte[] fileContent) {
            this.sessioninfos = sessioninfos;
            this.serializedExtendedResourceSpec = serializedExtendedResourceSpec;
            this.fileContent = fileContent;
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "SetFileContentAppendResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public partial class SetFileContentAppendResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)]
        public CalvoVia.Project.ServerData SetFileContentAppendResult;

        /// <summary>
        /// The spec comes back after each Append. If later calls should carry the service's
        /// returned value, the caller has to pass that value on itself.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)]
        public byte[] serializedExtendedResourceSpec;

        public SetFileContentAppendResponse() {
        }

        public SetFileContentAppendResponse(CalvoVia.Project.ServerData SetFileContentAppendResult, byte[] serializedExtendedResourceSpec) {
            this.SetFileContentAppendResult = SetFileContentAppendResult;
            this.serializedExtendedResourceSpec = serializedExtendedResourceSpec;
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "SetFileContentFinish", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public partial class SetFileContentFinishRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)]
        public CalvoVia.Project.SessionInfos sessioninfos;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)]
        public byte[] serializedExtendedResourceSpec;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 2)]
        public byte[] fileContent;

        /// <summary>
        /// size travels independently of fileContent.Length. For example, a Finish carrying a
        /// 512-byte array with size 10240 sends both values as given. Nothing here reconciles the
        /// two numbers.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 3)]
        public int size;

        public SetFileContentFinishRequest() {
        }

        /// <summary>
        /// Stores all four values in Order sequence. The content array is kept by reference, and
        /// size is not compared with it.
        /// </summary>
        public SetFileContentFinishRequest(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedExtendedResourceSpec, byte[] fileContent, int size) {
            this.sessioninfos = sessioninfos;
            this.serializedExtendedResourceSpec = serializedExtendedResourceSpec;
            this.fileContent = fileContent;
            this.size = size;
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "SetFileContentFinishResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public partial class SetFileContentFinishResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)]
        public CalvoVia.Project.ServerData SetFileContentFinishResult;

        /// <summary>
        /// Holds the spec returned at the end of the sequence, or null if the reply lacked it.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)]
        public byte[] serializedExtendedResourceSpec;

        public SetFileContentFinishResponse() {
        }

        public SetFileContentFinishResponse(CalvoVia.Project.ServerData SetFileContentFinishResult, byte[] serializedExtendedResourceSpec) {
            this.SetFileContentFinishResult = SetFileContentFinishResult;
            this.serializedExtendedResourceSpec = serializedExtendedResourceSpec;
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "MoveResource", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public partial class MoveResourceRequest {

        /// <summary>
        /// The field types match AdminMoveResourceRequest, but the names differ:
        /// serializedSourceResource and serializedSourceThemeSpec. The element names and the
        /// MoveResource wrapper therefore differ as well, so the two request types cannot be
        /// exchanged on the wire.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)]
        public CalvoVia.Project.SessionInfos sessioninfos;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)]
        public byte[] serializedSourceResource;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 2)]
        public byte[] serializedSourceThemeSpec;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 3)]
        public string destGroupID;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 4)]
        public string destUserID;

        /// <summary>
        /// Defaults to false when the empty constructor is used and copy is never set.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 5)]
        public bool copy;

        public MoveResourceRequest() {
        }

        /// <summary>
        /// The parameters are in Order sequence from 0 to 5. The two byte arrays and the two ID
        /// strings are each adjacent and of the same type, so swapped arguments compile silently.
        /// </summary>
        public MoveResourceRequest(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedSourceResource, byte[] serializedSourceThemeSpec, string destGroupID, string destUserID, bool copy) {
            this.sessioninfos = sessioninfos;
            this.serializedSourceResource = serializedSourceResource;
            this.serializedSourceThemeSpec = serializedSourceThemeSpec;
            this.destGroupID = destGroupID;
            this.destUserID = destUserID;
            this.copy = copy;
        }
    }
}
