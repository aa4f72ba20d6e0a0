#pragma warning disable 1591

namespace FuncLib.DataLinkLayerService {
    using System.ServiceModel;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [MessageContract(WrapperName="GetCompressedDataSet1Response", WrapperNamespace="http://localhost/datalinklayer/", IsWrapped=true)]
    public class GetCompressedDataSet1Response {
        
        [MessageBodyMember(Namespace="http://localhost/datalinklayer/", Order=0)]
        [XmlElement(DataType="base64Binary", IsNullable=true)]
        public byte[] GetCompressedDataSet1Result;
        
        public GetCompressedDataSet1Response() {
        }
        
        public GetCompressedDataSet1Response(byte[] GetCompressedDataSet1Result) {
            this.GetCompressedDataSet1Result = GetCompressedDataSet1Result;
        }
    }
}
