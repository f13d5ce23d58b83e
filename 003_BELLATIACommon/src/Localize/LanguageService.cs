using System.Collections.Generic;

namespace BELLATIA.Common.Localize
{
    /// <summary>
    /// Gives the text of a message key. A key the table lacks gives the key itself, so a missing
    /// translation shows where it is used; a null or empty key gives an empty text.
    /// </summary>
    public class LanguageService
    {
        private static readonly LanguageService instance = new LanguageService();

        private readonly Dictionary<string, string> strings = new Dictionary<string, string>
        {
            { "com_Required", "A value is required." },
            { "com_MaxLength", "The value can be at most {0} characters long." }
        };

        public static LanguageService Instance
        {
            get { return instance; }
        }

        public string Translate(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return string.Empty;
            }
            string text;
            return strings.TryGetValue(key, out text) ? text : key;
        }
    }
}
