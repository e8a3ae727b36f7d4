/*
 * Shape of a service reply. It holds a Success flag with status, sub-status and message, and the
 * signed-in user's ids, token, name, loyalty standing and referral data. It also holds the
 * currency symbol, subscription tier, payment provider switches and booking options.
 */
using System;
using TelleLio.Models.Models;

namespace TelleLio.Models
{
    public interface ISvcReturn
    {
        bool Success { get; set; }
        string Status { get; set; }
        string SubStatus { get; set; }
        string Message { get; set; }
        string ST { get; set; }
        bool CanChat { get; set; }
        bool CanPush { get; set; }
        long UserId { get; set; }
        long RoleId { get; set; }
        string Position { get; set; }
        string Token { get; set; }

        String LoyaltyLevel { get; set; }
        long LoyaltyPoints { get; set; }
        String LoyaltyColor { get; set; }

        String FirstName { get; set; }
        String LastName { get; set; }

        string ReferralCode { get; set; }
        bool AnarchyMode { get; set; }

        string CurrencySymbol { get; set; }
        string SubscriptionTier { get; set; }

        /// <summary>
        /// One flag per payment provider, so any combination can be on at once.
        /// </summary>
        bool IsStripeEnabled { get; set; }
        bool IsPayPalEnabled { get; set; }
        bool IsCloverEnabled { get; set; }

        long NumberOfReferrals { get; set; }

        string FoundUserName { get; set; }

        bool IsZero { get; set; }

        bool NoPrePay { get; set; }
        bool NoBalancePay { get; set; }

        BILastUpdate LastUpdate { get; set; }

        bool IsAutomotive { get; set; }

        bool RequireLocationOnBooking { get; set; }

        /// <summary>
        /// Free-form string; the interface fixes no format for it.
        /// </summary>
        String AdditionalData { get; set; }
    }
}
