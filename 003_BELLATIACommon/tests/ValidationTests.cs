/*
 * Runs the BELLATIA validation attributes through the standard DataAnnotations Validator and
 * checks the messages they give once LanguageService has translated them.
 */
using System;
using System.Collections.Generic;
using BELLATIA.Common.DataValidationAttributes;
using Xunit;
using ValidationContext = System.ComponentModel.DataAnnotations.ValidationContext;
using ValidationResult = System.ComponentModel.DataAnnotations.ValidationResult;
using Validator = System.ComponentModel.DataAnnotations.Validator;

namespace BELLATIA.Common.Tests
{
    public class ValidationTests
    {
        class Customer
        {
            [Required]
            [MaxLength(6)]
            public string Code { get; set; } = "ABC";

            [AlphaNumericOnly(ErrorMessageResourceName = "com_AlphaNumeric")]
            public string Plate { get; set; }

            [SafeCharsOnly]
            public string Name { get; set; }
        }

        /// <summary>
        /// Validates every property and returns the messages in the order the validator reports
        /// them.
        /// </summary>
        private static List<string> Errors(object model)
        {
            var results = new List<ValidationResult>();
            Validator.TryValidateObject(model, new ValidationContext(model), results, true);
            return results.ConvertAll(r => r.ErrorMessage);
        }

        [Fact]
        public void ValidValuesPassAndInvalidOnesGiveTheTranslatedMessages()
        {
            Assert.Empty(Errors(new Customer { Plate = "AB12", Name = "Acme Sand" }));
            // Empty and null values pass the character rules; Code keeps its default ABC, so
            // Required is met.
            Assert.Empty(Errors(new Customer { Plate = "", Name = null }));

            // An empty string fails Required; it is the only message, so MaxLength adds none for
            // it.
            Assert.Equal(new[] { "A value is required." }, Errors(new Customer { Code = "" }));
            Assert.Equal(new[] { "The value can be at most 6 characters long." }, Errors(new Customer { Code = "ABCDEFG" }));
            // A key the string table lacks gives the key itself; no key gives an empty message.
            Assert.Equal(new[] { "com_AlphaNumeric" }, Errors(new Customer { Plate = "ab 12" }));
            Assert.Equal(new[] { "" }, Errors(new Customer { Name = "O'Neil, Sand" }));
        }

        [Fact]
        public void TheCharacterRulesTakeOnlyStrings()
        {
            Assert.False(new SafeCharsOnly().IsValid("say \"hi\""));
            // Assert.Throws wants the exact type, so a value that is not a string raises a plain
            // Exception, not a subclass.
            Assert.Throws<Exception>(() => new SafeCharsOnly().IsValid(12));
            Assert.Throws<Exception>(() => new AlphaNumericOnlyAttribute().IsValid(12));
        }
    }
}
