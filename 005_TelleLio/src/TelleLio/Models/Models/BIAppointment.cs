/*
 * Holds the detailed appointment model and the small value types nested in it. BIAppointment
 * carries flat copies of related data, such as the customer, employee, service and location names,
 * and also optional nested objects like Customer, Location and Status. Both forms can be set at
 * once, and nothing here keeps them in step. The day and the times of day are held apart. Each
 * lifecycle step is a flag paired with an optional timestamp. The other types are nested values:
 * status, review, previous values, chats, availability windows and blocks.
 */
using System;
using System.Collections.Generic;

namespace TelleLio.Models.Models
{
	/// <summary>
	/// Appointment as the server sends it, with its customer, staff, payment and review details.
	/// </summary>
	public class BIAppointment : BaseModel
	{
		public long AppointmentId { get; set; }
		public long CompanyId { get; set; }
		/// <summary>
		/// AppointmentDate gives the day, and StartTime and EndTime give times of day. Nothing here
		/// requires EndTime to come after StartTime.
		/// </summary>
		public DateTime AppointmentDate { get; set; }
		public TimeSpan StartTime { get; set; }
		public TimeSpan EndTime { get; set; }
		public DateTime CreatedOn { get; set; }
		/// <summary>
		/// StatusId is nullable, and Status is a separate object with its own StatusId. Either can
		/// be missing, and they are not tied together here.
		/// </summary>
		public long? StatusId { get; set; }
		public BIAppointmentStatus Status { get; set; }

		public long ServiceId { get; set; }
		public string ServiceName { get; set; }
		public string Colour { get; set; }
		public long LocationId { get; set; }
		public string LocationName { get; set; }
		public BICompanyLocation Location { get; set; }

		public long CustomerId { get; set; }
		public string CustomerFirstName { get; set; }
		public string CustomerLastName { get; set; }
		public bool CustomerHasPhoto { get; set; }
		public DateTime? CustomerLastChangedOn { get; set; }
		public BIUser Customer { get; set; }
		public long EmployeeId { get; set; }
		public string EmployeeFirstName { get; set; }
		public string EmployeeLastName { get; set; }
		public bool EmployeeHasPhoto { get; set; }
		public DateTime? EmployeeLastChangedOn { get; set; }

		/// <summary>
		/// Each flag is paired with a nullable time. Nothing here forces the time to be set when
		/// its flag is true.
		/// </summary>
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

		public bool CanReschedule { get; set; }
		public bool CanCancel { get; set; }
		public bool CanApprove { get; set; }
		public bool ExternalBookableOnly { get; set; }
		public bool IsMobile { get; set; }
		public BIAddress MobileAddress { get; set; }
		public bool IsReviewed { get; set; }
		public BIAppointmentReview Review { get; set; }
		public bool IsLate { get; set; }
		public bool IsNoShow { get; set; }
		public bool IsDelinquent { get; set; }
		public bool IsFollowUp { get; set; }
		public bool IsRecurring { get; set; }
		public bool IsClassAppointment { get; set; }
		public bool IsServiceAppointment { get; set; }
		public bool IsConfirmationRequiredForService { get; set; }
		public bool IsFullPaymentRequired { get; set; }
		/// <summary>
		/// These class-session fields go with IsClassAppointment. With MaxParticipants 10 and
		/// NumberOfParticipants 7, three places remain. Nothing here keeps the count at or below
		/// the maximum.
		/// </summary>
		public long ClassScheduleMasterId { get; set; }
		public long MaxParticipants { get; set; }
		public long NumberOfParticipants { get; set; }
		/// <summary>
		/// Null means no quantity was sent, which is distinct from 0.
		/// </summary>
		public int? Qty { get; set; }

		/// <summary>
		/// The amounts are independent decimals. Balance is not computed here from Price,
		/// PaidAmount or DepositPaid, so they can disagree.
		/// </summary>
		public decimal Price { get; set; }
		public bool PriceHidden { get; set; }
		public decimal Balance { get; set; }
		public bool Paid { get; set; }
		public decimal PaidAmount { get; set; }
		public bool DepositRequired { get; set; }
		public decimal DepositAmount { get; set; }
		public decimal DepositPaid { get; set; }
		public BITransactionHistory PaymentTransaction { get; set; }
		public BITransactionHistory DepositTransaction { get; set; }
		public BIServiceDiscount AppliedDiscount { get; set; }
		public BIServiceCancellationOptions CancellationOptions { get; set; }
		public decimal CompanyTaxPercent { get; set; }
		public decimal CartExtPmt { get; set; }
		public decimal CartExtTip { get; set; }
		public long CartId { get; set; }
		public BIQuote Quote { get; set; }

		public string Details { get; set; }
		public string SpecialRequest { get; set; }
		public string SpecialAdminInstructions { get; set; }
		/// <summary>
		/// There is no constructor, so Photos, Notes, Forms, the add-on lists and the other lists
		/// are null unless filled.
		/// </summary>
		public List<string> Photos { get; set; }
		public List<BIEquipment> Equipment { get; set; }
		public List<BIChat> ChatHistory { get; set; }
		public long UnreadChatCount { get; set; }
		public List<BINote> Notes { get; set; }
		public List<BIAfterCare> AfterCare { get; set; }
		public long FormDataId { get; set; }
		public List<BIFormExt> Forms { get; set; }
		public List<BIAddOn> PurchasedAddOns { get; set; }
		public List<BIAddOn> DelinquentAddOns { get; set; }
		public List<BIAddOn> AvailableAddOns { get; set; }
		public BIAppointmentPrevValues PreviousSettings { get; set; }
	}

	public class BIAppointmentStatus
	{
		public long StatusId { get; set; }
	}

	public class BIAfterCare
	{
		public string FormName { get; set; }
		public string FormContent { get; set; }
	}

	/// <summary>
	/// The appointment's values before its last change; WhatChangedInt holds AppointmentChanges flags.
	/// </summary>
	public class BIAppointmentPrevValues
	{
		public DateTime AppointmentDate { get; set; }
		public TimeSpan StartTime { get; set; }
		public TimeSpan EndTime { get; set; }
		public string ServiceName { get; set; }
		public string EmployeeName { get; set; }
		public BICompanyLocation Location { get; set; }
		public bool IsMobile { get; set; }
		public BIAddress MobileAddress { get; set; }
		public decimal Price { get; set; }
		/// <summary>
		/// Because several flags can be set together, test each flag with a bitwise AND rather than
		/// ==.
		/// </summary>
		public long WhatChangedInt { get; set; }
	}

	public class BIAppointmentReview
	{
		public long ReviewId { get; set; }
		/// <summary>
		/// Rating is a decimal, so fractional ratings are possible. No range is enforced.
		/// </summary>
		public decimal Rating { get; set; }
		public string Comments { get; set; }
	}

	/// <summary>
	/// One chat of the chat list: an appointment's (ServiceConsultationId 0) or a consultation's.
	/// </summary>
	public class BIAppointmentChat
	{
		public long AppointmentId { get; set; }
		public long ServiceConsultationId { get; set; }
		public string Name { get; set; }
		public string LastMessage { get; set; }
		public DateTime LastMessageOn { get; set; }
		public long UnreadCount { get; set; }
	}

	public class BIChat
	{
		public long FromUserId { get; set; }
		public string Message { get; set; }
		public DateTime SentOn { get; set; }
		/// <summary>Names a message whose photo GetBinaryContentFor returns.</summary>
		public Guid MessageGuid { get; set; }
		/// <summary>
		/// There is a photo to fetch by MessageGuid only when HasBinaryContent is true.
		/// </summary>
		public bool HasBinaryContent { get; set; }
	}

	public class BINote
	{
	}

	public class BIEquipment
	{
	}

	public class BIAppointmentIntReceipt
	{
	}

	public class BIAvailability
	{
		public DateTime Date { get; set; }
		public TimeSpan StartTime { get; set; }
		public TimeSpan EndTime { get; set; }
	}

	public class BIAvailabilityBlock
	{
		public long BlockId { get; set; }
		public bool Deactivated { get; set; }
	}

	public class BIBlockSlotTemplateItem
	{
	}
}
