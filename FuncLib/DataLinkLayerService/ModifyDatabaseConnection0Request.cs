#pragma warning disable 1591

namespace FuncLib.DataLinkLayerService {
    using System.ServiceModel;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [MessageContract(WrapperName="ModifyDatabaseConnection0", WrapperNamespace="http://localhost/datalinklayer/", IsWrapped=true)]
    public class ModifyDatabaseConnection0Request {
        
        [MessageBodyMember(Namespace="http://localhost/datalinklayer/", Order=0)]
        [XmlElement(IsNullable=true)]
        public DatabaseConnection DatabaseConnection;
        
        public ModifyDatabaseConnection0Request() {
        }
        
        public ModifyDatabaseConnection0Request(DatabaseConnection DatabaseConnection) {
            this.DatabaseConnection = DatabaseConnection;
        }
    }
}
