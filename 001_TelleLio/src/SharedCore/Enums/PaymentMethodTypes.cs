/*
 * How a payment is made: card (0, the default) or PayPal Express Checkout (1).
 */
namespace SharedCore.Enums
{
    public enum PaymentMethodTypes
    {
        Card = 0,
        PaypalExpressCheckout = 1
    }
}
