/*
 * Base for every service response. It holds the outcome, the user's identity and loyalty data, the
 * enabled payment providers and company flags. FromCoreReturn switches the thread's culture to the
 * requested language and creates the derived type through its constructor. It then marks that
 * object failed and, when a CoreReturn is given, copies its fields across and picks the loyalty
 * text for that language.
 */
using System.Threading;
using System.Globalization;
using System.Linq;
using TelleLio.Models.Enums;

namespace TelleLio.Models.Models
{
	public class GenericSvcReturn<T> : ISvcReturn
	{
		public GenericSvcReturn()
		{
		}

		public bool Success { get; set; }
		public string Status { get; set; }
		public string SubStatus { get; set; }
		public string Message { get; set; }
		public string ST { get; set; }
		public bool CanChat { get; set; }
		public bool CanPush { get; set; }
		public long UserId { get; set; }
		public long RoleId { get; set; }
		public string Position { get; set; }
		public string Token { get; set; }
		public string LoyaltyLevel { get; set; }
		public long LoyaltyPoints { get; set; }
		public string LoyaltyColor { get; set; }
		public string FirstName { get; set; }
		public string LastName { get; set; }
		public string ReferralCode { get; set; }
		public bool AnarchyMode { get; set; }
		public string CurrencySymbol { get; set; }
		public string SubscriptionTier { get; set; }
		public bool IsStripeEnabled { get; set; }
		public bool IsPayPalEnabled { get; set; }
		public bool IsCloverEnabled { get; set; }
		public long NumberOfReferrals { get; set; }
		public string FoundUserName { get; set; }
		public bool IsZero { get; set; }
		public bool NoPrePay { get; set; }
        public bool NoBalancePay { get; set; }
		public bool IsAutomotive { get; set; }
		public bool RequireLocationOnBooking { get; set; }
        public string AdditionalData { get; set; }
		/// <summary>
		/// True if any provider is enabled. For example, only PayPal on gives true, and all three
		/// off gives false.
		/// </summary>
		public bool IsPaymentEnabled { get { return IsStripeEnabled || IsPayPalEnabled || IsCloverEnabled; } }
		public BILastUpdate LastUpdate { get; set; }

		public static TReturn FromCoreReturn<TReturn>(CoreReturn pRet, string pLang) where TReturn : ISvcReturn, new()
		{

			try
			{
				// The culture change outlasts this call, so later culture-sensitive work on the
				// thread uses pLang. A null or unknown pLang throws here, the error is swallowed,
				// and the old culture stays.
				Thread.CurrentThread.CurrentCulture = new CultureInfo(pLang);
				Thread.CurrentThread.CurrentUICulture = new CultureInfo(pLang);
			}
			catch (System.Exception) { }

			// The derived constructor runs here, so its own lists already exist before the shared
			// fields are set.
			var lRet = new TReturn();

			// These are the results when pRet is null. Other fields keep their type defaults,
			// including a null LastUpdate.
			lRet.Success = false;
			lRet.Status = ReturnCodes.Failure.ToString();
			lRet.Message = string.Empty;

			if (pRet != null)
			{
				lRet.AnarchyMode = pRet.AnarchyMode;
				lRet.Message = pRet.Message;
				// Success depends on Status alone. SubStatus is copied only as text.
				lRet.Success = pRet.Status == ReturnCodes.Success;
				lRet.Status = pRet.Status.ToString();
				lRet.UserId = pRet.Id;
				lRet.Token = pRet.Token;
				lRet.FirstName = pRet.FirstName;
				lRet.LastName = pRet.LastName;
				lRet.LoyaltyPoints = pRet.LoyaltyPoints;
				// Starts empty so it stays empty when there are no loyalty levels. CanChat,
				// CanPush, ST and Position are not set by this method.
				lRet.LoyaltyLevel = "";
				lRet.LoyaltyColor = pRet.LoyaltyColor;
				lRet.ReferralCode = pRet.ReferralCode;
				lRet.IsStripeEnabled = pRet.StripeSupported;
				lRet.IsPayPalEnabled = pRet.PayPalSupported;
				lRet.IsCloverEnabled = pRet.CloverSupported;
				lRet.LastUpdate = pRet.LastUpdate;
                lRet.CurrencySymbol = pRet.CurrencySymbol;
				lRet.RoleId = pRet.RoleId;
				lRet.NumberOfReferrals = pRet.NumberOfReferrals;
				lRet.SubStatus = pRet.SubStatus.ToString();
				lRet.IsZero = pRet.IsZero;
				lRet.NoPrePay = pRet.NoPrePay;
                lRet.NoBalancePay = pRet.NoBalancePay;
				lRet.SubscriptionTier = pRet.SubscriptionTier;
				lRet.FoundUserName = pRet.FoundUserName;

				// Looks up pLang with the dictionary's own comparer, and otherwise takes whichever
				// entry enumerates first. For example, with en→"Gold" and fr→"Or", pLang "fr"
				// gives "Or" and "de" gives the first entry's value.
				if (pRet.LoyaltyLevel != null && pRet.LoyaltyLevel.Count > 0)
				{
					if (pRet.LoyaltyLevel.ContainsKey(pLang))
					{
						lRet.LoyaltyLevel = pRet.LoyaltyLevel[pLang];
					}
					else
					{
						var lFirstElement = pRet.LoyaltyLevel.First();
						lRet.LoyaltyLevel = lFirstElement.Value;
					}
				}

				lRet.IsAutomotive = pRet.IsAutomotive;
				lRet.RequireLocationOnBooking = pRet.RequireLocationOnBooking;
                lRet.AdditionalData = pRet.AdditionalData;
			}

			return lRet;
		}
	}
}
