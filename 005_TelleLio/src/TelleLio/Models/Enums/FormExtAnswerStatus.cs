/*
 * Constant status strings for a form answer: created, started, submitted or expired.
 */
namespace TelleLio.Models.Enums
{
    public class FormExtAnswerStatus
    {
        public const string Created = "Created";
        public const string Started = "Started";
        public const string Submitted = "Submitted";
        public const string Expired = "Expired";
    }
}
