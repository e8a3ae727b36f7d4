/*
 * Permission bits held together in one value. Each member is a distinct power of two from 1 to
 * 4194304, so members combine with | and are tested with &. For example, CreateAppointment |
 * CancelAppointment gives 10, and (10 & CancelAppointment) != 0 is true.
 */
using System;

namespace TelleLio.Models.Enums
{
    [Flags]
    public enum UserPermissions
    {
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
}
