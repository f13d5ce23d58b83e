/*
 * Starts Updater.exe as a child process and checks what it leaves behind: copied files, INI edits,
 * completion markers, its log, and the command line it restarts Interact with. Update folders
 * carry a number prefix, and empty files named after a site, such as "SiteA", mark the sites an
 * update is for. Each test builds and deletes its own temporary tree.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Updater.Tests
{
	/// <summary>
	/// Runs Updater.exe as Interact starts it, on a layout made in a temporary folder:
	/// Interact.ini and IACmdLineParams in the working folder, app/ holding the Interact.exe stand-in, db/Updates.
	/// </summary>
	public class UpdaterTests : IDisposable
	{
		private readonly string _root = Path.Combine(Path.GetTempPath(), "UpdaterTests-" + Guid.NewGuid().ToString("N"));
		private string AppDir => Path.Combine(_root, "app");
		private string Updates => Path.Combine(_root, "db", "Updates");

		public UpdaterTests()
		{
			Directory.CreateDirectory(AppDir);
			Directory.CreateDirectory(Updates);
			// The copied Interact.exe writes Interact.cmdline in its own folder when it runs, and
			// Restarts reads that file.
			File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Interact.exe"), Path.Combine(AppDir, "Interact.exe"));
			File.WriteAllText(Path.Combine(_root, "Interact.ini"), "[Interact]\nSite=A\n");
		}

		public void Dispose()
		{
			Directory.Delete(_root, true);
		}

		/// <summary>
		/// Each file's content is its own name, so later checks can tell which copied file landed
		/// where.
		/// </summary>
		private string AddUpdate(string name, params string[] files)
		{
			var directory = Path.Combine(Updates, name);
			Directory.CreateDirectory(directory);
			foreach (var file in files)
			{
				File.WriteAllText(Path.Combine(directory, file), file);
			}
			return directory;
		}

		private int Run(params string[] args)
		{
			var startInfo = new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Updater.exe"), string.Join(" ", args))
			{
				UseShellExecute = false,
				WorkingDirectory = _root
			};
			using (var process = Process.Start(startInfo))
			{
				process.WaitForExit();
				return process.ExitCode;
			}
		}

		private int RunUpdater()
		{
			// DbDir is root/db, so the updater looks in db/Updates.
			return Run("IniPath=Interact.ini", $"AppDir={AppDir}", $"DbDir={Path.Combine(_root, "db")}");
		}

		/// <summary>
		/// Polls every 100 ms, up to 100 times (about 10 seconds). Returns null if the record never
		/// appears, and the trimmed command line if it does.
		/// </summary>
		private string Restarts()
		{
			// The stand-in creates its record before it writes the line, so wait for the line's end.
			var record = Path.Combine(AppDir, "Interact.cmdline");
			string text = null;
			for (var i = 0; i < 100 && !(text != null && text.EndsWith(Environment.NewLine)); i++)
			{
				System.Threading.Thread.Sleep(100);
				text = File.Exists(record) ? File.ReadAllText(record) : null;
			}
			return text?.Trim();
		}

		[Fact]
		public void AppliesUpdatesInOrderAndRestartsInteract()
		{
			// 010_second is made before 002_first, so only the numeric prefix can explain the
			// order seen in the log.
			AddUpdate("010_second", "SiteA", "logo.png");
			// Each line holds four tab-separated fields: the file, the section, the key and the
			// value. "interact" edits Interact.ini in the working folder, while "pdc" and "image"
			// edit PDC.ini and Image.ini in AppDir. Both updates set SQLDBName, and "Second"
			// winning shows they run in order.
			File.WriteAllText(Path.Combine(Updates, "010_second", "Inichanges"), "interact\tInteract\tSQLDBName\tSecond\nimage\tCamera1\tUrl\thttp://cam\n");
			AddUpdate("002_first", "SiteA", "Tool.exe", "Load.ftk");
			File.WriteAllText(Path.Combine(Updates, "002_first", "Inichanges"), "interact\tInteract\tSQLDBName\tFirst\npdc\tPort\tCom\t3\n");
			File.WriteAllText(Path.Combine(_root, "IACmdLineParams"), "-user admin");

			Assert.Equal(0, RunUpdater());

			// Executables go to AppDir, .ftk files to Tickets and .png files to Images.
			Assert.Equal("Tool.exe", File.ReadAllText(Path.Combine(AppDir, "Tool.exe")));
			Assert.Equal("Load.ftk", File.ReadAllText(Path.Combine(AppDir, "Tickets", "Load.ftk")));
			Assert.Equal("logo.png", File.ReadAllText(Path.Combine(AppDir, "Images", "logo.png")));
			Assert.Equal("[Interact]\nSite=A\nSQLDBName=Second\n", File.ReadAllText(Path.Combine(_root, "Interact.ini")));
			Assert.Equal("[Port]\nCom=3\n", File.ReadAllText(Path.Combine(AppDir, "PDC.ini")));
			Assert.Equal("[Camera1]\nUrl=http://cam\n", File.ReadAllText(Path.Combine(AppDir, "Image.ini")));
			// An update that every site has finished moves to Updates/Completed, with the site's
			// marker renamed to SiteA.completed.
			Assert.True(File.Exists(Path.Combine(Updates, "Completed", "002_first", "SiteA.completed")));
			Assert.True(File.Exists(Path.Combine(Updates, "Completed", "010_second", "SiteA.completed")));
			var log = File.ReadAllText(Path.Combine(Updates, "SiteA.log"));
			Assert.True(log.IndexOf("002_first", StringComparison.Ordinal) < log.IndexOf("010_second", StringComparison.Ordinal));
			// The contents of IACmdLineParams follow the word autorestart.
			Assert.Contains("Restarting IA with the command line: autorestart -user admin", log);
			Assert.Equal("autorestart -user admin", Restarts());
		}

		[Fact]
		public void OnlyThisSitesUpdatesRunAndAFolderStaysWhileAnotherSiteWaits()
		{
			// SiteA's marker becomes SiteA.completed, but SiteB's is still waiting, so the folder
			// stays where it is. 002_other is SiteB's only and is left untouched.
			AddUpdate("001_shared", "SiteA", "SiteB", "Shared.exe");
			AddUpdate("002_other", "SiteB", "Other.exe");

			Assert.Equal(0, RunUpdater());

			Assert.True(File.Exists(Path.Combine(AppDir, "Shared.exe")));
			Assert.False(File.Exists(Path.Combine(AppDir, "Other.exe")));
			Assert.True(File.Exists(Path.Combine(Updates, "001_shared", "SiteA.completed")));
			Assert.False(File.Exists(Path.Combine(Updates, "001_shared", "SiteA")));
			Assert.True(File.Exists(Path.Combine(Updates, "001_shared", "SiteB")));
			Assert.True(Directory.Exists(Path.Combine(Updates, "002_other")));
			Assert.Equal("autorestart", Restarts());
		}

		/// <summary>
		/// Each change is malformed: it has only three fields, an unknown file "pos", an empty
		/// section, or an empty key.
		/// </summary>
		[Theory]
		[InlineData("interact\tInteract\tSite")]
		[InlineData("pos\tInteract\tSite\tB")]
		[InlineData("interact\t\tSite\tB")]
		[InlineData("interact\tInteract\t\tB")]
		public void ABadIniChangeStopsBeforeTheSiteIsMarked(string change)
		{
			AddUpdate("001_bad", "SiteA");
			File.WriteAllText(Path.Combine(Updates, "001_bad", "Inichanges"), change + "\n");
			AddUpdate("002_later", "SiteA", "Later.exe");

			// The run still exits with 0 and restarts Interact. The bad update keeps its SiteA
			// marker, the later update is skipped, and Interact.ini is not changed.
			Assert.Equal(0, RunUpdater());

			Assert.True(File.Exists(Path.Combine(Updates, "001_bad", "SiteA")));
			Assert.False(File.Exists(Path.Combine(Updates, "001_bad", "SiteA.completed")));
			Assert.False(File.Exists(Path.Combine(AppDir, "Later.exe")));
			Assert.Equal("[Interact]\nSite=A\n", File.ReadAllText(Path.Combine(_root, "Interact.ini")));
			Assert.Equal("autorestart", Restarts());
		}

		[Fact]
		public void AFolderWithoutANumberPrefixStopsTheUpdates()
		{
			AddUpdate("001_first", "SiteA", "First.exe");
			AddUpdate("next", "SiteA");

			// A Unix exit status keeps only the low 8 bits, so -1300 arrives as 236. Because of
			// the bad folder name, even 001_first is not applied, and Interact is not restarted.
			Assert.Equal(unchecked((byte)-1300), RunUpdater());

			Assert.False(File.Exists(Path.Combine(AppDir, "First.exe")));
			Assert.Contains("does not start with a three digit integer", File.ReadAllText(Path.Combine(Updates, "SiteA.log")));
			Assert.False(File.Exists(Path.Combine(AppDir, "Interact.cmdline")));
		}

		[Fact]
		public void MissingParametersOrAnAppDirWithoutInteractFail()
		{
			// Without DbDir, or with an AppDir that holds no Interact.exe, the exit code is -1200,
			// which arrives as 80. That run's log goes to Updater.log in the working folder.
			Assert.Equal(unchecked((byte)-1200), Run("IniPath=Interact.ini", $"AppDir={AppDir}"));
			Assert.Equal(unchecked((byte)-1200), Run("IniPath=Interact.ini", $"AppDir={_root}", $"DbDir={_root}"));
			Assert.Contains("Failed to read necessary command line parameters", File.ReadAllText(Path.Combine(_root, "Updater.log")));
		}
	}
}
