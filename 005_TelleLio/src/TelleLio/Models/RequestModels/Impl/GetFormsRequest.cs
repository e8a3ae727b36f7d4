/*
 * Request for forms tied to an appointment and a customer. Both ids default to 0, and neither is
 * signed; only inherited values go into Sign.
 */
using System.Collections.Generic;

namespace TelleLio.Models.RequestModels.Impl
{
	public class GetFormsRequest : CoreRequestModel
	{
		public GetFormsRequest()
		{
		}

		public long AppointmentId { get; set; }
		public long CustomerId { get; set; }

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
