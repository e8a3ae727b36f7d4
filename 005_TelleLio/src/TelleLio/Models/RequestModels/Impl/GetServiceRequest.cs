/*
 * ServiceId is the one non-nullable key and defaults to 0, while CustomerId, MultiBookDate and
 * LocationId stay null unless set. Signing and validation are the inherited GetDictionary,
 * GenerateSigningString and base.Validate steps.
 */
using Newtonsoft.Json;
using System;

namespace TelleLio.Models.RequestModels.Impl
{
    public class GetServiceRequest : CoreRequestModel
    {
        public GetServiceRequest() : base()
        {

        }

        public long ServiceId { get; set; }
        public long? CustomerId { get; set; }
        public DateTime? MultiBookDate { get; set; }
        public long? LocationId { get; set; }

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
