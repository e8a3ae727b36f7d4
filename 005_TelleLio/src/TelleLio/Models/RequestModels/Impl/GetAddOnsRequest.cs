/*
 * Looks up add-ons for an appointment, service and location; all three ids default to 0 if unset,
 * and Validate checks none of them beyond the base rules.
 */
namespace TelleLio.Models.RequestModels.Impl
{
    public class GetAddOnsRequest : CoreRequestModel
    {
        public GetAddOnsRequest() : base()
        {
        }

        public long AppointmentId { get; set; }
        public long ServiceId { get; set; }
        public long LocationId { get; set; }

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
