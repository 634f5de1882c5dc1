namespace PrinoVia.TalveTroWcf {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetText4Response", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetText4Response {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public CalvoVia.Project.ServerData GetText4Result;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public int uncompressedsize;
        
        public GetText4Response() {
        }
        
        public GetText4Response(CalvoVia.Project.ServerData GetText4Result, int uncompressedsize) {
            this.GetText4Result = GetText4Result;
            this.uncompressedsize = uncompressedsize;
        }
    }
}
