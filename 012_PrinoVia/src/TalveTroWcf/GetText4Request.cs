namespace PrinoVia.TalveTroWcf {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetText4", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetText4Request {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public CalvoVia.Project.SessionInfos sessioninfos;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public byte[] serializedDbcIdentificator;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public byte[] fileids;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public bool idscompressed;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
        public int cubeID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
        public bool byGetMultiple;
        
        public GetText4Request() {
        }
        
        public GetText4Request(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, byte[] fileids, bool idscompressed, int cubeID, bool byGetMultiple) {
            this.sessioninfos = sessioninfos;
            this.serializedDbcIdentificator = serializedDbcIdentificator;
            this.fileids = fileids;
            this.idscompressed = idscompressed;
            this.cubeID = cubeID;
            this.byGetMultiple = byGetMultiple;
        }
    }
}
