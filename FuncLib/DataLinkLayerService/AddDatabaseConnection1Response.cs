#pragma warning disable 1591

namespace FuncLib.DataLinkLayerService {
    using System.ServiceModel;
    using System.Xml.Serialization;
    using System.Runtime.CompilerServices;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName="AddDatabaseConnection1Response", WrapperNamespace="http://localhost/datalinklayer/", IsWrapped=true)]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class AddDatabaseConnection1Response {
        
        [MessageBodyMember(Namespace="http://localhost/datalinklayer/", Order=0)]
        public bool AddDatabaseConnection1Result;
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AddDatabaseConnection1Response() {
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AddDatabaseConnection1Response(bool AddDatabaseConnection1Result) {
            this.AddDatabaseConnection1Result = AddDatabaseConnection1Result;
        }
    }
}
