namespace PrinoVia.TalveTroWcf {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AskLanravanNetQueryResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class AskLanravanNetQueryResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public CalvoVia.Project.ServerData AskLanravanNetQueryResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public byte[] serializedAnalysisSubsets;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public byte[] serializedResultSet;
        
        public AskLanravanNetQueryResponse() {
        }
        
        public AskLanravanNetQueryResponse(CalvoVia.Project.ServerData AskLanravanNetQueryResult, byte[] serializedAnalysisSubsets, byte[] serializedResultSet) {
            this.AskLanravanNetQueryResult = AskLanravanNetQueryResult;
            this.serializedAnalysisSubsets = serializedAnalysisSubsets;
            this.serializedResultSet = serializedResultSet;
        }
    }
}
