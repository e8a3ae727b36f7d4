/*
 * Request with no fields of its own. It signs the inherited AppId, Nonce and UserName and runs
 * only the inherited checks.
 */
using System.Collections.Generic;

namespace TelleLio.Models.RequestModels.Impl
{
    public class GetGendersRequest : CoreRequestModel
    {
		public GetGendersRequest()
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
