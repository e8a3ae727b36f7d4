/*
 * Carries no fields of its own, so only the base members go into the dictionary that
 * GenerateSigningString signs; Validate relays the base result.
 */
namespace TelleLio.Models.RequestModels.Impl
{
    public class GetClassesLocationsRequest : CoreRequestModel
    {
        public GetClassesLocationsRequest() : base()
        {
        }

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
