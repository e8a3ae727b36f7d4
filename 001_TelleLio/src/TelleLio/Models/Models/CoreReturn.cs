/*
 * Internal result handed from core logic to the service layer. GenericSvcReturn.FromCoreReturn
 * copies it into the outgoing response.
 */
using TelleLio.Models.Enums;
using System.Collections.Generic;

namespace TelleLio.Models.Models
{
	public class CoreReturn
	{
		public CoreReturn()
		{
			// A new CoreReturn reads as a failure until Status is set to Success, while SubStatus
			// starts at Success.
			Status = ReturnCodes.Failure;
			SubStatus = ReturnCodes.Success;

			// Keyed by language code. FromCoreReturn picks the entry for the requested language,
			// or else the first entry.
			LoyaltyLevel = new Dictionary<string, string>();
			LastUpdate = new BILastUpdate();
		}

		public string Message { get; set; }
		public ReturnCodes Status { get; set; }
		public ReturnCodes SubStatus { get; set; }

		public string AdditionalData { get; set; }

		public long Id { get; set; }
		public long RoleId { get; set; }
		/// <summary>
		/// CompanyId is not copied by FromCoreReturn.
		/// </summary>
		public long CompanyId { get; set; }
		public string Token { get; set; }
		public string FirstName { get; set; }
		public string LastName { get; set; }
		public Dictionary<string, string> LoyaltyLevel { get; set; }
		public long LoyaltyPoints { get; set; }
		public string LoyaltyColor { get; set; }
		public string ReferralCode { get; set; }
		public bool AnarchyMode { get; set; }
		public string SubscriptionTier { get; set; }
		/// <summary>
		/// These three flags become IsStripeEnabled, IsPayPalEnabled and IsCloverEnabled on the
		/// response.
		/// </summary>
		public bool StripeSupported { get; set; }
		public bool PayPalSupported { get; set; }
		public bool CloverSupported { get; set; }
		public string CurrencySymbol { get; set; }
		public BILastUpdate LastUpdate { get; set; }
		public long NumberOfReferrals { get; set; }
		public string FoundUserName { get; set; }
		public bool IsZero { get; set; }
		public bool NoPrePay { get; set; }
        public bool NoBalancePay { get; set; }
		public bool IsAutomotive { get; set; }
		public bool RequireLocationOnBooking { get; set; }
	}
}
