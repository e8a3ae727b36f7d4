using SharedCore.Domain;

namespace TelleLio.AndroidAdmin.Delegates
{
    /// <summary>
    /// Holds the appointment before it is rescheduled.
    /// </summary>
    public class RescheduleAppointmentDelegate
    {
        /// <summary>
        /// Original request body
        /// </summary>
        /// <value>The original request.</value>
        public APPAppointmentItem OriginalRequest { get; set; }
    }
}
