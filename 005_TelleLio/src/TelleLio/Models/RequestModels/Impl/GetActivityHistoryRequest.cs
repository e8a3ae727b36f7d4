/*
 * Query for activity history filtered by FromDate, an optional customer and an appointment, with
 * optional paging. It signs through the base members and adds no validation.
 */
using TelleLio.Models.Converters;
using Newtonsoft.Json;
using System;

namespace TelleLio.Models.RequestModels.Impl
{
    public class GetActivityHistoryRequest : CoreRequestModel
    {
        public GetActivityHistoryRequest() : base()
        {

        }

        [JsonConverter(typeof(DateTimeJsonConverter))]
        public DateTime FromDate { get; set; }
        public long? CustomerId { get; set; }
        public long AppointmentId { get; set; }
        /// <summary>
        /// Page and Records are nullable ints, so paging can be left out entirely rather than sent
        /// as zero.
        /// </summary>
        public int? Page { get; set; }
        public int? Records { get; set; }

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
