/*
 * Numeric external payment method codes, with 100 for an external system; Card (2) is marked
 * Obsolete, so any use of it gives a warning that points to the brand codes 5 to 8.
 */
using System;

namespace TelleLio.Models.Enums
{
    public class ExternalPaymentMethods
    {
        public static long Cash = 1;
        [Obsolete("No longer used - please select one of Visa, Mastercard, Debit, Amex for future development.")]
        public static long Card = 2;
        public static long PayApp = 3;
        public static long Cojilio = 4;

        public static long Visa = 5;
        public static long Mastercard = 6;
        public static long Debit = 7;
        public static long Amex = 8;

        public static long ExternalSystem = 100;
    }
}
