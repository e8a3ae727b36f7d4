/*
 * Both PackageId and PackageAvailabilityId are non-nullable, so either one left unset is sent as
 * 0; signing goes through GetDictionary and GenerateSigningString, and Validate checks nothing
 * extra.
 */
using Newtonsoft.Json;

namespace TelleLio.Models.RequestModels.Impl
{
    public class GetPackageRequest : CoreRequestModel
    {
        public GetPackageRequest() : base()
        {

        }

        public long PackageId { get; set; }
        public long PackageAvailabilityId { get; set; }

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
