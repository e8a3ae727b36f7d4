/*
 * Defines the result objects of the appointment-related service calls. Most derive from
 * GenericSvcReturn<T> closed over their own type and add the lists or values that call returns.
 * BICachedAppointmentReturn stands alone. It bundles a cache refresh as parallel lists, where
 * appointments and consultations refer to customers, employees, services and locations by id, and
 * those ids are resolved against the sibling lists. Only the classes that declare a constructor
 * start their lists empty. In every other class a list stays null until it is set.
 */
using System.Collections.Generic;

namespace TelleLio.Models.Models
{
	public class BICachedAppointmentReturn
	{
		/// <summary>
		/// Every list starts empty, so a reader can iterate or add without null checks unless one
		/// is later set to null.
		/// </summary>
		public BICachedAppointmentReturn()
		{
			Appointments = new List<BICachedAppointment>();
			BlockedAvailabilities = new List<BIAvailabilityBlock>();
			Customers = new List<BICachedAppointmentUser>();
			Employees = new List<BICachedAppointmentUser>();
			InAppConsultations = new List<BICachedAppointmentConsultation>();
			Locations = new List<BICachedAppointmentLocation>();
			Services = new List<BICachedAppointmentService>();
		}
		public List<BICachedAppointment> Appointments { get; set; }
		public List<BIAvailabilityBlock> BlockedAvailabilities { get; set; }
		public List<BICachedAppointmentUser> Customers { get; set; }
		public List<BICachedAppointmentUser> Employees { get; set; }
		public List<BICachedAppointmentConsultation> InAppConsultations { get; set; }
		public List<BICachedAppointmentLocation> Locations { get; set; }
		public List<BICachedAppointmentService> Services { get; set; }
	}

	public class BIAppointmentChatReturn : GenericSvcReturn<BIAppointmentChatReturn>
	{
		/// <summary>
		/// There is no constructor here, so both chat lists are null when a call doesn't fill them.
		/// </summary>
		public List<BIAppointmentChat> AppointmentChats { get; set; }
		public List<BIAppointmentChat> ConsultationChats { get; set; }
		/// <summary>GetBinaryContentFor: the photo of a chat message.</summary>
		public byte[] BinaryContent { get; set; }
	}

	public class BIAppointmentReviewReturn : GenericSvcReturn<BIAppointmentReviewReturn>
	{
	}

	public class BIBalanceReturn : GenericSvcReturn<BIBalanceReturn>
	{
		public bool HasBalance { get; set; }
		public decimal Balance { get; set; }
	}

	public class BIChatReturn : GenericSvcReturn<BIChatReturn>
	{
		/// <summary>One page of a chat, newest first.</summary>
		public List<BIChat> Messages { get; set; }
	}

	public class BIMobileCalendarSyncReturn : GenericSvcReturn<BIMobileCalendarSyncReturn>
	{
		public List<BICalSyncAppointment> UpcomingAppointments { get; set; }
		public List<BICalSyncAppointment> CancelledAppointments { get; set; }
	}

	public class BIQuoteReturn : GenericSvcReturn<BIQuoteReturn>
	{
		public BIQuote Quote { get; set; }
		public bool IsExpired { get; set; }
	}

	/// <summary>
	/// The package a client bought (PurchasedId) that can pay for a service, if any.
	/// </summary>
	public class BIPackageRedemptionReturn : GenericSvcReturn<BIPackageRedemptionReturn>
	{
		/// <summary>
		/// Both ids are nullable, and null on each means no package can pay.
		/// </summary>
		public long? PackageId { get; set; }
		public long? PurchasedId { get; set; }
	}

	public class BIServiceConsultationReturn : GenericSvcReturn<BIServiceConsultationReturn>
	{
		public List<BIServiceConsultation> Consultations { get; set; }
	}

	public class BIClassReturn : GenericSvcReturn<BIClassReturn>
	{
		/// <summary>
		/// Classes starts empty. Locations, History, GenericCounts and the other result lists in
		/// this file have no initializer.
		/// </summary>
		public BIClassReturn()
		{
			Classes = new List<BIClass>();
		}
		public List<BIClass> Classes { get; set; }
	}

	public class BIClassLocationReturn : GenericSvcReturn<BIClassLocationReturn>
	{
		public List<BICompanyLocation> Locations { get; set; }
	}

	public class BIActivityHistoryReturn : GenericSvcReturn<BIActivityHistoryReturn>
	{
		public List<BIActivityHistory> History { get; set; }
	}

	public class BILobbyReturn : GenericSvcReturn<BILobbyReturn>
	{
		public int LobbyCount { get; set; }
	}

	public class BIGenericCountReturn : GenericSvcReturn<BIGenericCountReturn>
	{
		public List<BIGenericCount> GenericCounts { get; set; }
	}
}
