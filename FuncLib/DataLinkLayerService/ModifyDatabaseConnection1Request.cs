#pragma warning disable 1591

namespace FuncLib.DataLinkLayerService {
    using System.ServiceModel;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [MessageContract(WrapperName="ModifyDatabaseConnection1", WrapperNamespace="http://localhost/datalinklayer/", IsWrapped=true)]
    public class ModifyDatabaseConnection1Request {
        
        [MessageBodyMember(Namespace="http://localhost/datalinklayer/", Order=0)]
        public DatabaseTypes DatabaseType;
        
        [MessageBodyMember(Namespace="http://localhost/datalinklayer/", Order=1)]
        [XmlElement(IsNullable=true)]
        public string Name;
        
        [MessageBodyMember(Namespace="http://localhost/datalinklayer/", Order=2)]
        [XmlElement(IsNullable=true)]
        public string DatabaseConnectionString;
        
        public ModifyDatabaseConnection1Request() {
        }
        
        public ModifyDatabaseConnection1Request(DatabaseTypes DatabaseType, string Name, string DatabaseConnectionString) {
            this.DatabaseType = DatabaseType;
            this.Name = Name;
            this.DatabaseConnectionString = DatabaseConnectionString;
        }
    }
}
