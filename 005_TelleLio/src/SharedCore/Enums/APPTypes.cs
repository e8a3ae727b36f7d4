/*
 * Exposes AppType.Booking as a compile-time constant under the APPTypes name.
 */
namespace SharedCore.Enums
{
    public static class APPTypes
    {
        public const AppType Booking = AppType.Booking;
    }
}
