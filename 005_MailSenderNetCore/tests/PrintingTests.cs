/*
 * Prints ticket A-1042 from the reset database through TicketMethods.PrintToPrinter into a
 * per-test temporary folder. It checks the PDF with the external tools pdftotext, pdffonts,
 * pdfinfo and pdfimages, and also runs the built MailSender program against that database. Print
 * stores the format under the "-pdf" form of the name it passes, and the tests rely on that
 * lookup.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using BELLATIA.Business.Printing;
using BELLATIA.Common.Configuration;
using MailSender_NetCore.Printing;
using Xunit;

namespace MailSender.Tests
{
	public class PrintingTests : IDisposable
	{
		private readonly PrintingDAO dao = Database.Reset();
		private readonly PrintingINIPrefs prefs;
		/// <summary>
		/// Each instance gets a unique folder, and Dispose deletes the folder with everything in
		/// it.
		/// </summary>
		private readonly string folder = Path.Combine(Path.GetTempPath(), "PrintingTests-" + Guid.NewGuid().ToString("N"));

		public PrintingTests()
		{
			prefs = PrintingINIPrefs.LoadFromInteractSettings(dao);
			Directory.CreateDirectory(folder);
			// BaseUOM is static and shared across tests. The expected weight strings depend on it
			// being pounds.
			UOM.BaseUOM = UOM.Units[(int)UOM.UOMTypes.Pounds];
		}

		public void Dispose()
		{
			Directory.Delete(folder, true);
		}

		private static string Tool(string program, string arguments)
		{
			// Standard output is read to the end before WaitForExit, so a full output pipe cannot
			// leave the process waiting.
			using (var process = Process.Start(new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardOutput = true }))
			{
				var output = process.StandardOutput.ReadToEnd();
				process.WaitForExit();
				return output;
			}
		}

		private string Print(string format, int ticketNumber = 1042)
		{
			var ticket = new Ticket(dao, prefs);
			ticket.TicketLoad("A", ticketNumber, 'T');
			// Deleting first lets Print run more than once in one test without a duplicate format
			// row.
			dao.ExecuteSql("delete from PdfTicketFormats where Name='Test-pdf.fmt'");
			dao.ExecuteSql("insert into PdfTicketFormats (Name, FormatData) values ('Test-pdf.fmt', @format)", new { format });
			// PrintToPrinter returns the path of the saved PDF, named from the ticket description.
			return TicketMethods.PrintToPrinter(ticket, "Test.fmt", 1, new PDFPrinterConfiguration { OutputDirectory = folder }, prefs, dao, "ticket");
		}

		[Fact]
		public void ALoadedTicketPrintsItsValuesToAPdf()
		{
			// The body section prints once for each ticket item. The header and footer print once.
			var pdf = Print("[HEADER]\n\"Ticket \" <TICKET> \" items \" <TOTAL ITEMS>\n<ACCOUNT NAME> \" / \" <TERMS>\n[BODY]\n<PRODUCT CODE> <PRODUCT DESCRIPTION> <TICKET WEIGHT:U> <NET WEIGHT:kg> RIGHT 7.5 <CHARGE> END\n<Gate>\n[FOOTER]\n\"Total\" RIGHT 7.5 <GRAND TOTAL CHARGE> END\n<GRAND TOTAL WEIGHT:tn> \" \" <GRAND TOTAL WEIGHT>");

			Assert.Equal(Path.Combine(folder, "A-1042.pdf"), pdf);
			var text = Tool("pdftotext", $"-layout \"{pdf}\" -");
			Assert.Contains("Ticket A-1042 items 3", text);
			Assert.Contains("Acme Paving / 2.00% 10, Net 22nd of the Month", text);
			// Elements follow one another with no space between them.
			Assert.Contains("GR34Gravel 3/420 tn18143.69 kg", text);
			// This is the second item, with its count in units.
			Assert.Contains("Gravel 3/412 un", text);
			Assert.Contains("Deliver to gate 2", text);
			Assert.Contains("262.46", text);
			// The pattern allows any run of spaces, because right justification places the amount
			// by its measured width.
			Assert.Matches("Total +366.66", text);
			// 20 tn is 40000 in the base unit of pounds set in the constructor.
			Assert.Contains("20 tn 40000", text);
		}

		[Fact]
		public void TheMailSenderMailsAPendingTicketAndRetriesAFailedOne()
		{
			var outbox = Path.Combine(folder, "outbox");
			var db = Path.Combine(folder, "db");
			// With PickupDirectory set, each mail lands as an .eml file in the outbox, where the
			// test reads it.
			dao.StoreIniSetting("MailSender", "PickupDirectory", outbox);
			// The truck's type chooses the format of ticket A-1042.
			dao.ExecuteSql("insert into PdfTicketFormats (Name, FormatData) values ('Tri-pdf.fmt', '\"Ticket \" <TICKET>')");
			// "bad" refers to ticket 9999, which the test data lacks, so sending it fails.
			dao.ExecuteSql("insert into Notifications (ID, NotificationType, Reference, Message) values ('good', 100, 'A,1042,T', 'buyer@acme.example'), ('bad', 100, 'A,9999,T', 'nobody@acme.example')");
			var ini = Path.Combine(folder, "Interact.ini");
			File.WriteAllText(ini, $"[Interact]\nSQLPath=127.0.0.1\nSQLDBName=interact\nSQLLogin=interact,interact\nDbDir={db}\n");

			var output = Tool("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "MailSender.dll")}\" \"{ini}\"");

			Assert.Contains("1 ticket(s) sent.", output);
			var mail = File.ReadAllText(Directory.GetFiles(outbox, "*.eml").Single());
			Assert.Contains("To: buyer@acme.example", mail);
			Assert.Contains("application/pdf", mail);
			Assert.Contains("A-1042.pdf", mail);
			Assert.Equal(1L, Database.Scalar<long>("select count(*) from EmailedTickets where Destination='buyer@acme.example' and TicketNumber=1042"));
			// The sent notification is deleted. The failed one stays, with a RetryTime moved into
			// the future.
			Assert.Equal(0L, Database.Scalar<long>("select count(*) from Notifications where ID='good'"));
			Assert.True(Database.Scalar<DateTime>("select RetryTime from Notifications where ID='bad'") > DateTime.Now);
		}

		[Fact]
		public void FontsPagesAndImagesArePrinted()
		{
			var images = Path.Combine(folder, "images");
			Directory.CreateDirectory(images);
			File.Copy(Path.Combine(AppContext.BaseDirectory, "Data", "logo.png"), Path.Combine(images, "logo.png"));
			// The copy's name matches the site_*_ticket_*.jpg pattern that PICTURE searches, so
			// the ticket has exactly one picture.
			File.Copy(Path.Combine(AppContext.BaseDirectory, "Data", "logo.png"), Path.Combine(images, "A_1_1042_1.jpg"));
			dao.ImagesDir = images;
			// Seventy body lines overflow the Letter page, so printing continues on new pages and
			// the footer's <PAGE> reads 4.
			var body = string.Concat(Enumerable.Repeat("\"line\"\n", 70));
			var pdf = Print("FONT \"Times New Roman\" BOLD \"Bold serif\"\nREGULAR FONT \"Courier New\" SIZE 10 \"Page \" <PAGE>\nIMAGE \"logo.png\" 6 0.5 1 1 PICTURE 1 6 2 1 1 PICTURE 2 6 4 1 1\n[BODY]\n" + body + "[FOOTER]\n\"Last page \" <PAGE>");

			// Times New Roman maps to Liberation Serif, and Courier New maps to Liberation Mono.
			Assert.Contains("Liberation Serif,Bold", Tool("pdffonts", $"\"{pdf}\""));
			Assert.Contains("Liberation Mono", Tool("pdffonts", $"\"{pdf}\""));
			var text = Tool("pdftotext", $"\"{pdf}\" -");
			Assert.Contains("Last page 4", text);
			Assert.Equal("4", Tool("pdfinfo", $"\"{pdf}\"").Split('\n').Single(l => l.StartsWith("Pages:")).Split(':')[1].Trim());
			// The logo and the ticket's one picture; there is no second picture to print.
			Assert.Equal(2, Tool("pdfimages", $"-list \"{pdf}\"").Split('\n').Count(l => l.Contains(" image ")));

			// An IMAGE naming a file that is not in the folder ends in an Exception that names the
			// element at 1:1.
			var missing = Assert.Throws<Exception>(() => Print("IMAGE \"none.png\" 1 1 1 1"));
			Assert.Contains("Element at 1:1", missing.Message);
		}
	}
}
