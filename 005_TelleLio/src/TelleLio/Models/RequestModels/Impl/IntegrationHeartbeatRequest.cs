/*
 * Has no fields of its own; it is signed through GetDictionary and GenerateSigningString and
 * validated only by the base Validate.
 */
namespace TelleLio.Models.RequestModels.Impl
{
    public class IntegrationHeartbeatRequest : CoreRequestModel
    {
        public IntegrationHeartbeatRequest() : base()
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
