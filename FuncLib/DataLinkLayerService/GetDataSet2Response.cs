#pragma warning disable 1591

namespace FuncLib.DataLinkLayerService {
    using System.ServiceModel;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [MessageContract(WrapperName="GetDataSet2Response", WrapperNamespace="http://localhost/datalinklayer/", IsWrapped=true)]
    public class GetDataSet2Response {
        
        [MessageBodyMember(Namespace="http://localhost/datalinklayer/", Order=0)]
        [XmlElement(IsNullable=true)]
        public System.Data.DataSet GetDataSet2Result;
        
        public GetDataSet2Response() {
        }
        
        public GetDataSet2Response(System.Data.DataSet GetDataSet2Result) {
            this.GetDataSet2Result = GetDataSet2Result;
        }
    }
}
