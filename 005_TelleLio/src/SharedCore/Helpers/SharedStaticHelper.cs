using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace SharedCore.Helpers
{
    public static class SharedStaticHelper
    {
        /// <summary>One @ with a name before it and a dotted domain after it, no spaces.</summary>
        public static bool IsValidEmail(string pEmail)
        {
            return !string.IsNullOrWhiteSpace(pEmail)
                && System.Text.RegularExpressions.Regex.IsMatch(pEmail.Trim(), @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }

        /// <summary>
        /// "$1,234.50" → 1234.50: the digits, the sign and the decimal point of the text.
        /// </summary>
        public static decimal ToDecimalFromMoneyFormattedDecimal(this string pText)
        {
            var sep = CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator;
            var clean = new StringBuilder();
            foreach (var ch in pText ?? "")
            {
                if (char.IsDigit(ch) || ch == '-')
                {
                    clean.Append(ch);
                }
                else if (sep.IndexOf(ch) >= 0)
                {
                    clean.Append('.');
                }
            }
            return clean.Length == 0 ? 0 : decimal.Parse(clean.ToString(), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The child elements of the document's root as name → text, e.g. the theme file's
        /// &lt;PrimaryColor&gt;#796EFF&lt;/PrimaryColor&gt;.
        /// </summary>
        public static Dictionary<string, string> XmlToDictionary(string pXml)
        {
            return XDocument.Parse(pXml).Root.Elements().ToDictionary(x => x.Name.LocalName, x => x.Value);
        }
    }
}
