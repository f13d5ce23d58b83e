/*
 * Tests PrintingDAO against the reset test database. It covers both ways to construct the DAO,
 * IniSettings lookups with a generic-site fallback, overwriting a stored setting, the two
 * pending-notification queries, payment terms, stored PDF formats, emailed-ticket records and
 * PrintingINIPrefs loaded from the settings.
 */
using System;
using System.IO;
using System.Linq;
using BELLATIA.Common;
using BELLATIA.Common.Configuration;
using BELLATIA.MailSender;
using MailSender_NetCore.Printing;
using Xunit;

namespace MailSender.Tests
{
	public class PrintingDAOTests
	{
		/// <summary>
		/// Each test instance resets the database, so rows inserted by one test are gone in the
		/// next.
		/// </summary>
		private readonly PrintingDAO dao = Database.Reset();

		[Fact]
		public void BothStartsReachTheDatabase()
		{
			// A connection string with Provider, uid and pwd keywords is accepted and reaches the
			// same database.
			var fromProvider = new PrintingDAO("Provider=SQLOLEDB;Data Source=127.0.0.1;Database=interact;uid=interact;pwd=interact");
			Assert.True(fromProvider.DoesDatabaseHaveIniSettings());

			// The INI file has a unique temporary name, and the finally block deletes it even when
			// an assertion fails.
			var ini = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".ini");
			File.WriteAllText(ini, "[Interact]\nSQLPath=127.0.0.1\nSQLDBName=interact\nSQLLogin=interact,interact\n");
			try
			{
				var prefs = new DatabaseConnectionPrefs(new Updater.IniFile(ini));
				Assert.Equal("interact", prefs.dbUsername);
				Assert.Equal("Std.fmt", new PrintingDAO(prefs).GetIniSetting("Weigh Options", "TicketFormat"));
			}
			finally
			{
				File.Delete(ini);
			}
		}

		[Fact]
		public void SettingsFallBackToTheGenericSiteAndAreStoredOnce()
		{
			// Site B has its own RoundCharge. Site C falls back to the generic value only when the
			// fourth argument is true, and otherwise gets null.
			Assert.Equal("Down", dao.GetIniSetting("Rates", "RoundCharge", "B", true));
			Assert.Equal("Up", dao.GetIniSetting("Rates", "RoundCharge", "C", true));
			Assert.Null(dao.GetIniSetting("Rates", "RoundCharge", "C"));

			// The second store for the same key and site replaces the first, so one row remains,
			// holding the later value.
			dao.StoreIniSetting("Rates", "RoundAmount", "0.05", "B");
			dao.StoreIniSetting("Rates", "RoundAmount", "0.25", "B");
			Assert.Equal("0.25", dao.GetIniSetting("Rates", "RoundAmount", "B"));
			Assert.Equal(1L, Database.Scalar<long>("select count(*) from IniSettings where KeyName='RoundAmount'"));
		}

		[Fact]
		public void PendingNotificationsAreFilteredAndOrdered()
		{
			// @future and @past are one hour either side of now. "later" waits on a future
			// RetryTime. "elsewhere" has a DestSite. "other" has type 300, which neither query
			// returns.
			dao.ExecuteSql(@"insert into Notifications (ID, NotificationType, SourceSite, Reference, DestSite, EventTime, RetryTime) values
				('mail', 100, 'A', 'A,1,T', null, '2026-01-01', null), ('later', 100, 'A', 'A,2,T', null, '2026-01-01', @future),
				('due', 100, 'A', 'A,3,T', null, '2026-01-01', @past), ('elsewhere', 100, 'A', 'A,4,T', 'B', '2026-01-01', null),
				('paperB', 201, 'B', '', null, '2026-01-02', null), ('paperA2', 202, 'A', '', null, '2026-01-01', null),
				('paperA1', 201, 'A', '', null, '2026-01-03', null), ('paperA1early', 201, 'A', '', null, '2026-01-02', null), ('other', 300, 'A', '', null, '2026-01-01', null)",
				new { future = DateTime.Now.AddHours(1), past = DateTime.Now.AddHours(-1) });

			// The emailing query's order is not asserted, so the IDs are sorted before comparing.
			Assert.Equal(new[] { "due", "mail" }, dao.GetTicketsToBeEmailed().Select(n => n.ID).OrderBy(id => id));
			// The order matches sorting by source site, then notification type, then earlier event
			// time.
			Assert.Equal(new[] { "paperA1early", "paperA1", "paperA2", "paperB" }, dao.GetPrinterPaperNotifications().Select(n => n.ID));
		}

		[Fact]
		public void TermsFormatsAndEmailedTicketsAreReadAndStored()
		{
			Assert.Equal(PaymentTerms.Cash, dao.LoadStandardTerms().PaymentTerms);
			// A format name with no row gives null rather than an exception.
			dao.ExecuteSql("insert into PdfTicketFormats (Name, FormatData) values ('Std-pdf.fmt', '\"Hello\"')");
			Assert.Equal("\"Hello\"", dao.GetPdfTicketFormat("Std-pdf.fmt"));
			Assert.Null(dao.GetPdfTicketFormat("Missing-pdf.fmt"));

			// Records are appended, so two stores for the same ticket and address leave two rows.
			dao.StoreEmailedTicketRecord("A", 1042, "buyer@acme.example", new DateTime(2026, 12, 1, 9, 0, 0), "sent");
			dao.StoreEmailedTicketRecord("A", 1042, "buyer@acme.example", new DateTime(2026, 12, 2, 9, 0, 0), "sent again");
			Assert.Equal(2L, Database.Scalar<long>("select count(*) from EmailedTickets where TicketSite='A' and TicketNumber=1042"));
		}

		[Fact]
		public void PrefsComeFromTheIniSettings()
		{
			var prefs = PrintingINIPrefs.LoadFromInteractSettings(dao);

			Assert.Equal("PRODUCT", prefs.Material_Title);
			Assert.Equal("CATEGORY1", prefs.Cat1_Title);
			Assert.Equal("PRICE TABLE", prefs.Price_Title);
			Assert.Equal("TRUCK", prefs.Tare1_Title);
			Assert.Equal("TARE2", prefs.Tare2_Title);
			Assert.Equal(new[] { 1, 0 }, prefs.ConvUnitRoundPlaces);
			Assert.Equal(RoundingType.Up, prefs.ChargeRoundingType);
			Assert.Equal(RoundingType.None, prefs.CashRoundingType);
			Assert.True(prefs.RatePref_AfterTax);
			Assert.False(prefs.RoundUnitCount);
			Assert.Equal("Gate", prefs.Note_Titles[2]);
			Assert.Null(prefs.Note_Titles[0]);
			Assert.Equal("Closed Sunday", prefs.TicketNotes_DailyNote);
			Assert.Equal("Std.fmt", prefs.globalTicket);
			// Loading the prefs also sets the description of the static Net1 unit from the
			// settings.
			Assert.Equal("Tons Net", UOM.Units[(int)UOM.UOMTypes.Net1].Description);
		}
	}
}
