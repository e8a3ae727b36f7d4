/*
 * No-auth request that asks for a user's email to be changed, identified by UserId and
 * PasswordHash; it signs through GetDictionary and GenerateSigningString and adds no validation
 * beyond the base.
 */
namespace TelleLio.Models.RequestModels.Impl
{
    public class BuyNowChangeUserEmailRequest : BaseNoAuthRequestModel
    {
        public BuyNowChangeUserEmailRequest() : base()
        {

        }


        public long UserId { get; set; }
        public string NewEmail { get; set; }
        public string PasswordHash { get; set; }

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
