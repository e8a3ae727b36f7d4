/*
 * Describes what a client can book and pay for: services with their category, pricing, deposit,
 * cancellation, travel and consultation settings; discounts, charges and add-ons that change an
 * appointment's price; packages bought ahead and redeemed against services; and quotes whose items
 * break a booking's price into parts. BIService, BIServiceCategory and BIPackage extend BaseModel.
 * BIService, BIPackage and BIQuote start their main lists empty, and every other list stays null
 * until set. All amounts are decimals that arrive as the server sends them. Nothing here computes
 * or checks a total.
 */
using System;
using System.Collections.Generic;

namespace TelleLio.Models.Models
{
	/// <summary>
	/// Bookable service with its pricing, payment and consultation settings.
	/// </summary>
	public class BIService : BaseModel
	{
		public BIService()
		{
			Photos = new List<BIServicePhoto>();
			// LocationIds starts empty while Locations stays null. The two describe locations in
			// different forms, and nothing keeps them in step.
			LocationIds = new List<long>();
		}
		public long ServiceId { get; set; }
		public long CompanyId { get; set; }
		public long ServiceCategoryId { get; set; }
		public string ServiceCategoryName { get; set; }
		public bool Deactivated { get; set; }
		public string ServiceName { get; set; }
		public string Colour { get; set; }
		public string ShortDesc { get; set; }
		public string LongDesc { get; set; }
		public long LengthMins { get; set; }
		public int Sequence { get; set; }
		public decimal Price { get; set; }
		public bool HidePrice { get; set; }
		/// <summary>
		/// The deposit and payment flags are separate booleans. Nothing here rules out
		/// contradictory settings, for example a deposit and full payment both being required.
		/// </summary>
		public decimal DepositValue { get; set; }
		public bool IsDepositRequired { get; set; }
		public bool IsFullPaymentRequired { get; set; }
		public bool IsPaymentRequired { get; set; }
		public bool IsPaymentEnabled { get; set; }
		public bool IsCreditCardRequired { get; set; }
		public bool IsConfirmationRequried { get; set; }
		public bool ExternalBookableOnly { get; set; }
		public bool MobileOnly { get; set; }
		public long LoyaltyPointsRewarded { get; set; }
		public long InStoreConsultationId { get; set; }
		public string InStoreConsultationOption { get; set; }
		public string InStoreConsultationMessage { get; set; }
		public BIConsultationOption InAppConsultationOption { get; set; }
		public BIServiceCancellationOptions CancellationOptions { get; set; }
		public BIServiceMobileOptions MobileOptions { get; set; }
		public List<BIServiceDiscount> DiscountCodes { get; set; }
		public List<BIServicePhoto> Photos { get; set; }
		public List<long> LocationIds { get; set; }
		public List<BICompanyLocation> Locations { get; set; }
		public List<BIAddOn> AddOns { get; set; }
		public bool AddOnsAllowed { get; set; }
		public List<BIEmployee> Employees { get; set; }
		public List<BIEmployee> ConsultationEmployees { get; set; }
		public bool HideStaffSelectionDuringBooking { get; set; }
		public bool IsMultiQtyService { get; set; }
		/// <summary>
		/// Null means no bound was sent. Nothing checks that MinQty is at most MaxQty, or that a
		/// booked quantity falls between them.
		/// </summary>
		public int? MinQty { get; set; }
		public int? MaxQty { get; set; }
		public string QtyPromptLabel { get; set; }
		public string QtyPromptMessage { get; set; }
		/// <summary>Whether the client may book this service now, and why not.</summary>
		public SvcReturn CanBeBooked { get; set; }
	}

	public class BIServicePhoto
	{
		public string Photo { get; set; }
	}

	public class BIServiceCategory : BaseModel
	{
		public long ServiceCategoryId { get; set; }
		public long CompanyId { get; set; }
		public string ServiceCategoryName { get; set; }
		public string ServiceCategoryColor { get; set; }
		public int Sequence { get; set; }
	}

	public class BIServiceCancellationOptions
	{
		public long CancellationTimeHrs { get; set; }
		public decimal CancellationCharge { get; set; }
		public bool CancellationAcceptanceRequired { get; set; }
		public bool CancellationToBeAgreed { get; set; }
		public string CancellationMessage { get; set; }
	}

	/// <summary>
	/// Travel pricing of a mobile service: free up to MobileFreeDistance km, beyond it
	/// MobileOutsideMaxPrice per km (MobileOutsideMaxType "K") or as one flat charge.
	/// </summary>
	public class BIServiceMobileOptions
	{
		/// <summary>
		/// Under the rule above, with MobileFreeDistance 10, type K and price 2, a 25 km trip adds
		/// (25 − 10) × 2 = 30. With any other type the charge is a flat 2.
		/// </summary>
		public int MobileFreeDistance { get; set; }
		public string MobileOutsideMaxType { get; set; }
		public decimal MobileOutsideMaxPrice { get; set; }
	}

	/// <summary>
	/// An extra charge on a booking (a fee), shown on the receipt when DefaultDisplayOnReceipt.
	/// </summary>
	public class BIServiceCharge
	{
		public long ChargeId { get; set; }
		public string ChargeDisplayName { get; set; }
		public decimal ChargeAmount { get; set; }
		/// <summary>
		/// This is a bool?, so null means no choice was sent. A test of == true treats null as not
		/// shown.
		/// </summary>
		public bool? DefaultDisplayOnReceipt { get; set; }
	}

	/// <summary>
	/// A discount that can apply to a service: a coupon, promo code, loyalty redemption or package.
	/// </summary>
	public class BIServiceDiscount
	{
		public long DiscountId { get; set; }
		public string DiscountCode { get; set; }
		public string Title { get; set; }
		public string Description { get; set; }
		/// <summary>
		/// This is a string, not a number, so it has to be parsed before any arithmetic with
		/// loyalty points.
		/// </summary>
		public string PointsToRedeem { get; set; }
		public long ServiceDiscountId { get; set; }
		/// <summary>
		/// The discount amount and the discounted price are both sent by the server, and neither is
		/// derived from the other here.
		/// </summary>
		public decimal DiscountAmount { get; set; }
		public decimal DiscountedPriceNoTax { get; set; }
		public bool IsPromoCode { get; set; }
		public string PromoCode { get; set; }
		public bool IsPackage { get; set; }
		/// <summary>
		/// The nullable ids are null for the kinds of discount they don't concern.
		/// </summary>
		public long? PackageId { get; set; }
		public long? PackagePurchaseId { get; set; }
		public string PackageName { get; set; }
		public long? CouponId { get; set; }
		public long? PricingId { get; set; }
		public long ServiceId { get; set; }
	}

	/// <summary>
	/// Extra that can be added to an appointment.
	/// </summary>
	public class BIAddOn
	{
		public long AddOnId { get; set; }
		public long AppointmentAddOnId { get; set; }
		public string Name { get; set; }
		public string ShortDescription { get; set; }
		public string Description { get; set; }
		public decimal Price { get; set; }
		public long Points { get; set; }
		public string Photo { get; set; }
		public int TimeInMinutes { get; set; }
		/// <summary>
		/// Nothing here caps QuantityPurchased at 1 when AllowMultipleQuantities is false.
		/// </summary>
		public long QuantityPurchased { get; set; }
		public bool AllowMultipleQuantities { get; set; }
		public bool Active { get; set; }
		public bool IsPurchased { get; set; }
		public bool IsDelinquent { get; set; }
		/// <summary>The appointment's add-on row: 0 until stored; Deleted marks one to remove.</summary>
		public long Id { get; set; }
		public bool Deleted { get; set; }
		public List<BICompanyLocation> Locations { get; set; }
	}

	/// <summary>
	/// Package sold by a company, or one a user bought (then with PackagePurchaseId and UserId).
	/// </summary>
	public class BIPackage : BaseModel
	{
		public BIPackage()
		{
			ItemSummary = new List<string>();
			Services = new List<BIPackagedService>();
		}
		public long PackageId { get; set; }
		public long PackagePurchaseId { get; set; }
		public long UserId { get; set; }
		public long CompanyId { get; set; }
		public long LocationId { get; set; }
		public string PackageName { get; set; }
		public bool AutoRedeem { get; set; }
		public bool Deactivated { get; set; }
		/// <summary>
		/// This is nullable, unlike LastRedeemedServiceId, which holds 0 when nothing is sent.
		/// </summary>
		public DateTime? LastRedeemedOn { get; set; }
		public long LastRedeemedServiceId { get; set; }
		public List<string> ItemSummary { get; set; }
		public List<BIPackagedService> Services { get; set; }
		public BIPackageOptions PackageOptions { get; set; }
		public string ShortDescription { get; set; }
		public string Description { get; set; }
		public string ExpiryDescription { get; set; }
		public decimal Price { get; set; }
		public byte[] Photo { get; set; }
		public bool SoldOut { get; set; }
		public bool ClientLimitReached { get; set; }
		public bool IsServicesPackage { get; set; }
		public bool IsClassesPackage { get; set; }
		public List<BICompanyLocation> AvailableLocations { get; set; }
		public string LocationName { get; set; }
		/// <summary>
		/// This is non-nullable, so it holds DateTime.MinValue when nothing is sent. IsExpired
		/// arrives separately and is not derived from this date here.
		/// </summary>
		public DateTime PurchaseExpirationDate { get; set; }
		public bool IsExpired { get; set; }
	}

	public class BIPackageOptions
	{
		public bool IsRedeemable { get; set; }
	}

	public class BIPackagedService
	{
		public long ServiceId { get; set; }
		/// <summary>
		/// With 5 included and 2 redeemed, NumberAvailable would read 3. Nothing here keeps it
		/// between 0 and TotalIncluded.
		/// </summary>
		public long TotalIncluded { get; set; }
		public long NumberAvailable { get; set; }
	}

	/// <summary>
	/// Priced quote for one or more bookings, valid until ExpiresOn.
	/// </summary>
	public class BIQuote
	{
		public BIQuote()
		{
			Items = new List<BIQuoteItem>();
		}
		public long QuoteId { get; set; }
		public string QuoteRef { get; set; }
		/// <summary>
		/// ExpiresOn covers the whole quote, while each item has its own IsExpired. The quote-level
		/// expiry flag is on BIQuoteReturn.
		/// </summary>
		public DateTime ExpiresOn { get; set; }
		public bool HasInvalidItems { get; set; }
		public List<string> FormUrls { get; set; }
		public List<BIQuoteItem> Items { get; set; }
	}

	public class BIQuoteItem
	{
		public long ItemId { get; set; }
		public long ServiceId { get; set; }
		public long EmployeeId { get; set; }
		public DateTime AddedOn { get; set; }
		public DateTime RequestedDate { get; set; }
		/// <summary>
		/// RequestedDate is a full DateTime. EndTime is a nullable time of day.
		/// </summary>
		public TimeSpan? EndTime { get; set; }
		public bool IsExpired { get; set; }
		/// <summary>
		/// Each price part is a separate server value. Nothing here adds them up into SubTotal or
		/// FinalPrice, so changing one locally leaves the totals stale.
		/// </summary>
		public decimal ServicePrice { get; set; }
		public decimal AddOnPrice { get; set; }
		public decimal DistanceAmount { get; set; }
		public decimal DiscountAmount { get; set; }
		public decimal SubTotal { get; set; }
		public decimal TaxAmount { get; set; }
		public decimal Gratuity { get; set; }
		public decimal FinalPrice { get; set; }
		public decimal DepositValue { get; set; }
		public decimal Balance { get; set; }
		/// <summary>
		/// The package ids are null when no package is attached. PackagesAvailableIn and
		/// AdditionalCharges have no initializer and are null unless sent.
		/// </summary>
		public long? PackageId { get; set; }
		public long? PackagePurchaseId { get; set; }
		public List<BIPackage> PackagesAvailableIn { get; set; }
		public List<BIServiceCharge> AdditionalCharges { get; set; }
	}

	public class BIServiceSpecialOptions
	{
	}
}
