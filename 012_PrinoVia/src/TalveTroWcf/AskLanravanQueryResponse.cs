namespace PrinoVia.TalveTroWcf {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AskLanravanQueryResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class AskLanravanQueryResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public CalvoVia.Project.ServerData AskLanravanQueryResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public byte[] serializedAnalysisSubsets;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public byte[] serializedResultSet;
        
        public AskLanravanQueryResponse() {
        }
        
        public AskLanravanQueryResponse(CalvoVia.Project.ServerData AskLanravanQueryResult, byte[] serializedAnalysisSubsets, byte[] serializedResultSet) {
            this.AskLanravanQueryResult = AskLanravanQueryResult;
            this.serializedAnalysisSubsets = serializedAnalysisSubsets;
            this.serializedResultSet = serializedResultSet;
        }
    }
}
