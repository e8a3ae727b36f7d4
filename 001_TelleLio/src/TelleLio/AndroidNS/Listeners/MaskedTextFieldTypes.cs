/*
 * Input masks for text fields: currency or a custom pattern.
 */
namespace TelleLio.AndroidNS.Listeners
{
    public enum MaskedTextFieldTypes
    {
        Currency, Custom
    }
}
