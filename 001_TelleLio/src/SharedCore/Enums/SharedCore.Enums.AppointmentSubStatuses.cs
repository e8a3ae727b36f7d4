/*
 * Finer appointment states from Cancelled to CheckedIn, with None (0) as the default value.
 */
namespace SharedCore.Enums
{
    public enum AppointmentSubStatuses
    {
        None = 0,
        Cancelled = 1,
        NotConfirmed = 2,
        Confirmed = 3,
        NotArrived = 4,
        Arrived = 5,
        CheckedIn = 6
    }
}
