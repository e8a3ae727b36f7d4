/*
 * Names the two deployment environments for the PayPal checkout code.
 */
namespace PayPalExpressCheckout
{
    public enum AppEnvironment
    {
        Development = 0,
        Production = 1
    }
}
