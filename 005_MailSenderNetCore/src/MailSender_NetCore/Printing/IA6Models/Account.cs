/*
 * Plain data class holding one account row, with no behavior: every property maps to a database
 * column through a Column attribute, so a mapper that honors those attributes fills it by column
 * name. Property names drop the Acct prefix while the column names keep it, so editing a Column
 * string changes which column is read even though the property name stays the same. Most columns
 * come in numbered sets of one to three for addresses, contacts, phones, faxes, emails and cells.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;


namespace MailSender_NetCore.Printing.IA6Models
{
    /// <summary>
    /// There is no constructor and no key attribute; until a value is set, each property holds its
    /// type's default (null, false or 0).
    /// </summary>
    public class Account
    {
        /// <summary>
        /// Number is a string, so account numbers keep leading zeros and any letters exactly as
        /// stored.
        /// </summary>
        [Column("AcctNumber")]
        public string Number { get; set; }

        /// <summary>
        /// Type is a raw short code with no enum attached, so stored values must match whatever the
        /// callers compare against.
        /// </summary>
        [Column("AcctType")]
        public short Type { get; set; }

        [Column("AcctInactive")]
        public bool Inactive { get; set; }

        [Column("AcctRevoked")]
        public bool Revoked { get; set; }

        [Column("AcctName")]
        public string Name { get; set; }

        [Column("AcctContactName1")]
        public string ContactName1 { get; set; }

        /// <summary>
        /// Each address set is a main line, an Alt line, city, state and zip; sets 1, 2 and 3
        /// repeat this shape, with the digit moved into the column name.
        /// </summary>
        [Column("AcctAddress1")]
        public string Address1 { get; set; }

        [Column("AcctAltAddress1")]
        public string AltAddress1 { get; set; }

        [Column("AcctCity1")]
        public string City1 { get; set; }

        [Column("AcctState1")]
        public string State1 { get; set; }

        [Column("AcctZip1")]
        public string Zip1 { get; set; }

        [Column("AcctAddress2")]
        public string Address2 { get; set; }

        [Column("AcctAltAddress2")]
        public string AltAddress2 { get; set; }

        [Column("AcctCity2")]
        public string City2 { get; set; }

        [Column("AcctState2")]
        public string State2 { get; set; }

        [Column("AcctZip2")]
        public string Zip2 { get; set; }

        [Column("AcctAddress3")]
        public string Address3 { get; set; }

        [Column("AcctAltAddress3")]
        public string AltAddress3 { get; set; }

        [Column("AcctCity3")]
        public string City3 { get; set; }

        [Column("AcctState3")]
        public string State3 { get; set; }

        [Column("AcctZip3")]
        public string Zip3 { get; set; }

        [Column("AcctPhone1")]
        public string Phone1 { get; set; }

        [Column("AcctFax1")]
        public string Fax1 { get; set; }

        [Column("AcctMessage")]
        public string Message { get; set; }

        /// <summary>
        /// The three display flags are separate bools, so any combination can be stored; they are
        /// independent of the MessageInvoice and MessageStatement text columns further down.
        /// </summary>
        [Column("AcctMsgDisplayWeigh")]
        public bool MsgDisplayWeigh { get; set; }

        [Column("AcctMsgDisplayInvoice")]
        public bool MsgDisplayInvoice { get; set; }

        [Column("AcctMsgDisplayStatement")]
        public bool MsgDisplayStatement { get; set; }

        [Column("AcctStandardTerms")]
        public bool StandardTerms { get; set; }

        /// <summary>
        /// Balance and limit amounts use decimal, which holds base-ten fractions exactly, while the
        /// tolerance and rate fields use float, which is single precision and can round a value
        /// such as 0.1.
        /// </summary>
        [Column("AcctCreditLimit")]
        public decimal CreditLimit { get; set; }

        [Column("AcctCreditWarn")]
        public bool CreditWarn { get; set; }

        [Column("AcctCreditTol")]
        public float CreditTol { get; set; }

        [Column("AcctPaymentTerm")]
        public short PaymentTerm { get; set; }

        /// <summary>
        /// DueDate is a short number here, not a DateTime.
        /// </summary>
        [Column("AcctDueDate")]
        public short DueDate { get; set; }

        [Column("AcctDueDays")]
        public short DueDays { get; set; }

        [Column("AcctTicketIsInvoice")]
        public bool TicketIsInvoice { get; set; }

        [Column("AcctDiscountDays")]
        public short DiscountDays { get; set; }

        [Column("AcctDiscountRate")]
        public float DiscountRate { get; set; }

        [Column("AcctFinCharge")]
        public float FinCharge { get; set; }

        [Column("AcctFinChargeDays")]
        public short FinChargeDays { get; set; }

        [Column("AcctFinChargeExempt")]
        public bool FinChargeExempt { get; set; }

        [Column("AcctFreightExempt")]
        public bool FreightExempt { get; set; }

        [Column("AcctFreightTaxExempt")]
        public bool FreightTaxExempt { get; set; }

        [Column("AcctCurrentBal")]
        public decimal CurrentBal { get; set; }

        [Column("AcctCurPayBal")]
        public decimal CurPayBal { get; set; }

        [Column("AcctInvoiceGroup")]
        public short InvoiceGroup { get; set; }

        [Column("AcctStatementGroup")]
        public short StatementGroup { get; set; }

        [Column("AcctPrefTicket")]
        public string PrefTicket { get; set; }

        [Column("AcctPrefJTicket")]
        public string PrefJTicket { get; set; }

        [Column("AcctShareFreight")]
        public bool ShareFreight { get; set; }

       /// <summary>
       /// Selected is an int rather than a bool like the other flags, so it can hold values other
       /// than 0 and 1.
       /// </summary>
       [Column("AcctSelected")]
        public int Selected { get; set; }

        [Column("AcctUserField1")]
        public string UserField1 { get; set; }

        [Column("AcctUserField2")]
        public string UserField2 { get; set; }

        [Column("AcctUserField3")]
        public string UserField3 { get; set; }

        [Column("AcctUserField4")]
        public string UserField4 { get; set; }

        [Column("AcctUserField5")]
        public string UserField5 { get; set; }

        /// <summary>
        /// These five columns use the Haul prefix instead of Acct, so their Column strings differ
        /// in shape from the rest of the class.
        /// </summary>
        [Column("HaulUserField1")]
        public string HaulUserField1 { get; set; }

        [Column("HaulUserField2")]
        public string HaulUserField2 { get; set; }

        [Column("HaulUserField3")]
        public string HaulUserField3 { get; set; }

        [Column("HaulUserField4")]
        public string HaulUserField4 { get; set; }

        [Column("HaulUserField5")]
        public string HaulUserField5 { get; set; }

        /// <summary>
        /// The second and third contact, phone, fax and email sets sit here, apart from the first
        /// set above; the columns still pair with the first set by digit.
        /// </summary>
        [Column("AcctContactName2")]
        public string ContactName2 { get; set; }

        [Column("AcctContactName3")]
        public string ContactName3 { get; set; }

        [Column("AcctPhone2")]
        public string Phone2 { get; set; }

        [Column("AcctPhone3")]
        public string Phone3 { get; set; }

        [Column("AcctFax2")]
        public string Fax2 { get; set; }

        [Column("AcctFax3")]
        public string Fax3 { get; set; }

        [Column("AcctEmail1")]
        public string Email1 { get; set; }

        [Column("AcctEmail2")]
        public string Email2 { get; set; }

        [Column("AcctEmail3")]
        public string Email3 { get; set; }

        [Column("AcctMessageInvoice")]
        public string MessageInvoice { get; set; }

        [Column("AcctMessageStatement")]
        public string MessageStatement { get; set; }


        [Column("AcctImmDiscountRate")]
        public float ImmDiscountRate { get; set; }

        /// <summary>
        /// Updated is nullable, so a row with no value reads as null instead of a default date.
        /// </summary>
        [Column("AcctUpdated")]
        public DateTime? Updated { get; set; }

        [Column("AcctCell1")]
        public string Cell1 { get; set; }

        [Column("AcctCell2")]
        public string Cell2 { get; set; }

        [Column("AcctCell3")]
        public string Cell3 { get; set; }
    }
}
