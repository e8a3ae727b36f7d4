/*
 * Search radius choices whose numeric value equals the radius they name.
 */
namespace TelleLio.Models.Enums
{
    public enum LocationRadiusTypes
    {
        Five = 5,
        Ten = 10,
        TwentyFive = 25,
        ThirtyFive = 35,
        Fifty = 50
    }
}
