/*
 * Result types for company, country, gender, filtering, loyalty and payment calls. Each class
 * passes itself as the type argument to GenericSvcReturn and adds only its own payload fields.
 * Classes with a constructor fill their lists up front, so an unfilled result reads as empty; the
 * rest leave their lists null until assigned.
 */
using System.Collections.Generic;

namespace TelleLio.Models.Models
{
	public class BICompanyGenericReturn : GenericSvcReturn<BICompanyGenericReturn>
	{
		public bool CanRegister { get; set; }
		public long CompanyId { get; set; }
	}

	public class BICompanyJoinBodyReturn : GenericSvcReturn<BICompanyJoinBodyReturn>
	{
		public BIUserReturn UserReturn { get; set; }
	}

	public class BICheckVersionReturn : GenericSvcReturn<BICheckVersionReturn>
	{
		public List<BIAppLink> AppLinks { get; set; }
	}

	public class BICountryReturn : GenericSvcReturn<BICountryReturn>
	{
		/// <summary>
		/// Starting with an empty list means code that reads Countries before any assignment
		/// iterates zero items instead of meeting null.
		/// </summary>
		public BICountryReturn()
		{
			Countries = new List<BICountry>();
		}
		public List<BICountry> Countries { get; set; }
	}

	public class BIGenderReturn : GenericSvcReturn<BIGenderReturn>
	{
		public BIGenderReturn()
		{
			Genders = new List<BIGender>();
		}
		public List<BIGender> Genders { get; set; }
	}

	public class BIClientFilteringReturn : GenericSvcReturn<BIClientFilteringReturn>
	{
		public List<BIFilterOption> Options { get; set; }
	}

	/// <summary>
	/// Adds no fields; it carries only what GenericSvcReturn supplies.
	/// </summary>
	public class BIPushReturn : GenericSvcReturn<BIPushReturn>
	{
	}

	public class BICustomerNoteReturn : GenericSvcReturn<BICustomerNoteReturn>
	{
	}

	public class BILoyaltyReturn : GenericSvcReturn<BILoyaltyReturn>
	{
		/// <summary>
		/// Unlike Tiers in BILoyaltyTierReturn, this list has no initializer and is null until set.
		/// </summary>
		public List<BILoyaltyTier> LoyaltyTiers { get; set; }
	}

	public class BILoyaltyTierReturn : GenericSvcReturn<BILoyaltyTierReturn>
	{
		/// <summary>
		/// Both lists start empty; ReferralPoints starts at zero.
		/// </summary>
		public BILoyaltyTierReturn()
		{
			Tiers = new List<BILoyaltyTier>();
			Services = new List<BIServicePoints>();
		}
		public long ReferralPoints { get; set; }
		public List<BIServicePoints> Services { get; set; }
		public List<BILoyaltyTier> Tiers { get; set; }
	}

	public class BIPaymentMethodReturn : GenericSvcReturn<BIPaymentMethodReturn>, IBICardInformation
	{
		public List<BIUserPayment> Methods { get; set; }
	}
}
