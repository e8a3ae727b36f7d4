/*
 * Passes the callbacks that the hosted form page makes through the "jsBridge" JavaScript interface
 * to the FormExtView behind the renderer, each one tagged with its event name. Android calls these
 * methods off the UI thread. So resize switches to the UI thread to size the WebView, and every
 * method queues its InvokeAction call on the thread pool. The renderer is reached only through a
 * weak reference. Once it has been collected, callbacks are dropped without error.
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
    public class FormExtJSBridge : Java.Lang.Object
    {
        /// <summary>
        /// Weak so that the bridge object, which the WebView keeps alive, does not in turn keep the
        /// renderer and its element alive.
        /// </summary>
        readonly WeakReference<FormExtViewRenderer> hybridWebViewRenderer;
        /// <summary>
        /// Held strongly; resize uses it to run script in the host page and to set the native size.
        /// </summary>
        private WebView mWebView;
        private Context mContext;

        public FormExtJSBridge(FormExtViewRenderer hybridRenderer, WebView webView, Context pContext)
        {
            hybridWebViewRenderer = new WeakReference<FormExtViewRenderer>(hybridRenderer);
            this.mWebView = webView;
            this.mContext = pContext;
        }

        /// <summary>
        /// JavascriptInterface lets page script call the method, and Export gives it the Java name
        /// "resize" that the script in FormExtViewRenderer calls.
        /// </summary>
        [JavascriptInterface]
        [Export("resize")]
        public void resize(string data)
        {
            BookItApp.CurrentActivity.RunOnUiThread(() =>
            {
                // data is the frame's content height in CSS px, plus a 50 px margin. A fractional
                // value such as "612.5" is rounded up to the next whole pixel.
                int h = (int)Math.Ceiling(double.Parse(data, System.Globalization.CultureInfo.InvariantCulture)) + 50;
                // Worked example for "612.5": h is 663, so the iframe's CSS height becomes 713px.
                // A value that is not a number makes double.Parse throw inside this UI-thread
                // callback.
                mWebView.EvaluateJavascript($"document.getElementById('iframe').style.height='{h + 50}px'", null);
                // Converts the CSS pixel height to physical pixels: at density 2.0, h = 663 gives
                // 1326.
                int height = (int)(h * BookItApp.CurrentActivity.Resources.DisplayMetrics.Density);
                
                this.mWebView.SetMinimumHeight(height);
                // Replaces the 200-pixel-wide provisional params from OnElementChanged with full
                // width and the computed height; Invalidate then asks for a redraw.
                var layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, height);
                this.mWebView.LayoutParameters = layoutParams;
                this.mWebView.Invalidate();
            });

            // Runs independently of the UI-thread block above, so the view may be told before or
            // after the WebView is resized. It receives the raw string, not the adjusted height.
            ThreadPool.QueueUserWorkItem(async (state) =>
            {
                FormExtViewRenderer hybridRenderer;

                // WeakReference allows the garbage collector to collect the old renderer.
                if (hybridWebViewRenderer != null && hybridWebViewRenderer.TryGetTarget(out hybridRenderer))
                {
                    await (hybridRenderer.Element as FormExtView).InvokeAction(data, "resize");
                }
            });
        }

        [JavascriptInterface]
        [Export("validation")]
        public void validation(string data)
        {
            // Forwards the value the page posted as data.isValid, exactly as the bridge received
            // it.
            ThreadPool.QueueUserWorkItem(async (state) =>
            {
                FormExtViewRenderer hybridRenderer;

                // WeakReference allows the garbage collector to collect the old renderer.
                if (hybridWebViewRenderer != null && hybridWebViewRenderer.TryGetTarget(out hybridRenderer))
                {
                    await (hybridRenderer.Element as FormExtView).InvokeAction(data, "validation");
                }
            });
        }

        [JavascriptInterface]
        [Export("touchstart")]
        public void touchstart()
        {
            // Touch events carry no payload, so null is passed as the data.
            ThreadPool.QueueUserWorkItem(async (state) =>
            {
                FormExtViewRenderer hybridRenderer;

                // WeakReference allows the garbage collector to collect the old renderer.
                if (hybridWebViewRenderer != null && hybridWebViewRenderer.TryGetTarget(out hybridRenderer))
                {
                    await (hybridRenderer.Element as FormExtView).InvokeAction(null, "touchstart");
                }
            });
        }

        [JavascriptInterface]
        [Export("touchend")]
        public void touchend()
        {
            ThreadPool.QueueUserWorkItem(async (state) =>
            {
                FormExtViewRenderer hybridRenderer;

                // WeakReference allows the garbage collector to collect the old renderer.
                if (hybridWebViewRenderer != null && hybridWebViewRenderer.TryGetTarget(out hybridRenderer))
                {
                    await (hybridRenderer.Element as FormExtView).InvokeAction(null, "touchend");
                }
            });
        }

        [JavascriptInterface]
        [Export("submitted")]
        public void submitted()
        {
            // The submitted event also carries no payload; the view only learns that it happened.
            ThreadPool.QueueUserWorkItem(async (state) =>
            {
                FormExtViewRenderer hybridRenderer;

                // WeakReference allows the garbage collector to collect the old renderer.
                if (hybridWebViewRenderer != null && hybridWebViewRenderer.TryGetTarget(out hybridRenderer))
                {
                    await (hybridRenderer.Element as FormExtView).InvokeAction(null, "submitted");
                }
            });
        }
    }
}
