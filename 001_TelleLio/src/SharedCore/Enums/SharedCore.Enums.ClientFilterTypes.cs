/*
 * Client list filters stored as long; implicit increments number them 1 to 4.
 */
namespace SharedCore.Enums
{
    public enum ClientFilterTypes : long
    {
        ByService = 1,
        ByLoyalty,
        ByInactivity,
        ByRegistrationDate
    }                           
}
