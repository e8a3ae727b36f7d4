namespace TelleLio.Models.Enums
{
    /// <summary>
    /// Short codes tagging history entries by what they refer to. Most start with the letter of
    /// their area: A, C, P or I. Codes are one or two characters.
    /// </summary>
    public class HistoryReferenceTypes
    {
        public static string Appointment = "A";
        public static string ClassAppointment = "CA";
        public static string InAppConsultation = "I";
        public static string Package = "P";
        public static string AppointmentBooking = "AB";
        public static string AppointmentDeposit = "AD";
        public static string AppointmentPayment = "AP";
        public static string AppointmentEdit = "AE";
        public static string AppointmentComplete = "AC";
        public static string PackagePurchase = "PP";
        public static string PackageServiceRedeem = "PR";
        public static string ClassBooked = "CB";
        public static string ClassDeposit = "CD";
        public static string ClassPayment = "CP";
        public static string ClassComplete = "CC";
        public static string ClassNoShow = "CN";
        public static string ClassCancelled = "CX";
        public static string InAppConsultationSubmitted = "IS";
        public static string InAppConsultationUpdated = "IU";
        public static string BlogPayment = "BP";
        public static string UserRegistration = "UR";

    }
}
