/*
 * One-letter codes for whether a service needs consultation: none, required or optional.
 */
namespace TelleLio.Models.Enums
{
    public class ConsultationOptions
    {
        public static string NoConsultation = "N";
        public static string RequiredConsultation = "R";
        public static string OptionalConsultation = "O";
    }
}
