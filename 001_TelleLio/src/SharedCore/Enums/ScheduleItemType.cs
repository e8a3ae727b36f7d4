/*
 * Kinds of schedule entry, numbered 0 to 6, with Appointment as the default value.
 */
namespace SharedCore.Enums
{
    public enum ScheduleItemType
    {
        Appointment = 0,
        Reminder = 1,
        AppConsultation = 2,
        WaitingList = 3,
        Blocked = 4,
        Other = 5,
        EmptyItem = 6
    }
}
