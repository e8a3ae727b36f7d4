using System.Linq;
using System.Text.RegularExpressions;
using TelleLio.Tests;
using Xunit;

namespace TelleLio.AndroidAdmin.Tests
{
    /// <summary>
    /// The two live hubs, with the admin app and the customer app on two devices against one booking server stand-in:
    /// the chat between staff and client, and the staff's schedule following a client's change.
    /// </summary>
    public class ChatFlowTests : DeviceFlow
    {
        public ChatFlowTests() : base("admin") { }

        static readonly string[] ClientSignIn = { "tap btnLandingLogin", "type txtCompany 1", "type txtLogin clara", "type txtPassword clara123",
            "tap btnLogin", "screen", "screen", "screen" };

        static string[] StaffSignIn(string pUser) => new[] { "type txtCompany 1", "type txtLogin " + pUser, "type txtPassword " + pUser + "123",
            "tap btnMain", "dialog No", "screen", "screen", "screen" };

        [Fact]
        public void AMessageSentFromOneAppIsReadInTheOther()
        {
            using var staff = StartDevice("admin");
            // Anna opens Clara's 9:00 (after today's 7:00 class) and its Chat tab: the history with its photo message and a compose box.
            staff.Run(StaffSignIn("anna").Concat(new[] { "item lsvAppointments 3", "screen", "item tlControlTabs 1", "screen" }).ToArray());
            var chat = Screen(staff.Output, 12);
            Assert.Contains("tvChatMessage ThemeTextView \"Hi Anna, my skin is a bit red since last week.\"", chat);
            Assert.Matches(new Regex("\"Photo of the spot\"\\s+ivChatPhoto ImageView"), chat);
            Assert.Contains("txtChatMessage EditText \"\" hint=\"Type a message\"", chat);

            using var client = StartDevice("customer");
            client.Run(ClientSignIn.Concat(new[] { "tap tabAppointments", "item lvAppointments 0", "screen", "item tlControlTabs 1",
                "type txtChatMessage Running ten minutes late", "tap btnChatSend" }).ToArray());
            var sent = Screen(client.Output, 14);
            Assert.Contains("tvChatMessage ThemeTextView \"Thanks Clara, we will use the gentle peel.\"", sent);
            Assert.Contains("tvChatMessage ThemeTextView \"Running ten minutes late\"", sent);

            // Delivered through the chat hub: no refresh on the staff's side.
            staff.Run("screen");
            Assert.Matches(new Regex("\"Clara Moss\"\\s+tvChatMessage ThemeTextView \"Running ten minutes late\""), Screen(staff.Output, 13));

            staff.Run("type txtChatMessage No problem, see you soon", "tap btnChatSend");
            client.Run("screen");
            Assert.Contains("tvChatMessage ThemeTextView \"No problem, see you soon\"", Screen(client.Output, 15));

            // A photo message opens each app's photo preview.
            client.Run("item lvChatMessages 1");
            Assert.Contains("== PreviewPhotoActivity", Screen(client.Output, 16));
            staff.Run("item lvChatMessages 1");
            Assert.Contains("== PreviewPhotoActivity", Screen(staff.Output, 16));
        }

        [Fact]
        public void AClientsCancellationChangesTheStaffsRequestRowWithoutARefresh()
        {
            var request = new Regex("tv_status ThemeTextView \"Request\"(\\s+\\S+ \\S+( \"[^\"]*\")?){5}\\s+tv_apptCustomerName ThemeTextView \"Clara Moss\"");
            using var staff = StartDevice("admin");
            staff.Run(StaffSignIn("owner").Concat(new[] { "item tlControlTabs 1", "screen", "screen" }).ToArray());
            Assert.Matches(request, Screen(staff.Output, 11));

            using var client = StartDevice("customer");
            client.Run(ClientSignIn.Concat(new[] { "item homeAppointments 2", "tap btnCancel", "dialog OK" }).ToArray());
            Assert.Contains("tvPageStatus ThemeTextView \"Cancelled\"", Screen(client.Output, 11));

            staff.Run("screen", "screen");
            var after = Screen(staff.Output, 13);
            Assert.Contains("tv_apptCustomerName ThemeTextView \"Clara Moss\"", after);
            Assert.DoesNotMatch(request, after);
        }
    }
}
