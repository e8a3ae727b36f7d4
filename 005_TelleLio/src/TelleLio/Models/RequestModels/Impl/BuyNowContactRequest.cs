/*
 * Carries a contact form sent without authentication: a person's name, phone, email and company,
 * plus counts of locations and users. Signing and validation follow the same base calls as the
 * other requests.
 */
namespace TelleLio.Models.RequestModels.Impl
{
    public class BuyNowContactRequest : BaseNoAuthRequestModel
    {
        public BuyNowContactRequest() : base()
        {

        }


        public string Phone { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string CompanyName { get; set; }
        public string Reference { get; set; }
        public long Locations { get; set; }
        public long Users { get; set; }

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
