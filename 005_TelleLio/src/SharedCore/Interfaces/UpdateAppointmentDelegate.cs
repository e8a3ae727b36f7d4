/*
 * Single callback that hands an updated appointment item to its listener.
 */
using SharedCore.Domain;

namespace SharedCore.Interfaces
{
    public interface UpdateAppointmentDelegate
    {
        void AppointmentUpdated(APPAppointmentItem pItem);
    }
}
