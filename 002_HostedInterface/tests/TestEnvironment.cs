using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using Dapper;
using DataSyncHostedClient;
using Xunit;

// The tests share the database, the DataSync client engine and the DataSync Hosted stand-in.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace HostedInterface.Tests
{
	/// <summary>
	/// What the program finds on a site: an X display (Xvfb when none is set), the DataSync Hosted
	/// stand-in on a free port that the overrideurl file points at, Interact.ini beside the program
	/// (site A on the MariaDB Interact database) and the DataSync client engine started from it.
	/// </summary>
	static class TestEnvironment
	{
		public static readonly Guid Token = Guid.Parse("6f1c2d3e-4b5a-4c6d-8e7f-901a2b3c4d5e");
		public static readonly string Root = Path.Combine(Path.GetTempPath(), "HostedInterfaceTests-" + Guid.NewGuid().ToString("N"));
		public static readonly string AppDir = Path.Combine(Root, "app");
		public static readonly string IniPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Interact.ini");
		public static readonly string OverrideUrlFile = Path.Combine(Environment.CurrentDirectory, @"C:\ProgramData\BELLATIA\Datasync\overrideurl");
		public static string Url;

		static TestEnvironment()
		{
			Directory.CreateDirectory(AppDir);
			if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")))
			{
				var display = ":" + (50 + Process.GetCurrentProcess().Id % 200);
				Start("Xvfb", display + " -screen 0 1024x768x24 -nolisten tcp");
				Environment.SetEnvironmentVariable("DISPLAY", display);
				Thread.Sleep(1000);
			}

			var listener = new TcpListener(System.Net.IPAddress.Loopback, 0);
			listener.Start();
			var port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			var seed = Path.Combine(Root, "seed.json");
			File.WriteAllText(seed, "{ \"AccessTokens\": [ \"" + Token + "\" ], \"Sites\": [ \"A\" ] }");
			var repository = AppDomain.CurrentDomain.BaseDirectory;
			while (!File.Exists(Path.Combine(repository, "BELLATIA.slnx")))
			{
				repository = Path.GetDirectoryName(repository.TrimEnd(Path.DirectorySeparatorChar));
			}
			var serverDll = Directory.GetFiles(Path.Combine(repository, "stubs", "DataSyncHosted", "Server", "bin"), "DataSyncHostedServer.dll", SearchOption.AllDirectories).First();
			Start("dotnet", $"\"{serverDll}\" {port} \"{seed}\"");
			Url = "http://127.0.0.1:" + port;
			File.WriteAllText(OverrideUrlFile, Url);
			Assert.True(WaitFor(() => { try { return Api.AccessTokensGet(Token).Result != null; } catch (Exception) { return false; } }));

			WriteIni("A");
			ClientOps.InitializeSync(Global.GetIniFilePath(), false);
			ClientOps.LoadIniGetDbConnectionInfo(Global.GetIniFilePath(), out Global.ConnString);
			Global.ServerAccessToken = Token;
		}

		private static void Start(string program, string arguments)
		{
			var process = Process.Start(new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardOutput = true });
			process.OutputDataReceived += (o, e) => { };
			process.BeginOutputReadLine();
			EventHandler stop = (o, e) => { try { process.Kill(); } catch (Exception) { } };
			AppDomain.CurrentDomain.ProcessExit += stop;
			AppDomain.CurrentDomain.DomainUnload += stop;
		}

		public static void Ensure()
		{
		}

		public static void WriteIni(string site)
		{
			File.WriteAllText(IniPath, $"[Interact]\nSite={site}\nSQLPath=127.0.0.1\nSQLDBName=interact\nSQLLogin=interact,interact\nAppdir={AppDir}\n");
		}

		public static ApiClient Api
		{
			get { return new ApiClient(Url, Token); }
		}

		/// <summary>
		/// SyncConfigTable holds the given rows of Site '.' (Item, DirType, ExData) and nothing else.
		/// </summary>
		public static void ResetDatabase(params object[][] rows)
		{
			using (var connection = DatabaseStuff.GetDbConnection())
			{
				connection.Open();
				connection.Execute("delete from SyncConfigTable");
				foreach (var row in rows)
				{
					connection.Execute("insert into SyncConfigTable (Site, Item, DirType, ExData) values ('.', ?item?, ?dirType?, ?exData?)", new { item = row[0], dirType = row[1], exData = row[2] });
				}
			}
		}

		public static object[][] ReadyDatabase(params object[][] more)
		{
			return new[] { new object[] { "UseDsh", 1, "" }, new object[] { "AccessToken", 0, Token.ToString() }, new object[] { "LogDetail", 3, "" } }.Concat(more).ToArray();
		}

		/// <summary>
		/// What the DataSync Hosted stand-in holds (GET /api/State).
		/// </summary>
		public static Newtonsoft.Json.Linq.JObject ServerState()
		{
			using (var web = new System.Net.WebClient())
			{
				return Newtonsoft.Json.Linq.JObject.Parse(web.DownloadString(Url + "/api/State"));
			}
		}

		/// <summary>
		/// Marks every notification the server holds for site A handled, so a program started next
		/// finds none left over.
		/// </summary>
		public static void HandleNotifications()
		{
			var pending = Api.ClientsGetNotifications(Token, "A", "unhandled", default(CancellationToken)).Result;
			Api.NotificationsMarkIdsAsHandled(pending.Select(n => n.Id).ToList(), default(CancellationToken)).Wait();
		}

		public static void Notify(string type)
		{
			using (var web = new System.Net.WebClient())
			{
				web.UploadString($"{Url}/api/Clients/A/Notifications/{type}?token={Token}", string.Empty);
			}
		}

		public static string LogText()
		{
			var path = ClientOps.GetLogFilePath();
			return File.Exists(path) ? File.ReadAllText(path) : string.Empty;
		}

		public static bool WaitFor(Func<bool> condition, int seconds = 30)
		{
			var clock = Stopwatch.StartNew();
			while (!condition())
			{
				if (clock.Elapsed.TotalSeconds > seconds)
				{
					return false;
				}
				Thread.Sleep(100);
			}
			return true;
		}

		public static string SyncConfigString(string item)
		{
			using (var connection = DatabaseStuff.GetDbConnection())
			{
				return DatabaseStuff.GetSyncConfigString(connection, item);
			}
		}
	}
}
