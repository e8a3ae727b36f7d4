/*
 * Request describing a block of time for an employee, optionally at a location, across a date
 * range with daily start and end times, a description and a group identifier. It signs and
 * validates exactly as its base does.
 */
using System;
using System.Collections.Generic;
using TelleLio.Models.Converters;
using Newtonsoft.Json;

namespace TelleLio.Models.RequestModels.Impl
{
    public class BlockAvailabilityGroupRequest : CoreRequestModel
    {
        public BlockAvailabilityGroupRequest()
        {

        }

        public long? LocationId { get; set; }


        public long EmployeeId { get; set; }

		/// <summary>
		/// Both dates pass through DateTimeJsonConverter. The TimeSpan fields carry no converter
		/// attribute.
		/// </summary>
		[JsonConverter(typeof(DateTimeJsonConverter))]
		public DateTime StartDate { get; set; }

		[JsonConverter(typeof(DateTimeJsonConverter))]
		public DateTime EndDate { get; set; }
        public TimeSpan BlockStart { get; set; }
        public TimeSpan BlockEnd { get; set; }

        public string Description { get; set; }

        public string GroupIdentifier { get; set; }

        public override void BuildSigningString(string pApiKey)
        {
            Dictionary<string, string> values = this.GetDictionary();
            this.GenerateSigningString(pApiKey, values);
        }

        public bool Validate()
        {
            bool retVal = base.Validate();

            return retVal;
        }
    }
}
