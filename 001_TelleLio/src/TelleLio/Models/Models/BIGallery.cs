/*
 * Describes a company's named gallery. The constructor starts Resources as an empty list, so
 * callers can add to it without a null check.
 */
using TelleLio.Models.Models;
using System;
using System.Collections.Generic;

namespace TelleLio.Models.Models
{
	public class BIGallery : BaseModel
	{
		public BIGallery()
		{
			Resources = new List<BIResource>();
		}

		public long GalleryId { get; set; }
		public long CompanyId { get; set; }
		public string Name { get; set; }
		public DateTime CreatedOn { get; set; }
		public string CreatedBy { get; set; }
		public List<BIResource> Resources { get; set; }
	}
}
