/*
 * Service response carrying posts. FromCoreReturn copies only the shared status fields and leaves
 * Posts empty for the caller to fill.
 */
using System.Collections.Generic;

namespace TelleLio.Models.Models
{
	public class BIPostReturn : GenericSvcReturn<BIPostReturn>
	{
		public BIPostReturn()
		{
			Posts = new List<BIPost>();
		}
		public List<BIPost> Posts { get; set; }
		public static BIPostReturn FromCoreReturn(CoreReturn pRet, string pLang) 
		{
			return GenericSvcReturn<BIPostReturn>.FromCoreReturn<BIPostReturn>(pRet, pLang);
		}
	}
}
