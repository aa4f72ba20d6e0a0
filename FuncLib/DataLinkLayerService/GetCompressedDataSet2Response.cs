#pragma warning disable 1591

namespace FuncLib.DataLinkLayerService {
    using System.ServiceModel;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [MessageContract(WrapperName="GetCompressedDataSet2Response", WrapperNamespace="http://localhost/datalinklayer/", IsWrapped=true)]
    public class GetCompressedDataSet2Response {
        
        [MessageBodyMember(Namespace="http://localhost/datalinklayer/", Order=0)]
        [XmlElement(DataType="base64Binary", IsNullable=true)]
        public byte[] GetCompressedDataSet2Result;
        
        public GetCompressedDataSet2Response() {
        }
        
        public GetCompressedDataSet2Response(byte[] GetCompressedDataSet2Result) {
            this.GetCompressedDataSet2Result = GetCompressedDataSet2Result;
        }
    }
}
