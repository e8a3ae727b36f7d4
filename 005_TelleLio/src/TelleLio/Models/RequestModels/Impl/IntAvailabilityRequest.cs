/*
 * Sends a list of availability entries for one employee at one location; the constructor starts
 * Availabilities empty. Signing passes GetDictionary's output to GenerateSigningString, and
 * Validate returns the base result.
 */
using System.Collections.Generic;
using TelleLio.Models.Models;
using Newtonsoft.Json;

namespace TelleLio.Models.RequestModels.Impl
{
    public class IntAvailabilityRequest : CoreRequestModel
    {
        public IntAvailabilityRequest()
        {
            Availabilities = new List<BIAvailability>();
        }
        public long EmployeeId { get; set; }
        public long LocationId { get; set; }
        public List<BIAvailability> Availabilities { get; set; }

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
