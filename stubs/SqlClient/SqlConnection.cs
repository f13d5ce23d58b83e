// Stand-in for System.Data.SqlClient.SqlConnection over MariaDB: there is no SQL Server here.
// Compiled into 005_MailSenderNetCore. The SQL Server connection string (Data Source, Initial
// Catalog, User ID, Password, Pooling, Connect Timeout) opens a MySqlConnector connection, whose
// commands take the @name parameters the code passes through Dapper.
using System.Data.Common;
using MySqlConnector;

namespace System.Data.SqlClient
{
	public class SqlConnection : DbConnection
	{
		private readonly MySqlConnection inner;

		public SqlConnection(string connectionString)
		{
			inner = new MySqlConnection(MySqlConnectionString(connectionString));
		}

		/// <summary>
		/// "Data Source=host[,port];Initial Catalog=db;User ID=u;Password=p" as MySqlConnector takes it.
		/// </summary>
		private static string MySqlConnectionString(string connectionString)
		{
			var sql = new DbConnectionStringBuilder { ConnectionString = connectionString };
			var mySql = new MySqlConnectionStringBuilder();
			foreach (string key in sql.Keys)
			{
				var value = sql[key].ToString();
				switch (key.ToLowerInvariant())
				{
					case "data source":
					case "server":
						var source = value.Split(',');
						mySql.Server = source[0];
						if (source.Length > 1)
						{
							mySql.Port = uint.Parse(source[1]);
						}
						break;
					case "initial catalog":
					case "database":
						mySql.Database = value;
						break;
					case "user id":
					case "uid":
						mySql.UserID = value;
						break;
					case "password":
					case "pwd":
						mySql.Password = value;
						break;
					case "pooling":
						mySql.Pooling = bool.Parse(value);
						break;
					case "connect timeout":
					case "connection timeout":
						mySql.ConnectionTimeout = uint.Parse(value);
						break;
				}
			}
			return mySql.ConnectionString;
		}

		public override string ConnectionString
		{
			get { return inner.ConnectionString; }
			set { inner.ConnectionString = MySqlConnectionString(value); }
		}

		public override string Database
		{
			get { return inner.Database; }
		}

		public override string DataSource
		{
			get { return inner.DataSource; }
		}

		public override string ServerVersion
		{
			get { return inner.ServerVersion; }
		}

		public override ConnectionState State
		{
			get { return inner.State; }
		}

		public override void Open()
		{
			inner.Open();
		}

		public override void Close()
		{
			inner.Close();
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
			return inner.CreateCommand();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				inner.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
