/*
 * Bundles what an appointment service call returns: appointment lists (pending, complete,
 * cancelled, cancelled no-show), availability and blocked or unblocked slots, reminders,
 * discounts, consultations, a class waiting list, a quote, the service and location, and a booking
 * date window. FromCoreReturn fills only the status and user fields inherited from
 * GenericSvcReturn, and the caller fills the appointment data afterwards.
 */
using System;
using System.Collections.Generic;

namespace TelleLio.Models.Models
{
	public class BIAppointmentReturn : GenericSvcReturn<BIAppointmentReturn>
	{
		/// <summary>
		/// Creates every list and the quote and location objects so callers can read or add to them
		/// without null checks. CanBook and Service are not created here and stay null until set.
		/// </summary>
		public BIAppointmentReturn()
		{
			Appointments = new List<BIAppointment>();
			Reminders = new List<BIAppointment>();         
			Availability = new List<BIAvailability>();
			PendingAppointments = new List<BIAppointment>();
			CompleteAppointments = new List<BIAppointment>();
			CancelledNoShowAppointments = new List<BIAppointment>();
			CancelledAppointments = new List<BIAppointment>();
			Discounts = new List<BIServiceDiscount>();
			InAppConsultations = new List<BIServiceConsultation>();
			AppointmentQuote = new BIQuoteItem();
			ClassWaitingList = new List<BIClassWaitList>();
            BlockedAvailability = new List<BIAvailabilityBlock>();
            UnblockedAvailability = new List<BIAvailabilityBlock>();
			Location = new BICompanyLocation();
        }

		public List<BIAppointment> Appointments { get; set; }
        public List<BIAppointment> PendingAppointments { get; set; }
		public List<BIAppointment> CompleteAppointments { get; set; }
		public List<BIAppointment> CancelledNoShowAppointments { get; set; }
		public List<BIAppointment> CancelledAppointments { get; set; }
		public List<BIAvailability> Availability { get; set; }
		public List<BIAppointment> Reminders { get; set; }
		public List<BIServiceDiscount> Discounts { get; set; }
        public List<BIServiceConsultation> InAppConsultations { get; set; }
        public List<BIClassWaitList> ClassWaitingList { get; set; }
        public List<BIAvailabilityBlock> BlockedAvailability { get; set; }
        public List<BIAvailabilityBlock> UnblockedAvailability { get; set; }
	    public BIQuoteItem AppointmentQuote { get; set; }
        public BIMessagePrompt CanBook { get; set; }

        public BIService Service { get; set; }
        /// <summary>
        /// Both booking bounds default to DateTime.MinValue when unset. Nothing here checks that
        /// the first date falls before the last.
        /// </summary>
        public DateTime LastPossibleBookingDate { get; set; }
        public DateTime FirstPossibleBookingDate { get; set; }
		public BICompanyLocation Location { get; set; }



		/// <summary>
		/// Fixes T to this class, so new() runs the constructor above and the lists start empty.
		/// </summary>
		public static BIAppointmentReturn FromCoreReturn(CoreReturn pRet, string pLang)
		{
			BIAppointmentReturn lReturn = FromCoreReturn<BIAppointmentReturn>(pRet, pLang);
			return lReturn;
		}

		/// <summary>
		/// Has the same shape as the inherited static method, so unqualified calls inside this
		/// class bind here. It just forwards to GenericSvcReturn&lt;T&gt;.FromCoreReturn&lt;T&gt;.
		/// </summary>
		public static T FromCoreReturn<T>(CoreReturn pRet, string pLang) where T : ISvcReturn, new()
		{
			return GenericSvcReturn<T>.FromCoreReturn<T>(pRet, pLang);
		}
	}
}
