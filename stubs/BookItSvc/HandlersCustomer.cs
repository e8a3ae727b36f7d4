// Stand-in for the booking server (BookItSvc.svc), written from the apps' calls: what the customer app asks for
// (its home, posts, services, packages, profile, payment methods and the booking wizard's availability and quotes).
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
        const int PostsPerPage = 10;
        static readonly TimeSpan SlotStep = TimeSpan.FromMinutes(30);
        static readonly TimeSpan QuoteHold = TimeSpan.FromMinutes(10);

        /// <summary>Runs pBody for a request that carries no credentials, the user found by the Token header Login gave.</summary>
        T ByToken<T>(Call c, Action<Account, T> pBody) where T : GenericSvcReturn<T>, new()
        {
            var token = c.Header("Token");
            var acc = string.IsNullOrEmpty(token) ? null : S.Accounts.FirstOrDefault(x => x.Token == token);
            if (acc == null)
                return Fail(new T(), ReturnCodes.Unauthorized.ToString(), "Your user name or password no longer matches.");
            var ret = Ok(new T(), acc);
            pBody(acc, ret);
            return ret;
        }

        /// <summary>The client a request is about: the signed-in client, or the one staff name.</summary>
        static long ClientOf(Account pAcc, long? pCustomerId) => pAcc.IsStaff ? pCustomerId ?? 0 : pAcc.User.UserId;

        List<BIAddOn> AddOnsOf(BIService pService, IEnumerable<BIAddOn> pAsked) => (pAsked ?? new List<BIAddOn>())
            .Select(x =>
            {
                var addOn = Json.Clone(pService.AddOns.First(y => y.AddOnId == x.AddOnId));
                addOn.QuantityPurchased = Math.Max(1, x.QuantityPurchased);
                return addOn;
            }).ToList();

        static TimeSpan Length(BIService pService, List<BIAddOn> pAddOns) =>
            TimeSpan.FromMinutes(pService.LengthMins + pAddOns.Sum(x => x.TimeInMinutes * x.QuantityPurchased));

        /// <summary>Staff working at the location (any of the service's locations when none is given), or the one asked for.</summary>
        IEnumerable<Account> StaffFor(BIService pService, long? pLocationId, long? pEmployeeId) => S.Accounts.Where(x => x.IsStaff && x.Activated
            && (pEmployeeId.GetValueOrDefault() == 0 || x.User.UserId == pEmployeeId)
            && x.LocationIds.Any(l => pService.LocationIds.Contains(l) && (pLocationId.GetValueOrDefault() == 0 || l == pLocationId)));

        bool IsFree(long pStaffId, DateTime pStart, TimeSpan pLength) => !S.Appointments.Any(a => a.EmployeeId == pStaffId
            && (IsOpen(a) || a.StatusId == AppointmentStatus.Requested)
            && a.AppointmentDate + a.StartTime < pStart + pLength && pStart < a.AppointmentDate + a.EndTime);

        /// <summary>The client's purchased packages, not expired, that still hold the service.</summary>
        List<BIPackage> PackagesWith(long pCustomerId, long pServiceId) =>
            S.Packages.Where(x => x.UserId == pCustomerId && !S.Expired(x) && x.Services.Any(y => y.ServiceId == pServiceId && y.NumberAvailable > 0)).ToList();

        /// <summary>Takes one of the service from the package and records it as the package's last redemption.</summary>
        static void Redeem(BIPackage pPackage, long pServiceId, DateTime pOn)
        {
            pPackage.Services.First(x => x.ServiceId == pServiceId).NumberAvailable--;
            pPackage.LastRedeemedServiceId = pServiceId;
            pPackage.LastRedeemedOn = pOn;
        }

        BIPost Promo(Func<BIPost, bool> pWhich) =>
            S.Posts.FirstOrDefault(x => x.PostType == (long)BIPostType.Promo && (x.ExpireOn == null || x.ExpireOn >= DateTime.Today) && pWhich(x));

        static decimal PromoAmount(BIPost pPromo, decimal pPrice) =>
            pPromo.PromoDiscountDollar == true ? Math.Min(pPromo.PromoDiscount ?? 0, pPrice) : Math.Round(pPrice * (pPromo.PromoDiscount ?? 0) / 100, 2);

        BIQuote QuoteOf(long pQuoteId) => S.Quotes.FirstOrDefault(x => x.QuoteId == pQuoteId);

        bool IsUpcoming(BIAppointment a) => a.AppointmentDate + a.EndTime >= DateTime.Now;

        void AddCustomer()
        {
            Methods["GetAppointments"] = c => Authed<BIAppointmentReturn>(c, (acc, ret) =>
            {
                var mine = S.Appointments.Where(a => a.CustomerId == acc.User.UserId && IsUpcoming(a))
                    .OrderBy(a => a.AppointmentDate).ThenBy(a => a.StartTime).ToList();
                mine.ForEach(S.Fill);
                ret.Appointments = mine.Where(IsOpen).ToList();
                ret.PendingAppointments = mine.Where(a => a.StatusId == AppointmentStatus.Requested).ToList();
                ret.InAppConsultations = S.Consultations.Where(x => x.Customer.UserId == acc.User.UserId
                    && (x.Status == ConsultationStatus.Pending || x.Status == ConsultationStatus.Edited)).ToList();
            });

            Methods["GetPastAppointments"] = c => Authed<BIAppointmentReturn>(c, (acc, ret) =>
            {
                var req = c.Read<GetPastAppointmentsRequest>();
                var past = S.Appointments.Where(a => a.CustomerId == acc.User.UserId
                        && (!IsUpcoming(a) || a.StatusId == AppointmentStatus.Complete || a.StatusId == AppointmentStatus.Cancelled))
                    .OrderByDescending(a => a.AppointmentDate).ThenByDescending(a => a.StartTime)
                    .Skip(req.StartIndex).Take(req.NumberOfAppointments > 0 ? req.NumberOfAppointments : int.MaxValue).ToList();
                past.ForEach(S.Fill);
                ret.Appointments = past;
            });

            Methods["GetPosts"] = c => Authed<BIPostReturn>(c, (acc, ret) =>
            {
                var postType = (long)c.Req["PostType"];
                var page = (int?)c.Req["Page"] ?? 0;
                ret.Posts = S.Posts.Where(x => x.PostType == postType && (x.ExpireOn == null || x.ExpireOn >= DateTime.Today))
                    .OrderByDescending(x => x.CreatedOn).Skip(page * PostsPerPage).Take(PostsPerPage).Select(x => PostFor(acc, x)).ToList();
            });

            Methods["GetPostResourcesV2"] = c => Authed<BIResourceReturn>(c, (acc, ret) =>
                ret.Resources = S.Posts.FirstOrDefault(x => x.PostId == (long)c.Req["PostId"])?.Resources ?? new List<BIResource>());

            Methods["GetGenericCounts"] = c => Authed<BIGenericCountReturn>(c, (acc, ret) =>
            {
                var ids = c.Read<GenericCountRequest>().UserIds ?? new List<long>();
                ret.GenericCounts = ids.Select(S.Account).Where(x => x != null).Select(x => new BIGenericCount
                {
                    CompanyId = S.CompanyId,
                    OpenAppointmentCount = S.Appointments.Count(a => a.CustomerId == x.User.UserId && IsUpcoming(a)
                        && (IsOpen(a) || a.StatusId == AppointmentStatus.Requested)),
                }).ToList();
            });

            Methods["GetServices"] = c => Authed<BIServiceReturn>(c, (acc, ret) =>
            {
                ret.Services = S.Services.Where(x => !x.Deactivated).ToList();
                ret.Categories = S.Categories;
            });

            Methods["GetPackages"] = c => Authed<BIPackageReturn>(c, (acc, ret) =>
                ret.Packages = S.PackagesForSale.Where(x => !x.Deactivated).ToList());

            Methods["GetMyPackages"] = c => Authed<BIPackageReturn>(c, (acc, ret) =>
            {
                var customerId = ClientOf(acc, c.Read<GetPackagesRequest>().CustomerId);
                ret.Packages = S.Packages.Where(x => x.UserId == customerId).ToList();
                ret.Packages.ForEach(S.Fill);
            });

            Methods["GetCustomerPaymentM"] = c => Authed<BIUserReturn>(c, (acc, ret) =>
            {
                ret.Users = new List<BIUser> { acc.User };
                ret.UsersCount = 1;
            });

            Methods["GetCustomerPaymentMethods"] = c => Authed<BIPaymentMethodReturn>(c, (acc, ret) =>
                ret.Methods = S.Account(ClientOf(acc, c.Read<GetCustomerPaymentMRequest>().CustomerId))?.User.PaymentMethods ?? new List<BIUserPayment>());

            Methods["UpdateMyProfile"] = c => ByToken<BIUserReturn>(c, (acc, ret) =>
            {
                var req = c.Read<UpdateProfileRequest>();
                var user = acc.User;
                user.FirstName = req.FirstName ?? user.FirstName;
                user.LastName = req.LastName ?? user.LastName;
                user.Email = req.Email ?? user.Email;
                user.PhoneNumber = req.Phone ?? user.PhoneNumber;
                user.CountryCode = req.CountryCode ?? user.CountryCode;
                user.Birthday = req.BirthDate ?? user.Birthday;
                user.Gender = req.Gender ?? user.Gender;
                user.LastUpdate = DateTime.Now;
                Ok(ret, acc);
                ret.Users = new List<BIUser> { user };
                ret.UsersCount = 1;
            });

            Methods["ChangePwd"] = c => ByToken<SvcReturn>(c, (acc, ret) =>
            {
                if ((string)c.Req["OldPassword"] != acc.Password)
                {
                    Fail(ret, ReturnCodes.Failure.ToString(), "The current password is not correct.");
                    return;
                }
                acc.Password = (string)c.Req["NewPassword"];
            });

            Methods["SendFeedback"] = c => Authed<SvcReturn>(c, (acc, ret) =>
                S.Feedback.Add(new Feedback { UserId = acc.User.UserId, Date = DateTime.Now, Text = c.Read<SubmitFeedbackRequest>().Text }));

            Methods["GetAvailability"] = c => Authed<BIAppointmentReturn>(c, (acc, ret) =>
            {
                var req = c.Read<AvailabilityRequest>();
                var svc = S.Service(req.ServiceId);
                if (svc == null)
                {
                    Fail(ret, ReturnCodes.NotFound.ToString(), "This service no longer exists.");
                    return;
                }
                var length = Length(svc, AddOnsOf(svc, req.AddOns));
                var staff = StaffFor(svc, req.LocationId, req.EmployeeId).ToList();
                ret.Availability = new List<BIAvailability>();
                for (var day = req.StartDate.Date; day < req.StartDate.Date.AddDays(Math.Max(1, req.NumberOfDays)); day = day.AddDays(1))
                    for (var t = S.OpenTime; t + length <= S.CloseTime; t += SlotStep)
                        if (day + t > DateTime.Now && staff.Any(x => IsFree(x.User.UserId, day + t, length)))
                            ret.Availability.Add(new BIAvailability { Date = day, StartTime = t, EndTime = t + length });
                ret.Service = svc;
                ret.FirstPossibleBookingDate = DateTime.Today;
                ret.LastPossibleBookingDate = DateTime.Today.AddYears(1);
            });

            Methods["ReserveQuote"] = c => Authed<BIQuoteReturn>(c, (acc, ret) =>
            {
                var req = c.Read<QuoteRequest>();
                var svc = S.Service(req.ServiceId);
                if (svc == null)
                {
                    Fail(ret, ReturnCodes.NotFound.ToString(), "This service no longer exists.");
                    return;
                }
                var quote = QuoteOf(req.QuoteId);
                if (quote != null && quote.ExpiresOn < DateTime.Now)
                {
                    Fail(ret, ReturnCodes.Failure.ToString(), "Your reservation has expired.");
                    ret.IsExpired = true;
                    return;
                }
                var addOns = AddOnsOf(svc, req.AddOns);
                var length = Length(svc, addOns);
                var start = req.RequestedDate.Date + req.RequestedTime;
                var staff = StaffFor(svc, req.LocationId, req.EmployeeId).FirstOrDefault(x => IsFree(x.User.UserId, start, length));
                if (staff == null)
                {
                    Fail(ret, ReturnCodes.Failure.ToString(), "This time is no longer available. Please choose another.");
                    return;
                }
                if (quote == null)
                {
                    quote = new BIQuote { QuoteId = S.Quotes.Select(x => x.QuoteId).DefaultIfEmpty(0).Max() + 1, QuoteRef = Guid.NewGuid().ToString(), Items = new List<BIQuoteItem>() };
                    S.Quotes.Add(quote);
                }
                quote.ExpiresOn = DateTime.Now + QuoteHold;
                quote.Items.RemoveAll(x => x.ItemId == req.ItemId);

                var customerId = ClientOf(acc, req.CustomerId);
                var addOnPrice = addOns.Sum(x => x.Price * x.QuantityPurchased);
                var package = req.PackagePurchaseId == null ? null : PackagesWith(customerId, svc.ServiceId).FirstOrDefault(x => x.PackagePurchaseId == req.PackagePurchaseId);
                var promo = req.CouponId == null ? null : Promo(x => x.PostId == req.CouponId);
                var discount = package != null ? svc.Price : promo != null ? PromoAmount(promo, svc.Price + addOnPrice) : 0;
                var subTotal = svc.Price + addOnPrice - discount;
                var tax = Math.Round(subTotal * S.TaxPercent / 100, 2);
                quote.Items.Add(new BIQuoteItem
                {
                    ItemId = S.Quotes.SelectMany(x => x.Items).Select(x => x.ItemId).DefaultIfEmpty(0).Max() + 1,
                    ServiceId = svc.ServiceId,
                    EmployeeId = staff.User.UserId,
                    AddedOn = DateTime.Now,
                    RequestedDate = start,
                    EndTime = start.TimeOfDay + length,
                    ServicePrice = svc.Price,
                    AddOnPrice = addOnPrice,
                    DiscountAmount = discount,
                    SubTotal = subTotal,
                    TaxAmount = tax,
                    FinalPrice = subTotal + tax,
                    Balance = subTotal + tax,
                    PackageId = package?.PackageId,
                    PackagePurchaseId = package?.PackagePurchaseId,
                    PackagesAvailableIn = PackagesWith(customerId, svc.ServiceId),
                });
                quote.FormUrls = FormUrlsOf(quote, customerId);
                ret.Quote = quote;
            });

            Methods["ExtendQuote"] = c => Authed<BIQuoteReturn>(c, (acc, ret) =>
            {
                var quote = QuoteOf(c.Read<QuoteRequest>().QuoteId);
                if (quote == null)
                {
                    Fail(ret, ReturnCodes.NotFound.ToString(), "Your reservation has expired.");
                    ret.IsExpired = true;
                    return;
                }
                quote.ExpiresOn = DateTime.Now + QuoteHold;
                ret.Quote = quote;
            });

            Methods["ReleaseQuote"] = c => Authed<BIQuoteReturn>(c, (acc, ret) =>
                S.Quotes.RemoveAll(x => x.QuoteId == c.Read<QuoteRequest>().QuoteId));

            Methods["ReleaseQuoteItem"] = c => Authed<BIQuoteReturn>(c, (acc, ret) =>
            {
                var req = c.Read<QuoteRequest>();
                var quote = QuoteOf(req.QuoteId);
                quote?.Items.RemoveAll(x => x.ItemId == req.ItemId);
                ret.Quote = quote;
            });

            Methods["CheckPromoCode"] = c => Authed<BIServiceDiscountReturn>(c, (acc, ret) =>
            {
                var req = c.Read<RedeemPromoCodeRequest>();
                var svc = S.Service(req.ServiceId);
                var promo = Promo(x => string.Equals(x.Code, req.DiscountCode, StringComparison.OrdinalIgnoreCase));
                if (svc == null || promo == null)
                {
                    Fail(ret, ReturnCodes.NotFound.ToString(), "This promo code is not valid.");
                    return;
                }
                var amount = PromoAmount(promo, svc.Price);
                ret.Discount = new BIServiceDiscount
                {
                    DiscountId = promo.PostId,
                    CouponId = promo.PostId,
                    DiscountCode = promo.Code,
                    PromoCode = promo.Code,
                    IsPromoCode = true,
                    Title = promo.Title,
                    Description = promo.ShortDescription,
                    ServiceId = svc.ServiceId,
                    DiscountAmount = amount,
                    DiscountedPriceNoTax = svc.Price - amount,
                };
            });

            Methods["CheckAvailablePackageForRedemption"] = c => Authed<BIPackageRedemptionReturn>(c, (acc, ret) =>
            {
                var package = PackagesWith(acc.User.UserId, (long)c.Req["ServiceId"]).FirstOrDefault(x => x.PackageId == (long)c.Req["PackageId"]);
                if (package == null)
                {
                    Fail(ret, ReturnCodes.NotFound.ToString(), "This package has nothing left for this service.");
                    return;
                }
                ret.PackageId = package.PackageId;
                ret.PurchasedId = package.PackagePurchaseId;
            });

            Methods["BookAppointment"] = c => Authed<BIAppointmentReturn>(c, (acc, ret) =>
            {
                var req = c.Read<BookAppointmentRequest>();
                var svc = S.Service(req.ServiceId);
                if (svc == null)
                {
                    Fail(ret, ReturnCodes.NotFound.ToString(), "This service no longer exists.");
                    return;
                }
                var quote = QuoteOf(req.QuoteHeaderId ?? 0);
                var item = quote?.Items.FirstOrDefault(x => x.ItemId == req.QuoteItemId);
                var addOns = AddOnsOf(svc, req.AddOns);
                var start = req.AppointmentDate.Date + req.StartTime;
                var length = Length(svc, addOns);
                var locationId = req.LocationId > 0 ? req.LocationId : svc.LocationIds.First();
                var staff = StaffFor(svc, locationId, item?.EmployeeId ?? req.EmployeeId).FirstOrDefault(x => IsFree(x.User.UserId, start, length));
                if (staff == null)
                {
                    Fail(ret, ReturnCodes.Failure.ToString(), "This time is no longer available. Please choose another.");
                    return;
                }
                var customerId = ClientOf(acc, req.CustomerId ?? req.UserId);
                var package = PackagesWith(customerId, svc.ServiceId).FirstOrDefault(x => x.PackagePurchaseId == (item?.PackagePurchaseId ?? req.PackagePurchaseId));
                var promo = req.DiscountId == null ? null : Promo(x => x.PostId == req.DiscountId);
                var a = new BIAppointment
                {
                    AppointmentId = S.Appointments.Max(x => x.AppointmentId) + 1,
                    CompanyId = S.CompanyId,
                    AppointmentDate = start.Date,
                    StartTime = start.TimeOfDay,
                    CreatedOn = DateTime.Now,
                    ServiceId = svc.ServiceId,
                    CustomerId = customerId,
                    EmployeeId = staff.User.UserId,
                    LocationId = locationId,
                    StatusId = svc.IsConfirmationRequried && !acc.IsStaff ? AppointmentStatus.Requested : AppointmentStatus.Booked,
                    SpecialRequest = req.SpecialRequest,
                    PurchasedAddOns = addOns,
                    Paid = package != null,
                };
                foreach (var addOn in a.PurchasedAddOns)
                {
                    addOn.AppointmentAddOnId = a.AppointmentId * 10 + addOn.AddOnId % 10;
                    addOn.IsPurchased = true;
                }
                if (package != null)
                    Redeem(package, svc.ServiceId, a.AppointmentDate);
                if (promo != null)
                    a.AppliedDiscount = new BIServiceDiscount { DiscountId = promo.PostId, CouponId = promo.PostId, DiscountCode = promo.Code, ServiceId = svc.ServiceId,
                        DiscountAmount = PromoAmount(promo, svc.Price + addOns.Sum(x => x.Price * x.QuantityPurchased)) };
                if (req.PurchaseRequest != null)
                {
                    S.Fill(a);
                    var amount = req.PurchaseRequest.IsDeposit && svc.IsDepositRequired ? Math.Min(svc.DepositValue, a.Balance) : a.Balance;
                    a.PaymentTransaction = Charge(customerId, req.PurchaseRequest, amount, "Payment for " + svc.ServiceName, out var error);
                    if (a.PaymentTransaction == null)
                    {
                        Fail(ret, ReturnCodes.Failure.ToString(), error);
                        return;
                    }
                    a.PaidAmount = amount;
                    a.Paid = amount >= a.Balance;
                }
                quote?.Items.Remove(item);
                S.Appointments.Add(a);
                S.Fill(a);
                S.Log(acc, HistoryReferenceTypes.Appointment, a, a.StatusId == AppointmentStatus.Requested ? "Appointment requested" : "Appointment booked");
                One(ret, a);
            });
        }
    }
}
