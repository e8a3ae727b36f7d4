/*
 * Return types for service, add-on, discount and package calls; BIServiceReturn and
 * BIPackageReturn create their lists up front, so an unfilled result reads as empty, not null.
 */
using System.Collections.Generic;

namespace TelleLio.Models.Models
{
	public class BIServiceReturn : GenericSvcReturn<BIServiceReturn>
	{
		public BIServiceReturn()
		{
			Services = new List<BIService>();
			Categories = new List<BIServiceCategory>();
		}
		public List<BIService> Services { get; set; }
		public List<BIServiceCategory> Categories { get; set; }
	}

	/// <summary>
	/// Holds no payload beyond what GenericSvcReturn defines.
	/// </summary>
	public class BIAddOnReturn : GenericSvcReturn<BIAddOnReturn>
	{
	}

	public class BIServiceDiscountReturn : GenericSvcReturn<BIServiceDiscountReturn>
	{
		public BIServiceDiscount Discount { get; set; }
	}

	public class BIPackageReturn : GenericSvcReturn<BIPackageReturn>
	{
		public BIPackageReturn()
		{
			Packages = new List<BIPackage>();
		}
		public List<BIPackage> Packages { get; set; }
	}
}
