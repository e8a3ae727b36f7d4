/*
 * Models group classes. A BIClass owns its scheduled sessions in Schedules, and each session lists
 * its booked participants and its waiting list. BIClassWaitList is a flat view of one session the
 * user waits on, repeating the class details so it can be shown without the class.
 * BIConsultationOption holds in-app consultation settings and is shared with services. Among these
 * types only Schedules starts as an empty list. DiscountCodes, Participants and WaitingList are
 * null until set.
 */
using System;
using System.Collections.Generic;

namespace TelleLio.Models.Models
{
	/// <summary>
	/// Group class offered by a company, with its scheduled sessions.
	/// </summary>
	public class BIClass : BaseModel
	{
		public BIClass()
		{
			Schedules = new List<BIClassSchedule>();
		}
		public long ClassId { get; set; }
		public long CompanyId { get; set; }
		public long LocationId { get; set; }
		public string ClassName { get; set; }
		public string ShortDesc { get; set; }
		public string LongDesc { get; set; }
		public long LengthMin { get; set; }
		/// <summary>
		/// Class capacity lives on the class. A session's IsFull arrives as its own flag and is not
		/// computed from NumberOfParticipants against MaxParticipants, so the two can disagree.
		/// </summary>
		public long MaxParticipants { get; set; }
		public decimal Price { get; set; }
		public bool HidePrice { get; set; }
		public decimal Deposit { get; set; }
		public bool IsDepositRequired { get; set; }
		public bool IsFullPaymentRequired { get; set; }
		public bool IsPaymentRequired { get; set; }
		public bool IsCreditCardRequired { get; set; }
		public bool IsWaitlistAvailable { get; set; }
		public string StaffName { get; set; }
		public byte[] StaffPhoto { get; set; }
		public long InStoreConsultationId { get; set; }
		public string InStoreConsultationOption { get; set; }
		public BIConsultationOption InAppConsultationOption { get; set; }
		public BIServiceCancellationOptions CancellationOptions { get; set; }
		public List<BIServiceDiscount> DiscountCodes { get; set; }
		public List<BIClassSchedule> Schedules { get; set; }
	}

	public class BIClassSchedule
	{
		public long ClassScheduleMasterId { get; set; }
		/// <summary>
		/// StartTime here is a full DateTime, unlike the split of date and time of day on
		/// appointments.
		/// </summary>
		public DateTime StartTime { get; set; }
		public long LocationId { get; set; }
		public string LocationName { get; set; }
		public long StaffId { get; set; }
		public string StaffName { get; set; }
		public long NumberOfParticipants { get; set; }
		public long MaxWaitingList { get; set; }
		public long WaitListId { get; set; }
		public bool IsBooked { get; set; }
		public bool IsCancelled { get; set; }
		public bool IsComplete { get; set; }
		public bool IsFull { get; set; }
		/// <summary>
		/// These waiting list flags are independent server values, and none is derived from another
		/// here.
		/// </summary>
		public bool IsOnWaitingList { get; set; }
		public bool IsWaitlistAllowed { get; set; }
		public bool CanBookFromWaitingList { get; set; }
		public bool ConflictsWithUserAppointment { get; set; }
		public List<BIClassParticipant> Participants { get; set; }
		public List<BIClassParticipant> WaitingList { get; set; }
	}

	public class BIClassParticipant
	{
		public long CustomerId { get; set; }
		public string FirstName { get; set; }
		public string LastName { get; set; }
		public decimal Balance { get; set; }
		public bool IsPaid { get; set; }
		public bool IsLate { get; set; }
		public bool IsNoShow { get; set; }
	}

	/// <summary>
	/// A class session the user waits for a place in.
	/// </summary>
	public class BIClassWaitList
	{
		public long WaitingListId { get; set; }
		public bool IsOnWaitList { get; set; }
		public long ClassId { get; set; }
		public long ClassScheduleMasterId { get; set; }
		public string ClassName { get; set; }
		public string ShortDescription { get; set; }
		public string Description { get; set; }
		public DateTime StartTime { get; set; }
		public DateTime EndTime { get; set; }
		public long LengthMin { get; set; }
		public decimal Price { get; set; }
		public long LocationId { get; set; }
		public string LocationName { get; set; }
		public long StaffId { get; set; }
		public string StaffName { get; set; }
		public string StaffFirstName { get; set; }
		public string StaffLastName { get; set; }
	}

	/// <summary>
	/// How a service takes in-app consultations: the instructions shown to the client and how many
	/// photos to send.
	/// </summary>
	public class BIConsultationOption
	{
		public string Option { get; set; }
		public string Message { get; set; }
		/// <summary>
		/// Null means no count was sent, which is distinct from 0.
		/// </summary>
		public long? NumberOfPhotos { get; set; }
	}
}
