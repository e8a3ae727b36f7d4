/*
 * Callback contract that hands a listener one changed APPAppointmentItem.
 */
using SharedCore.Domain;

namespace SharedCore.Interfaces
{
    public interface UpdateAppointmentDelegate
    {
        void AppointmentUpdated(APPAppointmentItem pItem);
    }
}
