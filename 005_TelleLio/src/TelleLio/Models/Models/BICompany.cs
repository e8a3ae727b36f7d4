/*
 * Holds company-level models: the company with its feature switches and locations, staff offered
 * for booking, and small types for countries, links, filters, counts, loyalty tiers and activity
 * history. They are plain data carriers. Nothing here enforces combinations between the switches,
 * such as ShowClasses, HasInAppChat or AllowClientBooking. BICompany, BICompanyLocation and
 * BIEmployee extend BaseModel, and the rest stand alone.
 */
using System;
using System.Collections.Generic;

namespace TelleLio.Models.Models
{
	public class BICompany : BaseModel
	{
		/// <summary>
		/// Locations starts empty, while Address and Logo stay null unless set.
		/// </summary>
		public BICompany()
		{
			Locations = new List<BICompanyLocation>();
		}
		public long CompanyId { get; set; }
		public string CompanyName { get; set; }
		public BIAddress Address { get; set; }
		public List<BICompanyLocation> Locations { get; set; }
		public bool HasFormsDesigner { get; set; }
		public bool HasConsultationsEnabled { get; set; }
		public bool HasInAppChat { get; set; }
		public bool ShowClasses { get; set; }
		public bool ShowLoyalty { get; set; }
		public bool AllowClientBooking { get; set; }
		public bool StickyBooking { get; set; }
		public bool NoPrePay { get; set; }
		public bool NoBalancePay { get; set; }
		public int MultiQuoteLimit { get; set; }
		public bool IsAutomotive { get; set; }
		public bool ShowPromo { get; set; }
		public bool ShowPhotos { get; set; }
		public bool ShowVideos { get; set; }
		public bool ShowBlog { get; set; }
		public bool ShowShop { get; set; }
		public string AndroidAppLink { get; set; }
		public string FacebookPageLink { get; set; }
		public string InstagramLink { get; set; }
		public string TikTokProfileLink { get; set; }
		public string StripePK { get; set; }
		public bool IsStripeConnect { get; set; }
		public string StripeClientConnectID { get; set; }
		public byte[] Logo { get; set; }
	}

	public class BICompanyLocation : BaseModel
	{
		public long LocationId { get; set; }
		public string LocationName { get; set; }
		public bool IsPrimaryBranch { get; set; }
		public BIAddress Address { get; set; }
	}

	/// <summary>
	/// Staff member as offered for booking, with the locations they work at.
	/// </summary>
	public class BIEmployee : BaseModel
	{
		public BIEmployee()
		{
			// EmployeeLocations starts empty, so a staff member with no locations gives an empty
			// list, not null.
			EmployeeLocations = new List<BICompanyLocation>();
		}
		public long EmployeeId { get; set; }
		public long CompanyId { get; set; }
		public string FirstName { get; set; }
		public string LastName { get; set; }
		public string Position { get; set; }
		public byte[] Photo { get; set; }
		public bool HasProfilePhoto { get; set; }
		/// <summary>
		/// This is non-nullable, so when no value is sent it holds DateTime.MinValue rather than
		/// null.
		/// </summary>
		public DateTime LastUpdate { get; set; }
		public BIAddress Address { get; set; }
		public bool CanDoMobile { get; set; }
		public decimal ServicePrice { get; set; }
		public long ServiceLength { get; set; }
		public bool HidePrice { get; set; }
		public List<BICompanyLocation> EmployeeLocations { get; set; }
	}

	public class BICountry
	{
		public string Code { get; set; }
		/// <summary>
		/// One country can have several calling codes. The format of PhoneMask isn't defined here.
		/// </summary>
		public List<string> CallingCodes { get; set; }
		public string PhoneMask { get; set; }
	}

	public class BIGender
	{
	}

	public class BIAppLink
	{
		public int LinkTypeId { get; set; }
		public string AppLink { get; set; }
	}

	/// <summary>
	/// A client-list filter choice: its filter type, text and value.
	/// </summary>
	public class BIFilterOption
	{
		public long OptionType { get; set; }
		public string Text { get; set; }
		public long Value { get; set; }
	}

	public class BIGenericCount
	{
		/// <summary>
		/// There is one entry per company, so a user linked to several companies receives several
		/// in BIGenericCountReturn.GenericCounts.
		/// </summary>
		public long CompanyId { get; set; }
		public long OpenAppointmentCount { get; set; }
		public long UnreadChatCount { get; set; }
	}

	/// <summary>
	/// A loyalty tier of the company: reached from PointsMin points.
	/// </summary>
	public class BILoyaltyTier
	{
		public long TierId { get; set; }
		public long CompanyId { get; set; }
		public string Name { get; set; }
		/// <summary>
		/// With tiers at 0, 500 and 1000, a balance of 720 points has reached the first two.
		/// Nothing here picks which of them applies.
		/// </summary>
		public long PointsMin { get; set; }
	}

	public class BIServicePoints
	{
		public long ServiceId { get; set; }
		public string ServiceName { get; set; }
		public long ServicePoints { get; set; }
	}

	public class BIGlobalTierPlan
	{
	}

	public class BIGlobalTierPrice
	{
		public bool Active { get; set; }
		public string AppCode { get; set; }
	}

	public class BIAllergy
	{
	}

	public class BICustomerNote
	{
	}

	public class BIUserPreference
	{
	}

	public class BIUserSettings
	{
	}

	/// <summary>
	/// One entry of the activity timeline; ReferenceType (a HistoryReferenceTypes code) says what
	/// ReferenceId points at.
	/// </summary>
	public class BIActivityHistory
	{
		public long ActivityHistoryId { get; set; }
		public long CompanyId { get; set; }
		public long UserId { get; set; }
		/// <summary>
		/// This is a string code, so it is compared as text. ReferenceId means nothing without it.
		/// </summary>
		public string ReferenceType { get; set; }
		public long ReferenceId { get; set; }
		public DateTime Date { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
	}

	public class BIMessagePrompt
	{
	}

	public class JobAdmin
	{
	}

	public class BIIntegrationItem
	{
	}
}
