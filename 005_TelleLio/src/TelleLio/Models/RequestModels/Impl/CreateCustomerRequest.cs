/*
 * Creates a customer from name, email, phone with country code and an address; the constructor
 * gives Address an empty BIAddress, so it is non-null unless replaced. Signing and validation use
 * the base members only.
 */
using TelleLio.Models.Models;

namespace TelleLio.Models.RequestModels.Impl
{
    public class CreateCustomerRequest : CoreRequestModel
    {
        public CreateCustomerRequest() : base()
        {
            Address = new BIAddress();
        }


        public string FirstName { get; set; }
        public string LastName { get; set; }
        public BIAddress Address { get; set; }
        public string Email { get; set; }
        public string CountryCode { get; set; }
        public string Phone { get; set; }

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
