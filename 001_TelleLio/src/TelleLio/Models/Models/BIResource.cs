/*
 * Describes an uploaded file with its owner, gallery, type, upload details and image dimensions.
 */
using TelleLio.Models.Models;
using System;

namespace TelleLio.Models.Models
{
	public class BIResource : BaseModel
	{
		public long ResourceId { get; set; }
		public long CompanyId { get; set; }
		public string FileName { get; set; }
		public decimal FileSize { get; set; }
		/// <summary>
		/// The content can be held as raw bytes or as a Base64 string. Nothing here keeps the two
		/// in step.
		/// </summary>
		public byte[] FileData { get; set; }
		public string FileDataB64 { get; set; }
		public long GalleryId { get; set; }
		public long ResourceTypeId { get; set; }
		public DateTime UploadedOn { get; set; }
		public string UploadedBy { get; set; }
		public int Width { get; set; }
		public int Height { get; set; }
	}
}
