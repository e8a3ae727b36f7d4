/*
 * Defines the compact shapes held in the local appointment cache, plus the shape exported to the
 * device calendar. BICachedAppointment keeps only ids for its customer, employee, location and
 * service. Their names and details are found by matching those ids against the Customers,
 * Employees, Locations and Services lists of BICachedAppointmentReturn. Compared with
 * BIAppointment, EmployeeId, LocationId, IsDelinquent and ClassScheduleMasterId are nullable here,
 * and MobileAddress is a plain string. Copying between the two shapes therefore needs null and
 * format handling.
 */
using System;

namespace TelleLio.Models.Models
{
	/// <summary>
	/// Flat appointment kept in the local cache; people, services and locations are held by id.
	/// </summary>
	public class BICachedAppointment
	{
		public long AppointmentId { get; set; }
		public long CompanyId { get; set; }
		public DateTime AppointmentDate { get; set; }
		public TimeSpan StartTime { get; set; }
		public TimeSpan EndTime { get; set; }
		public long? StatusId { get; set; }
		public long CustomerId { get; set; }
		/// <summary>
		/// An appointment may have no employee or location. A lookup has to handle null before
		/// matching an entry's id.
		/// </summary>
		public long? EmployeeId { get; set; }
		public long? LocationId { get; set; }
		public long ServiceId { get; set; }
		public bool ArrivalReceived { get; set; }
		public DateTime? ArrivalReceivedOn { get; set; }
		public bool CancellationReceived { get; set; }
		public DateTime? CancellationReceivedOn { get; set; }
		public bool ConfirmationReceived { get; set; }
		public DateTime? ConfirmationReceivedOn { get; set; }
		public bool ReminderSent { get; set; }
		public DateTime? ReminderSentOn { get; set; }
		public bool CheckedIn { get; set; }
		public DateTime? CheckedInOn { get; set; }
		public string CancelledBy { get; set; }
		public DateTime? CancelledOn { get; set; }
		public bool Paid { get; set; }
		public decimal Price { get; set; }
		public decimal Balance { get; set; }
		public bool IsMobile { get; set; }
		public string MobileAddress { get; set; }
		/// <summary>
		/// This is a bool?, so null is a third state. A test of IsDelinquent == true treats null as
		/// not delinquent.
		/// </summary>
		public bool? IsDelinquent { get; set; }
		public bool IsClassAppointment { get; set; }
		public long? ClassScheduleMasterId { get; set; }
		public long MaxParticipants { get; set; }
		public long NumberOfParticipants { get; set; }
		public int? Qty { get; set; }
	}

	public class BICachedAppointmentConsultation
	{
		public long ServiceConsultationId { get; set; }
		public long? CompanyId { get; set; }
		public DateTime CreatedOn { get; set; }
		public long? StatusId { get; set; }
		public long CustomerId { get; set; }
		public long LocationId { get; set; }
		public long SelectedEmployeeId { get; set; }
		public long ServiceId { get; set; }
		public long? SuggestedServiceId { get; set; }
		public long UnreadChatCount { get; set; }
	}

	public class BICachedAppointmentLocation
	{
		/// <summary>
		/// This is nullable, matching BICachedAppointment.LocationId.
		/// </summary>
		public long? LocationId { get; set; }
		public string LocationName { get; set; }
	}

	public class BICachedAppointmentService
	{
		public long ServiceId { get; set; }
		public string ServiceName { get; set; }
		public string Colour { get; set; }
	}

	public class BICachedAppointmentUser
	{
		/// <summary>
		/// Whether Id is a customer or an employee id depends on which list of
		/// BICachedAppointmentReturn the entry sits in.
		/// </summary>
		public long Id { get; set; }
		public string FirstName { get; set; }
		public string LastName { get; set; }
		public DateTime? LastChangedOn { get; set; }
		public bool HasPhoto { get; set; }
	}

	/// <summary>
	/// Appointment as exported to the device calendar.
	/// </summary>
	public class BICalSyncAppointment
	{
		/// <summary>
		/// StartTime and EndTime are times of day on AppointmentDate and carry no zone.
		/// LocationTimeZone is the only zone information sent with them.
		/// </summary>
		public long AppointmentId { get; set; }
		public DateTime AppointmentDate { get; set; }
		public TimeSpan StartTime { get; set; }
		public TimeSpan EndTime { get; set; }
		public long? StatusId { get; set; }
		public int? Qty { get; set; }
		public string ServiceName { get; set; }
		public string SpecialRequests { get; set; }
		public long CustomerId { get; set; }
		public string CustomerFirstName { get; set; }
		public string CustomerLastName { get; set; }
		public string CustomerEmail { get; set; }
		public string CustomerPhone { get; set; }
		public long EmployeeId { get; set; }
		public string EmployeeFirstName { get; set; }
		public string EmployeeLastName { get; set; }
		public long LocationId { get; set; }
		public string LocationName { get; set; }
		public string LocationTimeZone { get; set; }
	}
}
