namespace PrinoVia.TalveTroWcf {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="MoveResourceResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class MoveResourceResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public CalvoVia.Project.ServerData MoveResourceResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public byte[] serializedCopiedResources;
        
        public MoveResourceResponse() {
        }
        
        public MoveResourceResponse(CalvoVia.Project.ServerData MoveResourceResult, byte[] serializedCopiedResources) {
            this.MoveResourceResult = MoveResourceResult;
            this.serializedCopiedResources = serializedCopiedResources;
        }
    }
}
