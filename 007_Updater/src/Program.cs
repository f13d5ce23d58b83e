/*
 * Applies downloaded update folders for one site and then restarts Interact. Main waits for
 * Interact to exit, reads paths from the arguments into static fields, and takes the site code
 * from the Interact INI. It sorts the folders under DbDir\Updates by their numeric prefix and
 * hands each one marked for this site to ProcessUpdate. Marker files record progress per site, and
 * a folder with no markers left is moved to Completed.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Updater
{
	class Program
	{
		public static string IniPath;
		public static string DbDir;
		public static string AppDir;
		public static IniFile InteractINIFile;
		static int Main(string[] args)
		{
			// More than one match ends the run with -1000. A single match is waited on, so copying
			// starts only after it has exited.
			Process[] processes = Process.GetProcessesByName("Interact");
			if (processes.Length > 1)
			{
				Logger.LogWrite("There is more than one Interact process?  Confusion abounds.  Exiting.");
				return -1000;
			}

			if (processes.Length == 1)
			{
				//Wait for it to exit
				Logger.LogWrite("Found IA process.  Waiting indefinitely for it to exit.");
				processes[0].WaitForExit();
				Logger.LogWrite("IA process exited.  Moving forward with updates check.");
			}

			bool processedArgs = ProcessCommandLineArgs(args);
			Logger.LogWrite($"IniPath {IniPath}");
			Logger.LogWrite($"AppDir {AppDir}");
			Logger.LogWrite($"DbDir {DbDir}");

			if (!processedArgs)
			{
				Logger.LogWrite("Failed to read necessary command line parameters.  Exiting.");
				return -1200;
			}

			InteractINIFile = new IniFile(IniPath);

			var siteCode = InteractINIFile.GetString("Interact", "Site");

			CreateDirectoryIfDoesntExist(Path.Combine(DbDir, "Updates"));

			// From here on, every log line goes to a per-site log in the Updates folder, e.g.
			// Site12.log for site code 12. Earlier lines went to the default location.
			Logger.LogFilePath = Path.Combine(DbDir, "Updates", $"Site{siteCode}.log");

			var directories = Directory.GetDirectories(Path.Combine(DbDir, "Updates"), "*", SearchOption.TopDirectoryOnly).ToList();

			// Drops the Completed folder itself, along with any other folder whose name ends in
			// that word.
			directories.RemoveAll(s => s.EndsWith("Completed"));

			try
			{
				// List.Sort wraps an exception thrown by the comparison in an
				// InvalidOperationException. A folder without a numeric prefix is therefore caught
				// here and ends the run with -1300.
				directories.Sort(Comparison);
			}
			catch (InvalidOperationException sortException) when (sortException.InnerException is ArgumentException argumentException)
			{
				Logger.LogWrite($"Error while looking for updates: {argumentException.Message}");
				return -1300;
			}

			// Folders are applied in prefix order and the loop stops at the first failure, so no
			// later folder is applied after an earlier one fails. Interact is still restarted
			// below.
			foreach (var directory in directories)
			{
				// A Site{code} marker file means this folder is pending for this site. Folders
				// without it are skipped.
				if (File.Exists(Path.Combine(directory, $"Site{siteCode}")))
				{
					if (!ProcessUpdate(directory, siteCode))
					{
						break;
					}

					File.Create(Path.Combine(directory, $"Site{siteCode}.completed")).Dispose();
					File.Delete(Path.Combine(directory, $"Site{siteCode}"));
					// After the marker is swapped for a .completed file, the folder is moved only
					// once no file matching Site? remains in it. A failed move is logged and the
					// run goes on.
					if (!Directory.GetFiles(directory, $"Site?").Any())
					{
						Logger.LogWrite($"Moving directory {directory} to completed");
						CreateDirectoryIfDoesntExist(Path.Combine(DbDir, "Updates", "Completed"));
						try
						{
							Directory.Move(directory, Path.Combine(DbDir, "Updates", "Completed", Path.GetFileName(directory)));
						}
						catch (Exception ex)
						{
							Logger.LogWrite($"Failed to move directory to Completed folder: {ex.Message}");
						}
					}
				}
			}

			// Interact always gets autorestart, followed by the text of an IACmdLineParams file in
			// the current directory when that file exists.
			var commandLine = "autorestart";

			if (File.Exists(Path.Combine(Directory.GetCurrentDirectory(), "IACmdLineParams")))
			{
				commandLine += @" " + File.ReadAllText(Path.Combine(Directory.GetCurrentDirectory(), "IACmdLineParams"));
			}

			Logger.LogWrite($"Restarting IA with the command line: {commandLine}");
			Process.Start(Path.Combine(AppDir, "Interact.exe"), commandLine);
			return 0;
		}

		/// <summary>
		/// Compares folders by the integer in the first three characters of their names. For 003_a
		/// against 010_b this gives 3 - 10 = -7, so 003_a comes first.
		/// </summary>
		private static int Comparison(string s1, string s2)
		{
			int s1Int;
			if (!int.TryParse(new DirectoryInfo(s1).Name.Substring(0, 3), out s1Int))
			{
				throw new ArgumentException($"{s1} directory does not start with a three digit integer as expected.");
			}

			int s2Int;
			if (!int.TryParse(new DirectoryInfo(s2).Name.Substring(0, 3), out s2Int))
			{
				throw new ArgumentException($"{s2} directory does not start with a three digit integer as expected.");
			}

			return s1Int - s2Int;
		}

		/// <summary>
		/// Reads Name=value arguments, keeping only the text between the first and second '='. A
		/// repeated name makes SingleOrDefault throw. AppDir defaults to the current directory and
		/// must contain Interact.exe, and IniPath and DbDir are also required.
		/// </summary>
		private static bool ProcessCommandLineArgs(string[] args)
		{
			var iniArg = args.SingleOrDefault(a => a.StartsWith("IniPath="))?.Split('=');
			var appDirArg = args.SingleOrDefault(a => a.StartsWith("AppDir="))?.Split('=');
			var dbDirArg = args.SingleOrDefault(a => a.StartsWith("DbDir="))?.Split('=');

			if (iniArg != null && iniArg.Length > 1)
			{
				IniPath = iniArg[1];
			}

			AppDir = appDirArg != null && appDirArg.Length > 1 ? appDirArg[1] : Directory.GetCurrentDirectory();

			if (!File.Exists(Path.Combine(AppDir, "Interact.exe")))
			{
				Logger.LogWrite($"Got appDirArg {AppDir} which doesn't contain Interact.exe");
				return false;
			}

			if (dbDirArg != null && dbDirArg.Length > 1)
			{
				DbDir = dbDirArg[1];
			}

			return !string.IsNullOrEmpty(IniPath) && !string.IsNullOrEmpty(AppDir) && !string.IsNullOrEmpty(DbDir);
		}

		//The return value here specifies whether we should continue on or fail out
		//This must be called sequentially.  We cant just read all the directories, containing updates, currently downloaded because some
		//of them may not be processed fully (Forgot to copy an image for example or copy a new tps this boot etc)
		private static bool ProcessUpdate(string directory, string siteCode)
		{
			// Copies executables into AppDir, then *.?tk files into AppDir\Tickets, then images
			// into AppDir\Images, overwriting existing files. A failed copy returns false at once
			// and leaves earlier copies in place.
			Logger.LogWrite($"Processing update from directory {directory}");
			foreach (var exe in Directory.GetFiles(directory, "*.exe"))
			{
				//We've got a new exe to copy to the root app dir
				Logger.LogWrite($"Copying {Path.GetFileName(exe)} to {Path.Combine(AppDir, Path.GetFileName(exe))}");
				try
				{
					File.Copy(exe, Path.Combine(AppDir, Path.GetFileName(exe)), true);
				}
				catch (Exception e)
				{
					Logger.LogWrite($"Failed to copy last exe: {e.Message}");
					return false;
				}
            }

			var tpsDirectory = Path.Combine(AppDir, "Tickets");

			CreateDirectoryIfDoesntExist(tpsDirectory);
			foreach(var tps in Directory.GetFiles(directory, "*.?tk"))
			{
				Logger.LogWrite($"Copying {Path.GetFileName(tps)} to {Path.Combine(tpsDirectory, $"{Path.GetFileName(tps)}")}");
				try
				{
					File.Copy(tps, Path.Combine(tpsDirectory, $"{Path.GetFileName(tps)}"), true);
					}
				catch (Exception e)
				{
					Logger.LogWrite($"Failed to copy last ticket: {e.Message}");
					return false;
				}
			}

			CreateDirectoryIfDoesntExist(Path.Combine(AppDir, "Images"));

			foreach (var image in Directory.GetFiles(directory, "*.jpg").Concat(Directory.GetFiles(directory, "*.jpeg")).Concat(Directory.GetFiles(directory, "*.png")).Concat(Directory.GetFiles(directory, "*.bmp")))
			{
				Logger.LogWrite($"Copying {Path.GetFileName(image)} to {Path.Combine(AppDir, "Images", Path.GetFileName(image))}");
				try
				{
					File.Copy(image, Path.Combine(AppDir, "Images", Path.GetFileName(image)), true);
				}
				catch (Exception e)
				{
					Logger.LogWrite($"Failed to copy last image: {e.Message}");
					return false;
				}
			}

			// Each Inichanges line holds four tab-separated fields: the target (interact, pdc or
			// image, in any case), then section, key and value. For example, pdc, Main, Mode, 2
			// sets Mode=2 under [Main] in AppDir\PDC.ini. The first bad line or failed write
			// returns false, and earlier writes stay.
			if (File.Exists(Path.Combine(directory, "Inichanges")))
			{
				// Each of these is created on first use and reused by later lines that name the
				// same file.
				IniFile pdcIni = null;
				IniFile imageIni = null;
				foreach (var change in File.ReadAllLines(Path.Combine(directory, "Inichanges")))
				{
					var iniData = change.Split('\t');

					if (iniData.Length != 4)
					{
						Logger.LogWrite($"INI change line doesn't contain 4 elements: {change}");
						return false;
					}
					IniFile iniFile = null;
					switch (iniData[0].ToLower())
					{
						case "interact":
							iniFile = InteractINIFile;
							break;
						case "pdc":
							if (pdcIni == null)
							{
								pdcIni = new IniFile(Path.Combine(AppDir, "PDC.ini"));
							}
							iniFile = pdcIni;
							break;
						case "image":
							if (imageIni == null)
							{
								imageIni = new IniFile(Path.Combine(AppDir, "Image.ini"));
							}
							iniFile = imageIni;
							break;
					}

					if (iniFile == null)
					{
						Logger.LogWrite($"Unrecognized ini file: {iniData[0]}");
						return false;
					}

					if (string.IsNullOrEmpty(iniData[1]))
					{
						Logger.LogWrite($"Section cannot be null or empty.  change line: {change}");
						return false;
					}

					if (string.IsNullOrEmpty(iniData[2]))
					{
						Logger.LogWrite($"Key cannot be null or empty.  change line: {change}");
						return false;
					}

					Logger.LogWrite($"Writing to ini: {iniFile.Path} | Section: {iniData[1]} | Key: {iniData[2]} | Value: {iniData[3]}");
					// The Win32 write returns zero on failure. An empty value field is allowed and
					// is written as an empty value.
					if (iniFile.WriteString(iniData[1], iniData[2], iniData[3]) == 0)
					{
						Logger.LogWrite("Failed writing last change to the INI File");
						return false;
					}

				}
			}

			return true;
		}

		private static void CreateDirectoryIfDoesntExist(string path)
		{
			if (!Directory.Exists(path))
			{
				Directory.CreateDirectory(path);
			}
		}
	}
}
