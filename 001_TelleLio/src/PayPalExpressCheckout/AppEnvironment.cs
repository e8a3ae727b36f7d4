/*
 * Two-value environment switch for PayPal checkout, separate from SharedCore's four-value
 * AppEnvironment.
 */
namespace PayPalExpressCheckout
{
    public enum AppEnvironment
    {
        Development,
        Production
    }
}
