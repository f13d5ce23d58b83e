/*
 * Static helpers shared across the client. ConnString must be set before GetOpenConnection is
 * called, and ServerAccessToken should be set before GetApiClient, since every ApiClient built
 * here carries that token. GetApiClient takes the server address from an override file when one
 * can be read, and otherwise uses the DshAddress constant. Other helpers check a token on the
 * server, push chosen local sync settings and the site name to the server, and clear the stored
 * token. The rest find the ini file, launch programs, and choose which client message to report.
 */
using Dapper;
using DataSyncHostedClient;
using DataSyncHostedData;
using System;
using System.Data.OleDb;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;

namespace HostedInterface
{
	public static class Global
	{
		public const string DshAddress = "https://dsh.example:443";

		[DllImport("kernel32", SetLastError = true)]
		static extern int GetPrivateProfileString(
			string section, string key, string def, StringBuilder retval, int size, string filePath);

		public static string ConnString;
		public static Guid ServerAccessToken;

		public static ApiClient GetApiClient()
		{
			ApiClient api;
			string overrideUrl = null;
			try
			{
				// Any read failure, such as a missing file or denied access, leaves the override
				// null. The file's text is used as read, with nothing trimmed.
				overrideUrl = File.ReadAllText(@"C:\ProgramData\BELLATIA\Datasync\overrideurl");
			}
			catch (Exception)
			{
				overrideUrl = null;
			}
			finally
			{
				// The finally block runs on both paths, so api is assigned before the return.
				api = overrideUrl != null ? new ApiClient(overrideUrl, ServerAccessToken) : new ApiClient(DshAddress, ServerAccessToken);
			}

			return api;
		}

		public static async Task CheckTokenIsExistingServerAccessToken(Guid accessToken)
		{
			var client = GetApiClient();
			// A null result means the server does not know the token. Exceptions from the call
			// propagate, and Program's startup catches them and prompts for a new token.
			var tokenOnServer = await client.AccessTokensGet(accessToken);
			if (tokenOnServer == null)
			{
				throw new Exception("Unknown server access token found.");
			}
		}

		public static OleDbConnection GetOpenConnection()
		{
			var conn = new OleDbConnection(ConnString);
			// The caller owns the returned open connection and must dispose it.
			conn.Open();
			return conn;
		}

		/// <summary>
		/// Start the DataSync standard mode application and connect to it.
		/// </summary>
		public static void LaunchDscStandard()
		{
			// Collect the DS program pathname from the ini file.
			StringBuilder pathname = new StringBuilder(1000);
			// With the empty default, a missing key makes the launch path plain "DataSync.exe",
			// resolved against the working directory.
			GetPrivateProfileString("Interact", "Appdir", "", pathname, 1000, GetIniFilePath());

			// Launch Datasync.exe.
			Process.Start(Path.Combine(pathname.ToString(), "DataSync.exe"));
		}

		/// <summary>
		/// Start a copy of this DataSync Hosted Client program.
		/// </summary>
		public static void LaunchDscHosted()
		{
			// Give the original instance a second to close and then start the new one using a command shell.
			var pathname = Assembly.GetExecutingAssembly().Location;
			// The quoted path survives spaces, and the empty "" is the window title that start
			// expects before a quoted program.
			Process.Start(new ProcessStartInfo("cmd.exe") { Arguments = "/c \"timeout /t 1 >NUL & start \"\" \"" + pathname + "\"\"" });
		}

		public static async Task OverwriteHostedSyncConfigItemsWeCareAboutWithLocalAsync()
		{
			ClientOps.GetDbConnectionInfo(out string connString);
			using var conn = new OleDbConnection(connString);
			await conn.OpenAsync();
			var siteCode = ClientOps.GetSiteCode();
			var hostedClient = Global.GetApiClient();
			// Dapper expands the array into the in-list.
			var syncConfigsOnLocal = await conn.QueryAsync<SyncConfig>("select * from SyncConfigTable where Item in ?SyncConfigItemsWeCareAbout?", new { SyncConfigItemsWeCareAbout });
			var syncConfigsOnLocalList = syncConfigsOnLocal.ToList();
			// The server's client name is only overwritten when a local SiteName row exists. The
			// whole list, even if empty, is sent afterwards.
			var possibleNameConfig = syncConfigsOnLocalList.FirstOrDefault(x => x.Item == "SiteName");
			if (possibleNameConfig != null)
			{
				var thisSiteObjectOnServer = await hostedClient.ClientsGetBySite(Global.ServerAccessToken, siteCode);
				thisSiteObjectOnServer.Name = possibleNameConfig.ExData;
				await hostedClient.ClientsAddOrUpdate(Global.ServerAccessToken, thisSiteObjectOnServer);
			}
			await hostedClient.ClientsAddOrUpdateClientSideSyncConfigs(Global.ServerAccessToken, siteCode, syncConfigsOnLocalList);
		}

		public static bool TryClearLocalAccessToken(System.Data.IDbConnection c)
		{
			try
			{
				// This removes every AccessToken row, whatever its Site value.
				c.Execute("delete from SyncConfigTable where Item='AccessToken'");
				return true;
			}
			catch (Exception e)
			{
				ClientOps.WriteLog($"Error clearing access token from the database: {e.Message}");
				return false;
			}
		}

		public static string GetIniFilePath()
		{
			string pathname = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Interact.ini");
			// The fallback path is returned without checking that it exists.
			if (!File.Exists(pathname))
				pathname = @"C:\Windows\Interact.ini";

			return pathname;
		}

		public static bool TryGetClientMessage(out string message, out string errorMessage, out string statusMessage)
		{
			// The DshStyleMessageBox lists the status message if there is no error message, otherwise lists the error message. We'll do the same for what we return.
			errorMessage = ClientOps.GetErrorMessage();
			statusMessage = ClientOps.GetStatusMessage();
			// With an empty error and a status of "Idle", this returns true with "Idle" as the
			// message.
			if (string.IsNullOrEmpty(errorMessage) && string.IsNullOrEmpty(statusMessage))
			{
				message = null;
				return false;
			}
			else
			{
				// A null or empty error message gives the status message.
				if (!string.IsNullOrEmpty(errorMessage))
					message = errorMessage;
				else
					message = statusMessage;
				return true;
			}
		}

		public static string GenerateSiteLabelText(string siteCode)
		{
			return $"Site {siteCode}";
		}

		public static string[] SyncConfigItemsWeCareAbout = new string[] { "SyncInterval", "LogDetail", "SyncAfterTrans", "SiteName" };
	}
}
