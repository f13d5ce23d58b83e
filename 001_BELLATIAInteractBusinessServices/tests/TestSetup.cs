using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;

using BELLATIA.Interact.Framework.Logging;
using Xunit;

// The tests share one Interact.ini, one image folder and the image server's queues.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BELLATIA.Interact.Business.Services.Tests
{
	/// <summary>
	/// Writes the Interact.ini that InteractConfiguration reads (through WINDIR) before its first use:
	/// site A, this folder as AppDir (BellatiaImage.exe is here), queues of this run only.
	/// </summary>
	static class TestSetup
	{
		public static readonly string Root = Path.Combine(Path.GetTempPath(), "BusinessServicesTests-" + Guid.NewGuid().ToString("N"));
		public static readonly string ImageFolder = Path.Combine(Root, "Database", "Images");
		public static readonly string CommandQueue = ".\\private$\\test" + Path.GetFileName(Root) + "_rq";
		public static readonly string ResponseQueue = ".\\private$\\test" + Path.GetFileName(Root) + "_rs";

		static TestSetup()
		{
			var appDir = AppDomain.CurrentDomain.BaseDirectory;
			Directory.CreateDirectory(ImageFolder);
			Directory.CreateDirectory(Path.Combine(appDir, "Logs"));
			File.WriteAllText(Path.Combine(Root, "Interact.ini"), string.Join("\n",
				"[Interact]", "Site=A", "AppDir=" + appDir, "DbDir=" + Path.Combine(Root, "Database"),
				"ImageControlCommandQueue=" + CommandQueue, "ImageControlResponseQueue=" + ResponseQueue, ""));
			Environment.SetEnvironmentVariable("WINDIR", Root);
			Environment.SetEnvironmentVariable("MSMQ_ROOT", Path.Combine(Root, "msmq"));
		}

		public static void Ensure()
		{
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
	}

	class ListLogger : ILogger
	{
		public readonly List<string> Lines = new List<string>();

		public void LogMessage(string message)
		{
			lock (Lines)
			{
				Lines.Add(message);
			}
		}
	}
}
