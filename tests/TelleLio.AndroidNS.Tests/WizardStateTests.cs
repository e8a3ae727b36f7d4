/*
 * Tests two things about the booking wizard: how it merges intent extras with entries cached for
 * the signed-in user, and when it shows its staff page. The wizard is built without being started
 * and its fields are set directly. CheckExtras and ShouldShowPage are then called on it straight
 * away.
 */
using System.Collections.Generic;
using Android.Content;
using Newtonsoft.Json;
using SharedCore.Domain;
using SharedCore.Enums;
using SharedCore.Helpers;
using TelleLio.AndroidNS.fragments;
using TelleLio.Models.Models;
using Xunit;

namespace TelleLio.AndroidNS.Tests
{
    /// <summary>What the booking wizard starts from and which of its pages it shows.</summary>
    public class WizardStateTests
    {
        public WizardStateTests()
        {
            Host.SignIn();
        }

        [Fact]
        public void Start_TakesIntentExtrasOverCachedEntries_AndUsesEachCachedEntryOnce()
        {
            long user = BookItApp.Auth.UserId;
            // Each cache entry is saved under a fixed key plus the user's id. The cached location
            // 7 competes with location 8 from the intent.
            DataHelper.SaveCachedData(new BIService { ServiceId = 5 }, "wizardBundle_preSelectedService", user);
            DataHelper.SaveCachedData(new APPAppointmentItem { ServiceId = 6 }, "wizardBundle_appointment", user);
            DataHelper.SaveCachedData(new APPCompanyLocation { LocationId = 7 }, "wizardBundle_location", user);
            var intent = new Intent();
            intent.PutExtra("state", (int)AWStates.CreateServiceAppointment);
            intent.PutExtra("location", JsonConvert.SerializeObject(new APPCompanyLocation { LocationId = 8 }));
            var wizard = new WizardActivity { Intent = intent };

            // CheckExtras gets a null argument, so only the intent and the cache feed it.
            Host.Call(wizard, "CheckExtras", (object)null);

            // The state and location 8 come from the intent. Service 5 and appointment 6, which
            // the intent lacks, come from the cache.
            Assert.Equal((AWStates.CreateServiceAppointment, 5L, 6L, 8L), (wizard.mState, wizard.mPreSelectedService.ServiceId, wizard.mRequestItem.ServiceId, wizard.mPreSelectedBookingLocation.LocationId));
            // The service and appointment entries are removed once they are read, so a later start
            // cannot reuse them.
            Assert.Null(DataHelper.GetCachedData<BIService>("wizardBundle_preSelectedService", user));
            Assert.Null(DataHelper.GetCachedData<APPAppointmentItem>("wizardBundle_appointment", user));
        }

        /// <summary>
        /// The page shows only when there are at least two staff, the page is not skipped, and
        /// staff choice is not hidden. A hidden staff choice is ignored for an in-app consultation.
        /// </summary>
        [Theory]
        [InlineData(2, false, false, AWStates.CreateServiceAppointment, true)]
        [InlineData(1, false, false, AWStates.CreateServiceAppointment, false)] // nobody to choose between
        [InlineData(2, true, false, AWStates.CreateServiceAppointment, false)]  // the caller skips the page
        [InlineData(2, false, true, AWStates.CreateServiceAppointment, false)]  // the business hides staff choice
        [InlineData(2, false, true, AWStates.CreateInAppConsulation, true)]     // ... but not for a consultation
        public void StaffPage_IsShown_WhenThereIsAChoiceOfStaff(int staff, bool skipped, bool hideChoice, AWStates state, bool shown)
        {
            var employees = new List<BIEmployee>();
            for (int i = 0; i < staff; i++)
                employees.Add(new BIEmployee { EmployeeId = 21 + i });
            var wizard = new WizardActivity { mState = state, mService = new BIService { Employees = employees, HideStaffSelectionDuringBooking = hideChoice } };
            // Pages are skipped by type, through mSkipPages.
            if (skipped)
                wizard.mSkipPages.Add(typeof(AWStaffFragment));

            Assert.Equal(shown, new AWStaffFragment(wizard).ShouldShowPage());
        }
    }
}
