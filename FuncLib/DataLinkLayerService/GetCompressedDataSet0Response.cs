#pragma warning disable 1591

namespace FuncLib.DataLinkLayerService {
    using System.ServiceModel;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [MessageContract(WrapperName="GetCompressedDataSet0Response", WrapperNamespace="http://localhost/datalinklayer/", IsWrapped=true)]
    public class GetCompressedDataSet0Response {
        
        [MessageBodyMember(Namespace="http://localhost/datalinklayer/", Order=0)]
        [XmlElement(DataType="base64Binary", IsNullable=true)]
        public byte[] GetCompressedDataSet0Result;
        
        public GetCompressedDataSet0Response() {
        }
        
        public GetCompressedDataSet0Response(byte[] GetCompressedDataSet0Result) {
            this.GetCompressedDataSet0Result = GetCompressedDataSet0Result;
        }
    }
}
