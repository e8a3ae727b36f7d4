using System.Collections.Generic;

namespace TelleLio.Models.Models
{
	/// <summary>
	/// Returns a company together with its theme, tier, clients and staff.
	/// </summary>
	public class BICompanyReturn : GenericSvcReturn<BICompanyReturn>
	{
		/// <summary>
		/// Creates every member, so a response built by FromCoreReturn has empty objects and lists
		/// rather than nulls.
		/// </summary>
		public BICompanyReturn()
		{
			Company = new BICompany();
			Clients = new List<BIUser>();
			Staff = new List<BIEmployee>();
			Theme = new BITheme();
            CompanyTier = new BIGlobalProductGroupTier();
		}

		public BICompany Company { get; set; }
		public BITheme Theme { get; set; }
		public List<BIUser> Clients { get; set; }
		public List<BIEmployee> Staff { get; set; }
        public BIGlobalProductGroupTier CompanyTier { get; set; }

		/// <summary>
		/// Resolves to the inherited GenericSvcReturn factory and copies only the shared status and
		/// user fields.
		/// </summary>
		public static BICompanyReturn FromCoreReturn(CoreReturn pRet, string pLang)
		{
			var vRet = FromCoreReturn<BICompanyReturn>(pRet, pLang);
			return vRet;
		}

	}
}
