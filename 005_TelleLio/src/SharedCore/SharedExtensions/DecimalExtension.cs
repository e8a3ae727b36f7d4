/*
 * Formats a decimal as currency by finding a culture whose region uses the given ISO currency
 * code. When no culture matches, it falls back to a plain two-decimal number.
 */
using SharedCore.Helpers;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace SharedCore.SharedExtensions
{
    public static class DecimalExtension
    {
        /// <summary>
        /// Built once for the type. Each code maps to the first specific culture found for it, so a
        /// code shared by several cultures uses only that one culture's symbol and separators.
        /// Lookups ignore case.
        /// </summary>
        private static readonly Dictionary<string, CultureInfo> ISOCurrenciesToACultureMap =
            CultureInfo.GetCultures(CultureTypes.SpecificCultures)
                .Select(c => new { c, ISOCurrencySymbol = new RegionInfo(c.Name).ISOCurrencySymbol })
                .GroupBy(x => x.ISOCurrencySymbol)
                .ToDictionary(g => g.Key, g => g.First().c, StringComparer.OrdinalIgnoreCase);

        public static string FormatCurrency(this decimal amount, string currencyCode)
        {
            CultureInfo culture;
            // A null code throws here.
            if (ISOCurrenciesToACultureMap.TryGetValue(currencyCode, out culture))
            {
                return string.Format(culture, "{0:C}", amount);
            }
            else
            {
                // The fallback has no currency symbol and uses the current culture's decimal
                // separator.
                return amount.ToString("0.00");
            }
        }
    }
}
