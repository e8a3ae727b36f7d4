using TelleLio.Models.Models;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace TelleLio.Models.RequestModels.Impl
{
    /// <summary>
    /// Defines the <see cref="SubmitInAppConsultationRequest" />
    /// </summary>
    public class SubmitInAppConsultationRequest : CoreRequestModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SubmitInAppConsultationRequest"/> class.
        /// </summary>
        public SubmitInAppConsultationRequest() : base()
        {
            // Address starts as an empty object so its fields can be set directly; Photos and
            // Messages are not created and stay null until assigned.
            Address = new BIAddress();
        }
        /// <summary>
        /// Gets or sets the ConsultId
        /// </summary>
        public long ConsultId { get; set; }

        /// <summary>
        /// Gets or sets the ServiceId
        /// </summary>
        public long ServiceId { get; set; }

        /// <summary>
        /// Gets or sets the AlternateServiceId
        /// </summary>
        public long? AlternateServiceId { get; set; }

        /// <summary>
        /// Gets or sets the LocationId
        /// </summary>
        public long LocationId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsMobile
        /// </summary>
        public bool IsMobile { get; set; }

        /// <summary>
        /// Gets or sets the Address
        /// </summary>
        public BIAddress Address { get; set; }

        /// <summary>
        /// Gets or sets the Photos
        /// </summary>
        public List<BIServiceConsultationPhoto> Photos { get; set; }

        /// <summary>
        /// Gets or sets the Messages
        /// </summary>
        public List<BIChat> Messages { get; set; }

        /// <summary>
        /// Gets or sets the StatusId
        /// </summary>
        public long StatusId { get; set; }

        /// <summary>
        /// Gets or sets the SelectedEmployeeId
        /// </summary>
        public long SelectedEmployeeId { get; set; }

        /// <summary>
        /// Backing field for CustomerId; the setter only stores the value.
        /// </summary>
        long customerId;
        /// <summary>
        /// Gets or sets the CustomerId
        /// </summary>
        public long CustomerId
        {
            get { return customerId; }
            set
            {
                customerId = value;
            }
        }

        /// <summary>
        /// The BuildSigningString
        /// </summary>
        /// <param name="pApiKey">The pApiKey<see cref="string"/></param>
        public override void BuildSigningString(string pApiKey)
        {
            // Signs from the current field values, including whatever Photos and Messages hold at
            // this point.
            var RequestParms = GetDictionary();
            GenerateSigningString(pApiKey, RequestParms);
        }

        /// <summary>
        /// The Validate
        /// </summary>
        /// <returns>The <see cref="bool"/></returns>
        public bool Validate()
        {
            // Adds no rule for ConsultId, ServiceId or the null Photos and Messages lists.
            bool pIsValid = base.Validate();
            return pIsValid;
        }
    }
}
