/*
 * Describes a push or post to publish: title, body, publish time, targeting options and draft
 * state. The constructor starts the three id lists empty, and signing and validation go through
 * the base members only.
 */
using System;
using System.Collections.Generic;

namespace TelleLio.Models.RequestModels.Impl
{
    public class SubmitPushRequest : CoreRequestModel
    {
        public SubmitPushRequest() : base()
        {
            ByService = new List<long>();
            ByLoyaltyLevel = new List<long>();
            UserId = new List<long>();
        }

        public string Title { get; set; }
        public string Body { get; set; }
        /// <summary>
        /// PublishOn and CalendarOpenDate are non-nullable, so unset values go out as
        /// DateTime.MinValue.
        /// </summary>
        public DateTime PublishOn { get; set; }
        public long? PostId { get; set; }
        public long ActionButton { get; set; }
        public long DiscountId { get; set; }
        public bool IsPush { get; set; }
        public long LandingPage { get; set; }
        public long? ServiceId { get; set; }
        public DateTime CalendarOpenDate { get; set; }
        /// <summary>
        /// Audience filters are the service and loyalty-level lists, an inactivity level, explicit
        /// user ids, or SendToAll; this class does not check which combination is set.
        /// </summary>
        public List<long> ByService { get; set; }
        public List<long> ByLoyaltyLevel { get; set; }
        public long ByInactivityLevel { get; set; }
        public List<long> UserId { get; set; }
        public bool SendToAll { get; set; }
        public bool IsDraft { get; set; }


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
