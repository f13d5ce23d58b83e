// Stand-in for Interact.exe, the weighing program (not in this repository) that the Updater
// restarts: it only records the command line it was started with, one line a start, in
// Interact.cmdline beside itself, and exits.
using System;
using System.IO;

namespace Interact
{
	class Program
	{
		static int Main(string[] args)
		{
			var record = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Interact.cmdline");
			File.AppendAllText(record, string.Join(" ", args) + Environment.NewLine);
			return 0;
		}
	}
}
