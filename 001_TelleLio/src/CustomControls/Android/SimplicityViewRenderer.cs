/*
 * Shows a SimplicityFormModel as a web page: the model is serialized to JSON and substituted into
 * the embedded vehicle_status.html template. JSSimplicityWebViewClient defines openSurvey after
 * each load, so the page can call jsBridge.goToSurvey. JSSimplicityBridge passes that call to
 * SimplicityFormView through a weakly held renderer. RefreshData can be called again to reload the
 * page with a new model.
 */
using System;
using System.Reflection;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.Content;
using Android.Webkit;
using Java.Interop;
using Java.Lang;
using Newtonsoft.Json;
using SharedCore;
using SharedCore.CustomControls;
using SharedCore.CustomControls.Simplicity;
using Xamarin.Forms.Platform.Android;
using Debug = System.Diagnostics.Debug;

namespace CustomControls.Android
{
    public class SimplicityViewRenderer : WebViewRenderer
    {
        private Context mContext;
        /// <summary>
        /// Injected after each page load; the template's script calls openSurvey to reach the
        /// bridge.
        /// </summary>
        public static string JSGetFormFunction = "function openSurvey(pData){ jsBridge.goToSurvey(pData); }";
        public SimplicityViewRenderer(Context pContext) : base(pContext)
        {
            mContext = pContext;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)
        {
            base.OnElementChanged(e);

            if (e.OldElement != null)
            {
                Control.RemoveJavascriptInterface("goToSurvey");

                var myElement = e.OldElement as SimplicityFormView;
                myElement.Cleanup();
            }
            if (e.NewElement != null)
            {
                // This client only injects openSurvey; it sends no load broadcasts, so no context
                // is passed.
                Control.SetWebViewClient(new JSSimplicityWebViewClient());
                Control.Settings.DomStorageEnabled = true;

                var model = (Element as SimplicityFormView).mStatus;
                // With a null model nothing is loaded until RefreshData is called with one.
                if (model != null)
                {
                    RefreshData(model);
                }
                // Registered as "jsBridge", the object name that openSurvey calls.
                Control.AddJavascriptInterface(new JSSimplicityBridge(this, Control, mContext), "jsBridge");
            }
        }

        public void RefreshData(SimplicityFormModel pModel)
        {
            // The template is read from the assembly that defines ResourceLoader, not from Android
            // assets.
            var assembly = Assembly.GetAssembly(typeof(ResourceLoader));
            var html = ResourceLoader.GetEmbeddedResourceString(assembly, "vehicle_status.html");
            var dataString = JsonConvert.SerializeObject(pModel);
            // Replaces every occurrence of REPLACE_DATA with the JSON, so the template must hold
            // that token where a script expects a JavaScript value.
            var htmlString = html.Replace("REPLACE_DATA", dataString);

            // The base URL sets the page's origin, used for relative links and origin-scoped
            // storage.
            Control.LoadDataWithBaseURL("https://www.bookingportal.example/", htmlString, "text/html", "utf-8", null);
        }
    }
    /// <summary>
    /// Bridge object the page reaches as jsBridge. It holds the renderer weakly so the WebView does
    /// not keep it alive.
    /// </summary>
    public class JSSimplicityBridge : Java.Lang.Object
    {
        readonly WeakReference<SimplicityViewRenderer> hybridWebViewRenderer;
        private WebView mWebView;
        private Context mContext;

        public JSSimplicityBridge(SimplicityViewRenderer hybridRenderer, WebView webView, Context pContext)
        {
            hybridWebViewRenderer = new WeakReference<SimplicityViewRenderer>(hybridRenderer);
            this.mWebView = webView;
            this.mContext = pContext;
        }

        [JavascriptInterface]
        [Export("goToSurvey")]
        public void goToSurvey(string pData)
        {
            SimplicityViewRenderer hybridRenderer;

            // WeakReference allows the garbage collector to collect the old renderer.
            if (hybridWebViewRenderer != null && hybridWebViewRenderer.TryGetTarget(out hybridRenderer))
            {
                (hybridRenderer.Element as SimplicityFormView).InvokeAction(pData, "goToSurvey");
            }
        }
    }

    public class JSSimplicityWebViewClient : WebViewClient
    {
        private Context mContext;

        public JSSimplicityWebViewClient()
        {
        }

        public JSSimplicityWebViewClient(Context pContext)
        {
            mContext = pContext;
        }
        /// <summary>
        /// Adds nothing to the base behaviour.
        /// </summary>
        public override void OnPageStarted(WebView view, string url, Bitmap favicon)
        {
            base.OnPageStarted(view, url, favicon);
        }

        public override void OnPageFinished(WebView view, string url)
        {
            base.OnPageFinished(view, url);
            // Re-run after every load, so openSurvey exists again after each RefreshData reload.
            view.EvaluateJavascript("javascript: " + SimplicityViewRenderer.JSGetFormFunction, null);
        }
    }
}
