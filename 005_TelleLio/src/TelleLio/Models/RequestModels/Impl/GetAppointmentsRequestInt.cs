/*
 * Query for appointments from a start date over a number of days. It can be filtered by optional
 * location, employee, customer and service ids, and by lists of services and employees that start
 * empty. Signing and validation are inherited.
 */
using System;
using System.Collections.Generic;
using TelleLio.Models.Converters;
using Newtonsoft.Json;

namespace TelleLio.Models.RequestModels.Impl
{
    public class GetAppointmentsRequestInt : CoreRequestModel
    {

        public GetAppointmentsRequestInt()
        {
            Services = new List<long>();
            Employees = new List<long>();
        }
        [JsonConverter(typeof(DateTimeJsonConverter))]
        public DateTime StartDate { get; set; }
        public long NumberOfDays { get; set; }
        public long? LocationId { get; set; }
        public long? EmployeeId { get; set; }
        public long? CustomerId { get; set; }
        public long? ServiceId { get; set; }

        public long? ServiceFutureRange { get; set; }

        /// <summary>
        /// LastCycle has no converter attribute, so only StartDate passes through
        /// DateTimeJsonConverter.
        /// </summary>
        public DateTime LastCycle { get; set; }

        public List<long> Services { get; set; }

        public List<long> Employees { get; set; }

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
