#pragma warning disable 1591

namespace FuncLib.DataLinkLayerService {
    using System.ServiceModel;
    using System.Xml.Serialization;
    using System.Runtime.CompilerServices;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [MessageContract(WrapperName="AddDatabaseConnection1", WrapperNamespace="http://localhost/datalinklayer/", IsWrapped=true)]
    public class AddDatabaseConnection1Request {
        
        [MessageBodyMember(Namespace="http://localhost/datalinklayer/", Order=0)]
        public DatabaseTypes DatabaseType;
        
        [MessageBodyMember(Namespace="http://localhost/datalinklayer/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string Name;
        
        [MessageBodyMember(Namespace="http://localhost/datalinklayer/", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string DatabaseConnectionString;
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AddDatabaseConnection1Request() {
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AddDatabaseConnection1Request(DatabaseTypes DatabaseType, string Name, string DatabaseConnectionString) {
            this.DatabaseType = DatabaseType;
            this.Name = Name;
            this.DatabaseConnectionString = DatabaseConnectionString;
        }
    }
}
