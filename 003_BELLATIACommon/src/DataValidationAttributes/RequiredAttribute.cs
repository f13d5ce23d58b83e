/*
 * Extends the framework required-field check so that its error text comes from the translation
 * service under the key com_Required. The validation itself is left entirely to the base class.
 */
using BELLATIA.Common.Localize;

namespace BELLATIA.Common.DataValidationAttributes
{
    public class RequiredAttribute : System.ComponentModel.DataAnnotations.RequiredAttribute
    {
        private string _displayName;


        public RequiredAttribute()
        {
            this.ErrorMessageResourceName = "com_Required";
        }

      
        public override bool IsValid(object value)
        {
            return base.IsValid(value);
        }

        public override string FormatErrorMessage(string name)
        {
            return string.Format(LanguageService.Instance.Translate(this.ErrorMessageResourceName), _displayName);
        }
    }
}
