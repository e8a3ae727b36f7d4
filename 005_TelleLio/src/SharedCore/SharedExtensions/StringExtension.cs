/*
 * Turns a money-formatted string into a currency string for an ISO code.
 */
using SharedCore.Helper;
using SharedCore.Helpers;

namespace SharedCore.SharedExtensions
{
    public static class StringExtension
    {
        public static string ToCurrency(this string str, string code)
        {
            string ret = "";
            try
            {
                decimal dec = SharedStaticHelper.ToDecimalFromMoneyFormattedDecimal(str);
                ret = dec.FormatCurrency(code);
            }
            catch { }
            return ret;
        }
    }
}
