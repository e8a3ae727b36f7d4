/*
 * Drives the Stripe card WebView's page lifecycle. On start it broadcasts a load-started intent.
 * On finish it injects the viewport tag and the three CS* functions that route page calls to
 * JSBridge, then broadcasts load finished. StripeFormViewRendererChangeListener receives both
 * broadcasts.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.Content;
using Android.Webkit;
using BookItCore.AppLocalization;
using SharedCore.CustomControls;
using System.Runtime;

namespace CustomControls.Android
{
    public class JavascriptWebViewClient : WebViewClient
    {
        /// <summary>
        /// Needed for LocalBroadcastManager; only the constructor that takes a context sets it.
        /// </summary>
        private Context mContext;
        
        public JavascriptWebViewClient()
        {
        }

        public JavascriptWebViewClient(Context pContext)
        {
            mContext = pContext;
        }
        public override void OnPageStarted(WebView view, string url, Bitmap favicon)
        {
            base.OnPageStarted(view, url, favicon);
            var intent = new Intent(StripeFormViewRendererChangeListener.KEY);
            intent.PutExtra(StripeFormViewRendererChangeListener.EXTRA_PAGE_LOAD_STARTED, true);
            LocalBroadcastManager.GetInstance(mContext).SendBroadcast(intent);
        }

        public override void OnPageFinished(WebView view, string url)
        {
            base.OnPageFinished(view, url);
            // Re-run after every finished load, so the functions exist on each page this WebView
            // shows. Each run also appends another viewport meta tag. The scripts are queued
            // before the finish broadcast below is sent.
            view.EvaluateJavascript("javascript: " + StripeFormViewRenderer.JSGetTokenFunction, null);
            view.EvaluateJavascript("javascript: " + StripeFormViewRenderer.JSShowErrorFunction, null);
            view.EvaluateJavascript("javascript: " + StripeFormViewRenderer.JSRemoveErrorFunction, null);

            var intent = new Intent(StripeFormViewRendererChangeListener.KEY);
            intent.PutExtra(StripeFormViewRendererChangeListener.EXTRA_PAGE_LOAD_FINISHED, true);
            LocalBroadcastManager.GetInstance(mContext).SendBroadcast(intent);
        }
    }
}
