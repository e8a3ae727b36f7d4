/*
 * Turns a server BIPost into the app's post objects. BIBasePost copies the fields every post
 * shares. BIBlog, BIPhoto, BIPromo and BIVideo add the title and text under their own names.
 * Attached files pass through BIPostResource.TranslateFromBIResource, which never returns null, so
 * Resources is always a list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelleLio.Models.Models;

namespace SharedCore.Domain
{
	/// <summary>
	/// Common part of the posts shown in the app (blogs, photos, promos, videos), built from a BIPost.
	/// </summary>
	public class BIBasePost
	{
		public BIBasePost()
		{
			// The BIPost constructor does not chain to this one; there, Resources comes from
			// TranslateFromBIResource instead.
			Resources = new List<BIPostResource>();
		}

		public BIBasePost(BIPost pPost)
		{
			PostId = pPost.PostId;
			// A post with no PublishedOn takes its CreatedOn date.
			PostDate = pPost.PublishedOn ?? pPost.CreatedOn;
			Code = pPost.Code;
			Link = pPost.Link;
			IsLocked = pPost.IsLocked;
			IsPurchased = pPost.IsPurchased;
			LockPrice = pPost.Price;
			LockDescription = pPost.ShortDescription;
			// Pricing is built from the whole post, apart from LockPrice.
			PricingDetails = new APPPricingDetails(pPost);
			Resources = BIPostResource.TranslateFromBIResource(pPost.Resources);
		}

		public long PostId { get; set; }
		public DateTime PostDate { get; set; }
		public string Code { get; set; }
		public string Link { get; set; }
		public bool IsLocked { get; set; }
		public bool IsPurchased { get; set; }
		public decimal? LockPrice { get; set; }
		public string LockDescription { get; set; }
		public APPPricingDetails PricingDetails { get; set; }
		public List<BIPostResource> Resources { get; set; }
	}

	/// <summary>
	/// Adds nothing beyond the shared fields.
	/// </summary>
	public class BIBlog : BIBasePost
	{
		public BIBlog()
		{
		}

		public BIBlog(BIPost pPost) : base(pPost)
		{
		}
	}

	public class BIPhoto : BIBasePost
	{
		public BIPhoto()
		{
		}

		public BIPhoto(BIPost pPost) : base(pPost)
		{
			// Title and Body go under photo-specific names; the base fields are already set by the
			// base constructor.
			PhotoTitle = pPost.Title;
			PhotoBlurb = pPost.Body;
		}

		public string PhotoTitle { get; set; }
		public string PhotoBlurb { get; set; }
	}

	public class BIPromo : BIBasePost
	{
		public BIPromo()
		{
		}

		public BIPromo(BIPost pPost) : base(pPost)
		{
			PromoTitle = pPost.Title;
			PromoDescription = pPost.Body;
			// PromoURL repeats Link, which the base constructor has already set.
			PromoURL = pPost.Link;
		}

		public string PromoTitle { get; set; }
		public string PromoDescription { get; set; }
		public string PromoURL { get; set; }
	}

	public class BIVideo : BIBasePost
	{
		public BIVideo()
		{
		}

		public BIVideo(BIPost pPost) : base(pPost)
		{
			VideoTitle = pPost.Title;
			VideoDescription = pPost.Body;
			// VideoUrl takes VideoLink, not Link.
			VideoUrl = pPost.VideoLink;
		}

		public string VideoTitle { get; set; }
		public string VideoDescription { get; set; }
		public string VideoUrl { get; set; }
	}

	/// <summary>
	/// A file attached to a post.
	/// </summary>
	public class BIPostResource
	{
		public long ResourceId { get; set; }
		public long ResourceTypeId { get; set; }
		public string FileName { get; set; }
		public byte[] FileData { get; set; }
		public int Width { get; set; }
		public int Height { get; set; }

		/// <summary>
		/// One post resource per server resource, in the same order; a null list gives an empty one.
		/// </summary>
		public static List<BIPostResource> TranslateFromBIResource(List<BIResource> pResources)
		{
			if (pResources == null)
				return new List<BIPostResource>();

			// Each server resource maps field for field, in order; an empty list gives an empty
			// list.
			return pResources.Select(r => new BIPostResource
			{
				ResourceId = r.ResourceId,
				ResourceTypeId = r.ResourceTypeId,
				FileName = r.FileName,
				FileData = r.FileData,
				Width = r.Width,
				Height = r.Height
			}).ToList();
		}
	}
}
