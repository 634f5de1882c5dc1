namespace PrinoVia.TalveTroWcf {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AskLanravanNetQuery", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class AskLanravanNetQueryRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public CalvoVia.Project.SessionInfos sessioninfos;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public byte[] serializedDbcIdentificator;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public byte[] serializedFilterQueries;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public int cubeID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
        public byte[] serializedStaticSubsets;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
        public byte[] serializedAnalysisSubsets;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=6)]
        public byte[] serializedSlicers;
        
        public AskLanravanNetQueryRequest() {
        }
        
        public AskLanravanNetQueryRequest(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, byte[] serializedFilterQueries, int cubeID, byte[] serializedStaticSubsets, byte[] serializedAnalysisSubsets, byte[] serializedSlicers) {
            this.sessioninfos = sessioninfos;
            this.serializedDbcIdentificator = serializedDbcIdentificator;
            this.serializedFilterQueries = serializedFilterQueries;
            this.cubeID = cubeID;
            this.serializedStaticSubsets = serializedStaticSubsets;
            this.serializedAnalysisSubsets = serializedAnalysisSubsets;
            this.serializedSlicers = serializedSlicers;
        }
    }
}
