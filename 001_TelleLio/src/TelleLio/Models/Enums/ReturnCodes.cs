/*
 * Service result codes: 0 is Success, which is also the default of an unset value, and 1 to 14
 * name failure reasons.
 */
namespace TelleLio.Models.Enums
{
    public enum ReturnCodes
    {
        Success = 0,
        Failure = 1,
        Unauthorized = 2,
        NotActivated = 3,
        NotEnabled = 4,
        NotFound = 5,
        OutOfDate = 6,
        GenericAppNotAllowed = 7,
        AccountAlreadyExists = 8,
        NoSlots = 9,
        TokenExpired = 10,
        NoServices = 11,
        InActiveService = 12,
        InActiveServiceNoStaff = 13,
        RequireValidEmail = 14
    }
}
