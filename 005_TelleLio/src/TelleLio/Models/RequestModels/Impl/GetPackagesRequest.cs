/*
 * The only filter, CustomerId, is nullable and stays null unless set; signing uses the inherited
 * GetDictionary and GenerateSigningString, while Validate returns the base check as is.
 */
using Newtonsoft.Json;

namespace TelleLio.Models.RequestModels.Impl
{
    public class GetPackagesRequest : CoreRequestModel
    {
        public GetPackagesRequest() : base()
        {

        }

        public long? CustomerId { get; set; }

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
