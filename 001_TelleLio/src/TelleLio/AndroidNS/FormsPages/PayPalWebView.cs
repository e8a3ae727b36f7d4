using System;
using System.Linq;
using Xamarin.Forms;

namespace PayPalExpressCheckout
{
    public interface IPayPalApiClient
    {
        Android.App.Activity ParentController { set; }
        TelleLio.AndroidNS.Delegates.IPayPalResultDelegate ResultDelegate { set; }
        Object Sender { set; }
    }

    public class PayPalTransaction
    {
        public PayPalAmount amount { get; set; }
        public string description { get; set; }
        public PayPalItemList item_list { get; set; }
    }

    /// <summary>
    /// PayPal's approval page for a payment the server created (AuthUrl). PayPal ends on the
    /// payment's return url with paymentId and PayerID (approved) or on its cancel url (no
    /// PayerID); either is reported through PayPalApiClient and the page is not loaded.
    /// </summary>
    public class PayPalWebView : ContentPage
    {
        public PayPalWebView(string pAuthUrl)
        {
            var webView = new WebView { Source = pAuthUrl };
            webView.Navigating += (s, e) =>
            {
                var uri = new Uri(e.Url);
                var query = uri.Query.TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries)
                    .Select(x => x.Split('=', 2))
                    .ToDictionary(x => x[0], x => x.Length > 1 ? Uri.UnescapeDataString(x[1]) : "", StringComparer.OrdinalIgnoreCase);

                if (query.TryGetValue("PayerID", out var payerId) && query.TryGetValue("paymentId", out var paymentId))
                {
                    e.Cancel = true;
                    PayPalApiClient.PostPaymentSuccess(payerId, paymentId);
                }
                else if (e.Url.IndexOf("cancel", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    e.Cancel = true;
                    PayPalApiClient.PostPaymentCancel();
                }
            };
            Content = webView;
        }
    }
}
