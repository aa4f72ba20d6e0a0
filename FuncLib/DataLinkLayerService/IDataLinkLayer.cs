#pragma warning disable 1591

namespace FuncLib.DataLinkLayerService {
    using System.ServiceModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [ServiceContract(Namespace="http://localhost/datalinklayer/", ConfigurationName="DataLinkLayerService.IDataLinkLayer")]
    public interface IDataLinkLayer {
        [OperationContract(Action="http://localhost/datalinklayer/IDataLinkLayer/AddDatabaseConnection1", ReplyAction="http://localhost/datalinklayer/IDataLinkLayer/AddDatabaseConnection1Response")]
        [XmlSerializerFormat(SupportFaults=true)]
        AddDatabaseConnection1Response AddDatabaseConnection1(AddDatabaseConnection1Request request);
        
        [OperationContract(Action="http://localhost/datalinklayer/IDataLinkLayer/AddDatabaseConnection0", ReplyAction="http://localhost/datalinklayer/IDataLinkLayer/AddDatabaseConnection0Response")]
        [XmlSerializerFormat(SupportFaults=true)]
        AddDatabaseConnection0Response AddDatabaseConnection0(AddDatabaseConnection0Request request);
        
        [OperationContract(Action="http://localhost/datalinklayer/IDataLinkLayer/ExecuteNonQuery1", ReplyAction="http://localhost/datalinklayer/IDataLinkLayer/ExecuteNonQuery1Response")]
        [XmlSerializerFormat(SupportFaults=true)]
        ExecuteNonQuery1Response ExecuteNonQuery1(ExecuteNonQuery1Request request);
        
        [OperationContract(Action="http://localhost/datalinklayer/IDataLinkLayer/ExecuteNonQuery0", ReplyAction="http://localhost/datalinklayer/IDataLinkLayer/ExecuteNonQuery0Response")]
        [XmlSerializerFormat(SupportFaults=true)]
        ExecuteNonQuery0Response ExecuteNonQuery0(ExecuteNonQuery0Request request);
        
        [OperationContract(Action="http://localhost/datalinklayer/IDataLinkLayer/ExecuteScalar1", ReplyAction="http://localhost/datalinklayer/IDataLinkLayer/ExecuteScalar1Response")]
        [XmlSerializerFormat(SupportFaults=true)]
        ExecuteScalar1Response ExecuteScalar1(ExecuteScalar1Request request);
        
        [OperationContract(Action="http://localhost/datalinklayer/IDataLinkLayer/ExecuteScalar0", ReplyAction="http://localhost/datalinklayer/IDataLinkLayer/ExecuteScalar0Response")]
        [XmlSerializerFormat(SupportFaults=true)]
        ExecuteScalar0Response ExecuteScalar0(ExecuteScalar0Request request);
        
        [OperationContract(Action="http://localhost/datalinklayer/IDataLinkLayer/GetCompressedDataSet2", ReplyAction="http://localhost/datalinklayer/IDataLinkLayer/GetCompressedDataSet2Response")]
        [XmlSerializerFormat(SupportFaults=true)]
        GetCompressedDataSet2Response GetCompressedDataSet2(GetCompressedDataSet2Request request);
        
        [OperationContract(Action="http://localhost/datalinklayer/IDataLinkLayer/GetCompressedDataSet1", ReplyAction="http://localhost/datalinklayer/IDataLinkLayer/GetCompressedDataSet1Response")]
        [XmlSerializerFormat(SupportFaults=true)]
        GetCompressedDataSet1Response GetCompressedDataSet1(GetCompressedDataSet1Request request);
        
        [OperationContract(Action="http://localhost/datalinklayer/IDataLinkLayer/GetCompressedDataSet0", ReplyAction="http://localhost/datalinklayer/IDataLinkLayer/GetCompressedDataSet0Response")]
        [XmlSerializerFormat(SupportFaults=true)]
        GetCompressedDataSet0Response GetCompressedDataSet0(GetCompressedDataSet0Request request);
        
        [OperationContract(Action="http://localhost/datalinklayer/IDataLinkLayer/GetDatabaseConnection", ReplyAction="http://localhost/datalinklayer/IDataLinkLayer/GetDatabaseConnectionResponse")]
        [XmlSerializerFormat(SupportFaults=true)]
        GetDatabaseConnectionResponse GetDatabaseConnection(GetDatabaseConnectionRequest request);
        
        [OperationContract(Action="http://localhost/datalinklayer/IDataLinkLayer/GetDatabaseConnections", ReplyAction="http://localhost/datalinklayer/IDataLinkLayer/GetDatabaseConnectionsResponse")]
        [XmlSerializerFormat(SupportFaults=true)]
        GetDatabaseConnectionsResponse GetDatabaseConnections(GetDatabaseConnectionsRequest request);
        
        [OperationContract(Action="http://localhost/datalinklayer/IDataLinkLayer/GetDataSet2", ReplyAction="http://localhost/datalinklayer/IDataLinkLayer/GetDataSet2Response")]
        [XmlSerializerFormat(SupportFaults=true)]
        GetDataSet2Response GetDataSet2(GetDataSet2Request request);
        
        [OperationContract(Action="http://localhost/datalinklayer/IDataLinkLayer/GetDataSet1", ReplyAction="http://localhost/datalinklayer/IDataLinkLayer/GetDataSet1Response")]
        [XmlSerializerFormat(SupportFaults=true)]
        GetDataSet1Response GetDataSet1(GetDataSet1Request request);
        
        [OperationContract(Action="http://localhost/datalinklayer/IDataLinkLayer/GetDataSet0", ReplyAction="http://localhost/datalinklayer/IDataLinkLayer/GetDataSet0Response")]
        [XmlSerializerFormat(SupportFaults=true)]
        GetDataSet0Response GetDataSet0(GetDataSet0Request request);
        
        [OperationContract(Action="http://localhost/datalinklayer/IDataLinkLayer/GetWMIDataSet", ReplyAction="http://localhost/datalinklayer/IDataLinkLayer/GetWMIDataSetResponse")]
        [XmlSerializerFormat(SupportFaults=true)]
        GetWMIDataSetResponse GetWMIDataSet(GetWMIDataSetRequest request);
        
        [OperationContract(Action="http://localhost/datalinklayer/IDataLinkLayer/ModifyDatabaseConnection1", ReplyAction="http://localhost/datalinklayer/IDataLinkLayer/ModifyDatabaseConnection1Response")]
        [XmlSerializerFormat(SupportFaults=true)]
        ModifyDatabaseConnection1Response ModifyDatabaseConnection1(ModifyDatabaseConnection1Request request);
        
        [OperationContract(Action="http://localhost/datalinklayer/IDataLinkLayer/ModifyDatabaseConnection0", ReplyAction="http://localhost/datalinklayer/IDataLinkLayer/ModifyDatabaseConnection0Response")]
        [XmlSerializerFormat(SupportFaults=true)]
        ModifyDatabaseConnection0Response ModifyDatabaseConnection0(ModifyDatabaseConnection0Request request);
        
        [OperationContract(Action="http://localhost/datalinklayer/IDataLinkLayer/RemoveDatabaseConnection", ReplyAction="http://localhost/datalinklayer/IDataLinkLayer/RemoveDatabaseConnectionResponse")]
        [XmlSerializerFormat(SupportFaults=true)]
        RemoveDatabaseConnectionResponse RemoveDatabaseConnection(RemoveDatabaseConnectionRequest request);
    }
}
