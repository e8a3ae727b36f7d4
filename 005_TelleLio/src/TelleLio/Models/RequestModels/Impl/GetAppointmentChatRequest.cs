/*
 * Requests chat for an appointment or consultation together with a MessageGuid; it signs via
 * GetDictionary and GenerateSigningString and relays the base validation unchanged.
 */
using System;

namespace TelleLio.Models.RequestModels.Impl
{
    public class GetAppointmentChatRequest : CoreRequestModel
    {
        public GetAppointmentChatRequest() : base()
        {

        }

        public long AppointmentId { get; set; }
        public long ConsultationId { get; set; }
        public Guid MessageGuid { get; set; }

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
