/*
 * Holds one named company parameter; its type, group and value are all plain strings beside a
 * numeric id.
 */
using TelleLio.Models.Models;

namespace TelleLio.Models.Models
{
	public class BICompanyParam : BaseModel
	{
		public long ParameterId { get; set; }
		public string ParameterName { get; set; }
		public string ParameterType { get; set; }
		public string ParameterGroup { get; set; }
		public string ParameterValue { get; set; }
	}
}
