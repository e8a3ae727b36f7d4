using System;
using System.Globalization;
using System.Linq;
using System.Text;
using TelleLio.Tests;
using Xunit;

namespace TelleLio.AndroidNS.Tests
{
    /// <summary>
    /// The customer app's sign-in and booking as a user runs them: the booking server stand-in on a free loopback
    /// port, and the device program driven by a script of commands.
    /// </summary>
    public class CustomerFlowTests : DeviceFlow
    {
        static readonly string[] SignIn = { "tap btnLandingLogin", "type txtCompany 1", "type txtLogin clara", "type txtPassword clara123", "tap btnLogin" };

        public CustomerFlowTests() : base("customer") { }

        [Fact]
        public void SignInShowsHomeWithTheClientsUpcomingAppointments()
        {
            // The appointments come in the background: a few more looks give a loaded machine time for them.
            var output = Device(SignIn.Concat(Enumerable.Repeat("screen", 6))
                .Concat(new[] { "item homeAppointments 2", "press Choose add-ons", "item lvAddOns 0", "tap btnDone", "screen" }).ToArray());
            Assert.StartsWith("== LandingActivity", Screen(output, 0));
            var home = Screen(output, 11);
            Assert.Contains("== HomeActivity", home);
            Assert.Contains("tvRowText ThemeTextView \"Deep Tissue Massage\"", home);
            Assert.Contains(" · Ben N. · Uptown\"", home);
            // An add-on chosen on the booked Deep Tissue Massage: the page is loaded again with it and its price.
            var withAddOn = Screen(output, 16);
            Assert.Contains("tvWhereDetail ThemeTextView \"Uptown\"", withAddOn);
            Assert.Contains("tvWhoDetail ThemeTextView \"Ben\"", withAddOn);
            Assert.Contains("tvServicePhoto ThemeTextView \"Aromatherapy\"", withAddOn);
            Assert.Contains("tt_leftData ThemeTextView \"TOTAL\"\n            tt_midData ThemeTextView \"\"\n            tt_rightData ThemeTextView \"$169.50\"", withAddOn);
        }

        [Fact]
        public void BookingThroughTheWizardShowsInTheClientsAppointments()
        {
            // Service (Classic Facial) -> staff (Anna) -> tomorrow at 10:00 -> review -> book; each step waits for its data.
            var steps = new[] { "tap tabAppointments", "tap btnBookAppointment", "item lvCategories 0", "item lvItems 1",
                "item lvAWStaffSelector 2", "tap ivNextDay", "item lvTimes 2", "tap btnBook", "tap btnResultDone" };
            var commands = SignIn.Concat(Enumerable.Repeat("screen", 4))
                .Concat(steps.SelectMany(c => new[] { c, "screen", "screen" })).ToArray();
            var output = Device(commands);
            var review = Screen(output, commands.Length - 6);
            Assert.Contains("tvWhoDetail ThemeTextView \"Anna\"", review);
            Assert.Contains("btnBook LoadingButton \"Book\"", review);
            Assert.Contains("tvResultMessage ThemeTextView \"Your appointment is booked.\"", Screen(output, commands.Length - 3));
            var booked = Today.AddDays(1).ToString("dddd, MMMM d", CultureInfo.InvariantCulture) + " 10:00 AM - Downtown";
            Assert.Contains("tvRowDetail ThemeTextView \"" + booked + "\"", Screen(output, commands.Length));
        }
    }
}
