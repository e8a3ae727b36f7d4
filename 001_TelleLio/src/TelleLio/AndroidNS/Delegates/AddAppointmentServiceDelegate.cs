using System;
using System.Collections.Generic;
using SharedCore.Domain;
using TelleLio.Models.Models;

namespace TelleLio.AndroidNS.Delegates
{
    /// <summary>
    /// What the add-service wizard needs to know of the appointment a service is added to: its
    /// place and date (the new service is booked at the same place) and the services it has.
    /// </summary>
    public class AddAppointmentServiceDelegate
    {
        public long OriginalRequestServiceId { get; set; }
        public BICompanyLocation OriginalRequestStoreLocation { get; set; }
        public bool OriginalRequestIsMobile { get; set; }
        public APPAddress OriginalRequestMobileAddress { get; set; }
        public DateTime OriginalRequestAppointmentDate { get; set; }
        public List<long> AllRequestServiceIds { get; set; }
    }
}
