/*
 * Carries a post id, transaction uid, payment type, payment token and a deposit flag that defaults
 * to false; signing covers GetDictionary's entries.
 */
using Newtonsoft.Json;

namespace TelleLio.Models.RequestModels.Impl
{
    public class PurchasePostRequest : CoreRequestModel
    {
        public PurchasePostRequest() : base()
        {

        }

        public long PostId { get; set; }
        public string TransactionUid { get; set; }
        public long PaymentType { get; set; }
        public string PaymentToken { get; set; }
        public bool IsDeposit { get; set; }

        public override void BuildSigningString(string pApiKey)
        {
            var RequestParms = GetDictionary();
            GenerateSigningString(pApiKey, RequestParms);
        }

        /// <summary>
        /// Declared without override, so it hides the base method and runs only when called through
        /// this type; it adds no check of its own.
        /// </summary>
        public bool Validate()
        {
            bool pIsValid = base.Validate();
            return pIsValid;
        }
    }
}
