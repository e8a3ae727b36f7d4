/*
 * Reports when the form WebView's page starts and finishes loading. It sends a local broadcast
 * with FormExtViewRendererChangeListener's action and the matching boolean extra, which that
 * listener turns into UI-thread callbacks.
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
    public class FormJsWebViewClient : WebViewClient
    {
        /// <summary>
        /// Passed to LocalBroadcastManager.GetInstance; only the constructor that takes a context
        /// sets it.
        /// </summary>
        private Context mContext;

        public FormJsWebViewClient()
        {
        }

        public FormJsWebViewClient(Context pContext)
        {
            mContext = pContext;
        }
        public override void OnPageStarted(WebView view, string url, Bitmap favicon)
        {
            base.OnPageStarted(view, url, favicon);
            var intent = new Intent(FormExtViewRendererChangeListener.KEY);
            intent.PutExtra(FormExtViewRendererChangeListener.EXTRA_PAGE_LOAD_STARTED, true);
            // Delivered within the app only, to receivers registered for the same action string.
            LocalBroadcastManager.GetInstance(mContext).SendBroadcast(intent);
        }

        public override void OnPageFinished(WebView view, string url)
        {
            base.OnPageFinished(view, url);


            var intent = new Intent(FormExtViewRendererChangeListener.KEY);
            intent.PutExtra(FormExtViewRendererChangeListener.EXTRA_PAGE_LOAD_FINISHED, true);
            LocalBroadcastManager.GetInstance(mContext).SendBroadcast(intent);
        }
    }
}
