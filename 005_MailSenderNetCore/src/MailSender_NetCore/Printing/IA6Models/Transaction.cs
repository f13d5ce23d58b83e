/*
 * Maps one transaction row onto properties through Column attributes, and adds NotMapped
 * properties that show the raw columns as typed values. The Uom column carries two things: its
 * absolute value is the unit and its sign is the direction. UOMType and Direction each rewrite Uom
 * while keeping the other part. The weight Amount properties convert between Amount values and the
 * stored doubles. Weights are stored in the base unit (pounds or kilograms) when the transaction
 * unit is a weight, and in the transaction unit otherwise. Assigning an Amount on a transaction
 * with no unit first adopts that Amount's unit, so the first assignment decides which units later
 * ones must match.
 */
using System;
using BELLATIA.Common;
using BELLATIA.Common.Configuration;
using System.ComponentModel.DataAnnotations.Schema;

namespace MailSender_NetCore.Printing.IA6Models
{
	public class Transaction
	{
		[Column("TransSite")] public string Site { get; set; }
		[Column("TransFlag")] public string Flag { get; set; }
		[Column("TransTicketNumber")] public int TicketNumber { get; set; }
		[Column("TransSeqNumber")] public byte SeqNumber { get; set; }
		[Column("TransPermit")] public string Permit { get; set; }
		[Column("TransTare1Num")] public string Tare1Num { get; set; }
		[Column("TransTare2Num")] public string Tare2Num { get; set; }
		[Column("TransTare3Num")] public string Tare3Num { get; set; }
		[Column("TransDate")] public DateTime? Date { get; set; }
		[Column("TransDateOut")] public DateTime? DateOut { get; set; }
		[Column("TransDateEdit")] public DateTime? DateEdit { get; set; }
		[Column("TransWeightIn")] public double WeightIn { get; set; }
		[Column("TransWeightOut")] public double WeightOut { get; set; }
		[Column("TransWeightNet")] public double WeightNet { get; set; }
		[Column("TransWeightAdj")] public double WeightAdj { get; set; }
		[Column("TransAdj1")] public float Adj1 { get; set; }
		[Column("TransAdj2")] public float Adj2 { get; set; }

		[Column("TransBaseUom")] public byte BaseUom { get; set; }
		[Column("TransUom")] public short Uom { get; set; }

		[NotMapped]
		public UOM.UOMTypes UOMType
		{
			// Math.Abs drops the sign, so a Uom of -3 and a Uom of 3 both read as unit 3.
			get { return (UOM.UOMTypes)Math.Abs(Uom); }
			set
			{
				// Direction is read from the old Uom before it is overwritten, which keeps the
				// sign. For example, Uom -3 set to unit 5 becomes -5.
				var storedUom = (short)value;

				if (Direction == Direction.Backwards) // Reverse?
					storedUom = (short)-storedUom;

				Uom = storedUom;
			}
		}

		[NotMapped]
		public Direction Direction
		{
			get { return Uom < 0 ? Direction.Backwards : Direction.Forwards; }
			set
			{
				// The setter keeps the magnitude and applies only the sign, so Uom 4 set Backwards
				// becomes -4. A Uom of 0 cannot hold Backwards, because -0 is 0, and it reads back
				// as Forwards.
				short storedUom = Math.Abs(Uom);

				if (value == Direction.Backwards) // Reverse?
					storedUom = (short)-storedUom;

				Uom = storedUom;
			}
		}
		[Column("TransFreightDist")] public float FreightDist { get; set; }
		[Column("TransTotalCharge")] public decimal TotalCharge { get; set; }
		[Column("TransFreightCharge")] public decimal FreightCharge { get; set; }
		[Column("TransFreightPayable")] public decimal FreightPayable { get; set; }
		[Column("TransAddCharge")] public decimal AddCharge { get; set; }
		[Column("TransTax")] public decimal Tax { get; set; }
		[Column("TransFreightTax")] public decimal FreightTax { get; set; }
		[Column("TransCredit")] public decimal Credit { get; set; }
		[Column("TransCheckNo")] public string CheckNo { get; set; }
		[NotMapped, Obsolete]
		public RcvPay RcvPayEnum { get {
			// Only "P" maps to Pay. "R", null and any other text all map to Receive.
			switch(RcvPay) {
				case "R": return BELLATIA.Common.RcvPay.Receive;
				case "P": return BELLATIA.Common.RcvPay.Pay;
				default: return BELLATIA.Common.RcvPay.Receive;
			}
		} set { RcvPay = Enums.AsString(value); } }

		[NotMapped]
		public Flag FlagEnum
		{
			// The enum value is the character code of the first character of Flag, and a null or
			// empty Flag reads as 0. The setter reverses this: 0 stores null and any other value
			// stores a one-character string.
			get { return String.IsNullOrEmpty(Flag) ? (Flag)0 : (Flag)(int)Flag[0]; }
			set { Flag = (value == 0) ? null : ((char)value).ToString(); }
		}

		[Column("TransPayMethod")]
		public short PayMethod { get; set; }

		[NotMapped]
		public PaymentMethod PaymentMethod
		{
			// The stored number is cast directly, with no check that it is a defined
			// PaymentMethod.
			get { return (PaymentMethod)PayMethod; }
			set { PayMethod = (short)value; }
		}

		[Column("TransInvoiceNo")] public int InvoiceNo { get; set; }
		[Column("TransInvoiced")] public bool Invoiced { get; set; }
		[Column("TransStatementNo")] public int StatementNo { get; set; }
		[Column("TransBilled")] public bool Billed { get; set; }
		[Column("TransChargeNote")] public short ChargeNote { get; set; }
		[Column("TransRcvPay"), Obsolete("Use RcvPayEnum instead")]
		public string RcvPay { get; set; }
		[Column("TransRate")] public float Rate { get; set; }
		[Column("TransRate2")] public float Rate2 { get; set; }
		[Column("TransRate3")] public float Rate3 { get; set; }
		[Column("TransFreightRate")] public float FreightRate { get; set; }
		[Column("TransFreightPayRate")] public float FreightPayRate { get; set; }
		[Column("TransByLoad")] public bool ByLoad { get; set; }
		[Column("TransByLoad2")] public bool ByLoad2 { get; set; }
		[Column("TransByLoad3")] public bool ByLoad3 { get; set; }
		[Column("TransByLoadFreight")] public bool ByLoadFreight { get; set; }
		[Column("TransByLoadFreightPay")] public bool ByLoadFreightPay { get; set; }
		[Column("TransChangeDue")] public decimal ChangeDue { get; set; }
		[Column("TransConvFactor")] public double ConvFactor { get; set; }
		[Column("TransDiscountApplied")] public decimal DiscountApplied { get; set; }
		[Column("TransPaymentApplied")] public decimal PaymentApplied { get; set; }
		[Column("TransCreditApplied")] public decimal CreditApplied { get; set; }
		[Column("TransDiscountable")] public bool Discountable { get; set; }
		[Column("TransPO")] public string PO { get; set; }
		[Column("TransAcct")] public string Acct { get; set; }
		[Column("TransHaulerAcct")] public string Hauler { get; set; }
		[Column("TransJob")] public string Job { get; set; }
		[Column("TransMatrl")] public string Matrl { get; set; }
		[Column("TransPrice")] public string Price { get; set; }
		[Column("TransZone")] public string Zone { get; set; }
		[Column("TransCat1")] public string Cat1 { get; set; }
		[Column("TransCat2")] public string Cat2 { get; set; }
		[Column("TransCat3")] public string Cat3 { get; set; }
		[Column("TransCat4")] public string Cat4 { get; set; }
		[Column("TransTaxCode")] public string TaxCode { get; set; }
		[Column("TransUser")] public int User { get; set; }
		[Column("TransUserOut")] public int UserOut { get; set; }

		[NotMapped]
		public UOM.UOMTypes BaseUOMType
		{
			// Only BaseUom 2 reads as kilograms, and every other value, including 0, reads as
			// pounds. The setter writes 1 for every unit that is not kilograms.
			get { return (BaseUom == 2) ? UOM.UOMTypes.Kilograms : UOM.UOMTypes.Pounds; }
			set { BaseUom = (byte)(value == UOM.UOMTypes.Kilograms ? 2 : 1); }
		}

		private Amount GetWeightAsAmount(double weight)
		{
			// Weights of a weight-type transaction are reported in the base unit rather than in
			// UOMType. Other units, such as yards, are reported in UOMType itself.
			return UOM.IsAWeight(UOMType)
				? new Amount(weight, BaseUOMType) : new Amount(weight, UOMType);
		}

		private void SetUOMTypeIfNone(UOM.UOMTypes newType)
		{
			// The unit is filled in only while it is None, so it is never changed by later Amount
			// assignments.
			if (UOMType == UOM.UOMTypes.None)
			{
				UOMType = newType;
			}
		}

		private double CalcWeightInTransactionUnits(Amount value)
		{
			// Two weight units convert to the base unit through QuantityAs. Any other pair must
			// match exactly, or the setter throws. For example, a Yards transaction given a Meters
			// amount throws.
			if (UOM.IsAWeight(UOMType) && UOM.IsAWeight(value.Unit))
			{
				return value.QuantityAs(BaseUOMType);
			}

			if (UOMType == value.Unit)
			{
				return value.QuantityAs(UOMType);
			}

			throw new Exception("Mismatched units in transaction.");
		}

		[NotMapped]
		public Amount WeightInAmount
		{
			get { return GetWeightAsAmount(WeightIn); }
			set
			{
				// The unit must be set before the conversion runs. On a new transaction with unit
				// None, a Pounds amount sets the unit to Pounds and is then converted into the
				// base unit instead of throwing.
				SetUOMTypeIfNone(value.Unit);
				WeightIn = CalcWeightInTransactionUnits(value);
			}
		}

		[NotMapped]
		public Amount WeightOutAmount
		{
			get { return GetWeightAsAmount(WeightOut); }
			set
			{
				SetUOMTypeIfNone(value.Unit);
				WeightOut = CalcWeightInTransactionUnits(value);
			}
		}

		[NotMapped]
		public Amount WeightNetAmount
		{
			get { return GetWeightAsAmount(WeightNet); }
			set
			{
				SetUOMTypeIfNone(value.Unit);
				WeightNet = CalcWeightInTransactionUnits(value);
			}
		}

		[NotMapped]
		public Amount WeightAdjAmount
		{
			get { return GetWeightAsAmount(WeightAdj); }
			set
			{
				SetUOMTypeIfNone(value.Unit);
				WeightAdj = CalcWeightInTransactionUnits(value);
			}
		}

		[NotMapped]
		public decimal BaseCharge
		{
			// Removes every add-on from the total. Total 100, add 10, freight 20, tax 5 and
			// freight tax 1 give 64.
			get { return TotalCharge - AddCharge - FreightCharge - Tax - FreightTax; }
		}
	}
}
