using Newtonsoft.Json;

namespace TelleLio.Models.RequestModels.Impl
{
    /// <summary>
    /// Defines the <see cref="GetInAppConsultationsRequest" />
    /// </summary>
    public class GetInAppConsultationsRequest : CoreRequestModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GetInAppConsultationsRequest"/> class.
        /// </summary>
        public GetInAppConsultationsRequest() : base()
        {

        }

        /// <summary>
        /// Gets or sets the CustomerId
        /// </summary>
        public long CustomerId { get; set; }

        /// <summary>
        /// A plain long like CustomerId, so an unset employee goes out as 0 rather than null.
        /// </summary>
        public long EmployeeId { get; set; }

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
            // Page and Records are nullable and may be left unset; the signature follows the field
            // values at call time.
            var RequestParms = GetDictionary();
            GenerateSigningString(pApiKey, RequestParms);
        }

        /// <summary>
        /// The Validate
        /// </summary>
        /// <returns>The <see cref="bool"/></returns>
        public bool Validate()
        {
            // Adds no checks for paging or for either id.
            bool pIsValid = base.Validate();
            return pIsValid;
        }
    }
}
