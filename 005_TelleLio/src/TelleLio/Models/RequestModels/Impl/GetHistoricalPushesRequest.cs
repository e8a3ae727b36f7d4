/*
 * Declares no fields, so the signed dictionary holds only what GetDictionary takes from the base;
 * Validate adds nothing to the base check.
 */
namespace TelleLio.Models.RequestModels.Impl
{
    public class GetHistoricalPushesRequest : CoreRequestModel
    {
        public GetHistoricalPushesRequest() : base()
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
