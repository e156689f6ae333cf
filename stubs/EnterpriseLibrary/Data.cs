// Stand-in for Enterprise Library's data block (Microsoft.Practices.EnterpriseLibrary.Data),
// which is not to be had here: only the members IL.Common calls. The caller makes a Database from a
// connection string and a DbProviderFactory; the ADO.NET work is done by that provider.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace Microsoft.Practices.EnterpriseLibrary.Data
{
    /// <summary>
    /// This stub's Database is concrete and built straight from a connection string and a provider
    /// factory. Enterprise Library's Database is abstract, and GenericDatabase is the class that
    /// takes these two arguments.
    /// </summary>
    public class Database
    {
        private readonly string connectionString;
        private readonly DbProviderFactory dbProviderFactory;

        public Database(string connectionString, DbProviderFactory dbProviderFactory)
        {
            this.connectionString = connectionString;
            this.dbProviderFactory = dbProviderFactory;
        }

        public DbCommand GetSqlStringCommand(string query)
        {
            DbCommand command = dbProviderFactory.CreateCommand();
            command.CommandType = CommandType.Text;
            command.CommandText = query;
            return command;
        }

        public void AddInParameter(DbCommand command, string name, DbType dbType, object value)
        {
            DbParameter parameter = command.CreateParameter();
            parameter.ParameterName = name;
            parameter.DbType = dbType;
            parameter.Direction = ParameterDirection.Input;
            parameter.Value = value ?? DBNull.Value;
            command.Parameters.Add(parameter);
        }

        public int ExecuteNonQuery(DbCommand command)
        {
            using (OpenConnection(command))
                return command.ExecuteNonQuery();
        }

        public object ExecuteScalar(DbCommand command)
        {
            using (OpenConnection(command))
                return command.ExecuteScalar();
        }

        public object ExecuteScalar(CommandType commandType, string commandText)
        {
            DbCommand command = GetSqlStringCommand(commandText);
            command.CommandType = commandType;
            return ExecuteScalar(command);
        }

        /// <summary>The reader's connection closes when the reader is closed.</summary>
        public IDataReader ExecuteReader(DbCommand command)
        {
            DbConnection connection = OpenConnection(command);
            try
            {
                return command.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                connection.Dispose();
                throw;
            }
        }

        public DataSet ExecuteDataSet(DbCommand command)
        {
            using (OpenConnection(command))
            using (DbDataAdapter adapter = dbProviderFactory.CreateDataAdapter())
            {
                adapter.SelectCommand = command;
                var dataSet = new DataSet();
                adapter.Fill(dataSet);
                return dataSet;
            }
        }

        /// <summary>Runs the query at once; each row becomes a new T, each column goes to the public property of the same name.</summary>
        public IEnumerable<T> ExecuteSqlStringAccessor<T>(string sqlString) where T : new()
        {
            // Builds the whole list before returning, unlike Enterprise Library's accessor, which
            // returns a sequence that runs the query when it is enumerated.
            var result = new List<T>();
            using (IDataReader reader = ExecuteReader(GetSqlStringCommand(sqlString)))
            {
                while (reader.Read())
                {
                    var item = new T();
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        var property = typeof(T).GetProperty(reader.GetName(i));
                        if (property == null || !property.CanWrite || reader.IsDBNull(i))
                            continue;
                        Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                        property.SetValue(item, Convert.ChangeType(reader.GetValue(i), type), null);
                    }
                    result.Add(item);
                }
            }
            return result;
        }

        private DbConnection OpenConnection(DbCommand command)
        {
            DbConnection connection = dbProviderFactory.CreateConnection();
            connection.ConnectionString = connectionString;
            connection.Open();
            command.Connection = connection;
            return connection;
        }
    }
}
