/*
 * Request for equipment at one location. LocationId is a plain long and is 0 when unset. Only
 * inherited values are signed.
 */
using System.Collections.Generic;

namespace TelleLio.Models.RequestModels.Impl
{
    public class GetEquipmentRequest : CoreRequestModel
    {
		public GetEquipmentRequest()
		{
		}

		public long LocationId { get; set; }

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
