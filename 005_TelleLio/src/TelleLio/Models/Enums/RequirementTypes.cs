/*
 * One-letter requirement codes: in-app, in-store, prerequisite, or not bookable.
 */
namespace TelleLio.Models.Enums
{
    public class RequirementTypes
    {
        public const string InApp = "A";
        public const string InStore = "S";
        public const string PreReq = "P";
        public const string NotBookable = "N";
    }
}
