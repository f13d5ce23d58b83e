/*
 * Stores a weight in one base unit, pounds or kilograms, chosen by the shared UOM.BaseUOM setting,
 * and converts it back out on request. The Amount constructor folds tons into pounds and metric
 * tons into kilograms, then switches between pounds and kilograms to match UOM.BaseIsSI.
 * Non-weight units are stored unchanged. UOM holds a static catalogue of units, built once by its
 * static constructor and indexed by enum value, plus the global BaseUOM and DisplayUOM. BaseUOM
 * must be assigned before BaseIsSI, GetList, GetBaseUOMType, the parameterless Amount constructor
 * or a weight Amount is used, because each of them reads it directly.
 */
using System;

namespace BELLATIA.Common.Configuration
{
    //-------- Amount
    public class Amount
    {
        /// <summary>
        /// Pounds per kilogram. The field is public, static and writable, so changing it changes
        /// every later conversion in both the constructor and QuantityAs.
        /// </summary>
        public static double KilogramPoundConversion = 2.204623;
        /// <summary>
        /// After construction a weight is held only as Pounds or Kilograms, never as Tons or MTons.
        /// </summary>
        public UOM.UOMTypes Unit { get; private set; }
        private double quantity;

        /// <summary>
        /// None is not a weight, so building this value never reads UOM.BaseIsSI and does not need
        /// BaseUOM to be set.
        /// </summary>
        public static readonly Amount None = new Amount(0, UOM.UOMTypes.None);

        /// <summary>
        /// Zero in the current base weight unit. It reads BaseIsSI, so BaseUOM must already be set.
        /// </summary>
        public Amount()
        {
            this.quantity = 0;
            this.Unit = UOM.BaseIsSI ? UOM.UOMTypes.Kilograms : UOM.UOMTypes.Pounds;
        }

        /// <summary>
        /// Example with a pound base: 3 Tons becomes 6000 Pounds and stays that way. With a
        /// kilogram base, 3 Tons becomes 6000 Pounds and then 6000 / 2.204623 ≈ 2721.55 Kilograms.
        /// Units such as Yards keep their quantity and unit untouched.
        /// </summary>
        public Amount(double setquantity, UOM.UOMTypes unit)
        {
            if (UOM.IsAWeight(unit))
            {
                // Tons are first folded into pounds (2000 per ton) and metric tons into kilograms
                // (1000 per metric ton), so the next step only has to handle pounds or kilograms.
                if (unit == UOM.UOMTypes.Tons)
                {
                    setquantity *= 2000;
                    unit = UOM.UOMTypes.Pounds;
                }
                else if (unit == UOM.UOMTypes.MTons)
                {
                    setquantity *= 1000;
                    unit = UOM.UOMTypes.Kilograms;
                }
                // The value is then moved into the base system's unit, so weights entered in
                // either system end up in the same unit.
                if (UOM.BaseIsSI && unit == UOM.UOMTypes.Pounds)
                {
                    setquantity /= KilogramPoundConversion;
                    unit = UOM.UOMTypes.Kilograms;
                }
                else if (!UOM.BaseIsSI && unit == UOM.UOMTypes.Kilograms)
                {
                    setquantity *= KilogramPoundConversion;
                    unit = UOM.UOMTypes.Pounds;
                }
            }
            this.quantity = setquantity;
            this.Unit = unit;
        }

        public static Amount MakeFrom(double setquantity, UOM.UOMTypes unit)
        {
            return new Amount(setquantity, unit);
        }

        /// <summary>
        /// Converts the stored quantity into newunit. Only a stored Pounds or Kilograms value is
        /// converted, and only to the four weight units. Any other pairing, including a stored
        /// Yards or a target of Count, falls through and returns the quantity as stored.
        /// </summary>
        public double QuantityAs(UOM.UOMTypes newunit)
        {
            var value = quantity;

            // A user unit on either side has no defined ratio, so the raw quantity is returned
            // unchanged.
            if (Unit == UOM.UOMTypes.User1 || Unit == UOM.UOMTypes.User2 || newunit == UOM.UOMTypes.User1 || newunit == UOM.UOMTypes.User2)
                return value;

            if (Unit == UOM.UOMTypes.Pounds)
            {
                switch (newunit)
                {
                    case UOM.UOMTypes.Tons:
                        value = value / 2000;
                        break;
                    case UOM.UOMTypes.Kilograms:
                        value = value / KilogramPoundConversion;
                        break;
                    case UOM.UOMTypes.MTons:
                        // Pounds to metric tons divides by the pounds in a metric ton, 2204.623
                        // with the default factor. For example, 2204.623 Pounds gives 1.
                        value = value / (KilogramPoundConversion * 1000);
                        break;
                }
            }
            else if (Unit == UOM.UOMTypes.Kilograms)
            {
                switch (newunit)
                {
                    case UOM.UOMTypes.MTons:
                        value = value / 1000;
                        break;
                    case UOM.UOMTypes.Pounds:
                        value = value * KilogramPoundConversion;
                        break;
                    case UOM.UOMTypes.Tons:
                        // Kilograms to short tons goes through pounds: 1000 kg × 2.204623 / 2000 ≈
                        // 1.1023 Tons.
                        value = value * KilogramPoundConversion / 2000;
                        break;
                }
            }
            return value;
        }

        public bool IsAWeight
        {
            get
            {
                return UOM.IsAWeight(Unit);
            }
        }
    }

    //-------- UOM
    public class UOM
    {
        /// <summary>
        /// The values 0 to 13 also serve as indices into Units, because the static constructor adds
        /// one entry per value in this order. SetUserUnits and IsUserUnitDefined rely on that.
        /// Yard, Net1 and Net2 are aliases with the same numeric values as Yards, User1 and User2.
        /// </summary>
        public enum UOMTypes : short
        {
            None = 0, Pounds, Yards, Count, Kilograms, Tons, MTons, Loads, User1, User2, Meters, NetTons, Cubic, Gallons,
            // Other names of the units above: Net1 and Net2 are the converted units SetUserUnits names.
            Yard = Yards, Net1 = User1, Net2 = User2
        };


        /// <summary>
        /// Shared by the whole application. It selects the pound or kilogram system for Amount,
        /// GetList, GetFreightFactor and the base-type helpers, and it stays null until assigned.
        /// </summary>
        public static UOM BaseUOM { get; set; }
        public static UOM DisplayUOM { get; set; }
        /// <summary>
        /// Any base other than Pounds or Tons counts as SI here. Reading this throws a
        /// NullReferenceException while BaseUOM is unset.
        /// </summary>
        public static bool BaseIsSI { get { return BaseUOM.Type != UOMTypes.Pounds && BaseUOM.Type != UOMTypes.Tons; } }

        /// <summary>
        /// Filled once by the static constructor. The list reference is readonly, but its entries
        /// can be changed, and SetUserUnits edits them in place.
        /// </summary>
        public static readonly System.Collections.Generic.IList<UOM> Units;

        private UOMTypes type;
        public UOMTypes Type { get { return this.type; } set { this.type = value; } }
        /// <summary>
        /// Only the four weight entries set this, to values 1 to 4. Every other catalogue entry
        /// keeps 0.
        /// </summary>
        public short BaseNumber { get; set; }
        public string Description { get; set; }
        public string SingularDescription { get; set; }
        public string Abbreviation { get; set; }
        public double Multiplier { get; set; }
        public double FreightMultiplier { get; set; }
        public short OrderDecimalPlaces { get; set; }
        public short CurrencyDecimalPlaces { get; set; }

        /// <summary>
        /// Single throws unless exactly one unit matches. The numbers 1 to 4 resolve, while 0
        /// (shared by ten entries) or any other number throws InvalidOperationException.
        /// </summary>
        public static UOM BaseUom2Uom(short baseUOM)
        {
            return System.Linq.Enumerable.Single(Units, x => x.BaseNumber == baseUOM);
        }

        /// <summary>
        /// Returns a new copy of Units filtered for the base system. A Pounds or Tons base hides
        /// Kilograms and MTons, and a Kilograms or MTons base hides Pounds and Tons. Any other base
        /// keeps all four weight units. User1 and User2 are left out until SetUserUnits gives them
        /// a non-empty name.
        /// </summary>
        public static System.Collections.Generic.IList<UOM> GetList
        {
            get
            {
                if (BaseUOM == null)
                {
                    throw new ArgumentException("BaseUOM cannot be null.");
                }
                // Copying means callers can modify the returned list without touching the shared
                // Units.
                var units = new System.Collections.Generic.List<UOM>(Units);

                if (BaseUOM.Type == UOMTypes.Pounds || BaseUOM.Type == UOMTypes.Tons)
                {
                    units = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Where(units, x => x.Type != UOMTypes.Kilograms && x.Type != UOMTypes.MTons));
                }
                if (BaseUOM.Type == UOMTypes.Kilograms || BaseUOM.Type == UOMTypes.MTons)
                {
                    units = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Where(units, x => x.Type != UOMTypes.Pounds && x.Type != UOMTypes.Tons));
                }
                if (string.IsNullOrEmpty(System.Linq.Enumerable.Single(Units, x => x.Type == UOMTypes.User1).Description))
                {
                    units.RemoveAll(x => x.Type == UOMTypes.User1);
                }
                if (string.IsNullOrEmpty(System.Linq.Enumerable.Single(Units, x => x.Type == UOMTypes.User2).Description))
                {
                    units.RemoveAll(x => x.Type == UOMTypes.User2);
                }
                return units;
            }
        }

        /// <summary>
        /// Unlike BaseIsSI, this maps any base outside the metric pair to Pounds.
        /// </summary>
        public static UOMTypes GetBaseUOMType()
        {
            return BaseUOM.Type == UOMTypes.Kilograms || BaseUOM.Type == UOMTypes.MTons ? UOMTypes.Kilograms : UOMTypes.Pounds;
        }
        public static UOMTypes GetTonsTypeForBaseUOM()
        {
            return BaseUOM.Type == UOMTypes.Kilograms || BaseUOM.Type == UOMTypes.MTons ? UOMTypes.MTons : UOMTypes.Tons;
        }

        /// <summary>
        /// True for the same type, or when both types are in the pound/ton pair, or when both are
        /// in the kilogram/metric-ton pair. For example, Tons with Pounds is true, while Tons with
        /// MTons and Pounds with Kilograms are false.
        /// </summary>
        public bool IsTypeCompatible(UOMTypes othertype)
        {
            return this.Type == othertype
                || (this.Type == UOMTypes.Pounds || this.Type == UOMTypes.Tons)
                    && (othertype == UOMTypes.Pounds || othertype == UOMTypes.Tons)
                || (this.Type == UOMTypes.Kilograms || this.Type == UOMTypes.MTons)
                    && (othertype == UOMTypes.Kilograms || othertype == UOMTypes.MTons);
        }

        public static bool IsAWeight(UOMTypes type)
        {
            var weightTypes = new System.Collections.Generic.List<UOMTypes>();
            weightTypes.Add(UOMTypes.Pounds);
            weightTypes.Add(UOMTypes.Kilograms);
            weightTypes.Add(UOMTypes.Tons);
            weightTypes.Add(UOMTypes.MTons);
            return weightTypes.Contains(type);
        }

        /// <summary>
        /// Copies every property one by one, giving an independent instance whose later edits leave
        /// orig as it was.
        /// </summary>
        public UOM(UOM orig)
        {
            this.Type = orig.Type;
            this.Abbreviation = orig.Abbreviation;
            this.Description = orig.Description;
            this.SingularDescription = orig.SingularDescription;
            this.BaseNumber = orig.BaseNumber;
            this.Multiplier = orig.Multiplier;
            this.FreightMultiplier = orig.FreightMultiplier;
            this.OrderDecimalPlaces = orig.OrderDecimalPlaces;
            this.CurrencyDecimalPlaces = orig.CurrencyDecimalPlaces;
        }

        /// <summary>
        /// This constructor is necessary for the Defaults and the XML Serialization.
        /// Otherwise you won't be able to de/serialize
        /// the BaseUOM and DisplayUOM properties.
        /// </summary>
        private UOM() { }

        /// <summary>
        /// Renames the two user entries in the shared Units list, so GetList, IsUserUnitDefined and
        /// every holder of those UOM objects see the change. The round places are narrowed to short
        /// by a cast. Passing null or an empty name hides that unit from GetList again.
        /// </summary>
        public static void SetUserUnits(string name1, int roundplaces1, string name2, int roundplaces2)
        {
            Units[(int)UOMTypes.User1].Description = name1;
            Units[(int)UOMTypes.User1].SingularDescription = name1;
            Units[(int)UOMTypes.User1].OrderDecimalPlaces = (short)roundplaces1;
            Units[(int)UOMTypes.User2].Description = name2;
            Units[(int)UOMTypes.User2].SingularDescription = name2;
            Units[(int)UOMTypes.User2].OrderDecimalPlaces = (short)roundplaces2;
        }

        /// <summary>
        /// Returns false for every non-user type, whatever its description.
        /// </summary>
        public static bool IsUserUnitDefined(UOMTypes uomtype)
        {
            return (uomtype == UOMTypes.User1 || uomtype == UOMTypes.User2) && !string.IsNullOrEmpty(Units[(int)uomtype].Description);
        }

        /// <summary>
        /// User units have no stored factor of their own: they use 2000 under a Pounds or Tons base
        /// and 1000 under any other base. All other units return their FreightMultiplier, so
        /// BaseUOM is read only for user units.
        /// </summary>
        public double GetFreightFactor()
        {
            return (Type == UOMTypes.User1 || Type == UOMTypes.User2) ?
                (BaseUOM.Type == UOMTypes.Pounds || BaseUOM.Type == UOMTypes.Tons ? 2000d : 1000d) :
                FreightMultiplier;
        }

        /// <summary>
        /// Builds the catalogue in enum order so each entry's index equals its UOMTypes value. The
        /// user entries start with no description, which keeps them out of GetList until they are
        /// named.
        /// </summary>
        static UOM()
        {
            var units = new System.Collections.Generic.List<UOM>();

            units.Add(new UOM
            {
                Type = UOMTypes.None,
                Abbreviation = string.Empty,
                Description = "Disabled",
                SingularDescription = "Disabled",
                Multiplier = 1,
                FreightMultiplier = 1
            });
            units.Add(new UOM
            {
                Type = UOMTypes.Pounds,
                Abbreviation = "lb",
                Description = "Pounds",
                SingularDescription = "Pound",
                BaseNumber = 1,
                Multiplier = 1,
                FreightMultiplier = 1,
                OrderDecimalPlaces = 2,
                CurrencyDecimalPlaces = 6
            });
            units.Add(new UOM
            {
                Type = UOMTypes.Yards,
                Abbreviation = "yd",
                Description = "Yards",
                SingularDescription = "Yard",
                Multiplier = 1,
                FreightMultiplier = 1,
                OrderDecimalPlaces = 2,
                CurrencyDecimalPlaces = 2
            });
            units.Add(new UOM
            {
                Type = UOMTypes.Count,
                Abbreviation = "un",
                Description = "Units",
                SingularDescription = "Unit",
                Multiplier = 1,
                FreightMultiplier = 1,
                OrderDecimalPlaces = 2,
                CurrencyDecimalPlaces = 2
            });
            units.Add(new UOM
            {
                Type = UOMTypes.Kilograms,
                Abbreviation = "kg",
                Description = "Kilograms",
                SingularDescription = "Kilogram",
                BaseNumber = 2,
                Multiplier = 1,
                FreightMultiplier = 1,
                OrderDecimalPlaces = 2,
                CurrencyDecimalPlaces = 6
            });
            units.Add(new UOM
            {
                Type = UOMTypes.Tons,
                Abbreviation = "tn",
                Description = "Tons",
                SingularDescription = "Ton",
                BaseNumber = 3,
                Multiplier = 2000,
                FreightMultiplier = 2000,
                OrderDecimalPlaces = 4,
                CurrencyDecimalPlaces = 2
            });
            units.Add(new UOM
            {
                Type = UOMTypes.MTons,
                Abbreviation = "mtn",
                Description = "Metric Tons",
                SingularDescription = "Metric Ton",
                BaseNumber = 4,
                Multiplier = 1000,
                FreightMultiplier = 1000,
                OrderDecimalPlaces = 4,
                CurrencyDecimalPlaces = 2
            });
            units.Add(new UOM
            {
                Type = UOMTypes.Loads,
                Abbreviation = "ld",
                Description = "Loads",
                SingularDescription = "Load",
                Multiplier = 1,
                FreightMultiplier = 1,
                OrderDecimalPlaces = 2,
                CurrencyDecimalPlaces = 2
            });
            units.Add(new UOM
            {
                Type = UOMTypes.User1,
                Multiplier = 1,
                FreightMultiplier = 1,
                CurrencyDecimalPlaces = 2
            });
            units.Add(new UOM
            {
                Type = UOMTypes.User2,
                Multiplier = 1,
                FreightMultiplier = 1,
                CurrencyDecimalPlaces = 2
            });
            units.Add(new UOM
            {
                Type = UOMTypes.Meters,
                Abbreviation = "m",
                Description = "Meters",
                SingularDescription = "Meter",
                Multiplier = 1,
                FreightMultiplier = 1,
                OrderDecimalPlaces = 2,
                CurrencyDecimalPlaces = 2
            });
            units.Add(new UOM
            {
                Type = UOMTypes.NetTons,
                Abbreviation = "ntn",
                Description = "Net Tons",
                SingularDescription = "Net Ton",
                Multiplier = 2000,
                FreightMultiplier = 2000,
                OrderDecimalPlaces = 4,
                CurrencyDecimalPlaces = 2
            });
            units.Add(new UOM
            {
                Type = UOMTypes.Cubic,
                Abbreviation = "cu",
                Description = "Cubic",
                SingularDescription = "Cubic",
                Multiplier = 1,
                FreightMultiplier = 1,
                OrderDecimalPlaces = 2,
                CurrencyDecimalPlaces = 2
            });
            units.Add(new UOM
            {
                Type = UOMTypes.Gallons,
                Abbreviation = "gal",
                Description = "Gallons",
                SingularDescription = "Gallon",
                Multiplier = 1,
                FreightMultiplier = 1,
                OrderDecimalPlaces = 2,
                CurrencyDecimalPlaces = 2
            });
            Units = units;
        }
    }
}
