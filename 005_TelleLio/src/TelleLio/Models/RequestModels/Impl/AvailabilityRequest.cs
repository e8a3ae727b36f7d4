using TelleLio.Models.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace TelleLio.Models.RequestModels.Impl
{
    /// <summary>
    /// Defines the <see cref="AvailabilityRequest" />
    /// </summary>
    public class AvailabilityRequest : CoreRequestModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AvailabilityRequest"/> class.
        /// </summary>
        public AvailabilityRequest() : base()
        {
            // Starts false, and both add-on lists start empty so callers can append without a null
            // check.
            BypassCanBook = false;
            AddOnIds = new List<long>();
            AddOns = new List<BIAddOn>();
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
        /// Nullable like LocationId, so it may be left unset.
        /// </summary>
        public long? ClosestLocationId { get; set; }


        /// <summary>
        /// Gets or sets the EmployeeId
        /// </summary>
        public long? EmployeeId { get; set; }

        /// <summary>
        /// Gets or sets the ServiceId
        /// </summary>
        public long ServiceId { get; set; }

        /// <summary>
        /// Gets or sets the PackageId
        /// </summary>
        public long? PackageId { get; set; }

        /// <summary>
        /// Gets or sets the PackagePurchaseId
        /// </summary>
        public long? PackagePurchaseId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsMobile
        /// </summary>
        public bool IsMobile { get; set; }

        /// <summary>
        /// Gets or sets the PaddingInMinutes
        /// </summary>
        public long PaddingInMinutes { get; set; }

        /// <summary>
        /// Gets or sets the CustomerId
        /// </summary>
        public long? CustomerId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether BypassCanBook
        /// </summary>
        public bool BypassCanBook { get; set; }
        /// <summary>
        /// Left false by default unless the caller sets it.
        /// </summary>
        public bool BypassEquipment { get; set; }

        /// <summary>
        /// Gets or sets the AddOnIds
        /// </summary>
        public List<long> AddOnIds { get; set; }

        /// <summary>
        /// Gets or sets the AddOns
        /// </summary>
        public List<BIAddOn> AddOns { get; set; }

        /// <summary>
        /// Gets or sets the ServiceConsultId
        /// </summary>
        public long? ServiceConsultId { get; set; }

        /// <summary>
        /// The BuildSigningString
        /// </summary>
        /// <param name="pApiKey">The pApiKey<see cref="string"/></param>
        public override void BuildSigningString(string pApiKey)
        {
            // Signs from the current field values, so set StartDate, NumberOfDays and ServiceId
            // first.
            var RequestParms = GetDictionary();
            GenerateSigningString(pApiKey, RequestParms);
        }

        /// <summary>
        /// The Validate
        /// </summary>
        /// <returns>The <see cref="bool"/></returns>
        public bool Validate()
        {
            // No day-count or date range checks are made.
            bool pIsValid = base.Validate();
            return pIsValid;
        }
    }
}
