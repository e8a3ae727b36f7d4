using System.Collections.Generic;

namespace TelleLio.Models.Models
{
	/// <summary>
	/// A reply carrying a customer's stored payment methods.
	/// </summary>
	public interface IBICardInformation
	{
		bool Success { get; set; }
		List<BIUserPayment> Methods { get; set; }
	}
}
