/*
 * Service response carrying users and a separate total count. FromCoreReturn copies only the
 * shared status fields and leaves Users empty for the caller to fill.
 */
using System.Collections.Generic;

namespace TelleLio.Models.Models
{
	public class BIUserReturn : GenericSvcReturn<BIUserReturn>
	{
		public BIUserReturn()
		{
			Users = new List<BIUser>();
        }
        /// <summary>
        /// Set on its own, not derived from Users.Count.
        /// </summary>
        public long UsersCount { get; set; }
        public List<BIUser> Users { get; set; }

		public static BIUserReturn FromCoreReturn(CoreReturn pRet, string pLang) {
            return GenericSvcReturn<BIUserReturn>.FromCoreReturn<BIUserReturn>(pRet, pLang);
		}

	}
}
