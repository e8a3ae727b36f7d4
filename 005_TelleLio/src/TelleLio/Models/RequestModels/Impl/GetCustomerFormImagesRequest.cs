/*
 * Request naming a customer, a form data record, a question and an answer by id. These ids are not
 * signed, only the inherited AppId, Nonce and UserName, and Validate adds no checks.
 */
using System.Collections.Generic;

namespace TelleLio.Models.RequestModels.Impl
{
	public class GetCustomerFormImagesRequest : CoreRequestModel
	{
		public GetCustomerFormImagesRequest()
		{
		}

		public long CustomerId { get; set; }
		public long FormDataId { get; set; }
		public long QuestionId { get; set; }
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
