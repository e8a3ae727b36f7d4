/*
 * Updates one scheduled class occurrence: which class and schedule, date and time, employee,
 * location and participant list. The constructor starts Participants empty, signing passes
 * GetDictionary's output to GenerateSigningString, and Validate adds no rules.
 */
using TelleLio.Models.Converters;
using TelleLio.Models.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace TelleLio.Models.RequestModels.Impl
{
    public class ClassUpdateRequest : CoreRequestModel
    {
        public ClassUpdateRequest() : base()
        {
            Participants = new List<BIClassParticipant>();
        }

        public long ClassScheduleMasterId { get; set; }
        public long ClassId { get; set; }

        /// <summary>
        /// ClassDate uses DateTimeJsonConverter, while ClassTime, a TimeSpan, carries the time of
        /// day separately.
        /// </summary>
        [JsonConverter(typeof(DateTimeJsonConverter))]
        public DateTime ClassDate { get; set; }
        public TimeSpan ClassTime { get; set; }

        public long EmployeeId { get; set; }
        public long LocationId { get; set; }
        public List<BIClassParticipant> Participants { get; set; }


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
