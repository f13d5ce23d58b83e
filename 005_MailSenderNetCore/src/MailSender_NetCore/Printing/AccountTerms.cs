/*
 * Maps a persisted account-terms row onto typed values and builds a short payment-terms line from
 * them. Each Column-tagged property holds the raw stored value. The untagged properties convert
 * those values to enums or to percentages on read and write, so they always reflect the stored
 * field. GetTermsText reads only these values and touches no other state.
 */
using BELLATIA.Common;
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace MailSender_NetCore.Printing
{
    public class AccountTerms
    {
        [Column("TermsPaymentTerms")]
        public int PaymentTermsAsInteger { get; set; }
        public PaymentTerms PaymentTerms
        {
            get => (PaymentTerms)PaymentTermsAsInteger;
            set => PaymentTermsAsInteger = (int)value;
        }

        [Column("TermsDueDate")]
        public int DueDateAsInteger { get; set; }
        public DueDate DueDate
        {
            get => (DueDate)DueDateAsInteger;
            set => DueDateAsInteger = (int)value;
        }

        [Column("TermsDueDays")]
        public int DueDays { get; set; }

        [Column("TermsTicketIsInvoice")]
        public bool TicketIsInvoice { get; set; }

        [Column("TermsDiscountDays")]
        public int DiscountDays { get; set; }

        [Column("TermsDiscountRate")]
        public float DiscountRate { get; set; }
        /// <summary>
        /// Shows the stored fraction as a percent, so a DiscountRate of 0.02 reads as 2.
        /// </summary>
        public float DiscountPercentage
        {
            get => DiscountRate * 100f;
            set
            {
                // Writing back the value already shown leaves the stored rate alone instead of
                // storing the result of a float divide-and-multiply round trip.
                if (value != DiscountPercentage)
                    DiscountRate = value / 100f;
            }
        }

        [Column("TermsImmDiscountRate")]
        public float ImmDiscountRate { get; set; }
        public float ImmDiscountPercentage
        {
            get => ImmDiscountRate * 100f;
            set
            {
                if (value != ImmDiscountPercentage)
                    ImmDiscountRate = value / 100f;
            }
        }

        [Column("TermsFinCharge")]
        public float FinCharge { get; set; }
        public float FinChargePercentage
        {
            get => FinCharge * 100f;
            set
            {
                if (value != FinChargePercentage)
                    FinCharge = value / 100f;
            }
        }

        [Column("TermsFinChargeDays")]
        public int FinChargeDays { get; set; }

        /// <summary>
        /// For a PaymentTerms of Invoice, with a rate of 0.02, 10 discount days,
        /// DaysFromTransaction and 30 due days, the result is "2.00% 10, Net 30". Any other
        /// PaymentTerms value returns its enum name.
        /// </summary>
        public string GetTermsText()
        {
            String theString = "";

            if (PaymentTerms == PaymentTerms.Invoice)
            {
                if (DiscountRate != 0 && DiscountDays != 0)
                    theString = String.Format("{0:F2}% {1}, ", DiscountRate * 100, DiscountDays);
                else
                    theString = "";

                // A DueDate outside these three cases adds no "Net" part, so the text is only the
                // discount prefix or empty.
                switch (DueDate)
                {
                    case DueDate.EndOfTheMonth:
                        theString += "Net End of Month";
                        break;
                    case DueDate.DayOfTheMonth:
                        Int32 i = DueDays % 10;
                        String[] dayEnding = new String[] { "th", "st", "nd", "rd" };
                        // 22 gives index 2, which produces "22nd". 12 and every other day from 11
                        // to 19 take "th". A last digit of 4 or more, as in 25, also takes "th".
                        if ((DueDays > 10 && DueDays < 20) || i >= 4)
                            i = 0;
                        theString += "Net " + DueDays + dayEnding[i] + " of the Month";
                        break;
                    case DueDate.DaysFromTransaction:
                        theString += "Net " + DueDays;
                        break;
                }
            }
            else
                theString = PaymentTerms.ToString();
            return theString;
        }
    }
}
