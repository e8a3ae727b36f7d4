/*
 * Runs appointment-detail jobs as scripted device sessions. Each test opens one schedule or
 * request row, acts on it through buttons, menu items and dialogs, and checks the recorded
 * screens. Run prefixes the fixed sign-in script, so a test's first command has Screen(run, 9). A
 * "screen" command records a screen without acting; tests use it to capture the detail once it has
 * opened and again after a change. Money rows are matched as three detail cells with their exact
 * line break and indent, so the label and the amount must sit in the same row.
 */
using System;
using System.Linq;
using TelleLio.Tests;
using Xunit;

namespace TelleLio.AndroidAdmin.Tests
{
    /// <summary>
    /// The admin app's appointment detail jobs from the app's start, signed in as the owner, against the booking server
    /// stand-in. Today's schedule rows: 1 the Morning Yoga class, 2 Farid Haddad, 3 Clara Moss, 4 David Park, 5 Emma Roy.
    /// </summary>
    public class AppointmentDetailFlowTests : DeviceFlow
    {
        public AppointmentDetailFlowTests() : base("admin") { }

        /// <summary>
        /// Eight commands: the company, login and password fields, the sign-in tap, a No answer to
        /// the dialog that follows, and three screen captures.
        /// </summary>
        static readonly string[] SignIn = { "type txtCompany 1", "type txtLogin owner", "type txtPassword owner123", "tap btnMain", "dialog No", "screen", "screen", "screen" };

        /// <summary>Signs in, then runs the commands; the screen after the first of them is Screen(run, 9).</summary>
        string Run(params string[] commands) => Device(SignIn.Concat(commands).ToArray());

        [Fact]
        public void CheckingInAClientWhoHasArrivedShowsHerCheckedIn()
        {
            // Row 5 is opened and captured (screen 10), the check-in tap is command 11, and the
            // capture after it is screen 12.
            var run = Run("item lsvAppointments 5", "screen", "tap btnCheckIn", "screen");
            Assert.Contains("tvStatusLabel2 ThemeTextView \"Arrived\"", Screen(run, 10));
            var checkedIn = Screen(run, 12);
            Assert.Contains("tvStatusLabel2 ThemeTextView \"Checked in\"", checkedIn);
            // Once the client is checked in, the check-in button is gone from the detail.
            Assert.DoesNotContain("btnCheckIn", checkedIn);
        }

        [Fact]
        public void AClientsPackageOfTheServiceIsRedeemedFromTheServiceCard()
        {
            // Row 3 shows the redeem button with its normal label at screen 10; the tap is command
            // 11, and screen 12 is a fresh capture.
            var run = Run("item lsvAppointments 3", "screen", "tap btnRedeemFromPackage", "screen");
            Assert.Contains("btnRedeemFromPackage LoadingButton \"redeem from package\"", Screen(run, 10));
            Assert.Contains("-- toast: Redeemed from package.", Screen(run, 11));
            Assert.Contains("btnRedeemFromPackage LoadingButton \"redeemed\"", Screen(run, 12));
        }

        [Fact]
        public void CompletingWithTheCardOnFileChargesTheBalance()
        {
            // Clara holds two cards, so the app asks which one to charge; her expired MasterCard is refused and the appointment stays open.
            var run = Run("item lsvAppointments 3", "screen", "tap btnComplete", "dialog Select a card on file", "dialog MasterCard ••••4444", "dialog OK",
                "tap btnComplete", "dialog Select a card on file", "dialog Visa ••••4242", "screen");
            // Screen 11 is the dialog raised by the complete tap, listing the three ways to
            // settle.
            Assert.Contains("[Never mind] [Client paid elsewhere] [Select a card on file]", Screen(run, 11));
            // Screen 12 lists the cards and marks one with "*". The test first picks the other
            // card, so the refusal is tested before the charge that succeeds.
            Assert.Contains("* Visa ••••4242", Screen(run, 12));
            var refused = Screen(run, 13);
            Assert.Contains("-- dialog: Request failed\n   Your card was declined: it has expired.", refused);
            Assert.DoesNotContain("tvPageStatus ThemeTextView \"Completed\"", refused);
            // Screen 18 is captured after the second attempt, with the marked card. The PAID row
            // shows the charge as a negative amount.
            var completed = Screen(run, 18);
            Assert.Contains("tvPageStatus ThemeTextView \"Completed\"", completed);
            Assert.Contains("tvLeftDetail ThemeTextView \"PAID\"\n          tvMiddleDetail ThemeTextView \"\"\n          tvRightDetail ThemeTextView \"-$124.30\"", completed);
        }

        [Fact]
        public void CancellingInsideTheCancellationPeriodChargesTheFeeAndReopeningBooksItAgain()
        {
            // Command 12 confirms the cancel, screen 13 shows the late-cancellation warning, and
            // command 14 accepts it. Commands 16 and 17 reopen the appointment, and screen 18
            // captures it.
            var run = Run("item lsvAppointments 5", "screen", "tap btnCancel", "dialog Yes", "screen", "dialog Yes", "screen",
                "press Reopen appointment", "dialog Confirm", "screen");
            Assert.Contains("-- dialog: Late cancellation", Screen(run, 13));
            Assert.Contains("The client may be charged $15.00.", Screen(run, 13));
            var cancelled = Screen(run, 15);
            Assert.Contains("tvPageStatus ThemeTextView \"Cancelled\"", cancelled);
            Assert.Contains("tvRightDetail ThemeTextView \"$39.55\"", cancelled);
            // The PAID row's -$15.00 is the same fee the warning named at screen 13.
            Assert.Contains("tvLeftDetail ThemeTextView \"PAID\"\n          tvMiddleDetail ThemeTextView \"\"\n          tvRightDetail ThemeTextView \"-$15.00\"", cancelled);
            var reopened = Screen(run, 18);
            // A reopened appointment carries no status label, and its complete button is back.
            Assert.DoesNotContain("tvPageStatus", reopened);
            Assert.Contains("btnComplete LoadingButton \"complete\"", reopened);
        }

        [Fact]
        public void AddingAnAddOnAddsItsPriceToTheTotal()
        {
            // Commands 11 to 14 open add-ons from the menu, add one, finish, and confirm. Screen
            // 13 is the update dialog raised by finishing.
            var run = Run("item lsvAppointments 3", "screen", "press Change add-ons", "tap btnAdd", "tap btnDone", "dialog Confirm", "screen");
            Assert.Contains("-- dialog: Update appointment", Screen(run, 13));
            var updated = Screen(run, 15);
            Assert.Contains("tvServiceName ThemeTextView \"Hand Massage\"", updated);
            Assert.Contains("tvLeftDetail ThemeTextView \"TOTAL\"\n          tvMiddleDetail ThemeTextView \"\"\n          tvRightDetail ThemeTextView \"$146.90\"", updated);
        }

        [Fact]
        public void RejectingARequestKeepsItsTotals()
        {
            // Tab index 1 lists requests. Commands 12 to 14 reject the first one and answer both
            // dialogs, and screen 15 captures the result.
            var run = Run("item tlControlTabs 1", "item lsvAppointments 0", "screen", "tap btnReject", "dialog yes", "dialog OK", "screen");
            var rejected = Screen(run, 15);
            Assert.Contains("tvPageStatus ThemeTextView \"Cancelled\"", rejected);
            Assert.Contains("tvLeftDetail ThemeTextView \"TOTAL\"\n          tvMiddleDetail ThemeTextView \"\"\n          tvRightDetail ThemeTextView \"$96.05\"", rejected);
        }

        [Fact]
        public void TheRequestsCouponIsRemovedAndAppliedAgain()
        {
            // The whole discount row is kept in one string so that the same row is checked before
            // removal and after re-applying.
            var discount = "tvLeftDetail ThemeTextView \"Discount\"\n          tvMiddleDetail ThemeTextView \"\"\n          tvRightDetail ThemeTextView \"-$10.00\"";
            // Screen 11 captures the request, the first press (12) removes the code, and the
            // second press (13) applies it again.
            var run = Run("item tlControlTabs 1", "item lsvAppointments 0", "screen", "press GLOW10", "press GLOW10");
            Assert.Contains(discount, Screen(run, 11));
            Assert.Contains("-- toast: Discount code removed.", Screen(run, 12));
            // After removal no Discount label may remain anywhere on the screen, not only the
            // -$10.00 amount.
            Assert.DoesNotContain("\"Discount\"", Screen(run, 12));
            Assert.Contains("-- toast: Discount code GLOW10 applied.", Screen(run, 13));
            Assert.Contains(discount, Screen(run, 13));
        }

        [Fact]
        public void MarkingANoShowCancelsTheAppointment()
        {
            // Row 4 is marked as a no-show (commands 11 and 12), and screen 13 captures the
            // status.
            var run = Run("item lsvAppointments 4", "screen", "tap btnNoShow", "dialog Yes", "screen");
            Assert.Contains("tvPageStatus ThemeTextView \"Cancelled - No-show\"", Screen(run, 13));
        }

        [Fact]
        public void CompletingAsLateSaysSo()
        {
            // Completing late goes through the same paid-elsewhere and cash dialogs as a normal
            // completion. The toast is on screen 13 and the status on the capture at screen 14.
            var run = Run("item lsvAppointments 3", "screen", "tap btnLate", "dialog Client paid elsewhere", "dialog Cash", "screen");
            Assert.Contains("-- toast: Appointment completed as late.", Screen(run, 13));
            Assert.Contains("tvPageStatus ThemeTextView \"Completed\"", Screen(run, 14));
        }
    }
}
