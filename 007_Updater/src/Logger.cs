/*
 * Appends timestamped lines to a log file and swallows any write error, so logging never stops the
 * caller. The target is the set path once there is one; otherwise it is a file in the current
 * directory.
 */
using System;
using System.IO;

namespace Updater
{
	public static class Logger
	{
		private static string _logFilePath = null;
		public static string LogFilePath { get { return _logFilePath; } set { _logFilePath = value; } }
		public static void LogWrite(string logMessage)
		{
			if (_logFilePath != null)
			{
				//We have a log file defined, write to it
				LogWrite(logMessage, _logFilePath);
				return;
			}
			// With no set path, lines go to Logs\Updater.log when both Interact.exe and a Logs
			// folder are in the current directory, else to Updater.log there.
			if (File.Exists(Path.Combine(Directory.GetCurrentDirectory(), "Interact.exe")) && Directory.Exists(Path.Combine(Directory.GetCurrentDirectory(), "Logs")))
			{
				LogWrite(logMessage, Path.Combine(Directory.GetCurrentDirectory(), "Logs", "Updater.log"));
			}
			else
			{
				LogWrite(logMessage, Path.Combine(Directory.GetCurrentDirectory(), "Updater.log"));
			}
		}

		public static void LogWrite(string logMessage, string logFilePath)
		{
			try
			{
				using (StreamWriter w = File.AppendText(logFilePath))
				{
					w.WriteLine($"{DateTime.Now.ToLongDateString()} | {DateTime.Now.ToLongTimeString()} | {logMessage}");
					w.Close();
				}
			}
			catch (Exception)
			{
				//What can we do about that?
			}
		}
	}
}
