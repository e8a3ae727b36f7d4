using System.Linq;
using TelleLio.Tests;
using Xunit;

namespace TelleLio.AndroidAdmin.Tests
{
    /// <summary>
    /// The admin app's jobs beyond the schedule, run from the app's start on the device: a class, an in-app
    /// consultation, a client's forms, a special request, the calendar sync from the settings, the activity
    /// history and the push notifications.
    /// </summary>
    public class AdminJobsFlowTests : DeviceFlow
    {
        public AdminJobsFlowTests() : base("admin") { }

        // Commands 1 to 8; the schedule has loaded by the screen after command 8.
        static string[] SignIn(string pUser, string pPassword) =>
            new[] { "type txtCompany 1", "type txtLogin " + pUser, "type txtPassword " + pPassword, "tap btnMain", "dialog No", "screen", "screen", "screen" };

        /// <summary>
        /// Puts the sign-in first. With eight sign-in commands, pCommands[0] becomes command 9 and
        /// pCommands[k] becomes command 9 + k, which is how every Screen index below is counted.
        /// </summary>
        static string[] Run(string pUser, string pPassword, params string[] pCommands) => SignIn(pUser, pPassword).Concat(pCommands).ToArray();

        [Fact]
        public void TodaysClassOpensFromTheScheduleAndIsCompletedWithALateAndANoShow()
        {
            // Commands 9 to 16 open the class from the second schedule row, mark participant 2
            // late and participant 3 no-show, complete the class, confirm and go back.
            var run = Device(Run("owner", "owner123", "item lsvAppointments 1", "item lvParticipants 2", "dialog Late",
                "item lvParticipants 3", "dialog No-show", "tap mBtnComplete", "dialog Confirm", "back"));
            Assert.Contains("tv_apptService ThemeTextView \"Morning Yoga\"", Screen(run, 8));
            Assert.Contains("tv_classParticipants ThemeTextView \"3/8\"", Screen(run, 8));
            var detail = Screen(run, 9);
            Assert.Contains("== ClassDetailActivity", detail);
            Assert.Contains("tvParticipantName ThemeTextView \"Grace Wong\"", detail);
            // Screen 13 follows the no-show dialog, so both marks show at once. Each participant
            // is checked by the tint printed just before its photo and name.
            Assert.Matches("tint=#1aff9800\\s+ivPhoto ImageView\\s+tvParticipantName ThemeTextView \"Clara Moss\"", Screen(run, 13));
            Assert.Matches("tint=#1aef5350\\s+ivPhoto ImageView\\s+tvParticipantName ThemeTextView \"Emma Roy\"", Screen(run, 13));
            // Screen 14 is the dialog that tapping complete opens, and it sums up the marks.
            Assert.Contains("1 late , 1 no-show", Screen(run, 14));
            Assert.Contains("mTVClassStatus ThemeTextView \"Completed\"", Screen(run, 15));
            Assert.Contains("-- toast: Class completed", Screen(run, 15));
            // Back on the schedule at screen 16, the class row shows the completed icon ahead of
            // the row's "Uptown" text.
            Assert.Matches("cv_completedIconParent CardView\\s+iv_completedIcon ImageView\\s+tv_apptCustomerName ThemeTextView \"Uptown\"", Screen(run, 16));
        }

        [Fact]
        public void ConsultationOpensFromTheConsultationsTab_AndAPhotoOpensItsPreview()
        {
            // Commands 9 to 11 pick the third tab, its first row, then the first photo of its
            // stack. Screen 10 is the consultation and screen 11 the preview.
            var run = Device(Run("owner", "owner123", "item tlControlTabs 2", "item lsvAppointments 0", "item layout_appConsult_photoStack 0"));
            var consult = Screen(run, 10);
            Assert.Contains("== AppConsultContainerActivity", consult);
            Assert.Contains("appConsult_service ThemeTextView \"Classic Facial\"", consult);
            Assert.DoesNotContain("-- app error", consult);
            Assert.Matches("vpPreview ViewPager\\s+ivImage ImageView", Screen(run, 11));
        }

        [Fact]
        public void ClientsFormsOpenDownloadAsPdfAndAnAssignedFormGetsAReminder()
        {
            // From Clara's row (9), the forms link opens the list (10). Option 1 opens the answers
            // (11), and after going back option 2 saves a PDF (13). Assigning a form by email ends
            // in the success dialog (18), its OK shows the list again (19), and option 1 now sends
            // a reminder (20).
            var run = Device(Run("owner", "owner123", "item lsvAppointments 3", "tap tvForms", "item spnOptions 1", "back", "item spnOptions 2",
                "tap btnAssign", "item layout_list_listview 1", "tap layout_list_done_button", "tap cbEmail", "tap btnSend", "dialog OK", "item spnOptions 1"));
            Assert.Contains("tvForms ThemeTextView \"1 Forms\"", Screen(run, 9));
            Assert.Contains("== FormListActivity", Screen(run, 10));
            Assert.Contains("-- web: https://forms.maplestreetspa.example/answers/820", Screen(run, 11));
            // The web line must carry no "(headers:" part.
            Assert.DoesNotContain("(headers:", Screen(run, 11));
            Assert.Contains("-- toast: Saved PDF", Screen(run, 13));
            Assert.Contains("You've successfully assigned form(s)!", Screen(run, 18));
            var forms = Screen(run, 19);
            Assert.Contains("tvSection ThemeTextView \"Incomplete forms\"", forms);
            Assert.Contains("tvItemTitle ThemeTextView \"Massage Consent\"", forms);
            Assert.Contains("-- toast: A reminder was sent to clara@mail.example.", Screen(run, 20));
        }

        [Fact]
        public void SpecialRequestWithPhotosOpensFromTheAppointmentAndAPhotoOpensItsPreview()
        {
            // Screen 10 is the request before any photo is tapped, so no preview may show yet.
            // Screen 11 follows the tap on the first photo.
            var run = Device(Run("owner", "owner123", "item lsvAppointments 3", "tap llSpecialRequest", "item layout_special_photos_linearlayout 0"));
            var request = Screen(run, 10);
            Assert.Contains("== SpecialRequestActivity", request);
            Assert.Contains("layout_special_message ThemeTextView \"Sensitive skin\"", request);
            Assert.DoesNotContain("vpPreview", request);
            Assert.Contains("vpPreview ViewPager", Screen(run, 11));
        }

        [Fact]
        public void SyncFromTheSettingsWritesTheStaffsAppointmentsToThePhoneCalendar()
        {
            // Signs in as anna, not the owner. Command 9 opens the settings from the drawer, 10
            // allows the sync, 11 syncs and 12 prints the phone calendar.
            var run = Device(Run("anna", "anna123", "item left_drawer 0", "tap cbAllowApptSync", "tap btnApptSync", "calendar"));
            Assert.Contains("tvLastAppSync ThemeTextView \"Last synced on", Screen(run, 11));
            var calendar = Screen(run, 12);
            Assert.Contains("-- calendar: 2 events", calendar);
            Assert.Contains("Classic Facial - Clara Moss (Downtown)", calendar);
        }

        [Fact]
        public void HistoryOpensACompletedAppointmentAndAConsultation()
        {
            // Completes Clara's appointment paid in cash (9 to 12) and goes back. It then opens
            // the history from the drawer (14) and presses two of its entries, going back between
            // them (15 to 17).
            var run = Device(Run("owner", "owner123", "item lsvAppointments 3", "tap btnComplete", "dialog Client paid elsewhere", "dialog Cash",
                "back", "item left_drawer 1", "press Appointment completed", "back", "press In-app consultation submitted"));
            var history = Screen(run, 14);
            Assert.Contains("tvContent ThemeTextView \"Appointment completed by Olivia Grant\"", history);
            Assert.Contains("tvContent ThemeTextView \"In-app consultation submitted for Classic Facial\"", history);
            var completed = Screen(run, 15);
            Assert.Contains("== AppointmentDetailActivity", completed);
            Assert.DoesNotContain("This consultation no longer exists.", completed);
            Assert.Contains("== AppConsultContainerActivity", Screen(run, 17));
        }

        [Fact]
        public void ConsultationAndChatNotificationsOpenTheirScreensAndANewTokenIsSent()
        {
            // Sends two pushes, each followed by opening the notification it posted (10 and 13).
            // The chat push's appointment must open on its chat without the client detail block.
            // The last command asks for a new token.
            var run = Device(Run("anna", "anna123", "push notificationType=7 subject=Consultation body=New_photos consultId=700 companyId=1",
                "notification 0", "back", "push notificationType=12 subject=Clara_Moss body=Hello appointmentId=500 companyId=1", "notification 1", "token"));
            Assert.Contains("== AppConsultContainerActivity", Screen(run, 10));
            var chat = Screen(run, 13);
            Assert.Contains("== AppointmentDetailActivity", chat);
            Assert.Contains("lvChatMessages ListView", chat);
            Assert.DoesNotContain("llClientDetail", chat);
            // Splits the output directly rather than through Screen, which drops the lines before
            // the first "== " line. This keeps the log lines where the device-id update sent after
            // the token command (14) is looked for.
            Assert.Contains("UpdateDeviceId", ("\n" + run).Split("\n> ")[14]);
            Assert.Contains("\"UserName\":\"anna\"", ("\n" + run).Split("\n> ")[14]);
        }
    }
}
