/*
 * Returns PayPal checkout outcomes to the app. PayPalApiClient keeps the parent activity, result
 * delegate and sender in static fields, set through write-only properties. Its static Post methods
 * pop the fragment back stack and then call the delegate. The remaining classes are plain data
 * shapes. Their snake-case property names match the keys that a name-preserving JSON serializer
 * reads and writes.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Webkit;
using TelleLio.AndroidNS;
using TelleLio.AndroidNS.Delegates;
using Xamarin.Forms.Platform.Android;

namespace PayPalExpressCheckout
{
    public class PayPalApiClient : IPayPalApiClient
    {
        /// <summary>
        /// Static, so every PayPalApiClient instance shares one activity, delegate and sender, and
        /// the most recent setter wins.
        /// </summary>
        public static Activity mParentActivity;
        public static IPayPalResultDelegate mResultDelegate;
        public static Object mSender;

        public Activity ParentController
        {
            set { mParentActivity = value; }
        }

        public IPayPalResultDelegate ResultDelegate
        {
            set { mResultDelegate = value; }
        }

        public Object Sender
        {
            set { mSender = value; }
        }

        public PayPalApiClient() { }

        /// <summary>
        /// Does nothing unless both the delegate and the activity have been set. On an AppCompat
        /// activity the top back stack entry is popped first; the pop is asynchronous, so the
        /// delegate may run before it takes effect.
        /// </summary>
        public static void PostPaymentSuccess(string pPayerId, string pPaymentId)
        {
            if (mResultDelegate != null && mParentActivity != null)
            {
                if (mParentActivity is Android.Support.V7.App.AppCompatActivity)
                {
                    ((Android.Support.V7.App.AppCompatActivity)mParentActivity).SupportFragmentManager.PopBackStack();
                }
                // Hands back the stored sender with the payer and payment ids.
                mResultDelegate.Success(pPayerId, pPaymentId, mSender);
            }
        }

        /// <summary>
        /// Same guard and back stack pop as PostPaymentSuccess, then the error text goes to the
        /// delegate.
        /// </summary>
        public static void PostPaymentError(String error)
        {
            if (mResultDelegate != null && mParentActivity != null)
            {
                if (mParentActivity is Android.Support.V7.App.AppCompatActivity)
                {
                    ((Android.Support.V7.App.AppCompatActivity)mParentActivity).SupportFragmentManager.PopBackStack();
                }
                mResultDelegate.Error(error);
            }
        }
        /// <summary>
        /// Same guard and back stack pop; the delegate is told of the cancellation with no data.
        /// </summary>
        public static void PostPaymentCancel()
        {
            if (mResultDelegate != null && mParentActivity != null)
            {
                if (mParentActivity is Android.Support.V7.App.AppCompatActivity)
                {
                    ((Android.Support.V7.App.AppCompatActivity)mParentActivity).SupportFragmentManager.PopBackStack();
                }
                mResultDelegate.Cancelled();
            }
        }
    }

    /// <summary>
    /// Token response fields in snake case, plus DisplayError for an error message to show.
    /// </summary>
    public class PayPalGetTokenResponse
    {
        public string access_token { get; set; }
        public string token_type { get; set; }
        public string app_id { get; set; }
        public string DisplayError { get; set; }
    }
    public class PayPalMakePaymentData
    {
        public String intent { get; set; }
        public PayPalMakePaymentRedirectUrls redirect_urls { get; set; }
        public PayPalPayer payer { get; set; }
        public PayPalTransaction[] transactions { get; set; }
    }

    public class PayPalMakePaymentRedirectUrls
    {
        public String return_url { get; set; }
        public String cancel_url { get; set; }
    }
    public class PayPalPayer
    {
        public String payment_method { get; set; }
        public PayPalPayerInfo payer_info { get; set; }
    }
    public class PayPalPayerInfo
    {
        public String email { get; set; }
        public String first_name { get; set; }
        public String last_name { get; set; }
        public String payer_id { get; set; }
    }
    public class PayPalAmount
    {
        /// <summary>
        /// Amounts are kept as strings.
        /// </summary>
        public string total { get; set; }
        public string currency { get; set; }
        public PayPalAmountDetails details { get; set; }
    }
    public class PayPalAmountDetails
    {
        public string subtotal { get; set; }
        public string tax { get; set; }
        public string shipping { get; set; }
    }
    public class PayPalItemList
    {
        public PayPalItem[] items { get; set; }
    }
    /// <summary>
    /// Quantity, price and tax are also strings, matching PayPalAmount.
    /// </summary>
    public class PayPalItem
    {
        public string quantity { get; set; }
        public string name { get; set; }
        public string price { get; set; }
        public string currency { get; set; }
        public string description { get; set; }
        public string tax { get; set; }
    }

    /// <summary>
    /// Result of executing a payment: a URL, an access token, and DisplayError for an error message
    /// to show.
    /// </summary>
    public class PayPalExecutePaymentResult
    {
        public string Url { get; set; }
        public string AccessToken { get; set; }
        public string DisplayError { get; set; }
    }
}
