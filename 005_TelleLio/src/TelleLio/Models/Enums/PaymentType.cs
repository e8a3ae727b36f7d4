/*
 * Numeric payment provider codes: Stripe 1, PayPal 2, Clover 3.
 */
namespace TelleLio.Models.Enums
{
    public class PaymentType
    {
        public static long Stripe = 1;
        public static long PayPal = 2;
        public static long Clover = 3;
    }
}
