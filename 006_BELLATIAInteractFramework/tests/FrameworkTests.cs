/*
 * Tests the INI configuration reader and the file and composite loggers. Each test instance makes
 * its own temporary folder, which Dispose deletes with everything in it. That folder also acts as
 * WINDIR when a configuration is read, so the test decides which INI file exists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

using BELLATIA.Interact.Framework.Configuration;
using BELLATIA.Interact.Framework.Logging;
using Xunit;

namespace BELLATIA.Interact.Framework.Tests
{
	public class FrameworkTests : IDisposable
	{
		/// <summary>
		/// The GUID makes the folder unique, so instances that run in parallel never share files.
		/// </summary>
		private readonly string folder = Path.Combine(Path.GetTempPath(), "FrameworkTests-" + Guid.NewGuid().ToString("N"));

		public FrameworkTests()
		{
			Directory.CreateDirectory(folder);
		}

		public void Dispose()
		{
			Directory.Delete(folder, true);
		}

		/// <summary>
		/// A configuration of the named application, read as GetInstance reads Interact's: section [name] of name.ini in WINDIR.
		/// </summary>
		private InteractConfiguration Read(string applicationName)
		{
			// This changes WINDIR for the whole process and doesn't restore it.
			Environment.SetEnvironmentVariable("WINDIR", folder);
			// The non-public constructor that takes a string is invoked directly, so any
			// application name can be read.
			var constructor = typeof(InteractConfiguration).GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(string) }, null);
			return (InteractConfiguration)constructor.Invoke(new object[] { applicationName });
		}

		[Fact]
		public void ConfigurationValuesComeFromTheIniWithASeparatorAfterEachFolder()
		{
			// AppDir gains a trailing separator, and DbDir, which already has one, keeps just that
			// one.
			File.WriteAllText(Path.Combine(folder, "Scale.ini"), "[Scale]\nSite=B\nAppDir=/opt/scale\nDbDir=/srv/scale/\nImageControlCommandQueue=.\\private$\\cam_rq\nImageControlResponseQueue=.\\private$\\cam_reply\n");

			var configuration = Read("Scale");

			Assert.Equal("B", configuration.Site);
			Assert.Equal("/opt/scale/", configuration.ApplicationDirectory);
			Assert.Equal("/srv/scale/", configuration.DatabaseDirectory);
			Assert.Equal(".\\private$\\cam_rq", configuration.ImageControlCommandQueue);
			Assert.Equal(".\\private$\\cam_reply", configuration.ImageControlResponseQueue);
		}

		[Fact]
		public void MissingSettingsTakeTheDefaults()
		{
			// No Interact.ini is written, so every value is a default. The folder defaults end in
			// Path.DirectorySeparatorChar, which is "/" on Unix.
			var configuration = Read("Interact");

			Assert.Equal("A", configuration.Site);
			Assert.Equal("C:\\Interact" + Path.DirectorySeparatorChar, configuration.ApplicationDirectory);
			Assert.Equal("C:\\Interact\\Database" + Path.DirectorySeparatorChar, configuration.DatabaseDirectory);
			Assert.Equal(".\\private$\\awscontrol_rq", configuration.ImageControlCommandQueue);
			Assert.Equal(".\\private$\\awscontrol_rs", configuration.ImageControlResponseQueue);
		}

		[Fact]
		public void TheFileLoggerWritesLinesAndRollsALargeFileOver()
		{
			var path = Path.Combine(folder, "app.log");
			var logger = new FileSystemLogger(path);
			logger.LogMessage("first");
			logger.LogMessage(string.Empty);
			var lines = File.ReadAllLines(path);
			Assert.Equal(2, lines.Length);
			// Only the end of each line is checked: five spaces and then the message. An empty
			// message writes an empty line.
			Assert.EndsWith("     first", lines[0]);
			Assert.Equal(string.Empty, lines[1]);

			File.WriteAllText(Path.Combine(folder, "app.old.log"), "older");
			// 1048576 bytes (1 MiB) are appended, so the next logger finds a large file as it
			// starts. It replaces app.old.log ("older") with the whole current log and starts over
			// with only "after".
			File.AppendAllText(path, new string('x', 1048576));
			new FileSystemLogger(path).LogMessage("after");

			Assert.True(new FileInfo(Path.Combine(folder, "app.old.log")).Length > 1048576);
			Assert.EndsWith("     after", File.ReadAllLines(path).Single());
		}

		[Fact]
		public void TheFileLoggerChecksTheSizeAgainAfterFiveHundredLines()
		{
			var path = Path.Combine(folder, "busy.log");
			File.WriteAllText(path, "start" + Environment.NewLine);
			var logger = new FileSystemLogger(path);
			// The file grows only after this logger has been created. The 500 lines that follow
			// don't roll it over, and the 501st does.
			File.AppendAllText(path, new string('x', 1048576) + Environment.NewLine);
			for (var i = 1; i <= 500; i++)
			{
				logger.LogMessage("line " + i);
			}
			Assert.False(File.Exists(Path.Combine(folder, "busy.old.log")));

			logger.LogMessage("line 501");
			Assert.True(File.Exists(Path.Combine(folder, "busy.old.log")));
			Assert.EndsWith("line 501", File.ReadAllLines(path).Single());
		}

		class ListLogger : ILogger
		{
			public readonly List<string> Lines = new List<string>();

			public void LogMessage(string message)
			{
				Lines.Add(message);
			}
		}

		[Fact]
		public void TheCompositeLoggerSendsEachMessageToEveryLogger()
		{
			var first = new ListLogger();
			var second = new ListLogger();
			// Each logger gets every message in the order it was sent.
			var composite = new CompositeLogger(first, second);

			composite.LogMessage("one");
			composite.LogMessage("two");

			Assert.Equal(new[] { "one", "two" }, first.Lines);
			Assert.Equal(new[] { "one", "two" }, second.Lines);
		}
	}
}
