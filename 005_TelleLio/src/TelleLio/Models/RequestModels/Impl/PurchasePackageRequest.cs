/*
 * Bundles package and location ids, a payment type code, a transaction uid and a payment token.
 * Every numeric field defaults to 0 and every string to null, and Validate checks nothing beyond
 * the base.
 */
using Newtonsoft.Json;

namespace TelleLio.Models.RequestModels.Impl
{
    public class PurchasePackageRequest : CoreRequestModel
    {
        public PurchasePackageRequest() : base()
        {

        }

        public long PackageId { get; set; }
        public string TransactionUid { get; set; }
        public long LocationId { get; set; }
        public long PaymentType { get; set; }
        public string PaymentToken { get; set; }
        

        public override void BuildSigningString(string pApiKey)
        {
            var RequestParms = GetDictionary();
            GenerateSigningString(pApiKey, RequestParms);
        }

        public bool Validate()
        {
            bool pIsValid = base.Validate();
            return pIsValid;
        }
    }
}
