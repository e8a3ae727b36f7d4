/*
 * The item is passed by ref, so the handler may replace the caller's reference.
 */
using TelleLio.Models.Models;
using SharedCore.Domain;

namespace TelleLio.AndroidNS.Delegates
{
    public interface IAppointmentUpdateDetailsDelegate
    {
        void UpdateAppointment(ref APPAppointmentItem pItem);
    }

}
