// Stand-in for the booking server (BookItSvc.svc), written from the apps' calls: the admin appointment detail's
// reopen, cancellation fee, the client's cards on file and profile photos. Payments here are plain records: nothing is charged.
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
        void AddAppointmentDetail()
        {
            Methods["ReopenCancelledAppointment"] = ChangeAppointment((acc, a, req) =>
            {
                a.StatusId = AppointmentStatus.Booked;
                a.IsNoShow = false;
                a.CancelledBy = null;
                a.CancelledOn = null;
                S.Log(acc, HistoryReferenceTypes.Appointment, a, "Appointment reopened");
            });

            // The cancellation charge of the appointment's service is paid through the payment service, then the appointment is cancelled.
            Methods["PayForCancel"] = c => Authed<BIAppointmentReturn>(c, (acc, ret) =>
            {
                var req = c.Read<PurchaseAppointmentRequest>();
                var a = S.Appointment(req.AppointmentId);
                if (a == null)
                {
                    Fail(ret, ReturnCodes.NotFound.ToString(), "This appointment no longer exists.");
                    return;
                }
                S.Fill(a);
                var charge = a.CancellationOptions.CancellationCharge;
                var paid = Charge(a.CustomerId, req, charge, "Cancellation fee", out var refused);
                if (paid == null)
                {
                    Fail(ret, ReturnCodes.Failure.ToString(), refused);
                    return;
                }
                a.PaidAmount += charge;
                a.PaymentTransaction = paid;
                a.StatusId = AppointmentStatus.Cancelled;
                a.CancelledBy = acc.Name;
                a.CancelledOn = DateTime.Now;
                S.Log(acc, HistoryReferenceTypes.AppointmentPayment, a, "Cancellation fee of " + S.CurrencySymbol + charge.ToString("0.00") + " paid");
                One(ret, a);
            });

            // A user's photo (none is stored) with the user, which the admin app caches for the appointment's client summary.
            Methods["GetProfilePhotoFor"] = c => Authed<BIUserReturn>(c, (acc, ret) =>
            {
                var user = S.Account(c.Read<GetProfileRequest>().TargetUserId);
                if (user == null)
                {
                    Fail(ret, ReturnCodes.NotFound.ToString(), "This user no longer exists.");
                    return;
                }
                ret.Users = new List<BIUser> { user.User };
                ret.UsersCount = 1;
            });

            Methods["GetCustomerPaymentMFor"] = c => Authed<BIUserReturn>(c, (acc, ret) =>
            {
                var customer = S.Account(c.Read<GetCustomerPaymentMRequest>().CustomerId ?? 0);
                if (customer == null || customer.IsStaff)
                {
                    Fail(ret, ReturnCodes.NotFound.ToString(), "This client no longer exists.");
                    return;
                }
                ret.Users = new List<BIUser> { customer.User };
                ret.UsersCount = 1;
            });
        }
    }
}
