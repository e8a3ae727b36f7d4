/*
 * Declares the common shape of a service response: a success flag with status, sub-status and
 * message, then session, identity, role, loyalty, referral, currency, subscription and
 * payment-provider settings, and the last-update record. Every member is a read-write property, so
 * any implementing response model both fills and exposes all of them.
 */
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
        string LoyaltyLevel { get; set; }
        long LoyaltyPoints { get; set; }
        string LoyaltyColor { get; set; }
        string FirstName { get; set; }
        string LastName { get; set; }
        string ReferralCode { get; set; }
        bool AnarchyMode { get; set; }
        string CurrencySymbol { get; set; }
        string SubscriptionTier { get; set; }
        bool IsStripeEnabled { get; set; }
        bool IsPayPalEnabled { get; set; }
        bool IsCloverEnabled { get; set; }
        long NumberOfReferrals { get; set; }
        string FoundUserName { get; set; }
        bool IsZero { get; set; }
        bool NoPrePay { get; set; }
        bool NoBalancePay { get; set; }
        BILastUpdate LastUpdate { get; set; }
    }
}
