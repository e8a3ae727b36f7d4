using SharedCore.Domain;

namespace SharedCore.Enums
{
    /// <summary>
    /// How the user signed in last; stored as an int, one number per AuthenticationProvider.
    /// </summary>
    public enum LoginMethod
    {
        UsernamePassword = AuthenticationProvider.Local
    }

    /// <summary>
    /// Activity codes of the appointment hub's broadcastMessage. From 12 on, a code is 12 plus the
    /// AppointmentSubStatuses value the appointment reached.
    /// </summary>
    public enum BroadcastActions
    {
        CheckedIn = 12 + (int)AppointmentSubStatuses.CheckedIn
    }
}
