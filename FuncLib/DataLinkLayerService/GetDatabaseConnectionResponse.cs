#pragma warning disable 1591

namespace FuncLib.DataLinkLayerService {
    using System.ServiceModel;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [MessageContract(WrapperName="GetDatabaseConnectionResponse", WrapperNamespace="http://localhost/datalinklayer/", IsWrapped=true)]
    public class GetDatabaseConnectionResponse {
        
        [MessageBodyMember(Namespace="http://localhost/datalinklayer/", Order=0)]
        [XmlElement(IsNullable=true)]
        public DatabaseConnection GetDatabaseConnectionResult;
        
        public GetDatabaseConnectionResponse() {
        }
        
        public GetDatabaseConnectionResponse(DatabaseConnection GetDatabaseConnectionResult) {
            this.GetDatabaseConnectionResult = GetDatabaseConnectionResult;
        }
    }
}
