namespace PrinoVia.TalveTroWcf {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AskAttributeMemberList", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class AskAttributeMemberListRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public CalvoVia.Project.SessionInfos sessioninfos;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public byte[] serializedDbcIdentificator;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public int dimid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public int viewid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
        public System.Collections.Generic.List<int> memberlist;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
        public byte[] serializedSyreVoAttributeCollection;
        
        public AskAttributeMemberListRequest() {
        }
        
        public AskAttributeMemberListRequest(CalvoVia.Project.SessionInfos sessioninfos, byte[] serializedDbcIdentificator, int dimid, int viewid, System.Collections.Generic.List<int> memberlist, byte[] serializedSyreVoAttributeCollection) {
            this.sessioninfos = sessioninfos;
            this.serializedDbcIdentificator = serializedDbcIdentificator;
            this.dimid = dimid;
            this.viewid = viewid;
            this.memberlist = memberlist;
            this.serializedSyreVoAttributeCollection = serializedSyreVoAttributeCollection;
        }
    }
}
