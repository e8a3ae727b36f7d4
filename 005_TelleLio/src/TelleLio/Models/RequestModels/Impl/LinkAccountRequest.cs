/*
 * Names another company plus the user name and password to link with; it signs like the other core
 * requests and leaves these three fields unchecked in Validate.
 */
namespace TelleLio.Models.RequestModels.Impl
{
    public class LinkAccountRequest : CoreRequestModel
    {
        public LinkAccountRequest() : base()
        {

        }

        public long LinkCompanyId { get; set; }
        public string LinkUserName { get; set; }
        public string LinkPassword { get; set; }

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
