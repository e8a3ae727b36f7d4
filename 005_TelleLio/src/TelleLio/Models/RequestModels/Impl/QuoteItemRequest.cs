using TelleLio.Models.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace TelleLio.Models.RequestModels.Impl
{
    /// <summary>
    /// Defines the <see cref="QuoteItemRequest" />
    /// </summary>
    public class QuoteItemRequest : CoreRequestModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="QuoteItemRequest"/> class.
        /// </summary>
        public QuoteItemRequest() : base()
        {
            // Both add-on lists start empty, so callers can append without a null check.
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
        /// Plain longs, so unset padding and distance go out as 0.
        /// </summary>
        public long PaddingInMins { get; set; }
        public long DistanceInKms { get; set; }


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
        /// Gets or sets the RequestedDate
        /// </summary>
        public DateTime RequestedDate { get; set; }

        /// <summary>
        /// Gets or sets the AddOnIds
        /// </summary>
        public List<long> AddOnIds { get; set; }

        /// <summary>
        /// Gets or sets the AddOns
        /// </summary>
        public List<BIAddOn> AddOns { get; set; }

        /// <summary>
        /// The BuildSigningString
        /// </summary>
        /// <param name="pApiKey">The pApiKey<see cref="string"/></param>
        public override void BuildSigningString(string pApiKey)
        {
            // Signs from the current field values, so set the requested date, ids and add-ons
            // before calling this.
            var RequestParms = GetDictionary();
            GenerateSigningString(pApiKey, RequestParms);
        }

        /// <summary>
        /// The Validate
        /// </summary>
        /// <returns>The <see cref="bool"/></returns>
        public bool Validate()
        {
            // Only the base checks apply; no quote, service or date rules are enforced here.
            bool pIsValid = base.Validate();
            return pIsValid;
        }
    }
}
