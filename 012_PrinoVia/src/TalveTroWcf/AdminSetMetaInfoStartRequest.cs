namespace PrinoVia.TalveTroWcf {
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AdminSetMetaInfoStart", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class AdminSetMetaInfoStartRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public CalvoVia.Project.SessionInfos sessioninfos;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string dirName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string fileName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public byte[] buffer;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
        public int bytesToWrite;
        
        public AdminSetMetaInfoStartRequest() {
        }
        
        public AdminSetMetaInfoStartRequest(CalvoVia.Project.SessionInfos sessioninfos, string dirName, string fileName, byte[] buffer, int bytesToWrite) {
            this.sessioninfos = sessioninfos;
            this.dirName = dirName;
            this.fileName = fileName;
            this.buffer = buffer;
            this.bytesToWrite = bytesToWrite;
        }
    }
}
