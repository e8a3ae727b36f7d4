/*
 * Sets an appointment's sub-status along with four status flags and a source code; the flags are
 * not checked against each other, so Confirmed and Cancelled can both be true. Signing and
 * validation use the base members.
 */
namespace TelleLio.Models.RequestModels.Impl
{
    public class UpdateAppointmentSubStatusRequest : CoreRequestModel
    {
        public UpdateAppointmentSubStatusRequest() : base()
        {

        }

        public long AppointmentId { get; set; }
        public long SubStatusId { get; set; }
        public bool Confirmed { get; set; }
        public bool Cancelled { get; set; }
        public bool Arrived { get; set; }
        public bool Greeted { get; set; }
        public long Source { get; set; }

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
