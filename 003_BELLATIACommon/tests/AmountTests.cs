/*
 * Checks Amount conversion and the UOM unit table against worked numbers. The base unit and the
 * user unit names are static, so each test sets the base it needs before building any Amount. A
 * test that names a user unit clears the names again before it ends.
 */
using System.Linq;
using BELLATIA.Common.Configuration;
using Xunit;

namespace BELLATIA.Common.Tests
{
    /// <summary>
    /// UOM keeps its base and its user unit names in static state, so every test of it is in this one class.
    /// </summary>
    public class AmountTests
    {
        /// <summary>
        /// Units is indexed by the integer value of UOMTypes, so the table has to follow the enum's
        /// order.
        /// </summary>
        private static void SetBase(UOM.UOMTypes type)
        {
            UOM.BaseUOM = UOM.Units[(int)type];
        }

        [Fact]
        public void WeightsAreKeptInTheBaseUnitAndConvertAcrossSystems()
        {
            SetBase(UOM.UOMTypes.Pounds);
            // An Amount takes the base unit, so 2.5 tons on a pound base is kept as 2.5 × 2000 =
            // 5000 lb.
            var load = new Amount(2.5, UOM.UOMTypes.Tons);
            Assert.Equal(UOM.UOMTypes.Pounds, load.Unit);
            Assert.Equal(5000, load.QuantityAs(UOM.UOMTypes.Pounds));
            Assert.Equal(2.5, load.QuantityAs(UOM.UOMTypes.Tons));
            // Metric weights go through 2.204623 lb per kg: 5000 lb is about 2267.96 kg and
            // 2.26796 metric tons.
            Assert.Equal(5000 / 2.204623, load.QuantityAs(UOM.UOMTypes.Kilograms), 6);
            Assert.Equal(5000 / 2204.623, load.QuantityAs(UOM.UOMTypes.MTons), 9);
            Assert.Equal(UOM.UOMTypes.Pounds, new Amount(10, UOM.UOMTypes.Kilograms).Unit);
            Assert.Equal(22.04623, new Amount(10, UOM.UOMTypes.Kilograms).QuantityAs(UOM.UOMTypes.Pounds), 9);

            SetBase(UOM.UOMTypes.Kilograms);
            var ton = new Amount(1, UOM.UOMTypes.Tons);
            Assert.Equal(UOM.UOMTypes.Kilograms, ton.Unit);
            // On a kilogram base one ton is 2000 / 2.204623 ≈ 907.18 kg, and asking for tons gives
            // back 1 to nine places.
            Assert.Equal(907.18, ton.QuantityAs(UOM.UOMTypes.Kilograms), 2);
            Assert.Equal(1, ton.QuantityAs(UOM.UOMTypes.Tons), 9);
            Assert.Equal(1500, new Amount(1.5, UOM.UOMTypes.MTons).QuantityAs(UOM.UOMTypes.Kilograms));
            Assert.Equal(1.5, new Amount(1.5, UOM.UOMTypes.MTons).QuantityAs(UOM.UOMTypes.MTons));
            Assert.Equal(2204.623, new Amount(1, UOM.UOMTypes.MTons).QuantityAs(UOM.UOMTypes.Pounds), 6);

            var yards = new Amount(3, UOM.UOMTypes.Yards);
            Assert.False(yards.IsAWeight);
            // Yards is not a weight, so asking for kilograms returns 3 as it is; a kilogram weight
            // asked for in User1 also comes back unchanged as 7.
            Assert.Equal(3, yards.QuantityAs(UOM.UOMTypes.Kilograms));
            Assert.Equal(7, new Amount(7, UOM.UOMTypes.Kilograms).QuantityAs(UOM.UOMTypes.User1));
        }

        [Fact]
        public void UserUnitsShowOnceNamedAndTheOtherSystemsWeightsAreHidden()
        {
            SetBase(UOM.UOMTypes.Tons);
            // Empty names and zero factors leave both user units undefined; on the imperial Tons
            // base the list also leaves out kilograms and metric tons.
            UOM.SetUserUnits("", 0, "", 0);
            var units = UOM.GetList.Select(u => u.Type).ToList();
            Assert.DoesNotContain(UOM.UOMTypes.User1, units);
            Assert.DoesNotContain(UOM.UOMTypes.Kilograms, units);
            Assert.DoesNotContain(UOM.UOMTypes.MTons, units);
            Assert.Contains(UOM.UOMTypes.Pounds, units);
            Assert.False(UOM.IsUserUnitDefined(UOM.UOMTypes.User1));

            // Naming User1 makes it listed and defined, while User2 stays hidden with an empty
            // name; moving to a metric base hides pounds and tons.
            UOM.SetUserUnits("Bags", 1, "", 0);
            SetBase(UOM.UOMTypes.MTons);
            units = UOM.GetList.Select(u => u.Type).ToList();
            Assert.Contains(UOM.UOMTypes.User1, units);
            Assert.DoesNotContain(UOM.UOMTypes.User2, units);
            Assert.DoesNotContain(UOM.UOMTypes.Pounds, units);
            Assert.DoesNotContain(UOM.UOMTypes.Tons, units);
            Assert.True(UOM.IsUserUnitDefined(UOM.UOMTypes.User1));
            Assert.Equal("Bags", UOM.Units[(int)UOM.UOMTypes.User1].Description);
            UOM.SetUserUnits("", 0, "", 0);

            // With no base unit the list cannot be built, and GetList throws ArgumentException.
            UOM.BaseUOM = null;
            Assert.Throws<System.ArgumentException>(() => UOM.GetList);
        }

        [Fact]
        public void CompatibleTypesAndFreightFactors()
        {
            var pounds = UOM.Units[(int)UOM.UOMTypes.Pounds];
            // Compatibility holds inside one system and one kind: pounds with tons, metric tons
            // with kilograms, yards only with yards.
            Assert.True(pounds.IsTypeCompatible(UOM.UOMTypes.Tons));
            Assert.False(pounds.IsTypeCompatible(UOM.UOMTypes.Kilograms));
            Assert.True(UOM.Units[(int)UOM.UOMTypes.MTons].IsTypeCompatible(UOM.UOMTypes.Kilograms));
            Assert.True(UOM.Units[(int)UOM.UOMTypes.Yards].IsTypeCompatible(UOM.UOMTypes.Yards));
            Assert.False(UOM.Units[(int)UOM.UOMTypes.Yards].IsTypeCompatible(UOM.UOMTypes.Count));

            SetBase(UOM.UOMTypes.Pounds);
            // Freight factors follow the base: on pounds, User2 gives 2000 and metric tons 1000;
            // on kilograms, User1 gives 1000.
            Assert.Equal(2000, UOM.Units[(int)UOM.UOMTypes.User2].GetFreightFactor());
            Assert.Equal(1000, UOM.Units[(int)UOM.UOMTypes.MTons].GetFreightFactor());
            Assert.Equal(UOM.UOMTypes.MTons, UOM.BaseUom2Uom(4).Type);
            SetBase(UOM.UOMTypes.Kilograms);
            Assert.Equal(1000, UOM.Units[(int)UOM.UOMTypes.User1].GetFreightFactor());
            Assert.Equal(UOM.UOMTypes.MTons, UOM.GetTonsTypeForBaseUOM());
        }
    }
}
