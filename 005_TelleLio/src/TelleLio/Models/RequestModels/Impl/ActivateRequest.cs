/*
 * Request carrying an activation Token. Signing uses only the base dictionary, so Token is not
 * signed, and Validate adds nothing to the inherited credential checks.
 */
using System.Collections.Generic;
using TelleLio.Models.Converters;
using Newtonsoft.Json;

namespace TelleLio.Models.RequestModels.Impl
{
    public class ActivateRequest : CoreRequestModel
    {
        public ActivateRequest()
        {

        }

        public long Token { get; set; }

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
