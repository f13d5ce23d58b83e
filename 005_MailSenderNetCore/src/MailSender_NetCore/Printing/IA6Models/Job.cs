/*
 * Plain data class for one job row, mapped column by column through Column attributes that mostly
 * carry the Job prefix. Besides text and date fields, it holds two parallel contact blocks, one
 * prefixed BT and one ST, each preceded by a UseAcct flag. It also holds Guid links to other
 * records. Only ID is marked as generated by the database; every other value has to be supplied by
 * whoever fills the object.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;


namespace MailSender_NetCore.Printing.IA6Models
{
    public class Job
    {
        [Column("JobNumber")]
        public string Number { get; set; }

        [Column("JobName")]
        public string Name { get; set; }

        [Column("JobPO")]
        public string PO { get; set; }

        [Column("JobRelease")]
        public string Release { get; set; }

        /// <summary>
        /// All job dates are nullable, so a job with no quote, order, expiry or ticket date reads
        /// as null rather than a default date.
        /// </summary>
        [Column("JobQuoteDate")]
        public DateTime? QuoteDate { get; set; }

        [Column("JobOrderDate")]
        public DateTime? OrderDate { get; set; }

        [Column("JobExpireDate")]
        public DateTime? ExpireDate { get; set; }

        [Column("JobFirstTicket")]
        public DateTime? FirstTicket { get; set; }

        [Column("JobLastTicket")]
        public DateTime? LastTicket { get; set; }

        /// <summary>
        /// Data1 to Data4 are free strings with no format enforced here.
        /// </summary>
        [Column("JobData1")]
        public string Data1 { get; set; }

        [Column("JobData2")]
        public string Data2 { get; set; }

        [Column("JobData3")]
        public string Data3 { get; set; }

        [Column("JobData4")]
        public string Data4 { get; set; }

        /// <summary>
        /// Direction is a raw short code with no enum attached.
        /// </summary>
        [Column("JobDirection")]
        public short Direction { get; set; }

        [Column("JobUserField1")]
        public string UserField1 { get; set; }

        [Column("JobUserField2")]
        public string UserField2 { get; set; }

        [Column("JobUserField3")]
        public string UserField3 { get; set; }

        [Column("JobUserField4")]
        public string UserField4 { get; set; }

        [Column("JobUserField5")]
        public string UserField5 { get; set; }

        [Column("JobInactive")]
        public bool Inactive { get; set; }

        [Column("JobStartDate")]
        public DateTime? StartDate { get; set; }

        [Column("JobUpdated")]
        public DateTime? Updated { get; set; }

        [Column("JobUseAcctBillTo")]
        public bool UseAcctBillTo { get; set; }

        /// <summary>
        /// The BT block holds company, contact, address, alt address, city, state, zip, phone, fax
        /// and email as separate strings; it follows the UseAcctBillTo flag.
        /// </summary>
        [Column("JobBTCompanyName")]
        public string BTCompanyName { get; set; }

        [Column("JobBTContactName")]
        public string BTContactName { get; set; }

        [Column("JobBTAddress")]
        public string BTAddress { get; set; }

        [Column("JobBTAltAddress")]
        public string BTAltAddress { get; set; }

        [Column("JobBTCity")]
        public string BTCity { get; set; }

        [Column("JobBTState")]
        public string BTState { get; set; }

        [Column("JobBTZip")]
        public string BTZip { get; set; }

        [Column("JobBTPhone")]
        public string BTPhone { get; set; }

        [Column("JobBTFax")]
        public string BTFax { get; set; }

        [Column("JobBTEmail")]
        public string BTEmail { get; set; }

        [Column("JobUseAcctShipTo")]
        public bool UseAcctShipTo { get; set; }

        /// <summary>
        /// The ST block repeats the BT block's shape field for field, under the ST prefix, and
        /// follows the UseAcctShipTo flag.
        /// </summary>
        [Column("JobSTCompanyName")]
        public string STCompanyName { get; set; }

        [Column("JobSTContactName")]
        public string STContactName { get; set; }

        [Column("JobSTAddress")]
        public string STAddress { get; set; }

        [Column("JobSTAltAddress")]
        public string STAltAddress { get; set; }

        [Column("JobSTCity")]
        public string STCity { get; set; }

        [Column("JobSTState")]
        public string STState { get; set; }

        [Column("JobSTZip")]
        public string STZip { get; set; }

        [Column("JobSTPhone")]
        public string STPhone { get; set; }

        [Column("JobSTFax")]
        public string STFax { get; set; }

        [Column("JobSTEmail")]
        public string STEmail { get; set; }

        [Column("JobSalesPerson")]
        public string SalesPerson { get; set; }

        [Column("JobNoReset")]
        public bool NoReset { get; set; }

        /// <summary>
        /// SyncGen maps to a column without the Job prefix, so its Column string must not be
        /// renamed to follow the pattern.
        /// </summary>
        [Column("SyncGen")]
        public int SyncGen { get; set; }

        /// <summary>
        /// Distance is a float, so it is single precision.
        /// </summary>
        [Column("JobDistance")]
        public float Distance { get; set; }
        
        /// <summary>
        /// Marked as database-generated identity, so a mapper that honors this attribute leaves the
        /// value to the database on insert instead of sending it.
        /// </summary>
        [Column("ID")]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public Guid ID { get; set; }

        /// <summary>
        /// AcctID, HaulerAcctID and PriceTableID are non-nullable Guids, so an unset link holds
        /// Guid.Empty rather than null.
        /// </summary>
        [Column("AcctID")]
        public Guid AcctID { get; set; }

        [Column("HaulerAcctID")]
        public Guid HaulerAcctID { get; set; }

        /// <summary>
        /// QuoteID and TaxCodeID are nullable, so a job with neither link stores null.
        /// </summary>
        [Column("QuoteID")]
        public Guid? QuoteID { get; set; }

        [Column("PriceTableID")]
        public Guid PriceTableID { get; set; }

        [Column("TaxCodeID")]
        public Guid? TaxCodeID { get; set; }
    }
}
