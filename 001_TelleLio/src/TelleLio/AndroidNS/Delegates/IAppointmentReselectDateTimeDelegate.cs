/*
 * Receives a re-chosen date and slot for an appointment, and supplies the original start, the item
 * and a booking-check bypass flag.
 */
using TelleLio.Models.Models;
using SharedCore.Domain;
using System;

namespace TelleLio.AndroidNS.Delegates
{
    public interface IAppointmentReselectDateTimeDelegate
    {
        void ReselectedAvailability(DateTime pDate, BIAvailability pTime);
        DateTime OriginalStartDate { get; }
        APPAppointmentItem ReselectRequestItem { get; }

        bool ShouldBypassCanBook { get; }
    }
    
}
