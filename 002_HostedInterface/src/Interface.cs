using DataSyncHostedClient;
using DataSyncHostedData;
using Newtonsoft.Json;
using System;
using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;

namespace HostedInterface
{
	/// <summary>
	/// The order follows one sync cycle: output is built, uploaded, the server is polled, data is
	/// downloaded and applied, then Done. None means idle or failed.
	/// </summary>
	enum HostedSyncStatus
	{
		None,
		BuildingOutput,
		UploadingOutput,
		WaitingForServer,
		CheckingServer,
		DownloadingServerData,
		ServerDataDownloaded,
		ProcessingServerData,
		RunningSyncIn,
		Done
	}

	class Operations
	{
		public bool Initialized { get; private set; }

		public HostedSyncStatus SyncStatus { get; private set; }
		public string StatusMessage { get; private set; }

		public bool CanStartDSHSync { get; set; }

		string syncFolder;
		string tempFolder;
		string zipFilePath;
		int serverSyncGen;
		DateTime nextSyncTime;
		DateTimeOffset syncStartTime;
		bool wantStartSync;

		public bool AbortFlag { get; private set; }

		public int LogDetail { get; set; }


		public void Initialize()
		{
			// Setup the folders we'll need for file transfers.
			syncFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "BELLATIA", "DataSync", "ClientFiles");
			tempFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "BELLATIA", "DataSync", "ClientTempData");
			if (!Directory.Exists(syncFolder))
				Directory.CreateDirectory(syncFolder);
			if (!Directory.Exists(tempFolder))
				Directory.CreateDirectory(tempFolder);

			// Check the status code in the client dll - we can't continue if any database errors occurred on startup.
			string errorMessage = ClientOps.GetErrorMessage();
			if (!string.IsNullOrEmpty(errorMessage))
			{
				CanStartDSHSync = false;
				StatusMessage = errorMessage;
				// With errors at startup no sync is ever scheduled, but Initialized is still set
				// so the form can show the message.
				nextSyncTime = DateTime.MaxValue;
				Initialized = true;
				return;
			}

			// Load general settings
			LoadSettings();

			// We can sync, set the time for the first one.
			CalcNextSyncTime();
			CanStartDSHSync = true;

			Initialized = true;

		}

		private void LoadSettings()
		{
			try
			{
				using (var conn = DatabaseStuff.GetDbConnection())
				{
					conn.Open();

					// We need to access a couple sync settings, which are kept in different places for hosted and standard operations.
					// For hosted, they are in the database.  For standard, we need to go through the client dll.
					LogDetail = DatabaseStuff.GetSyncConfigValue(conn, "LogDetail");
					// Setting SyncInterval also recalculates nextSyncTime through its setter.
					SyncInterval = DatabaseStuff.GetSyncConfigValue(conn, "SyncInterval");

					conn.Close();
				}
			}
			catch (Exception ex)
			{
				ClientOps.WriteLog("Could not load the sync settings: " + ex.Message);
			}
		}

		private int syncInterval;
		public int SyncInterval
		{
			get
			{
				return syncInterval;
			}
			set
			{
				syncInterval = value;
				CalcNextSyncTime();
			}
		}

		public bool WantStartSync
		{
			get
			{
				// This is tricky - we wat to start the initial sync after the form fully loads, so just set a flag for the main form when loading.
				// Once loaded and running, it checks to see if it's time for a sync.
				return wantStartSync || (DateTime.Now > nextSyncTime && (SyncStatus == HostedSyncStatus.None || SyncStatus == HostedSyncStatus.Done));
			}
		}

		void CalcNextSyncTime()
		{
			// The interval is in seconds, so 300 gives a next sync five minutes from now; zero or
			// less means no timed sync.
			if (SyncInterval > 0)
				nextSyncTime = DateTime.Now.AddSeconds(SyncInterval);
			else
				nextSyncTime = DateTime.MaxValue;
		}

		public void SetWantStartSync()
		{
			wantStartSync = true;
		}

		public void StartDSHsync()
		{
			// Cleared first so a refused start isn't retried on every tick.
			wantStartSync = false;

			// Verify that the sync can start
			if (!CanStartDSHSync)
			{
				ClientOps.WriteLog("StartDSHsync() was called when CanStartDSHSync is false.");
				StatusMessage = "Cannot start sync";
				return;
			}

			syncStartTime = DateTimeOffset.Now;
			AbortFlag = false;

			// Start building up the sync output data
			StatusMessage = "Generating sync output";
			ClientOps.RunSyncOut(syncFolder);
			// The next sync is timed from the start of this one, not from its end.
			CalcNextSyncTime();
			SyncStatus = HostedSyncStatus.BuildingOutput;
		}

		public async Task ProcessSyncOutResult()
		{
			// Process the results from building up the outbound data and check the status result.
			int result = ClientOps.GetLastSyncResult();

			// Both a non-negative status code and a positive result are needed before anything is
			// zipped.
			if (ClientOps.GetStatusCode() >= 0 && result > 0)
			{
				// Success - create the .zip file.
				int gen = ClientOps.GetLastSyncGeneration();
				var zipfile = Path.Combine(tempFolder, $"sync{gen}.zip");

				try
				{
					// This throws if sync{gen}.zip is left over from an earlier run, and the catch
					// below then resets to None.
					ZipFile.CreateFromDirectory(syncFolder, zipfile);
					await UploadSyncData(gen, zipfile);
				}
				catch (Exception e)
				{
					SyncStatus = HostedSyncStatus.None;
					var es = "Error:  " + e.Message;
					StatusMessage = es;
					WriteLogForLevel(0, es);
				}
			}
			else
			{
				StatusMessage = ClientOps.GetErrorMessage();
				if (string.IsNullOrEmpty(StatusMessage))
				{
					StatusMessage = ClientOps.GetStatusMessage();
				}
				SyncStatus = HostedSyncStatus.None;
			}
		}

		async Task UploadSyncData(int syncgen, string zipfile)
		{
			// Zip file is ready to send to the server
			WriteLogForLevel(3, "Sending data to DSH.");

			var data = File.ReadAllBytes(zipfile);

			SyncStatus = HostedSyncStatus.UploadingOutput;
			StatusMessage = "Sending data to DSH.";

			try
			{
				var siteCode = ClientOps.GetSiteCode();
				var dshHttpClient = Global.GetApiClient();

				string message = "";
				// Error text is preferred over status text, and an empty message is sent when
				// there is neither.
				Global.TryGetClientMessage(out message, out string _, out string _);

				var syncHistoryId = await dshHttpClient.ClientsAddOrUpdateLatestSync(Global.ServerAccessToken, siteCode, "out", new SyncHistory
				{
					SyncGen = syncgen,
					Status = ClientOps.GetStatusCode(),
					Message = message,
					TimeTakenToSyncAsString = JsonConvert.SerializeObject(DateTimeOffset.Now - syncStartTime)
				});
				using (var ms = new MemoryStream(data))
				{
					// The sync history record has to exist first, because the data is stored under
					// its id.
					await dshHttpClient.SyncHistoriesAddOrUpdateData(syncHistoryId, ms);
				}
                // Tells the server that this site has new data to process.
                await dshHttpClient.ServersAddOrUpdateNotifications(Global.ServerAccessToken, new Notification() { Data = siteCode, Type = "SyncAvailable" });

                SyncStatus = HostedSyncStatus.WaitingForServer;
				StatusMessage = "Data sent to DSH, waiting for server response.";

				syncStartTime = default;
			}
			catch (Exception e)
			{
				SyncStatus = HostedSyncStatus.None;
				string es = "Error sending data to DSH:  ";
				// The DSH API may wrap the exception, so we need to get the 'inner' exception.
				if (e.InnerException != null)
					es += e.InnerException.Message;
				else
					es += e.Message;
				StatusMessage = es;
				WriteLogForLevel(0, es);
			}

			// Runs after both success and failure, so a failed upload isn't retried from this
			// file.
			File.Delete(zipfile);
		}

		public async Task GetServerResponse()
		{
			var siteCode = ClientOps.GetSiteCode();
			var dshHttpClient = Global.GetApiClient();
			try
			{
				var prevstatus = SyncStatus;
				SyncStatus = HostedSyncStatus.CheckingServer;

				WriteLogForLevel(3, "Checking DSH for data.");
				var incomingSyncHistory = await dshHttpClient.ClientsGetLatestSync(Global.ServerAccessToken, siteCode, "in");

				SyncStatus = HostedSyncStatus.DownloadingServerData;
				StatusMessage = "Downloading data from DSH.";
				WriteLogForLevel(3, StatusMessage);

				// A null reply means the server has nothing new, so the earlier status comes back
				// and polling goes on.
				var data = await dshHttpClient.SyncHistoriesGetData(incomingSyncHistory.Id);
				if (data == null)
				{
					SyncStatus = prevstatus;
					StatusMessage = string.Empty; // Clear the status message so we don't overwrite the standard it.
					WriteLogForLevel(3, "No data to process.");
					return;
				}


				WriteLogForLevel(3, "Finished downloading data from DSH.");

				zipFilePath = Path.Combine(tempFolder, $"{incomingSyncHistory.Id}.zip");
				File.WriteAllBytes(zipFilePath, data);

				SyncStatus = HostedSyncStatus.ServerDataDownloaded;
			}
			catch (Exception e)
			{
				WriteLogForLevel(0, "Error: " + e.Message);
				StatusMessage = "Error:  " + e.Message;
				SyncStatus = HostedSyncStatus.None;
			}
		}

		public void ProcessServerResponse()
		{
			if (AbortFlag)
			{
				SyncStatus = HostedSyncStatus.None;
				StatusMessage = "Sync aborted by user.";
				return;
			}

			try
			{
				SyncStatus = HostedSyncStatus.ProcessingServerData;
				StatusMessage = "Processing data from server...";
				WriteLogForLevel(3, "Processing server data from DSH.");

				// Clear out the folder the data comes from first
				DirectoryInfo di = new DirectoryInfo(syncFolder);
				// Leftover files from the outgoing build are removed so that extraction doesn't
				// collide with them or mix with the server's files.
				if (Directory.Exists(syncFolder))
				{
					foreach (FileInfo info in di.GetFiles())
					{
						info.Delete();
					}
				}

				// Extract the contents of the .zip file
				ZipFile.ExtractToDirectory(zipFilePath, syncFolder);
				// The zip is removed once extracted, and svr_result.txt inside it holds the result
				// code on its first line.
				File.Delete(zipFilePath);
				WriteLogForLevel(3, "Finished DSH operations.");

				string[] lines = File.ReadAllLines(Path.Combine(syncFolder, "svr_result.txt"));
				if (lines != null && lines.Length > 0)
				{
					int result;
					// Text that won't parse becomes 0 and is handled as a server error.
					int.TryParse(lines[0], out result);
					if (result > 0)
					{
						// We got data!
						WriteLogForLevel(0, $"Server returned result code {result}");
						ClientOps.SetServerResult(result);  // Store the server result in the client dll

						// Abort is checked again just before the long sync-in, since the user may
						// have aborted while extraction ran.
						if (AbortFlag)
						{
							SyncStatus = HostedSyncStatus.None;
							StatusMessage = "Sync aborted by user.";
							return;
						}
						ClientOps.RunSyncIn(syncFolder);
						SyncStatus = HostedSyncStatus.RunningSyncIn;
					}
					else
					{
						// We got an error from the server
						WriteLogForLevel(0, $"Server returned error code {result}");
						ClientOps.SetResultMessage(result);
						StatusMessage = ClientOps.GetErrorMessage();
						// Server errors and bad data end in Done, not None, so the cycle counts as
						// complete and the timer can start the next sync.
						SyncStatus = HostedSyncStatus.Done;
					}
				}
				else
				{
					// Something unexpected happened.
					StatusMessage = "Invalid data from server.";
					WriteLogForLevel(0, StatusMessage);
					SyncStatus = HostedSyncStatus.Done;
				}
			}
			catch (Exception e)
			{
				StatusMessage = "Error processing server data:  " + e.Message;
				WriteLogForLevel(0, StatusMessage);
				SyncStatus = HostedSyncStatus.Done;
			}
		}

		public void CheckSyncInResult()
		{
			if (!ClientOps.IsSyncRunning())
			{
				string message = ClientOps.GetErrorMessage();
				if (string.IsNullOrEmpty(message))
					message = ClientOps.GetStatusMessage();
				StatusMessage = message;
				SyncStatus = HostedSyncStatus.Done;
				// The abort flag is only cleared when sync-in ends, so an abort during the run
				// still covers the whole cycle.
				AbortFlag = false;
			}
		}

		public void WriteLogForLevel(int level, string logText)
		{
			// Level 0 messages are always logged; higher levels need a LogDetail at least that
			// high.
			if (LogDetail >= level)
				ClientOps.WriteLog(logText);
		}

		public void AbortSync()
		{
			AbortFlag = true;
			wantStartSync = false;

			// An upload in progress can't be interrupted; the abort flag is only honoured later,
			// at processing.
			if (ClientOps.IsSyncRunning())
			{
				// If the sync(in) operation is running, we can abort that
				StatusMessage = "Aborting - please wait...";
				ClientOps.StopSync();
			}
			else if (SyncStatus == HostedSyncStatus.WaitingForServer)
			{
				// We are waiting for the server to responsd - we can just abort and ignore the server
				SyncStatus = HostedSyncStatus.None;
				StatusMessage = "Sync aborted by user.";
			}

		}
	}
}
