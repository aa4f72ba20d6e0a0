#pragma warning disable 1591

namespace FuncLib.DataLinkLayerService {
    using System.ServiceModel;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [MessageContract(WrapperName="ModifyDatabaseConnection1Response", WrapperNamespace="http://localhost/datalinklayer/", IsWrapped=true)]
    public class ModifyDatabaseConnection1Response {
        
        [MessageBodyMember(Namespace="http://localhost/datalinklayer/", Order=0)]
        public bool ModifyDatabaseConnection1Result;
        
        public ModifyDatabaseConnection1Response() {
        }
        
        public ModifyDatabaseConnection1Response(bool ModifyDatabaseConnection1Result) {
            this.ModifyDatabaseConnection1Result = ModifyDatabaseConnection1Result;
        }
    }
}
