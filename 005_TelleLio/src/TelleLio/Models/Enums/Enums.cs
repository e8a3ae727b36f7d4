/*
 * Defines service return codes, appointment activity kinds and two bit-flag sets for user
 * permissions and appointment changes. Each flag member is a distinct power of two, so values
 * combine with bitwise OR and are tested with AND or HasFlag.
 */
using System;

namespace TelleLio.Models.Enums
{
    public enum ReturnCodes
    {
        /// <summary>
        /// Success is 0 and the other codes follow declaration order, so inserting a member shifts
        /// every later code.
        /// </summary>
        Success,
        Failure,
        Unauthorized,
        NotActivated,
        NotEnabled,
        NotFound,
        OutOfDate,
        GenericAppNotAllowed,
        AccountAlreadyExists,
        NoSlots,
        TokenExpired,
        NoServices,
        InActiveService,
        InActiveServiceNoStaff,
        RequireValidEmail
    }

    public enum AppointmentActivityType
    {
        /// <summary>
        /// Explicit values run 1 to 16 with no gaps.
        /// </summary>
        Booked = 1,
        Requested = 2,
        RequestConfirmed = 3,
        Cancelled = 4,
        RequestCancelled = 5,
        ConfirmedEdited = 6,
        RequestEdited = 7,
        Rescheduled = 8,
        Completed = 9,
        CompleteLate = 10,
        CancelNoShow = 11,
        SCustomerConfirmed = 12,
        SCustomerCancelled = 13,
        SCustomerArrived = 14,
        SCheckedIn = 15,
        SReminderSent = 16
    }

    [Flags]
    public enum UserPermissions
    {
        /// <summary>
        /// CompanyAdministrator combined with CreateAppointment gives 1 | 2 = 3; the highest flag,
        /// 4194304, is bit 22, so every combination fits in an int.
        /// </summary>
        CompanyAdministrator = 1,
        CreateAppointment = 2,
        RescheduleAppointment = 4,
        CancelAppointment = 8,
        ViewAllAppointments = 16,
        CreateService = 32,
        EditService = 64,
        UploadPhotos = 128,
        UploadVideos = 256,
        UploadBlog = 512,
        UploadPromo = 1024,
        SendPushSms = 2048,
        ViewReports = 4096,
        ViewOnlyMyClients = 8192,
        ViewAllClients = 16384,
        CreateStaffMember = 32768,
        EditStaffMember = 65536,
        BookForOtherStaff = 131072,
        EditAppointment = 262144,
        WidgetOnly = 524288,
        ViewClientDetails = 1048576,
        FastBookAppointment = 2097152,
        UseAppointmentDateOverride = 4194304
    }

    [Flags]
    public enum AppointmentChanges
    {
        /// <summary>
        /// A change to the start and end times and the price is 2 | 4 | 512 = 518.
        /// </summary>
        AppointmentDate = 1,
        StartTime = 2,
        EndTime = 4,
        Service = 8,
        Location = 16,
        Employee = 32,
        IsMobile = 64,
        MobileAddress = 128,
        Points = 256,
        Price = 512,
        Discount = 1024,
        DepositRequired = 2048,
        DepositValue = 4096,
        Status = 8192,
        Package = 16384
    }
}
