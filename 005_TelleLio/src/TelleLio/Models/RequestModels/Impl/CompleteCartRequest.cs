/*
 * Request finishing a cart, with a flag for paying by the card on file and a PayUsingCard string.
 * Signing and validation are those of the credential base.
 */
using System.Collections.Generic;
using TelleLio.Models.Models;
using Newtonsoft.Json;

namespace TelleLio.Models.RequestModels.Impl
{
	public class CompleteCartRequest : CoreRequestModel
	{
		public CompleteCartRequest()
		{
		}

		public long CartId { get; set; }
		public bool PayUsingCardOnFile { get; set; }
		public string PayUsingCard { get; set; }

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
