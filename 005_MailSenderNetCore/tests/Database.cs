using System;
using System.IO;
using Dapper;
using MailSender_NetCore.Printing;
using MySqlConnector;
using Xunit;

// The tests share the tables of the Interact database on MariaDB.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MailSender.Tests
{
	/// <summary>
	/// The Interact database on MariaDB as .ci/run loads it, filled with the tickets of Data/tickets.sql.
	/// </summary>
	static class Database
	{
		public const string ConnectionString = "Data Source=127.0.0.1;Initial Catalog=interact;User ID=interact;Password=interact";

		public static PrintingDAO Reset()
		{
			using (var connection = new MySqlConnection("Server=127.0.0.1;Database=interact;User ID=interact;Password=interact"))
			{
				connection.Execute(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "tickets.sql")));
			}
			PrintingDAO.InitializeDapperMappings();
			return new PrintingDAO(ConnectionString);
		}

		public static T Scalar<T>(string sql, object param = null)
		{
			using (var connection = new MySqlConnection("Server=127.0.0.1;Database=interact;User ID=interact;Password=interact"))
			{
				return connection.ExecuteScalar<T>(sql, param);
			}
		}
	}
}
