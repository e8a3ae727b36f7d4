// Stand-in for the booking server (BookItSvc.svc), written from the apps' calls: what a client buys and pays for —
// saved cards, packages, classes from a package, locked posts, reviews and tips — and a plain stand-in for the two
// payment services: cards are saved from a token and charged by their id, PayPal payments are approved on a page
// this server serves itself (/paypal/...). Nothing is charged and no outside host is called.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using TelleLio.Models.Enums;
using TelleLio.Models.Models;
using TelleLio.Models.RequestModels.Impl;

namespace BookItSvc
{
    /// <summary>A PayPal payment the server created: what it pays for, and whether a purchase has used it.</summary>
    public class PayPalPayment
    {
        public string PaymentId;
        public long UserId;
        public string For;
        public long ReferenceId;
        public decimal Amount;
        public bool Used;
        /// <summary>The PayerID the approval page's return link gives, which the app sends on as PaymentToken.</summary>
        public string PayerId => "PAYER" + UserId;
    }

    /// <summary>A PPCreate* reply: BIPayPalReturn's fields with the account's data that every reply carries.</summary>
    public class PayPalReturn : GenericSvcReturn<PayPalReturn>
    {
        public string TransactionId { get; set; }
        public string AuthUrl { get; set; }
    }

    /// <summary>One payment taken, by card or PayPal.</summary>
    public class Payment
    {
        public long UserId;
        public string For;
        public long ReferenceId;
        public decimal Amount;
        public string Method;
    }

    public partial class Handlers
    {
        /// <summary>Card tokens the card page's test cards give, with the card each stands for; any other token is refused.</summary>
        static readonly Dictionary<string, (string Brand, string Last4)> CardTokens = new Dictionary<string, (string, string)>
        {
            { "tok_visa", ("Visa", "4242") },
            { "tok_mastercard", ("MasterCard", "4444") },
            { "tok_amex", ("American Express", "8431") },
        };

        public readonly List<PayPalPayment> PayPalPayments = new List<PayPalPayment>();
        readonly List<Payment> Payments = new List<Payment>();
        readonly List<(long PostId, long UserId)> PostPurchases = new List<(long, long)>();
        long mCardsAdded;

        /// <summary>
        /// Takes a payment through the payment service (Charge): a saved card of the client by its id, or a PayPal
        /// payment this server created for the same thing, approved and not used yet. Returns the reason it was refused, or null.
        /// </summary>
        string Pay(Account pAcc, string pFor, long pReferenceId, decimal pAmount, long pPaymentType, string pToken, string pPayPalPaymentId)
        {
            var pp = PayPalPayments.FirstOrDefault(x => x.PaymentId == pPayPalPaymentId && x.UserId == pAcc.User.UserId && x.For == pFor && x.ReferenceId == pReferenceId);
            if (pPaymentType == PaymentType.PayPal && (pp == null || pp.Used))
                return "The PayPal payment was not found or has already been used.";
            var paid = Charge(pAcc.User.UserId, new PurchaseAppointmentRequest { PaymentType = pPaymentType, PaymentToken = pToken, TransactionUid = pPayPalPaymentId }, pAmount, pFor, out var refused);
            if (paid == null)
                return refused;
            if (pPaymentType == PaymentType.PayPal)
                pp.Used = true;
            Payments.Add(new Payment { UserId = pAcc.User.UserId, For = pFor, ReferenceId = pReferenceId, Amount = pAmount, Method = paid.PaidWith });
            return null;
        }

        /// <summary>A post as the client sees it: bought or not.</summary>
        BIPost PostFor(Account pAcc, BIPost pPost)
        {
            var post = Json.Clone(pPost);
            post.IsPurchased = PostPurchases.Contains((pPost.PostId, pAcc.User.UserId));
            return post;
        }

        /// <summary>A class as the client sees it: booked, on the waiting list, full.</summary>
        BIClass ClassFor(Account pAcc, BIClass pClass, Func<BIClassSchedule, bool> pWhich)
        {
            var cls = Json.Clone(pClass);
            cls.Schedules = cls.Schedules.Where(pWhich).ToList();
            foreach (var sched in cls.Schedules)
            {
                sched.IsBooked = sched.Participants.Any(x => x.CustomerId == pAcc.User.UserId);
                sched.IsOnWaitingList = sched.WaitingList.Any(x => x.CustomerId == pAcc.User.UserId);
                sched.NumberOfParticipants = sched.Participants.Count;
                sched.IsFull = sched.NumberOfParticipants >= cls.MaxParticipants;
            }
            return cls;
        }

        BIClassSchedule ScheduleOf(ClassWaitingListRequest pReq, out BIClass pClass)
        {
            pClass = S.Classes.FirstOrDefault(x => x.ClassId == pReq.ClassId);
            return pClass?.Schedules.FirstOrDefault(x => pReq.ClassScheduleMasterId > 0 ? x.ClassScheduleMasterId == pReq.ClassScheduleMasterId
                : x.StartTime == pReq.ClassDateTime && x.StaffId == pReq.EmployeeId && x.LocationId == pReq.LocationId);
        }

        /// <summary>PPCreate*: a PayPal payment for pAmount, approved on this server's own page (AuthUrl).</summary>
        Func<Call, object> PayPalCreate(string pFor, Func<Call, Account, (long ReferenceId, decimal Amount, string Error)> pWhat) => c => Authed<PayPalReturn>(c, (acc, ret) =>
        {
            var what = pWhat(c, acc);
            if (what.Error != null)
            {
                Fail(ret, ReturnCodes.Failure.ToString(), what.Error);
                return;
            }
            // Payment ids here are just "PAY-" and the list's size plus one, so the first is
            // PAY-1. PayPal issues its own ids for the payments it creates.
            var pp = new PayPalPayment { PaymentId = "PAY-" + (PayPalPayments.Count + 1), UserId = acc.User.UserId, For = pFor, ReferenceId = what.ReferenceId, Amount = what.Amount };
            PayPalPayments.Add(pp);
            var request = c.Http.Request;
            ret.TransactionId = pp.PaymentId;
            ret.AuthUrl = request.Scheme + "://" + request.Host + "/paypal/checkout?paymentId=" + pp.PaymentId;
        });

        /// <summary>The PayPal approval page, and the return and cancel pages its links lead to (the app stops there).</summary>
        public void MapPayPalPages(WebApplication pApp)
        {
            pApp.MapGet("/paypal/checkout", (HttpContext ctx, string paymentId) =>
            {
                PayPalPayment pp;
                lock (S)
                {
                    pp = PayPalPayments.FirstOrDefault(x => x.PaymentId == paymentId);
                }
                if (pp == null)
                    return Results.NotFound();
                var home = ctx.Request.Scheme + "://" + ctx.Request.Host + "/paypal/";
                var html = "<html><body><h1>PayPal (stand-in)</h1><p>" + WebUtility.HtmlEncode(S.Company["CompanyName"] + ": " + pp.For)
                    + " " + S.CurrencySymbol + pp.Amount.ToString("0.00") + "</p>"
                    + "<a href=\"" + home + "return?paymentId=" + pp.PaymentId + "&amp;token=EC-" + pp.PaymentId + "&amp;PayerID=" + pp.PayerId + "\">Approve</a> "
                    + "<a href=\"" + home + "cancel?token=EC-" + pp.PaymentId + "\">Cancel</a></body></html>";
                return Results.Content(html, "text/html; charset=utf-8");
            });
            pApp.MapGet("/paypal/return", () => Results.Content("<html><body>Payment approved.</body></html>", "text/html; charset=utf-8"));
            pApp.MapGet("/paypal/cancel", () => Results.Content("<html><body>Payment cancelled.</body></html>", "text/html; charset=utf-8"));
        }

        void AddPurchases()
        {
            foreach (var p in S.PackagesForSale)
                p.AvailableLocations ??= new List<BICompanyLocation> { S.Location(p.LocationId) };

            Methods["UpdateCustomerPaymentM"] = c => Authed<BIUserReturn>(c, (acc, ret) =>
            {
                var req = c.Read<UpdateCustomerPaymentMRequest>();
                if (req.CardToken == null || !CardTokens.TryGetValue(req.CardToken, out var card))
                {
                    Fail(ret, ReturnCodes.Failure.ToString(), "Your card was declined.");
                    return;
                }
                var methods = acc.User.PaymentMethods ??= new List<BIUserPayment>();
                if (req.IsDefault || methods.Count == 0)
                    methods.ForEach(x => x.IsDefault = false);
                // The saved card gets a fixed type, country and expiry: credit, CA, and December
                // three years ahead. Only the brand and last four digits come from the token. A
                // real card service reports the details of the card that the token stands for.
                methods.Add(new BIUserPayment
                {
                    CardId = "card_added_" + ++mCardsAdded,
                    Brand = card.Brand,
                    Type = "credit",
                    Country = "CA",
                    ExpiryMonth = 12,
                    ExpiryYear = DateTime.Today.Year + 3,
                    Last4 = card.Last4,
                    IsDefault = req.IsDefault || methods.Count == 0,
                });
                ret.Users = new List<BIUser> { acc.User };
                ret.UsersCount = 1;
            });

            Methods["DeleteCustomerPaymentM"] = c => Authed<BIUserReturn>(c, (acc, ret) =>
            {
                var methods = acc.User.PaymentMethods ?? new List<BIUserPayment>();
                var card = methods.FirstOrDefault(x => x.CardId == (string)c.Req["CustomerSource"]);
                if (card == null)
                {
                    Fail(ret, ReturnCodes.NotFound.ToString(), "This card is no longer saved.");
                    return;
                }
                methods.Remove(card);
                if (card.IsDefault && methods.Count > 0)
                    methods[0].IsDefault = true;
                ret.Users = new List<BIUser> { acc.User };
                ret.UsersCount = 1;
            });

            Methods["BuyPackage"] = c => Authed<BIPackageReturn>(c, (acc, ret) =>
            {
                var req = c.Read<PurchasePackageRequest>();
                var forSale = S.PackagesForSale.FirstOrDefault(x => x.PackageId == req.PackageId && !x.Deactivated);
                if (forSale == null || forSale.SoldOut)
                {
                    Fail(ret, ReturnCodes.NotFound.ToString(), "This package is no longer for sale.");
                    return;
                }
                var location = forSale.AvailableLocations.FirstOrDefault(x => x.LocationId == req.LocationId);
                if (location == null)
                {
                    Fail(ret, ReturnCodes.Failure.ToString(), "This package is not sold at that location.");
                    return;
                }
                var refused = Pay(acc, "package", forSale.PackageId, forSale.Price, req.PaymentType, req.PaymentToken, req.TransactionUid);
                if (refused != null)
                {
                    Fail(ret, ReturnCodes.Failure.ToString(), refused);
                    return;
                }
                var owned = Json.Clone(forSale);
                owned.PackagePurchaseId = S.Packages.Select(x => x.PackagePurchaseId).DefaultIfEmpty(0).Max() + 1;
                owned.UserId = acc.User.UserId;
                owned.LocationId = location.LocationId;
                owned.LocationName = location.LocationName;
                owned.PurchaseExpirationDate = DateTime.Today.AddYears(1);
                owned.Services.ForEach(x => x.NumberAvailable = x.TotalIncluded);
                S.Packages.Add(owned);
                ret.Packages = new List<BIPackage> { owned };
            });

            Methods["GetClasses"] = c => Authed<BIClassReturn>(c, (acc, ret) =>
            {
                var req = c.Read<GetClassesRequest>();
                var from = req.StartDate?.Date ?? DateTime.Today;
                var to = from.AddDays(Math.Max(1, req.NumberOfDays ?? 7));
                ret.Classes = S.Classes.Select(x => ClassFor(acc, x, y => y.StartTime >= from && y.StartTime < to
                        && (req.LocationId.GetValueOrDefault() == 0 || y.LocationId == req.LocationId)))
                    .Where(x => x.Schedules.Count > 0).ToList();
            });

            // A class is booked through BookAppointment with its session (ClassScheduleMasterId) and the class id as
            // ServiceId; the client joins the participants, paid from the package when one is named.
            var bookAppointment = Methods["BookAppointment"];
            Methods["BookAppointment"] = c => ((long?)c.Req["ClassScheduleMasterId"] ?? 0) == 0 ? bookAppointment(c) : Authed<BIAppointmentReturn>(c, (acc, ret) =>
            {
                var req = c.Read<BookAppointmentRequest>();
                var cls = S.Classes.FirstOrDefault(x => x.ClassId == req.ServiceId);
                var sched = cls?.Schedules.FirstOrDefault(x => x.ClassScheduleMasterId == req.ClassScheduleMasterId);
                if (sched == null || sched.IsCancelled || sched.IsComplete)
                {
                    Fail(ret, ReturnCodes.NotFound.ToString(), "This class can no longer be booked.");
                    return;
                }
                var customerId = ClientOf(acc, req.CustomerId ?? req.UserId);
                if (sched.Participants.Any(x => x.CustomerId == customerId))
                {
                    Fail(ret, ReturnCodes.Failure.ToString(), "You are already booked in this class.");
                    return;
                }
                if (sched.Participants.Count >= cls.MaxParticipants)
                {
                    Fail(ret, ReturnCodes.Failure.ToString(), "This class is full.");
                    return;
                }
                var package = PackagesWith(customerId, cls.ClassId).FirstOrDefault(x => x.PackagePurchaseId == req.PackagePurchaseId);
                if (package != null)
                    Redeem(package, cls.ClassId, sched.StartTime.Date);
                var customer = S.Account(customerId).User;
                sched.Participants.Add(new BIClassParticipant { CustomerId = customerId, FirstName = customer.FirstName, LastName = customer.LastName,
                    IsPaid = package != null, Balance = package != null ? 0 : cls.Price });
                sched.WaitingList.RemoveAll(x => x.CustomerId == customerId);
                sched.NumberOfParticipants = sched.Participants.Count;
                sched.IsFull = sched.NumberOfParticipants >= cls.MaxParticipants;
                ret.Appointments = new List<BIAppointment>();
            });

            // Without credentials (the business's public class list): the coming sessions, not as any client sees them.
            Methods["GetClassesUA"] = c => ((long?)c.Req["CompanyId"] ?? 0) != S.CompanyId
                ? Fail(new BIClassReturn(), ReturnCodes.NotFound.ToString(), "This business was not found.")
                : new BIClassReturn { Success = true, Status = ReturnCodes.Success.ToString(),
                    Classes = S.Classes.Select(x => WithSchedules(x, y => y.StartTime >= DateTime.Today)).Where(x => x.Schedules.Count > 0).ToList() };

            Methods["GetClassUA"] = c =>
            {
                var cls = S.Classes.FirstOrDefault(x => x.ClassId == ((long?)c.Req["ClassId"] ?? 0));
                return cls == null ? Fail(new BIClassReturn(), ReturnCodes.NotFound.ToString(), "This class no longer exists.")
                    : new BIClassReturn { Success = true, Status = ReturnCodes.Success.ToString(), Classes = new List<BIClass> { WithSchedules(cls, y => y.StartTime >= DateTime.Today) } };
            };

            Methods["JoinWaitingList"] = c => Authed<BIClassReturn>(c, (acc, ret) =>
            {
                var sched = ScheduleOf(c.Read<ClassWaitingListRequest>(), out var cls);
                if (sched == null || !sched.IsWaitlistAllowed || !sched.IsFull)
                {
                    Fail(ret, ReturnCodes.Failure.ToString(), "This class has no waiting list to join.");
                    return;
                }
                if (!sched.WaitingList.Any(x => x.CustomerId == acc.User.UserId))
                    sched.WaitingList.Add(new BIClassParticipant { CustomerId = acc.User.UserId, FirstName = acc.User.FirstName, LastName = acc.User.LastName, Balance = cls.Price });
                ret.Classes = new List<BIClass> { ClassFor(acc, cls, x => x == sched) };
            });

            Methods["LeaveWaitingList"] = c => Authed<BIClassReturn>(c, (acc, ret) =>
            {
                var sched = ScheduleOf(c.Read<ClassWaitingListRequest>(), out var cls);
                if (sched == null || sched.WaitingList.RemoveAll(x => x.CustomerId == acc.User.UserId) == 0)
                {
                    Fail(ret, ReturnCodes.NotFound.ToString(), "You are not on this class's waiting list.");
                    return;
                }
                ret.Classes = new List<BIClass> { ClassFor(acc, cls, x => x == sched) };
            });

            Methods["PayForPostV2"] = c => Authed<BIPostReturn>(c, (acc, ret) =>
            {
                var req = c.Read<PurchasePostRequest>();
                var post = S.Posts.FirstOrDefault(x => x.PostId == req.PostId);
                if (post == null || !post.IsLocked || post.Price == null)
                {
                    Fail(ret, ReturnCodes.NotFound.ToString(), "This post is not for sale.");
                    return;
                }
                if (!PostPurchases.Contains((post.PostId, acc.User.UserId)))
                {
                    var refused = Pay(acc, "post", post.PostId, post.FinalPrice, req.PaymentType, req.PaymentToken, req.TransactionUid);
                    if (refused != null)
                    {
                        Fail(ret, ReturnCodes.Failure.ToString(), refused);
                        return;
                    }
                    PostPurchases.Add((post.PostId, acc.User.UserId));
                }
                ret.Posts = new List<BIPost> { PostFor(acc, post) };
            });

            Methods["SubmitReview"] = c => Authed<BIAppointmentReviewReturn>(c, (acc, ret) =>
            {
                var req = c.Read<SubmitReviewRequest>();
                var a = S.Appointment(req.AppointmentId);
                if (a == null || a.CustomerId != acc.User.UserId || a.StatusId != AppointmentStatus.Complete || a.IsReviewed)
                {
                    Fail(ret, ReturnCodes.Failure.ToString(), "This appointment cannot be reviewed.");
                    return;
                }
                if (req.Rating < 1 || req.Rating > 5)
                {
                    Fail(ret, ReturnCodes.Failure.ToString(), "Please choose a rating from one to five stars.");
                    return;
                }
                a.IsReviewed = true;
                a.Review = new BIAppointmentReview
                {
                    ReviewId = S.Appointments.Count(x => x.Review != null) + 1,
                    Rating = req.Rating,
                    Comments = req.Comments,
                };
            });

            Methods["SkipReview"] = c => Authed<BIAppointmentReviewReturn>(c, (acc, ret) =>
            {
                var a = S.Appointment(c.Read<SubmitReviewRequest>().AppointmentId);
                if (a == null || a.CustomerId != acc.User.UserId || a.StatusId != AppointmentStatus.Complete)
                {
                    Fail(ret, ReturnCodes.Failure.ToString(), "This appointment cannot be reviewed.");
                    return;
                }
                a.IsReviewed = true;
            });

            Methods["PayAppointmentGratuity"] = c => Authed<BIAppointmentReturn>(c, (acc, ret) =>
            {
                var req = c.Read<AppointmentGratuityRequest>();
                var a = S.Appointment(req.AppointmentId);
                if (a == null || a.CustomerId != acc.User.UserId || a.StatusId != AppointmentStatus.Complete || req.GratuityAmount <= 0)
                {
                    Fail(ret, ReturnCodes.Failure.ToString(), "A tip cannot be added to this appointment.");
                    return;
                }
                var refused = Pay(acc, "tip", a.AppointmentId, req.GratuityAmount, req.PaymentType, req.PaymentToken, req.TransactionUid);
                if (refused != null)
                {
                    Fail(ret, ReturnCodes.Failure.ToString(), refused);
                    return;
                }
                S.Fill(a);
                One(ret, a);
            });

            Methods["PPCreatePayment"] = PayPalCreate("appointment", (c, acc) =>
            {
                var req = c.Read<PurchaseAppointmentRequest>();
                if (req.QuoteId > 0)
                {
                    var item = QuoteOf(req.QuoteId)?.Items.FirstOrDefault(x => x.ItemId == req.QuoteItemId);
                    return item == null ? (0, 0, "Your reservation has expired.") : (item.ItemId, item.Balance, null);
                }
                var a = S.Appointment(req.AppointmentId);
                return a == null || a.CustomerId != acc.User.UserId || a.Balance <= 0 ? (0, 0, "This appointment has nothing to pay.") : (a.AppointmentId, a.Balance, null);
            });

            Methods["PPCreatePaymentPkg"] = PayPalCreate("package", (c, acc) =>
            {
                var forSale = S.PackagesForSale.FirstOrDefault(x => x.PackageId == c.Read<PurchasePackageRequest>().PackageId && !x.Deactivated);
                return forSale == null || forSale.SoldOut ? (0, 0, "This package is no longer for sale.") : (forSale.PackageId, forSale.Price, null);
            });

            Methods["PPCreatePaymentPost"] = PayPalCreate("post", (c, acc) =>
            {
                var post = S.Posts.FirstOrDefault(x => x.PostId == (long)c.Req["PostId"]);
                return post == null || !post.IsLocked || post.Price == null ? (0, 0, "This post is not for sale.") : (post.PostId, post.FinalPrice, null);
            });

            Methods["PPCreateGratuityPayment"] = PayPalCreate("tip", (c, acc) =>
            {
                var req = c.Read<AppointmentGratuityRequest>();
                var a = S.Appointment(req.AppointmentId);
                return a == null || a.CustomerId != acc.User.UserId || req.GratuityAmount <= 0 ? (0, 0, "A tip cannot be added to this appointment.") : (a.AppointmentId, req.GratuityAmount, null);
            });

            Methods["PPCreateCancelPayment"] = PayPalCreate("cancellation", (c, acc) =>
            {
                var a = S.Appointment(c.Read<PurchaseAppointmentRequest>().AppointmentId);
                var fee = a?.CancellationOptions?.CancellationCharge ?? 0;
                return a == null || a.CustomerId != acc.User.UserId || fee <= 0 ? (0, 0, "This appointment has no cancellation fee.") : (a.AppointmentId, fee, null);
            });
        }
    }
}
