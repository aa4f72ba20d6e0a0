namespace FuncLib.DataLinkLayerService
{
   /// <remarks/>
   [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3062.0")]
   [System.SerializableAttribute()]
   [System.Diagnostics.DebuggerStepThroughAttribute()]
   [System.ComponentModel.DesignerCategoryAttribute("code")]
   [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/DataLinkLayer")]
   public class DatabaseConnection : object, System.ComponentModel.INotifyPropertyChanged
   {
      
      private string databaseConnectionStringField;
      
      private DatabaseTypes databaseTypeField;
      
      private bool databaseTypeFieldSpecified;
      
      private string nameField;
      
      private System.ComponentModel.PropertyChangedEventHandler propertyChangedField;
      
      /// <remarks/>
      [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
      public string DatabaseConnectionString
      {
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get
         {
            return this.databaseConnectionStringField;
         }
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set
         {
            this.databaseConnectionStringField = value;
            this.RaisePropertyChanged(nameof(DatabaseConnectionString));
         }
      }
      
      /// <remarks/>
      [System.Xml.Serialization.XmlElementAttribute(Order=1)]
      public DatabaseTypes DatabaseType
      {
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get
         {
            return this.databaseTypeField;
         }
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set
         {
            this.databaseTypeField = value;
            this.RaisePropertyChanged(nameof(DatabaseType));
         }
      }
      
      /// <remarks/>
      [System.Xml.Serialization.XmlIgnoreAttribute()]
      public bool DatabaseTypeSpecified
      {
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get
         {
            return this.databaseTypeFieldSpecified;
         }
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set
         {
            this.databaseTypeFieldSpecified = value;
            this.RaisePropertyChanged(nameof(DatabaseTypeSpecified));
         }
      }
      
      /// <remarks/>
      [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=2)]
      public string Name
      {
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get
         {
            return this.nameField;
         }
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set
         {
            this.nameField = value;
            this.RaisePropertyChanged(nameof(Name));
         }
      }
      
      /// <remarks/>
      public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged
      {
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] add
         {
            System.ComponentModel.PropertyChangedEventHandler current = this.propertyChangedField;
            System.ComponentModel.PropertyChangedEventHandler expected;
            do
            {
               expected = current;
               System.ComponentModel.PropertyChangedEventHandler combined = (System.ComponentModel.PropertyChangedEventHandler) System.Delegate.Combine(expected, value);
               current = System.Threading.Interlocked.CompareExchange(ref this.propertyChangedField, combined, expected);
            }
            while ((object) current != (object) expected);
         }
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] remove
         {
            System.ComponentModel.PropertyChangedEventHandler current = this.propertyChangedField;
            System.ComponentModel.PropertyChangedEventHandler expected;
            do
            {
               expected = current;
               System.ComponentModel.PropertyChangedEventHandler remaining = (System.ComponentModel.PropertyChangedEventHandler) System.Delegate.Remove(expected, value);
               current = System.Threading.Interlocked.CompareExchange(ref this.propertyChangedField, remaining, expected);
            }
            while ((object) current != (object) expected);
         }
      }
      
      /// <remarks/>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] protected void RaisePropertyChanged(string propertyName)
      {
         System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.propertyChangedField;
         if (propertyChanged != null)
         {
            propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
         }
      }
   }

   /// <remarks/>
   [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3062.0")]
   [System.SerializableAttribute()]
   [System.Diagnostics.DebuggerStepThroughAttribute()]
   [System.ComponentModel.DesignerCategoryAttribute("code")]
   [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/DataLinkLayer")]
   public class DatabaseConnections : object, System.ComponentModel.INotifyPropertyChanged
   {
      private DatabaseConnection[] databaseConnectionListField;

      private System.ComponentModel.PropertyChangedEventHandler propertyChangedField;

      /// <remarks/>
      [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true, Order=0)]
      public DatabaseConnection[] DatabaseConnectionList
      {
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get
         {
            return this.databaseConnectionListField;
         }
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set
         {
            this.databaseConnectionListField = value;
            this.RaisePropertyChanged(nameof(DatabaseConnectionList));
         }
      }
      
      /// <remarks/>
      public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged
      {
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] add
         {
            System.ComponentModel.PropertyChangedEventHandler current = this.propertyChangedField;
            System.ComponentModel.PropertyChangedEventHandler expected;
            do
            {
               expected = current;
               System.ComponentModel.PropertyChangedEventHandler combined = (System.ComponentModel.PropertyChangedEventHandler) System.Delegate.Combine(expected, value);
               current = System.Threading.Interlocked.CompareExchange(ref this.propertyChangedField, combined, expected);
            }
            while ((object) current != (object) expected);
         }
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] remove
         {
            System.ComponentModel.PropertyChangedEventHandler current = this.propertyChangedField;
            System.ComponentModel.PropertyChangedEventHandler expected;
            do
            {
               expected = current;
               System.ComponentModel.PropertyChangedEventHandler remaining = (System.ComponentModel.PropertyChangedEventHandler) System.Delegate.Remove(expected, value);
               current = System.Threading.Interlocked.CompareExchange(ref this.propertyChangedField, remaining, expected);
            }
            while ((object) current != (object) expected);
         }
      }
      
      /// <remarks/>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] protected void RaisePropertyChanged(string propertyName)
      {
         System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.propertyChangedField;
         if (propertyChanged != null)
         {
            propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
         }
      }
   }

   /// <remarks/>
   [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3062.0")]
   [System.SerializableAttribute()]
   [System.Diagnostics.DebuggerStepThroughAttribute()]
   [System.ComponentModel.DesignerCategoryAttribute("code")]
   [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/DataLinkLayer")]
   public class DataSetProperties : object, System.ComponentModel.INotifyPropertyChanged
   {
      
      private string dataSetTableNameField;
      
      private DatabaseConnection databaseConnectionField;
      
      private string databaseQueryField;

      private System.ComponentModel.PropertyChangedEventHandler propertyChangedField;

      /// <remarks/>
      [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
      public string DataSetTableName
      {
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get
         {
            return this.dataSetTableNameField;
         }
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set
         {
            this.dataSetTableNameField = value;
            this.RaisePropertyChanged(nameof(DataSetTableName));
         }
      }
      
      /// <remarks/>
      [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=1)]
      public DatabaseConnection DatabaseConnection
      {
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get
         {
            return this.databaseConnectionField;
         }
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set
         {
            this.databaseConnectionField = value;
            this.RaisePropertyChanged(nameof(DatabaseConnection));
         }
      }
      
      /// <remarks/>
      [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=2)]
      public string DatabaseQuery
      {
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get
         {
            return this.databaseQueryField;
         }
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set
         {
            this.databaseQueryField = value;
            this.RaisePropertyChanged(nameof(DatabaseQuery));
         }
      }
      
      /// <remarks/>
      public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged
      {
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] add
         {
            System.ComponentModel.PropertyChangedEventHandler current = this.propertyChangedField;
            System.ComponentModel.PropertyChangedEventHandler expected;
            do
            {
               expected = current;
               System.ComponentModel.PropertyChangedEventHandler combined = (System.ComponentModel.PropertyChangedEventHandler) System.Delegate.Combine(expected, value);
               current = System.Threading.Interlocked.CompareExchange(ref this.propertyChangedField, combined, expected);
            }
            while ((object) current != (object) expected);
         }
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] remove
         {
            System.ComponentModel.PropertyChangedEventHandler current = this.propertyChangedField;
            System.ComponentModel.PropertyChangedEventHandler expected;
            do
            {
               expected = current;
               System.ComponentModel.PropertyChangedEventHandler remaining = (System.ComponentModel.PropertyChangedEventHandler) System.Delegate.Remove(expected, value);
               current = System.Threading.Interlocked.CompareExchange(ref this.propertyChangedField, remaining, expected);
            }
            while ((object) current != (object) expected);
         }
      }
      
      /// <remarks/>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] protected void RaisePropertyChanged(string propertyName)
      {
         System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.propertyChangedField;
         if (propertyChanged != null)
         {
            propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
         }
      }
   }

   /// <remarks/>
   [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
   [System.Diagnostics.DebuggerStepThroughAttribute()]
   [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
   [System.ServiceModel.MessageContractAttribute(WrapperName="AddDatabaseConnection0", WrapperNamespace="http://localhost/datalinklayer/", IsWrapped=true)]
   public class AddDatabaseConnection0Request
   {
      
      /// <remarks/>
      [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=0)]
      [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
      public DatabaseConnection DatabaseConnection;
      
      /// <remarks/>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public AddDatabaseConnection0Request()
      {
      }
      
      /// <remarks/>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public AddDatabaseConnection0Request(DatabaseConnection DatabaseConnection)
      {
         this.DatabaseConnection = DatabaseConnection;
      }
   }

   /// <remarks/>
   [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
   [System.Diagnostics.DebuggerStepThroughAttribute()]
   [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
   [System.ServiceModel.MessageContractAttribute(WrapperName="AddDatabaseConnection0Response", WrapperNamespace="http://localhost/datalinklayer/", IsWrapped=true)]
   public class AddDatabaseConnection0Response
   {
      
      /// <remarks/>
      [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=0)]
      public bool AddDatabaseConnection0Result;
      
      /// <remarks/>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public AddDatabaseConnection0Response()
      {
      }
      
      /// <remarks/>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public AddDatabaseConnection0Response(bool AddDatabaseConnection0Result)
      {
         this.AddDatabaseConnection0Result = AddDatabaseConnection0Result;
      }
   }

   /// <remarks/>
   [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
   [System.Diagnostics.DebuggerStepThroughAttribute()]
   [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
   [System.ServiceModel.MessageContractAttribute(WrapperName="ExecuteNonQuery1", WrapperNamespace="http://localhost/datalinklayer/", IsWrapped=true)]
   public class ExecuteNonQuery1Request
   {
      
      /// <remarks/>
      [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=0)]
      [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
      public string DatabaseConnectionName;
      
      /// <remarks/>
      [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=1)]
      [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
      public string SQLCommand;
      
      /// <remarks/>
      [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=2)]
      public int SQLTimeout;
      
      /// <remarks/>
      [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=3)]
      public bool UseTransaction;
      
      /// <remarks/>
      [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=4)]
      [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
      public string AccessToken;
      
      /// <remarks/>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public ExecuteNonQuery1Request()
      {
      }
      
      /// <remarks/>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public ExecuteNonQuery1Request(string DatabaseConnectionName, string SQLCommand, int SQLTimeout, bool UseTransaction, string AccessToken)
      {
         this.DatabaseConnectionName = DatabaseConnectionName;
         this.SQLCommand = SQLCommand;
         this.SQLTimeout = SQLTimeout;
         this.UseTransaction = UseTransaction;
         this.AccessToken = AccessToken;
      }
   }

   /// <remarks/>
   [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
   [System.Diagnostics.DebuggerStepThroughAttribute()]
   [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
   [System.ServiceModel.MessageContractAttribute(WrapperName="ExecuteNonQuery1Response", WrapperNamespace="http://localhost/datalinklayer/", IsWrapped=true)]
   public class ExecuteNonQuery1Response
   {
      
      /// <remarks/>
      [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=0)]
      public int ExecuteNonQuery1Result;
      
      /// <remarks/>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public ExecuteNonQuery1Response()
      {
      }
      
      /// <remarks/>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public ExecuteNonQuery1Response(int ExecuteNonQuery1Result)
      {
         this.ExecuteNonQuery1Result = ExecuteNonQuery1Result;
      }
   }

   /// <remarks/>
   [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
   [System.Diagnostics.DebuggerStepThroughAttribute()]
   [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
   [System.ServiceModel.MessageContractAttribute(WrapperName="ExecuteNonQuery0", WrapperNamespace="http://localhost/datalinklayer/", IsWrapped=true)]
   public class ExecuteNonQuery0Request
   {
      
      /// <remarks/>
      [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=0)]
      [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
      public DatabaseConnection DatabaseConnection;
      
      /// <remarks/>
      [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=1)]
      [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
      public string SQLCommand;
      
      /// <remarks/>
      [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=2)]
      public int SQLTimeout;
      
      /// <remarks/>
      [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=3)]
      public bool UseTransaction;
      
      /// <remarks/>
      [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=4)]
      [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
      public string AccessToken;
      
      /// <remarks/>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public ExecuteNonQuery0Request()
      {
      }
      
      /// <remarks/>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public ExecuteNonQuery0Request(DatabaseConnection DatabaseConnection, string SQLCommand, int SQLTimeout, bool UseTransaction, string AccessToken)
      {
         this.DatabaseConnection = DatabaseConnection;
         this.SQLCommand = SQLCommand;
         this.SQLTimeout = SQLTimeout;
         this.UseTransaction = UseTransaction;
         this.AccessToken = AccessToken;
      }
   }

   /// <remarks/>
   [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
   [System.Diagnostics.DebuggerStepThroughAttribute()]
   [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
   [System.ServiceModel.MessageContractAttribute(WrapperName="ExecuteNonQuery0Response", WrapperNamespace="http://localhost/datalinklayer/", IsWrapped=true)]
   public class ExecuteNonQuery0Response
   {
      
      /// <remarks/>
      [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=0)]
      public int ExecuteNonQuery0Result;
      
      /// <remarks/>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public ExecuteNonQuery0Response()
      {
      }
      
      /// <remarks/>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public ExecuteNonQuery0Response(int ExecuteNonQuery0Result)
      {
         this.ExecuteNonQuery0Result = ExecuteNonQuery0Result;
      }
   }

   /// <remarks/>
   [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
   [System.Diagnostics.DebuggerStepThroughAttribute()]
   [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
   [System.ServiceModel.MessageContractAttribute(WrapperName="ExecuteScalar1", WrapperNamespace="http://localhost/datalinklayer/", IsWrapped=true)]
   public class ExecuteScalar1Request
   {
      
      /// <remarks/>
      [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=0)]
      [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
      public string DatabaseConnectionName;
      
      /// <remarks/>
      [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=1)]
      [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
      public string SQLCommand;
      
      /// <remarks/>
      [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=2)]
      public int SQLTimeout;
      
      /// <remarks/>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public ExecuteScalar1Request()
      {
      }
      
      /// <remarks/>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public ExecuteScalar1Request(string DatabaseConnectionName, string SQLCommand, int SQLTimeout)
      {
         this.DatabaseConnectionName = DatabaseConnectionName;
         this.SQLCommand = SQLCommand;
         this.SQLTimeout = SQLTimeout;
      }
   }

   /// <remarks/>
   [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
   [System.Diagnostics.DebuggerStepThroughAttribute()]
   [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
   [System.ServiceModel.MessageContractAttribute(WrapperName="ExecuteScalar1Response", WrapperNamespace="http://localhost/datalinklayer/", IsWrapped=true)]
   public class ExecuteScalar1Response
   {
      
      /// <remarks/>
      [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=0)]
      [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
      public string ExecuteScalar1Result;
      
      /// <remarks/>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public ExecuteScalar1Response()
      {
      }
      
      /// <remarks/>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public ExecuteScalar1Response(string ExecuteScalar1Result)
      {
         this.ExecuteScalar1Result = ExecuteScalar1Result;
      }
   }

   /// <remarks/>
   [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
   [System.Diagnostics.DebuggerStepThroughAttribute()]
   [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
   [System.ServiceModel.MessageContractAttribute(WrapperName="ExecuteScalar0", WrapperNamespace="http://localhost/datalinklayer/", IsWrapped=true)]
   public class ExecuteScalar0Request
   {
      
      /// <remarks/>
      [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=0)]
      [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
      public DatabaseConnection DatabaseConnection;
      
      /// <remarks/>
      [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=1)]
      [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
      public string SQLCommand;
      
      /// <remarks/>
      [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=2)]
      public int SQLTimeout;
      
      /// <remarks/>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public ExecuteScalar0Request()
      {
      }
      
      /// <remarks/>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public ExecuteScalar0Request(DatabaseConnection DatabaseConnection, string SQLCommand, int SQLTimeout)
      {
         this.DatabaseConnection = DatabaseConnection;
         this.SQLCommand = SQLCommand;
         this.SQLTimeout = SQLTimeout;
      }
   }

   /// <remarks/>
   [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
   [System.Diagnostics.DebuggerStepThroughAttribute()]
   [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
   [System.ServiceModel.MessageContractAttribute(WrapperName="ExecuteScalar0Response", WrapperNamespace="http://localhost/datalinklayer/", IsWrapped=true)]
   public class ExecuteScalar0Response
   {
      
      /// <remarks/>
      [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=0)]
      [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
      public string ExecuteScalar0Result;
      
      /// <remarks/>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public ExecuteScalar0Response()
      {
      }
      
      /// <remarks/>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public ExecuteScalar0Response(string ExecuteScalar0Result)
      {
         this.ExecuteScalar0Result = ExecuteScalar0Result;
      }
   }
}
