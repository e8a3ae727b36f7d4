/*
 * Passes the Stripe card page's callbacks to StripeFormView through a weakly held
 * StripeFormViewRenderer. The page calls them from the CSgetToken, CSshowError and CSremoveError
 * functions that JavascriptWebViewClient injects. getToken also shows the page's button loading
 * state while the view handles the token, then hides it.
 */
using System;
using Android.Content;
using Java.Interop;
using Android.Webkit;
using Android.Views;
using Android.Runtime;
using Android.App;
using System.Threading;
using Android.Widget;
using TelleLio.AndroidNS;
using SharedCore.CustomControls;
using Android.Animation;

namespace CustomControls.Android
{
    public class JSBridge : Java.Lang.Object
    {
        readonly WeakReference<StripeFormViewRenderer> hybridWebViewRenderer;
        private WebView mWebView;
        private Context mContext;

        /// <summary>
        /// pContext must be an Activity, since getToken casts it to one to reach the UI thread.
        /// </summary>
        public JSBridge(StripeFormViewRenderer hybridRenderer, WebView webView, Context pContext)
        {
            hybridWebViewRenderer = new WeakReference<StripeFormViewRenderer>(hybridRenderer);
            this.mWebView = webView;
            this.mContext = pContext;
        }

        [JavascriptInterface]
        [Export("getToken")]
        public void getToken(string data)
        {
            StripeFormViewRenderer hybridRenderer;

            // The renderer is resolved once, on the calling thread, and the lambdas below keep it
            // alive until the token call ends.
            if (hybridWebViewRenderer != null && hybridWebViewRenderer.TryGetTarget(out hybridRenderer))
            {
                ((Activity)mContext).RunOnUiThread(() =>
                {
                    // Shown before the work is queued, so the loading state appears even while the
                    // thread pool is busy.
                    hybridRenderer.Control.EvaluateJavascript("showBtnLoading();", null);
                });
                ThreadPool.QueueUserWorkItem(async (state) =>
                {

                    await (hybridRenderer.Element as StripeFormView).InvokeAction(data, "getToken");

                    ((Activity)mContext).RunOnUiThread(() =>
                    {
                        // Runs only after InvokeAction completes; if that call throws, this line
                        // is skipped and the loading state stays on.
                        hybridRenderer.Control.EvaluateJavascript("hideBtnLoading();", null);
                    });
                });

                
            }
        }

        [JavascriptInterface]
        [Export("showError")]
        public void showError(string data)
        {
            // Error text is forwarded as the page sent it, under the event name "showError".
            ThreadPool.QueueUserWorkItem(async (state) =>
            {
                StripeFormViewRenderer hybridRenderer;

                // WeakReference allows the garbage collector to collect the old renderer.
                if (hybridWebViewRenderer != null && hybridWebViewRenderer.TryGetTarget(out hybridRenderer))
                {
                    await (hybridRenderer.Element as StripeFormView).InvokeAction(data, "showError");
                }
            });
        }

        [JavascriptInterface]
        [Export("removeError")]
        public void removeError(string data)
        {
            // Same as showError, but with the event name "removeError".
            ThreadPool.QueueUserWorkItem(async (state) =>
            {
                StripeFormViewRenderer hybridRenderer;

                // WeakReference allows the garbage collector to collect the old renderer.
                if (hybridWebViewRenderer != null && hybridWebViewRenderer.TryGetTarget(out hybridRenderer))
                {
                    await (hybridRenderer.Element as StripeFormView).InvokeAction(data, "removeError");
                }
            });
        }
    }
}
