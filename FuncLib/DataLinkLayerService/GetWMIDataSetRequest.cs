#pragma warning disable 1591

namespace FuncLib.DataLinkLayerService {
    using System.ServiceModel;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [MessageContract(WrapperName="GetWMIDataSet", WrapperNamespace="http://localhost/datalinklayer/", IsWrapped=true)]
    public class GetWMIDataSetRequest {
        
        [MessageBodyMember(Namespace="http://localhost/datalinklayer/", Order=0)]
        [XmlElement(IsNullable=true)]
        public string WMINameSpace;
        
        [MessageBodyMember(Namespace="http://localhost/datalinklayer/", Order=1)]
        [XmlElement(IsNullable=true)]
        public string WQLQuery;
        
        public GetWMIDataSetRequest() {
        }
        
        public GetWMIDataSetRequest(string WMINameSpace, string WQLQuery) {
            this.WMINameSpace = WMINameSpace;
            this.WQLQuery = WQLQuery;
        }
    }
}
