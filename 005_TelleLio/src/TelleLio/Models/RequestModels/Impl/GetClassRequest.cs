/*
 * Holds lookup fields for one class: two required ids, plus an optional employee, location, date
 * and start time; BuildSigningString signs whatever GetDictionary yields, and Validate adds
 * nothing to the base check.
 */
using TelleLio.Models.Converters;
using Newtonsoft.Json;
using System;

namespace TelleLio.Models.RequestModels.Impl
{
    public class GetClassRequest : CoreRequestModel
    {
        public GetClassRequest() : base()
        {

        }

        public long ClassScheduleMasterId { get; set; }
        public long ClassId { get; set; }
        public long? EmployeeId { get; set; }
        public long? LocationId { get; set; }
        /// <summary>
        /// ClassDate is written and read through DateTimeJsonConverter when Json.NET handles this
        /// object, while StartTime keeps Json.NET's default TimeSpan handling.
        /// </summary>
        [JsonConverter(typeof(DateTimeJsonConverter))]
        public DateTime? ClassDate { get; set; }
        public TimeSpan? StartTime { get; set; }

        public override void BuildSigningString(string pApiKey)
        {
            var RequestParms = GetDictionary();
            GenerateSigningString(pApiKey, RequestParms);
        }

        public bool Validate()
        {
            bool pIsValid = base.Validate();
            return pIsValid;
        }
    }
}
