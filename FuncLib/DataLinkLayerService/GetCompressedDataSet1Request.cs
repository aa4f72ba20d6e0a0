#pragma warning disable 1591

namespace FuncLib.DataLinkLayerService {
    using System.ServiceModel;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [MessageContract(WrapperName="GetCompressedDataSet1", WrapperNamespace="http://localhost/datalinklayer/", IsWrapped=true)]
    public class GetCompressedDataSet1Request {
        
        [MessageBodyMember(Namespace="http://localhost/datalinklayer/", Order=0)]
        [XmlElement(IsNullable=true)]
        public DatabaseConnection DatabaseConnection;
        
        [MessageBodyMember(Namespace="http://localhost/datalinklayer/", Order=1)]
        [XmlElement(IsNullable=true)]
        public string DatabaseQuery;
        
        public GetCompressedDataSet1Request() {
        }
        
        public GetCompressedDataSet1Request(DatabaseConnection DatabaseConnection, string DatabaseQuery) {
            this.DatabaseConnection = DatabaseConnection;
            this.DatabaseQuery = DatabaseQuery;
        }
    }
}
