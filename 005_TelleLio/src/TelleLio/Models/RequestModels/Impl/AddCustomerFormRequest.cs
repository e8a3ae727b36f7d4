/*
 * Request that attaches forms to a customer and an appointment, with email and SMS notify flags.
 * FormIds starts as an empty list so callers can add ids directly. Only the base AppId, Nonce and
 * UserName values are signed.
 */
using System.Collections.Generic;
using TelleLio.Models.Converters;
using Newtonsoft.Json;

namespace TelleLio.Models.RequestModels.Impl
{
    public class AddCustomerFormRequest : CoreRequestModel
    {
        public AddCustomerFormRequest()
        {
            FormIds = new List<long>();
        }

        public long CustomerId { get; set; }

        public long AppointmentId { get; set; }

        public List<long> FormIds { get; set; }

        public bool NotifyByEmail { get; set; }
        public bool NotifyBySMS { get; set; }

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
}
