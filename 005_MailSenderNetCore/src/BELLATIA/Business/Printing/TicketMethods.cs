/*
 * Picks a ticket format name and prints tickets through a PDF format. ChooseTicketType settles the
 * name by preference. PrintToPrinter turns that name into its "-pdf" variant and loads the format
 * text through PrintingDAO. PrintToPDF then parses the text with FormatParser using the INI prefs
 * and passes it to PDFPrinter, whose string result is returned.
 */
using BELLATIA.Business.Printing;
using MailSender_NetCore.Printing;
using MailSender_NetCore.Printing.IA6Models;
using NLog;
using System;

namespace BELLATIA.Business.Printing {
  /// <summary>
  /// Thrown by PrintToPrinter when the DAO returns null for a format. The name it carries already
  /// includes the "-pdf" suffix.
  /// </summary>
  public class MissingFormatException : Exception {
    public string TicketFormatName { get; set; }

    public MissingFormatException(string formatName)
  : base(string.Format("Ticket format {0} was not found.", formatName)) {
      TicketFormatName = formatName;
    }
  }

  public static class TicketMethods {
    private static readonly Logger Log = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// The first non-empty PrefTicket wins, checked in the order truck, truck type, then customer.
    /// Null objects are skipped, and the system default is returned as given, even if null or
    /// empty.
    /// </summary>
    public static string ChooseTicketType(Tare1 truck, TruckType trucktype, Account customerAccount, string systemDefaultTicket) {
      // Try the truck's pref
      if (truck != null && !string.IsNullOrEmpty(truck.PrefTicket)) {
        return truck.PrefTicket;
      }

      // Try the trucktype's pref
      if (trucktype != null && !string.IsNullOrEmpty(trucktype.PrefTicket)) {
        return trucktype.PrefTicket;
      }

      // Try the customer's pref
      if (customerAccount != null && !string.IsNullOrEmpty(customerAccount.PrefTicket)) {
        return customerAccount.PrefTicket;
      }

      // Default to the system setting.
      return systemDefaultTicket;
    }

    // Prints a ticket to a printer.
    public static string PrintToPrinter(Ticket ticket, string formatName, int copies, PDFPrinterConfiguration printerConfig, PrintingINIPrefs prefs, PrintingDAO dao, string typeDescription) {
      string formatNameWithPdfPrefix;
      // The suffix goes before the last dot, so "std.fmt" becomes "std-pdf.fmt", "a.b.fmt" becomes
      // "a.b-pdf.fmt", and "std" becomes "std-pdf".
      int dotIndex = formatName.LastIndexOf('.');
      if (dotIndex >= 0) {
        formatNameWithPdfPrefix = formatName.Substring(0, dotIndex) + "-pdf" + formatName.Substring(dotIndex);
      } else {
        formatNameWithPdfPrefix = formatName + "-pdf";
      }
      
      string ticketFormatData = dao.GetPdfTicketFormat(formatNameWithPdfPrefix);
      if (ticketFormatData == null) {
        throw new MissingFormatException(formatNameWithPdfPrefix);
      }

      Log.Info("Printing " + typeDescription + " " + ticket.GetTicketDescription() + " : " + formatName);

      // The format is loaded before the configuration is checked, so a missing format raises
      // MissingFormatException even when printerConfig is null.
      if (printerConfig != null) {
        return PrintToPDF(ticket, ticketFormatData, printerConfig, prefs, dao.ImagesDir);
      }

      throw new Exception("Bad printer configuration");
    }    

    private static string PrintToPDF(Ticket ticket, string ticketFormatData, PDFPrinterConfiguration pdfConfig, PrintingINIPrefs prefs, string imagesDir) {
      PrinterFormat parsedFormat = FormatParser.Parse(ticketFormatData, prefs);
      return PDFPrinter.Print(ticket, parsedFormat, pdfConfig, imagesDir);
    }
  }
}
