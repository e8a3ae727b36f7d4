/*
 * Profile of a user: identity, contact details, loyalty, spending statistics, referrals, payment
 * methods, notification settings, notes, allergies, preferences, forms and status flags.
 */
using System;
using System.Collections.Generic;
using TelleLio.Models.Enums;

namespace TelleLio.Models.Models
{
	public class BIUser
	{
		/// <summary>
		/// Creates the address, most-booked service and most collections so they can be read
		/// without null checks. EmployeeLocations, Forms and Permissions are not assigned here and
		/// keep their defaults.
		/// </summary>
		public BIUser()
		{
			Address = new BIAddress();
            MostBookedService = new BIService();
            Referrals = new List<BIUser>();
			Allergies = new List<string>();
			PaymentMethods = new List<BIUserPayment>();
			NotificationSettings = new List<BIUserNotificationSetting>();
			Notes = new List<BICustomerNote>();
			Preferences = new List<BIUserPreference>();
			UserAllergies = new List<BIAllergy>();
		}

		public long UserId { get; set; }
		public long CompanyId { get; set; }
		public long RoleId { get; set; }
		public string UserName { get; set; }
		public string FirstName { get; set; }
		public string LastName { get; set; }
        public string CountryCode { get; set; }
        public string PhoneNumber { get; set; }
		public string Email { get; set; }
        public string ReferralCode { get; set; }
        public string FavoriteServiceName { get; set; }
        public string LoyaltyLevel { get; set; }
		public long LoyaltyPoints { get; set; }
		public string Photo { get; set; }
		public string PaymentCustomerId { get; set; }
		public BIAddress Address { get; set; }
		public decimal TotalSpent { get; set; }
		public decimal AverageSpend { get; set; }
		/// <summary>
		/// Referrals holds further BIUser objects, and each of those builds its own empty lists in
		/// turn.
		/// </summary>
		public List<BIUser> Referrals { get; set; }
        public BIService MostBookedService { get; set; }
		/// <summary>
		/// Allergies (plain strings) and UserAllergies (BIAllergy objects) are separate lists.
		/// Nothing here ties them together.
		/// </summary>
		public List<string> Allergies { get; set; }
		public List<BIUserPayment> PaymentMethods { get; set; }
		/// <summary>
		/// Stored separately from PaymentMethods, not counted from it. The same holds for
		/// TotalBookings, NumberOfForms, NumberOfCompletedForms and HasForms.
		/// </summary>
		public long NumberOfPaymentMethods { get; set; }
		public List<BIUserNotificationSetting> NotificationSettings { get; set; }
		public long NumTimesLate { get; set; }
		public long NumTimesNoShow { get; set; }
		public UserPermissions Permissions { get; set; }
		public DateTime? Birthday { get; set; }
		public List<BICompanyLocation> EmployeeLocations { get; set; }
		public string InterfaceLink { get; set; }
		public bool Active { get; set; }
		public DateTime LastUpdate { get; set; }
		public BIFormHolder Forms { get; set; }
		public bool Accessibility { get; set; }
		public string Gender { get; set; }
		public string GenderText { get; set; }
		public List<BICustomerNote> Notes { get; set; }
		public List<BIAllergy> UserAllergies { get; set; }
		public List<BIUserPreference> Preferences { get; set; }
		public long TotalBookings { get; set; }
		public bool MobileLogin { get; set; }
		public bool HasPurchasedPackages { get; set; }
		public bool HasForms { get; set; }
		public long NumberOfForms { get; set; }
		public long NumberOfCompletedForms { get; set; }
		public bool HasProfilePhoto { get; set; }
		/// <summary>
		/// Deactivated sits beside Active. This class does not keep the two flags consistent.
		/// </summary>
		public bool Deactivated { get; set; }
	}
}
