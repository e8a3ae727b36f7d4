using System;
using System.Collections.Generic;
using SharedCore.Domain;
using TelleLio.Models.Models;

namespace TelleLio.AndroidNS
{
    /// <summary>
    /// The result of a WebServiceManager appointment call: the appointment as the server left it
    /// and the add-ons it took, or the error.
    /// </summary>
    public class AppointmentCallback
    {
        public APPAppointmentItem Appointment;
        public List<BIAddOn> AddOnsAdded = new List<BIAddOn>();
        public Exception Error;

        public bool ErrorHasOccurred => Error != null;
    }
}
