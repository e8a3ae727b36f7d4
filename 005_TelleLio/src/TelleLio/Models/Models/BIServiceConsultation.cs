using System;
using System.Collections.Generic;

namespace TelleLio.Models.Models
{
	/// <summary>
	/// In-app consultation: a customer's request about a service, answered by staff.
	/// </summary>
	public class BIServiceConsultation : BaseModel
	{
		public long ServiceConsultationId { get; set; }
		public long? CompanyId { get; set; }
		public DateTime CreatedOn { get; set; }
		public long? Status { get; set; }
		public BIUser Customer { get; set; }
		public BIEmployee SelectedEmployee { get; set; }
		public BIService Service { get; set; }
		public BIService SuggestedService { get; set; }
		public BICompanyLocation Location { get; set; }
		public bool IsMobileService { get; set; }
		public BIAddress Address { get; set; }
		public long UnreadChatCount { get; set; }
		public List<BIServiceConsultationPhoto> Photos { get; set; }
		public List<BIChat> Messages { get; set; }
	}

	public class BIServiceConsultationPhoto
	{
		/// <summary>
		/// Base64 of the image.
		/// </summary>
		public string Photo { get; set; }
	}
}
