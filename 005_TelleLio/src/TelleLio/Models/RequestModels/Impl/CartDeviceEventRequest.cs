/*
 * Request tying a terminal id and an event id to a cart. Signing covers only AppId, Nonce and
 * UserName, and Validate applies just the inherited checks.
 */
using System.Collections.Generic;

namespace TelleLio.Models.RequestModels.Impl
{
	public class CartDeviceEventRequest : CoreRequestModel
	{
		public CartDeviceEventRequest()
		{
		}

		public long CartId { get; set; }
		public string TerminalId { get; set; }
		public string EventId { get; set; }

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
