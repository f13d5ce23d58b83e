using Dapper;
using DataSyncHostedClient;
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace HostedInterface
{
	static class Program
	{
		// P/Invoke calls
		[DllImport("user32", SetLastError = true, CharSet = CharSet.Auto)]
		static extern int RegisterWindowMessage(string message);

		[DllImport("user32", SetLastError = true, CharSet = CharSet.Auto)]
		static extern bool PostMessage(IntPtr hwnd, int message, IntPtr wparam, IntPtr lparam);

		[DllImport("ole32")]
		public static extern void CoUninitialize();


		/// <summary>
		/// Messages posted to this handle reach every top-level window, and the running instance
		/// picks out the registered ones.
		/// </summary>
		public static readonly IntPtr HWND_BROADCAST = (IntPtr)0xffff;
		/// <summary>
		/// Registering the same string gives the same message id in every process, which is how the
		/// two instances talk to each other.
		/// </summary>
		public static readonly int BringToFront = RegisterWindowMessage("bring to front");
		public static readonly int StartSync = RegisterWindowMessage("start sync");
		private static readonly Guid dscProgramGuid = Guid.Parse("96ef3fb1-b147-4044-82f7-f727281c4ad7");

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			AppDomain.CurrentDomain.UnhandledException += (o, e) =>
			{
				var ex = (Exception)e.ExceptionObject;
				ClientOps.WriteLog("Unhandled exception: " + ex.Message);
				// The pause gives the log write a moment before the process ends.
				System.Threading.Thread.Sleep(1000);
			};

			// A zero timeout means the check never waits; when the mutex is held, this copy only
			// signals the running one and then exits.
			using var mutex = new System.Threading.Mutex(false, GetMutexName(args));
			if (!mutex.WaitOne(0, false))
			{
				// Look for the -sync switch
				foreach (string arg in args)
				{
					// Matches "-sync" anywhere in the argument, not just as a whole argument.
					if (Regex.Match(arg, "\\-sync").Success)
					{
						// Try to tell the running copy to start syncing
						PostMessage(HWND_BROADCAST, StartSync, IntPtr.Zero, IntPtr.Zero);
						return;
					}
				}

				// Tell the running copy to show itself
				try
				{
					if (!PostMessage(HWND_BROADCAST, BringToFront, IntPtr.Zero, IntPtr.Zero))
						MessageBox.Show("Could not connect to running instance of DataSync - Client.");
				}
				catch (Exception)
				{
					MessageBox.Show("Could not connect to running instance of DataSync - Client.");
				}
				return;
			}

			// Main waits on this STA thread for the server and database calls of the start, and Mono
			// posts the awaits of every form to the thread that first made a control, so awaits
			// resume on the thread pool.
			WindowsFormsSynchronizationContext.AutoInstall = false;
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);

			// COM is set up before the client DLL is started, and ExitApplication undoes it with
			// CoUninitialize.
			ClientOps.InitializeCOM();

			// Load the existing configuration
			ClientOps.InitializeSync(Global.GetIniFilePath(), false);
			if (ClientOps.GetStatusCode() < 0)
			{
				MessageBox.Show(ClientOps.GetErrorMessage(), "DataSync error");
				ExitApplication();
				return;
			}

			ClientOps.LoadIniGetDbConnectionInfo(Global.GetIniFilePath(), out Global.ConnString);

			using (var conn = Global.GetOpenConnection())
			{
				// Check the database for the legacy solo mode setting, if it is missing we'll prompt the user.
				bool usedsh = DatabaseStuff.GetSyncConfigValue(conn, "UseDsh") != 0;
				if (!usedsh)
				{
					// This is the first time this user has run the Hosted program and they have never run in Standard mode.
					var verForm = new CheckStartDshVersionForm();
					var result = verForm.ShowDialog();
					if (result == DialogResult.Cancel)
					{
						ExitApplication();
						return;
					}
				}

				// Check the database for the DSH Server Access token, if it is missing we'll prompt the user.
				// False when the start has to end: the prompt was cancelled or the token not saved.
				Func<bool> accessTokenPromptAction = () =>
				{
					var prompt = new AccessTokenForm();
					var result = prompt.ShowDialog();

					if (result == DialogResult.Cancel)
					{
						ExitApplication();
						return false;
					}
					try
					{
						Global.ServerAccessToken = Guid.Parse(prompt.AccessToken);
						// Update first; unless exactly one row matched, the rows go and one is inserted,
						// so only one AccessToken row is kept.
						if (conn.Execute("update SyncConfigTable set ExData = ?accessToken? where Site = '.' and Item = 'AccessToken'", new { accessToken = Global.ServerAccessToken }) != 1)
						{
							Global.TryClearLocalAccessToken(conn);
							conn.Execute("insert into SyncConfigTable  (Site, Item, ExData) values ('.', 'AccessToken', ?accessToken?)", new { accessToken = Global.ServerAccessToken });
						}
					}
					catch (Exception ex)
					{
						MessageBox.Show("Failed to save DataSync Hosted access token to the database: " + ex.Message, "DataSync error");
						ExitApplication();
						return false;
					}
					return true;
				};
				var rows = conn.Query<string>("select ExData from SyncConfigTable where Site='.' and Item='AccessToken'").ToList();
				// Zero rows or more than one both lead to a prompt; a token that won't parse or
				// that the server doesn't know lands there too.
				if (rows.Count == 1)
				{
					try
					{
						Global.ServerAccessToken = Guid.Parse(rows[0]);
						Global.CheckTokenIsExistingServerAccessToken(Global.ServerAccessToken).GetAwaiter().GetResult();
					}
					catch (Exception)
					{
						if (!accessTokenPromptAction())
							return;
					}
				}
				else if (!accessTokenPromptAction())
				{
					return;
				}
				conn.Close();
			}

			// We aren't going to deal with anything that relates to running standard in one process and sync in another, though.
			var commandLineArgs = System.Environment.GetCommandLineArgs();
			// This reads the first real argument, the same as args[0].
			bool ShowApp = commandLineArgs.Length < 2 || (commandLineArgs[1] != "-hide" && commandLineArgs[1] != "-sync");

			try
			{
				var siteCode = default(string);
				var hostedClient = default(ApiClient);
				var client = default(DataSyncHostedData.Client);
				try
				{
					siteCode = ClientOps.GetSiteCode();
					hostedClient = Global.GetApiClient();
					// A 404 means this site isn't registered on the server; any other failure goes
					// to the outer catch.
					client = hostedClient.ClientsGetBySite(Global.ServerAccessToken, siteCode).GetAwaiter().GetResult(); // This will throw if the site is not configured, and the 'catch' will do its thing.
				}
				catch (DataSyncHostedClient.SwaggerException ex) when (ex.StatusCode == 404)
				{
					MessageBox.Show("This site has not been configured on the server to allow synchronization.", "Cannot sync");
					ExitApplication();
					return;
				}

				// Record the running version on the server.
				client.Version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
				hostedClient.ClientsAddOrUpdate(Global.ServerAccessToken, client).GetAwaiter().GetResult();

				var configForm = new SyncConfigSyncForm();
				var configResult = configForm.ShowDialog();
				if (configResult == DialogResult.Cancel)
				{
					ExitApplication();
					return;
				}

				// Hide the app?
				Form1 form = new Form1();
				form.ShowWindow = ShowApp;

				form.FormClosed += new FormClosedEventHandler(Form1Closed);

				Application.Run(form);
			}
			catch (Exception e)
			{
				ClientOps.WriteLog("Exception during program startup: " + e.Message);
				if (ShowApp)
				{
					MessageBox.Show("The " + Application.ProductName + " application could not be started.\n" + e.Message, "Program startup failed.", MessageBoxButtons.OK);
				}
			}
		}

		static string GetMutexName(string[] args)
		{
			// The Global prefix makes the mutex apply across all sessions on the machine, not just
			// this one.
			string name = $"Global\\{dscProgramGuid}";
			// "-multiple:name" gives a separate mutex so that more than one instance can run; an
			// empty name after the colon keeps the default.
			string multipleArg = args.FirstOrDefault(a => a.Trim().StartsWith("-multiple"));
			if (multipleArg != null)
			{
				string[] multipleArgParts = multipleArg.Split(':');
				if ((multipleArgParts.Length == 2) && (multipleArgParts[1] != ""))
					name = $"Global\\BELLATIA_DSC_{multipleArgParts[1]}";
			}
			return name;
		}


		public static void Form1Closed(object sender, FormClosedEventArgs e)
		{
			ExitApplication();
		}

		public static void ExitApplication()
		{
			ClientOps.ShutdownDataSync();
			CoUninitialize();
			Application.Exit();
		}

	}
}
