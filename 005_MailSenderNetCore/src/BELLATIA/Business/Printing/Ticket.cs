/*
 * Loads every sequence of one ticket through the DAO and builds a TicketItem for each, filled with
 * its transaction and the records it refers to. It then folds each item into running totals held
 * in this object's fields. TicketLoad drives the flow: per sequence it fetches the records, then
 * AddTicketItem computes the item's charge and tax parts and adds them to the totals and the item
 * list. Items flagged "V" stay in the list but add nothing to any total. Nothing in the class
 * resets the totals or the list, so a second TicketLoad on the same instance appends to both.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using BELLATIA.Common;
using BELLATIA.Common.Configuration;
using BELLATIA.Common.Helpers;
using IA6 = MailSender_NetCore.Printing.IA6Models;
using System.Net.Mail;

namespace BELLATIA.Business.Printing
{
    public class Ticket 
    {
        #region Constructors

        /// <summary>
        /// Index 0 of totalSalesTax holds the sum of each transaction's own Tax, and indexes 1 to 5
        /// hold the per-authority tax parts. baseCharge indexes 0 to 2 take the three rate parts;
        /// index 3 is not written here.
        /// </summary>
        public Ticket(MailSender_NetCore.Printing.PrintingDAO dao, MailSender_NetCore.Printing.PrintingINIPrefs prefs)
        {
            baseCharge = new decimal[4];
            totalSalesTax = new decimal[6];
            daoEngine = dao;
            iniPrefs = prefs;
        }

		#endregion

        #region Private Variables

        /// <summary>
        /// Every total below starts at zero and is only ever added to, once per non-void item, in
        /// AddTicketItem.
        /// </summary>
        private int totalItems;
        private decimal totalFreight;
        private decimal totalFreightPayable;
        private decimal totalFreightTax;
        private decimal[] totalSalesTax;
        private decimal totalAddedCharge;
        private decimal totalCharge;
        private decimal totalCredit;
        private decimal totalDiscountable;
        private decimal totalBaseCharge;
        private decimal[] baseCharge;

        // these values are copied from each item as the items are loaded
        private string checkNumber;
        private Int16 payMethod;
        private double totalYards;
        private double totalCount;
        private double totalWeight;

        private readonly MailSender_NetCore.Printing.PrintingDAO daoEngine;
        private readonly MailSender_NetCore.Printing.PrintingINIPrefs iniPrefs;

        #endregion

        #region Public Properties

        public int TotalItems
		{
			get { return totalItems; }
		}

		public decimal TotalFreight
		{
			get { return totalFreight; }
		}

		public decimal TotalFreightPayable
		{
			get { return totalFreightPayable; }
		}

		public decimal TotalFreightTax
		{
			get { return totalFreightTax; }
		}

		public decimal[] TotalSalesTax
		{
			get { return totalSalesTax; }
		}

		public decimal TotalAddedCharge
		{
			get { return totalAddedCharge; }
		}

		public decimal TotalCharge
		{
			get { return totalCharge; }
		}

        public decimal TotalCredit
        {
            get { return totalCredit; }
        }

		public decimal TotalDiscountable
		{
			get { return totalDiscountable; }
		}

		public decimal TotalBaseCharge
		{
			get { return totalBaseCharge; }
		}

		public decimal[] BaseCharge
		{
			get { return baseCharge; }
		}

        public string CheckNumber { get { return checkNumber; } }

        public Int16 PayMethod { get { return payMethod; } }

        public double TotalYards { get { return totalYards; } }

        public double TotalCount { get { return totalCount; } }

        public double TotalWeight { get { return totalWeight; } }
        
		/// <summary>
		/// Read-only wrapper over the list itself, so callers cannot add or remove items, but they
		/// can still change the items they get back.
		/// </summary>
		public ReadOnlyCollection<TicketItem> TicketItems
        {
			get { return ticketItems.AsReadOnly(); }
		}	

        #endregion

        #region Private Properties

		private List<TicketItem> ticketItems = new List<TicketItem>();

		#endregion

		#region Public Methods

		/// <summary>
		/// Returns the internal list itself rather than the read-only view, so changes made through
		/// the return value change this ticket's items.
		/// </summary>
		public List<TicketItem> TicketLoad(string ticketNumberGroup, int ticketNumber, char ticketflag)
		{
            foreach (byte sequence in daoEngine.GetSequence(ticketNumberGroup, ticketNumber, ticketflag))
			{
				var item = new TicketItem();

				item.Transaction = daoEngine.GetTransaction(ticketNumberGroup, ticketNumber, sequence, ticketflag);
				item.Notes = daoEngine.GetTicketNote(ticketNumberGroup, ticketNumber, sequence, ticketflag);
				// The looked-up account is dereferenced right away to read StandardTerms, and
				// AcctTerms is then dereferenced for PaymentTerms.
				item.Account = daoEngine.GetTicketAccount(item.Transaction.Acct);
				item.AcctTerms = item.Account.StandardTerms 
                    ? daoEngine.LoadStandardTerms()
                    : GetTermsFromAccount(item.Account);
				item.AcctCashOnly = item.AcctTerms.PaymentTerms == BELLATIA.Common.PaymentTerms.Cash;
				item.Hauler = daoEngine.GetHauler(item.Transaction.Hauler);
				item.Material = daoEngine.GetMaterial(item.Transaction.Matrl);
				item.Cat1 = daoEngine.GetTicketCategory1(item.Transaction.Cat1);
				item.Cat2 = daoEngine.GetTicketCategory2(item.Transaction.Cat2);
                item.Cat3 = daoEngine.GetTicketCategory3(item.Transaction.Cat3);
				item.Cat4 = daoEngine.GetTicketCategory4(item.Transaction.Cat4);
                item.Job = daoEngine.GetTicketJob(item.Transaction.Job);
                // JobItem is looked up only when the job was found; otherwise it stays null.
                if (item.Job != null)
                {
                    item.JobItem = daoEngine.GetJobItem(item.Transaction.Job, item.Transaction.Matrl);
                }
				item.Price = daoEngine.GetPrice(item.Transaction.Price);
				item.TaxCode = daoEngine.GetTaxCode(item.Transaction.TaxCode);
				// With no tax code, the null-conditional passes null to each GetTaxAuth call.
				item.TaxAuth1 = daoEngine.GetTaxAuth(item.TaxCode?.Auth1);
				item.TaxAuth2 = daoEngine.GetTaxAuth(item.TaxCode?.Auth2);
				item.TaxAuth3 = daoEngine.GetTaxAuth(item.TaxCode?.Auth3);
				item.TaxAuth4 = daoEngine.GetTaxAuth(item.TaxCode?.Auth4);
				item.TaxAuth5 = daoEngine.GetTaxAuth(item.TaxCode?.Auth5);
				item.Zone = daoEngine.GetZone(item.Transaction.Zone);
				item.Tare1 = daoEngine.GetTare1(item.Transaction.Hauler, item.Transaction.Tare1Num);
				item.Tare2 = daoEngine.GetTare2(item.Transaction.Hauler, item.Transaction.Tare2Num);
				item.Tare3 = daoEngine.GetTare3(item.Transaction.Hauler, item.Transaction.Tare3Num);
				item.UserIn = daoEngine.GetUser(item.Transaction.User);
				item.UserOut = daoEngine.GetUser(item.Transaction.UserOut);
				if (item.Tare1 != null)
				{
					item.TrkType = daoEngine.GetTruckType(item.Tare1.Type);
				}
                // The Reprint setter writes a bit into Transaction.ChargeNote, so it works only
                // after Transaction has been assigned above.
                item.Reprint = true;

				AddTicketItem(item);
			}

			return ticketItems;
		}

        /// <summary>
        /// Charge parts must be filled before CalculateTaxParts runs, because that method reads
        /// CurrentChargePart to build the tax parts.
        /// </summary>
        private void AddTicketItem(TicketItem ticketItem)
        {
            if (ticketItem.Transaction.Flag != "V")
            {
                totalItems++;
                totalCharge += ticketItem.Transaction.TotalCharge;

                // breakout charge into base charge parts
                var transaction = ticketItem.Transaction;
                var chgByLoad = new bool[] { transaction.ByLoad, transaction.ByLoad2, transaction.ByLoad3 };
                var chgRate = new float[] { transaction.Rate, transaction.Rate2, transaction.Rate3 };
                double wtAdj;
                // A nonzero conversion factor turns the weight into the converted unit, rounded to
                // the places configured for unit 2 when ConvUnit2Used is set, else unit 1.
                // Example: WeightAdj 10, ConvFactor 4 gives 2.5 before rounding.
                if (transaction.ConvFactor != 0)
                {
                    var convUnit = ticketItem.ConvUnit2Used ? 1 : 0;
                    wtAdj = Math.Round(transaction.WeightAdj / transaction.ConvFactor, iniPrefs.ConvUnitRoundPlaces[convUnit]);
                }
                else
                {
                    wtAdj = transaction.WeightAdj;
                }

                // With zero adjusted weight, every part is 0, even a by-load part. A by-load part
                // is the flat rate. Any other part is weight times rate, rounded to 2 places: 2.5
                // at a rate of 3 gives 7.50.
                for (var i = 0; i < 3; i++)
                {
                    if (wtAdj == 0)
                    {
                        ticketItem.CurrentChargePart[i] = 0;
                    }
                    else if (chgByLoad[i])
                    {
                        ticketItem.CurrentChargePart[i] = (decimal)chgRate[i];
                        ticketItem.TotalByLoad += ticketItem.CurrentChargePart[i];
                    }
                    else
                    {
                        var r = (decimal)chgRate[i];
                        var wt = (decimal)wtAdj;
                        ticketItem.CurrentChargePart[i] = decimal.Round(wt * r, 2);
                        ticketItem.TotalByQuantity += ticketItem.CurrentChargePart[i];
                    }

                    // totalBaseCharge sums all three parts of every item, so it equals the sum of
                    // baseCharge[0..2].
                    totalBaseCharge += ticketItem.CurrentChargePart[i];
                }

                baseCharge[0] += ticketItem.CurrentChargePart[0];
                baseCharge[1] += ticketItem.CurrentChargePart[1];
                baseCharge[2] += ticketItem.CurrentChargePart[2];
                totalAddedCharge += ticketItem.Transaction.AddCharge;
                totalFreight += ticketItem.Transaction.FreightCharge;
                totalFreightPayable += ticketItem.Transaction.FreightPayable;
                totalFreightTax += ticketItem.Transaction.FreightTax;
                totalSalesTax[0] += ticketItem.Transaction.Tax;

                // calc tax amounts
                ticketItem.CalculateTaxParts();

                // Tax part i goes to slot i + 1, leaving slot 0 for the transaction's own Tax.
                for (var i = 0; i < ticketItem.CurrentTaxPart.Length; i++)
                {
                    totalSalesTax[i + 1] += ticketItem.CurrentTaxPart[i];
                }

                // add credit
                totalCredit += ticketItem.Transaction.Credit;

                if (ticketItem.Transaction.Discountable)
                {
                    totalDiscountable += ticketItem.Transaction.TotalCharge;
                }

                // Overwritten by each non-void item, so the last such item's check number and pay
                // method are the ones kept.
                checkNumber = ticketItem.Transaction.CheckNo;
                payMethod = ticketItem.Transaction.PayMethod;

                // Uses the raw WeightAdj, not the converted wtAdj. Any unit type other than yard
                // or count counts as weight.
                if (ticketItem.Transaction.UOMType == UOM.UOMTypes.Yard)
                {
                    totalYards += ticketItem.Transaction.WeightAdj;
                }
                else if (ticketItem.Transaction.UOMType == UOM.UOMTypes.Count)
                {
                    totalCount += ticketItem.Transaction.WeightAdj;
                }
                else
                {
                    totalWeight += ticketItem.Transaction.WeightAdj;
                }
            }

            // add it to the list
            ticketItems.Add(ticketItem);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Built from the first item, voided or not, as "Site-TicketNumber". Returns null when no
        /// items have been loaded.
        /// </summary>
        public string GetTicketDescription()
        {
            if (ticketItems.Count > 0)
            {
                return $"{ticketItems[0].Transaction.Site}-{ticketItems[0].Transaction.TicketNumber}";
            }

            return null;
        }

        /// <summary>
        /// Copies the account's term fields into a new AccountTerms. The enum casts keep any number
        /// as-is, even one with no named member. A null account throws on the first field read.
        /// </summary>
        public static MailSender_NetCore.Printing.AccountTerms GetTermsFromAccount(IA6.Account account)
        {
            return new MailSender_NetCore.Printing.AccountTerms
            {
                PaymentTerms = (PaymentTerms)account.PaymentTerm,
                DueDate = (DueDate)account.DueDate,
                DueDays = account.DueDays,
                DiscountDays = account.DiscountDays,
                DiscountRate = account.DiscountRate,
                ImmDiscountRate = account.ImmDiscountRate,
                FinCharge = account.FinCharge,
                FinChargeDays = account.FinChargeDays,
                TicketIsInvoice = account.TicketIsInvoice
            };
        }

        #endregion
    }
}
