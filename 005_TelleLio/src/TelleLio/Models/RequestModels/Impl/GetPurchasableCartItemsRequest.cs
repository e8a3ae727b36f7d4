/*
 * Request carrying a cart id, a customer id and a MatchText search string. The constructor sets
 * MaxResultsPerType to 5 unless the caller changes it, and signing and validation are inherited.
 */
using System.Collections.Generic;

namespace TelleLio.Models.RequestModels.Impl
{
	public class GetPurchasableCartItemsRequest : CoreRequestModel
	{
		public GetPurchasableCartItemsRequest()
		{
			MaxResultsPerType = 5;
		}

		public long CartId { get; set; }
		public long CustomerId { get; set; }

		public string MatchText { get; set; }
		public int MaxResultsPerType { get; set; }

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
