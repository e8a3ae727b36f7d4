/*
 * Request that attaches a list of add-ons to one appointment; BuildSigningString feeds the base
 * dictionary and the key to GenerateSigningString, and Validate adds nothing to the base check.
 */
using TelleLio.Models.Models;
using System.Collections.Generic;

namespace TelleLio.Models.RequestModels.Impl
{
    public class AddAddOnsRequest : CoreRequestModel
    {
        public AddAddOnsRequest() : base()
        {
            AddOns = new List<BIAddOn>();
        }

        public long AppointmentId { get; set; }
        public List<BIAddOn> AddOns { get; set; }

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
