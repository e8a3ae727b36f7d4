/*
 * Sync request carrying a day count and a flag to limit by it; NumberOfDays is not range-checked,
 * and signing and validation go through the base members.
 */
namespace TelleLio.Models.RequestModels.Impl
{
    public class MobileCalendarSyncRequest : CoreRequestModel
    {
        public MobileCalendarSyncRequest()
        {

        }

        public long NumberOfDays { get; set; }
        public bool LimitToNumberOfDays { get; set; }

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
