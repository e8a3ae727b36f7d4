/*
 * Request for a single form identified by AnswerId. Signing covers only AppId, Nonce and UserName,
 * and validation is inherited.
 */
using System.Collections.Generic;

namespace TelleLio.Models.RequestModels.Impl
{
	public class GetFormRequest : CoreRequestModel
	{

		public GetFormRequest()
		{
		}

		public long AnswerId { get; set; }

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
