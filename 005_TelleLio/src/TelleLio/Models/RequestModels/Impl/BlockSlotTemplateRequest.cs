/*
 * Three request types for blocking availability: a template of slot items for one employee and
 * location, a batch of single blocks, and a single block with its date, times, optional locations
 * and group identifier. Each signs only the inherited AppId, Nonce and UserName values. Each
 * Validate adds nothing to the user name, password and base checks.
 */
using System;
using System.Collections.Generic;
using TelleLio.Models.Converters;
using Newtonsoft.Json;
using TelleLio.Models.Models;

namespace TelleLio.Models.RequestModels.Impl
{
    public class BlockSlotTemplateRequest : CoreRequestModel
    {
        public BlockSlotTemplateRequest()
        {
            // Items starts empty so the template can be filled without a null check.
            Items = new List<BIBlockSlotTemplateItem>();
        }

        public long TemplateId { get; set; }
        public long LocationId { get; set; }
        public long EmployeeId { get; set; }
        public List<BIBlockSlotTemplateItem> Items { get; set; }

        public override void BuildSigningString(string pApiKey)
        {
            Dictionary<string, string> values = this.GetDictionary();
            GenerateSigningString(pApiKey, values);
        }

        public bool Validate()
        {
            bool retVal = base.Validate();


            return retVal;
        }
    }

    public class BlockAvailabilitiesRequest : CoreRequestModel
    {
        public BlockAvailabilitiesRequest()
        {
            // Each batched slot is itself a full request model with its own credential, nonce and
            // sign properties. BuildSigningString here signs only the outer request.
            BlockedSlots = new List<BlockAvailabilityRequest>();
        }
        public List<BlockAvailabilityRequest> BlockedSlots { get; set; }

        public override void BuildSigningString(string pApiKey)
        {
            Dictionary<string, string> values = this.GetDictionary();
            GenerateSigningString(pApiKey, values);
        }

        public bool Validate()
        {
            bool retVal = base.Validate();


            return retVal;
        }
    }

    public class BlockAvailabilityRequest : CoreRequestModel
    {
        public BlockAvailabilityRequest()
        {

        }

        /// <summary>
        /// StartDate carries no JsonConverter attribute, so only BlockDate passes through
        /// DateTimeJsonConverter.
        /// </summary>
        public DateTime StartDate { get; set; }
        public long NumberOfDays { get; set; }

        public long? LocationId { get; set; }


        public long EmployeeId { get; set; }

        public long BlockId { get; set; }
        [JsonConverter(typeof(DateTimeJsonConverter))]
        public DateTime BlockDate { get; set; }

        public TimeSpan BlockStart { get; set; }
        public TimeSpan BlockEnd { get; set; }
        public long? BlockLocationId { get; set; }

        public string Description { get; set; }

        public string InterfaceCode { get; set; }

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
