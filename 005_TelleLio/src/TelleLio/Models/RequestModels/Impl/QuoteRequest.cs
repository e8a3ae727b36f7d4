using TelleLio.Models.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace TelleLio.Models.RequestModels.Impl
{
    /// <summary>
    /// Defines the <see cref="QuoteRequest" />
    /// </summary>
    public class QuoteRequest : CoreRequestModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="QuoteRequest"/> class.
        /// </summary>
        public QuoteRequest() : base()
        {
            // Items and both add-on lists start empty, so callers can append without a null check.
            Items = new List<QuoteItemRequest>();
            AddOnIds = new List<long>();
            AddOns = new List<BIAddOn>();
        }

        /// <summary>
        /// Gets or sets the QuoteId
        /// </summary>
        public long QuoteId { get; set; }

        /// <summary>
        /// Gets or sets the QuoteGuid
        /// </summary>
        public string QuoteGuid { get; set; }

        /// <summary>
        /// Gets or sets the ItemId
        /// </summary>
        public long ItemId { get; set; }

        /// <summary>
        /// Gets or sets the ServiceId
        /// </summary>
        public long ServiceId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsMobile
        /// </summary>
        public bool IsMobile { get; set; }
        /// <summary>
        /// Plain longs, so unset distance and padding go out as 0.
        /// </summary>
        public long DistanceInKms { get; set; }
        public long PaddingInMinutes { get; set; }


        /// <summary>
        /// Gets or sets the PackageId
        /// </summary>
        public long? PackageId { get; set; }

        /// <summary>
        /// Gets or sets the PackagePurchaseId
        /// </summary>
        public long? PackagePurchaseId { get; set; }

        /// <summary>
        /// Gets or sets the CouponId
        /// </summary>
        public long? CouponId { get; set; }

        /// <summary>
        /// Gets or sets the LocationId
        /// </summary>
        public long LocationId { get; set; }

        /// <summary>
        /// Gets or sets the EmployeeId
        /// </summary>
        public long EmployeeId { get; set; }

        /// <summary>
        /// Gets or sets the CustomerId
        /// </summary>
        public long? CustomerId { get; set; }

        /// <summary>
        /// Gets or sets the RequestedDate
        /// </summary>
        [JsonConverter(typeof(Converters.DateTimeJsonConverter))]
        public DateTime RequestedDate { get; set; }

        /// <summary>
        /// Gets or sets the RequestedTime
        /// </summary>
        public TimeSpan RequestedTime { get; set; }


        /// <summary>
        /// Gets or sets a value indicating whether AdminOverrideAnySlot
        /// </summary>
        public bool AdminOverrideAnySlot { get; set; }
        /// <summary>
        /// Left false by default, like AdminOverrideAnySlot, unless the caller sets it.
        /// </summary>
        public bool BypassEquipment { get; set; }

        /// <summary>
        /// Set when the quote moves an existing appointment rather than booking a new one.
        /// </summary>
        public bool ForReschedule { get; set; }

        /// <summary>
        /// Gets or sets the Items
        /// </summary>
        public List<QuoteItemRequest> Items { get; set; }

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
        /// Gets or sets the DiscountCode
        /// </summary>
        public string DiscountCode { get; set; }

        /// <summary>
        /// For a mobile booking: the location nearest the client's address.
        /// </summary>
        public long? ClosestLocationId { get; set; }

        public int? Qty { get; set; }

        /// <summary>
        /// The BuildSigningString
        /// </summary>
        /// <param name="pApiKey">The pApiKey<see cref="string"/></param>
        public override void BuildSigningString(string pApiKey)
        {
            // The signature comes from the current field values, so set Items, the date and the
            // time before signing.
            var RequestParms = GetDictionary();
            GenerateSigningString(pApiKey, RequestParms);
        }

        /// <summary>
        /// The Validate
        /// </summary>
        /// <returns>The <see cref="bool"/></returns>
        public bool Validate()
        {
            // Only the base checks apply; neither an empty Items list nor an unset date is
            // rejected.
            bool pIsValid = base.Validate();
            return pIsValid;
        }
    }
}
