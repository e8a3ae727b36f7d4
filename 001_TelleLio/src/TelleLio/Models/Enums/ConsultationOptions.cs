/*
 * One-letter codes for a consultation that is not offered (N), required (R) or optional (O).
 */
namespace TelleLio.Models.Enums
{
    public class ConsultationOptions
    {
        public ConsultationOptions()
        {
        }

        public static string NoConsultation = "N";
        public static string RequiredConsultation = "R";
        public static string OptionalConsultation = "O";
    }
}
