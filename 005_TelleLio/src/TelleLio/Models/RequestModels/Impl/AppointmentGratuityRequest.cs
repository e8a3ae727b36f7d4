/*
 * Carries a gratuity payment for one appointment and service, signed like the other core requests
 * by passing GetDictionary's result and the key to GenerateSigningString.
 */
namespace TelleLio.Models.RequestModels.Impl
{
    public class AppointmentGratuityRequest : CoreRequestModel
    {
        public AppointmentGratuityRequest() : base()
        {
        }


        public long AppointmentId { get; set; }
        public long ServiceId { get; set; }
        public string TransactionUid { get; set; }
        public long PaymentType { get; set; }
        public string PaymentToken { get; set; }
        public decimal GratuityAmount { get; set; }
        public string UseCard { get; set; }

        public override void BuildSigningString(string pApiKey)
        {
            var message = GetDictionary();
            GenerateSigningString(pApiKey, message);
        }

        /// <summary>
        /// No extra rules apply here, so a zero or negative GratuityAmount is not rejected by this
        /// method.
        /// </summary>
        public bool Validate()
        {
            var ret = base.Validate();
            return ret;
        }

    }
}
