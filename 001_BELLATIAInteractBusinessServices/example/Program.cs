/*
 * Runs one capture cycle end to end and reports it through the exit code. It writes Interact.ini
 * into the working folder and makes that folder current, and only then creates
 * ApplicationController. It fills in the transaction and starts the image server, then waits for
 * both queues to exist. Next it starts the picture and signature controllers and moves the
 * transaction to Weighing. It polls until a picture file and a signature file exist, prints them,
 * completes the transaction and quits the server. It returns 0 when both files were found and 1
 * otherwise.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Messaging;
using System.Threading;

using BELLATIA.Interact.Business;
using BELLATIA.Interact.Business.Services.Controllers;

namespace InteractExample
{
	/// <summary>
	/// Does what Interact does with the business services: writes an Interact.ini in the working
	/// folder (the first argument, else a folder under the temporary folder), then captures a
	/// picture and a signature for one transaction through the image server and prints the files.
	/// </summary>
	class Program
	{
		const string CommandQueue = ".\\private$\\interactexample_rq";
		const string ResponseQueue = ".\\private$\\interactexample_rs";

		static int Main(string[] args)
		{
			// The first argument, if given, is turned into a full path, so later paths written to
			// the ini do not depend on the current directory.
			var work = Path.GetFullPath(args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "InteractExample"));
			var appDir = AppDomain.CurrentDomain.BaseDirectory;
			Directory.CreateDirectory(Path.Combine(work, "Database", "Images"));
			Directory.CreateDirectory(Path.Combine(appDir, "Logs"));
			File.WriteAllText(Path.Combine(work, "Interact.ini"), string.Join(Environment.NewLine,
				"[Interact]", "Site=A", "AppDir=" + appDir, "DbDir=" + Path.Combine(work, "Database"),
				"ImageControlCommandQueue=" + CommandQueue, "ImageControlResponseQueue=" + ResponseQueue, ""));
			Directory.SetCurrentDirectory(work);

			var application = new ApplicationController();
			var transactionService = application.TransactionService;
			transactionService.Transaction.Site = "A";
			transactionService.Transaction.TicketNumber = 1042;
			transactionService.Transaction.ItemNumber = 1;

			var capture = application.ImageCaptureController;
			capture.StartImageServer();
			var clock = Stopwatch.StartNew();
			// The same clock times both waits, so the capture wait below only gets what is left of
			// 40 seconds. For example, if the queues appear after 5 seconds, the files have at
			// most 35 seconds more.
			while (!(MessageQueue.Exists(CommandQueue) && MessageQueue.Exists(ResponseQueue)) && clock.Elapsed.TotalSeconds < 20)
			{
				Thread.Sleep(100);
			}
			capture.StartImageControl();
			capture.StartSignatureControl();
			// The controllers are already attached to the transaction service, so this state
			// change notifies them.
			transactionService.State = TransactionState.Weighing;

			// GetSignatureFile returns string.Empty while no signature file exists, so the loop
			// goes on until both kinds of file are present or the shared clock passes 40 seconds.
			while ((transactionService.GetImageFiles().Length == 0 || transactionService.GetSignatureFile() == string.Empty) && clock.Elapsed.TotalSeconds < 40)
			{
				Thread.Sleep(200);
			}
			var images = transactionService.GetImageFiles();
			var signature = transactionService.GetSignatureFile();
			foreach (var image in images)
			{
				Console.WriteLine($"Image: {image} ({new FileInfo(image).Length} bytes)");
			}
			Console.WriteLine($"Signature: {signature}");

			transactionService.State = TransactionState.Complete;
			capture.QuitImageServer();
			((IDisposable)transactionService).Dispose();
			// The exit code is 0 only when at least one picture and a signature were found.
			return images.Length > 0 && signature != string.Empty ? 0 : 1;
		}
	}
}
