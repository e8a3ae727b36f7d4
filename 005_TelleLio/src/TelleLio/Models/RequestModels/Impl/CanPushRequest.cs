/*
 * Adds no fields to CoreRequestModel: signing hands the inherited GetDictionary result and the API
 * key to GenerateSigningString, and Validate returns the inherited check unchanged.
 */
using Newtonsoft.Json;

namespace TelleLio.Models.RequestModels.Impl
{
    public class CanPushRequest : CoreRequestModel
    {
        public CanPushRequest() : base()
        {

        }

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
