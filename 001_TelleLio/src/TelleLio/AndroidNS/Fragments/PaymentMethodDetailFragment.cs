/*
 * Shows one saved payment card, passed in through the constructor, and offers two actions on it.
 * The default button is hidden when the card already is the default; otherwise it asks
 * APPPaymentMethodService to make the card the default and then pops back. The remove button
 * deletes the card on the server and re-downloads the customer's payment methods on success. Then,
 * on the UI thread, it pops back and asks PaymentMethodsActivity to reload, or shows an alert on
 * failure.
 */
using System.Threading;
using Android.OS;
using Android.Views;
using Android.Widget;
using BookItCore.AppLocalization;
using SharedCore.Domain;
using SharedCore.Helpers;
using SharedCore.WebServices;

namespace TelleLio.AndroidNS.fragments
{
    /// <summary>
    /// One saved card: brand and last digits; make it the default card, or remove it. Either
    /// returns to the list, which reloads.
    /// </summary>
    public class PaymentMethodDetailFragment : Android.Support.V4.App.Fragment
    {
        /// <summary>
        /// Set only by the constructor. Every view and action below reads this card.
        /// </summary>
        readonly APPPaymentMethod mPaymentMethod;

        public PaymentMethodDetailFragment(APPPaymentMethod pPaymentMethod)
        {
            mPaymentMethod = pPaymentMethod;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_payment_method_detail, container, false);
            // The brand is lowercased and its spaces removed to build a drawable name. For
            // example, "American Express" looks up "card_americanexpress". GetIdentifier returns 0
            // when no such drawable exists, and then the generic card image is used.
            var brand = mPaymentMethod.Brand?.ToLower().Replace(" ", "") ?? "";
            int imageId = Resources.GetIdentifier("card_" + brand, "drawable", Activity.PackageName);
            view.FindViewById<ImageView>(Resource.Id.ivCardBrand).SetImageResource(imageId > 0 ? imageId : Resource.Drawable.card_cardblue);
            view.FindViewById<ThemeTextView>(Resource.Id.tvCardBrand).Text = mPaymentMethod.Brand;
            // Only the last four digits are shown, after a fixed mask.
            view.FindViewById<ThemeTextView>(Resource.Id.tvCardLast4).Text = "**** " + mPaymentMethod.Last4;

            var btnDefault = view.FindViewById<LoadingButton>(Resource.Id.btnDefault);
            btnDefault.IsPrimary = true;
            btnDefault.Text = Labels.common_confirmBtn;
            btnDefault.Visibility = mPaymentMethod.IsDefault ? ViewStates.Gone : ViewStates.Visible;
            btnDefault.Click += delegate
            {
                var activity = Activity;
                btnDefault.ShowLoading();
                ThreadPool.QueueUserWorkItem(async state =>
                {
                    await (await SharedCore.DataServices.Implementation.APPPaymentMethodService.NewService()).SetPaymentMethodAsDefault(mPaymentMethod.CardId, BookItApp.Auth);
                    activity.RunOnUiThread(() => FragmentManager.PopBackStack());
                });
            };

            var btnRemove = view.FindViewById<LoadingButton>(Resource.Id.btnRemove);
            btnRemove.IsTextLink = true;
            btnRemove.Text = Labels.common_remove;
            btnRemove.Click += delegate
            {
                var activity = Activity;
                btnRemove.ShowLoading();
                ThreadPool.QueueUserWorkItem(async state =>
                {
                    var ret = await new WebHandler().DeleteCustomerPaymentM(BookItApp.Auth, mPaymentMethod.CardId);
                    // The payment methods are re-downloaded only after a successful delete. The
                    // download finishes before the UI update is posted.
                    if (ret != null && ret.Success)
                        await DataHelper.DownloadCustomerPaymentMethods(BookItApp.Auth);
                    activity.RunOnUiThread(() =>
                    {
                        btnRemove.HideLoading();
                        if (ret != null && ret.Success)
                        {
                            // After popping back, the host's list is reloaded. The cast means this
                            // fragment must be hosted by PaymentMethodsActivity.
                            FragmentManager.PopBackStack();
                            ((PaymentMethodsActivity)activity).GetPaymentMethods();
                        }
                        else
                            activity.Alert(Labels.common_requestFailed, ret?.Message ?? Messages.common_connectionError_message);
                    });
                });
            };
            return view;
        }
    }
}
