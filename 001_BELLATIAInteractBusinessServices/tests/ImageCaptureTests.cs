/*
 * Each test builds an ApplicationController and starts the image server in the constructor. It
 * then waits for both queues named in TestSetup, and Dispose quits the server and disposes the
 * transaction service. The tests drive the picture and signature controllers through the
 * transaction service, which they observe. They check the file names saved for a site, ticket and
 * item, and how a refused request or a path outside the image folder leaves a controller in an
 * error state. They also cover configuration mode, a second start replacing the first controller,
 * and the server ignoring commands after it quits.
 */
using System;
using System.IO;
using System.Linq;
using System.Messaging;

using BELLATIA.Interact.Business.DesignPatterns;
using BELLATIA.Interact.Business.Services.Controllers;
using BELLATIA.Interact.Business.Services.Controllers.ImageCapture;
using BELLATIA.Interact.Business.Services.Facade;
using BELLATIA.Interact.Interfaces;
using Xunit;

namespace BELLATIA.Interact.Business.Services.Tests
{
	/// <summary>
	/// Each test starts the image server stand-in as Interact does and quits it at the end.
	/// </summary>
	public class ImageCaptureTests : IDisposable
	{
		private readonly IApplicationController application;
		private readonly IImageCaptureController capture;
		private readonly ListLogger logger = new ListLogger();

		public ImageCaptureTests()
		{
			TestSetup.Ensure();
			application = new ApplicationController();
			capture = application.ImageCaptureController;
			capture.StartImageServer();
			// The wait uses WaitFor's default of 30 seconds; a test fails here if the server never
			// creates its queues.
			Assert.True(TestSetup.WaitFor(() => MessageQueue.Exists(TestSetup.CommandQueue) && MessageQueue.Exists(TestSetup.ResponseQueue)));
		}

		public void Dispose()
		{
			capture.QuitImageServer();
			((IDisposable)application.TransactionService).Dispose();
		}

		private void SetTransaction(string site, int ticket, int item)
		{
			application.TransactionService.Transaction.Site = site;
			application.TransactionService.Transaction.TicketNumber = ticket;
			application.TransactionService.Transaction.ItemNumber = item;
			// The state is set last, so attached observers are notified only after site, ticket
			// and item are in place.
			application.TransactionService.State = TransactionState.Weighing;
		}

		[Fact]
		public void APictureAndASignatureAreSavedUnderTheNamesTheServerSent()
		{
			SetTransaction("A", 7001, 2);
			capture.StartImageControl();
			capture.StartSignatureControl();

			var service = application.TransactionService;
			Assert.True(TestSetup.WaitFor(() => service.GetImageFiles().Length > 0 && service.GetSignatureFile() != string.Empty));

			// The picture name has one more field between site and ticket than the signature name.
			// This fits the patterns that TransactionServiceTests uses to tell the two kinds of
			// file apart.
			Assert.Equal(Path.Combine(TestSetup.ImageFolder, "A_1_7001_2.jpg"), service.GetImageFiles().Single());
			Assert.Equal(Path.Combine(TestSetup.ImageFolder, "A_7001_2.jpg"), service.GetSignatureFile());
			var jpeg = File.ReadAllBytes(service.GetSignatureFile());
			// 0xFF 0xD8 is the JPEG start-of-image marker, so the saved signature is real JPEG
			// data and not just an empty file.
			Assert.Equal(new byte[] { 0xFF, 0xD8 }, jpeg.Take(2));
		}

		[Fact]
		public void ATransactionWithNoSiteAndAControllerWithNoLoggerStillGetTheirImages()
		{
			// The state becomes Weighing before this controller attaches. The controller therefore
			// learns of the transaction from the service's heartbeat, not from the state change.
			SetTransaction(null, 7004, 1);
			using (var controller = new SignatureController())
			{
				((IObservable)application.TransactionService).Attach(controller);
				Assert.True(TestSetup.WaitFor(() => application.TransactionService.GetSignatureFile() != string.Empty));
				((IObservable)application.TransactionService).Detach(controller);
			}
			// A null site becomes an empty first field, which gives the name "_7004_1.jpg".
			Assert.Equal(Path.Combine(TestSetup.ImageFolder, "_7004_1.jpg"), application.TransactionService.GetSignatureFile());
		}

		/// <summary>
		/// Asks the server for a service named "VideoCapture", which the server answers with NAK
		/// "Unknown service VideoCapture".
		/// </summary>
		class VideoController : AbstractImageController
		{
			public VideoController(ListLogger logger) : base("VideoCapture", logger)
			{
			}

			public override string GetFolderPath()
			{
				return ImageControlHelpers.GetPictureFolderPath();
			}

			public override string GetImageFilePath()
			{
				return GetFolderPath() + "video.jpg";
			}
		}

		[Fact]
		public void ANakPutsTheControllerInErrorWithTheServersReason()
		{
			using (var controller = new VideoController(logger))
			{
				Assert.True(TestSetup.WaitFor(() => controller.State.Type == ImageControllerStateType.Error));
				// The status message is "Request for", the service name, "service failed:" and two
				// spaces, then the server's reason.
				Assert.Equal("Request for VideoCapture service failed:  Unknown service VideoCapture", controller.State.StatusMessage);
			}
		}

		[Fact]
		public void AFileNameLeadingOutOfTheImageFolderIsRefused()
		{
			// With this site the signature name would be "../outside_7002_1.jpg". That resolves to
			// the Database folder, the parent of Images, so the controller must refuse it and
			// write nothing there.
			SetTransaction("../outside", 7002, 1);
			using (var controller = new SignatureController(logger))
			{
				((IObservable)application.TransactionService).Attach(controller);
				Assert.True(TestSetup.WaitFor(() => controller.State.Type == ImageControllerStateType.Error || controller.State.Type == ImageControllerStateType.ExceptionThrown));
				((IObservable)application.TransactionService).Detach(controller);

				Assert.Contains("does not resolve to a location inside the image folder", controller.State.StatusMessage);
				Assert.False(File.Exists(Path.Combine(TestSetup.Root, "Database", "outside_7002_1.jpg")));
			}
		}

		[Fact]
		public void ConfigurationModeSendsConfigure()
		{
			// The second argument turns on configuration mode. The controller then sends Configure
			// with the site from the ini ("A") and ends in the Configuration state once the ACK
			// arrives.
			using (var controller = new PictureController(logger, true))
			{
				Assert.True(TestSetup.WaitFor(() => controller.MessageService.LastResponse.Type == ImageResponseType.FinalAcknowledgement));
				Assert.Equal("Configure,ImageCapture,A", controller.MessageService.LastCommand.ToString());
				Assert.Equal(ImageControllerStateType.Configuration, controller.State.Type);
			}
		}

		[Fact]
		public void StartingTwiceReplacesTheControllerAndQuittingSendsDone()
		{
			var subject = (IObservable)application.TransactionService;
			SetTransaction("A", 7003, 1);
			capture.StartImageControl();
			capture.StartImageControl();
			// The second start replaces the first controller, so the service still has exactly one
			// observer.
			Assert.Equal(1, subject.ObserverCount);
			Assert.True(TestSetup.WaitFor(() => application.TransactionService.GetImageFiles().Length > 0));

			capture.QuitImageControl();
			// QuitImageControl detaches the controller from the service.
			Assert.Equal(0, subject.ObserverCount);
			var replies = new MessageQueue(TestSetup.ResponseQueue + "_ImageCapture");
			// The acknowledgement of Done arrives on a reply queue named after the response queue
			// plus "_ImageCapture", not on the main response queue.
			Assert.True(TestSetup.WaitFor(() => replies.GetAllMessages().Any(m => m.Label == "ACK,Done,ImageCapture,A"), 10));
		}

		[Fact]
		public void QuitImageServerEndsTheServer()
		{
			capture.QuitImageServer();

			var commands = new MessageQueue(TestSetup.CommandQueue) { Formatter = new ActiveXMessageFormatter() };
			commands.Send(null, "Request,ImageCapture,Z");
			// WaitFor returning false means the request was still unread after 2 seconds, so the
			// server that quit no longer reads commands.
			Assert.False(TestSetup.WaitFor(() => commands.GetAllMessages().Length == 0, 2));
			var stale = commands.GetMessageEnumerator2();
			// The unread request is removed so it does not stay in the command queue that every
			// later test shares.
			while (stale.MoveNext())
			{
				stale.RemoveCurrent();
			}
		}
	}
}
