namespace FuncLib.DataLinkLayerService {
    using System.ComponentModel;
    using System.Data;
    using System.Diagnostics;
    using System.ServiceModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ModifyDatabaseConnection0Response", WrapperNamespace="http://localhost/datalinklayer/", IsWrapped=true)]
    public class ModifyDatabaseConnection0Response {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=0)]
        public bool ModifyDatabaseConnection0Result;
        
        public ModifyDatabaseConnection0Response() {
        }
        
        public ModifyDatabaseConnection0Response(bool ModifyDatabaseConnection0Result) {
            this.ModifyDatabaseConnection0Result = ModifyDatabaseConnection0Result;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="RemoveDatabaseConnection", WrapperNamespace="http://localhost/datalinklayer/", IsWrapped=true)]
    public class RemoveDatabaseConnectionRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string Name;
        
        public RemoveDatabaseConnectionRequest() {
        }
        
        public RemoveDatabaseConnectionRequest(string Name) {
            this.Name = Name;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="RemoveDatabaseConnectionResponse", WrapperNamespace="http://localhost/datalinklayer/", IsWrapped=true)]
    public class RemoveDatabaseConnectionResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=0)]
        public bool RemoveDatabaseConnectionResult;
        
        public RemoveDatabaseConnectionResponse() {
        }
        
        public RemoveDatabaseConnectionResponse(bool RemoveDatabaseConnectionResult) {
            this.RemoveDatabaseConnectionResult = RemoveDatabaseConnectionResult;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface IDataLinkLayerChannel : IDataLinkLayer, System.ServiceModel.IClientChannel {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class DataLinkLayerClient : System.ServiceModel.ClientBase<IDataLinkLayer>, IDataLinkLayer {
        
        public DataLinkLayerClient() {
        }
        
        public DataLinkLayerClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public DataLinkLayerClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public DataLinkLayerClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public DataLinkLayerClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FuncLib.DataLinkLayerService.AddDatabaseConnection1Response FuncLib.DataLinkLayerService.IDataLinkLayer.AddDatabaseConnection1(FuncLib.DataLinkLayerService.AddDatabaseConnection1Request request) {
            return base.Channel.AddDatabaseConnection1(request);
        }
        
        public bool AddDatabaseConnection1(FuncLib.DatabaseTypes DatabaseType, string Name, string DatabaseConnectionString) {
            FuncLib.DataLinkLayerService.AddDatabaseConnection1Request inValue = new FuncLib.DataLinkLayerService.AddDatabaseConnection1Request();
            inValue.DatabaseType = DatabaseType;
            inValue.Name = Name;
            inValue.DatabaseConnectionString = DatabaseConnectionString;
            FuncLib.DataLinkLayerService.AddDatabaseConnection1Response retVal = ((FuncLib.DataLinkLayerService.IDataLinkLayer)(this)).AddDatabaseConnection1(inValue);
            return retVal.AddDatabaseConnection1Result;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FuncLib.DataLinkLayerService.AddDatabaseConnection0Response FuncLib.DataLinkLayerService.IDataLinkLayer.AddDatabaseConnection0(FuncLib.DataLinkLayerService.AddDatabaseConnection0Request request) {
            return base.Channel.AddDatabaseConnection0(request);
        }
        
        public bool AddDatabaseConnection0(FuncLib.DataLinkLayerService.DatabaseConnection DatabaseConnection) {
            FuncLib.DataLinkLayerService.AddDatabaseConnection0Request inValue = new FuncLib.DataLinkLayerService.AddDatabaseConnection0Request();
            inValue.DatabaseConnection = DatabaseConnection;
            FuncLib.DataLinkLayerService.AddDatabaseConnection0Response retVal = ((FuncLib.DataLinkLayerService.IDataLinkLayer)(this)).AddDatabaseConnection0(inValue);
            return retVal.AddDatabaseConnection0Result;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FuncLib.DataLinkLayerService.ExecuteNonQuery1Response FuncLib.DataLinkLayerService.IDataLinkLayer.ExecuteNonQuery1(FuncLib.DataLinkLayerService.ExecuteNonQuery1Request request) {
            return base.Channel.ExecuteNonQuery1(request);
        }
        
        public int ExecuteNonQuery1(string DatabaseConnectionName, string SQLCommand, int SQLTimeout, bool UseTransaction, string AccessToken) {
            FuncLib.DataLinkLayerService.ExecuteNonQuery1Request inValue = new FuncLib.DataLinkLayerService.ExecuteNonQuery1Request();
            inValue.DatabaseConnectionName = DatabaseConnectionName;
            inValue.SQLCommand = SQLCommand;
            inValue.SQLTimeout = SQLTimeout;
            inValue.UseTransaction = UseTransaction;
            inValue.AccessToken = AccessToken;
            FuncLib.DataLinkLayerService.ExecuteNonQuery1Response retVal = ((FuncLib.DataLinkLayerService.IDataLinkLayer)(this)).ExecuteNonQuery1(inValue);
            return retVal.ExecuteNonQuery1Result;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FuncLib.DataLinkLayerService.ExecuteNonQuery0Response FuncLib.DataLinkLayerService.IDataLinkLayer.ExecuteNonQuery0(FuncLib.DataLinkLayerService.ExecuteNonQuery0Request request) {
            return base.Channel.ExecuteNonQuery0(request);
        }
        
        public int ExecuteNonQuery0(FuncLib.DataLinkLayerService.DatabaseConnection DatabaseConnection, string SQLCommand, int SQLTimeout, bool UseTransaction, string AccessToken) {
            FuncLib.DataLinkLayerService.ExecuteNonQuery0Request inValue = new FuncLib.DataLinkLayerService.ExecuteNonQuery0Request();
            inValue.DatabaseConnection = DatabaseConnection;
            inValue.SQLCommand = SQLCommand;
            inValue.SQLTimeout = SQLTimeout;
            inValue.UseTransaction = UseTransaction;
            inValue.AccessToken = AccessToken;
            FuncLib.DataLinkLayerService.ExecuteNonQuery0Response retVal = ((FuncLib.DataLinkLayerService.IDataLinkLayer)(this)).ExecuteNonQuery0(inValue);
            return retVal.ExecuteNonQuery0Result;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FuncLib.DataLinkLayerService.ExecuteScalar1Response FuncLib.DataLinkLayerService.IDataLinkLayer.ExecuteScalar1(FuncLib.DataLinkLayerService.ExecuteScalar1Request request) {
            return base.Channel.ExecuteScalar1(request);
        }
        
        public string ExecuteScalar1(string DatabaseConnectionName, string SQLCommand, int SQLTimeout) {
            FuncLib.DataLinkLayerService.ExecuteScalar1Request inValue = new FuncLib.DataLinkLayerService.ExecuteScalar1Request();
            inValue.DatabaseConnectionName = DatabaseConnectionName;
            inValue.SQLCommand = SQLCommand;
            inValue.SQLTimeout = SQLTimeout;
            FuncLib.DataLinkLayerService.ExecuteScalar1Response retVal = ((FuncLib.DataLinkLayerService.IDataLinkLayer)(this)).ExecuteScalar1(inValue);
            return retVal.ExecuteScalar1Result;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FuncLib.DataLinkLayerService.ExecuteScalar0Response FuncLib.DataLinkLayerService.IDataLinkLayer.ExecuteScalar0(FuncLib.DataLinkLayerService.ExecuteScalar0Request request) {
            return base.Channel.ExecuteScalar0(request);
        }
        
        public string ExecuteScalar0(FuncLib.DataLinkLayerService.DatabaseConnection DatabaseConnection, string SQLCommand, int SQLTimeout) {
            FuncLib.DataLinkLayerService.ExecuteScalar0Request inValue = new FuncLib.DataLinkLayerService.ExecuteScalar0Request();
            inValue.DatabaseConnection = DatabaseConnection;
            inValue.SQLCommand = SQLCommand;
            inValue.SQLTimeout = SQLTimeout;
            FuncLib.DataLinkLayerService.ExecuteScalar0Response retVal = ((FuncLib.DataLinkLayerService.IDataLinkLayer)(this)).ExecuteScalar0(inValue);
            return retVal.ExecuteScalar0Result;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FuncLib.DataLinkLayerService.GetCompressedDataSet2Response FuncLib.DataLinkLayerService.IDataLinkLayer.GetCompressedDataSet2(FuncLib.DataLinkLayerService.GetCompressedDataSet2Request request) {
            return base.Channel.GetCompressedDataSet2(request);
        }
        
        public byte[] GetCompressedDataSet2(string DatabaseConnectionName, string DatabaseQuery) {
            FuncLib.DataLinkLayerService.GetCompressedDataSet2Request inValue = new FuncLib.DataLinkLayerService.GetCompressedDataSet2Request();
            inValue.DatabaseConnectionName = DatabaseConnectionName;
            inValue.DatabaseQuery = DatabaseQuery;
            FuncLib.DataLinkLayerService.GetCompressedDataSet2Response retVal = ((FuncLib.DataLinkLayerService.IDataLinkLayer)(this)).GetCompressedDataSet2(inValue);
            return retVal.GetCompressedDataSet2Result;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FuncLib.DataLinkLayerService.GetCompressedDataSet1Response FuncLib.DataLinkLayerService.IDataLinkLayer.GetCompressedDataSet1(FuncLib.DataLinkLayerService.GetCompressedDataSet1Request request) {
            return base.Channel.GetCompressedDataSet1(request);
        }
        
        public byte[] GetCompressedDataSet1(FuncLib.DataLinkLayerService.DatabaseConnection DatabaseConnection, string DatabaseQuery) {
            FuncLib.DataLinkLayerService.GetCompressedDataSet1Request inValue = new FuncLib.DataLinkLayerService.GetCompressedDataSet1Request();
            inValue.DatabaseConnection = DatabaseConnection;
            inValue.DatabaseQuery = DatabaseQuery;
            FuncLib.DataLinkLayerService.GetCompressedDataSet1Response retVal = ((FuncLib.DataLinkLayerService.IDataLinkLayer)(this)).GetCompressedDataSet1(inValue);
            return retVal.GetCompressedDataSet1Result;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FuncLib.DataLinkLayerService.GetCompressedDataSet0Response FuncLib.DataLinkLayerService.IDataLinkLayer.GetCompressedDataSet0(FuncLib.DataLinkLayerService.GetCompressedDataSet0Request request) {
            return base.Channel.GetCompressedDataSet0(request);
        }
        
        public byte[] GetCompressedDataSet0(FuncLib.DataLinkLayerService.DataSetProperties[] DataSetPropertiesList) {
            FuncLib.DataLinkLayerService.GetCompressedDataSet0Request inValue = new FuncLib.DataLinkLayerService.GetCompressedDataSet0Request();
            inValue.DataSetPropertiesList = DataSetPropertiesList;
            FuncLib.DataLinkLayerService.GetCompressedDataSet0Response retVal = ((FuncLib.DataLinkLayerService.IDataLinkLayer)(this)).GetCompressedDataSet0(inValue);
            return retVal.GetCompressedDataSet0Result;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FuncLib.DataLinkLayerService.GetDatabaseConnectionResponse FuncLib.DataLinkLayerService.IDataLinkLayer.GetDatabaseConnection(FuncLib.DataLinkLayerService.GetDatabaseConnectionRequest request) {
            return base.Channel.GetDatabaseConnection(request);
        }
        
        public FuncLib.DataLinkLayerService.DatabaseConnection GetDatabaseConnection(string Name) {
            FuncLib.DataLinkLayerService.GetDatabaseConnectionRequest inValue = new FuncLib.DataLinkLayerService.GetDatabaseConnectionRequest();
            inValue.Name = Name;
            FuncLib.DataLinkLayerService.GetDatabaseConnectionResponse retVal = ((FuncLib.DataLinkLayerService.IDataLinkLayer)(this)).GetDatabaseConnection(inValue);
            return retVal.GetDatabaseConnectionResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FuncLib.DataLinkLayerService.GetDatabaseConnectionsResponse FuncLib.DataLinkLayerService.IDataLinkLayer.GetDatabaseConnections(FuncLib.DataLinkLayerService.GetDatabaseConnectionsRequest request) {
            return base.Channel.GetDatabaseConnections(request);
        }
        
        public FuncLib.DataLinkLayerService.DatabaseConnections GetDatabaseConnections() {
            FuncLib.DataLinkLayerService.GetDatabaseConnectionsRequest inValue = new FuncLib.DataLinkLayerService.GetDatabaseConnectionsRequest();
            FuncLib.DataLinkLayerService.GetDatabaseConnectionsResponse retVal = ((FuncLib.DataLinkLayerService.IDataLinkLayer)(this)).GetDatabaseConnections(inValue);
            return retVal.GetDatabaseConnectionsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FuncLib.DataLinkLayerService.GetDataSet2Response FuncLib.DataLinkLayerService.IDataLinkLayer.GetDataSet2(FuncLib.DataLinkLayerService.GetDataSet2Request request) {
            return base.Channel.GetDataSet2(request);
        }
        
        public System.Data.DataSet GetDataSet2(string DatabaseConnectionName, string DatabaseQuery) {
            FuncLib.DataLinkLayerService.GetDataSet2Request inValue = new FuncLib.DataLinkLayerService.GetDataSet2Request();
            inValue.DatabaseConnectionName = DatabaseConnectionName;
            inValue.DatabaseQuery = DatabaseQuery;
            FuncLib.DataLinkLayerService.GetDataSet2Response retVal = ((FuncLib.DataLinkLayerService.IDataLinkLayer)(this)).GetDataSet2(inValue);
            return retVal.GetDataSet2Result;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FuncLib.DataLinkLayerService.GetDataSet1Response FuncLib.DataLinkLayerService.IDataLinkLayer.GetDataSet1(FuncLib.DataLinkLayerService.GetDataSet1Request request) {
            return base.Channel.GetDataSet1(request);
        }
        
        public System.Data.DataSet GetDataSet1(FuncLib.DataLinkLayerService.DatabaseConnection DatabaseConnection, string DatabaseQuery) {
            FuncLib.DataLinkLayerService.GetDataSet1Request inValue = new FuncLib.DataLinkLayerService.GetDataSet1Request();
            inValue.DatabaseConnection = DatabaseConnection;
            inValue.DatabaseQuery = DatabaseQuery;
            FuncLib.DataLinkLayerService.GetDataSet1Response retVal = ((FuncLib.DataLinkLayerService.IDataLinkLayer)(this)).GetDataSet1(inValue);
            return retVal.GetDataSet1Result;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FuncLib.DataLinkLayerService.GetDataSet0Response FuncLib.DataLinkLayerService.IDataLinkLayer.GetDataSet0(FuncLib.DataLinkLayerService.GetDataSet0Request request) {
            return base.Channel.GetDataSet0(request);
        }
        
        public System.Data.DataSet GetDataSet0(FuncLib.DataLinkLayerService.DataSetProperties[] DataSetPropertiesList) {
            FuncLib.DataLinkLayerService.GetDataSet0Request inValue = new FuncLib.DataLinkLayerService.GetDataSet0Request();
            inValue.DataSetPropertiesList = DataSetPropertiesList;
            FuncLib.DataLinkLayerService.GetDataSet0Response retVal = ((FuncLib.DataLinkLayerService.IDataLinkLayer)(this)).GetDataSet0(inValue);
            return retVal.GetDataSet0Result;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FuncLib.DataLinkLayerService.GetWMIDataSetResponse FuncLib.DataLinkLayerService.IDataLinkLayer.GetWMIDataSet(FuncLib.DataLinkLayerService.GetWMIDataSetRequest request) {
            return base.Channel.GetWMIDataSet(request);
        }
        
        public System.Data.DataSet GetWMIDataSet(string WMINameSpace, string WQLQuery) {
            FuncLib.DataLinkLayerService.GetWMIDataSetRequest inValue = new FuncLib.DataLinkLayerService.GetWMIDataSetRequest();
            inValue.WMINameSpace = WMINameSpace;
            inValue.WQLQuery = WQLQuery;
            FuncLib.DataLinkLayerService.GetWMIDataSetResponse retVal = ((FuncLib.DataLinkLayerService.IDataLinkLayer)(this)).GetWMIDataSet(inValue);
            return retVal.GetWMIDataSetResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FuncLib.DataLinkLayerService.ModifyDatabaseConnection1Response FuncLib.DataLinkLayerService.IDataLinkLayer.ModifyDatabaseConnection1(FuncLib.DataLinkLayerService.ModifyDatabaseConnection1Request request) {
            return base.Channel.ModifyDatabaseConnection1(request);
        }
        
        public bool ModifyDatabaseConnection1(FuncLib.DatabaseTypes DatabaseType, string Name, string DatabaseConnectionString) {
            FuncLib.DataLinkLayerService.ModifyDatabaseConnection1Request inValue = new FuncLib.DataLinkLayerService.ModifyDatabaseConnection1Request();
            inValue.DatabaseType = DatabaseType;
            inValue.Name = Name;
            inValue.DatabaseConnectionString = DatabaseConnectionString;
            FuncLib.DataLinkLayerService.ModifyDatabaseConnection1Response retVal = ((FuncLib.DataLinkLayerService.IDataLinkLayer)(this)).ModifyDatabaseConnection1(inValue);
            return retVal.ModifyDatabaseConnection1Result;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FuncLib.DataLinkLayerService.ModifyDatabaseConnection0Response FuncLib.DataLinkLayerService.IDataLinkLayer.ModifyDatabaseConnection0(FuncLib.DataLinkLayerService.ModifyDatabaseConnection0Request request) {
            return base.Channel.ModifyDatabaseConnection0(request);
        }
        
        public bool ModifyDatabaseConnection0(FuncLib.DataLinkLayerService.DatabaseConnection DatabaseConnection) {
            FuncLib.DataLinkLayerService.ModifyDatabaseConnection0Request inValue = new FuncLib.DataLinkLayerService.ModifyDatabaseConnection0Request();
            inValue.DatabaseConnection = DatabaseConnection;
            FuncLib.DataLinkLayerService.ModifyDatabaseConnection0Response retVal = ((FuncLib.DataLinkLayerService.IDataLinkLayer)(this)).ModifyDatabaseConnection0(inValue);
            return retVal.ModifyDatabaseConnection0Result;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FuncLib.DataLinkLayerService.RemoveDatabaseConnectionResponse FuncLib.DataLinkLayerService.IDataLinkLayer.RemoveDatabaseConnection(FuncLib.DataLinkLayerService.RemoveDatabaseConnectionRequest request) {
            return base.Channel.RemoveDatabaseConnection(request);
        }
        
        public bool RemoveDatabaseConnection(string Name) {
            FuncLib.DataLinkLayerService.RemoveDatabaseConnectionRequest inValue = new FuncLib.DataLinkLayerService.RemoveDatabaseConnectionRequest();
            inValue.Name = Name;
            FuncLib.DataLinkLayerService.RemoveDatabaseConnectionResponse retVal = ((FuncLib.DataLinkLayerService.IDataLinkLayer)(this)).RemoveDatabaseConnection(inValue);
            return retVal.RemoveDatabaseConnectionResult;
        }
    }
}
