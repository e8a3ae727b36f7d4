using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using TelleLio.Tests;
using Xunit;

namespace TelleLio.AndroidAdmin.Tests
{
    /// <summary>
    /// The admin app's start and sign-in as a user runs it: the booking server stand-in on a free loopback port,
    /// and the device program driven by a script of commands.
    /// </summary>
    public class AdminFlowTests : DeviceFlow
    {
        public AdminFlowTests() : base("admin") { }

        [Fact]
        public void SignInOpensTodaysScheduleTheSavedLoginReturnsAndLogoutLeaves()
        {
            // The schedule comes in the background: a few more looks give a loaded machine time for it.
            var first = Device(new[] { "type txtCompany 1", "type txtLogin owner", "type txtPassword wrong", "tap btnMain",
                "dialog OK", "type txtPassword owner123", "tap btnMain", "dialog No" }.Concat(Enumerable.Repeat("screen", 8)).ToArray());
            Assert.StartsWith("== LoginActivity", Screen(first, 0));
            Assert.Contains("-- dialog: Login failed", Screen(first, 4));
            Assert.Contains("== LoginActivity", Screen(first, 4));
            var home = Screen(first, 16);
            Assert.Contains("== HomeActivity", home);
            Assert.Contains("tv_title ThemeTextView \"Today (5)\"", home);
            Assert.Contains("tv_apptCustomerName ThemeTextView \"Clara Moss\"", home);
            Assert.Contains("tvUser ThemeTextView \"Olivia Grant\"", home);

            var second = Device("screen", "screen", "item left_drawer 2", "dialog OK");
            Assert.Contains("== HomeActivity", Screen(second, 2));
            Assert.Contains("== LoginActivity", Screen(second, 4));

            var third = Device("screen", "screen");
            Assert.Contains("== LoginActivity", Screen(third, 2));
        }

        static readonly string[] SignIn = { "type txtCompany 1", "type txtLogin owner", "type txtPassword owner123", "tap btnMain", "dialog No", "screen", "screen", "screen" };

        [Fact]
        public void ApprovingARequestMovesItFromRequestsToTheSchedule()
        {
            var faridsFacial = new Regex("\"Farid Haddad\"\\s+tv_apptService ThemeTextView \"Classic Facial\"");
            // 9: the Requests tab; 18: Requests again after the approval; 19: the Appointments tab.
            var run = Device(SignIn.Concat(new[] { "item tlControlTabs 1", "item lsvAppointments 0", "screen", "screen",
                "tap btnApprove", "dialog yes", "screen", "screen", "back", "screen", "item tlControlTabs 0" }).ToArray());
            Assert.Matches(faridsFacial, Screen(run, 9));
            Assert.DoesNotMatch(faridsFacial, Screen(run, 18));
            Assert.Contains("\"Clara Moss\"", Screen(run, 18));
            Assert.Matches(faridsFacial, Screen(run, 19));
        }

        [Fact]
        public void CompletingAnAppointmentPaidInCashTakesItOffTodaysSchedule()
        {
            // 10: Clara Moss's 9:00 facial (after the 7:00 class and the 8:00 brow shaping); 12: how the client paid; 13: completed; 16: the schedule.
            var run = Device(SignIn.Concat(new[] { "item lsvAppointments 3", "screen", "tap btnComplete", "dialog Client paid elsewhere",
                "dialog Cash", "screen", "back", "screen" }).ToArray());
            Assert.Contains("tvProfileTitle ThemeTextView \"Clara Moss\"", Screen(run, 10));
            Assert.Contains("-- dialog: How did the client pay $124.30", Screen(run, 12));
            Assert.Contains("tvPageStatus ThemeTextView \"Completed\"", Screen(run, 13));
            var schedule = Screen(run, 16);
            Assert.Contains("tv_title ThemeTextView \"Today (4)\"", schedule);
            Assert.DoesNotContain("Clara Moss", schedule);
        }
    }
}
