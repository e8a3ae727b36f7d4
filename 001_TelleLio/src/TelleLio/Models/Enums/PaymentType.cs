/*
 * Ids for payment processors: 1 Stripe, 2 PayPal, 3 Clover.
 */
namespace TelleLio.Models.Enums
{
    public class PaymentType
    {
        public PaymentType()
        {
        }

        
        public static long Stripe = 1;
        public static long PayPal = 2;
        public static long Clover = 3;
    }
}
