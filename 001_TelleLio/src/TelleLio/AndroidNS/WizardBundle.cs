using TelleLio.AndroidNS.Delegates;
using TelleLio.Models.Models;
using SharedCore.Domain;
using SharedCore.Enums;
using System;
using System.Collections.Generic;

namespace TelleLio.AndroidNS
{
    /// <summary>
    /// Carries the state handed to the booking wizard. Every field is public and optional: ids
    /// default to 0, nullable values and references to null, so the wizard treats an unset field as
    /// no preselection, no pages skipped, no package and no callback. A null SkipPages list means
    /// no page is skipped.
    /// </summary>
    public class WizardBundle
    {
        // next state that wizard needs to open
        public AWStates State;

        // category that is preselected from AllServicesActivity
        public long CategoryId = 0;

        // used if booking from consult application - BPState is BookingConfirmOrChange
        // doing reschedule from consult application - BPState is BookingClassConfirmOrChange
        public long BookFromConsultId = 0;

        // booking location that was preselected - used if booking from consult application
        public APPCompanyLocation PreSelectedBookingLocation = null;

        // discount that was preselected - used if booking from consult application
        public long? PreSelectedDiscountId = null;

        // date that was preselected - used if booking from consult application
        public DateTime? PreSelectedBookingDate = null;

        // list of wizard page types that should be skipped
        public List<Type> SkipPages = null;

        // service that was preselected (used if services were preselected when UserPackage was used)
        public BIService PreSelectedService = null;

        // class model that was preselcted
        public BIClass PreSelectedClass = null;

        // class schedule that was preselected
        public APPClassSchedule PreSelectedClassSchedule = null;

        // package that can be used for redeem
        public APPUserPackages RedeemFromPackage = null;

        // appointment that was preselected
        public APPAppointmentItem PreSelectedAppointment = null;

        // List of services for multiple service booking (using one package)
        public List<APPService> Services = null;

        // delegate for multiple service booking purpose
        public AddAppointmentServiceDelegate MultiServiceDelegate = null;

        // delegate for reschedule purpose
        public RescheduleAppointmentDelegate RescheduleDelegate = null;
    }
}
