/*
 * Fetches a form for a customer by CustomerId and FormDataId, signed through GetDictionary and
 * GenerateSigningString and validated only by the base class.
 */
namespace TelleLio.Models.RequestModels.Impl
{
    public class GetCustomerFormRequest : CoreRequestModel
    {
        public GetCustomerFormRequest() : base()
        {

        }

        public long CustomerId { get; set; }
        public long FormDataId { get; set; }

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
