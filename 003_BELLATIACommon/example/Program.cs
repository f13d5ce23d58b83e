/*
 * Runs a few BELLATIA.Common calls once each and prints what they return: a weight converted on a
 * pound base, 2.31 rounded three ways to a 0.05 step, a salted password hash checked with the
 * right and a wrong password, three customer codes run through the attribute validator, and three
 * IASearch patterns. The unit base is set first because an Amount takes whatever base UOM holds
 * when it is built.
 */
using System;
using System.Collections.Generic;
using Validator = System.ComponentModel.DataAnnotations.Validator;
using ValidationContext = System.ComponentModel.DataAnnotations.ValidationContext;
using ValidationResult = System.ComponentModel.DataAnnotations.ValidationResult;
using BELLATIA.Common.DataValidationAttributes;
using BELLATIA.Common;
using BELLATIA.Common.Configuration;
using BELLATIA.Common.Helpers;

namespace BELLATIA.Common.Example
{
    /// <summary>
    /// Uses the main calls of BELLATIA.Common on input it makes and prints the results.
    /// </summary>
    class Program
    {
        /// <summary>
        /// Only Validator, ValidationContext and ValidationResult are aliased from DataAnnotations,
        /// so Required and MaxLength here are the BELLATIA.Common attributes, whose messages come
        /// from LanguageService.
        /// </summary>
        class Customer
        {
            [Required]
            [MaxLength(8)]
            public string Code { get; set; }
        }

        static void Main(string[] args)
        {
            UOM.BaseUOM = UOM.Units[(int)UOM.UOMTypes.Pounds];
            var load = new Amount(2.5, UOM.UOMTypes.Tons);
            Console.WriteLine($"2.5 tons on a pound base: {load.QuantityAs(UOM.UOMTypes.Pounds)} lb, {load.QuantityAs(UOM.UOMTypes.Kilograms):0.###} kg, {load.QuantityAs(UOM.UOMTypes.MTons):0.####} mtn");

            Console.WriteLine($"2.31 by 0.05: nearest {Rounding.RoundMoney(2.31M, 0.05M, RoundingType.Nearest)}, up {Rounding.RoundMoney(2.31M, 0.05M, RoundingType.Up)}, down {Rounding.RoundMoney(2.31M, 0.05M, RoundingType.Down)}");

            // The salt is random, so the printed hash changes on every run while both checks come
            // out the same.
            var hash = Crypto.CreateHash("secret");
            Console.WriteLine($"hash {hash}: 'secret' {Crypto.ValidatePassword("secret", hash)}, 'other' {Crypto.ValidatePassword("other", hash)}");

            foreach (var code in new[] { "ABC", "TOOLONGCODE", null })
            {
                var results = new List<ValidationResult>();
                var customer = new Customer { Code = code };
                // true has every property attribute checked, not only Required; each failure adds
                // one ValidationResult.
                var valid = Validator.TryValidateObject(customer, new ValidationContext(customer), results, true);
                Console.WriteLine($"code '{code}': {(valid ? "valid" : string.Join(" ", results.ConvertAll(r => r.ErrorMessage)))}");
            }

            Console.WriteLine($"'Gravel 3/4' search ^grav: {"Gravel 3/4".IASearch("^grav", StringComparison.OrdinalIgnoreCase)}, $3/4: {"Gravel 3/4".IASearch("$3/4", StringComparison.OrdinalIgnoreCase)}, sand: {"Gravel 3/4".IASearch("sand", StringComparison.OrdinalIgnoreCase)}");
        }
    }
}
