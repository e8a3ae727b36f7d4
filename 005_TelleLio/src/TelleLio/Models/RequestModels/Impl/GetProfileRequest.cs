/*
 * Targets one user through TargetUserId, a long that defaults to 0; the request is signed from
 * GetDictionary's entries and validated only by CoreRequestModel's own check.
 */
using Newtonsoft.Json;

namespace TelleLio.Models.RequestModels.Impl
{
    public class GetProfileRequest : CoreRequestModel
    {
        public GetProfileRequest() : base()
        {

        }

        public long TargetUserId { get; set; }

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
