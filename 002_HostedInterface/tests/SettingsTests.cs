using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Xunit;

namespace HostedInterface.Tests
{
	public class SettingsTests
	{
		public SettingsTests()
		{
			TestEnvironment.Ensure();
		}

		[Fact]
		public void ASettingIsUpdatedElseInserted()
		{
			TestEnvironment.ResetDatabase();
			using (var connection = DatabaseStuff.GetDbConnection())
			{
				connection.Open();
				DatabaseStuff.SaveSyncConfigValue(connection, "SyncInterval", 300);
				Assert.Equal(300, DatabaseStuff.GetSyncConfigValue(connection, "SyncInterval"));
				DatabaseStuff.SaveSyncConfigValue(connection, "SyncInterval", 600);
				Assert.Equal(600, DatabaseStuff.GetSyncConfigValue(connection, "SyncInterval"));
				// Saving a string under the same item replaces the number, so the number then
				// reads 0.
				DatabaseStuff.SaveSyncConfigString(connection, "SyncInterval", "text");
				Assert.Equal(0, DatabaseStuff.GetSyncConfigValue(connection, "SyncInterval"));
				Assert.Equal("text", DatabaseStuff.GetSyncConfigString(connection, "SyncInterval"));
				// A missing item reads as 0 and as null.
				Assert.Equal(0, DatabaseStuff.GetSyncConfigValue(connection, "Missing"));
				Assert.Null(DatabaseStuff.GetSyncConfigString(connection, "Missing"));
				// Three saves leave one row, so each save updated the existing row rather than
				// inserting a new one.
				Assert.Equal(1L, Dapper.SqlMapper.ExecuteScalar(connection, "select count(*) from SyncConfigTable"));
			}
		}

		[Fact]
		public async Task TheFourSettingsWeCareAboutArePushedAndTheSiteNameRenamesTheClient()
		{
			TestEnvironment.ResetDatabase(TestEnvironment.ReadyDatabase(new object[] { "SyncInterval", 300, "" }, new object[] { "SyncAfterTrans", 1, "" }, new object[] { "SiteName", 0, "North Quarry" }));

			await Global.OverwriteHostedSyncConfigItemsWeCareAboutWithLocalAsync();

			var configs = TestEnvironment.ServerState()["SyncConfigs"].Single();
			var items = Newtonsoft.Json.Linq.JArray.Parse((string)configs["Configs"]).Select(c => (string)c["Item"]).OrderBy(i => i);
			// Exactly four items are sent: LogDetail from ReadyDatabase plus the three seeded
			// here. The token and UseDsh rows are not among them.
			Assert.Equal(new[] { "LogDetail", "SiteName", "SyncAfterTrans", "SyncInterval" }, items);
			// The pushed SiteName becomes the client's name on the server.
			Assert.Equal("North Quarry", (await TestEnvironment.Api.ClientsGetBySite(TestEnvironment.Token, "A")).Name);
		}

		[Fact]
		public async Task ClearingTheTokenRemovesItAndSendLogsUploadsTheLogs()
		{
			TestEnvironment.ResetDatabase(TestEnvironment.ReadyDatabase());
			using (var connection = DatabaseStuff.GetDbConnection())
			{
				Assert.True(Global.TryClearLocalAccessToken(connection));
			}
			Assert.Null(TestEnvironment.SyncConfigString("AccessToken"));

			ClientOps.WriteLog("a line for the uploaded logs");
			var before = TestEnvironment.ServerState()["Logs"].Count();
			await Form1.UploadZippedLogFiles();
			Assert.Equal(before + 1, TestEnvironment.ServerState()["Logs"].Count());
		}

		/// <summary>
		/// A name after -multiple: yields a mutex name built from it; an empty name falls back to
		/// the same name as no arguments.
		/// </summary>
		[Theory]
		[InlineData(new string[0], "Global\\96ef3fb1-b147-4044-82f7-f727281c4ad7")]
		[InlineData(new[] { "-sync", "-multiple:second" }, "Global\\BELLATIA_DSC_second")]
		[InlineData(new[] { "-multiple:" }, "Global\\96ef3fb1-b147-4044-82f7-f727281c4ad7")]
		public void MultipleNamesItsOwnMutex(string[] args, string expected)
		{
			// GetMutexName is non-public and static, so it is reached by reflection and invoked
			// with the argument array as its single parameter.
			var method = typeof(Form1).Assembly.GetType("HostedInterface.Program").GetMethod("GetMutexName", BindingFlags.NonPublic | BindingFlags.Static);
			Assert.Equal(expected, method.Invoke(null, new object[] { args }));
		}
	}
}
