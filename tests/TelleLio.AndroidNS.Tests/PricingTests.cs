/*
 * Tests how prices reach the booking screens. It covers when the review page asks for a card, how
 * a quote's prices and auto-redeem package land on an appointment, and which quote item a wizard
 * request takes. It also covers the mobile surcharge on a staff row, which staff a list offers,
 * and how the pricing table totals several appointments. Private members of the review fragment
 * and the wizard are named by strings passed to Host.Set and Host.Call, so those strings must
 * follow any rename.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Views;
using Android.Widget;
using SharedCore.Domain;
using SharedCore.Helpers;
using TelleLio.AndroidAdmin.Adapters;
using TelleLio.AndroidNS.Adapters;
using TelleLio.AndroidNS.fragments;
using TelleLio.Models.Models;
using Xunit;

namespace TelleLio.AndroidNS.Tests
{
    /// <summary>Prices, quotes and what the review page asks to be paid.</summary>
    public class PricingTests
    {
        public PricingTests()
        {
            Host.SignIn();
        }

        /// <summary>
        /// A card is required only when all of these hold: the service requires a card, none is
        /// chosen yet, and there is either a cancellation charge or a deposit with a non-zero
        /// total. Each row switches off one of these conditions.
        /// </summary>
        [Theory]
        [InlineData(true, false, 10, 0, 0, true)]     // a cancellation charge needs a card on file
        [InlineData(true, false, 0, 20, 50, true)]    // so does a deposit to pay
        [InlineData(true, false, 0, 0, 50, false)]    // no deposit asked
        [InlineData(true, false, 0, 20, 0, false)]    // a deposit, but nothing to pay in total
        [InlineData(true, true, 10, 20, 50, false)]   // a card is already chosen
        [InlineData(false, false, 10, 20, 50, false)] // the service takes no card
        public void PaymentMethod_IsRequired_ForACardService_WithAChargeOrAPaidDeposit(bool cardRequired, bool cardChosen, decimal cancellationCharge, decimal deposit, decimal total, bool expected)
        {
            // Payment and deposits are always enabled here, so the deposit value alone decides
            // whether a deposit is asked for.
            var service = new BIService { ServiceId = 1, Price = 50, IsPaymentEnabled = true, IsDepositRequired = true, DepositValue = deposit, IsCreditCardRequired = cardRequired };
            // Cancellation options are attached only when there is a charge, so the other rows run
            // with no options at all.
            if (cancellationCharge > 0)
                service.CancellationOptions = new BIServiceCancellationOptions { CancellationCharge = cancellationCharge };
            var appt = new APPAppointmentItem(service);
            // The total is set after construction, overriding whatever the constructor put there.
            appt.PricingDetails.Total = total;
            var review = new AppointmentDetailFragment(new List<APPAppointmentItem> { appt });
            if (cardChosen)
                Host.Set(review, "mPaymentSelected", new APPPaymentMethod { CardId = "card_1" });

            Assert.Equal(expected, (bool)Host.Call(review, "IsPaymentMethodRequired"));
        }

        [Fact]
        public void QuoteItem_AutoRedeemsTheFirstAutoRedeemPackage_AndKeepsTheChosenOneWhenNoneIs()
        {
            var appt = new APPAppointmentItem(new BIService { ServiceId = 1 });
            appt.ApplyQuoteItem(new BIQuoteItem
            {
                ServicePrice = 40, FinalPrice = 45,
                PackagesAvailableIn = new List<BIPackage> { new BIPackage { PackagePurchaseId = 1 }, new BIPackage { PackagePurchaseId = 2, AutoRedeem = true }, new BIPackage { PackagePurchaseId = 3, AutoRedeem = true } },
            });
            // Package 1 is skipped because it is not auto-redeem. Of packages 2 and 3, the first
            // one listed wins. The quote's service price and final price become the price and the
            // total.
            Assert.Equal((40m, 45m, 2L), (appt.PricingDetails.Price, appt.PricingDetails.Total, appt.RedeemablePackage.PackagePurchaseId));

            // A quote with no auto-redeem package leaves the earlier choice of 2 in place, instead
            // of clearing it or taking 4.
            appt.ApplyQuoteItem(new BIQuoteItem { PackagesAvailableIn = new List<BIPackage> { new BIPackage { PackagePurchaseId = 4 } } });
            Assert.Equal(2L, appt.RedeemablePackage.PackagePurchaseId);
        }

        /// <summary>Each quote item's price marks it: 1 (first), 2 (booked elsewhere on the review page), 3 (this request's exact slot).</summary>
        [Theory]
        [InlineData(1, 1)]  // the item the request already holds wins over an exact match
        [InlineData(0, 3)]  // else the item of the same service, date, time and staff
        [InlineData(-1, 1)] // else the first item no other appointment on the review page holds
        public void QuoteToItem_MatchesHeldItem_ThenExactSlot_ThenFirstUnclaimed(int held, decimal expectedPrice)
        {
            // Item 101 sits at 14:00, 102 at 11:00 and 103 at 10:00 on the same day. The request
            // asks for service 5 at 10:00 with staff 7, which only item 103 matches exactly.
            var day = new DateTime(2030, 5, 6);
            var wizard = new WizardActivity();
            var pages = new MainPagerAdapter(wizard.SupportFragmentManager);
            // The wizard is given this adapter so that the review fragment added to it can be
            // seen. That fragment holds another appointment that already claims item 101.
            Host.Set(wizard, "mPageAdapter", pages);
            var other = new APPAppointmentItem { ServiceId = 9, TimeFrom = TimeSpan.FromHours(14), QuoteItemId = 101 };
            pages.AddFragment(new AppointmentDetailFragment(wizard) { mAppointments = { other } }, "review");
            var request = new APPAppointmentItem
            {
                ServiceId = 5, AppointmentDate = day, TimeFrom = TimeSpan.FromHours(10), Staff = new BIEmployee { EmployeeId = 7 },
                QuoteItemId = held == 1 ? 102 : 0,
            };
            var quote = new BIQuote
            {
                Items = new List<BIQuoteItem>
                {
                    new BIQuoteItem { ItemId = 101, ServicePrice = 2, ServiceId = 9, RequestedDate = day.AddHours(14) },
                    new BIQuoteItem { ItemId = 102, ServicePrice = 1, ServiceId = 5, RequestedDate = day.AddHours(11), EmployeeId = 7 },
                    new BIQuoteItem { ItemId = 103, ServicePrice = 3, ServiceId = 5, RequestedDate = day.AddHours(10), EmployeeId = 7 },
                },
            };
            // In the last case item 103 is removed, so nothing matches the slot. Item 101 is
            // claimed by the other appointment, which leaves 102 at price 1.
            if (held == -1)
                quote.Items.RemoveAt(2);

            Host.Call(wizard, "ApplyQuoteToItem", quote, request);

            // The chosen item is recognised by the price it copies onto the request.
            Assert.Equal(expectedPrice, request.PricingDetails.Price);
        }

        /// <summary>
        /// Ann works at locations 1 and 2, and location 1 is always 10 km farther away, so the
        /// surcharge comes from location 2. At 12.7 km, per-kilometre pricing charges 7 whole
        /// kilometres past the free 5, at 2 each, which gives 14. Location 1's 22.7 km would have
        /// given 34.
        /// </summary>
        [Theory]
        [InlineData("K", 12700, 2, 14)] // per kilometre past the free 5 km, whole kilometres
        [InlineData("F", 12700, 9, 9)]  // flat surcharge outside the free distance
        [InlineData("K", 4000, 2, 0)]   // within the free distance: no surcharge
        public void StaffRow_AddsTheMobileSurcharge_OfTheStaffsNearestLocation(string type, double metres, decimal rate, decimal surcharge)
        {
            var activity = Host.StartBlankActivity();
            var staff = new List<BIEmployee>
            {
                new BIEmployee { EmployeeId = 21, FirstName = "Ann", ServicePrice = 30, CanDoMobile = true, EmployeeLocations = { new BICompanyLocation { LocationId = 1 }, new BICompanyLocation { LocationId = 2 } } },
            };
            var distances = new Dictionary<long, MapDistance>
            {
                [1] = new MapDistance { FromLocationId = 1, DistanceMetres = metres + 10000 },
                [2] = new MapDistance { FromLocationId = 2, DistanceMetres = metres },
            };
            // The free distance is in kilometres while the distances are in metres, as the 4000 m
            // case with no surcharge shows.
            var options = new BIServiceMobileOptions { MobileFreeDistance = 5, MobileOutsideMaxType = type, MobileOutsideMaxPrice = rate };

            var price = AndroidHost.Run(() =>
            {
                // Row 0 is Ann. With a single staff member the list adds no extra entry before
                // her, which the staff list test below also expects.
                var row = new AWStaffAdapter(activity, staff, 0, true, distances, options).GetView(0, null, null);
                return row.FindViewById<TextView>(Resource.Id.txtRowPrice).Text;
            });

            // The price text is the staff price in currency form. When the surcharge is above
            // zero, it follows after " + ", also in currency form.
            Assert.Equal(30m.GetCurrency() + (surcharge > 0 ? " + " + surcharge.GetCurrency() : ""), price);
        }

        [Fact]
        public void StaffList_IsTheLocationsMobileStaff_WithoutTheClient_AndAnyoneOnlyWhenThereIsAChoice()
        {
            var activity = Host.StartBlankActivity();
            BIEmployee Staff(long id, long location, bool mobile = true) => new BIEmployee { EmployeeId = id, CanDoMobile = mobile, EmployeeLocations = { new BICompanyLocation { LocationId = location } } };
            // Employees 21 and 22 are mobile staff at location 1, and 23 works at location 2.
            // Employee 10 is at location 1. Employee 24 is at location 1 but is not mobile.
            var staff = new List<BIEmployee> { Staff(21, 1), Staff(22, 1), Staff(23, 2), Staff(10, 1), Staff(24, 1, false) };
            var near = new Dictionary<long, MapDistance> { [1] = new MapDistance { FromLocationId = 1 } };
            var options = new BIServiceMobileOptions();

            // With no distances or mobile options, the list is built for an in-store booking,
            // where 24 counts even though it is not mobile. With distances and options, only
            // mobile staff are kept.
            var atStore = new AWStaffAdapter(activity, staff, 1, true, null, null).GetItems().Select(e => e.EmployeeId);
            var mobile = new AWStaffAdapter(activity, staff, 1, true, near, options).GetItems().Select(e => e.EmployeeId);
            var mobileOfOne = new AWStaffAdapter(activity, staff.Skip(1).ToList(), 1, true, near, options).GetItems().Select(e => e.EmployeeId);

            // The leading 0 is the any-staff entry. Employee 23 is dropped for working elsewhere,
            // and employee 10 is left out of every list.
            Assert.Equal(new[] { 0L, 21, 22, 24 }, atStore);
            Assert.Equal(new[] { 0L, 21, 22 }, mobile);
            // With 21 removed, only 22 is left to choose, so no any-staff entry is added.
            Assert.Equal(new[] { 22L }, mobileOfOne);
        }

        [Fact]
        public void PricingTable_SumsTheAppointments_AndHidesEveryAmountWhenOneHidesItsPrice()
        {
            var activity = Host.StartBlankActivity();
            // The two appointments have prices 40 and 25, mobile fees 5 and 3, and totals 45 and
            // 28. Only the second one can hide its price.
            List<APPPricingDetails> Items(bool hide) => new List<APPPricingDetails>
            {
                new APPPricingDetails { Price = 40, AddedMobilePrice = 5, Total = 45 },
                new APPPricingDetails { Price = 25, AddedMobilePrice = 3, Total = 28, HidePrice = hide },
            };
            // Finds the table row with the given title and returns its right-hand text, or null
            // when no row has that title.
            string Row(PricingAdapter table, string title) => Enumerable.Range(0, table.Count).Select(i => table[i]).FirstOrDefault(d => d.Title == title)?.RightDetail;

            var shown = new PricingAdapter(activity, Items(false), false);
            var hidden = new PricingAdapter(activity, Items(true), false);

            // The expected values are sums: total 45 + 28 = 73, price 40 + 25 = 65, and mobile fee
            // 5 + 3 = 8.
            Assert.Equal((73m, 65m.GetCurrency(), 8m.GetCurrency()), (shown.GetTotal(), Row(shown, BookItCore.AppLocalization.Labels.common_pricing_price), Row(shown, BookItCore.AppLocalization.Labels.common_pricing_mobileFee)));
            // One hidden price makes the price row read TBD and removes the mobile fee row
            // altogether.
            Assert.Equal(("TBD", null), (Row(hidden, BookItCore.AppLocalization.Labels.common_pricing_price), Row(hidden, BookItCore.AppLocalization.Labels.common_pricing_mobileFee)));
        }
    }
}
