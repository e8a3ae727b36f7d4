using System;
using SharedCore.Domain;

namespace TelleLio.AndroidNS
{
    /// <summary>
    /// The result of redeeming or dropping a coupon: the repriced appointment, or the error.
    /// </summary>
    public class CouponCallback
    {
        public APPAppointmentItem Appointment;
        public Exception Error;
    }
}
