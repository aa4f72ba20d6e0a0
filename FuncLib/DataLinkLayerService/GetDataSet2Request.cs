#pragma warning disable 1591

namespace FuncLib.DataLinkLayerService {
    using System.ServiceModel;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [MessageContract(WrapperName="GetDataSet2", WrapperNamespace="http://localhost/datalinklayer/", IsWrapped=true)]
    public class GetDataSet2Request {
        
        [MessageBodyMember(Namespace="http://localhost/datalinklayer/", Order=0)]
        [XmlElement(IsNullable=true)]
        public string DatabaseConnectionName;
        
        [MessageBodyMember(Namespace="http://localhost/datalinklayer/", Order=1)]
        [XmlElement(IsNullable=true)]
        public string DatabaseQuery;
        
        public GetDataSet2Request() {
        }
        
        public GetDataSet2Request(string DatabaseConnectionName, string DatabaseQuery) {
            this.DatabaseConnectionName = DatabaseConnectionName;
            this.DatabaseQuery = DatabaseQuery;
        }
    }
}
