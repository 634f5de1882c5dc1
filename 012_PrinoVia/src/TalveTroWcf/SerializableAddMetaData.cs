namespace PrinoVia.TalveTroWcf {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="SerializableFilterQueryCollection", Namespace="http://schemas.datacontract.org/2004/07/SyreVo")]
    public partial class SerializableFilterQueryCollection {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="SerializableLanravanSubset", Namespace="http://schemas.datacontract.org/2004/07/SyreVo")]
    public partial class SerializableLanravanSubset {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="SerializableLanravanSubsetCollection", Namespace="http://schemas.datacontract.org/2004/07/SyreVo")]
    public partial class SerializableLanravanSubsetCollection {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="SerializableLanravanSlicerMemCollection", Namespace="http://schemas.datacontract.org/2004/07/SyreVo")]
    public partial class SerializableLanravanSlicerMemCollection {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="SerializableSyreVoAttributeCollection", Namespace="http://schemas.datacontract.org/2004/07/SyreVo")]
    public partial class SerializableSyreVoAttributeCollection {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="SerializableForecastSpec", Namespace="http://schemas.datacontract.org/2004/07/SyreVo")]
    public partial class SerializableForecastSpec {
    }
}
