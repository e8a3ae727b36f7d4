// Stand-in for the booking server (BookItSvc.svc), written from the apps' calls: the customer booking wizard's
// payments and in-app consultations. The card payment service is a plain stand-in: nothing is charged (no card named:
// the client's default card); a card that is not on the client's file or has expired is declined, and a PayPal
// payment goes through only with the PayerID its approval gives.
using System;
using System.Collections.Generic;
using System.Linq;
using TelleLio.Models.Enums;
using TelleLio.Models.Models;
using TelleLio.Models.RequestModels.Impl;

namespace BookItSvc
{
    public partial class Handlers
    {
        /// <summary>The payment service: the transaction for pAmount, or null with pError when the card or PayPal payment is refused.</summary>
        BITransactionHistory Charge(long pCustomerId, PurchaseAppointmentRequest pReq, decimal pAmount, string pDescription, out string pError)
        {
            pError = null;
            BIUserPayment card = null;
            if (pReq.PaymentType != PaymentType.PayPal)
            {
                card = S.Account(pCustomerId)?.User.PaymentMethods?.FirstOrDefault(x => string.IsNullOrEmpty(pReq.PaymentToken) ? x.IsDefault : x.CardId == pReq.PaymentToken);
                if (card == null)
                    pError = "Your card was declined: it is not on file.";
                else if (new DateTime((int)card.ExpiryYear, (int)card.ExpiryMonth, 1).AddMonths(1) <= DateTime.Today)
                    pError = "Your card was declined: it has expired.";
            }
            else if (!PayPalPayments.Any(x => x.PaymentId == pReq.TransactionUid && x.UserId == pCustomerId && x.PayerId == pReq.PaymentToken))
                pError = "The PayPal payment has not been approved.";
            if (pError != null)
                return null;
            return new BITransactionHistory
            {
                TransactionId = ++mLastTransactionId,
                CompanyId = S.CompanyId,
                TransactionUid = pReq.PaymentType == PaymentType.PayPal ? pReq.TransactionUid : "ch_" + Guid.NewGuid().ToString("N").Substring(0, 16),
                PaymentType = pReq.PaymentType == PaymentType.PayPal ? "PayPal" : "Card",
                PaidWith = card != null ? card.Brand + " " + card.Last4 : "PayPal",
                AmountPaid = pAmount,
                TransactionDate = DateTime.Now,
                TransactionDescription = pDescription,
                PaymentSource = card,
            };
        }

        long mLastTransactionId;

        void AddBooking()
        {
            // A client's reschedule: the appointment moves to the time (and staff) held on the quote, else to the time asked.
            Methods["UpdateAppointment"] = c => Authed<BIAppointmentReturn>(c, (acc, ret) =>
            {
                var req = c.Read<UpdateAppointmentStatusRequest>();
                var a = S.Appointment(req.AppointmentId);
                if (a == null || (!acc.IsStaff && a.CustomerId != acc.User.UserId))
                {
                    Fail(ret, ReturnCodes.NotFound.ToString(), "This appointment no longer exists.");
                    return;
                }
                var quote = QuoteOf(req.QuoteId);
                var item = quote?.Items.FirstOrDefault(x => x.ServiceId == a.ServiceId);
                var start = item?.RequestedDate ?? req.AppointmentDate.Date + req.StartTime;
                var length = a.EndTime - a.StartTime;
                var staffId = item?.EmployeeId ?? a.EmployeeId;
                var oldStatus = a.StatusId;
                a.StatusId = AppointmentStatus.Cancelled;
                var free = IsFree(staffId, start, length);
                a.StatusId = oldStatus;
                if (!free)
                {
                    Fail(ret, ReturnCodes.Failure.ToString(), "This time is no longer available. Please choose another.");
                    return;
                }
                a.AppointmentDate = start.Date;
                a.StartTime = start.TimeOfDay;
                a.EmployeeId = staffId;
                if (quote != null)
                    S.Quotes.Remove(quote);
                S.Fill(a);
                S.Log(acc, HistoryReferenceTypes.Appointment, a, "Appointment rescheduled");
                One(ret, a);
            });

            // A client's in-app consultation request for a service: pending, with the staff member chosen (else the first
            // who gives the service); its photos come after it through UploadPhotoFor.
            Methods["SubmitInAppConsultation"] = c => Authed<BIServiceConsultationReturn>(c, (acc, ret) =>
            {
                var req = c.Read<SubmitInAppConsultationRequest>();
                var svc = S.Service(req.ServiceId);
                if (svc == null)
                {
                    Fail(ret, ReturnCodes.NotFound.ToString(), "This service no longer exists.");
                    return;
                }
                var staff = S.Account(req.SelectedEmployeeId) ?? StaffFor(svc, req.LocationId, null).First();
                var consult = new BIServiceConsultation
                {
                    ServiceConsultationId = S.Consultations.Select(x => x.ServiceConsultationId).DefaultIfEmpty(0).Max() + 1,
                    CompanyId = S.CompanyId,
                    CreatedOn = DateTime.Now,
                    Status = ConsultationStatus.Pending,
                    Customer = S.Account(ClientOf(acc, req.CustomerId)).User,
                    SelectedEmployee = S.Employee(staff),
                    Service = svc,
                    Location = S.Location(req.LocationId),
                    IsMobileService = req.IsMobile,
                    Address = req.Address,
                    Messages = req.Messages,
                };
                S.Consultations.Add(consult);
                S.LogConsultation(consult, HistoryReferenceTypes.InAppConsultationSubmitted, "In-app consultation submitted for " + svc.ServiceName);
                ret.Consultations = new List<BIServiceConsultation> { consult };
            });
        }
    }
}
