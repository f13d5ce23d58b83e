using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace HostedInterface.Tests
{
	/// <summary>
	/// The main window of the program, reached as a person reaches it: the start-up settings step
	/// closes itself once the settings were sent.
	/// </summary>
	public class MainWindowTests
	{
		public MainWindowTests()
		{
			// Ensure is empty; calling it guarantees that TestEnvironment's static constructor has
			// started the display, server and engine.
			TestEnvironment.Ensure();
		}

		private static int SyncsIn()
		{
			return Regex.Matches(TestEnvironment.LogText(), "Sync in applied").Count;
		}

		private static ProgramWindow Open(object[][] database, params string[] args)
		{
			TestEnvironment.ResetDatabase(database);
			TestEnvironment.HandleNotifications();
			return new ProgramWindow(args);
		}

		[Fact]
		public void ASyncStartedByTheButtonOrByTheServerReachesDone()
		{
			using (var program = Open(TestEnvironment.ReadyDatabase()))
			{
				Assert.True(program.Shows("Site A"));
				// The baseline is read after the window shows, so only syncs from here on count.
				var syncs = SyncsIn();
				program.Click("Start DSH sync");
				Assert.True(TestEnvironment.WaitFor(() => SyncsIn() == syncs + 1));

				// A SyncNow notification from the server must start a second sync without a click.
				TestEnvironment.Notify("SyncNow");
				Assert.True(TestEnvironment.WaitFor(() => SyncsIn() == syncs + 2));
			}
		}

		[Fact]
		public void SyncOnTheCommandLineSyncsThenExits()
		{
			// The count is taken before the process starts, because with -sync it syncs and exits
			// on its own.
			var syncs = SyncsIn();
			using (var program = Open(TestEnvironment.ReadyDatabase(), "-sync"))
			{
				Assert.True(program.WaitForExit(60));
			}
			Assert.Equal(syncs + 1, SyncsIn());
		}

		[Fact]
		public void ConfigureSavesThePushesAndShowsAFailure()
		{
			using (var program = Open(TestEnvironment.ReadyDatabase(new object[] { "SyncInterval", 300, "" })))
			{
				program.Click("Configure...");
				program.Click("OK");
				// SyncAfterTrans appears only once OK has saved; with no row seeded it is saved as
				// 0, and the seeded interval of 300 is kept.
				Assert.True(TestEnvironment.WaitFor(() => TestEnvironment.SyncConfigString("SyncAfterTrans") != null));
				using (var connection = DatabaseStuff.GetDbConnection())
				{
					Assert.Equal(300, DatabaseStuff.GetSyncConfigValue(connection, "SyncInterval"));
					Assert.Equal(0, DatabaseStuff.GetSyncConfigValue(connection, "SyncAfterTrans"));
				}
				Assert.True(TestEnvironment.WaitFor(() => TestEnvironment.ServerState()["SyncConfigs"].Single()["Configs"].ToString().Contains("SyncAfterTrans")));

				// Nothing listens on loopback port 1, so the next push fails; finally restores the
				// shared file.
				File.WriteAllText(TestEnvironment.OverrideUrlFile, "http://127.0.0.1:1");
				try
				{
					program.Click("Configure...");
					program.Click("OK");
					Assert.True(program.Shows("Cannot set configuration"));
				}
				finally
				{
					File.WriteAllText(TestEnvironment.OverrideUrlFile, TestEnvironment.Url);
				}
			}
		}

		[Fact]
		public void HideWindowHidesTheMainWindow()
		{
			using (var program = Open(TestEnvironment.ReadyDatabase()))
			{
				Assert.True(program.Shows("Site A"));
				Assert.True(program.IsVisible("DataSync Client - Hosted"));
				program.Click("Hide window");
				Assert.True(TestEnvironment.WaitFor(() => !program.IsVisible("DataSync Client - Hosted"), 10));
				Assert.False(program.HasExited);
			}
		}
	}
}
