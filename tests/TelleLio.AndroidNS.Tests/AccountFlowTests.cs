/*
 * Runs the customer app on the device through whole account tasks and checks the screens it
 * prints. Device takes the commands in order and returns one text. Screen(output, n) picks the
 * print after the n-th command, so each index below counts every command before it, including the
 * six in SignIn, whose last is a look. One test reads the app's SQLite database after the run to
 * check what a tap stored. Another starts the app a second time to see what stayed saved.
 */
using System.IO;
using System.Linq;
using TelleLio.Tests;
using Xunit;

namespace TelleLio.AndroidNS.Tests
{
    /// <summary>
    /// The customer app's account jobs as a user runs them: register and activate, recover an account, add and link
    /// a business, the home location, the profile, the home carousels' pages and the past appointments.
    /// </summary>
    public class AccountFlowTests : DeviceFlow
    {
        static readonly string[] SignIn = { "tap btnLandingLogin", "type txtCompany 1", "type txtLogin clara", "type txtPassword clara123", "tap btnLogin", "screen" };

        public AccountFlowTests() : base("customer") { }

        /// <summary>The last screen printed that holds the text.</summary>
        static string Last(string output, string text) => ("\n" + output).Split("\n> ").Last(s => s.Contains(text));

        [Fact]
        public void RegisterOffersRecoveryForAKnownEmail_ThenActivatesANewAccount()
        {
            var output = Device("tap btnLandingRegister", "type txtFirstName Nora", "type txtLastName Field", "type txtEmailAddress clara@mail.example",
                "type txtPassword garden2026", "type txtConfirmPassword garden2026", "tap chkTerms", "tap llCountryCode", "item layout_list_listview 1",
                "type txtPhoneNumber 6475559876", "tap btnRegister",
                "type txtEmailAddress nora@mail.example", "tap btnRegister", "type etActivationCode 1111", "tap btnActivate", "dialog OK",
                "tap btnResendCode", "type etActivationCode 2468", "tap btnActivate", "screen");
            // Index 10 is the typed phone number: list row 1 set the country code to "CA 1" and
            // the digits are shown formatted.
            Assert.Contains("tvCountryCode ThemeTextView \"CA 1\"", Screen(output, 10));
            Assert.Contains("txtPhoneNumber EditText \"(647) 555-9876\"", Screen(output, 10));
            // The eleventh command registers with an email that is already taken, so the page
            // offers recovery instead of going on.
            Assert.Contains("tvRegisterErrorTitle ThemeTextView \"This email is already registered\"", Screen(output, 11));
            Assert.Contains("btnRecoverAccount LoadingButton", Screen(output, 11));
            // The second register, with a new email, reaches the activation page naming that
            // address; code 1111 is then refused at index 15, and the resend shows the Submitted
            // toast at 17.
            Assert.Contains("tvActivationTitle ThemeTextView \"Enter the code we sent to nora@mail.example\"", Screen(output, 13));
            Assert.Contains("The activation code is not valid.", Screen(output, 15));
            Assert.Contains("-- toast: Submitted", Screen(output, 17));
            // Last prefixes "\n" so the first chunk splits like the others, cuts the output at
            // each command echo "\n> " and takes the newest chunk holding the text, which finds
            // the home page without counting its index.
            Assert.Contains("loyaltyTVMessage TextView \"Welcome, Nora!\"", Last(output, "== HomeActivity"));
        }

        [Fact]
        public void RecoverAccountFromTheLogin_SetsTheNewPasswordClaraSignsInWith()
        {
            var output = Device("tap btnLandingLogin", "type txtCompany 1", "tap btnFgtPwd", "type etEmail clara@mail.example", "tap btnSendCode",
                "type etCode1 1", "type etCode2 3", "type etCode3 5", "type etCode4 7", "type etCode5 9", "type etCode6 0",
                "type etNewPassword spring2027", "type etConfirmPassword spring2027", "tap btnSave",
                "type txtCompany 1", "type txtLogin clara", "type txtPassword spring2027", "tap btnLogin", "screen");
            // Index 5 is the print right after Send code.
            Assert.Contains("tvSendRecoverDesc ThemeTextView \"Enter the code we sent to clara@mail.example\"", Screen(output, 5));
            // The sixth digit, the eleventh command, completes the code and the page shows the
            // account's user name; no dialog appears there or after the new password is confirmed.
            Assert.Contains("tvRecoveredUserName ThemeTextView \"clara\"", Screen(output, 11));
            Assert.DoesNotContain("-- dialog", Screen(output, 11) + Screen(output, 13));
            // Saving the new password, the fourteenth command, returns to the login page, and
            // signing in with it greets the user at index 19.
            Assert.Contains("== LoginActivity", Screen(output, 14));
            Assert.Contains("loyaltyTVMessage TextView \"Welcome, Clara!\"", Screen(output, 19));
        }

        [Fact]
        public void AddBusiness_RefusesAWrongIdAndPassword_ThenLinksClarasAccountThere()
        {
            var output = Device(SignIn.Concat(new[] { "press + Add business", "type etCompanyId 12a", "tap btnAdd", "dialog OK", "type etCompanyId 99", "tap btnAdd",
                "dialog OK", "type etCompanyId 2", "tap btnAdd",
                "type etPassword wrongpass1", "tap btnAdd", "dialog OK", "type etPassword birch123", "tap btnAdd", "screen" }).ToArray());
            // An id that is not a number is refused like an unknown one.
            Assert.Contains("No business was found with that ID.", Screen(output, 9));
            // Index 12 is the tap for id 99, which no business has.
            Assert.Contains("No business was found with that ID.", Screen(output, 12));
            // With id 2 the business is found, and the button turns to linking and asks for the
            // account's password at that business.
            Assert.Contains("btnAdd LoadingButton \"Link account\"", Screen(output, 15));
            Assert.Contains("The password for your account at this business is not correct.", Screen(output, 17));
            // The wrong password is refused at index 17; the right one links the account, and the
            // last look shows that business's home.
            Assert.Contains("tvHomeTitle ThemeTextView \"Birch Lane Salon\"", Screen(output, 21));
        }

        [Fact]
        public void HomeLocation_ListsTheBusinessLocations_AndARowTapSavesIt()
        {
            // After sign-in the app's background sync stores the user again, and the row tap saves the choice on a pool
            // thread: a few looks let the sync finish first, and two more give the save time before the device quits.
            var output = Device(SignIn.Concat(new[] { "screen", "screen", "screen", "tap ivMenuLogo", "press Account", "tap rlPreferenceItem",
                "tap tvPrefHomeLocation", "item lvLocations 1", "screen", "screen" }).ToArray());
            // The thirteenth command opens the home location list; the row tap, the fourteenth,
            // closes it.
            var list = Screen(output, 13);
            Assert.Contains("tv_title TextView \"Downtown\"", list);
            Assert.Contains("tv_title TextView \"Uptown\"", list);
            Assert.Contains("tv_address1 TextView \"400 Yonge Street, Toronto ON\"", list);
            Assert.DoesNotContain("lvLocations", Screen(output, 14));
            using var db = new SQLite.SQLiteConnection(Path.Combine(data, "Documents", "com.tellelio.app_DB"));
            // The database is read after the device quits: choosing the second row must have
            // stored location 11 for user 200.
            Assert.Equal(11L, db.ExecuteScalar<long>("SELECT HomeLocationId FROM APPUser WHERE UserId = ?", 200L));
        }

        [Fact]
        public void SavedProfile_SaysSo_AndTheAccountMenuShowsTheNewName()
        {
            var output = Device(SignIn.Concat(new[] { "tap ivMenuLogo", "press Account", "tap llProfileItem", "type etFirstName Clarice", "tap btnSave", "back" }).ToArray());
            // Saving is the eleventh command and shows the toast; going back shows the account
            // menu with the new full name.
            Assert.Contains("-- toast: Your profile has been updated.", Screen(output, 11));
            Assert.Contains("tvProfileTitle ThemeTextView \"Clarice Moss\"", Screen(output, 12));
            // The saved name is the stored user's: the next start greets her by it.
            Assert.Contains("loyaltyTVMessage TextView \"Welcome, Clarice!\"", Device("screen", "screen", "screen"));
        }

        [Fact]
        public void HomeCarouselCards_OpenThePostsOfTheirKind()
        {
            // Each card press is followed by back, so the cards at indexes 7, 9, 11 and 13 all
            // open from home, and row 0 of the last list opens the post read at 14.
            var output = Device(SignIn.Concat(new[] { "press Ten off a facial", "back", "press Our new treatment room", "back", "press Facial at home", "back",
                "press Keep your skin calm in the cold", "item lvPosts 0" }).ToArray());
            // The offer card's page shows its promo code.
            Assert.Contains("tvPromoCode TextView \"PROMO CODE: GLOW10\"", Screen(output, 7));
            Assert.Contains("list_server_photo LinearLayout", Screen(output, 9));
            Assert.Contains("lvPosts ListView", Screen(output, 11));
            Assert.Contains("tvHistoryTitle TextView \"Why deep tissue?\"", Screen(output, 13));
            Assert.Contains("tvBlogBody ThemeTextView \"Use a gentle cleanser, drink water and book a facial every six weeks.\"", Screen(output, 14));
        }

        [Fact]
        public void PastAppointmentsFromTheMenu_OpenACompletedOne_AndHistoryHoldsOnlyClarasEntries()
        {
            var output = Device(SignIn.Concat(new[] { "tap ivMenuLogo", "press My appointments", "item lvItems 0", "back", "tap ivMenuLogo", "press History", "screen",
                "tap ivMenuLogo", "item lvMainMenu 0", "back" }).ToArray());
            // Index 9 is row 0 of My appointments, a completed appointment.
            var detail = Screen(output, 9);
            Assert.Contains("tvPageStatus ThemeTextView \"Completed\"", detail);
            Assert.Contains("tvWhatDetail ThemeTextView \"Brow Shaping\"", detail);
            // Index 13 is the look after History opens; it must hold the signed-in user's entries
            // and no other customer's.
            var history = Screen(output, 13);
            Assert.Contains("Appointment completed by Anna Lee", history);
            Assert.DoesNotContain("Grace Wong", history);
            // Home from the menu starts the page stack again, so Back leaves the app instead of reopening History.
            Assert.Contains("== (no activity)", Screen(output, 16));
        }
    }
}
