/*
 * Holds an appointment id, a decimal Rating and free-text Comments; no range is enforced on Rating
 * here, signing uses GetDictionary's entries, and Validate returns only CoreRequestModel's check.
 */
using Newtonsoft.Json;

namespace TelleLio.Models.RequestModels.Impl
{
    public class SubmitReviewRequest : CoreRequestModel
    {
        public SubmitReviewRequest() : base()
        {

        }

        public long AppointmentId { get; set; }
        public decimal Rating { get; set; }
        public string Comments { get; set; }

        public override void BuildSigningString(string pApiKey)
        {
            var RequestParms = GetDictionary();
            GenerateSigningString(pApiKey, RequestParms);
        }

        public bool Validate()
        {
            bool pIsValid = base.Validate();
            return pIsValid;
        }
    }
}
