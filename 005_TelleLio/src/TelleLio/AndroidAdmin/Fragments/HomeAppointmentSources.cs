/*
 * Three sources of appointment lists on the home screen, valued 0 to 2.
 */
namespace TelleLio.AndroidAdmin.Fragments
{
    public enum HomeAppointmentSources
    {
        Appointments,
        Requests,
        Consultations
    }
}
