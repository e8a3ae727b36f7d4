/*
 * Updates an appointment's money and status details, then signs itself by handing GetDictionary's
 * output with the key to GenerateSigningString; Validate only relays the base result.
 */
namespace TelleLio.Models.RequestModels.Impl
{
    public class AppointmentUpdateRequest : CoreRequestModel
    {
        public AppointmentUpdateRequest() : base()
        {

        }

        public long AppointmentId { get; set; }
        /// <summary>
        /// The nullable decimals let a caller leave an amount unset (null), which is distinct from
        /// sending zero.
        /// </summary>
        public decimal? ManualDiscount { get; set; }
        public decimal? ManualDeposit { get; set; }
        public decimal? ExternalPaymenetAmt { get; set; }
        public decimal? ExternalPaymentGratuity { get; set; }

        /*
         * 0 - No Payment
         * 1 - Has been paid via any other method
         * 2 - Pay with External
         */
        public long PaymentMethod { get; set; }

        /// <summary>
        /// PayUsingCardOnFile is a flag while PayUsingCard is a string, so the card choice travels
        /// in two separate fields.
        /// </summary>
        public bool PayUsingCardOnFile { get; set; }

        public string PayUsingCard { get; set; }
        public bool IsLate { get; set; }
        public bool IsNoShow { get; set; }
        public string AppointmentNote { get; set; }
        public string NoteTitle { get; set; }
        public bool DisablePush { get; set; }
        public string InterfaceCode { get; set; }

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
