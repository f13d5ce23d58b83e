/*
 * Extends the framework maximum-length check with a localized message: the error text is looked up
 * under the key com_MaxLength and receives the length limit as its {0} argument.
 */
using System.ComponentModel.DataAnnotations;
using BELLATIA.Common.Localize;

namespace BELLATIA.Common.DataValidationAttributes
{

    public class MaxLengthAttribute : System.ComponentModel.DataAnnotations.MaxLengthAttribute
    {
        public MaxLengthAttribute(int maxLength) : base(maxLength)
        {
            this.ErrorMessageResourceName = "com_MaxLength";
        }

        public override string FormatErrorMessage(string name)
        {
            return string.Format(LanguageService.Instance.Translate(this.ErrorMessageResourceName), this.Length);
        }
    }
}
