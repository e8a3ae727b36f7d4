using System;
using System.Globalization;
using System.Linq;
using TelleLio.Tests;
using Xunit;

namespace TelleLio.AndroidNS.Tests
{
    /// <summary>
    /// What the client buys and pays for, run as a user does from the app's start: packages and a class from one,
    /// saved cards, a locked post paid with PayPal, rating and tipping a past appointment.
    /// </summary>
    public class PurchaseFlowTests : DeviceFlow
    {
        static readonly string[] SignIn = { "tap btnLandingLogin", "type txtCompany 1", "type txtLogin clara", "type txtPassword clara123", "tap btnLogin", "screen" };

        public PurchaseFlowTests() : base("customer") { }

        /// <summary>
        /// Runs the commands after signing in; returns a command's screen by the command (its first use), the last
        /// look of the "screen" commands that follow it when some do (they give slow work on a loaded machine time).
        /// </summary>
        Func<string, string> Run(params string[] pSteps)
        {
            var commands = SignIn.Concat(pSteps).ToArray();
            var output = Device(commands);
            return step =>
            {
                var n = Array.IndexOf(pSteps, step);
                while (n + 1 < pSteps.Length && pSteps[n + 1] == "screen") n++;
                return Screen(output, SignIn.Length + n + 1);
            };
        }

        [Fact]
        public void BuyingAClassPackAndBookingAClassFromItLowersItsCount()
        {
            // The expired MasterCard is refused first; that try's dialogs are answered in lower case, so each screen has its own command.
            var screen = Run("tap ivMenuLogo", "press Packages", "press Yoga and Pilates Pack", "item lv_pricing 3", "item lv_paymentmethods 1",
                "tap btn_purchase", "dialog yes", "screen", "dialog ok", "item lv_pricing 3", "item lv_paymentmethods 0", "tap btn_purchase", "dialog Yes", "screen", "dialog OK",
                "tap btn_bookClass", "press Morning Yoga", "tap btnBookClass", "tap btnBook", "screen", "tap btnResultDone",
                "back", "tap ivMenuLogo", "press My packages", "screen", "item lvPackages 1", "back", "press Facial Five Pack", "screen",
                "tap btn_bookService", "item lvAWStaffSelector 2", "tap ivNextDay", "item lvTimes 4", "tap btnBook", "tap btnResultDone", "back",
                "tap ivMenuLogo", "press Packages", "item lvItems 1", "tap btn_purchase", "dialog Yes", "dialog OK", "back", "tap ivMenuLogo", "press my packages",
                "screen", "item lvPackages 3");
            var forSale = screen("press Yoga and Pilates Pack");
            Assert.Contains("tt_rightData ThemeTextView \"$200.00\"", forSale);
            Assert.Contains("tv_expiry_date ThemeTextView \"One year after purchase\"", forSale);
            Assert.Contains("tt_midData ThemeTextView \"MasterCard •••• 4444\"", screen("item lv_paymentmethods 1"));
            Assert.Contains("-- dialog: Request failed\n   Your card was declined: it has expired.", screen("dialog yes"));
            Assert.Contains("-- dialog: Package purchased", screen("dialog Yes"));
            Assert.Contains("btn_bookClass LoadingButton \"book class\"", screen("dialog OK"));
            Assert.Contains("tvRedeemedPackage ThemeTextView \"Yoga and Pilates Pack\"", screen("tap btnBookClass"));
            Assert.Contains("tvResultMessage ThemeTextView \"Your appointment is booked.\"", screen("tap btnBook"));
            var myPackages = screen("press My packages");
            Assert.Contains("tvRowTitle ThemeTextView \"Yoga and Pilates Pack\"", myPackages);
            Assert.Contains("tvRightDetail ThemeTextView \"1/10\"", myPackages);
            // The seed's Massage Trio expired ten days ago: it is marked so, and its detail offers no booking.
            Assert.Contains("tvStatus ThemeTextView \"Expired\"", myPackages);
            Assert.Contains("btn_bookService LoadingButton \"Expired\" (disabled)", screen("item lvPackages 1"));
            // The owned package's detail opens with its redemption count (2 of 5 used in the seed).
            Assert.Contains("menu_btn_cart_count Button \"2/5\"", screen("press Facial Five Pack"));
            // Booked from it, the time is reserved on the package: nothing is left to pay.
            var review = screen("item lvTimes 4");
            Assert.Contains("tt_leftData ThemeTextView \"Redeemed from package\"\n            tt_midData ThemeTextView \"\"\n            tt_rightData ThemeTextView \"-$95.00\"", review);
            Assert.Contains("tt_leftData ThemeTextView \"BALANCE\"\n            tt_midData ThemeTextView \"\"\n            tt_rightData ThemeTextView \"$0.00\"", review);
            // Each package names its last redemption: the facial just booked, and the seed's massage of 40 days ago.
            var after = screen("press my packages");
            Assert.Contains("tvRowDesc ThemeTextView \"Last redeemed: Classic Facial on " + Today.AddDays(1).ToString("dddd MMMM dd", CultureInfo.InvariantCulture) + "\"", after);
            Assert.Contains("tvRowDesc ThemeTextView \"Last redeemed: Deep Tissue Massage on " + Today.AddDays(-40).ToString("dddd MMMM dd", CultureInfo.InvariantCulture) + "\"", after);
            // A Massage Trio bought again opens as the new purchase, not the expired one.
            var again = screen("item lvPackages 3");
            Assert.Contains("menu_btn_cart_count Button \"0/3\"", again);
            Assert.Contains("btn_bookService LoadingButton \"book\"\n", again);
        }

        [Fact]
        public void AFullClassTakesTheClientOnItsWaitingListAndLetsHerLeaveIt()
        {
            var screen = Run("tap ivMenuLogo", "press Packages", "press Yoga and Pilates Pack", "tap btn_purchase", "dialog Yes", "screen", "dialog OK",
                "tap btn_bookClass", "press Small Group Pilates", "tap btnBookClass", "screen", "press Leave waiting list", "screen");
            Assert.Contains("btnBookClass LoadingButton \"Waitlist\"", screen("press Small Group Pilates"));
            var joined = screen("tap btnBookClass");
            Assert.Contains("tvClassStatus ThemeTextView \"You're on the waitlist\"", joined);
            Assert.Contains("btnBookClass LoadingButton \"Leave waiting list\"", joined);
            var left = screen("press Leave waiting list");
            Assert.DoesNotContain("tvClassStatus", left);
            Assert.Contains("btnBookClass LoadingButton \"Waitlist\"", left);
        }

        [Fact]
        public void ARefusedCardShowsWhyAnAcceptedOneIsListedAndRemoveTakesItAway()
        {
            var screen = Run("tap ivMenuLogo", "press Payments", "press add card", "script showError Your card number is incomplete.",
                "script getToken tok_chargeDeclined", "dialog OK", "script getToken tok_amex", "screen", "press •••• 8431", "press Remove", "screen");
            Assert.DoesNotContain("-- app error", screen("press add card"));
            Assert.Contains("-- toast: Your card number is incomplete.", screen("script showError Your card number is incomplete."));
            Assert.Contains("Your card was declined.", screen("script getToken tok_chargeDeclined"));
            var listed = screen("script getToken tok_amex");
            Assert.Contains("== PaymentMethodsActivity", listed);
            Assert.Contains("tv_paymentMethodName ThemeTextView \"•••• 8431\"", listed);
            Assert.Contains("btnRemove LoadingButton \"Remove\"", screen("press •••• 8431"));
            var removed = screen("press Remove");
            Assert.DoesNotContain("8431", removed);
            Assert.Contains("tv_paymentMethodName ThemeTextView \"•••• 4242\"", removed);
        }

        [Fact]
        public void PayingForALockedPostWithPayPalUnlocksIt()
        {
            // The server stand-in numbers its PayPal payments from PAY-1; its approval page links to these two pages.
            var payPal = Service.Replace("/BookItSvc.svc/", "/paypal/");
            // PAY-2 comes back without the PayerID its approval gives and is refused; PAY-3 is approved.
            var unapproved = "link " + payPal + "return?paymentId=PAY-2&token=EC-PAY-2&PayerID=";
            var approve = "link " + payPal + "return?paymentId=PAY-3&token=EC-PAY-3&PayerID=PAYER200";
            var screen = Run("press Our new treatment room", "tap lockBlurLayout", "dialog Purchase", "item lvPricing 2", "press PayPal",
                "tap btnPurchase", "dialog Confirm", "link " + payPal + "cancel?token=EC-PAY-1", "tap btnPurchase", "dialog Confirm", unapproved, "screen",
                "dialog ok", "tap btnPurchase", "dialog Confirm", approve, "screen", "dialog OK", "screen");
            var purchase = screen("dialog Purchase");
            Assert.Contains("tvTitle ThemeTextView \"Bridal look gallery\"", purchase);
            Assert.Contains("tt_rightData ThemeTextView \"$5.65\"", purchase);
            Assert.Contains("-- web: " + payPal + "checkout?paymentId=PAY-1", screen("dialog Confirm"));
            Assert.Contains("-- dialog: Request failed\n   The PayPal payment has not been approved.", screen(unapproved));
            Assert.Contains("-- dialog: Purchased!", screen(approve));
            Assert.DoesNotContain("-- web:", screen(approve));
            var list = screen("dialog OK");
            Assert.Contains("titleLbl ThemeTextView \"Bridal look gallery\"", list);
            Assert.DoesNotContain("lockBlurLayout", list);
        }

        [Fact]
        public void RatingAPastAppointmentWithATipShowsTheResult()
        {
            var screen = Run("tap ivMenuLogo", "press My appointments", "press Brow Shaping", "tap btnReviewAppt", "tap iv_Star4",
                "type et_ContentArea Lovely brows", "tap btn_Submit", "screen", "tap tv_TipTier2Percentage", "tap btn_SubmitTip", "dialog Cancel",
                "tap btn_custom_tip", "type et_CustomTip 12", "tap btn_setCustomTip", "tap btn_SubmitTip", "dialog Yes, pay with ****4242", "screen",
                "tap btnResultDone", "back", "item lvItems 0", "screen");
            Assert.Contains("tv_TipTier2Dollar ThemeTextView \"$5.93\"", screen("tap btn_Submit"));
            Assert.Contains("-- dialog: Tip $5.93", screen("tap btn_SubmitTip"));
            Assert.Contains("btn_custom_tip Button \"Tip $12.00\"", screen("tap btn_setCustomTip"));
            var result = screen("dialog Yes, pay with ****4242");
            Assert.Contains("== ResultActivity", result);
            Assert.Contains("★★★★ - Anna\n\"Lovely brows\"\n$12.00", result);
            // Opened again, the rated appointment shows its stars and comment with the rest of its page.
            var rated = screen("item lvItems 0");
            Assert.Contains("ivStar4 ImageView", rated);
            Assert.Contains("tvRatingComment ThemeTextView \"\"Lovely brows\"\"", rated);
            Assert.Contains("btnBookAgain LoadingButton \"Book again\"", rated);
            Assert.DoesNotContain("-- dialog", rated);
        }
    }
}
