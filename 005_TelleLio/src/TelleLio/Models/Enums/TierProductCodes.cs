/*
 * Constant tier product codes for appointments, website, custom or generic apps, three payment
 * options, Clover, deposits, two form kinds and aftercare. Because they are const, their values
 * are compiled into any code that uses them.
 */
namespace TelleLio.Models.Enums
{
    public class TierProductCodes
    {
        public const string Appointments = "APPT";
        public const string Website = "SITE";
        public const string CustomApp = "CAPP";
        public const string GenericApp = "GAPP";
        public const string PaypalPayment = "PAY";
        public const string StripePayment = "ADVPAY";
        public const string ConnectedStripePayment = "CSPAY";
        public const string Clover = "CLOVER";
        public const string Deposit = "DEPOSIT";
        public const string MedForm = "MEDFORM";
        public const string DesForm = "DESFORM";
        public const string Aftercare = "AFTERCARE";
    }
}
