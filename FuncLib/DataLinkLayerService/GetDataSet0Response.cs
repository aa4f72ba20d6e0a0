#pragma warning disable 1591

namespace FuncLib.DataLinkLayerService {
    using System.ServiceModel;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [MessageContract(WrapperName="GetDataSet0Response", WrapperNamespace="http://localhost/datalinklayer/", IsWrapped=true)]
    public class GetDataSet0Response {
        
        [MessageBodyMember(Namespace="http://localhost/datalinklayer/", Order=0)]
        [XmlElement(IsNullable=true)]
        public System.Data.DataSet GetDataSet0Result;
        
        public GetDataSet0Response() {
        }
        
        public GetDataSet0Response(System.Data.DataSet GetDataSet0Result) {
            this.GetDataSet0Result = GetDataSet0Result;
        }
    }
}
