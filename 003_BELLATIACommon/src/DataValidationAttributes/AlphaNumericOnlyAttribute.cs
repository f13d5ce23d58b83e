/*
 * Validation attribute that accepts null, or a string made only of the ASCII characters 0-9 and
 * A-Z. Lowercase letters, spaces and all other characters fail, and an empty string passes.
 */
using System;
using System.ComponentModel.DataAnnotations;
using BELLATIA.Common.Localize;

namespace BELLATIA.Common.DataValidationAttributes
{
    /// <summary>
    /// Validation attribute to make sure a string can only contain
    /// uppercase alphanumeric characters.
    /// </summary>
    public class AlphaNumericOnlyAttribute : ValidationAttribute
    {
        private string displayName;

        public override bool IsValid(Object value)
        {
            if (value != null)
            {
                // A value that is not a string throws an exception rather than returning false.
                var stringValue = value.GetType() == typeof(string) ? (string)value : throw new Exception("SafeCharsOnly attribute can only be used on string properties.");
                foreach (char c in stringValue)
                {
                    // For example, "AB12" passes, while "Ab12" fails at the 'b'.
                    if ((c < '0' || c > '9') && (c < 'A' || c > 'Z'))
                        return false;
                }
            }

            return true;
        }

        public override string FormatErrorMessage(string name)
        {
            return string.Format(LanguageService.Instance.Translate(this.ErrorMessageResourceName), this.displayName);
        }
    }
}
