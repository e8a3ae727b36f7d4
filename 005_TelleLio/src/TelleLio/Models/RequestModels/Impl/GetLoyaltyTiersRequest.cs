/*
 * Has no fields beyond CoreRequestModel, so its signature covers only inherited values returned by
 * GetDictionary, and Validate simply returns what the base check reports.
 */
using Newtonsoft.Json;

namespace TelleLio.Models.RequestModels.Impl
{
    public class GetLoyaltyTiersRequest : CoreRequestModel
    {
        public GetLoyaltyTiersRequest() : base()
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
