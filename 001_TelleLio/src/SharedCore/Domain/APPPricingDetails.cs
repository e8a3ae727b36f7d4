/*
 * Holds the amounts, coupons, extra charges and payment state for one priced booking. The
 * parameterless constructor starts with empty coupon and charge lists. The BIPost constructor
 * copies a post's price, tax, subtotal and final price, and uses the final price as both Total and
 * Balance, so nothing counts as paid yet.
 */
using TelleLio.Models.Models;
using System.Collections.Generic;

namespace SharedCore.Domain
{
	public class APPPricingDetails
	{
		public long PointsAwarded { get; set; }
		public decimal Price { get; set; }
		public decimal AddedMobilePrice { get; set; }
		public decimal Deposit { get; set; }
		public decimal Balance { get; set; }
		public decimal Total { get; set; }
		public decimal Tip { get; set; }
		public decimal Paid { get; set; }
		public decimal SubTotal { get; set; }
		public List<BIServiceDiscount> AvailableCoupons { get; set; }
		public decimal TaxesApplied { get; set; }
		public decimal Discount { get; set; }
		public BIServiceDiscount AppliedDiscount { get; set; }
		public long RedeemedPackageId { get; set; }
		public bool IsPaymentComplete { get; set; }
		public BIUserPayment PaymentSource { get; set; }
		public decimal AddOnPrice { get; set; }
		public bool HidePrice { get; set; }
		public bool IsFullPaymentRequired { get; set; }
		public List<BIServiceCharge> AdditionalCharges { get; set; }

		public BIAppointmentPrevValues PreviousSettings { get; set; } = null;

		public APPPricingDetails()
		{
			this.AvailableCoupons = new List<BIServiceDiscount>();
			this.AdditionalCharges = new List<BIServiceCharge>();
		}

		public APPPricingDetails(BIPost pItem)
		{
			// Price is nullable on the post; when it has no value, Price keeps its default of
			// zero.
			if (pItem.Price != null)
			{
				this.Price = pItem.Price.Value;
			}
			this.TaxesApplied = pItem.Tax;
			this.Total = pItem.FinalPrice;
			this.SubTotal = pItem.SubTotal;
			// Balance starts equal to Total because this constructor records no deposit or
			// payment.
			this.Balance = pItem.FinalPrice;
			this.AvailableCoupons = new List<BIServiceDiscount>();
			// The post's list object itself is assigned, so adding to or removing from
			// AdditionalCharges here also changes the post's list.
			this.AdditionalCharges = pItem.AdditionalCharges;
		}
	}
}
