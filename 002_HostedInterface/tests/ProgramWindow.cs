using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace HostedInterface.Tests
{
	/// <summary>
	/// HostedInterface.exe started as a person starts it, on the X display, and worked through its
	/// windows as a person would: Mono names each X window after its control's text, so a window is
	/// found by that text and clicked in its middle.
	/// </summary>
	class ProgramWindow : IDisposable
	{
		private readonly Process process;

		public ProgramWindow(params string[] args)
		{
			var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "HostedInterface.exe");
			process = Process.Start(new ProcessStartInfo("mono", $"\"{exe}\" {string.Join(" ", args)}") { UseShellExecute = false, WorkingDirectory = Environment.CurrentDirectory });
		}

		public bool HasExited
		{
			get { return process.HasExited; }
		}

		public void Dispose()
		{
			if (!process.HasExited)
			{
				process.Kill();
				process.WaitForExit();
			}
		}

		public bool WaitForExit(int seconds)
		{
			return process.WaitForExit(seconds * 1000);
		}

		private static string Run(string program, string arguments)
		{
			using (var tool = Process.Start(new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardOutput = true }))
			{
				var output = tool.StandardOutput.ReadToEnd();
				tool.WaitForExit();
				return output;
			}
		}

		/// <summary>
		/// The middle of the shown window with exactly this text, or null while there is none.
		/// </summary>
		private static int[] Find(string text)
		{
			var shown = Run("xdotool", $"search --onlyvisible --name \"^{Regex.Replace(text, "[.\\[\\]()*+?{}|^$\\\\]", "\\$0")}$\"")
				.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(long.Parse).ToList();
			var tree = Run("xwininfo", "-root -tree");
			var match = Regex.Matches(tree, "0x(?<id>[0-9a-f]+) \"(?<name>[^\"]*)\": \\([^)]*\\)\\s+(?<w>\\d+)x(?<h>\\d+)\\+-?\\d+\\+-?\\d+\\s+\\+(?<x>-?\\d+)\\+(?<y>-?\\d+)")
				.Cast<Match>().LastOrDefault(m => m.Groups["name"].Value == text && shown.Contains(Convert.ToInt64(m.Groups["id"].Value, 16)));
			return match == null ? null : new[] { int.Parse(match.Groups["x"].Value) + int.Parse(match.Groups["w"].Value) / 2, int.Parse(match.Groups["y"].Value) + int.Parse(match.Groups["h"].Value) / 2 };
		}

		public bool Shows(string text, int seconds = 30)
		{
			return TestEnvironment.WaitFor(() => Find(text) != null, seconds);
		}

		public void Click(string text)
		{
			Assert.True(Shows(text), "no window shows " + text);
			var middle = Find(text);
			Run("xdotool", $"mousemove {middle[0]} {middle[1]} click 1");
		}

		/// <summary>
		/// Types into the focused control of the window that shows the given text; with no window
		/// manager on the display, the keyboard goes where the pointer is.
		/// </summary>
		public void Type(string over, string text)
		{
			Assert.True(Shows(over), "no window shows " + over);
			var middle = Find(over);
			Run("xdotool", $"mousemove {middle[0]} {middle[1]} type --delay 30 \"{text}\"");
		}

		public bool IsVisible(string title)
		{
			return Run("xdotool", $"search --onlyvisible --name \"^{title}$\"").Trim().Length > 0;
		}
	}
}
