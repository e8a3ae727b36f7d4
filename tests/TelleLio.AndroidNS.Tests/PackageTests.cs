/*
 * Tests three package behaviours: the store a package redemption books at, how a bought package's
 * row counts redemptions and marks expiry, and when the buy button works. Each test builds its own
 * models, and the view tests use a blank host activity. Only the sign-in made by the constructor
 * runs before every test.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;
using BookItCore;
using SharedCore.Domain;
using SharedCore.Enums;
using TelleLio.AndroidNS.fragments;
using TelleLio.Models.Models;
using Xunit;

namespace TelleLio.AndroidNS.Tests
{
    /// <summary>Packages: where a redemption is booked, what a bought package shows, when one can be bought.</summary>
    public class PackageTests
    {
        public PackageTests()
        {
            Host.SignIn();
        }

        /// <summary>
        /// In every case the request starts as mobile and must end as not mobile. The service also
        /// lists location 2, which no case expects.
        /// </summary>
        [Theory]
        [InlineData(3, 0, 3, "Centre")]  // the package's location, as the service knows it
        [InlineData(4, 0, 4, "Harbour")] // a location the service does not list: the package's id and name
        [InlineData(3, 6, 6, "Chosen")]  // a location chosen before the wizard wins
        public void RedeemingAPackage_BooksAtThePackagesLocation(long packageLocation, long preselected, long expectedId, string expectedName)
        {
            // Only the fields PreAssignRequestProperties needs are set. The package's own name is
            // always "Harbour", so the second case shows that the name comes from the package and
            // not from the service.
            var wizard = new WizardActivity
            {
                mState = AWStates.CreateServiceAppointment,
                mRequestItem = new APPAppointmentItem { IsMobile = true },
                mService = new BIService { Locations = new List<BICompanyLocation> { new BICompanyLocation { LocationId = 2, LocationName = "North" }, new BICompanyLocation { LocationId = 3, LocationName = "Centre" } } },
                mRedeemFromPackage = new APPUserPackages { LocationId = packageLocation, LocationName = "Harbour" },
                mPreSelectedBookingLocation = preselected > 0 ? new APPCompanyLocation { LocationId = preselected, LocationName = "Chosen" } : null,
            };

            wizard.PreAssignRequestProperties();

            Assert.Equal((false, expectedId, expectedName), (wizard.mRequestItem.IsMobile, wizard.mRequestItem.StoreLocation.LocationId, wizard.mRequestItem.StoreLocation.LocationName));
        }

        /// <summary>
        /// The count reads as used over TotalRedemptions, where used is 8 minus the sum of
        /// NumberAvailable. For example, 8 − (2+3) = 3 gives 3/8, 8 − 0 gives 8/8, and 8 − (4+3) =
        /// 1 gives 1/8.
        /// </summary>
        [Theory]
        [InlineData(2, 3, false, "3/8", "nothing")] // 5 included with 2 left, 3 with 3 left
        [InlineData(0, 0, false, "8/8", "all")]
        [InlineData(4, 3, true, "1/8", "last")]
        public void MyPackagesRow_CountsRedemptions_AndMarksTheExpired(long leftOfFive, long leftOfThree, bool expired, string count, string description)
        {
            var activity = Host.StartBlankActivity();
            var redeemedOn = new DateTime(2030, 3, 4);
            // LastRedeemedService is set only in the expired case, so only that case expects the
            // last-redeemed text. The first case expects the nothing-redeemed text even though
            // three redemptions are used.
            var package = new APPUserPackages
            {
                PackageName = "Ten cuts", TotalRedemptions = 8, IsExpired = expired,
                LastRedeemedService = expired ? new APPService { Name = "Cut" } : null, LastRedeemedOn = redeemedOn,
                PackagedServiceQuantity = { new PackagedServiceQuantity { TotalIncluded = 5, NumberAvailable = leftOfFive }, new PackagedServiceQuantity { TotalIncluded = 3, NumberAvailable = leftOfThree } },
            };
            // The expected description is built from the same localized strings and date format
            // the row should use, so the check does not depend on the language.
            var expectedDescription = description switch
            {
                "all" => AppLocalization.Messages.package_allRedeemed,
                "last" => string.Format(AppLocalization.Messages.package_lastRedeemedItem, "Cut", redeemedOn.ToString("dddd MMMM dd")),
                _ => AppLocalization.Messages.package_nothingRedeemed,
            };

            // The adapter holds the single package at position 0, and no recycled view is passed
            // in.
            var row = AndroidHost.Run(() => new MyPackagesAdapter(activity, new List<APPUserPackages> { package }).GetView(0, null, new ListView(activity)));

            Assert.Equal(count, row.FindViewById<TextView>(Resource.Id.tvRightDetail).Text);
            Assert.Equal(expectedDescription, row.FindViewById<TextView>(Resource.Id.tvRowDesc).Text);
            // The status strip is shown only for an expired package.
            Assert.Equal(expired ? ViewStates.Visible : ViewStates.Gone, row.FindViewById<View>(Resource.Id.llStatus).Visibility);
        }

        [Theory]
        [InlineData(false, false, true)]
        [InlineData(true, false, false)]
        [InlineData(false, true, false)]
        public void PackageForSale_CannotBeBought_WhenSoldOutOrTheClientsLimitIsReached(bool soldOut, bool limitReached, bool buyable)
        {
            var activity = Host.StartBlankActivity();
            var package = new APPPackage
            {
                PackageId = 31, Name = "Ten cuts", Price = 90, SoldOut = soldOut, ClientLimitReached = limitReached, IsServicesPackage = true,
                AvailableLocations = new List<BICompanyLocation>(), PricingDetails = new APPPricingDetails { Price = 90, Total = 90 },
            };

            // Waiting for idle lets the started detail activity become current before its button
            // is looked up.
            AndroidHost.Run(() => PackageDetailActivity.OpenActivity(activity, package, 0));
            AndroidHost.WaitForIdle();

            var buy = (LoadingButton)AndroidHost.FindView("btn_purchase");
            Assert.IsType<PackageDetailActivity>(AndroidHost.CurrentActivity);
            // The buy button stays visible in all three cases. It is enabled, and reads as buy
            // rather than sold out, only when neither flag is set.
            Assert.Equal((ViewStates.Visible, buyable, buyable ? AppLocalization.Labels.package_buy : AppLocalization.Labels.package_soldOut), (buy.Visibility, buy.Enabled, buy.Text));
        }
    }
}
