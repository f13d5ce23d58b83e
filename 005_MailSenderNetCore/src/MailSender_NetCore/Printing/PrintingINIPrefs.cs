/*
 * Builds a read-only snapshot of printing preferences from INI-style settings that are fetched
 * through a PrintingDAO by section and key. The static factory stores the DAO first, because every
 * read goes through the private GetString helpers, which call it. It then turns raw strings into
 * keywords, integers, decimals, flags and rounding types. Missing settings become empty strings,
 * and parse failures become zero. As a side effect, it also hands the unit factors and rounding
 * places to UOM.SetUserUnits.
 */
using System;
using BELLATIA.Common;
using BELLATIA.Common.Configuration;
using MailSender_NetCore.Printing.IA6Models;

namespace MailSender_NetCore.Printing
{
    /// <summary>
    /// The constructor is private, so the only way to get an instance is LoadFromInteractSettings.
    /// </summary>
    public class PrintingINIPrefs
    {
        /// <summary>
        /// DAO must be assigned before any GetString call, since GetString reads it; moving that
        /// assignment later would make the first title read fail.
        /// </summary>
        public static PrintingINIPrefs LoadFromInteractSettings(PrintingDAO dao)
        {
            PrintingINIPrefs prefs = new PrintingINIPrefs();
            prefs.DAO = dao;
            // A missing or empty title falls back to the keyword, so an empty "Category 1" title
            // gives "CATEGORY1", while a title of "Grade" gives "GRADE".
            prefs.Cat1_Title = MakeKeywordFromTitle(prefs.GetString("Category 1", "Title"), "CATEGORY1");
            prefs.Cat2_Title = MakeKeywordFromTitle(prefs.GetString("Category 2", "Title"), "CATEGORY2");
            prefs.Cat3_Title = MakeKeywordFromTitle(prefs.GetString("Category 3", "Title"), "CATEGORY3");
            prefs.Cat4_Title = MakeKeywordFromTitle(prefs.GetString("Category 4", "Title"), "CATEGORY4");
            prefs.Material_Title = MakeKeywordFromTitle(prefs.GetString("Material Settings", "Title"), "MATERIAL");
            prefs.Price_Title = MakeKeywordFromTitle(prefs.GetString("Price Table Settings", "Title"), "PRICE TABLE");
            prefs.Tare1_Title = MakeKeywordFromTitle(prefs.GetString("frmAccountOps", "Vehicle1"), "TRUCK");
            prefs.Tare2_Title = MakeKeywordFromTitle(prefs.GetString("frmAccountOps", "Vehicle2"), "TARE2");
            prefs.Tare3_Title = MakeKeywordFromTitle(prefs.GetString("frmAccountOps", "Vehicle3"), "TARE3");

            int billTo;
            // TryParse writes 0 when it fails, so a missing or non-numeric BillToAddress becomes 0
            // and "2" becomes 2, without throwing.
            Int32.TryParse(prefs.GetString("Statements", "BillToAddress"), out billTo);
            prefs.BillToAddress = billTo;

            int shipTo;
            Int32.TryParse(prefs.GetString("Statements", "ShipToAddress"), out shipTo);
            prefs.ShipToAddress = shipTo;

            prefs.TicketNotes_DailyNote = prefs.GetString("Ticket Notes", "DailyNote");
            prefs.MaxGrossWeight = prefs.GetString("Weigh Options", "MaxGrossWeight");
            prefs.globalTicket = prefs.GetString("Weigh Options", "TicketFormat");

            //Notes
            prefs.Note_Titles = new string[24];
            for (int i = 1; i < 24; i++)
            {
                prefs.Note_Titles[i] = prefs.GetString("Ticket Notes", "Label"+i);
            }

            // The comparison is exact and case-sensitive: only "On" sets the flag, and "on", "ON"
            // or a missing value give false.
            prefs.RatePref_AfterTax = (prefs.GetString("Rates", "AfterTax") == "On");
            prefs.RoundUnitCount = (prefs.GetString("Rates", "RoundUnitCount") == "On");

            decimal doutput;
            // The same doutput variable is reused, but TryParse resets it to 0 on failure, so a
            // bad RoundCashAcctAmount gives 0 rather than carrying over RoundAmount.
            Decimal.TryParse(prefs.GetString("Rates", "RoundAmount"), out doutput);
            prefs.RoundAmount = doutput;

            Decimal.TryParse(prefs.GetString("Rates", "RoundCashAcctAmount"), out doutput);
            prefs.RoundCashAcctAmount = doutput;

            prefs.CashRoundingType = GetRoundingTypeFromDescription(prefs.GetString("Rates", "RoundCashAcctCharge"));
            prefs.ChargeRoundingType = GetRoundingTypeFromDescription(prefs.GetString("Rates", "RoundCharge"));
            // The two factor strings are kept raw and are passed on only at the end, once the
            // place counts are known.
            string f1 = prefs.GetString("Rates", "Factor1");
            string f2 = prefs.GetString("Rates", "Factor2");

            prefs.ConvUnitRoundPlaces = new int[2];
            for (int i = 0; i <= 1; i++)
            {
                // Keys run ConvertedUnit1Places and ConvertedUnit2Places for indices 0 and 1; the
                // "0" default applies only when the DAO returns null.
                string iSetting = prefs.GetString("Rates", string.Format("ConvertedUnit{0}Places", i+1), "0");
                prefs.ConvUnitRoundPlaces[i] = 0;
                Int32.TryParse(iSetting, out prefs.ConvUnitRoundPlaces[i]);
            }

            // This call must follow the loop, since it reads both entries of ConvUnitRoundPlaces;
            // Factor1 pairs with index 0 and Factor2 with index 1.
            UOM.SetUserUnits(f1, prefs.ConvUnitRoundPlaces[0], f2, prefs.ConvUnitRoundPlaces[1]);

            return prefs;
        }

        private PrintingINIPrefs() { }
        private PrintingDAO DAO { get; set; }


        //PRINTER RATES
        public bool RatePref_AfterTax { get; private set; }    // AfterTax = On
        public bool RoundUnitCount { get; private set; }        //RoundUnitCount = On
        public decimal RoundAmount { get; private set; }
        public decimal RoundCashAcctAmount { get; private set; }
        public RoundingType CashRoundingType { get; private set; }
        public RoundingType ChargeRoundingType { get; private set; }
        /// <summary>
        /// This array has two entries, index 0 for Factor1 and index 1 for Factor2.
        /// </summary>
        public int[] ConvUnitRoundPlaces { get; private set; }
        public int BillToAddress { get; private set; }
        public int ShipToAddress { get; private set; }
        public string TicketNotes_DailyNote { get; set; }
        public string MaxGrossWeight { get; set; }


        public string Material_Title { get; set; }
        public string Price_Title { get; set; }
        public string Cat1_Title { get; set; }
        public string Cat2_Title { get; set; }
        public string Cat3_Title { get; set; }
        public string Cat4_Title { get; set; }
        public string Tare1_Title { get; set; }
        public string Tare2_Title { get; set; }
        public string Tare3_Title { get; set; }
        /// <summary>
        /// Index 0 is left null by the loader; labels live at indices 1 to 23.
        /// </summary>
        public string[] Note_Titles { get; set; }
        public string globalTicket { get; set; }
       

        /// <summary>
        /// ToUpper uses the current culture, and the fallback keyword goes through the same
        /// upper-casing as a real title.
        /// </summary>
        private static string MakeKeywordFromTitle(string title, string defaultKeyword)
        {
            if (String.IsNullOrEmpty(title))
            {
                return defaultKeyword.ToUpper();
            }
            else return title.ToUpper();
        }

        private string GetString(string section, string key)
        {
            return GetString(section, key, "");
        }

        /// <summary>
        /// Only a null result is replaced by def; an empty string from the DAO is returned as is.
        /// The "*" and false arguments are passed through unchanged on every read.
        /// </summary>
        private string GetString(string section, string key, string def)
        {
            var val = DAO.GetIniSetting(section, key, "*", false);
            return val ?? def;
        }

        public double MaxGrossDouble
        {
            get
            {
                return Convert.ToDouble(MaxGrossWeight);
            }
        }

        /// <summary>
        /// The description is lower-cased first, so "Up" and "UP" both give Up. Anything other than
        /// "up" or "down", such as "Nearest" or "", gives None; desc is never null here, because
        /// GetString replaces null with "".
        /// </summary>
        private static RoundingType GetRoundingTypeFromDescription(string desc)
        {
            string lcdesc = desc.ToLower();
            RoundingType returnType = RoundingType.None;
            if (lcdesc == "up") returnType = RoundingType.Up;
            if (lcdesc == "down") returnType = RoundingType.Down;

            return returnType;
        }
    }
}
