// Stand-in for Interact.exe, the weighing program (not in this repository) that the Updater
// restarts: it only records the command line it was started with, one line a start, in
// <its own file name>.cmdline beside itself (Interact.cmdline), and exits. A copy named
// DataSync.exe stands in the same way for the standard DataSync that HostedInterface starts.
using System;
using System.IO;
using System.Reflection;

namespace Interact
{
	class Program
	{
		static int Main(string[] args)
		{
			var record = Path.ChangeExtension(Assembly.GetEntryAssembly().Location, ".cmdline");
			File.AppendAllText(record, string.Join(" ", args) + Environment.NewLine);
			return 0;
		}
	}
}
