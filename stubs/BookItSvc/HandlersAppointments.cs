// Stand-in for the booking server (BookItSvc.svc), written from the apps' calls: appointments, lobby and calendar sync.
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
        static bool IsOpen(BIAppointment a) =>
            a.StatusId == AppointmentStatus.Booked || a.StatusId == AppointmentStatus.InProgress_C || a.StatusId == AppointmentStatus.InProgress_E;

        BIQuoteItem Quote(BIAppointment a)
        {
            var svc = S.Service(a.ServiceId);
            var discount = a.AppliedDiscount?.DiscountAmount ?? 0;
            var subTotal = a.Price - discount;
            var tax = Math.Round(subTotal * S.TaxPercent / 100, 2);
            return new BIQuoteItem
            {
                ServiceId = a.ServiceId,
                RequestedDate = a.AppointmentDate + a.StartTime,
                EndTime = a.EndTime,
                ServicePrice = svc.Price,
                AddOnPrice = a.Price - svc.Price,
                DiscountAmount = discount,
                SubTotal = subTotal,
                TaxAmount = tax,
                FinalPrice = subTotal + tax,
                Balance = a.Balance,
            };
        }

        /// <summary>Reply with one appointment, its client (with the number of cards on file) and its quote, as GetAppointment
        /// and the status changes return it. The quote offers the client's packages that still hold the appointment's service.</summary>
        void One(BIAppointmentReturn ret, BIAppointment a)
        {
            S.Fill(a);
            var appt = Json.Clone(a);
            appt.Customer = Json.Clone(S.Account(a.CustomerId).User);
            appt.Customer.NumberOfPaymentMethods = appt.Customer.PaymentMethods?.Count ?? 0;
            var quote = Quote(a);
            quote.PackagesAvailableIn = PackagesWith(a.CustomerId, a.ServiceId);
            appt.Quote = new BIQuote { Items = new List<BIQuoteItem> { quote } };
            ret.Appointments = new List<BIAppointment> { appt };
            ret.AppointmentQuote = quote;
            ret.Location = a.Location;
        }

        Func<Call, object> ChangeAppointment(Action<Account, BIAppointment, AppointmentUpdateRequest> pChange) => ChangeAppointment((acc, a, req, ret) => pChange(acc, a, req));

        /// <summary>The change may refuse the request through ret: the appointment is then not sent back.</summary>
        Func<Call, object> ChangeAppointment(Action<Account, BIAppointment, AppointmentUpdateRequest, BIAppointmentReturn> pChange) => c => Authed<BIAppointmentReturn>(c, (acc, ret) =>
        {
            var req = c.Read<AppointmentUpdateRequest>();
            var a = S.Appointment(req.AppointmentId);
            if (a == null)
            {
                Fail(ret, ReturnCodes.NotFound.ToString(), "This appointment no longer exists.");
                return;
            }
            pChange(acc, a, req, ret);
            if (ret.Success)
                One(ret, a);
        });

        Func<Call, object> ChangeAddOns(Func<BIAppointment, List<BIAddOn>, List<BIAddOn>> pChange) => c => Authed<BIAppointmentReturn>(c, (acc, ret) =>
        {
            var req = c.Read<AddAddOnsRequest>();
            var a = S.Appointment(req.AppointmentId);
            if (a == null)
            {
                Fail(ret, ReturnCodes.NotFound.ToString(), "This appointment no longer exists.");
                return;
            }
            var addOns = req.AddOns.Select(x =>
            {
                var addOn = Json.Clone(S.Service(a.ServiceId).AddOns.First(y => y.AddOnId == x.AddOnId));
                addOn.AppointmentAddOnId = a.AppointmentId * 10 + addOn.AddOnId % 10;
                addOn.IsPurchased = true;
                addOn.QuantityPurchased = Math.Max(1, x.QuantityPurchased);
                return addOn;
            }).ToList();
            a.PurchasedAddOns = pChange(a, addOns);
            S.Log(acc, HistoryReferenceTypes.AppointmentEdit, a, "Add-ons changed");
            One(ret, a);
        });

        void AddAppointments()
        {
            Methods["GetAdminAppointments"] = c => Authed<BIAppointmentReturn>(c, (acc, ret) =>
            {
                var req = c.Read<GetAppointmentsRequest>();
                var from = req.StartDate.Date;
                var to = from.AddDays(Math.Max(1, req.NumberOfDays));
                var appts = S.Appointments.Where(a => a.AppointmentDate >= from && a.AppointmentDate < to
                        && (req.EmployeeId == null || a.EmployeeId == req.EmployeeId)
                        && (req.LocationId == null || a.LocationId == req.LocationId))
                    .OrderBy(a => a.AppointmentDate).ThenBy(a => a.StartTime).ToList();
                appts.ForEach(S.Fill);
                appts = appts.Concat(ClassAppointments(from, to, req)).OrderBy(a => a.AppointmentDate).ThenBy(a => a.StartTime).ToList();
                ret.Appointments = appts.Where(IsOpen).ToList();
                ret.PendingAppointments = appts.Where(a => a.StatusId == AppointmentStatus.Requested).ToList();
                ret.CompleteAppointments = appts.Where(a => a.StatusId == AppointmentStatus.Complete).ToList();
                ret.CancelledAppointments = appts.Where(a => a.StatusId == AppointmentStatus.Cancelled).ToList();
                ret.InAppConsultations = S.Consultations.Where(x => x.Status == ConsultationStatus.Pending || x.Status == ConsultationStatus.Edited).ToList();
            });

            Methods["GetAppointment"] = c => Authed<BIAppointmentReturn>(c, (acc, ret) =>
            {
                var a = S.Appointment(c.Read<GetAppointmentRequest>().AppointmentId);
                if (a == null)
                    Fail(ret, ReturnCodes.NotFound.ToString(), "This appointment no longer exists.");
                else
                    One(ret, a);
            });

            Methods["HasBalance"] = c => Authed<BIBalanceReturn>(c, (acc, ret) =>
            {
                var a = S.Appointment(c.Read<GetAppointmentRequest>().AppointmentId);
                if (a == null)
                {
                    Fail(ret, ReturnCodes.NotFound.ToString(), "This appointment no longer exists.");
                    return;
                }
                S.Fill(a);
                ret.Balance = a.Balance;
                ret.HasBalance = a.Balance > 0;
            });

            Methods["GetLobbyCount"] = c => Authed<BILobbyReturn>(c, (acc, ret) =>
                ret.LobbyCount = S.Appointments.Count(a => a.AppointmentDate == DateTime.Today && a.CheckedIn && IsOpen(a)));

            Methods["UpdateCustomerCheckedIn"] = c => Authed<BIAppointmentReturn>(c, (acc, ret) =>
            {
                var a = S.Appointment(c.Read<UpdateAppointmentSubStatusRequest>().AppointmentId);
                if (a == null)
                {
                    Fail(ret, ReturnCodes.NotFound.ToString(), "This appointment no longer exists.");
                    return;
                }
                a.CheckedIn = true;
                a.CheckedInOn = DateTime.Now;
                S.Log(acc, HistoryReferenceTypes.Appointment, a, "Client checked in");
                One(ret, a);
            });

            Methods["ApproveAppointment"] = ChangeAppointment((acc, a, req) =>
            {
                a.StatusId = AppointmentStatus.Booked;
                a.ConfirmationReceived = true;
                a.ConfirmationReceivedOn = DateTime.Now;
                S.Log(acc, HistoryReferenceTypes.Appointment, a, "Request approved");
            });

            Methods["RejectAppointment"] = ChangeAppointment((acc, a, req) =>
            {
                a.StatusId = AppointmentStatus.Cancelled;
                a.CancelledBy = acc.Name;
                a.CancelledOn = DateTime.Now;
                S.Log(acc, HistoryReferenceTypes.Appointment, a, "Request rejected");
            });

            Methods["CancelAppointment"] = ChangeAppointment((acc, a, req) =>
            {
                a.StatusId = AppointmentStatus.Cancelled;
                a.IsNoShow = req.IsNoShow;
                a.CancelledBy = acc.Name;
                a.CancelledOn = DateTime.Now;
                S.Log(acc, HistoryReferenceTypes.Appointment, a, req.IsNoShow ? "Cancelled as no-show" : "Appointment cancelled");
            });

            // A no-show is cancelled, not completed; the client's late and no-show counts go up. A card on file is charged
            // through the payment service first (PayUsingCard, else the client's default card): a refused card leaves the appointment open.
            Methods["CompleteAppointment"] = ChangeAppointment((acc, a, req, ret) =>
            {
                var paid = (req.ExternalPaymenetAmt ?? 0) + (req.ExternalPaymentGratuity ?? 0);
                if (paid > 0 && (req.PayUsingCardOnFile || !string.IsNullOrEmpty(req.PayUsingCard)))
                {
                    var charged = Charge(a.CustomerId, new PurchaseAppointmentRequest { PaymentToken = req.PayUsingCard }, paid, "Payment for " + S.Service(a.ServiceId)?.ServiceName, out var refused);
                    if (charged == null)
                    {
                        Fail(ret, ReturnCodes.Failure.ToString(), refused);
                        return;
                    }
                    a.PaymentTransaction = charged;
                }
                a.StatusId = req.IsNoShow ? AppointmentStatus.Cancelled : AppointmentStatus.Complete;
                a.IsLate = req.IsLate;
                a.IsNoShow = req.IsNoShow;
                var client = S.Account(a.CustomerId).User;
                if (req.IsLate) client.NumTimesLate++;
                if (req.IsNoShow)
                {
                    client.NumTimesNoShow++;
                    a.CancelledBy = acc.Name;
                    a.CancelledOn = DateTime.Now;
                }
                if (paid > 0)
                {
                    a.PaidAmount += paid;
                    a.Paid = a.PaidAmount >= Math.Round(a.Price * (1 + S.TaxPercent / 100), 2);
                }
                S.Log(acc, req.IsNoShow ? HistoryReferenceTypes.Appointment : HistoryReferenceTypes.AppointmentComplete, a,
                    req.IsNoShow ? "Cancelled as no-show" : req.IsLate ? "Completed, client late" : "Appointment completed");
            });

            Methods["AppendAddOnToAppointment"] = ChangeAddOns((a, addOns) => a.PurchasedAddOns.Concat(addOns).ToList());
            Methods["RemoveAddOnFromAppointment"] = ChangeAddOns((a, addOns) => a.PurchasedAddOns.Where(x => !addOns.Any(y => y.AddOnId == x.AddOnId)).ToList());
            Methods["ChangeAppointmentAddOns"] = ChangeAddOns((a, addOns) => addOns);

            Methods["GetiCalSyncData"] = c => Authed<BIMobileCalendarSyncReturn>(c, (acc, ret) =>
            {
                var req = c.Read<MobileCalendarSyncRequest>();
                var mine = S.Appointments.Where(a => a.EmployeeId == acc.User.UserId && a.AppointmentDate >= DateTime.Today
                    && (!req.LimitToNumberOfDays || a.AppointmentDate < DateTime.Today.AddDays(req.NumberOfDays))).ToList();
                ret.UpcomingAppointments = mine.Where(IsOpen).Select(CalSync).ToList();
                ret.CancelledAppointments = mine.Where(a => a.StatusId == AppointmentStatus.Cancelled).Select(CalSync).ToList();
            });

            Methods["GetActivityHistory"] = c => Authed<BIActivityHistoryReturn>(c, (acc, ret) =>
            {
                var req = c.Read<GetActivityHistoryRequest>();
                var records = req.Records ?? 20;
                ret.History = Enumerable.Reverse(S.History)
                    .Where(x => (acc.IsStaff && req.CustomerId == null) || x.CustomerId == ClientOf(acc, req.CustomerId))
                    .Where(x => req.AppointmentId == 0 || x.Item.ReferenceId == req.AppointmentId)
                    .Skip((req.Page ?? 0) * records).Take(records)
                    .Select(x => x.Item).ToList();
            });
        }

        BICalSyncAppointment CalSync(BIAppointment a)
        {
            var customer = S.Account(a.CustomerId).User;
            return new BICalSyncAppointment
            {
                AppointmentId = a.AppointmentId,
                AppointmentDate = a.AppointmentDate,
                StartTime = a.StartTime,
                EndTime = a.EndTime,
                StatusId = a.StatusId,
                ServiceName = a.ServiceName,
                SpecialRequests = a.SpecialRequest,
                CustomerId = a.CustomerId,
                CustomerFirstName = customer.FirstName,
                CustomerLastName = customer.LastName,
                CustomerEmail = customer.Email,
                CustomerPhone = customer.PhoneNumber,
                EmployeeId = a.EmployeeId,
                EmployeeFirstName = a.EmployeeFirstName,
                EmployeeLastName = a.EmployeeLastName,
                LocationId = a.LocationId,
                LocationName = a.LocationName,
                LocationTimeZone = (string)S.Company["TimeZone"],
            };
        }
    }
}
