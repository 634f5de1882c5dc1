namespace PrinoVia.TalveTroWcf {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AskAttributeMemberListResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class AskAttributeMemberListResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public CalvoVia.Project.ServerData AskAttributeMemberListResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public System.Collections.Generic.List<int> memberlist;
        
        public AskAttributeMemberListResponse() {
        }
        
        public AskAttributeMemberListResponse(CalvoVia.Project.ServerData AskAttributeMemberListResult, System.Collections.Generic.List<int> memberlist) {
            this.AskAttributeMemberListResult = AskAttributeMemberListResult;
            this.memberlist = memberlist;
        }
    }
}
