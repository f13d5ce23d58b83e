/*
 * Maps one job item row to properties through Column attributes. It holds ordered, delivered and
 * daily quantities, in and out rates with their per-load and taxable flags, freight figures and a
 * note. The only logic turns the stored Units code into a unit-of-measure type and wraps three
 * quantity fields as Amount values. UOMType reads Units, GetQuantityAsAmount reads UOMType, and
 * the three NotMapped properties call GetQuantityAsAmount, so all of them are recomputed from the
 * current Units on every read.
 */
#region

using System;
using System.ComponentModel.DataAnnotations.Schema;
using BELLATIA.Common.Configuration;

#endregion

namespace MailSender_NetCore.Printing.IA6Models
{
    public class JobItem
    {
        [Column("JobItemAmntDel")] public float AmntDel { get; set; }
        [Column("JobItemAmntOrdered")] public float AmntOrdered { get; set; }
        [Column("JobItemRateIn1")] public float RateIn1 { get; set; }
        [Column("JobItemRateIn2")] public float RateIn2 { get; set; }
        [Column("JobItemRateIn3")] public float RateIn3 { get; set; }
        [Column("JobItemByLoadIn1")] public bool ByLoadIn1 { get; set; }
        [Column("JobItemByLoadIn2")] public bool ByLoadIn2 { get; set; }
        [Column("JobItemByLoadIn3")] public bool ByLoadIn3 { get; set; }
        [Column("JobItemTaxableIn")] public bool TaxableIn { get; set; }
        [Column("JobItemRateOut1")] public float RateOut1 { get; set; }
        [Column("JobItemRateOut2")] public float RateOut2 { get; set; }
        [Column("JobItemRateOut3")] public float RateOut3 { get; set; }
        [Column("JobItemByLoadOut1")] public bool ByLoadOut1 { get; set; }
        [Column("JobItemByLoadOut2")] public bool ByLoadOut2 { get; set; }
        [Column("JobItemByLoadOut3")] public bool ByLoadOut3 { get; set; }
        [Column("JobItemTaxableOut")] public bool TaxableOut { get; set; }
        [Column("JobItemLoads")] public int Loads { get; set; }

        [Column("JobItemUnits")]
        public short Units { get; set; }

        [Column("JobItemDailyDelivered")]
        public float DailyDelivered { get; set; }

        [Column("JobItemDailyLoads")]
        public short DailyLoads { get; set; }

        [Column("JobItemFreightTotal")]
        public float FreightTotal { get; set; }

        [Column("JobItemFreightPayable")]
        public float FreightPayable { get; set; }

        [Column("JobItemFrghtByLoad")]
        public bool FrghtByLoad { get; set; }

        [Column("JobItemFrghtPayByLoad")]
        public bool FrghtPayByLoad { get; set; }

        [Column("JobItemUseFreight")]
        public bool UseFreight { get; set; }

        [Column("JobItemDirection")]
        [Obsolete("Use DirectionEnum instead")]
        public short Direction { get; set; }

        [Column("JobItemDiscountableIn")]
        public bool DiscountableIn { get; set; }

        [Column("JobItemDiscountableOut")]
        public bool DiscountableOut { get; set; }

        /// <summary>
        /// Updated has no Column attribute, unlike its neighbours, so its column name is left to
        /// whatever default the mapper applies to the property name.
        /// </summary>
        public DateTime? Updated { get; set; }

        [Column("SyncGen")]
        public int SyncGen { get; set; }

        [Column("JobItemNote")]
        public string Note { get; set; }

        [Column("JobItemDistanceRate")]
        public float DistanceRate { get; set; }

        [Column("JobItemFuelRate")]
        public float FuelRate { get; set; }

        /// <summary>
        /// This represents the UOM for the Order.
        /// </summary>
        public UOM.UOMTypes UOMType
        {
            get
            {
                // The sign of Units is dropped before the cast, so a Units of -3 and one of 3 give
                // the same enum value. A value with no matching enum member still casts without
                // error, and Math.Abs throws OverflowException when Units is short.MinValue.
                var uom = (UOM.UOMTypes) Math.Abs(Units);
                return uom;
            }
        }

        /// <summary>
        /// Collapses related units: Tons and NetTons both yield an Amount in Tons, and Cubic and
        /// Gallons both yield Cubic. Any other type passes through unchanged, with the float
        /// quantity widened to double.
        /// </summary>
        private Amount GetQuantityAsAmount(double quantity)
        {
            if (UOMType == UOM.UOMTypes.Tons || UOMType == UOM.UOMTypes.NetTons)
            {
                return new Amount(quantity, UOM.UOMTypes.Tons);
            }

            if (UOMType == UOM.UOMTypes.Cubic || UOMType == UOM.UOMTypes.Gallons)
            {
                return new Amount(quantity, UOM.UOMTypes.Cubic);
            }

            return new Amount(quantity, UOMType);
        }

        /// <summary>
        /// Computed on each read and excluded from mapping; for example, with UOMType Gallons and
        /// AmntOrdered 12.5 it returns an Amount of 12.5 in Cubic.
        /// </summary>
        [NotMapped]
        public Amount AmntOrderedAmount => GetQuantityAsAmount(AmntOrdered);

        [NotMapped]
        public Amount AmntDelAmount => GetQuantityAsAmount(AmntDel);

        [NotMapped]
        public Amount DailyDeliveredAmount => GetQuantityAsAmount(DailyDelivered);
    }
}
