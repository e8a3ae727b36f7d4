/*
 * Request wrapping one BICustomerNote object. The constructor leaves the note null, and the note
 * is not signed; only AppId, Nonce and UserName are.
 */
using System.Collections.Generic;
using TelleLio.Models.Converters;
using Newtonsoft.Json;
using TelleLio.Models.Models;

namespace TelleLio.Models.RequestModels.Impl
{
	public class CustomerNoteRequest : CoreRequestModel
	{
		public CustomerNoteRequest()
		{

		}
		public BICustomerNote CustomerNote { get; set; }

		public override void BuildSigningString(string pApiKey)
		{
			Dictionary<string, string> values = this.GetDictionary();
			GenerateSigningString(pApiKey, values);
		}

		public bool Validate()
		{
			bool retVal = base.Validate();


			return retVal;
		}
	}
}
