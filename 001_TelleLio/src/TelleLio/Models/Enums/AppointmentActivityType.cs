/*
 * Appointment history events numbered 1 to 16 with no zero member, so a default value matches none
 * of them.
 */
namespace TelleLio.Models.Enums
{
    public enum AppointmentActivityType : int
    {
        Booked = 1,
        Requested = 2,
        RequestConfirmed = 3,
        Cancelled = 4,
        RequestCancelled = 5,
        ConfirmedEdited = 6,
        RequestEdited = 7,
        Rescheduled = 8,
        Completed = 9,
        CompleteLate = 10,
        CancelNoShow = 11,
        SCustomerConfirmed = 12,
        SCustomerCancelled = 13,
        SCustomerArrived = 14,
        SCheckedIn = 15,
        SReminderSent = 16,
    }
}
