using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DataSyncHostedData;
using Xunit;

namespace HostedInterface.Tests
{
	/// <summary>
	/// The sync cycle through Operations, each step called as Form1's timer calls it, against the
	/// DataSync client engine and the DataSync Hosted stand-in.
	/// </summary>
	public class SyncTests
	{
		/// <summary>
		/// xUnit builds a new instance for each test, so every test gets its own Operations.
		/// </summary>
		private readonly Operations operations = new Operations();

		public SyncTests()
		{
			TestEnvironment.Ensure();
			TestEnvironment.ResetDatabase(TestEnvironment.ReadyDatabase());
			ClientOps.InitializeSync(Global.GetIniFilePath(), false);
			operations.Initialize();
		}

		private async Task SyncOutAndUpload()
		{
			operations.StartDSHsync();
			// StartDSHsync returns while the engine is still building output, hence the wait
			// before ProcessSyncOutResult uploads it.
			Assert.Equal(HostedSyncStatus.BuildingOutput, operations.SyncStatus);
			Assert.True(TestEnvironment.WaitFor(() => !ClientOps.IsSyncRunning()));
			await operations.ProcessSyncOutResult();
			Assert.Equal(HostedSyncStatus.WaitingForServer, operations.SyncStatus);
		}

		private async Task Download()
		{
			await operations.GetServerResponse();
			Assert.Equal(HostedSyncStatus.ServerDataDownloaded, operations.SyncStatus);
		}

		[Fact]
		public async Task ASyncGoesOutToTheServerAndComesBackIn()
		{
			await SyncOutAndUpload();
			var generation = ClientOps.GetLastSyncGeneration();
			var uploaded = await TestEnvironment.Api.ClientsGetLatestSync(TestEnvironment.Token, "A", "out");
			// The upload carries the generation the engine just produced.
			Assert.Equal(generation, uploaded.SyncGen);

			await Download();
			operations.ProcessServerResponse();
			Assert.Equal(HostedSyncStatus.RunningSyncIn, operations.SyncStatus);
			Assert.True(TestEnvironment.WaitFor(() => !ClientOps.IsSyncRunning()));
			operations.CheckSyncInResult();

			Assert.Equal(HostedSyncStatus.Done, operations.SyncStatus);
			// The applied file is named after the site and generation, for example A_7.out for
			// generation 7.
			Assert.Equal($"Sync in applied 1 file(s) the server took: A_{generation}.out", operations.StatusMessage);
		}

		[Fact]
		public async Task AServerErrorCodeEndsTheSyncWithItsMessage()
		{
			await SyncOutAndUpload();
			var api = TestEnvironment.Api;
			// Plants a newer 'out' record of generation 99 holding three bytes the engine cannot
			// open, plus a SyncAvailable notification for A. The download fetches it, and the
			// engine's code -1 ends the sync.
			var id = await api.ClientsAddOrUpdateLatestSync(TestEnvironment.Token, "A", "out", new SyncHistory { SyncGen = 99 });
			await api.SyncHistoriesAddOrUpdateData(id, new MemoryStream(new byte[] { 1, 2, 3 }));
			await api.ServersAddOrUpdateNotifications(TestEnvironment.Token, new Notification { Data = "A", Type = "SyncAvailable" });

			await Download();
			operations.ProcessServerResponse();

			Assert.Equal(HostedSyncStatus.Done, operations.SyncStatus);
			Assert.Equal("The server could not open the sync data (error -1).", operations.StatusMessage);
		}

		[Fact]
		public async Task NoDataFromTheServerKeepsWaiting()
		{
			await SyncOutAndUpload();
			// An 'in' record with no data attached: the download finds nothing, logs it, and the
			// status stays WaitingForServer.
			await TestEnvironment.Api.ClientsAddOrUpdateLatestSync(TestEnvironment.Token, "A", "in", new SyncHistory { SyncGen = 1 });

			await operations.GetServerResponse();

			Assert.Equal(HostedSyncStatus.WaitingForServer, operations.SyncStatus);
			Assert.Contains("No data to process.", TestEnvironment.LogText());
		}

		[Fact]
		public async Task AnAbortWhileWaitingForTheServerEndsTheSync()
		{
			await SyncOutAndUpload();

			// An abort while waiting resets at once: the status is None, not Done.
			operations.AbortSync();

			Assert.Equal(HostedSyncStatus.None, operations.SyncStatus);
			Assert.Equal("Sync aborted by user.", operations.StatusMessage);
		}

		[Fact]
		public async Task AnAbortDuringTheServersDataStopsBeforeOrDuringSyncIn()
		{
			await SyncOutAndUpload();
			await Download();
			// Aborted after the download but before sync in, so ProcessServerResponse starts
			// nothing and ends at None.
			operations.AbortSync();
			operations.ProcessServerResponse();
			Assert.Equal(HostedSyncStatus.None, operations.SyncStatus);
			Assert.Equal("Sync aborted by user.", operations.StatusMessage);

			await SyncOutAndUpload();
			await Download();
			operations.ProcessServerResponse();
			Assert.Equal(HostedSyncStatus.RunningSyncIn, operations.SyncStatus);
			// During sync in, an abort only raises AbortFlag; the engine run completes, and
			// CheckSyncInResult ends at Done and lowers the flag.
			operations.AbortSync();
			Assert.True(operations.AbortFlag);
			Assert.True(TestEnvironment.WaitFor(() => !ClientOps.IsSyncRunning()));
			operations.CheckSyncInResult();
			Assert.Equal(HostedSyncStatus.Done, operations.SyncStatus);
			Assert.False(operations.AbortFlag);
		}

		[Fact]
		public void ASyncThatCannotStartSaysSo()
		{
			operations.CanStartDSHSync = false;
			operations.StartDSHsync();
			Assert.Equal("Cannot start sync", operations.StatusMessage);
			Assert.Equal(HostedSyncStatus.None, operations.SyncStatus);
		}

		[Fact]
		public void TheIntervalAndTheFirstSyncDecideWhenASyncIsWanted()
		{
			// A new Operations wants no sync until SetWantStartSync is called; an interval of -1
			// or 0 gives no timed sync either.
			Assert.False(operations.WantStartSync);
			operations.SetWantStartSync();
			Assert.True(operations.WantStartSync);

			var timed = new Operations();
			timed.SyncInterval = -1;
			Assert.False(timed.WantStartSync);
			timed.SyncInterval = 0;
			Assert.False(timed.WantStartSync);
		}

		[Fact]
		public void LogLinesAreWrittenUpToTheLogDetail()
		{
			// With LogDetail 1, levels 0 and 1 are written and level 2 is dropped; the Guid marker
			// keeps lines from earlier runs from matching.
			operations.LogDetail = 1;
			var marker = Guid.NewGuid().ToString();
			operations.WriteLogForLevel(2, "detail " + marker);
			operations.WriteLogForLevel(1, "summary " + marker);
			operations.WriteLogForLevel(0, "error " + marker);

			var log = TestEnvironment.LogText();
			Assert.DoesNotContain("detail " + marker, log);
			Assert.Contains("summary " + marker, log);
			Assert.Contains("error " + marker, log);
		}

		[Fact]
		public void TheClientMessageIsTheErrorElseTheStatus()
		{
			// With no engine error, the error is empty and the message is the status text.
			Assert.True(Global.TryGetClientMessage(out var message, out var error, out var status));
			Assert.Equal("DataSync client ready for site A.", message);
			Assert.Equal(string.Empty, error);

			// After result -2, the message is that error's text and the status code reads -2.
			ClientOps.SetResultMessage(-2);
			Assert.True(Global.TryGetClientMessage(out message, out error, out status));
			Assert.Equal("The server received no sync data (error -2).", message);
			Assert.Equal(-2, ClientOps.GetStatusCode());
		}
	}
}
