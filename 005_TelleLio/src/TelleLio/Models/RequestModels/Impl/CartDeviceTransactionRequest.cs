/*
 * Request recording a transaction against a cart: the raw transaction JSON as a string, an amount,
 * a source code and a list of tips that starts empty. None of these fields is signed; the
 * signature uses only the inherited values.
 */
using System.Collections.Generic;
using TelleLio.Models.Models;
using Newtonsoft.Json;

namespace TelleLio.Models.RequestModels.Impl
{
	public class CartDeviceTransactionRequest : CoreRequestModel
	{
		public CartDeviceTransactionRequest()
		{
			Tips = new List<BICartGratuity>();
		}

		public long CartId { get; set; }
		public string TransactionJson { get; set; }
		public decimal Amount { get; set; }
		public long TransactionSource { get; set; }
		public List<BICartGratuity> Tips { get; set; }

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
