/*
 * No-auth request to resend a registration email for UserId, carrying PasswordHash with it;
 * signing uses GetDictionary and GenerateSigningString, and Validate returns the base result
 * unchanged.
 */
namespace TelleLio.Models.RequestModels.Impl
{
    public class BuyNowResendRegistrationEmailRequest : BaseNoAuthRequestModel
    {
        public BuyNowResendRegistrationEmailRequest() : base()
        {

        }


        public long UserId { get; set; }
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
