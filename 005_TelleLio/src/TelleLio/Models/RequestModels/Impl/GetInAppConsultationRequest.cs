/*
 * Asks by a single ConsultationId, which defaults to 0 when unset; the signing string is built
 * from GetDictionary's output and the API key, and Validate adds no rule.
 */
using Newtonsoft.Json;

namespace TelleLio.Models.RequestModels.Impl
{
    public class GetInAppConsultationRequest : CoreRequestModel
    {
        public GetInAppConsultationRequest() : base()
        {

        }

        public long ConsultationId { get; set; }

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
