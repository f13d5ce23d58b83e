/*
 * Checks how Ticket loads a ticket and prices its items from the database that Database.Reset
 * prepares, then checks smaller value types on their own: the text of account terms, which ticket
 * format is chosen, how Transaction encodes unit and direction, and the charge-note bit flags.
 * Every loaded ticket comes from site "A", with a number and a flag character, and the totals are
 * compared with fixed figures from that data.
 */
using System.Linq;
using BELLATIA.Business.Printing;
using BELLATIA.Common;
using BELLATIA.Common.Configuration;
using MailSender_NetCore.Printing;
using MailSender_NetCore.Printing.IA6Models;
using Xunit;

namespace MailSender.Tests
{
	public class TicketTests
	{
		/// <summary>
		/// xUnit makes a new instance of the class for each test, so Database.Reset runs again
		/// before every test and no test sees changes from another.
		/// </summary>
		private readonly PrintingDAO dao = Database.Reset();

		private Ticket Load(int number, char flag)
		{
			// The preferences are read through the same DAO as the ticket, so an item with
			// standard terms takes its terms from that database's preferences row.
			var ticket = new Ticket(dao, PrintingINIPrefs.LoadFromInteractSettings(dao));
			// The "A" passed here comes back as the prefix of GetTicketDescription, as in
			// "A-1042".
			ticket.TicketLoad("A", number, flag);
			return ticket;
		}

		[Fact]
		public void ATicketLoadsEveryItemWithItsRowsAndTotals()
		{
			var ticket = Load(1042, 'T');

			Assert.Equal(3, ticket.TicketItems.Count);
			// TotalItems counts only the lines that enter the totals, not the length of
			// TicketItems; in the void test below, one loaded line gives zero.
			Assert.Equal(3, ticket.TotalItems);
			var taxed = ticket.TicketItems[0];
			Assert.Equal("Acme Paving", taxed.Account.Name);
			Assert.Equal("Fast Haulers", taxed.Hauler.Name);
			Assert.Equal("Blue truck", taxed.Tare1.Description);
			Assert.Equal("Tri-axle", taxed.TrkType.Description);
			Assert.Equal("Gravel 3/4", taxed.Material.Description);
			Assert.Equal("Pat Scale", taxed.UserIn.Name);
			Assert.Equal("Deliver to gate 2", taxed.Notes.GetNote(2));
			Assert.Equal("State", taxed.TaxAuth1.Description);
			Assert.True(taxed.Reprint);
			Assert.Equal("2.00% 10, Net 22nd of the Month", taxed.AcctTerms.GetTermsText());
			Assert.False(taxed.AcctCashOnly);

			// 40000 lb over a factor of 2000 is 20 at 12.00; the state's 6.25% and the city's 1% on it
			// and the 5.00 added charge make 15.00 and 2.45, and the cent missing from the stored
			// 17.46 goes on the largest part.
			Assert.Equal(new[] { 240.00M, 0M, 0M }, taxed.CurrentChargePart);
			Assert.Equal(new[] { 15.01M, 2.45M, 0M, 0M, 0M }, taxed.CurrentTaxPart);
			// However the split rounds, the parts must add back exactly to the stored tax.
			Assert.Equal(taxed.Transaction.Tax, taxed.CurrentTaxPart.Sum());

			// Standard terms are the preferences row: cash. By load 50.00, and 30123 over 2000 rounded
			// to the one place of the converted unit, 15.1, at 2.00.
			var standard = ticket.TicketItems[1];
			Assert.True(standard.AcctCashOnly);
			Assert.Equal("Cash", standard.AcctTerms.GetTermsText());
			// Element 0 of CurrentChargePart is the by-load charge and element 1 is the
			// by-quantity charge, matching TotalByLoad and TotalByQuantity.
			Assert.Equal(new[] { 50.00M, 30.20M, 0M }, standard.CurrentChargePart);
			Assert.Equal(50.00M, standard.TotalByLoad);
			Assert.Equal(30.20M, standard.TotalByQuantity);
			// A missing hauler or truck type is null, not an empty object.
			Assert.Null(standard.Hauler);
			Assert.Null(standard.TrkType);

			Assert.Equal(366.66M, ticket.TotalCharge);
			Assert.Equal(344.20M, ticket.TotalBaseCharge);
			// The parts add up to TotalBaseCharge: 314.00 + 30.20 = 344.20.
			Assert.Equal(new[] { 314.00M, 30.20M, 0M, 0M }, ticket.BaseCharge);
			// Element 0 is the whole tax, 17.46, and the elements after it are the per-authority
			// parts, 15.01 + 2.45.
			Assert.Equal(new[] { 17.46M, 15.01M, 2.45M, 0M, 0M, 0M }, ticket.TotalSalesTax);
			Assert.Equal(5.00M, ticket.TotalAddedCharge);
			Assert.Equal(10.00M, ticket.TotalFreight);
			Assert.Equal(1.50M, ticket.TotalCredit);
			Assert.Equal(262.46M, ticket.TotalDiscountable);
			Assert.Equal(40000, ticket.TotalWeight);
			Assert.Equal(30123, ticket.TotalYards);
			Assert.Equal(12, ticket.TotalCount);
			Assert.Null(ticket.CheckNumber);
			Assert.Equal("A-1042", ticket.GetTicketDescription());
		}

		[Fact]
		public void AVoidTicketKeepsItsLinesOutOfTheTotals()
		{
			var ticket = Load(1043, 'V');

			Assert.Single(ticket.TicketItems);
			Assert.Equal(0, ticket.TotalItems);
			Assert.Equal(0M, ticket.TotalCharge);
			Assert.Equal(0, ticket.TotalWeight);
			// The flag decides which lines are loaded: the same number with 'T' finds none. An
			// unknown number gives a null description.
			Assert.Empty(Load(1043, 'T').TicketItems);
			Assert.Null(Load(9999, 'T').GetTicketDescription());
		}

		/// <summary>
		/// Terms 0 is cash and 1 is credit. Due date 0 is end of month, 1 is a day of the month and
		/// 2 is a count of net days. 13 gets "th" and 23 gets "rd". Discount days with a zero rate
		/// show no discount, and 0.015 prints as "1.50%".
		/// </summary>
		[Theory]
		[InlineData(0, 0, 0, 0, 0f, "Cash")]
		[InlineData(1, 0, 0, 0, 0f, "Net End of Month")]
		[InlineData(1, 1, 1, 0, 0f, "Net 1st of the Month")]
		[InlineData(1, 1, 13, 0, 0f, "Net 13th of the Month")]
		[InlineData(1, 1, 23, 5, 0f, "Net 23rd of the Month")]
		[InlineData(1, 2, 30, 10, 0.015f, "1.50% 10, Net 30")]
		public void TermsTextFollowsTheTerms(int terms, int dueDate, int dueDays, int discountDays, float discountRate, string expected)
		{
			var accountTerms = new AccountTerms { PaymentTerms = (PaymentTerms)terms, DueDate = (DueDate)dueDate, DueDays = dueDays, DiscountDays = discountDays, DiscountRate = discountRate };
			Assert.Equal(expected, accountTerms.GetTermsText());
		}

		[Fact]
		public void TheTicketFormatIsTheTrucksThenItsTypesThenTheCustomersThenTheSystems()
		{
			var truck = new Tare1 { PrefTicket = "Truck.fmt" };
			var type = new TruckType { PrefTicket = "Type.fmt" };
			var customer = new Account { PrefTicket = "Customer.fmt" };

			// Each null choice, or a choice with no PrefTicket such as new Tare1(), passes to the
			// next one: truck, then truck type, then account, then the system default.
			Assert.Equal("Truck.fmt", TicketMethods.ChooseTicketType(truck, type, customer, "Std.fmt"));
			Assert.Equal("Type.fmt", TicketMethods.ChooseTicketType(new Tare1(), type, customer, "Std.fmt"));
			Assert.Equal("Customer.fmt", TicketMethods.ChooseTicketType(null, null, customer, "Std.fmt"));
			Assert.Equal("Std.fmt", TicketMethods.ChooseTicketType(null, null, new Account(), "Std.fmt"));
		}

		[Fact]
		public void ATransactionKeepsItsUnitDirectionAndAmounts()
		{
			// BaseUOM is static, so this setting lasts for every test that runs after this one in
			// the same process.
			UOM.BaseUOM = UOM.Units[(int)UOM.UOMTypes.Pounds];
			// Uom holds the unit as its absolute value and the direction as its sign. -5 reads as
			// Tons going backwards; setting Yards gives -2, keeping the sign; setting Forwards
			// gives 2.
			var transaction = new Transaction { Uom = -5, BaseUom = 1, WeightNet = 4000 };
			Assert.Equal(UOM.UOMTypes.Tons, transaction.UOMType);
			Assert.Equal(Direction.Backwards, transaction.Direction);
			transaction.UOMType = UOM.UOMTypes.Yards;
			Assert.Equal(-2, transaction.Uom);
			transaction.Direction = Direction.Forwards;
			Assert.Equal(2, transaction.Uom);

			var weighed = new Transaction { BaseUom = 2 };
			// 2 tons is stored as 4000 pounds and converted to the kilograms of BaseUom 2. A unit
			// of volume throws the plain System.Exception, since Assert.Throws needs that exact
			// type.
			weighed.WeightInAmount = new Amount(2, UOM.UOMTypes.Tons);
			Assert.Equal(UOM.UOMTypes.Pounds, weighed.UOMType);
			Assert.Equal(UOM.UOMTypes.Kilograms, weighed.BaseUOMType);
			Assert.Equal(4000 / Amount.KilogramPoundConversion, weighed.WeightIn, 6);
			Assert.Throws<System.Exception>(() => weighed.WeightOutAmount = new Amount(3, UOM.UOMTypes.Yards));

			var paid = new Transaction { TotalCharge = 120, AddCharge = 5, FreightCharge = 10, Tax = 4, FreightTax = 1 };
			// 120 − 5 added − 10 freight − 4 tax − 1 freight tax = 100.
			Assert.Equal(100M, paid.BaseCharge);
#pragma warning disable 618
			paid.RcvPayEnum = RcvPay.Pay;
			Assert.Equal("P", paid.RcvPay);
			// A string the enum doesn't know, "X", reads as Receive.
			Assert.Equal(RcvPay.Receive, new Transaction { RcvPay = "X" }.RcvPayEnum);
#pragma warning restore 618
			paid.FlagEnum = Flag.Void;
			Assert.Equal("V", paid.Flag);
		}

		[Fact]
		public void ChargeNoteFlagsAreOneBitEach()
		{
			var item = new TicketItem { Transaction = new Transaction() };
			item.MinCharge = true;
			item.OverWeight = true;
			item.ConvUnit2Used = true;
			// Each setter sets its own bit in Transaction.ChargeNote, so these three give 0x4801
			// together. Clearing one of them below leaves the others as they are.
			Assert.Equal(0x0001 | 0x0800 | 0x4000, (int)item.Transaction.ChargeNote);
			item.OverWeight = false;
			Assert.True(item.MinCharge);
			Assert.False(item.OverWeight);
			Assert.False(item.Edited);
		}
	}
}
