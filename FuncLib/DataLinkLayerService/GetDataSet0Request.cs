#pragma warning disable 1591

namespace FuncLib.DataLinkLayerService {
    using System.ServiceModel;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [MessageContract(WrapperName="GetDataSet0", WrapperNamespace="http://localhost/datalinklayer/", IsWrapped=true)]
    public class GetDataSet0Request {
        
        [MessageBodyMember(Namespace="http://localhost/datalinklayer/", Order=0)]
        [XmlArray(IsNullable=true)]
        public DataSetProperties[] DataSetPropertiesList;
        
        public GetDataSet0Request() {
        }
        
        public GetDataSet0Request(DataSetProperties[] DataSetPropertiesList) {
            this.DataSetPropertiesList = DataSetPropertiesList;
        }
    }
}
