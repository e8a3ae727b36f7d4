/*
 * Sends a single free-text Text field, null when unset; the signing string comes from
 * GetDictionary and the API key, and Validate accepts whatever the base check accepts.
 */
using Newtonsoft.Json;

namespace TelleLio.Models.RequestModels.Impl
{
    public class SubmitFeedbackRequest : CoreRequestModel
    {
        public SubmitFeedbackRequest() : base()
        {

        }

        public string Text { get; set; }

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
