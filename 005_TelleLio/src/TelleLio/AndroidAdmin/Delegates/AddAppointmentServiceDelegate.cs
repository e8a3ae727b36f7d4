using SharedCore.Domain;

namespace TelleLio.AndroidAdmin.Delegates
{
    /// <summary>
    /// Holds the appointment request as it first arrived.
    /// </summary>
    public class AddAppointmentServiceDelegate
    {
        /// <summary>
        /// Original request body
        /// </summary>
        /// <value>The original request.</value>
        public APPAppointmentItem OriginalRequest { get; set; }
    }
}
