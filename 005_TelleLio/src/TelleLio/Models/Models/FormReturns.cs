/*
 * Return types for form calls; their lists have no initializer and stay null until assigned.
 */
using System.Collections.Generic;

namespace TelleLio.Models.Models
{
	public class BIFormReturn : GenericSvcReturn<BIFormReturn>
	{
		public BIForm Form { get; set; }
		public List<BIFormAnswerImage> Images { get; set; }
	}

	public class BIFormExtListReturn : GenericSvcReturn<BIFormExtListReturn>
	{
		public List<BIFormExt> Items { get; set; }
	}
}
