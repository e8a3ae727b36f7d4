using Newtonsoft.Json;
using System.Collections.Generic;

namespace TelleLio.Models.RequestModels.Impl
{
    /// <summary>
    /// Defines the <see cref="PurchaseAppointmentRequest" />
    /// </summary>
    public class PurchaseAppointmentRequest : CoreRequestModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PurchaseAppointmentRequest"/> class.
        /// </summary>
        public PurchaseAppointmentRequest() : base()
        {

        }

        /// <summary>
        /// Gets or sets the AppointmentId
        /// </summary>
        public long AppointmentId { get; set; }

        /// <summary>
        /// Gets or sets the QuoteId
        /// </summary>
        public long QuoteId { get; set; }

        /// <summary>
        /// Gets or sets the QuoteItemId
        /// </summary>
        public long QuoteItemId { get; set; }

        /// <summary>
        /// Gets or sets the ServiceId
        /// </summary>
        public long ServiceId { get; set; }

        /// <summary>
        /// Gets or sets the TransactionUid
        /// </summary>
        public string TransactionUid { get; set; }

        /// <summary>
        /// Gets or sets the PaymentType
        /// </summary>
        public long PaymentType { get; set; }

        /// <summary>
        /// Gets or sets the PaymentToken
        /// </summary>
        public string PaymentToken { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsDeposit
        /// </summary>
        public bool IsDeposit { get; set; }

        /// <summary>
        /// Gets or sets the AddOnIds
        /// </summary>
        public List<long> AddOnIds { get; set; }

        /// <summary>
        /// Gets or sets the UseCard
        /// </summary>
        public string UseCard { get; set; }

        /// <summary>
        /// The BuildSigningString
        /// </summary>
        /// <param name="pApiKey">The pApiKey<see cref="string"/></param>
        public override void BuildSigningString(string pApiKey)
        {
            // AddOnIds is never created in the constructor, so it stays null unless the caller
            // assigns it before signing.
            var RequestParms = GetDictionary();
            GenerateSigningString(pApiKey, RequestParms);
        }

        /// <summary>
        /// The Validate
        /// </summary>
        /// <returns>The <see cref="bool"/></returns>
        public bool Validate()
        {
            // Adds no payment or id checks.
            bool pIsValid = base.Validate();
            return pIsValid;
        }
    }
}
