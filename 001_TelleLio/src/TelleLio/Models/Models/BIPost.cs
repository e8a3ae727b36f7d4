/*
 * Describes a company post with its text, links, gallery, publishing state and pricing, plus its
 * resources, purchase details and extra charges.
 */
using System;
using System.Collections.Generic;

namespace TelleLio.Models.Models
{
	public class BIPost : BaseModel
	{
		/// <summary>
		/// Creates the three nested members, so they are never null on a new post.
		/// </summary>
		public BIPost()
		{
			Resources = new List<BIResource>();
            Purchase = new BIPostPurchase();
            AdditionalCharges = new List<BIServiceCharge>();
		}

		public long PostId { get; set; }
		public long CompanyId { get; set; }
		public string Title { get; set; }
		public string ShortDescription { get; set; }
		public string Body { get; set; }
		public DateTime CreatedOn { get; set; }
		public string CreatedBy { get; set; }
		/// <summary>
		/// Optional dates here and below are nullable and are null when absent. CreatedOn, by
		/// contrast, is not nullable and defaults to DateTime.MinValue.
		/// </summary>
		public DateTime? UpdatedOn { get; set; }
		public string UpdatedBy { get; set; }
		public long PostType { get; set; }
		public DateTime? ActivateOn { get; set; }
		public DateTime? ExpireOn { get; set; }
		public bool IsPublic { get; set; }
		public bool IsLocked { get; set; }
		/// <summary>
		/// Price and the promo fields are nullable, while Tax, SubTotal and FinalPrice are plain
		/// decimals that read 0 when unset. Nothing in this class computes one from another.
		/// </summary>
		public decimal? Price { get; set; }
		public decimal Tax { get; set; }
		public decimal SubTotal { get; set; }
		public decimal FinalPrice { get; set; }
		public string Code { get; set; }
		public string Link { get; set; }
        public string VideoLink { get; set; }
		public long GalleryId { get; set; }
		public string GalleryName { get; set; }
		public bool IsDraft { get; set; }
		public DateTime? PublishedOn { get; set; }
		public string PublishedBy { get; set; }
		public decimal? PromoDiscount { get; set; }
		public bool? PromoDiscountDollar { get; set; }
        public List<BIResource> Resources { get; set; }
		public bool IsPurchased { get; set; }
		public BIPostPurchase Purchase { get; set; }
		public List<BIServiceCharge> AdditionalCharges { get; set; }
	}
}
