#pragma warning disable 1591

namespace FuncLib.DataLinkLayerService {
    using System.ServiceModel;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [MessageContract(WrapperName="GetWMIDataSetResponse", WrapperNamespace="http://localhost/datalinklayer/", IsWrapped=true)]
    public class GetWMIDataSetResponse {
        
        [MessageBodyMember(Namespace="http://localhost/datalinklayer/", Order=0)]
        [XmlElement(IsNullable=true)]
        public System.Data.DataSet GetWMIDataSetResult;
        
        public GetWMIDataSetResponse() {
        }
        
        public GetWMIDataSetResponse(System.Data.DataSet GetWMIDataSetResult) {
            this.GetWMIDataSetResult = GetWMIDataSetResult;
        }
    }
}
