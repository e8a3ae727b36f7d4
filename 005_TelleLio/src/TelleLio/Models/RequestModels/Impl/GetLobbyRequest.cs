/*
 * Request with no fields beyond the credential base. BuildSigningString signs AppId, Nonce and
 * UserName, and Validate relies entirely on the base checks.
 */
using System.Collections.Generic;

namespace TelleLio.Models.RequestModels.Impl
{
    public class GetLobbyRequest : CoreRequestModel
    {
        public GetLobbyRequest()
        {

        }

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
