using TelleLio.Models.Models;
using Newtonsoft.Json;
using System;

namespace TelleLio.Models.RequestModels.Impl
{
    /// <summary>
    /// Defines the <see cref="GetAppointmentsRequest" />
    /// </summary>
    public class GetAppointmentsRequest : CoreRequestModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GetAppointmentsRequest"/> class.
        /// </summary>
        public GetAppointmentsRequest() : base()
        {
            
        }

        /// <summary>
        /// Gets or sets the StartDate
        /// </summary>
        [JsonConverter(typeof(Converters.DateTimeJsonConverter))]
        public DateTime StartDate { get; set; }

        /// <summary>
        /// Gets or sets the NumberOfDays
        /// </summary>
        public long NumberOfDays { get; set; }

        /// <summary>
        /// Gets or sets the LocationId
        /// </summary>
        public long? LocationId { get; set; }

        /// <summary>
        /// Gets or sets the EmployeeId
        /// </summary>
        public long? EmployeeId { get; set; }

        /// <summary>
        /// Gets or sets the CustomerId
        /// </summary>
        public long? CustomerId { get; set; }

        /// <summary>
        /// Gets or sets the ServiceId
        /// </summary>
        public long? ServiceId { get; set; }

        /// <summary>
        /// Gets or sets the ServiceFutureRange
        /// </summary>
        public long? ServiceFutureRange { get; set; }

        /// <summary>
        /// Gets or sets the LastCycle
        /// </summary>
        public DateTime LastCycle { get; set; }


        /// <summary>
        /// The three flags default to false, so cancelled appointments and assigned forms are only
        /// requested when a caller sets them.
        /// </summary>
        public bool ShowCustomerMobileCancelled { get; set; }
        public bool ShowAllCancelled { get; set; }
        public bool ShowAssignedForms { get; set; }

        /// <summary>
        /// The BuildSigningString
        /// </summary>
        /// <param name="pApiKey">The pApiKey<see cref="string"/></param>
        public override void BuildSigningString(string pApiKey)
        {
            // LastCycle is not nullable, so an unset value is signed as DateTime.MinValue;
            // StartDate goes through the custom date converter, while LastCycle uses Newtonsoft's
            // default format.
            var RequestParms = GetDictionary();
            GenerateSigningString(pApiKey, RequestParms);
        }

        /// <summary>
        /// The Validate
        /// </summary>
        /// <returns>The <see cref="bool"/></returns>
        public bool Validate()
        {
            // Returns the base result unchanged.
            bool pIsValid = base.Validate();
            return pIsValid;
        }
    }
}
