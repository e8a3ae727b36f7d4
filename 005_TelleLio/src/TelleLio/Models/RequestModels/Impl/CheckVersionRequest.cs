/*
 * Unauthenticated request that adds a CompanyId. Signing covers AppId and Nonce only, and
 * validation comes from the no-auth base, which checks nothing.
 */
using System.Collections.Generic;

namespace TelleLio.Models.RequestModels.Impl
{
    public class CheckVersionRequest : BaseNoAuthRequestModel
    {
        public CheckVersionRequest()
        {

        }

        public long CompanyId { get; set; }

        public override void BuildSigningString(string pApiKey)
        {
            Dictionary<string, string> values = this.GetDictionary();
            this.GenerateSigningString(pApiKey, values);
        }

    }
}
