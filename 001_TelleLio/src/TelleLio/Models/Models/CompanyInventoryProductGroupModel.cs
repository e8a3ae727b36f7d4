/*
 * Names a product group. Two instances count as equal when their ProductGroup text matches
 * ignoring case, whatever their Sequence.
 */
using System;

namespace TelleLio.Models.Models
{
	public class CompanyInventoryProductGroupModel
	{
		public CompanyInventoryProductGroupModel()
		{

		}
		public CompanyInventoryProductGroupModel(string ProductGroup)
		{
			this.ProductGroup = ProductGroup;
		}

		public string ProductGroup { get; set; }

		public long Sequence { get; set; }

		/// <summary>
		/// Compares with StringComparer.OrdinalIgnoreCase, so "Oils" equals "OILS", two null groups
		/// are equal, and a non-matching type or null gives false.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj == null || !(obj is CompanyInventoryProductGroupModel))
			{
				return false;
			}
			else
			{
				return StringComparer.OrdinalIgnoreCase.Equals(this.ProductGroup, ((CompanyInventoryProductGroupModel)obj).ProductGroup);
			}
		}

		/// <summary>
		/// Uses the same comparer as Equals so that equal groups hash alike in sets and
		/// dictionaries. A null group hashes to 0.
		/// </summary>
		public override int GetHashCode()
		{
			return ProductGroup == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(ProductGroup);
		}
	}


}
