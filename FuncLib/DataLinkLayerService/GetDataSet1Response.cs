#pragma warning disable 1591

namespace FuncLib.DataLinkLayerService {
    using System.ServiceModel;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [MessageContract(WrapperName="GetDataSet1Response", WrapperNamespace="http://localhost/datalinklayer/", IsWrapped=true)]
    public class GetDataSet1Response {
        
        [MessageBodyMember(Namespace="http://localhost/datalinklayer/", Order=0)]
        [XmlElement(IsNullable=true)]
        public System.Data.DataSet GetDataSet1Result;
        
        public GetDataSet1Response() {
        }
        
        public GetDataSet1Response(System.Data.DataSet GetDataSet1Result) {
            this.GetDataSet1Result = GetDataSet1Result;
        }
    }
}
