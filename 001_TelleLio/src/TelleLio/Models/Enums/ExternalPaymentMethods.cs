/*
 * Ids for payment methods recorded outside the app, plus GetName, which gives a display label for
 * some of them.
 */
using System;

namespace TelleLio.Models.Enums
{
    public class ExternalPaymentMethods
    {
        public const long Cash = 1;
        [Obsolete("No longer used - please select one of Visa, Mastercard, Debit, Amex for future development.")]
        public const long Card = 2;
        public const long Visa = 5;
        public const long Mastercard = 6;
        public const long Debit = 7;
        public const long Amex = 8;
        /// <summary>
        /// ExternalSystem sits at 100, apart from the run of ids from 1 to 9.
        /// </summary>
        public const long ExternalSystem = 100;
        // A card on file, charged through the app's own payments.
        public const long Lannenix = 9;

        public const long PayApp = 3;
        public const long Cojilio = 4;

        /// <summary>
        /// GetName maps an id to its label. Any id without a case, including Card, Lannenix,
        /// ExternalSystem and Cojilio, falls through to an empty string, so callers must expect ""
        /// as well as a name.
        /// </summary>
        public static string GetName(long pTypeId)
        {
            switch (pTypeId)
            {
                case Cash: return "Cash";
                case Debit: return "Debit";
                case Visa: return "Visa";
                case Mastercard: return "Mastercard";
                case Amex: return "Amex";
                case PayApp: return "Payment App";
            }

            return "";
        }

    }
}
