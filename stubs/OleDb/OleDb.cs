// Stand-in for System.Data.OleDb over MariaDB: Mono's OleDb is not implemented and there is no
// SQL Server here. Compiled into 002_HostedInterface, where the compiler prefers these types to
// System.Data's (warning CS0436). The OLE DB connection string (Data Source, Initial Catalog,
// User ID, Password) opens a MySqlConnector connection; a command's '?' markers are bound by
// position, as OLE DB binds them, from its parameters in the order they were added.
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using MySqlConnector;

namespace System.Data.OleDb
{
	/// <summary>
	/// Wraps MySqlConnector in the OleDb connection, command, parameter and collection types. Open
	/// builds a new MySqlConnection from the Data Source, Initial Catalog, User ID and Password in
	/// the connection string. Each Execute call then copies the command into a fresh MySqlCommand
	/// on that connection, passing the parameter values in the order they were added.
	/// </summary>
	public enum OleDbType
	{
		Integer = 3,
		VarChar = 200
	}

	public class OleDbConnection : DbConnection
	{
		private MySqlConnection inner;

		public OleDbConnection(string connectionString)
		{
			ConnectionString = connectionString;
		}

		public override string ConnectionString { get; set; }

		internal MySqlConnection Inner
		{
			get { return inner; }
		}

		/// <summary>
		/// "Data Source=host[,port];Initial Catalog=db;User ID=u;Password=p" as MySqlConnector takes it.
		/// </summary>
		private string MySqlConnectionString()
		{
			var oleDb = new DbConnectionStringBuilder { ConnectionString = ConnectionString };
			var mySql = new MySqlConnectionStringBuilder();
			var source = (oleDb.TryGetValue("Data Source", out var value) ? value.ToString() : "127.0.0.1").Split(',');
			mySql.Server = source[0];
			if (source.Length > 1)
			{
				mySql.Port = uint.Parse(source[1]);
			}
			mySql.Database = oleDb.TryGetValue("Initial Catalog", out value) ? value.ToString() : string.Empty;
			mySql.UserID = oleDb.TryGetValue("User ID", out value) ? value.ToString() : string.Empty;
			mySql.Password = oleDb.TryGetValue("Password", out value) ? value.ToString() : string.Empty;
			return mySql.ConnectionString;
		}

		public override void Open()
		{
			inner = new MySqlConnection(MySqlConnectionString());
			inner.Open();
		}

		public override void Close()
		{
			inner?.Close();
		}

		public override string Database
		{
			get { return inner?.Database ?? string.Empty; }
		}

		public override string DataSource
		{
			get { return inner?.DataSource ?? string.Empty; }
		}

		public override string ServerVersion
		{
			get { return inner?.ServerVersion ?? string.Empty; }
		}

		public override ConnectionState State
		{
			get { return inner?.State ?? ConnectionState.Closed; }
		}

		public override void ChangeDatabase(string databaseName)
		{
			inner.ChangeDatabase(databaseName);
		}

		protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
		{
			return inner.BeginTransaction(isolationLevel);
		}

		protected override DbCommand CreateDbCommand()
		{
			return new OleDbCommand { Connection = this };
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				inner?.Dispose();
			}
			base.Dispose(disposing);
		}
	}

	public class OleDbCommand : DbCommand
	{
		private readonly OleDbParameterCollection parameters = new OleDbParameterCollection();

		public override string CommandText { get; set; }
		public override int CommandTimeout { get; set; } = 30;
		public override CommandType CommandType { get; set; } = CommandType.Text;
		public override bool DesignTimeVisible { get; set; }
		public override UpdateRowSource UpdatedRowSource { get; set; }
		protected override DbConnection DbConnection { get; set; }
		protected override DbTransaction DbTransaction { get; set; }

		public new OleDbParameterCollection Parameters
		{
			get { return parameters; }
		}

		protected override DbParameterCollection DbParameterCollection
		{
			get { return parameters; }
		}

		private MySqlCommand ToMySql()
		{
			var command = new MySqlCommand(CommandText, ((OleDbConnection)DbConnection).Inner, DbTransaction as MySqlTransaction)
			{
				CommandTimeout = CommandTimeout,
				CommandType = CommandType
			};
			// Only each value goes across, and Direction, Size and types are dropped, so an output
			// parameter gets nothing back, unlike System.Data's OleDb.
			foreach (OleDbParameter parameter in parameters)
			{
				var value = parameter.Value is char ? parameter.Value.ToString() : parameter.Value;
				command.Parameters.Add(new MySqlParameter { Value = value ?? DBNull.Value });
			}
			return command;
		}

		public override int ExecuteNonQuery()
		{
			using (var command = ToMySql())
			{
				return command.ExecuteNonQuery();
			}
		}

		public override object ExecuteScalar()
		{
			using (var command = ToMySql())
			{
				return command.ExecuteScalar();
			}
		}

		protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
		{
			return ToMySql().ExecuteReader(behavior);
		}

		protected override DbParameter CreateDbParameter()
		{
			return new OleDbParameter();
		}

		/// <summary>
		/// Does nothing in this stub, whereas System.Data's OleDbCommand tries to cancel the
		/// running command.
		/// </summary>
		public override void Cancel()
		{
		}

		/// <summary>
		/// Does nothing in this stub, whereas System.Data's OleDbCommand prepares the command on
		/// the provider.
		/// </summary>
		public override void Prepare()
		{
		}
	}

	public class OleDbParameter : DbParameter
	{
		public OleDbParameter()
		{
		}

		public OleDbParameter(string name, object value)
		{
			ParameterName = name;
			Value = value;
		}

		public OleDbParameter(string name, OleDbType dataType)
		{
			ParameterName = name;
			OleDbType = dataType;
		}

		/// <summary>
		/// Setting OleDbType here leaves DbType unchanged, whereas System.Data keeps the two in
		/// step.
		/// </summary>
		public OleDbType OleDbType { get; set; }
		public override DbType DbType { get; set; }
		public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;
		public override bool IsNullable { get; set; }
		public override string ParameterName { get; set; }
		public override int Size { get; set; }
		public override string SourceColumn { get; set; }
		public override bool SourceColumnNullMapping { get; set; }
		public override object Value { get; set; }

		public override void ResetDbType()
		{
			DbType = DbType.String;
		}
	}

	public class OleDbParameterCollection : DbParameterCollection
	{
		private readonly List<OleDbParameter> items = new List<OleDbParameter>();

		public OleDbParameter Add(OleDbParameter parameter)
		{
			items.Add(parameter);
			return parameter;
		}

		public override int Add(object value)
		{
			items.Add((OleDbParameter)value);
			return items.Count - 1;
		}

		public override void AddRange(Array values)
		{
			items.AddRange(values.Cast<OleDbParameter>());
		}

		public override void Clear()
		{
			items.Clear();
		}

		public override bool Contains(object value)
		{
			return items.Contains(value as OleDbParameter);
		}

		public override bool Contains(string value)
		{
			return IndexOf(value) >= 0;
		}

		public override void CopyTo(Array array, int index)
		{
			((ICollection)items).CopyTo(array, index);
		}

		public override int Count
		{
			get { return items.Count; }
		}

		public override IEnumerator GetEnumerator()
		{
			return items.GetEnumerator();
		}

		protected override DbParameter GetParameter(int index)
		{
			return items[index];
		}

		protected override DbParameter GetParameter(string parameterName)
		{
			return items[IndexOf(parameterName)];
		}

		public override int IndexOf(object value)
		{
			return items.IndexOf(value as OleDbParameter);
		}

		public override int IndexOf(string parameterName)
		{
			return items.FindIndex(p => p.ParameterName == parameterName);
		}

		public override void Insert(int index, object value)
		{
			items.Insert(index, (OleDbParameter)value);
		}

		public override void Remove(object value)
		{
			items.Remove(value as OleDbParameter);
		}

		public override void RemoveAt(int index)
		{
			items.RemoveAt(index);
		}

		public override void RemoveAt(string parameterName)
		{
			items.RemoveAt(IndexOf(parameterName));
		}

		protected override void SetParameter(int index, DbParameter value)
		{
			items[index] = (OleDbParameter)value;
		}

		protected override void SetParameter(string parameterName, DbParameter value)
		{
			items[IndexOf(parameterName)] = (OleDbParameter)value;
		}

		public override object SyncRoot
		{
			get { return items; }
		}
	}
}
