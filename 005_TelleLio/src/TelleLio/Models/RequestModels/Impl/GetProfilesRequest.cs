/*
 * Request for the profiles of the users listed in TargetUserIds, which starts empty. The list is
 * not signed, and an empty list passes Validate because only inherited checks run.
 */
using System.Collections.Generic;

namespace TelleLio.Models.RequestModels.Impl
{
    public class GetProfilesRequest : CoreRequestModel
    {
        public GetProfilesRequest()
        {
            TargetUserIds = new List<long>();
        }

        public List<long> TargetUserIds { get; set; }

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
