using System;
using System.ComponentModel.DataAnnotations;
using BELLATIA.Common.Localize;

namespace BELLATIA.Common.DataValidationAttributes
{
    /// <summary>
    /// Validation attribute to make sure a string property contains no
    /// quotes or commas.
    /// </summary>
    public class SafeCharsOnly : ValidationAttribute
    {
        /// <summary>
        /// The display name for the property. This is used when generating the error message.
        /// </summary>
        private string displayName;

        /// <summary>
        /// Check to see if the passed value is null. If it is null... then it's probally a valid
        /// character.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public override bool IsValid(Object value)
        {
            // Null is valid. Any single quote, comma or double quote fails, and a non-string value
            // throws.
            if (value != null)
            {
                var stringValue = value.GetType() == typeof(string) ? (string)value : throw new Exception("SafeCharsOnly attribute can only be used on string properties.");
                if (stringValue.IndexOfAny( new[] { '\'', ',', '"' }) != -1)
                   return false;
            }

            return true;
        }

        /// <summary>
        /// Overridden Format Error Message function.
        /// </summary>
        /// <param name="name"></param>
        public override string FormatErrorMessage(string name)
        {
            // displayName is never assigned, so {0} in the translated text becomes empty.
            return string.Format(LanguageService.Instance.Translate(this.ErrorMessageResourceName), this.displayName);
        }
    }
}
