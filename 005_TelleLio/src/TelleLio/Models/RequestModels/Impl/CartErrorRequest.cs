/*
 * Records an error for a cart: the cart and order ids, the terminal id, and the transaction and
 * completion payloads as raw JSON strings. It signs and validates through the base members only.
 */
namespace TelleLio.Models.RequestModels.Impl
{
    public class CartErrorRequest : CoreRequestModel
    {
        public CartErrorRequest() : base()
        {

        }

        public long CartId { get; set; }
        public string OrderId { get; set; }
        public string TransactionJson { get; set; }
        public string CompleteJson { get; set; }
        public string TerminalId { get; set; }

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
