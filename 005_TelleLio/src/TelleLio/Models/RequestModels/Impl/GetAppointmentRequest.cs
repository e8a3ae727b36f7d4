/*
 * Fetches one appointment by AppointmentId; signing hands GetDictionary's result with the key to
 * GenerateSigningString, and Validate adds no checks.
 */
namespace TelleLio.Models.RequestModels.Impl
{
    public class GetAppointmentRequest : CoreRequestModel
    {
        public GetAppointmentRequest() : base()
        {

        }

        public long AppointmentId { get; set; }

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
