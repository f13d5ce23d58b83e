/*
 * Holds one line of a ticket: its transaction, the records looked up for it, three base charge
 * parts and five tax parts. Ticket writes CurrentChargePart and then calls CalculateTaxParts,
 * which builds the tax parts from those charge parts, the TaxAuth1 to TaxAuth5 properties and
 * Transaction.AddCharge and Tax. The boolean flag properties at the end read and write single bits
 * of Transaction.ChargeNote, so Transaction must be set before any of them is used. Both part
 * arrays are fixed in size and returned directly, so callers fill them in place.
 */
using System.Net.Mail;
using BELLATIA.Common;
using BELLATIA.Common.Helpers;
using IA6 = MailSender_NetCore.Printing.IA6Models;

namespace BELLATIA.Business.Printing
{
	public class TicketItem 
	{
        #region Constructors

        public TicketItem()
        {
            Initialize();
        }

        #endregion

		#region Private Variables

		private IA6.Transaction transaction;
		private IA6.Account account;
		private IA6.Account hauler;
		private IA6.Job job;
		private IA6.JobItem jobItem;
		private IA6.Material material;
		private IA6.Price price;
		private IA6.Zone zone;
		private IA6.Category1 cat1;
		private IA6.Category2 cat2;
		private IA6.Category3 cat3;
		private IA6.Category4 cat4;
		private IA6.User userIn;
		private IA6.User userOut;
		private IA6.TaxCode taxCode;
		private IA6.Note notes;

		private IA6.Tare1 tare1;
		private IA6.Tare2 tare2;
		private IA6.Tare3 tare3;

		private IA6.TruckType trkType;

		/// <summary>
		/// One tax slot per TaxAuth1 to TaxAuth5 and one charge slot per rate. The array references
		/// never change, but their contents are written through the public properties.
		/// </summary>
		private readonly decimal[] currentTaxPart = new decimal[5];
		private readonly decimal[] currentChargePart = new decimal[3];

		#endregion

		#region Private Methods

		private void Initialize()
		{
		}

		#endregion

		#region Public Members

		/// <summary>
		/// Computes one tax per authority, then moves the difference between their sum and
		/// Transaction.Tax onto the largest part, so the parts add up to the recorded tax. Example:
		/// parts 0.33, 0.33, 0, 0, 0 with Tax 0.67 give a delta of -0.01. Index 0 wins the tie,
		/// because only a strictly larger part replaces it, and becomes 0.34.
		/// </summary>
		public void CalculateTaxParts()
		{
            currentTaxPart[0] = ComputeTaxableAmount(TaxAuth1);
            currentTaxPart[1] = ComputeTaxableAmount(TaxAuth2);
            currentTaxPart[2] = ComputeTaxableAmount(TaxAuth3);
			currentTaxPart[3] = ComputeTaxableAmount(TaxAuth4);
			currentTaxPart[4] = ComputeTaxableAmount(TaxAuth5);
			var taxSum = 0M;

			for (byte i = 0; i < 5; i++)
			{
				taxSum += currentTaxPart[i];
			}

			var delta = taxSum - Transaction.Tax;

			if (delta != decimal.Zero)
			{
				// remove delta from the largest tax part
				var refAuth = 0;

				for (byte i = 1; i < 5; i++)
				{
					if (currentTaxPart[i] > currentTaxPart[refAuth])
					{
						refAuth = i;
					}
				}

				// When no part is above zero, nothing is adjusted and the parts keep a sum that
				// differs from Tax.
				if (currentTaxPart[refAuth] > decimal.Zero)
				{
					currentTaxPart[refAuth] -= delta;
				}
			}
		}

		/// <summary>
		/// Returns the tax itself, not the base: the sum of the charge parts and added charge this
		/// authority applies to, times its rate, rounded to 0.01. A null authority yields 0.
		/// Example: parts 10 and 5 applied at rate 0.07 give 1.05.
		/// </summary>
		private decimal ComputeTaxableAmount(IA6.TaxAuth auth)
		{
			if (auth == null)
			{
				return decimal.Zero;
			}

			var tax = 0M;

			if (auth.ApplyRate1)
			{
				tax += currentChargePart[0];
			}

			if (auth.ApplyRate2)
			{
				tax += currentChargePart[1];
			}

			if (auth.ApplyRate3)
			{
				tax += currentChargePart[2];
			}

			if (auth.ApplyAddedChg)
			{
				tax += Transaction.AddCharge;
			}

            return Rounding.RoundMoney(tax * (decimal)auth.Rate, 0.01M, RoundingType.Auto);
		}

		#endregion

		#region Public Properties

		public decimal[] CurrentTaxPart
		{
			get { return currentTaxPart; }
		}

		public decimal[] CurrentChargePart
		{
			get { return currentChargePart; }
		}

		public IA6.Transaction Transaction
		{
			get { return transaction; }
			set { transaction = value; }
		}

		public IA6.Account Account
		{
			get { return account; }
			set { account = value; }
		}

		public IA6.Account Hauler
		{
			get { return hauler; }
			set { hauler = value; }
		}

		public MailSender_NetCore.Printing.AccountTerms AcctTerms { get; set; }

		public IA6.Job Job
		{
			get { return job; }
			set { job = value; }
		}

		public IA6.JobItem JobItem
		{
			get { return jobItem; }
			set { jobItem = value; }
		}

		public IA6.Material Material
		{
			get { return material; }
			set { material = value; }
		}

		public IA6.Price Price
		{
			get { return price; }
			set { price = value; }
		}

		public IA6.Zone Zone
		{
			get { return zone; }
			set { zone = value; }
		}

		public IA6.Category1 Cat1
		{
			get { return cat1; }
			set { cat1 = value; }
		}

		public IA6.Category2 Cat2
		{
			get { return cat2; }
			set { cat2 = value; }
		}

		public IA6.Category3 Cat3
		{
			get { return cat3; }
			set { cat3 = value; }
		}

		public IA6.Category4 Cat4
		{
			get { return cat4; }
			set { cat4 = value; }
		}

		public IA6.User UserIn
		{
			get { return userIn; }
			set { userIn = value; }
		}

		public IA6.User UserOut
		{
			get { return userOut; }
			set { userOut = value; }
		}

		public IA6.TaxCode TaxCode
		{
			get { return taxCode; }
			set { taxCode = value; }
		}

		public IA6.TaxAuth TaxAuth1 { get; set; }

		public IA6.TaxAuth TaxAuth2 { get; set; }

		public IA6.TaxAuth TaxAuth3 { get; set; }

		public IA6.TaxAuth TaxAuth4 { get; set; }

		public IA6.TaxAuth TaxAuth5 { get; set; }

		public IA6.Note Notes
		{
			get { return notes; }
			set { notes = value; }
		}

		public IA6.Tare1 Tare1
		{
			get { return tare1; }
			set { tare1 = value; }
		}

		public IA6.Tare2 Tare2
		{
			get { return tare2; }
			set { tare2 = value; }
		}

		public IA6.Tare3 Tare3
		{
			get { return tare3; }
			set { tare3 = value; }
		}

		/// <summary>
		/// Ticket.AddTicketItem adds to these with +=, so running the same item through it twice
		/// doubles them.
		/// </summary>
		public decimal TotalByLoad { get; set; }

		public decimal TotalByQuantity { get; set; }

		public IA6.TruckType TrkType
		{
			get { return trkType; }
			set { trkType = value; }
		}

		public string LoadoutLane { get; private set; }

		public bool AcctCashOnly { get; set; }

		#endregion

		#region TransChargeNote Properties

        /// <summary>
        /// Each flag property maps to one bit of Transaction.ChargeNote. The setter ORs the bit in
        /// or ANDs with its complement, leaving the other bits unchanged. Example: ChargeNote
        /// 0x0011 reads MinCharge and Reprint as true; setting Reprint false leaves 0x0001.
        /// </summary>
        public bool MinCharge {
            get {return ((Transaction.ChargeNote & 0x0001) != 0);}
            set {if (value){Transaction.ChargeNote |= 0x0001;} else{Transaction.ChargeNote &= ~0x0001;}}
        }

        public bool WeighInRecalled {
            get {return ((Transaction.ChargeNote & 0x0002) != 0);}
            set {if (value) {Transaction.ChargeNote |= 0x0002;} else {Transaction.ChargeNote &= ~0x0002;}}
        }

        public bool WeighInKeyed {
            get{ return ((Transaction.ChargeNote & 0x0004) != 0);}
            set {if (value) {Transaction.ChargeNote |= 0x0004;} else {Transaction.ChargeNote &= ~0x0004;}}
        }

        public bool Edited {
            get {return((Transaction.ChargeNote & 0x0008) != 0);}
            set{if (value) {Transaction.ChargeNote |= 0x0008;} else {Transaction.ChargeNote &= ~0x0008;}}
        }

        /// <summary>
        /// TicketLoad sets this on every item it loads.
        /// </summary>
        public bool Reprint {
            get {return ((Transaction.ChargeNote & 0x0010) != 0);}
            set { if (value) {Transaction.ChargeNote |= 0x0010;} else {Transaction.ChargeNote &= ~0x0010;}}
        }

        public bool Import {
            get {return ((Transaction.ChargeNote & 0x0020) != 0);}
            set {if (value) {Transaction.ChargeNote |= 0x0020;} else {Transaction.ChargeNote &= ~0x0020;}}
        }

        public bool ImportChange {
            get {return ((Transaction.ChargeNote & 0x0040) != 0);}
            set {if (value) {Transaction.ChargeNote |= 0x0040;} else {Transaction.ChargeNote &= ~0x0040;}}
        }

        public bool WeighOutRecalled {
            get {return ((Transaction.ChargeNote & 0x0080) != 0);}
            set {if (value) {Transaction.ChargeNote |= 0x0080;} else {Transaction.ChargeNote &= ~0x0080;}}
        }

        public bool WeighOutKeyed {
            get {return ((Transaction.ChargeNote & 0x0100) != 0);}
            set {if (value) {Transaction.ChargeNote |= 0x0100;} else {Transaction.ChargeNote &= ~0x0100;}}
        }

        public bool WeighInScale2 {
            get {return ((Transaction.ChargeNote & 0x0200) != 0);}
            set {if (value) {Transaction.ChargeNote |= 0x0200;} else {Transaction.ChargeNote &= ~0x0200;}}
        }

        public bool WeighOutScale2 {
            get {return ((Transaction.ChargeNote & 0x0400) != 0);}
            set {if (value) {Transaction.ChargeNote |= 0x0400;} else {Transaction.ChargeNote &= ~0x0400;}}
        }

        public bool OverWeight {
            get {return ((Transaction.ChargeNote & 0x0800) != 0);}
            set {if (value) {Transaction.ChargeNote |= 0x0800;} else {Transaction.ChargeNote &= ~0x0800;}}
        }

        public bool WeighInUnattended {
            get {return ((Transaction.ChargeNote & 0x1000) != 0);}
            set {if (value) {Transaction.ChargeNote |= 0x1000;} else {Transaction.ChargeNote &= ~0x1000;}}
        }

        public bool WeighOutUnattended {
            get {return ((Transaction.ChargeNote & 0x2000) != 0);}
            set {if (value) {Transaction.ChargeNote |= 0x2000;} else {Transaction.ChargeNote &= ~0x2000;}}
        }

        /// <summary>
        /// Ticket reads this to choose the rounding places for the converted weight: index 1 when
        /// set, index 0 when clear.
        /// </summary>
        public bool ConvUnit2Used {
            get{return ((Transaction.ChargeNote & 0x4000) != 0);}
            set{if (value) {Transaction.ChargeNote |= 0x4000;} else {Transaction.ChargeNote &= ~0x4000;}}
        }

        #endregion
    }
}
