/*
 * Checks the helper routines of BELLATIA.Common one behaviour at a time, each test building its
 * own input. The expected values double as worked examples of how each RoundingType treats
 * negative numbers and a step of zero or less, and of the ^ and $ search markers. Only the
 * serializer test touches the disk, in a uniquely named temp file that it deletes in finally.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using BELLATIA.Common.Helpers;
using Xunit;

namespace BELLATIA.Common.Tests
{
    public class HelpersTests
    {
        /// <summary>
        /// Down moves toward negative infinity and Up toward positive, so -2.31 Down gives -2.35
        /// and -2.34 Up gives -2.30. A step of 0 or -1 rounds to two decimal places: 1.234 gives
        /// 1.23 and 1.236 gives 1.24.
        /// </summary>
        [Theory]
        [InlineData(2.31, 0.05, RoundingType.Nearest, 2.30)]
        [InlineData(2.33, 0.05, RoundingType.Nearest, 2.35)]
        [InlineData(2.31, 0.05, RoundingType.Up, 2.35)]
        [InlineData(2.35, 0.05, RoundingType.Up, 2.35)]
        [InlineData(2.34, 0.05, RoundingType.Down, 2.30)]
        [InlineData(-2.33, 0.05, RoundingType.Nearest, -2.35)]
        [InlineData(-2.31, 0.05, RoundingType.Down, -2.35)]
        [InlineData(-2.34, 0.05, RoundingType.Up, -2.30)]
        [InlineData(1.234, 0, RoundingType.Nearest, 1.23)]
        [InlineData(1.236, -1, RoundingType.Nearest, 1.24)]
        public void RoundMoneyRoundsToTheStep(double value, double step, RoundingType type, double expected)
        {
            // Attribute arguments cannot be decimals, so the cases arrive as doubles and are cast
            // here.
            Assert.Equal((decimal)expected, Rounding.RoundMoney((decimal)value, (decimal)step, type));
        }

        [Fact]
        public void RoundTimeDropsTheFractionOfASecond()
        {
            // 12:00:01.900 becomes 12:00:01; the fraction is dropped, not rounded up to the next
            // second.
            var time = new DateTime(2024, 5, 1, 12, 0, 1).AddMilliseconds(900);
            Assert.Equal(new DateTime(2024, 5, 1, 12, 0, 1), Rounding.RoundTime(time));
        }

#pragma warning disable 618
        /// <summary>
        /// 618 is the warning for using an obsolete member; it is silenced around this PasswordHash
        /// test.
        /// </summary>
        [Fact]
        public void APasswordHashValidatesOnlyItsPassword()
        {
            var hash = PasswordHash.CreateHash("secret");
            Assert.True(PasswordHash.ValidatePassword("secret", hash));
            Assert.False(PasswordHash.ValidatePassword("Secret", hash));
            // Each hash carries a fresh salt, so hashing the same password twice gives different
            // strings; a string without the salt:hash shape returns false instead of throwing.
            Assert.NotEqual(hash, PasswordHash.CreateHash("secret"));
            Assert.False(PasswordHash.ValidatePassword("secret", "not a hash"));
        }
#pragma warning restore 618

        [DataContract]
        public class Settings
        {
            [DataMember]
            public string Name { get; set; } = "default";
            [DataMember]
            public int Count { get; set; } = 3;
        }

        [Fact]
        public void ObjectSerializerWritesDefaultsForAMissingFileAndKeepsValues()
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            try
            {
                // With no file at the path, the defaults are returned and also written out, which
                // is why the file exists afterwards.
                var defaults = ObjectSerializer<Settings>.SafeDeserializeFile(path);
                Assert.True(File.Exists(path));
                Assert.Equal("default", defaults.Name);

                ObjectSerializer<Settings>.SerializeObject(new Settings { Name = "scale 2", Count = 7 }, path);
                var read = ObjectSerializer<Settings>.SafeDeserializeFile(path);
                Assert.Equal("scale 2", read.Name);
                Assert.Equal(7, read.Count);
            }
            finally
            {
                File.Delete(path);
            }
        }

        class Truck
        {
            public Account Owner { get; set; }
        }

        class Account
        {
            public string Name { get; set; }
        }

        [Fact]
        public void NestedPropertyValueFinderWalksThePath()
        {
            var truck = new Truck { Owner = new Account { Name = "Acme" } };
            Assert.Equal("Acme", NestedPropertyValueFinder.GetPropValue("Owner.Name", truck, typeof(Truck)));
            // A missing property and a null step on the path (Owner unset) both give null rather
            // than an exception.
            Assert.Null(NestedPropertyValueFinder.GetPropValue("Owner.Missing", truck, typeof(Truck)));
            Assert.Null(NestedPropertyValueFinder.GetPropValue("Owner.Name", new Truck(), typeof(Truck)));
        }

        enum Shift
        {
            [Sort(2)] Day,
            [Sort(1)] Night,
            [Sort(3)] Weekend
        }

        [Fact]
        public void SortEnumOrdersByTheSortAttribute()
        {
            // The result follows the Sort values 1, 2, 3, not the declaration order; a type that
            // is not an enum throws ArgumentException.
            Assert.Equal(new[] { Shift.Night, Shift.Day, Shift.Weekend }, SortAttribute.SortEnum<Shift>());
            Assert.Throws<ArgumentException>(() => SortAttribute.SortEnum<int>());
        }

        /// <summary>
        /// ^ anchors at the start, $ at the end, and anything else matches anywhere; with
        /// OrdinalIgnoreCase, VEL finds vel, but ^vel fails because Gravel does not start with it.
        /// </summary>
        [Theory]
        [InlineData("^grav", true)]
        [InlineData("^vel", false)]
        [InlineData("$3/4", true)]
        [InlineData("$grav", false)]
        [InlineData("VEL", true)]
        [InlineData("sand", false)]
        public void IASearchMatchesPrefixSuffixOrContains(string search, bool expected)
        {
            Assert.Equal(expected, "Gravel 3/4".IASearch(search, StringComparison.OrdinalIgnoreCase));
        }

        [Fact]
        public void TypeSwitchRunsOnlyTheFirstMatchingCase()
        {
            var ran = "";
            // The string case runs and ends the chain, so neither the later object case nor
            // Default adds anything.
            TypeSwitch.On<object>("text")
                .Case<int>(i => ran += "int")
                .Case<string>(s => ran += "string")
                .Case<object>(o => ran += "object")
                .Default(o => ran += "default");
            Assert.Equal("string", ran);

            // No case fits a double, so only Default runs.
            TypeSwitch.On<object>(1.5).Case<string>(s => ran = "string").Default(o => ran = "default");
            Assert.Equal("default", ran);
        }
    }
}
