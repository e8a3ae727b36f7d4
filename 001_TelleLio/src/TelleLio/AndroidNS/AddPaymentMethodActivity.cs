/*
 * Hosts the Xamarin.Forms card form inside a native page by wrapping it in a ContentPage that
 * becomes a support fragment in flPageContent. The form calls SaveCard with a card token. SaveCard
 * stores the card as the default, refreshes the downloaded payment methods and closes the screen,
 * or shows an alert on failure. Form errors are shown as error toasts on the UI thread.
 */
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using TelleLio.AndroidNS.backend;
using TelleLio.Models.RequestModels.Impl;
using BookItCore.AppLocalization;
using SharedCore.CustomControls;
using SharedCore.Helpers;
using SharedCore.WebServices;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace TelleLio.AndroidNS
{
    /// <summary>
    /// Add a card: the company's card form (StripeFormView) turns the card into a token, which is
    /// saved on the customer (UpdateCustomerPaymentM); the screen then closes.
    /// </summary>
    [Activity(Label = "Add Payment Method", Theme = "@style/MyAppTheme")]
    public class AddPaymentMethodActivity : BaseActivity
    {
        /// <summary>
        /// Started without extras. The screen uses only BookItApp.Auth to identify the account.
        /// </summary>
        public static void OpenActivity(Activity pCtx)
        {
            pCtx.StartActivity(new Intent(pCtx, typeof(AddPaymentMethodActivity)));
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            RegisterSubclass(this);
            SetContentView(Resource.Layout.activity_web_page);

            var title = FindViewById<ThemeTextView>(Resource.Id.txtTitle);
            title.Type = LabelType.Subtitle;
            title.Text = Labels.pay_addCardBtn;
            FindViewById<ImageView>(Resource.Id.btnBack).Click += delegate { Finish(); };

            var cardForm = new StripeFormView
            {
                GetToken = SaveCard,
                ShowError = error => RunOnUiThread(() => this.ToastMessage(error, ToastMessageStatus.Error))
            };
            SupportFragmentManager.BeginTransaction()
                .Replace(Resource.Id.flPageContent, new ContentPage { Content = cardForm }.CreateSupportFragment(this))
                .Commit();
        }

        async Task SaveCard(string pToken)
        {
            // Every new card is sent with IsDefault set to true, so it becomes the default card.
            var ret = await new WebHandler().UpdateCustomerPaymentM(BookItApp.Auth, new UpdateCustomerPaymentMRequest { CardToken = pToken, IsDefault = true });
            if (ret != null && ret.Success)
                await DataHelper.DownloadCustomerPaymentMethods(BookItApp.Auth);
            // The awaits may resume off the UI thread, so Finish and the alert are posted to it.
            RunOnUiThread(() =>
            {
                if (ret != null && ret.Success)
                    Finish();
                else
                    this.Alert(Labels.common_requestFailed, ret?.Message ?? Messages.common_connectionError_message);
            });
        }
    }
}
