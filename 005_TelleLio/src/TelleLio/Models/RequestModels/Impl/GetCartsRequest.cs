/*
 * Request listing carts, optionally for one customer when CustomerId is set. Signing and
 * validation come from the credential base.
 */
using System.Collections.Generic;

namespace TelleLio.Models.RequestModels.Impl
{
    public class GetCartsRequest : CoreRequestModel
    {
		public GetCartsRequest()
		{
		}

		public long? CustomerId { get; set; }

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
