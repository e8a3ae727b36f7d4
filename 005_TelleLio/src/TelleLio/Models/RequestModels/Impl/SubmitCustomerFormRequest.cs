/*
 * Sends a customer's form data as a BIForm, with the customer and form-data ids and a Submit flag;
 * Form is not created by the constructor, so it is null until set.
 */
using TelleLio.Models.Models;

namespace TelleLio.Models.RequestModels.Impl
{
    public class SubmitCustomerFormRequest : CoreRequestModel
    {
        public SubmitCustomerFormRequest() : base()
        {

        }

        public long CustomerId { get; set; }
        public long FormDataId { get; set; }
        public bool Submit { get; set; }
        public BIForm Form { get; set; }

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
