/*
 * CustomerId is a plain long, so an unset request carries 0; signing and validation come straight
 * from CoreRequestModel through GetDictionary, GenerateSigningString and base.Validate.
 */
using Newtonsoft.Json;

namespace TelleLio.Models.RequestModels.Impl
{
    public class GetCustomerRequest : CoreRequestModel
    {
        public GetCustomerRequest() : base()
        {

        }

        public long CustomerId { get; set; }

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
