/*
 * Shows the card-entry page for the current company in a WebView. A Clover-enabled company gets a
 * remote AddCard page. A Stripe-enabled company gets the bundled Stripe.html, filled with its
 * publishable key, optional Connect account and localized labels. JavascriptWebViewClient injects
 * the page-to-bridge functions after each load. JSBridge passes the resulting calls to
 * StripeFormView. StripeFormViewRendererChangeListener passes the client's load broadcasts to the
 * UI thread.
 */
using System;
using System.IO;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.Content;
using Android.Webkit;
using TelleLio.AndroidNS;
using BookItCore.AppLocalization;
using Java.Interop;
using Newtonsoft.Json;
using SharedCore;
using SharedCore.CustomControls;
using SharedCore.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Debug = System.Diagnostics.Debug;

namespace CustomControls.Android
{
    public class StripeFormViewRendererChangeListener : BroadcastReceiver
    {
        /// <summary>
        /// Differs from the form listener's action while the extra names match, so the action alone
        /// routes broadcasts to the right listener.
        /// </summary>
        public static string KEY = "StripeFormViewRendererChangeKey";
        public static string EXTRA_PAGE_LOAD_STARTED = "ExtraPageLoadStarted";
        public static string EXTRA_PAGE_LOAD_FINISHED = "ExtraPageLoadFinished";

        private Action mPageLoadStartAction;
        private Action mPageLoadFinishAction;
        Activity thisActivity;
        public StripeFormViewRendererChangeListener(Action pPageLoadStartAction, Action pPageLoadFinishAction, Activity act)
        {
            mPageLoadStartAction = pPageLoadStartAction;
            mPageLoadFinishAction = pPageLoadFinishAction;
            thisActivity = act;
        }

        public override void OnReceive(Context context, Intent intent)
        {
            // Start is checked first; an intent with neither flag runs nothing.
            if (intent.GetBooleanExtra(EXTRA_PAGE_LOAD_STARTED, false))
            {
                thisActivity.RunOnUiThread(() =>
                {
                    mPageLoadStartAction();
                });
            }
            else if (intent.GetBooleanExtra(EXTRA_PAGE_LOAD_FINISHED, false))
            {
                thisActivity.RunOnUiThread(() =>
                {
                    mPageLoadFinishAction();
                });
            }
        }
    }

    public class StripeFormViewRenderer : WebViewRenderer
    {
        private Context mContext;
        /// <summary>
        /// Adds a no-zoom viewport meta tag to the page head and defines CSgetToken, which forwards
        /// to the bridge.
        /// </summary>
        public static string JSGetTokenFunction = "var meta = document.createElement('meta');meta.name = 'viewport';meta.content = 'width=device-width, initial-scale=1.0, maximum-scale=1.0, user-scalable=no';var head = document.getElementsByTagName('head')[0];head.appendChild(meta);   function CSgetToken(data){jsBridge.getToken(data);}";
        public static string JSShowErrorFunction = "   function CSshowError(data){jsBridge.showError(data);}";
        public static string JSRemoveErrorFunction = "   function CSremoveError(data){jsBridge.removeError(data);}";
        public StripeFormViewRenderer(Context pContext) : base(pContext)
        {
            mContext = pContext;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)
        {
            base.OnElementChanged(e);

            if (e.OldElement != null)
            {
                Control.RemoveJavascriptInterface("getToken");
                Control.RemoveJavascriptInterface("showError");
                Control.RemoveJavascriptInterface("removeError");

                var myElement = e.OldElement as StripeFormView;
                myElement.Cleanup();
            }
            if (e.NewElement != null)
            {
                // The client injects the CS* functions and broadcasts load events; it needs the
                // context for LocalBroadcastManager.
                Control.SetWebViewClient(new JavascriptWebViewClient(mContext));
                Control.Settings.DomStorageEnabled = true;
                   
                // Minimum height in physical pixels, so the card form is visible before it lays
                // out.
                Control.SetMinimumHeight(500);
                AssetManager assets = mContext.Assets;

                // With no current company nothing is loaded and no bridge is registered.
                if (BookItApp.CurrentCompany != null)
                {
                    // Clover takes precedence: when both flags are set, the Stripe page is never
                    // built.
                    if(BookItApp.CurrentCompany.IsCloverEnabled)
                    {
                        // Company id and device language go in as query parameters, for example
                        // AddCard?pCompanyId=12&pLang= followed by the device language.
                        Control.LoadUrl(SharedConfig.PortalCloverEndpoint + $"AddCard?pCompanyId={BookItApp.CurrentCompany.CompanyId.ToString()}&pLang={LanguageHelper.GetDeviceLanguage()}");
                    }
                    else if (BookItApp.CurrentCompany.IsStripeEnabled)
                    {
                        string stripeHtml = "";
                        using (StreamReader sr = new StreamReader(assets.Open("html/Stripe.html")))
                        {
                            stripeHtml = sr.ReadToEnd();
                        }

                        var apikey = BookItApp.CurrentCompany.StripePK;
                        // Becomes the argument text of the page's Stripe setup. With key K it is
                        // 'K', and with Connect account C it is 'K', {stripeAccount: 'C' }, adding
                        // an options argument.
                        var key = $"'{apikey}'";
                        if (BookItApp.CurrentCompany.IsStripeConnect)
                        {
                            var cid = BookItApp.CurrentCompany.StripeClientConnectID;
                            key = $"'{apikey}', {{stripeAccount: '{cid}' }}";

                        }

                        var html = stripeHtml.Replace("REPLACE_API_KEY", key);
                        html = html.Replace("REPLACE_CARD_LABEL", Labels.pay_cardNumber);
                        html = html.Replace("REPLACE_EXPIRY_LABEL", Labels.pay_expiryDate);
                        // Each placeholder is replaced at every occurrence; the add-card label is
                        // upper-cased first.
                        html = html.Replace("REPLACE_ADD_LABEL", Labels.pay_addCard.ToUpper());
                        // Loaded with a fixed base URL so the inline page gets an https origin
                        // rather than an opaque one.
                        Control.LoadDataWithBaseURL("https://www.bookingportal.example/", html, "text/html", "utf-8", null);
                    }

                    // Registered whenever a company exists, even when neither payment flag is set
                    // and no page was loaded.
                    Control.AddJavascriptInterface(new JSBridge(this, Control, mContext), "jsBridge");
                }
            }
        }
    }
}
