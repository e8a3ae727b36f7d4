/*
 * Service response carrying resources. FromCoreReturn sets only the shared status fields and
 * leaves Resources as an empty list for the caller to fill.
 */
using System.Collections.Generic;

namespace TelleLio.Models.Models
{
	public class BIResourceReturn : GenericSvcReturn<BIResourceReturn>
	{
		public BIResourceReturn()
		{
			Resources = new List<BIResource>();
		}
		public List<BIResource> Resources { get; set; }
		public static BIResourceReturn FromCoreReturn(CoreReturn pRet, string pLang) 
		{
			return GenericSvcReturn<BIResourceReturn>.FromCoreReturn<BIResourceReturn>(pRet, pLang);
		}
	}
}
