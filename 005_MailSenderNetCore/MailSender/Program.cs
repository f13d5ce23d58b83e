/*
 * Makes one pass over the pending notifications and then exits. Logging is configured first, and
 * the Dapper mappings are registered before the print settings are read through the DAO. Each
 * notification is handled inside its own try, so a bad ticket only reschedules itself and the loop
 * goes on to the next one.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Mail;
using BELLATIA.Business.Printing;
using BELLATIA.Common.Configuration;
using BELLATIA.MailSender;
using MailSender_NetCore.Printing;
using NLog;

namespace MailSender
{
	/// <summary>
	/// Given the path of Interact.ini, e-mails each ticket a pending notification (type 100) names:
	/// Reference is "site,ticket number,flag" and Message the address. A sent ticket is recorded
	/// in EmailedTickets and its notification removed; one that fails is tried again later.
	/// </summary>
	class Program
	{
		private static readonly Logger Log = LogManager.GetCurrentClassLogger();

		static int Main(string[] args)
		{
			// Exit code 2 marks wrong usage; a completed pass returns 0 however many tickets
			// failed.
			if(args.Length != 1)
			{
				Console.Error.WriteLine("usage: MailSender <path of Interact.ini>");
				return 2;
			}
			// Messages at Info and above go to Logs/MailSender.log under the executable's folder.
			LogManager.Setup().LoadConfiguration(builder => builder.ForLogger().FilterMinLevel(LogLevel.Info).WriteToFile(Path.Combine(AppContext.BaseDirectory, "Logs", "MailSender.log")));

			var ini = new Updater.IniFile(Path.GetFullPath(args[0]));
			var dbDir = ini.GetString("Interact", "DbDir");
			var dao = new PrintingDAO(new DatabaseConnectionPrefs(ini)) { ImagesDir = Path.Combine(dbDir, "Images") };
			PrintingDAO.InitializeDapperMappings();
			var prefs = PrintingINIPrefs.LoadFromInteractSettings(dao);
			var pdfConfig = new PDFPrinterConfiguration { OutputDirectory = Path.Combine(dbDir, "EmailedTickets") };

			var sent = 0;
			foreach(var notification in dao.GetTicketsToBeEmailed())
			{
				try
				{
					var reference = notification.Reference.Split(',');
					var ticket = new Ticket(dao, prefs);
					// The flag part is optional, and a missing or empty flag gives a blank ' '. A
					// ticket number that is not numeric makes int.Parse throw, which the catch
					// turns into a retry.
					ticket.TicketLoad(reference[0], int.Parse(reference[1]), reference.Length > 2 && reference[2].Length > 0 ? reference[2][0] : ' ');
					var first = ticket.TicketItems.FirstOrDefault() ?? throw new Exception($"Ticket {notification.Reference} was not found.");
					// UOM.BaseUOM is static, so it is reset from each ticket's first item before
					// printing, and tickets with different bases print their own weights.
					UOM.BaseUOM = UOM.Units[(int)first.Transaction.BaseUOMType];
					var formatName = TicketMethods.ChooseTicketType(first.Tare1, first.TrkType, first.Account, prefs.globalTicket);
					var pdf = TicketMethods.PrintToPrinter(ticket, formatName, 1, pdfConfig, prefs, dao, "ticket");

					Send(dao, notification.Message, ticket.GetTicketDescription(), pdf);
					// The record is stored and the notification deleted only after Send returns,
					// so a failed send leaves the row for the retry path.
					dao.StoreEmailedTicketRecord(first.Transaction.Site, first.Transaction.TicketNumber, notification.Message, DateTime.Now, "Ticket " + ticket.GetTicketDescription());
					dao.ExecuteSql("delete from Notifications where ID=@id", new { id = notification.ID });
					Log.Info($"Sent ticket {ticket.GetTicketDescription()} to {notification.Message}");
					sent++;
				}
				catch(Exception ex)
				{
					Log.Error(ex, $"Ticket {notification.Reference} for {notification.Message} failed; it is tried again later.");
					// The notification row is kept, and its RetryTime is set 15 minutes ahead.
					dao.ExecuteSql("update Notifications set RetryTime=@retryTime where ID=@id", new { retryTime = DateTime.Now.AddMinutes(15), id = notification.ID });
				}
			}
			Console.WriteLine($"{sent} ticket(s) sent.");
			// Flushes and closes the NLog targets so the last messages reach the file.
			LogManager.Shutdown();
			return 0;
		}

		/// <summary>
		/// Sends the PDF with the [MailSender] settings of IniSettings: From, SmtpServer, SmtpPort,
		/// or PickupDirectory to drop the message there as an .eml file instead.
		/// </summary>
		private static void Send(PrintingDAO dao, string address, string description, string pdf)
		{
			// Without a From setting, a fixed local sender is used.
			using(var message = new MailMessage(dao.GetIniSetting("MailSender", "From") ?? "mailsender@localhost", address))
			using(var client = new SmtpClient())
			{
				message.Subject = "Ticket " + description;
				message.Body = "Your ticket " + description + " is attached.";
				message.Attachments.Add(new Attachment(pdf, "application/pdf"));
				var pickup = dao.GetIniSetting("MailSender", "PickupDirectory");
				// A pickup directory takes precedence over SMTP; it is created if missing and made
				// absolute, since SmtpClient accepts only an absolute pickup path.
				if(!string.IsNullOrEmpty(pickup))
				{
					Directory.CreateDirectory(pickup);
					client.DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory;
					client.PickupDirectoryLocation = Path.GetFullPath(pickup);
				}
				else
				{
					client.Host = dao.GetIniSetting("MailSender", "SmtpServer");
					// A missing or non-numeric SmtpPort falls back to port 25.
					client.Port = int.TryParse(dao.GetIniSetting("MailSender", "SmtpPort"), out var port) ? port : 25;
				}
				client.Send(message);
			}
		}
	}
}
