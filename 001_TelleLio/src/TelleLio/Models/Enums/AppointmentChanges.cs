/*
 * Flag set of appointment fields that changed; each member is a power of two, so StartTime |
 * EndTime = 6 marks both.
 */
using System;

namespace TelleLio.Models.Enums
{
    [Flags]
    public enum AppointmentChanges
    {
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
        Package = 16384,
        Qty = 32768
    }
}
