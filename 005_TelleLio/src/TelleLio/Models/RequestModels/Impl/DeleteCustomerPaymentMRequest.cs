/*
 * Carries one CustomerSource string naming the payment item to delete; it is signed like the other
 * core requests and validated only by the base check.
 */
namespace TelleLio.Models.RequestModels.Impl
{
    public class DeleteCustomerPaymentMRequest : CoreRequestModel
    {
        public DeleteCustomerPaymentMRequest() : base()
        {

        }

        public string CustomerSource { get; set; }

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
