/*
 * Runs whole booking tasks in the customer app on the device, often several runs in one test, and
 * checks the screen printed after each step. Run hides the command counting. The first call in a
 * test signs in, and later calls start the app with two looks, since the login stays saved. Every
 * step gets a look after it, so the list returned holds one screen per step, in step order. A test
 * books first and opens what it booked in a later run, so RowOf finds the appointment in the list
 * by its text. Dates are built from Today in the invariant culture so they match the app's English
 * text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TelleLio.Tests;
using Xunit;

namespace TelleLio.AndroidNS.Tests
{
    /// <summary>
    /// The booking wizard's payment, reschedule, added services and add-ons, cancellation fee and in-app consultation,
    /// each run from the customer app's start on the device against the booking server stand-in.
    /// </summary>
    public class BookingFlowTests : DeviceFlow
    {
        static readonly string[] SignIn = { "tap btnLandingLogin", "type txtCompany 1", "type txtLogin clara", "type txtPassword clara123", "tap btnLogin",
            "screen", "screen", "screen", "screen" };

        // Classic Facial with Anna tomorrow: the review page.
        static readonly string[] BookFacial = { "tap tabAppointments", "tap btnBookAppointment", "item lvCategories 0", "item lvItems 1",
            "item lvAWStaffSelector 2", "tap ivNextDay" };

        /// <summary>
        /// The weekday, month and day with no year, as the appointment list rows print them.
        /// </summary>
        static readonly string Tomorrow = Today.AddDays(1).ToString("dddd, MMMM d", CultureInfo.InvariantCulture);

        public BookingFlowTests() : base("customer") { }

        /// <summary>
        /// This is set per instance, and xUnit makes a new instance for each test, so each test's
        /// first Run signs in.
        /// </summary>
        bool mSignedIn;

        /// <summary>
        /// Starts the app (signing in on the first start; later starts keep the saved login) and runs the steps, each
        /// followed by a look at the screen; returns the screen after each step.
        /// </summary>
        List<string> Run(IEnumerable<string> steps, params string[] more)
        {
            var start = mSignedIn ? new[] { "screen", "screen" } : SignIn;
            mSignedIn = true;
            var all = steps.Concat(more).ToArray();
            // With the nine sign-in commands, step i is command 9 + 2i and its look the next one,
            // so Screen(output, 9 + 2i + 2) is the print after that look; step 0 maps to index 11.
            var output = Device(start.Concat(all.SelectMany(c => new[] { c, "screen" })).ToArray());
            return Enumerable.Range(0, all.Length).Select(i => Screen(output, start.Length + 2 * i + 2)).ToList();
        }

        /// <summary>The index of the appointments list row that shows pText.</summary>
        static int RowOf(string pScreen, string pText)
        {
            // Each list row prints on a line starting with eight spaces and "[", so splitting
            // there and skipping the text before the first row leaves the rows in order; text
            // found in no row gives -1.
            var rows = pScreen.Split("\n        [").Skip(1).ToList();
            return rows.FindIndex(x => x.Contains(pText));
        }

        [Fact]
        public void BookAndPayRefusesAnExpiredCardThenRecordsTheCardPaymentOnTheAppointment()
        {
            var screens = Run(BookFacial, "item lvTimes 2", "item lvAppointmentPricing 2", "item lv_paymentmethods 1", "tap btnBookAndPay",
                "dialog Yes", "dialog OK", "item lvAppointmentPricing 2", "item lv_paymentmethods 0", "tap btn_promoCode", "type et_code GLOW10",
                "tap btn_redeem", "tap btnBookAndPay", "dialog Yes", "tap btnResultDone");
            // Step 6, the time choice, reaches the page before booking, which for this service
            // asks for payment.
            var review = screens[6];
            Assert.Contains("tt_leftData ThemeTextView \"PAYMENT\"", review);
            Assert.Contains("btnBookAndPay LoadingButton \"Book and pay\"", review);
            // Step 9 taps Book and pay with payment row 1, and after Yes, step 10 shows that card
            // refused as expired.
            Assert.Contains("A payment of $107.35 is needed to book this appointment.", screens[9]);
            Assert.Contains("Classic Facial - Your card was declined: it has expired.", screens[10]);
            // With GLOW10 ($10 off) the prompt asks for the new total.
            Assert.Contains("A payment of $96.05 is needed to book this appointment.", screens[17]);
            // Step 18 confirms with payment row 0 and the code applied; the prompt fell from
            // $107.35 to $96.05, which is $11.30 less.
            Assert.Contains("Your appointment is booked.", screens[18]);

            var home = screens[19];
            // The booking was for 10:00 tomorrow at Downtown, so that row is the new appointment.
            var row = RowOf(home, Tomorrow + " 10:00 AM - Downtown");
            // The last screen returned is the appointment page opened from that row.
            var detail = Run(new[] { "tap tabAppointments", "item lvAppointments " + row }).Last();
            Assert.Contains("tvWhenDetail ThemeTextView \"" + Today.AddDays(1).ToString("dddd, MMMM d, yyyy", CultureInfo.InvariantCulture) + " 10:00 AM\"", detail);
            // The full payment shows as a credit that brings the balance to zero, and the card
            // used is named on its own row.
            Assert.Contains("tt_leftData ThemeTextView \"PAID\"\n            tt_midData ThemeTextView \"\"\n            tt_rightData ThemeTextView \"-$96.05\"", detail);
            Assert.Contains("tt_leftData ThemeTextView \"BALANCE\"\n            tt_midData ThemeTextView \"\"\n            tt_rightData ThemeTextView \"$0.00\"", detail);
            Assert.Contains("tt_midData ThemeTextView \"Visa •••• 4242\"", detail);
        }

        [Fact]
        public void RescheduleOpensTheWizardWithTheServiceAndStoresTheNewTime()
        {
            // This books the facial at 10:00 tomorrow with btnBook, and the next run opens it from
            // the list.
            var booked = Run(BookFacial, "item lvTimes 2", "tap btnBook", "tap btnResultDone").Last();
            var row = RowOf(booked, Tomorrow + " 10:00 AM - Downtown");
            var screens = Run(new[] { "tap tabAppointments", "item lvAppointments " + row, "tap btnReschedule", "item lvAWStaffSelector 2",
                "tap ivNextDay", "item lvTimes 6", "tap btnReschedule", "tap btnResultDone", "back", "tap tabAppointments" });
            // Reschedule keeps the service, so the wizard opens at the staff choice.
            Assert.Contains("tv_toolbar_title ThemeTextView \"Choose a staff member\"", screens[2]);
            // Time row 6 on the next day is 1:30 PM, shown at step 5 before the request is sent.
            Assert.Contains("tvWhenDetail ThemeTextView \"" + Today.AddDays(1).ToString("dddd, MMMM d, yyyy", CultureInfo.InvariantCulture) + " 1:30 PM\"", screens[5]);
            Assert.Contains("Your reschedule request has been sent.", screens[6]);
            // Back from the result page, the appointments tab lists only the new time.
            Assert.Contains(Tomorrow + " 1:30 PM - Downtown", screens[9]);
            Assert.DoesNotContain(Tomorrow + " 10:00 AM - Downtown", screens[9]);
        }

        [Fact]
        public void AddServiceAndAddOnsJoinTheReviewAndItsPrice()
        {
            var screens = Run(new[] { "tap tabAppointments", "tap btnBookAppointment", "item lvCategories 1", "item lvItems 0", "item lvAWLocations 0",
                "item lvAWStaffSelector 3", "tap ivNextDay", "item lvTimes 3", "press Choose add-ons", "item lvAddOns 0", "tap btnDone",
                "tap btnAddService", "item lvCategories 0", "item lvItems 1", "item lvAWStaffSelector 2", "tap ivNextDay", "item lvTimes 0" });
            // Step 7, the time choice, offers add-ons on the page before booking.
            Assert.Contains("TextView \"+ Choose add-ons\"", screens[7]);
            Assert.Contains("tvServicePhoto ThemeTextView \"Aromatherapy\"", screens[10]);
            // After add-on row 0 and Done, step 10 lists the add-on and a price of $150.00.
            Assert.Contains("tt_rightData ThemeTextView \"$150.00\"", screens[10]);
            var review = screens.Last();
            Assert.Contains("llDividerTitle ThemeTextView \"Deep Tissue Massage\"", review);
            Assert.Contains("llDividerTitle ThemeTextView \"Classic Facial\"", review);
            // The second service joins the same booking, and the subtotal covers both services.
            Assert.Contains("tt_leftData ThemeTextView \"Subtotal\"\n            tt_midData ThemeTextView \"\"\n            tt_rightData ThemeTextView \"$245.00\"", review);
        }

        [Fact]
        public void CancellingWithAFeeChargesItAndCancels()
        {
            // Brow Shaping charges its fee for a cancellation within 24 hours: tomorrow at 9:00 is further away, today is not.
            string[] BookBrows(params string[] pDay) => new[] { "tap tabAppointments", "tap btnBookAppointment", "item lvCategories 0", "item lvItems 0",
                "item lvAWLocations 0", "item lvAWStaffSelector 2" }.Concat(pDay).Concat(new[] { "item lvTimes 0", "tap cbAgreeToPolicy",
                "script validation true", "tap btnBook", "script submitted", "tap btnResultDone" }).ToArray();
            // BookBrows with "tap ivNextDay" books tomorrow, and with no argument the day stays
            // today. Its script steps have the embedded form report itself valid and then
            // submitted, which this service needs before it can be booked.
            var booked = Run(BookBrows("tap ivNextDay")).Last();
            var later = Run(new[] { "tap tabAppointments", "item lvAppointments " + RowOf(booked, Tomorrow + " 9:00 AM - Downtown"), "tap btnCancel" });
            // The booking for tomorrow gets a plain confirm with no fee, and the dialog is left
            // unanswered.
            Assert.Contains("-- dialog: Cancel\n   Cancel this appointment?", later[2]);

            booked = Run(BookBrows()).Last();
            // Today's booking is found by its service name rather than by a time.
            var row = RowOf(booked, "Brow Shaping");
            var screens = Run(new[] { "tap tabAppointments", "item lvAppointments " + row, "tap btnCancel", "dialog OK" });
            // Cancelling within 24 hours asks for the $15.00 fee; OK pays it, and the appointment
            // shows as cancelled with the fee charged.
            Assert.Contains("A payment of $15.00 is needed", screens[2]);
            Assert.Contains("tvPageStatus ThemeTextView \"Cancelled\"", screens[3]);
            Assert.Contains("tt_rightData ThemeTextView \"-$15.00\"", screens[3]);
        }

        [Fact]
        public void AServiceThatRequiresAConsultationOpensTheConsultationWizardWhichSendsItWithItsPhoto()
        {
            var screens = Run(new[] { "tap tabAppointments", "tap btnBookAppointment", "item lvCategories 1", "item lvItems 1",
                "dialog Request a consultation", "item lvAWStaffSelector 2", "item llPhotosStack 0", "dialog Choose from library", "tap btnBook" });
            // Item row 1 of category 1 brings the consultation dialog at step 3, and answering it
            // opens the staff choice instead of times.
            Assert.Contains("-- dialog: Sports Massage\n   This service needs a consultation in the app before it can be booked.", screens[3]);
            Assert.Contains("tv_toolbar_title ThemeTextView \"Choose a staff member\"", screens[4]);
            var consult = screens[5];
            Assert.Contains("tv_toolbar_title ThemeTextView \"Consultation\"", consult);
            Assert.Contains("tvService ThemeTextView \"Sports Massage\"", consult);
            Assert.Contains("tvInstructions ThemeTextView \"Send us a photo of the area that needs work.\"", consult);
            // Submit stays disabled until a photo is picked; the trailing "\n" at step 7 checks
            // that no "(disabled)" follows the button text.
            Assert.Contains("btnBook LoadingButton \"Submit\" (disabled)", consult);
            Assert.Contains("btnBook LoadingButton \"Submit\"\n", screens[7]);
            Assert.Contains("tvResultTitle ThemeTextView \"Consultation submitted\"", screens[8]);

            // A later start lists the consultation on home as row 1, and tapping it reopens the
            // consultation page.
            var home = Run(new[] { "screen", "item homeAppointments 1" });
            Assert.Contains("tvRowText ThemeTextView \"In-App Consultation: Sports Massage\"", home[0]);
            Assert.Contains("== AppConsultContainerActivity", home[1]);
            Assert.Contains("tvLocation ThemeTextView \"at Downtown", home[1]);
            // The consultation waits for the business's approval, so it cannot be booked yet.
            Assert.Contains("btnBook LoadingButton \"Submit\" (disabled)", home[1]);
        }
    }
}
