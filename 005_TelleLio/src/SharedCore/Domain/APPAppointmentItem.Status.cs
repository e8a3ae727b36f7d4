using TelleLio.Models.Enums;

namespace SharedCore.Domain
{
    public partial class APPAppointmentItem
    {
        /// <summary>
        /// The appointment's Status (its StatusId) as the detail screen names them.
        /// </summary>
        public enum _Status
        {
            pending = (int)AppointmentStatus.Requested,
            confirmed = (int)AppointmentStatus.Booked,
            pendingWaitingClient = (int)AppointmentStatus.InProgress_C,
            requestUpdate = (int)AppointmentStatus.InProgress_E,
            cancelled = (int)AppointmentStatus.Cancelled,
            complete = (int)AppointmentStatus.Complete
        }
    }
}
