namespace TelleLio.Models.Enums
{
    /// <summary>
    /// An appointment's StatusId (AppointmentStatus) as the schedule screens name them: a change
    /// request waits on the business (InProgress_E).
    /// </summary>
    public enum AppointmentStatuses : long
    {
        PENDING = AppointmentStatus.Requested,
        CHANGED = AppointmentStatus.InProgress_E,
        COMPLETED = AppointmentStatus.Complete
    }

    /// <summary>
    /// StatusId of an appointment the business deleted: it leaves every list.
    /// </summary>
    public enum ApptStatus
    {
        Deleted = 7
    }
}
