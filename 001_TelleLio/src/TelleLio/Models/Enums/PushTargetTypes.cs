/*
 * String codes for push notification targets; match them exactly, since "A" is also the start of
 * the other three.
 */
namespace TelleLio.Models.Enums
{
    public static class PushTargetTypes
    {
        public const string Appointment = "A";
        public const string AppointmentRecurring = "AR";
        public const string AppointmentBooked = "AB";
        public const string AppointmentFollowup = "AF";
    }
}
