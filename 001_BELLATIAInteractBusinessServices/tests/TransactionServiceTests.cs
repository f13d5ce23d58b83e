/*
 * Tests TransactionService on its own, with no image server. Attached observers are updated when
 * the state changes and on a timer heartbeat that Dispose stops. Files in the image folder are
 * found as a signature or as pictures by their name pattern for the current site and ticket.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;

using BELLATIA.Interact.Business.DesignPatterns;
using BELLATIA.Interact.Business.Services.Facade;
using Xunit;

namespace BELLATIA.Interact.Business.Services.Tests
{
	public class TransactionServiceTests : IDisposable
	{
		private readonly TransactionService service;

		public TransactionServiceTests()
		{
			TestSetup.Ensure();
			service = new TransactionService();
		}

		public void Dispose()
		{
			service.Dispose();
		}

		class CountingObserver : IObserver
		{
			public int Updates;

			public void Update(object observable, EventArgs eventArgs)
			{
				Updates++;
			}
		}

		[Fact]
		public void AttachedObserversAreUpdatedOnAStateChangeAndOnTheHeartbeat()
		{
			// Stop the heartbeat and let a beat already under way land, so that only the changes below count.
			service.Dispose();
			Thread.Sleep(250);

			var first = new CountingObserver();
			var second = new CountingObserver();
			service.Attach(first);
			service.Attach(second);
			// Two distinct observers give a count of 2; duplicate attaches are not covered here.
			Assert.Equal(2, service.ObserverCount);

			service.State = TransactionState.Weighing;
			Assert.Equal(1, first.Updates);
			// Setting the same state again does not notify, so the count stays at 1.
			service.State = TransactionState.Weighing;
			Assert.Equal(1, first.Updates);

			service.Detach(second);
			Assert.Equal(1, service.ObserverCount);
			service.State = TransactionState.Complete;
			Assert.Equal(2, first.Updates);
			// The detached observer missed the change to Complete and keeps its single update.
			Assert.Equal(1, second.Updates);

			var heartbeat = new TransactionService();
			var listener = new CountingObserver();
			heartbeat.Attach(listener);
			// A new service updates observers with no state change. Three updates within 5 seconds
			// show that the heartbeat repeats.
			Assert.True(TestSetup.WaitFor(() => listener.Updates >= 3, 5));
			heartbeat.Dispose();
		}

		[Fact]
		public void SignatureAndImageFilesAreFoundByTheirPatterns()
		{
			// "S9_55_1.jpg" fits the signature pattern (site, ticket, item) and the two
			// "S9_n_55_m" files fit the picture pattern. "S9_2_56_1.jpg" has another ticket, and
			// the .png is not a .jpg.
			foreach (var name in new[] { "S9_55_1.jpg", "S9_2_55_1.jpg", "S9_3_55_2.jpg", "S9_2_56_1.jpg", "S9_55_1.png" })
			{
				File.WriteAllText(Path.Combine(TestSetup.ImageFolder, name), name);
			}
			service.Transaction.Site = "S9";
			service.Transaction.TicketNumber = 55;

			Assert.Equal(Path.Combine(TestSetup.ImageFolder, "S9_55_1.jpg"), service.GetSignatureFile());
			// ItemNumber is left at 0, yet pictures for items 1 and 2 are both returned. The
			// picture search therefore does not filter on the item.
			Assert.Equal(new[] { "S9_2_55_1.jpg", "S9_3_55_2.jpg" }, service.GetImageFiles().Select(Path.GetFileName).OrderBy(n => n));

			service.Transaction.TicketNumber = 77;
			// With no matching file, the signature is string.Empty and the picture list is an
			// empty array, not null.
			Assert.Equal(string.Empty, service.GetSignatureFile());
			Assert.Empty(service.GetImageFiles());

			// A null transaction gives the same empty results instead of throwing.
			service.Transaction = null;
			Assert.Equal(string.Empty, service.GetSignatureFile());
			Assert.Empty(service.GetImageFiles());
		}
	}
}
