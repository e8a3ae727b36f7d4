/*
 * Carries a single company-profile flag, AnarchyMode, and signs and validates through the base
 * members like the other core requests.
 */
namespace TelleLio.Models.RequestModels.Impl
{
    public class UpdateCompanyProfileRequest : CoreRequestModel
    {
        public UpdateCompanyProfileRequest() : base()
        {

        }


        public bool AnarchyMode { get; set; }

        public override void BuildSigningString(string pApiKey)
        {
            var message = GetDictionary();
            GenerateSigningString(pApiKey, message);
        }

        public bool Validate()
        {
            var ret = base.Validate();
            return ret;
        }
    }
}
