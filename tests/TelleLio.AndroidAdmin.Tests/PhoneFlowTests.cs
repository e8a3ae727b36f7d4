/*
 * Drives the admin app on the device through a fixed four-command sign-in, then checks what the
 * schedule sync wrote to the phone calendar and which page a tapped appointment push opens.
 * Screen(run, n) is the print after the n-th command, so with four sign-in commands plus four
 * more, index 8 is the calendar look.
 */
using System.Linq;
using TelleLio.Tests;
using Xunit;

namespace TelleLio.AndroidAdmin.Tests
{
    /// <summary>
    /// The admin jobs that rest on what the phone does itself: the phone's calendar written by the schedule sync,
    /// and a tapped push notification.
    /// </summary>
    public class PhoneFlowTests : DeviceFlow
    {
        public PhoneFlowTests() : base("admin") { }

        static readonly string[] SignIn = { "type txtCompany 1", "type txtLogin owner", "type txtPassword owner123", "tap btnMain" };

        [Fact]
        public void AllowingCalendarSyncWritesTheStaffsAppointmentsToThePhoneCalendar()
        {
            var run = Device(SignIn.Concat(new[] { "dialog Yes, allow", "screen", "screen", "calendar" }).ToArray());
            var calendar = Screen(run, 8);
            Assert.Contains("-- calendar: 1 events", calendar);
            Assert.Contains("Brow Shaping - David Park (Downtown)", calendar);
        }

        [Fact]
        public void TappingAnAppointmentNotificationOpensTheAppointment()
        {
            // Here the calendar dialog is answered No; the push is the eighth command, so
            // Screen(run, 8) holds the posted notification and Screen(run, 10) the page its tap
            // opened.
            var run = Device(SignIn.Concat(new[] { "dialog No", "screen", "screen",
                "push notificationType=2 subject=Booked body=New_booking appointmentId=500 companyId=1 serviceId=1", "notification 0", "screen" }).ToArray());
            Assert.Contains("-- notification: Booked: New_booking", Screen(run, 8));
            var detail = Screen(run, 10);
            Assert.Contains("== AppointmentDetailActivity", detail);
            Assert.Contains("tvProfileTitle ThemeTextView \"Clara Moss\"", detail);
        }
    }
}
