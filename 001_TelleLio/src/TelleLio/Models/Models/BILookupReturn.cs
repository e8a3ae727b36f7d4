/*
 * Service response carrying lookup nodes. FromCoreReturn sets only the shared status fields, and
 * the caller fills Lookups afterwards.
 */
using System.Collections.Generic;

namespace TelleLio.Models.Models
{
	public class BILookupReturn : GenericSvcReturn<BILookupReturn>
	{
		public BILookupReturn()
		{
			Lookups = new List<BILookup>();
		}
		public List<BILookup> Lookups { get; set; }
		public static BILookupReturn FromCoreReturn(CoreReturn pRet, string pLang) 
		{
			return GenericSvcReturn<BILookupReturn>.FromCoreReturn<BILookupReturn>(pRet, pLang);
		}
	}
}
