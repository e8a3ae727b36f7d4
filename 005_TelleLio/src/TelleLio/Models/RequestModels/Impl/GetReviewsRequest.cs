using Newtonsoft.Json;

namespace TelleLio.Models.RequestModels.Impl
{
    /// <summary>
    /// Defines the <see cref="GetReviewsRequest" />
    /// </summary>
    public class GetReviewsRequest : CoreRequestModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GetReviewsRequest"/> class.
        /// </summary>
        public GetReviewsRequest() : base()
        {

        }

        /// <summary>
        /// Gets or sets the ServiceId
        /// </summary>
        public long ServiceId { get; set; }

        /// <summary>
        /// Gets or sets the CustomerId
        /// </summary>
        public long CustomerId { get; set; }

        /// <summary>
        /// Gets or sets the Page
        /// </summary>
        public int? Page { get; set; }

        /// <summary>
        /// Gets or sets the Records
        /// </summary>
        public int? Records { get; set; }

        /// <summary>
        /// The BuildSigningString
        /// </summary>
        /// <param name="pApiKey">The pApiKey<see cref="string"/></param>
        public override void BuildSigningString(string pApiKey)
        {
            // ServiceId and CustomerId default to 0 when unset, while Page and Records stay null;
            // the signature is taken from these values as they stand.
            var RequestParms = GetDictionary();
            GenerateSigningString(pApiKey, RequestParms);
        }

        /// <summary>
        /// The Validate
        /// </summary>
        /// <returns>The <see cref="bool"/></returns>
        public bool Validate()
        {
            // No paging or id checks here; the result is exactly the base result.
            bool pIsValid = base.Validate();
            return pIsValid;
        }
    }
}
