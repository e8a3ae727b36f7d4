/*
 * Drives the customer app's forms, vehicle status, pushes and activation through the device
 * program, each test starting from the same sign-in script. Run appends each step with two
 * "screen" looks, runs the whole script once through Device, and splits the output into one screen
 * per command count, index 0 being before any command. After then picks the screen that follows a
 * step's two looks, and Reply cuts out one command's raw reply so that its complaints can be
 * checked.
 */
using System;
using System.Linq;
using TelleLio.Tests;
using Xunit;

namespace TelleLio.AndroidNS.Tests
{
    /// <summary>
    /// The customer app's forms (the app's own form wizard and summary, a booking's embedded web form, aftercare),
    /// vehicle status and push landing pages, run on the device as a user does from the app's start.
    /// </summary>
    public class FormsFlowTests : DeviceFlow
    {
        static readonly string[] SignIn = { "tap btnLandingLogin", "type txtCompany 1", "type txtLogin clara", "type txtPassword clara123", "tap btnLogin",
            "screen", "screen", "screen", "screen" };

        public FormsFlowTests() : base("customer") { }

        /// <summary>Runs the commands after signing in; each step is followed by two looks, which give its data time to come.</summary>
        string[] Run(out string[] commands, out string output, params string[] steps)
        {
            // The sign-in takes indices 0 to 8, so the first step lands at index 9 and its looks
            // at 10 and 11.
            commands = SignIn.Concat(steps.SelectMany(c => new[] { c, "screen", "screen" })).ToArray();
            var text = Device(commands);
            output = text;
            // There are commands.Length + 1 screens because screen n is the one after n commands,
            // so screen 0 is the start.
            return Enumerable.Range(0, commands.Length + 1).Select(n => Screen(text, n)).ToArray();
        }

        /// <summary>What the device printed for the last run of the command, its complaints (lines "! ...") included.</summary>
        static string Reply(string output, string command)
        {
            // The command must be in the output; the last run is taken when a command repeats.
            var start = output.LastIndexOf("\n> " + command + "\n", StringComparison.Ordinal);
            // Searching from start + 1 skips the match's own leading "\n> "; with no later
            // command, the reply runs to the end of the output.
            var end = output.IndexOf("\n> ", start + 1, StringComparison.Ordinal);
            return output.Substring(start, (end < 0 ? output.Length : end) - start);
        }

        /// <summary>The screen once the step and its two looks are done.</summary>
        static string After(string[] screens, string[] commands, string step) => screens[Array.LastIndexOf(commands, step) + 3];

        [Fact]
        public void FormWizardRefusesAMissingRequiredAnswerThenSubmitsAndTheSummaryShowsTheAnswers()
        {
            // The summary's answers are text views without ids: the device's press finds them by their text.
            var screens = Run(out var commands, out var output, "tap ivMenuLogo", "item lvMainMenu 5", "press New Client Intake",
                "write allergies = Nuts", "tap btnNext", "press Online", "tap btnSubmit", "press New Client", "press Nuts",
                "tap btnSummaryEdit");
            // Before the required allergies answer is written the wizard offers no Submit, and
            // writing it brings the button in.
            var wizard = After(screens, commands, "press New Client Intake");
            Assert.Contains("== FormWizardActivity", wizard);
            Assert.DoesNotContain("btnSubmit", wizard);
            Assert.Contains("btnSubmit LoadingButton \"Submit\"", After(screens, commands, "write allergies = Nuts"));
            // The next page lists the three choices with none checked.
            Assert.Contains("RadioButton \"A friend\" [ ]\n      RadioButton \"Online\" [ ]\n      RadioButton \"Walking by\" [ ]", After(screens, commands, "tap btnNext"));
            Assert.Contains("RadioButton \"Online\" [x]", After(screens, commands, "press Online"));
            var summary = After(screens, commands, "press New Client");
            Assert.Contains("== FormSummaryActivity", summary);
            // The summary's "Nuts" answer must be found by its text, so the press gives no "! no
            // view" complaint.
            Assert.DoesNotContain("! no view", Reply(output, "press Nuts"));
            var edit = After(screens, commands, "tap btnSummaryEdit");
            Assert.Contains("== FormWizardActivity", edit);
            Assert.Contains("\"Nuts\"", edit);
        }

        [Fact]
        public void BookingAServiceThatNeedsAFormEmbedsItInTheReviewAndBooksOnceItIsSubmitted()
        {
            var screens = Run(out var commands, out _, "tap tabAppointments", "tap btnBookAppointment", "item lvCategories 0", "item lvItems 0",
                "item lvAWLocations 0", "item lvAWStaffSelector 2", "tap ivNextDay", "item lvTimes 2", "tap cbAgreeToPolicy", "script resize 612.5",
                "script validation true", "tap btnBook", "script submitted");
            // Picking a time opens the review for the service chosen earlier.
            Assert.Contains("tvWhatDetail ThemeTextView \"Brow Shaping\"", After(screens, commands, "item lvTimes 2"));
            // The form's page load is heard without an error.
            Assert.DoesNotContain("-- app error", string.Concat(screens));
            // With the cancellation policy agreed to, the form still holds the booking until its page reports it valid.
            var review = After(screens, commands, "tap cbAgreeToPolicy");
            // "-- web:" shows the embedded form's page is loaded in the review.
            Assert.Contains("-- web:", review);
            Assert.Contains("btnBook LoadingButton \"Book\" (disabled)", review);
            // The form's page reports its height in CSS pixels, which may be fractional.
            Assert.Contains("btnBook LoadingButton \"Book\" (disabled)", After(screens, commands, "script resize 612.5"));
            // The trailing newline makes sure no " (disabled)" follows the label, so the button is
            // now enabled.
            Assert.Contains("btnBook LoadingButton \"Book\"\n", After(screens, commands, "script validation true"));
            Assert.Contains("tvResultMessage ThemeTextView \"Your appointment is booked.\"", After(screens, commands, "script submitted"));
        }

        [Fact]
        public void ACompletedAppointmentOpensItsAftercare()
        {
            // A completed Brow Shaping is opened from the main menu and its aftercare button
            // tapped.
            var screens = Run(out var commands, out _, "tap ivMenuLogo", "item lvMainMenu 8", "press Brow Shaping", "tap btnAftercare");
            var aftercare = After(screens, commands, "tap btnAftercare");
            Assert.Contains("== AftercareActivity", aftercare);
            Assert.Contains("tvTitle ThemeTextView \"After your brow shaping\"", aftercare);
            Assert.Contains("tvContent ThemeTextView \"Keep makeup and sun off your brows for 24 hours.\"", aftercare);
        }

        [Fact]
        public void TheVehicleStatusCardOpensItsPageAndItsSurvey()
        {
            var screens = Run(out var commands, out _, "tap btnViewDetail", "script goToSurvey https://survey.example/ro/4512");
            // SignIn.Length picks the screen right after sign-in, before any step, where the
            // status card is shown.
            var home = screens[SignIn.Length];
            Assert.Contains("tvStatusDescription ThemeTextView \"Repair in progress\"", home);
            Assert.Contains("tvRONumber ThemeTextView \"RO # 4512\"", home);
            Assert.Contains("== VehicleStatusActivity", After(screens, commands, "tap btnViewDetail"));
            var survey = After(screens, commands, "script goToSurvey https://survey.example/ro/4512");
            Assert.Contains("== AuthWebviewActivity", survey);
            Assert.Contains("-- web: https://survey.example/ro/4512", survey);
            // The survey page is opened with no headers printed for its request.
            Assert.DoesNotContain("(headers:", survey);
        }

        [Fact]
        public void TappedPushesOpenTheirScreensAndANewTokenIsSent()
        {
            // Each push is followed by a tap on its notification (numbered from 0 in the order
            // sent) and a look; "token" comes last.
            var commands = SignIn.Concat(new[] { "push notificationType=2 appointmentId=505 subject=Booked body=See_you_tomorrow", "notification 0",
                "screen", "push notificationType=6 packageId=900 subject=Package body=Expires_soon", "notification 1", "screen",
                "push landingPage=1 subject=New_photos body=Have_a_look", "notification 2", "screen", "token" }).ToArray();
            var output = Device(commands);
            // Screen at the tap's index + 2 is the one after the tap and its look; for example,
            // "notification 0" sits at index 10, so screen 12 is used.
            Assert.Contains("tvWhatDetail ThemeTextView \"Deep Tissue Massage\"", Screen(output, Array.IndexOf(commands, "notification 0") + 2));
            var package = Screen(output, Array.IndexOf(commands, "notification 1") + 2);
            Assert.Contains("== PackageDetailActivity", package);
            Assert.Contains("tv_packageName ThemeTextView \"Facial Five Pack\"", package);
            var posts = Screen(output, Array.IndexOf(commands, "notification 2") + 2);
            Assert.Contains("== PostListContainerActivity", posts);
            Assert.Contains("titleLbl ThemeTextView \"Our new treatment room\"", posts);
            // Only output after the "> token" command is searched, so an UpdateDeviceId sent
            // earlier, such as during sign-in, does not count.
            Assert.Contains("UpdateDeviceId", output.Substring(output.LastIndexOf("> token", StringComparison.Ordinal)));
        }

        [Fact]
        public void AnSmsWithTheAppsNameFillsTheActivationCode()
        {
            // Registration runs without the sign-in script; the SMS carries the app's name and the
            // code the activation screen waits for.
            var commands = new[] { "tap btnLandingRegister", "type txtCompany 1", "type txtFirstName Nora", "type txtLastName Hale",
                "type txtPhoneNumber 6475550299", "type txtEmailAddress nora@mail.example", "type txtPassword Nora1234!",
                "type txtConfirmPassword Nora1234!", "tap chkTerms", "tap btnRegister", "screen", "sms 5550100 Your TelleLio code is 2468", "screen" };
            var output = Device(commands);
            // With 13 commands, screen 11 comes after registration and its look and before the
            // SMS, so activation is still showing there.
            Assert.Contains("== ActivationActivity", Screen(output, commands.Length - 2));
            // The final screen, after the SMS and a look, shows the code was filled in and
            // accepted, leading to home.
            Assert.Contains("== HomeActivity", Screen(output, commands.Length));
        }
    }
}
