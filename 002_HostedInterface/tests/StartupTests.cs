/*
 * Starts the program from a prepared settings table and follows its first screens either to the
 * main window or to the end of the start. The cases are the first-run choice, the token prompt and
 * its Cancel, and a site the server does not know.
 */
using System;
using Xunit;

namespace HostedInterface.Tests
{
	public class StartupTests
	{
		public StartupTests()
		{
			TestEnvironment.Ensure();
		}

		[Fact]
		public void TheFirstRunChoiceLeadsToTheMainWindowOfTheSite()
		{
			// Only a token is stored, with no UseDsh row, so the program offers the first-run
			// choice.
			TestEnvironment.ResetDatabase(new object[] { "AccessToken", 0, TestEnvironment.Token.ToString() });
			using (var program = new ProgramWindow())
			{
				program.Click("Use Hosted");
				// The sync settings dialog closes itself once they were sent.
				Assert.True(program.Shows("Site A"));
			}
			using (var connection = DatabaseStuff.GetDbConnection())
			{
				Assert.Equal(1, DatabaseStuff.GetSyncConfigValue(connection, "UseDsh"));
			}
			Assert.Equal(typeof(Form1).Assembly.GetName().Version.ToString(), TestEnvironment.Api.ClientsGetBySite(TestEnvironment.Token, "A").Result.Version);
		}

		[Fact]
		public void AnUnknownStoredTokenLeadsToThePromptAndTheNewTokenIsStored()
		{
			TestEnvironment.ResetDatabase(new object[] { "UseDsh", 1, "" }, new object[] { "AccessToken", 0, Guid.NewGuid().ToString() });
			using (var program = new ProgramWindow())
			{
				program.Type("Enter the DataSync Hosted access token for this server:", TestEnvironment.Token.ToString());
				program.Click("OK");
				Assert.True(program.Shows("Site A"));
			}
			Assert.Equal(TestEnvironment.Token.ToString(), TestEnvironment.SyncConfigString("AccessToken"));
		}

		[Fact]
		public void CancelOnTheTokenPromptEndsTheStart()
		{
			TestEnvironment.ResetDatabase(new object[] { "UseDsh", 1, "" });
			using (var program = new ProgramWindow())
			{
				program.Click("Cancel");
				Assert.True(program.WaitForExit(30));
			}
		}

		[Fact]
		public void ASiteTheServerDoesNotKnowCannotSync()
		{
			TestEnvironment.ResetDatabase(TestEnvironment.ReadyDatabase());
			// Site B is not in the server's seed; finally restores A because every test shares the
			// ini file.
			TestEnvironment.WriteIni("B");
			try
			{
				using (var program = new ProgramWindow())
				{
					Assert.True(program.Shows("Cannot sync"));
				}
			}
			finally
			{
				TestEnvironment.WriteIni("A");
			}
		}
	}
}
