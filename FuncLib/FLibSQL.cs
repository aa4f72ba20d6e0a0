namespace FuncLib
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Linq;
    using System.Reflection;
    using System.Text;

    /// <summary>
    /// The FuncLib SQL Class.
    /// </summary>
    public sealed class FLibSQL
    {
        /// <summary>
        /// A local FLibProvider object.
        /// </summary>
        private readonly FLibProvider m_flibProvider;

        #region Public Fields

        /// <summary>
        /// Set this to true to log all the SQL queries this class uses.
        /// </summary>
        public bool LogSqlQueries { get; set; }

        /// <summary>
        /// The Default Timeout in Seconds (Default 30).
        /// </summary>
        public int SQLTimeoutSeconds { get; set; }

        /// <summary>
        /// The last SQL Exception.
        /// </summary>
        public Exception FLibSQLException;

        /// <summary>
        /// Messages 
        /// </summary>
        private volatile string m_Messages;
        #endregion

        #region Public Constructors
        /// <summary>
        /// Initializes a new instance.
        /// </summary>
        public FLibSQL(FLibProvider funcLibProvider)
        {
            // Every catch block logs through this provider, so it must not be null for failures to
            // be reported instead of throwing.
            m_flibProvider = funcLibProvider;
            LogSqlQueries = false;
            // Used by the overloads that take no timeout. As with SqlCommand.CommandTimeout, 0
            // means wait without limit, and a negative value throws when a command is set up.
            SQLTimeoutSeconds = 30;
        }
        #endregion


        #region Public Methods

        /// <summary>
        /// Useful for evaluating and reporting exceptions for debugging feedback.
        /// </summary>
        /// <param name="SQLQuery">The query to SELECT from the database.</param>
        /// <param name="SqlConnectionString">The database connection string.</param>
        /// <returns>
        /// Returns the exception, if there is one. Returns null if there was no error.
        /// </returns>
        public Exception CheckSqlQuery(string SQLQuery, string SqlConnectionString)
        {
            // REFLECTION
            var currentMethod = MethodBase.GetCurrentMethod().MethodHandle;

            // Cleared first so that a stale exception from an earlier call is never read as this
            // call's result.
            this.FLibSQLException = null;

            // The connection is built inside the try, so a malformed connection string is also
            // caught and returned.
            try
            {
                using (SqlConnection sqlConnection = new SqlConnection(SqlConnectionString))
                {
                    using (SqlCommand sqlCommand = new SqlCommand(SQLQuery, sqlConnection))
                    {
                        sqlConnection.Open();
                        // SchemaOnly asks the server only for column information, so the statement
                        // is checked against the database without reading rows. CloseConnection
                        // ties the connection's lifetime to the reader.
                        sqlCommand.ExecuteReader(CommandBehavior.CloseConnection | CommandBehavior.SchemaOnly);
                    }
                }
                // A null result means the statement passed the check.
                return null;
            }
            catch (Exception XcE)
            {
                this.FLibSQLException = XcE;
                m_flibProvider.Logging.LogEvent(currentMethod, XcE.Message, XcE.StackTrace, FLibErrorLevels.Error);
                return XcE;
            }
        }

        /// <summary>
        /// Escape quotes.
        /// </summary>
        /// <param name="strValue">Any text with SQL characters that need to be escaped.</param>
        /// <returns>
        /// Returns the string that is ready for SQL consumption.
        /// </returns>
        public string EscapeQuotes(string strValue)
        {
            // Null becomes empty so Replace cannot throw. For example, O'Brien becomes O''Brien.
            if (String.IsNullOrEmpty(strValue)) { strValue = String.Empty; }
            return strValue.Replace("'", "''");
        }

        /// <summary>
        /// Executes your SQL command string.
        /// </summary>
        /// <param name="SqlCmd">The SQL command string, i.e.: UPDATE ComputerTable SET Comment = 'Some text'</param>
        /// <param name="SqlConnectionString">The database connection string.</param>
        /// <returns>
        /// Returns the number of rows affected. Returns -1 if something went wrong and updates FLibSQLException.
        /// </returns>
        public int ExecuteCommand(string SqlCmd, string SqlConnectionString)
        {
            // Uses SQLTimeoutSeconds and runs inside a transaction.
            return ExecuteCommand(SqlCmd, SqlConnectionString, SQLTimeoutSeconds, true);
        }

        /// <summary>
        /// Executes your SQL command string.
        /// </summary>
        /// <param name="SqlCmd">The SQL command string, i.e.: UPDATE ComputerTable SET Comment = 'Some text'.</param>
        /// <param name="SqlConnectionString">The database connection string.</param>
        /// <param name="SqlTimeout">Timeout for the SQL query.</param>
        /// <returns>
        /// Returns the number of rows affected. Returns -1 if something went wrong and updates FLibSQLException.
        /// </returns>
        public int ExecuteCommand(string SqlCmd, string SqlConnectionString, int SqlTimeout)
        {
            // Runs inside a transaction with the given timeout.
            return ExecuteCommand(SqlCmd, SqlConnectionString, SqlTimeout, true);
        }

        /// <summary>
        /// Executes your SQL command string.
        /// </summary>
        /// <param name="SqlCmd">The SQL command string, i.e.: UPDATE ComputerTable SET Comment = 'Some text'.</param>
        /// <param name="SqlConnectionString">The database connection string.</param>
        /// <param name="UseTransaction">
        /// true to open the query in a transaction, false otherwise.
        /// Opening in a transaction is optional because if there is an error the transaction will roll back.</param>
        /// <returns>
        /// Returns the number of rows affected. Returns -1 if something went wrong and updates FLibSQLException.
        /// </returns>
        public int ExecuteCommand(string SqlCmd, string SqlConnectionString, bool UseTransaction)
        {
            // Uses SQLTimeoutSeconds with the caller's transaction choice.
            return ExecuteCommand(SqlCmd, SqlConnectionString, SQLTimeoutSeconds, UseTransaction);
        }


        /// <summary>
        /// Executes your SQL command string.
        /// </summary>
        /// <param name="SqlCmd">The SQL command string, i.e.: UPDATE ComputerTable SET Comment = 'Some text'.</param>
        /// <param name="SqlConnectionString">The database connection string.</param>
        /// <param name="SqlTimeout">Timeout for the SQL query.</param>
        /// <param name="UseTransaction">
        /// true to open the query in a transaction, false otherwise.
        /// Opening in a transaction is optional because if there is an error the transaction will roll back.</param>
        /// <returns>
        /// Returns the number of rows affected. Returns -1 if something went wrong and updates FLibSQLException.
        /// </returns>
        public int ExecuteCommand(string SqlCmd, string SqlConnectionString, int SqlTimeout, bool UseTransaction)
        {
            // REFLECTION
            var currentMethod = MethodBase.GetCurrentMethod().MethodHandle;

            this.FLibSQLException = null;
            // Stays -1 when any step throws. ExecuteNonQuery also returns -1 for statements that
            // report no row count, so check FLibSQLException to tell the two apart.
            var rowsAffected = -1;

            if (UseTransaction)
            {
                using (var sqlConnection = new SqlConnection(SqlConnectionString))
                {
                    try
                    {
                        sqlConnection.Open();
                        // BeginTransaction needs an open connection, so it must follow Open.
                        var sqlTransaction = sqlConnection.BeginTransaction();
                        try
                        {
                            // The command must be given the transaction; SqlClient refuses to run
                            // a command without it while the connection has a pending local
                            // transaction.
                            using (var sqlCommand = new SqlCommand(SqlCmd, sqlConnection, sqlTransaction))
                            {
                                sqlCommand.CommandTimeout = SqlTimeout;
                                rowsAffected = sqlCommand.ExecuteNonQuery();
                                // Commit is reached only if ExecuteNonQuery returned. An exception
                                // skips it, and the catch rolls back.
                                sqlTransaction.Commit();
                            }
                        }
                        catch (Exception XcE)
                        {
                            this.FLibSQLException = XcE;

                            sqlTransaction.Rollback();

                            m_flibProvider.Logging.LogEvent(currentMethod, XcE.Message, XcE.StackTrace, FLibErrorLevels.Error);
                        }
                    }
                    catch (Exception XcE)
                    {
                        // This outer catch covers failures of Open and BeginTransaction, when
                        // there is no transaction to roll back.
                        this.FLibSQLException = XcE;

                        m_flibProvider.Logging.LogEvent(currentMethod, XcE.Message, XcE.StackTrace, FLibErrorLevels.Error);
                    }
                }
            }
            else
            {
                // Without a transaction each statement commits on its own, so in a multi-statement
                // batch the statements that ran before a failure stay applied.
                try
                {
                    using (SqlConnection sqlConnection = new SqlConnection(SqlConnectionString))
                    {
                        using (SqlCommand sqlCommand = new SqlCommand(SqlCmd, sqlConnection))
                        {
                            sqlConnection.Open();
                            sqlCommand.CommandTimeout = SqlTimeout;
                            rowsAffected = sqlCommand.ExecuteNonQuery();
                        }
                    }
                }
                catch (Exception XcE)
                {
                    this.FLibSQLException = XcE;

                    m_flibProvider.Logging.LogEvent(currentMethod, XcE.Message, XcE.StackTrace, FLibErrorLevels.Error);
                }
            }
            // LOGGING
            if (LogSqlQueries) { m_flibProvider.Logging.LogEvent(currentMethod, SqlCmd, FLibErrorLevels.Information); }
            // When enabled, the command is logged after it runs, whether it succeeded or not.
            return rowsAffected;
        }



        /// <summary>
        /// Executes your SQL command string.
        /// </summary>
        /// <param name="SqlCmd">The SQL command string, i.e.: UPDATE ComputerTable SET Comment = 'Some text'.</param>
        /// <param name="SqlConnectionString">The database connection string.</param>
        /// <param name="SqlTimeout">Timeout for the SQL query.</param>
        /// <param name="UseTransaction">
        /// true to open the query in a transaction, false otherwise.
        /// Opening in a transaction is optional because if there is an error the transaction will roll back.</param>
        /// <param name="Messages">Receives any messages from the SQL connection.</param>
        /// <returns>
        /// Returns the number of rows affected. Returns -1 if something went wrong and updates FLibSQLException.
        /// The Messages parameter is set to any SQL PRINT or DBCC output, or warnings and errors with low severity (10 or lower).
        /// </returns>
        public int ExecuteCommand(string SqlCmd, string SqlConnectionString, int SqlTimeout, bool UseTransaction, out string Messages)
        {
            // REFLECTION
            var currentMethod = MethodBase.GetCurrentMethod().MethodHandle;

            this.FLibSQLException = null;
            var rowsAffected = -1;
            // Reset so that messages from an earlier call never show up in this call's out value.
            m_Messages = null;

            if (UseTransaction)
            {
                using (var sqlConnection = new SqlConnection(SqlConnectionString))
                {
                    try
                    {
                        sqlConnection.Open();

                        // Removing before adding keeps at most one subscription of this handler,
                        // so each message is appended once. The handler is attached after Open, so
                        // messages the server sends while the connection opens are not collected
                        // on this path.
                        sqlConnection.InfoMessage -= SqlConnection_InfoMessage;
                        sqlConnection.InfoMessage += SqlConnection_InfoMessage;
                        // With false, errors above severity 10 still raise exceptions and reach
                        // the catch blocks. Only informational messages of severity 10 or lower go
                        // to the handler.
                        sqlConnection.FireInfoMessageEventOnUserErrors = false;

                        var sqlTransaction = sqlConnection.BeginTransaction();
                        try
                        {
                            using (var sqlCommand = new SqlCommand(SqlCmd, sqlConnection, sqlTransaction))
                            {
                                sqlCommand.CommandTimeout = SqlTimeout;
                                rowsAffected = sqlCommand.ExecuteNonQuery();
                                sqlTransaction.Commit();
                            }
                        }
                        catch (Exception XcE)
                        {
                            this.FLibSQLException = XcE;
                            sqlTransaction.Rollback();
                            m_flibProvider.Logging.LogEvent(currentMethod, XcE.Message, XcE.StackTrace, FLibErrorLevels.Error);
                        }
                    }
                    catch (Exception XcE)
                    {
                        this.FLibSQLException = XcE;
                        m_flibProvider.Logging.LogEvent(currentMethod, XcE.Message, XcE.StackTrace, FLibErrorLevels.Error);
                    }
                }
            }
            else
            {
                try
                {
                    using (SqlConnection sqlConnection = new SqlConnection(SqlConnectionString))
                    {
                        using (SqlCommand sqlCommand = new SqlCommand(SqlCmd, sqlConnection))
                        {
                            // Attached before Open, so on this path messages sent while the
                            // connection opens are collected too.
                            sqlConnection.InfoMessage += SqlConnection_InfoMessage;
                            sqlConnection.Open();
                            sqlCommand.CommandTimeout = SqlTimeout;
                            rowsAffected = sqlCommand.ExecuteNonQuery();
                        }
                    }
                }
                catch (Exception XcE)
                {
                    this.FLibSQLException = XcE;

                    m_flibProvider.Logging.LogEvent(currentMethod, XcE.Message, XcE.StackTrace, FLibErrorLevels.Error);
                }
            }
            // LOGGING
            if (LogSqlQueries) { m_flibProvider.Logging.LogEvent(currentMethod, SqlCmd, FLibErrorLevels.Information); }
            // Stays null when the server sent no messages.
            Messages = m_Messages;
            return rowsAffected;
        }

        /// <summary>
        /// SQLs the connection information message.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="SqlInfoMessageEventArgs"/> instance containing the event data.</param>
        private void SqlConnection_InfoMessage(object sender, SqlInfoMessageEventArgs e)
        {
            // The first message is stored without a separator, and later ones are joined by
            // Environment.NewLine. For example, "a" then "b" gives "a" + NewLine + "b".
            if (String.IsNullOrEmpty(m_Messages))
            {
                m_Messages = e.Message;
                return;
            }

            m_Messages += Environment.NewLine + e.Message;
        }



        /// <summary>
        /// Returns true if the SQL connection string is connectable, false otherwise and sets ErrorMessage.
        /// </summary>
        /// <param name="SqlConnectionString">The database connection string.</param>
        /// <param name="ErrorMessage">If there is an error when connecting, ErrorMessage is set.</param>
        /// <returns>
        /// true to ok.
        /// </returns>
        public static bool IsSQLConnectionAvailable(string SqlConnectionString, out string ErrorMessage)
        {
            SqlConnection sqlConnection = new SqlConnection();
            try
            {
                // The connection string is assigned inside the try, so a malformed string is
                // reported through ErrorMessage instead of being thrown.
                sqlConnection.ConnectionString = SqlConnectionString;
                sqlConnection.Open();
            }
            catch (Exception XcE)
            {
                ErrorMessage = XcE.Message;
                return false;
            }
            finally
            {
                // This finally also runs after the return in the catch, and it closes the
                // connection only when Open succeeded.
                if (sqlConnection.State == ConnectionState.Open) { sqlConnection.Close(); }
            }
            // Reached only when Open succeeded. This method never logs and never touches
            // FLibSQLException.
            ErrorMessage = null;
            return true;
        }

        /// <summary>
        /// Returns a DataSet based on the SQL string.
        /// </summary>
        /// <param name="SqlQuery">The query to SELECT from the database.</param>
        /// <param name="SqlConnectionString">The database connection string.</param>
        /// <returns>
        /// Returns a data set.
        /// </returns>
        public DataSet GetDataSet(string SqlQuery, string SqlConnectionString)
        {
            return GetDataSet(SqlQuery, SqlConnectionString, SQLTimeoutSeconds);
        }

        /// <summary>
        /// Returns a DataSet based on the SQL string.
        /// </summary>
        /// <param name="SqlQuery">The query to SELECT from the database.</param>
        /// <param name="SqlConnectionString">The database connection string.</param>
        /// <param name="SqlTimeout">Timeout for the SQL query.</param>
        /// <returns>
        /// Returns a data set.
        /// </returns>
        public DataSet GetDataSet(string SqlQuery, string SqlConnectionString, int SqlTimeout)
        {
            // REFLECTION
            var currentMethod = MethodBase.GetCurrentMethod().MethodHandle;

            this.FLibSQLException = null;
            // Never null. On failure the caller gets a DataSet with no tables or an empty table.
            var dataSet = new DataSet();

            try
            {
                // GetDataTable catches its own errors and sets FLibSQLException, so a failed query
                // still adds an empty table here and leaves that exception set. With LogSqlQueries
                // on, the query is logged once inside GetDataTable and again in the finally below.
                var dataTable = GetDataTable(SqlQuery, SqlConnectionString, SqlTimeout);
                if (dataTable != null)
                {
                    dataSet.Tables.Add(dataTable);
                    // Marks the loaded rows as Unchanged, so the set reports no pending changes.
                    dataSet.AcceptChanges();
                }
            }
            catch (Exception XcE)
            {
                FLibSQLException = XcE;
                m_flibProvider.Logging.LogEvent(currentMethod, XcE.Message, XcE.StackTrace, FLibErrorLevels.Error);
            }
            finally
            {
                // LOGGING
                if (LogSqlQueries) { m_flibProvider.Logging.LogEvent(currentMethod, SqlQuery, FLibErrorLevels.Information); }
            }
            return dataSet;
        }

        /// <summary>
        /// Returns a DataTable based on the SQL string.
        /// </summary>
        /// <param name="SqlQuery">The query to SELECT from the database.</param>
        /// <param name="SqlConnectionString">The database connection string.</param>
        /// <returns>
        /// Returns a data table.
        /// </returns>
        public System.Data.DataTable GetDataTable(string SqlQuery, string SqlConnectionString)
        {
            return GetDataTable(SqlQuery, SqlConnectionString, SQLTimeoutSeconds);
        }

        /// <summary>
        /// Returns a DataTable based on the SQL string.
        /// </summary>
        ///  <param name="SqlQuery">The query to SELECT from the database.</param>
        /// <param name="SqlConnectionString">The database connection string.</param>
        /// <param name="SqlTimeout">Timeout for the SQL query.</param>
        /// <returns>
        /// Returns a data table.
        /// </returns>
        public System.Data.DataTable GetDataTable(string SqlQuery, string SqlConnectionString, int SqlTimeout)
        {
            // REFLECTION
            var currentMethod = MethodBase.GetCurrentMethod().MethodHandle;

            this.FLibSQLException = null;
            // Returned as is when anything fails, so the caller gets an empty table, not null.
            var dataTable = new System.Data.DataTable();
            try
            {
                // LOGGING
                if (LogSqlQueries) { m_flibProvider.Logging.LogEvent(currentMethod, SqlQuery, FLibErrorLevels.Information); }

                using (var sqlConnection = new SqlConnection(SqlConnectionString))
                {
                    sqlConnection.Open();
                    var command = new SqlCommand(SqlQuery, sqlConnection) { CommandTimeout = SqlTimeout };
                    IDataReader dataReader = command.ExecuteReader();
                    // The reader must be read to the end here, while the using block still holds
                    // the connection open.
                    dataTable = GetDataTableFromDataReader(dataReader);
                }
            }
            catch (Exception XcE)
            {
                FLibSQLException = XcE;

                m_flibProvider.Logging.LogEvent(currentMethod, XcE.Message, XcE.StackTrace, FLibErrorLevels.Error);
            }
            return dataTable;
        }

        /// <summary>
        /// Gets the data table from data table from data reader.
        /// </summary>
        /// <param name="dataReader">The data reader.</param>
        /// <returns>
        /// Returns a DataTable.
        /// </returns>
        private DataTable GetDataTableFromDataReader(IDataReader dataReader)
        {
            DataTable schemaTable = dataReader.GetSchemaTable();
            DataTable resultTable = new DataTable();

            foreach (DataRow dataRow in schemaTable.Rows)
            {
                DataColumn dataColumn = new DataColumn();
                dataColumn.ColumnName = dataRow["ColumnName"].ToString();
                // For columns named Id, Id, Id this gives Id, Id1 and Id2, since the counter
                // climbs until the name is free.
                for (int counter = 1; resultTable.Columns.Contains(dataColumn.ColumnName); counter++)
                {
                    // a query may return the same column name twice (e.g. a join), number the repeats as a data adapter does
                    dataColumn.ColumnName = dataRow["ColumnName"].ToString() + counter;
                }
                // The schema's DataType holds a Type whose text is its full name, such as
                // "System.Int32", which Type.GetType turns back into the Type.
                dataColumn.DataType = Type.GetType(dataRow["DataType"].ToString());
                dataColumn.ReadOnly = false;
                // These casts unbox, so the schema values must be bool. A DBNull here throws
                // InvalidCastException.
                dataColumn.AutoIncrement = (bool)dataRow["IsAutoIncrement"];
                dataColumn.Unique = (bool)dataRow["IsUnique"];

                resultTable.Columns.Add(dataColumn);
            }
            // BeginLoadData turns off notifications, index upkeep and constraint checks while rows
            // load. EndLoadData turns them back on and checks the loaded rows, so duplicate values
            // in a column marked Unique throw there. The catch in GetDataTable then returns an
            // empty table.
            resultTable.BeginLoadData();
            while (dataReader.Read())
            {
                DataRow dataRow = resultTable.NewRow();
                resultTable.Rows.Add(dataRow);
                for (int counter = 0; counter < resultTable.Columns.Count; counter++)
                {
                    // Values are copied by ordinal, which matches because the columns were added
                    // in schema-table order. DBNull values are stored as they are.
                    dataRow[counter] = dataReader[counter];
                }
            }
            resultTable.EndLoadData();
            // Marks the rows Unchanged so the table does not report them as Added.
            resultTable.AcceptChanges();
            return resultTable;
        }

        /// <summary>
        /// Gets the SQL string value.
        /// </summary>
        /// <param name="SqlQuery">The query to SELECT from the database.</param>
        /// <param name="SqlConnectionString">The database connection string.</param>
        /// <returns>
        /// Returns a string.
        /// </returns>
        public string GetSqlStringValue(string SqlQuery, string SqlConnectionString)
        {
            return GetSqlStringValue(SqlQuery, SqlConnectionString, SQLTimeoutSeconds);
        }

        /// <summary>
        /// Gets the SQL string value.
        /// </summary>
        /// <param name="SqlQuery">The query to SELECT from the database.</param>
        /// <param name="SqlTimeout">The SQL timeout seconds.</param>
        /// <param name="SqlConnectionString">The database connection string.</param>
        /// <returns>
        /// Returns a string.
        /// </returns>
        public string GetSqlStringValue(string SqlQuery, string SqlConnectionString, int SqlTimeout)
        {
            // REFLECTION
            var currentMethod = MethodBase.GetCurrentMethod().MethodHandle;

            this.FLibSQLException = null;
            // ExecuteScalar reads only the first column of the first row. It gives null when there
            // are no rows, and DBNull prints as an empty string, so no rows, a NULL and a failure
            // all return the empty string; FLibSQLException tells them apart.
            string value = string.Empty;

            try
            {
                using (SqlConnection sqlConnection = new SqlConnection(SqlConnectionString))
                {
                    using (SqlCommand sqlCommand = new SqlCommand(SqlQuery, sqlConnection))
                    {
                        sqlCommand.CommandTimeout = SqlTimeout;
                        sqlConnection.Open();
                        var scalarValue = sqlCommand.ExecuteScalar();
                        if (scalarValue != null) { value = scalarValue.ToString(); }
                    }
                }
            }
            catch (Exception XcE)
            {
                FLibSQLException = XcE;

                m_flibProvider.Logging.LogEvent(currentMethod, XcE.Message, XcE.StackTrace, FLibErrorLevels.Error);
            }
            finally
            {
                // LOGGING
                if (LogSqlQueries) { m_flibProvider.Logging.LogEvent(currentMethod, SqlQuery, FLibErrorLevels.Information); }
            }
            return value;
        }
        #endregion

        #region Public Helper Methods

        /// <summary>
        /// Converts a SqlCommand stored procedure call to string.
        /// </summary>
        /// <param name="sqlCommand">The SqlCommand object.</param>
        /// <returns>
        /// Returns the SQL as string.
        /// </returns>
        public static string SqlCommandToString(SqlCommand sqlCommand)
        {
            string output = string.Empty;

            // Commands that are not stored procedures produce an empty string.
            if (sqlCommand.CommandType == CommandType.StoredProcedure)
            {
                output += "EXEC " + sqlCommand.CommandText;
                foreach (SqlParameter parameter in sqlCommand.Parameters)
                {
                    // Only pure Output parameters print as @p=@p OUTPUT. InputOutput and
                    // ReturnValue parameters fall to the else branch and print their current
                    // value.
                    if (parameter.Direction == ParameterDirection.Output)
                    {
                        output += "\r\n\t" + parameter.ParameterName + "=" + parameter.ParameterName + " OUTPUT,";
                    }
                    else
                    {
                        // Values are concatenated unquoted, so the text is for reading and
                        // logging. For example, "EXEC dbo.P" + CRLF + TAB + "@a=1," becomes
                        // "...@a=1" after the trailing comma is trimmed.
                        output += "\r\n\t" + parameter.ParameterName + "=" + parameter.Value + ",";
                    }
                }
                output = output.TrimEnd(new char[] { ',' });
            }

            return output;
        }
        #endregion

        #region Statement Class

        /// <summary>
        /// The SQL Statement Class.
        /// </summary>
        public class Statement
        {
            #region Column Struct

            /// <summary>
            /// The Column structure
            /// </summary>
            public struct Column
            {
                /// <summary>
                /// Gets or sets the name.
                /// </summary>
                /// <value>
                /// The name.
                /// </value>
                public string Name;

                /// <summary>
                /// Gets or sets the value.
                /// </summary>
                /// <value>
                /// The value.
                /// </value>
                public object Value;
            }
            #endregion

            #region Variables

            /// <summary>
            /// A Column List.
            /// </summary>
            private readonly List<Column> m_columnList;

            /// <summary>
            /// The statement IfNotExists.
            /// </summary>
            private string m_IfNotExists;

            /// <summary>
            /// The FuncLib provider.
            /// </summary>
            private readonly FLibProvider m_flibProvider;

            /// <summary>
            /// The type of SQL statement (Insert, Select, Update .. 
            /// </summary>
            private readonly Types m_type;

            /// <summary>
            /// The name of the SQL table.
            /// </summary>
            private readonly string m_tableName;

            #endregion

            #region Public Properties

            /// <summary>
            /// The WHERE SQL clause (e.g. @"Name = 'Pedro'").
            /// </summary>
            /// <value>
            /// The where clause.
            /// </value>
            public string Where
            {
                get; set;
            }

            /// <summary>
            /// The ORDER BY SQL clause.
            /// </summary>
            /// <value>
            /// The order by.
            /// </value>
            public string OrderBy { get; set; }

            /// <summary>
            /// Set to true to log the SQL queries using FuncLib logging.
            /// </summary>
            /// <value>
            ///   <c>true</c> if [log SQL queries]; otherwise, <c>false</c>.
            /// </value>
            public bool LogSqlQueries { get; set; }
            #endregion

            #region Constructors initStatement

            /// <summary>
            /// Creates a SQL insert statement with the 'IF NOT EXISTS ...'.
            /// </summary>
            /// <param name="column">The test case column.</param>
            /// <param name="value">A test.</param>
            public void IfNotExists(string column, object value)
            {
                // Used only by Insert statements. Get wraps the INSERT in BEGIN/END after this
                // line, and calling this again replaces the earlier test. The column and table are
                // inserted exactly as given.
                m_IfNotExists = $"IF NOT EXISTS ( SELECT {column} FROM {m_tableName} WHERE {column} = {GetValue(value)} )";
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="Statement"/> class.
            /// </summary>
            /// <param name="funcLibProvider">The func lib provider.</param>
            /// <param name="type">The type.</param>
            /// <param name="TableName">Name of the table.</param>
            public Statement(FLibProvider funcLibProvider, Types type, string TableName)
            {
                m_flibProvider = funcLibProvider;
                m_type = type;
                m_columnList = new List<Column>();
                // Outer brackets are stripped so Get can add its own. "[Orders]" becomes Orders
                // and is emitted as [Orders], and "[dbo].[Orders]" becomes dbo].[Orders and is
                // emitted again as [dbo].[Orders].
                m_tableName = RemoveSquareBrackets(TableName);
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="Statement"/> class.
            /// </summary>
            /// <param name="type">The type.</param>
            /// <param name="TableName">Name of the table.</param>
            public Statement(Types type, string TableName)
            {
                // With no provider, Get skips logging.
                m_type = type;
                m_columnList = new List<Column>();
                m_tableName = RemoveSquareBrackets(TableName);
            }
            #endregion

            #region Public Properties
            /// <summary>
            /// Gets the column list.
            /// </summary>
            /// <value>
            /// The column list.
            /// </value>
            public List<Column> ColumnList
            {
                // This is the live list, so changes made through it change the statement.
                get { return m_columnList; }
            }
            #endregion

            #region Public Methods

            /// <summary>
            /// Adds a new column to the column list.
            /// </summary>
            /// <param name="Name">The Column Name.</param>
            public void AddColumn(string Name)
            {
                // A null value is emitted as NULL.
                AddColumn(Name, null);
            }

            /// <summary>
            /// Adds a column to the statement new column to the column list.
            /// </summary>
            /// <param name="Name">The Column Name.</param>
            /// <param name="Value">The Column Value.</param>
            public void AddColumn(string Name, object Value)
            {
                Column column;
                column.Name = RemoveSquareBrackets(Name);
                column.Value = Value;
                m_columnList.Add(column);
            }

            /// <summary>
            /// Gets the columns and values.
            /// </summary>
            /// <returns>Returns the columns and values concatenate list as a string.</returns>
            public string GetColumnsAndValues()
            {
                StringBuilder stringBuilder = new StringBuilder();
                for (int i = 0; i < m_columnList.Count; i++)
                {
                    Column column = m_columnList[i];
                    if (i < m_columnList.Count - 1)
                    {
                        // Only CRLF pairs are replaced with a space, so the list stays on one
                        // line. For example, columns A='x' and B=null give A = 'x', B = NULL.
                        stringBuilder.Append($"{column.Name} = {GetValue(column.Value).Replace("\r\n", @" ")}, ");
                    }
                    else
                    {
                        stringBuilder.Append($"{column.Name} = {GetValue(column.Value).Replace("\r\n", @" ")}");
                    }
                }

                return stringBuilder.ToString();
            }

            /// <summary>
            /// Gets this statement.
            /// </summary>
            /// <returns>Returns the SQL Statement.</returns>
            public string Get()
            {
                // REFLECTION
                var currentMethod = MethodBase.GetCurrentMethod().MethodHandle;

                // With no columns the result is null, even when Where or OrderBy is set.
                if (m_columnList.Count == 0) { return null; }

                StringBuilder query = new StringBuilder();
                string columns, values;

                switch (m_type)
                {
                    case Types.Insert:
                        // IF NOT EXISTS is added only for inserts. Its matching END is appended
                        // after WHERE and ORDER BY, so those clauses fall inside BEGIN/END.
                        if (!string.IsNullOrEmpty(m_IfNotExists))
                        {
                            query.AppendLine(m_IfNotExists);
                            query.AppendLine("BEGIN");
                        }
                        query.AppendLine("INSERT INTO");
                        query.AppendLine($"\t[{m_tableName}]");
                        columns = string.Empty;
                        values = string.Empty;
                        // Only the last entry is written without a trailing comma. The last value
                        // keeps its line break so the closing parenthesis sits on its own line.
                        for (int i = 0; i < m_columnList.Count; i++)
                        {
                            Column column = m_columnList[i];
                            if (i < m_columnList.Count - 1)
                            {
                                columns += $"\t[{column.Name}],\r\n";
                                values += $"\t{GetValue(column.Value)},\r\n";
                            }
                            else
                            {
                                columns += $"\t[{column.Name}]";
                                values += $"\t{GetValue(column.Value)}\r\n";
                            }
                        }
                        query.AppendLine("(");
                        query.Append(columns);
                        query.AppendLine(")");
                        query.AppendLine("VALUES");
                        query.AppendLine("(");
                        query.Append(values);
                        query.AppendLine(")");

                        break;
                    case Types.Select:
                        query = new StringBuilder();
                        for (int i = 0; i < m_columnList.Count; i++)
                        {
                            Column column = m_columnList[i];
                            if (i == 0)
                            {
                                query.Append($"SELECT [{column.Name}]");
                            }
                            else
                            {
                                query.Append($"\t[{column.Name}]");
                            }
                            // There is a comma after every column except the last, with each
                            // column on its own line.
                            query.Append(i < m_columnList.Count - 1 ? ",\r\n" : "\r\n");
                        }
                        query.AppendLine($"FROM [{m_tableName}]");
                        break;
                    case Types.Update:
                        query = new StringBuilder();
                        query.AppendLine($"UPDATE [{m_tableName}]");

                        for (int i = 0; i < m_columnList.Count; i++)
                        {
                            Column column = m_columnList[i];
                            if (i == 0)
                            {
                                query.Append($"SET [{column.Name}] = {GetValue(column.Value)}");
                            }
                            else
                            {
                                query.Append($"\t[{column.Name}] = {GetValue(column.Value)}");
                            }
                            query.Append(i < m_columnList.Count - 1 ? ",\r\n" : "\r\n");
                        }
                        break;
                }
                // A missing WHERE keyword is added, and an existing one is replaced. "Id = 1"
                // becomes WHERE Id = 1, and "where Id = 1" becomes WHERE  Id = 1, since
                // Substring(5) drops the five letters of WHERE.
                if (FLibValidation.IsString(this.Where))
                {
                    string where = this.Where;
                    if (!where.ToUpper().StartsWith("WHERE"))
                    {
                        where = @"WHERE " + where;
                    }
                    else
                    {
                        where = @"WHERE " + where.Substring(5);
                    }

                    query.AppendLine(where);
                }
                if (FLibValidation.IsString(this.OrderBy))
                {
                    string orderBy = this.OrderBy;
                    // Substring(8) drops the eight characters of "ORDER BY", including the space,
                    // the same way as the WHERE handling above.
                    if (!orderBy.ToUpper().StartsWith("ORDER BY"))
                    {
                        orderBy = @"ORDER BY " + orderBy;
                    }
                    else
                    {
                        orderBy = @"ORDER BY " + orderBy.Substring(8);
                    }

                    query.AppendLine(orderBy);
                }
                // END must come last so that the whole INSERT, with any WHERE or ORDER BY, sits
                // inside the BEGIN block.
                if (m_type == Types.Insert)
                {
                    if (!string.IsNullOrEmpty(m_IfNotExists))
                    {
                        query.AppendLine("END");
                    }
                }
                // LOGGING
                if (m_flibProvider != null)
                {
                    // Logged only when a provider was given and LogSqlQueries is set on this
                    // statement, independent of FLibSQL.LogSqlQueries.
                    if (LogSqlQueries) { m_flibProvider.Logging.LogEvent(currentMethod, query.ToString(), FLibErrorLevels.Information); }
                }

                return query.ToString();
            }
            #endregion

            #region Public Statics

            /// <summary>
            /// Gets the value as a string.
            /// </summary>
            /// <param name="Value">The value.</param>
            /// <returns>Returns a string</returns>
            public static string GetValue(object Value)
            {
                // The order of these tests matters. DateTime must be handled before the GETDATE()
                // text test, and both before the general quoting at the end.
                if (Value == null)
                {
                    return "NULL";
                }
                if (Value is DateTime)
                {
                    // DateTime.MinValue is treated as no date and is written as NULL.
                    if ((DateTime)Value != DateTime.MinValue)
                    {
                        return $"'{FLibConverter.DateTimeToSQLDateTime((DateTime)Value)}'";
                    }
                    return "NULL";
                }
                // Any value whose text is GETDATE(), in any case, is emitted unquoted so the
                // server evaluates it.
                if (Value.ToString().ToUpper() == "GETDATE()")
                {
                    return "GETDATE()";
                }
                if (Value is bool)
                {
                    if ((bool)Value)
                    {
                        // Written as an explicit BIT so the literal does not become an int.
                        return "CONVERT(BIT, 1)";
                    }
                    else
                    {
                        return "CONVERT(BIT, 0)";
                    }
                }
                if (Value is decimal || Value is double || Value is float)
                {
                    // The invariant culture keeps the decimal point a period whatever the thread
                    // culture, so 1.5 stays '1.5' and never becomes '1,5'. The value is still
                    // quoted and left for the server to convert.
                    return $"'{((IFormattable)Value).ToString(null, System.Globalization.CultureInfo.InvariantCulture)}'";
                }
                // All other values use their current-culture text, quoted, with each ' doubled.
                // O'Brien becomes 'O''Brien'.
                return $"'{Value.ToString().Replace("'", "''")}'";
            }

            /// <summary>
            /// Removes the square brackets.
            /// </summary>
            /// <param name="Value">The value.</param>
            /// <returns>Returns The text without square brackets.</returns>
            public static string RemoveSquareBrackets(string Value)
            {
                if (!FLibValidation.IsString(Value))
                {
                    return Value;
                }
                // The length checks leave a lone "[" or "]" unchanged. "[]" becomes "]" because
                // only one character is left after the first strip.
                if (Value.StartsWith("[") && Value.Length > 1)
                {
                    Value = Value.Substring(1);
                }
                if (Value.EndsWith("]") && Value.Length > 1)
                {
                    Value = Value.Substring(0, Value.Length - 1);
                }
                return Value;
            }
            #endregion

            #region Type Enum

            /// <summary>
            /// The Type of SQL Statement.
            /// </summary>
            public enum Types
            {
                /// <summary>
                /// An INSERT statement.
                /// </summary>
                Insert,

                /// <summary>
                /// A SELECT statement
                /// </summary>
                Select,

                /// <summary>
                /// An UPDATE statement.
                /// </summary>
                Update,
            }
            #endregion
        }
        #endregion

        #region InSelectStatement Class

        /// <summary>
        /// The InSelectStatement class.
        /// the InSelectStatement class allows your to build a long list of values used in the SQL "IN" query. 
        /// For example [ SELECT * FROM table1 WHERE column IN ('1','2',.. ,'999999')]. 
        /// Using the classes you can omit the brackets and the text 'SELECT * FROM' which makes things simpler when writing your test code.
        /// </summary>
        public class InSelectStatement
        {
            #region Statics

            /// <summary>
            /// Gets an IN SELECT with a column name and a hash set.
            /// </summary>
            /// <param name="columnName">Name of the column.</param>
            /// <param name="hashSet">The hash set.</param>
            /// <returns>An SQL IN SELECT Statement.</returns>
            public static string Get(string columnName, HashSet<string> hashSet)
            {
                // HashSet order is not defined, so the VALUES rows may come out in any order.
                return Get(columnName, hashSet.ToArray());
            }

            /// <summary>
            /// Gets an IN SELECT with a column name and a list set.
            /// </summary>
            /// <param name="columnName">Name of the column.</param>
            /// <param name="list">The list of SQL values.</param>
            /// <returns>An SQL IN SELECT Statement.</returns>
            public static string Get(string columnName, List<string> list)
            {
                return Get(columnName, list.ToArray());
            }

            /// <summary>
            /// Gets an IN SELECT with a column name and a list set.
            /// </summary>
            /// <param name="columnName">Name of the column.</param>
            /// <param name="values">The values.</param>
            /// <returns>An SQL IN SELECT Statement.</returns>
            public static string Get(string columnName, string[] values)
            {
                StringBuilder stringBuilder = new StringBuilder();
                // The column name is used both as the selected column and as the derived table's
                // column. For example, Id with "1" and "2" gives SELECT [Id] FROM (VALUES ('1'),
                // ('2'))TableAlias ([Id]).
                stringBuilder.AppendLine($"SELECT [{columnName}] FROM");
                stringBuilder.AppendLine($"(VALUES");
                for (int i = 0; i < values.Length; i++)
                {
                    if (i < values.Length - 1)
                    {
                        // Every value is written as a quoted string with ' doubled, and a null
                        // element becomes '' and not NULL. Only the last row has no trailing
                        // comma.
                        stringBuilder.AppendLine($"\t('{values[i]?.Replace("'", "''")}'),");
                    }
                    else
                    {
                        stringBuilder.AppendLine($"\t('{values[i]?.Replace("'", "''")}')");
                    }
                }
                stringBuilder.AppendLine($")TableAlias ([{columnName}])");

                return stringBuilder.ToString();
            }

            #endregion
        }
        #endregion
    }
}
