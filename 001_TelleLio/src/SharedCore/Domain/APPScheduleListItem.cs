/*
 * Turns several kinds of booking records into one flat row for schedule lists. The sources are
 * synced calendar appointments, server appointments, cached appointment rows, local appointment
 * items, in-app consultations, cached consultations, class waiting-list entries and class
 * schedules. Each constructor copies the fields its source has and leaves the rest at their
 * defaults; all but the calendar-sync one set Type to mark the kind of row. The cached-row
 * constructors fill from the base row first, then let the optional user, service and location
 * records override ids and names. Display names and the Is* status flags are computed on each read
 * from the stored name parts and the nullable AppointmentStatus.
 */
using TelleLio.Models.Models;
using SharedCore.Enums;
using System;

namespace SharedCore.Domain
{
    public class APPScheduleListItem
    {
        /// <summary>
        /// Marks which kind of source produced the row. The calendar-sync constructor never sets
        /// it, so those rows keep the enum's default value.
        /// </summary>
        public ScheduleItemType Type { get; set; }
        public long AppointmentId { get; set; }
        public long ServiceId { get; set; }
        public string ServiceName { get; set; }
        /// <summary>
        /// Nullable so a missing status can be told apart from a real one; while it is null every
        /// Is* status flag returns false. Consultation rows store consultation status values here,
        /// and waiting-list rows store 0.
        /// </summary>
        public long? AppointmentStatus { get; set; }
		public DateTime CreatedOn { get; set; }
        public long LocationId { get; set; }
        public string LocationName { get; set; }
        public bool IsMobile { get; set; }
        public APPAddress MobileAddress { get; set; }
        public string Details { get; set; }
        public DateTime AppointmentDate { get; set; }
        public TimeSpan StartTime { get; set; }
        public TimeSpan EndTime { get; set; }
        public string TimeZone { get; set; }
        public decimal Price { get; set; }
        public decimal Balance { get; set; }
        public bool IsPaid { get; set; }

        public long EmployeeId { get; set; }
        public byte[] EmployeePhoto { get; set; }
        public string EmployeeFirstName { get; set; }
        public string EmployeeLastName { get; set; }
        /// <summary>
        /// Shows the first name followed by the last initial and a period. For example, "Ana" and
        /// "Lopez" give "Ana L.". A last name of exactly one character fails the length test and
        /// yields "Ana " with a trailing space. A null or empty last name returns the first name
        /// alone, which may itself be null.
        /// </summary>
        public string EmployeeName
        {
            get
            {
                String empName = this.EmployeeFirstName;
                if (!String.IsNullOrEmpty(this.EmployeeLastName))
                {
                    empName = empName + " " + ((this.EmployeeLastName.Length > 1) ? this.EmployeeLastName.Substring(0, 1) + "." : "");
                }

                return empName;
            }
        }

        public long ClientId { get; set; }
        /// <summary>
        /// Joins first and last name with a space, e.g. "Ana" and "Lopez" give "Ana Lopez". A null
        /// or whitespace-only last name returns just the first name.
        /// </summary>
        public string ClientName
        {
            get {
                String clientName = this.ClientFirstName;
                if (!String.IsNullOrWhiteSpace(this.ClientLastName))
                {
                    clientName = this.ClientFirstName + " " + this.ClientLastName;
                }
                return clientName;
            }
        }
        public string ClientFirstName { get; set; }
        public string ClientLastName { get; set; }
        public byte[] ClientPhoto { get; set; }
        public string ClientEmail { get; set; }
        public string ClientPhone { get; set; }
        public string SpecialRequests { get; set; }
        public bool IsReviewed { get; set; }

        public bool IsServiceAppointment { get; set; }
        public bool IsClassAppointment { get; set; }
        public bool IsFollowUp { get; set; }
        public bool IsRecurring { get; set; }
        public long MaxParticipants { get; set; }
        public long NumberOfParticipants { get; set; }
        public long UnreadChatCount { get; set; }
        public string ColorHex { get; set; }
        public string LocalCalendarIdentifier { get; set; }
        public bool IsDelinquent { get; set; }
        public decimal CartExtPmt { get; set; }
        public decimal CartExtTip { get; set; }
        public long CartId { get; set; }
        public APPApptSubStatusDates SubStatusDates { get; set; }
        public bool CustomerHasPhoto { get; set; }
        public DateTime? CustomerLastChangedOn { get; set; }
        public bool EmployeeHasPhoto { get; set; }
        public DateTime? EmployeeLastChangedOn { get; set; }

        public long ClassScheduleMasterId { get; set; }
        public int? Qty { get; set; }

        /// <summary>
        /// True only when the status equals the Confimred constant; every other status, and null,
        /// gives false.
        /// </summary>
        public bool IsConfirmed
        {
            get
            {
                bool isConfirm = false;
                if (this.AppointmentStatus != null)
                {
                    if (this.AppointmentStatus == TelleLio.Models.Enums.AppointmentStatus.Confimred)
                    {
                        isConfirm = true;
                    }
                }
                return isConfirm;
            }
        }

        /// <summary>
        /// True for the four states before an appointment is finished: Confimred, Initial,
        /// PendingClientApproval and PendingSalonApproval. Completed and any other value count as
        /// inactive.
        /// </summary>
        public bool IsActive
        {
            get
            {
                bool isActive = false;
                if (this.AppointmentStatus != null)
                {
                    if (this.AppointmentStatus == TelleLio.Models.Enums.AppointmentStatus.Confimred
                        || this.AppointmentStatus == TelleLio.Models.Enums.AppointmentStatus.Initial
                        || this.AppointmentStatus == TelleLio.Models.Enums.AppointmentStatus.PendingClientApproval
                        || this.AppointmentStatus == TelleLio.Models.Enums.AppointmentStatus.PendingSalonApproval)
                    {
                        isActive = true;
                    }
                }
                return isActive;
            }
        }

        public bool IsAwaitingClientApproval
        {
            get
            {
                bool isApproval = false;
                if (this.AppointmentStatus != null)
                {
                    if (this.AppointmentStatus == TelleLio.Models.Enums.AppointmentStatus.PendingClientApproval)
                    {
                        isApproval = true;
                    }
                }
                return isApproval;
            }
        }

        /// <summary>
        /// Maps the admin wording onto the PendingSalonApproval status.
        /// </summary>
        public bool IsAwaitingAdminApproval
        {
            get
            {
                bool isApproval = false;
                if (this.AppointmentStatus != null)
                {
                    if (this.AppointmentStatus == TelleLio.Models.Enums.AppointmentStatus.PendingSalonApproval)
                    {
                        isApproval = true;
                    }
                }
                return isApproval;
            }
        }

        /// <summary>
        /// Pending here means only the Initial status, not the two approval-waiting states.
        /// </summary>
        public bool IsPending
        {
            get
            {
                bool isPending = false;
                if (this.AppointmentStatus != null)
                {
                    if (this.AppointmentStatus == TelleLio.Models.Enums.AppointmentStatus.Initial)
                    {
                        isPending = true;
                    }
                }
                return isPending;
            }
        }

        public bool IsCompleted
        {
            get
            {
                bool isCompleted = false;
                if (this.AppointmentStatus != null)
                {
                    if (this.AppointmentStatus == TelleLio.Models.Enums.AppointmentStatus.Completed)
                    {
                        isCompleted = true;
                    }
                }
                return isCompleted;
            }
        }

        /// <summary>
        /// Tests the same PendingClientApproval value as IsAwaitingClientApproval, so the two
        /// properties always return the same result.
        /// </summary>
        public bool IsNotApproved
        {
            get
            {
                bool isCompleted = false;
                if (this.AppointmentStatus != null)
                {
                    if (this.AppointmentStatus == TelleLio.Models.Enums.AppointmentStatus.PendingClientApproval)
                    {
                        isCompleted = true;
                    }
                }
                return isCompleted;
            }
        }

        public APPScheduleListItem()
        {
        }

        /// <summary>
        /// Built from a calendar-sync record. Price, balance, flags and Type are not set and keep
        /// their defaults.
        /// </summary>
        public APPScheduleListItem(BICalSyncAppointment pRet)
        {
            this.AppointmentId = pRet.AppointmentId;
            this.AppointmentStatus = pRet.StatusId;
            this.AppointmentDate = pRet.AppointmentDate;
            this.StartTime = pRet.StartTime;
            this.EndTime = pRet.EndTime;
            this.ClientId = pRet.CustomerId;
            this.ClientFirstName = pRet.CustomerFirstName;
            this.ClientLastName = pRet.CustomerLastName;
            this.ClientPhone = pRet.CustomerPhone;
            this.ClientEmail = pRet.CustomerEmail;
            this.EmployeeId = pRet.EmployeeId;
            // Both employee name parts are copied only when the first name is present, so a last
            // name paired with a null first name is dropped.
            if (pRet.EmployeeFirstName != null)
            {
                this.EmployeeFirstName = pRet.EmployeeFirstName;
                this.EmployeeLastName = pRet.EmployeeLastName;
            }
            this.LocationId = pRet.LocationId;
            this.LocationName = pRet.LocationName;
            this.TimeZone = pRet.LocationTimeZone;
            this.SpecialRequests = pRet.SpecialRequests;
            this.ServiceName = pRet.ServiceName;
            this.Qty = pRet.Qty;
        }

        /// <summary>
        /// Built from a full server appointment, with the caller choosing the row Type.
        /// </summary>
        public APPScheduleListItem(BIAppointment pRet, ScheduleItemType pType)
        {
            this.CreatedOn = pRet.CreatedOn;
            this.AppointmentId = pRet.AppointmentId;
            this.ServiceName = pRet.ServiceName;
            this.ServiceId = pRet.ServiceId;
            this.Details = pRet.Details;
            this.IsPaid = pRet.Paid;
            this.Price = pRet.Price;
            this.Balance = pRet.Balance;
            this.ColorHex = pRet.Colour;
            // With no status object the status stays null, so all Is* flags read false.
            if (pRet.Status != null)
            {
                this.AppointmentStatus = pRet.Status.StatusId;
            }
            this.AppointmentDate = pRet.AppointmentDate;
            this.StartTime = pRet.StartTime;
            this.EndTime = pRet.EndTime;
            this.EmployeeId = pRet.EmployeeId;
            this.EmployeeFirstName = pRet.EmployeeFirstName;
            this.EmployeeLastName = pRet.EmployeeLastName;
            this.IsDelinquent = pRet.IsDelinquent;
            this.IsReviewed = pRet.IsReviewed;
            this.IsRecurring = pRet.IsRecurring;
            this.IsFollowUp = pRet.IsFollowUp;
            this.IsClassAppointment = pRet.IsClassAppointment;
            this.IsServiceAppointment = pRet.IsServiceAppointment;
            this.NumberOfParticipants = pRet.NumberOfParticipants;
            this.MaxParticipants = pRet.MaxParticipants;
			// Location id and name are taken only for a positive id; otherwise both keep their
			// defaults.
			if (pRet.LocationId > 0)
            {
                this.LocationId = pRet.LocationId;
                this.LocationName = pRet.LocationName;
            }
            // For a mobile booking with an address, the formatted address replaces the store
            // location name set just above, so lists show where the visit happens.
            if (pRet.IsMobile && pRet.MobileAddress != null)
            {
                this.LocationName = new APPAddress(pRet.MobileAddress).ToString();
            }
            this.IsMobile = pRet.IsMobile;
            // The address object is kept whenever one exists, even if IsMobile is false.
            if (pRet.MobileAddress != null)
            {
                this.MobileAddress = new APPAddress(pRet.MobileAddress);
            }

            this.ClientId = pRet.CustomerId;
            this.ClientFirstName = pRet.CustomerFirstName;
            this.ClientLastName = pRet.CustomerLastName;
            this.Type = pType;
            this.UnreadChatCount = pRet.UnreadChatCount;
            this.CartExtPmt = pRet.CartExtPmt;
            this.CartExtTip = pRet.CartExtTip;
            this.CartId = pRet.CartId;
            this.SubStatusDates = new APPApptSubStatusDates(pRet);
            this.CustomerHasPhoto = pRet.CustomerHasPhoto;
            this.CustomerLastChangedOn = pRet.CustomerLastChangedOn;
            this.EmployeeHasPhoto = pRet.EmployeeHasPhoto;
            this.EmployeeLastChangedOn = pRet.EmployeeLastChangedOn;
            this.ClassScheduleMasterId = pRet.ClassScheduleMasterId;
            this.Qty = pRet.Qty;
        }

        /// <summary>
        /// Built from a cached appointment row plus optional cached employee, customer, service and
        /// location records. Null ids on the row become 0, and Type is always Appointment. Every
        /// record that is supplied overrides the matching ids and names from the row.
        /// </summary>
        public APPScheduleListItem(
            BICachedAppointment pRet,
            BICachedAppointmentUser pEmployee = null,
            BICachedAppointmentUser pCustomer = null,
            BICachedAppointmentService pService = null,
            BICachedAppointmentLocation pLocation = null)
        {
            this.AppointmentId = pRet.AppointmentId;
            this.ServiceId = pRet.ServiceId;
            this.IsPaid = pRet.Paid;
            this.Price = pRet.Price;
            this.Balance = pRet.Balance;
            this.AppointmentStatus = pRet.StatusId;
            this.AppointmentDate = pRet.AppointmentDate;
            this.StartTime = pRet.StartTime;
            this.EndTime = pRet.EndTime;
            this.EmployeeId = pRet.EmployeeId ?? 0;
            this.IsDelinquent = pRet.IsDelinquent ?? false;
            this.IsClassAppointment = pRet.IsClassAppointment;
            // The cached row has only a class flag, so any row that is not a class is treated as a
            // service appointment.
            this.IsServiceAppointment = !pRet.IsClassAppointment;
            this.NumberOfParticipants = pRet.NumberOfParticipants;
            this.MaxParticipants = pRet.MaxParticipants;

            this.LocationId = pRet.LocationId ?? 0;
            // Mobile rows show the cached address text as the location name; other rows start with
            // an empty name until a location record fills it.
            this.LocationName = pRet.IsMobile ? pRet.MobileAddress : "";
            this.IsMobile = pRet.IsMobile;

            this.ClientId = pRet.CustomerId;
            this.Type = ScheduleItemType.Appointment;
            this.SubStatusDates = new APPApptSubStatusDates(pRet);

            if (pEmployee != null)
            {
                this.EmployeeId = pEmployee.Id;
                this.EmployeeFirstName = pEmployee.FirstName;
                this.EmployeeLastName = pEmployee.LastName;
                this.EmployeeLastChangedOn = pEmployee.LastChangedOn;
                this.EmployeeHasPhoto = pEmployee.HasPhoto;
            }

            if (pCustomer != null)
            {
                this.ClientId = pCustomer.Id;
                this.ClientFirstName = pCustomer.FirstName;
                this.ClientLastName = pCustomer.LastName;
                this.CustomerLastChangedOn = pCustomer.LastChangedOn;
                this.CustomerHasPhoto = pCustomer.HasPhoto;
            }

            if (pService != null)
            {
                this.ServiceId = pService.ServiceId;
                this.ServiceName = pService.ServiceName;
                // ColorHex is set only from a non-empty service colour; otherwise it stays null.
                if (pService.Colour != null && !String.IsNullOrEmpty(pService.Colour))
                {
                    this.ColorHex = pService.Colour;
                }
            }

            // A location record is ignored for mobile rows so that the address text set earlier is
            // kept as the location name.
            if (!this.IsMobile && pLocation != null)
            {
                this.LocationId = pLocation.LocationId ?? 0;
                this.LocationName = pLocation.LocationName;
            }
            // A null class schedule master id is stored as 0.
            this.ClassScheduleMasterId = pRet.ClassScheduleMasterId??0;
            this.Qty = pRet.Qty;
        }

        /// <summary>
        /// Maps a local appointment item. PricingDetails must be non-null. A missing Staff
        /// leaves EmployeeId at zero.
        /// </summary>
        public APPScheduleListItem(APPAppointmentItem pRet, ScheduleItemType pType)
        {
            this.CreatedOn = pRet.CreatedOn;
            this.AppointmentId = pRet.AppointmentId;
            this.ServiceName = pRet.ServiceName;
            this.ServiceId = pRet.ServiceId;
            // Details is set to an empty string rather than left null.
            this.Details = "";
            this.Price = pRet.PricingDetails.Price;
            this.Balance = pRet.PricingDetails.Balance;
            this.IsPaid = pRet.IsPaymentComplete;
            this.AppointmentStatus = pRet.Status;
            this.AppointmentDate = pRet.AppointmentDate;
            this.StartTime = pRet.TimeFrom;
            this.EndTime = pRet.TimeTo;
            this.EmployeeId = pRet.Staff?.EmployeeId ?? 0;
            // A store location wins over mobile data: IsMobile is forced false and MobileAddress
            // is not copied. Without a store location, LocationId stays 0.
            if (pRet.StoreLocation != null)
            {
                this.IsMobile = false;
                this.LocationId = pRet.StoreLocation.LocationId;
                this.LocationName = pRet.StoreLocation.LocationName;
            } else
            {
                this.IsMobile = pRet.IsMobile;
                if (pRet.MobileAddress != null)
                {
                    this.MobileAddress = pRet.MobileAddress;
                }
            }
            this.IsDelinquent = pRet.IsDelinquent;

            if (pRet.Staff != null)
            {
                this.EmployeeFirstName = pRet.Staff.FirstName;
                this.EmployeeLastName = pRet.Staff.LastName;
            }
            this.ClientId = pRet.ClientId;
            if (pRet.Client != null)
            {
                this.ClientFirstName = pRet.Client.FirstName;
                this.ClientLastName = pRet.Client.LastName;
            }
            this.IsReviewed = pRet.IsReviewed;
            this.Type = pType;
            this.UnreadChatCount = pRet.UnreadChatCount;
            this.ClassScheduleMasterId = pRet.ClassScheduleMasterId;
            this.Qty = pRet.Qty;
        }

        /// <summary>
        /// Built from an in-app consultation. The code reads Service and Location without null
        /// checks, so both must be present. Customer and SelectedEmployee are optional.
        /// </summary>
        public APPScheduleListItem(BIServiceConsultation pRet)
        {
            this.AppointmentId = pRet.ServiceConsultationId;
            this.CreatedOn = pRet.CreatedOn;
            this.AppointmentStatus = pRet.Status;
            // An edited consultation is named after both services, e.g. "In-App Consultation: Cut
            // changed to Colour". This branch also reads SuggestedService, so an Edited
            // consultation must have one.
            if (pRet.Status == TelleLio.Models.Enums.ConsultationStatus.Edited)
            {
                this.ServiceName = string.Format("In-App Consultation: {0} changed to {1}", pRet.Service.ServiceName, pRet.SuggestedService.ServiceName);
                this.AppointmentStatus = TelleLio.Models.Enums.ConsultationStatus.Edited;
            }
            else
            {
                this.ServiceName = string.Format("In-App Consultation: {0}", pRet.Service.ServiceName);
            }

            // The suggested service, when there is one, takes the row's ServiceId in place of the
            // original service.
            if (pRet.SuggestedService != null)
            {
                this.ServiceId = pRet.SuggestedService.ServiceId;
            }
            else
            {
                this.ServiceId = pRet.Service.ServiceId;
            }
            this.LocationId = pRet.Location.LocationId;
            this.Type = ScheduleItemType.AppConsultation;
            if (pRet.Customer != null)
            {
                this.ClientId = pRet.Customer.UserId;
                this.ClientFirstName = pRet.Customer.FirstName;
                this.ClientLastName = pRet.Customer.LastName;
            }

            if (pRet.SelectedEmployee != null)
            {
                this.EmployeeId = pRet.SelectedEmployee.EmployeeId;
                this.EmployeeFirstName = pRet.SelectedEmployee.FirstName;
                this.EmployeeLastName = pRet.SelectedEmployee.LastName;
            }
            this.UnreadChatCount = pRet.UnreadChatCount;
        }

        /// <summary>
        /// Cached consultation row with optional records. The employee and customer records
        /// override the ids copied from the row.
        /// </summary>
        public APPScheduleListItem(
            BICachedAppointmentConsultation pRet,
            BICachedAppointmentUser pEmployee = null,
            BICachedAppointmentUser pCustomer = null,
            BICachedAppointmentService pService = null,
            BICachedAppointmentService pAlternateService = null,
            BICachedAppointmentLocation pLocation = null)
        {
            this.Type = ScheduleItemType.AppConsultation;
            this.AppointmentId = pRet.ServiceConsultationId;
            this.AppointmentStatus = pRet.StatusId;
            this.ClientId = pRet.CustomerId;
            this.EmployeeId = pRet.SelectedEmployeeId;
            this.CreatedOn = pRet.CreatedOn;
            // A suggested service id counts only when it is present and positive; otherwise the
            // original service id is used.
            if (pRet.SuggestedServiceId != null && pRet.SuggestedServiceId > 0)
            {
                this.ServiceId = pRet.SuggestedServiceId.Value;
            }
            else
            {
                this.ServiceId = pRet.ServiceId;
            }
            // ServiceName stays empty when no service record is supplied.
            this.ServiceName = "";

            // The "changed to" form needs the Edited status and both service records. An edited
            // row that lacks the alternate record falls back to the plain single-service name.
            if (pRet.StatusId == TelleLio.Models.Enums.ConsultationStatus.Edited && pService != null && pAlternateService != null)
            {
                this.ServiceName = string.Format("In-App Consultation: {0} changed to {1}", pService.ServiceName, pAlternateService.ServiceName);
                this.AppointmentStatus = TelleLio.Models.Enums.ConsultationStatus.Edited;
            }
            else if (pService != null)
            {
                this.ServiceName = string.Format("In-App Consultation: {0}", pService.ServiceName);
            }

            if (pLocation != null)
            {
                this.LocationId = pLocation.LocationId ?? 0;
                this.LocationName = pLocation.LocationName;
            }

            if (pEmployee != null)
            {
                this.EmployeeId = pEmployee.Id;
                this.EmployeeFirstName = pEmployee.FirstName;
                this.EmployeeLastName = pEmployee.LastName;
                this.EmployeeLastChangedOn = pEmployee.LastChangedOn;
                this.EmployeeHasPhoto = pEmployee.HasPhoto;
            }

            if (pCustomer != null)
            {
                this.ClientId = pCustomer.Id;
                this.ClientFirstName = pCustomer.FirstName;
                this.ClientLastName = pCustomer.LastName;
                this.CustomerLastChangedOn = pCustomer.LastChangedOn;
                this.CustomerHasPhoto = pCustomer.HasPhoto;
            }
        }

        /// <summary>
        /// Built from a class waiting-list entry. AppointmentId holds the waiting-list id and the
        /// status is 0, so every Is* flag reads false.
        /// </summary>
        public APPScheduleListItem(BIClassWaitList pRet)
        {
            this.AppointmentId = pRet.WaitingListId;
            this.ServiceName = pRet.ClassName;
            this.ServiceId = pRet.ClassId;
            this.Details = "";
            this.Price = pRet.Price;
            this.AppointmentStatus = 0;
            // The full start value becomes AppointmentDate, and only the time of day goes into
            // StartTime and EndTime. For example, an entry starting at 14:30 and ending at 15:15
            // gives StartTime 14:30:00 and EndTime 15:15:00.
            this.AppointmentDate = pRet.StartTime;
            this.StartTime = pRet.StartTime.TimeOfDay;
            this.EndTime = pRet.EndTime.TimeOfDay;
            this.EmployeeId = pRet.StaffId;
            this.EmployeeFirstName = pRet.StaffFirstName;
            this.EmployeeLastName = pRet.StaffLastName;
            this.LocationId = pRet.LocationId;
            this.LocationName = pRet.LocationName;
            this.ClassScheduleMasterId = pRet.ClassScheduleMasterId;

            this.Type = ScheduleItemType.WaitingList;
        }

        /// <summary>
        /// Overwrites an existing row with waiting-list data from a class schedule; fields not
        /// assigned here keep their earlier values.
        /// </summary>
        public void SetWaitingListItemFor(APPClassSchedule pRet)
        {
            this.AppointmentId = pRet.WaitingListId;
            this.ServiceName = pRet.ClassName;
            this.ServiceId = pRet.ClassId;
            this.Details = "";
            this.Price = pRet.Price;
            this.AppointmentStatus = 0;
            this.AppointmentDate = pRet.Date;
            this.StartTime = pRet.StartTime;
            this.EndTime = pRet.EndTime;
            this.EmployeeId = pRet.StaffId;
            // The whole staff name goes into EmployeeFirstName, and EmployeeLastName is left as it
            // was, so EmployeeName may still add an old last initial.
            this.EmployeeFirstName = pRet.StaffName;
            this.LocationId = pRet.LocationId;
            this.LocationName = pRet.LocationName;
            this.ClassScheduleMasterId = pRet.ClassScheduleMasterId;

            this.Type = ScheduleItemType.WaitingList;
        }

        /// <summary>
        /// Placeholder row for a class schedule: only the date and class schedule master id are
        /// set, with AppointmentId 0 and Type Other.
        /// </summary>
        public APPScheduleListItem(APPClassSchedule pRet)
        {
            this.AppointmentId = 0;
            this.AppointmentDate = pRet.Date;
            this.ClassScheduleMasterId = pRet.ClassScheduleMasterId;
            this.Type = ScheduleItemType.Other;
        }
    }
}
