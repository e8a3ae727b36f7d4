/*
 * Describes a subscription tier with its price, flags, plans and per-product prices. HasProduct
 * reports whether the tier includes an active price entry for a given app code.
 */
using System.Collections.Generic;
using System.Linq;

namespace TelleLio.Models.Models
{
	public class BIGlobalProductGroupTier : BaseModel
	{
		public BIGlobalProductGroupTier()
		{
			TierPrices = new List<BIGlobalTierPrice>();
			TierPlans = new List<BIGlobalTierPlan>();
		}

		public string GroupTierCode { get; set; }
		public string GroupTier { get; set; }
		public string Currency { get; set; }
		public decimal Price { get; set; }
		public bool Special { get; set; }
		public bool Active { get; set; }
		public string GroupTierDescription { get; set; }
		public long Sequence { get; set; }
		public List<BIGlobalTierPrice> TierPrices { get; set; }
		public List<BIGlobalTierPlan> TierPlans { get; set; }

		/// <summary>
		/// Returns true when any active TierPrices entry has an AppCode matching pProduct, ignoring
		/// case under the thread's current culture. For example, entry {AppCode "abc", Active true}
		/// matches "ABC", but the same entry inactive does not. A null TierPrices or a null
		/// pProduct gives false.
		/// </summary>
		public bool HasProduct(string pProduct)
		{
			return TierPrices != null && TierPrices.Where(r => {
				return r.Active && r.AppCode.Equals(pProduct, System.StringComparison.CurrentCultureIgnoreCase);
			}).Count() > 0;
		}
	}
}
