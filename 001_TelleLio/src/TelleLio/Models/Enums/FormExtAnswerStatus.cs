/*
 * Status names for a form answer, held as the text itself: Created, Started, Submitted, Expired.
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
