/*
 * Request fetching one cart by id, optionally scoped to a customer and flagged for payment. Only
 * AppId, Nonce and UserName are signed.
 */
using System.Collections.Generic;

namespace TelleLio.Models.RequestModels.Impl
{
	public class GetCartRequest : CoreRequestModel
	{
		public GetCartRequest()
		{
		}

		public long CartId { get; set; }

		public long? CustomerId { get; set; }
		public bool GetForPayment { get; set; }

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
