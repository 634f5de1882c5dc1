namespace PrinoVia.TalveTroWcf {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetUserInfos2Response", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetUserInfos2Response {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public CalvoVia.Project.ServerData GetUserInfos2Result;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public int activeusers;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public int loginusers;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public int nrparallel;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
        public int nrwrite;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
        public int dwMemoryLoad;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=6)]
        public int dwTotalPhys;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=7)]
        public int dwAvailPhys;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=8)]
        public int totmem;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=9)]
        public int nrreadserverreadrequests;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=10)]
        public int nrreadserverwriterequests;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=11)]
        public int nrreadserverrequests;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=12)]
        public int cpuLoad;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=13)]
        public int blocked;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=14)]
        public int timereadserverreadrequests;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=15)]
        public int timereadserverwriterequests;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=16)]
        public int timereadserverrequests;
        
        public GetUserInfos2Response() {
        }
        
        public GetUserInfos2Response(CalvoVia.Project.ServerData GetUserInfos2Result, int activeusers, int loginusers, int nrparallel, int nrwrite, int dwMemoryLoad, int dwTotalPhys, int dwAvailPhys, int totmem, int nrreadserverreadrequests, int nrreadserverwriterequests, int nrreadserverrequests, int cpuLoad, int blocked, int timereadserverreadrequests, int timereadserverwriterequests, int timereadserverrequests) {
            this.GetUserInfos2Result = GetUserInfos2Result;
            this.activeusers = activeusers;
            this.loginusers = loginusers;
            this.nrparallel = nrparallel;
            this.nrwrite = nrwrite;
            this.dwMemoryLoad = dwMemoryLoad;
            this.dwTotalPhys = dwTotalPhys;
            this.dwAvailPhys = dwAvailPhys;
            this.totmem = totmem;
            this.nrreadserverreadrequests = nrreadserverreadrequests;
            this.nrreadserverwriterequests = nrreadserverwriterequests;
            this.nrreadserverrequests = nrreadserverrequests;
            this.cpuLoad = cpuLoad;
            this.blocked = blocked;
            this.timereadserverreadrequests = timereadserverreadrequests;
            this.timereadserverwriterequests = timereadserverwriterequests;
            this.timereadserverrequests = timereadserverrequests;
        }
    }
}
