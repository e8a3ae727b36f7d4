/*
 * Shows an external web form inside a WebView by loading generated HTML whose iframe points at the
 * element's Uri. Script in that page turns postMessage events from the form into calls on the
 * FormExtJSBridge registered as "jsBridge". FormJsWebViewClient broadcasts page-load start and
 * finish. FormExtViewRendererChangeListener turns these broadcasts into UI-thread callbacks.
 * SubmitForm sends a submit message the other way, from native code into the iframe.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Support.V4.Widget;
using Android.Webkit;
using Android.Widget;
using Java.Interop;
using Newtonsoft.Json;
using SharedCore.CustomControls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Debug = System.Diagnostics.Debug;
using LayoutParams = Android.Widget.FrameLayout.LayoutParams;

namespace CustomControls.Android
{
    /// <summary>
    /// Receives the page-load broadcasts and runs the matching action on the UI thread of the given
    /// activity.
    /// </summary>
    public class FormExtViewRendererChangeListener : BroadcastReceiver
    {
        /// <summary>
        /// Intent action for the broadcasts. It keeps them apart from the Stripe listener's
        /// broadcasts, which use the same extra names.
        /// </summary>
        public static string KEY = "FormExtviewRendererChangeKey";
        public static string EXTRA_PAGE_LOAD_STARTED = "ExtraPageLoadStarted";
        public static string EXTRA_PAGE_LOAD_FINISHED = "ExtraPageLoadFinished";

        private Action mPageLoadStartAction;
        private Action mPageLoadFinishAction;
        Activity thisActivity;
        public FormExtViewRendererChangeListener(Action pPageLoadStartAction, Action pPageLoadFinishAction, Activity act)
        {
            mPageLoadStartAction = pPageLoadStartAction;
            mPageLoadFinishAction = pPageLoadFinishAction;
            thisActivity = act;
        }

        public override void OnReceive(Context context, Intent intent)
        {
            // The start flag is checked first, so an intent carrying both flags runs only the
            // start action, and one carrying neither runs nothing.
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

    public class FormExtViewRenderer : WebViewRenderer
    {
        private Context mContext;
        private NestedScrollView mScrollParent;
        public FormExtViewRenderer(Context pContext)
                : base(pContext)
        {
            mContext = pContext;
        }
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)
        {
            base.OnElementChanged(e);

            // Teardown for a detached element; the "as" cast with ?. skips Cleanup when the old
            // element is not a FormExtView.
            if (e.OldElement != null)
            {
                Control.RemoveJavascriptInterface("resize");
                Control.RemoveJavascriptInterface("validation");
                Control.RemoveJavascriptInterface("touchstart");
                Control.RemoveJavascriptInterface("touchend");
                Control.RemoveJavascriptInterface("submitted");

                var myElement = e.OldElement as FormExtView;
                myElement?.Cleanup();
            }
            if (e.NewElement != null)
            {
                // Provisional size, 200 pixels wide and wrapping its content, kept until the
                // page's first resize event replaces it.
                var layout = new LinearLayout.LayoutParams(200, LayoutParams.WrapContent);
                this.Control.LayoutParameters= layout;
                // The client broadcasts load start and finish for the listener above.
                Control.SetWebViewClient(new FormJsWebViewClient(mContext));
                Control.Settings.DomStorageEnabled = true;
                // Needed for both the message-handling script in the host page and the bridge
                // calls it makes.
                Control.Settings.JavaScriptEnabled = true;
                Control.Settings.UseWideViewPort = true;

                // The address is pasted verbatim between single quotes in the script below.
                var formUri = (Element as FormExtView).Uri;

                // The handler destructures event.data into id, event and data, forwards the five
                // known event names to jsBridge, and ignores any others. The iframe's src is set
                // only after a 1000 ms delay. Braces are doubled because this is an interpolated
                // C# string.
                var vhtml = $@"<html><head>
                          <meta name='viewport' content='width=device-width, minimum-scale=1.0, maximum-scale=1.0, user-scalable=no' />
                                </head><body><iframe id='iframe' src='' style='width: 100%;' frameBorder='0'>
                                    </iframe>
                            <script>
                            const exec = function ({{ data: {{ id, event, data }} = {{}} }}) {{ 
                            console.log('Event -' + event);
                            switch (event) {{
                                case 'resize': {{
                                       jsBridge.resize(data.height);
                                    break
                                }}
                                case 'validation': {{ 
                                         jsBridge.validation(data.isValid);
                                    break
                                }}
                                case 'touchend': {{ 
                                         jsBridge.touchend();
                                    break
                                }}
                                case 'touchstart': {{ 
                                         jsBridge.touchstart();
                                    break
                                }}
                                case 'submitted': {{ 
                                         jsBridge.submitted();
                                    break
                                }}
                                default: 
                                    break 
                            }}
                        }}

                        window.addEventListener('message', exec);
                        (function() {{
                            setTimeout(function(){{
                                let frame = document.getElementById('iframe');
                                frame.setAttribute('src', '{formUri}');
                            }}, 1000);
                        
                        }})();
                        </script> 
                        </body></html>";

                Control.LoadData(vhtml, "text/html", "utf-8");

                // Starting minimum height; resize from the bridge raises it once the form reports
                // its content height.
                this.Control.SetMinimumHeight(1);
                // Registered under "jsBridge", the name the host script calls. The bridge gets
                // this renderer plus the native WebView it resizes.
                Control.AddJavascriptInterface(new FormExtJSBridge(this, Control, mContext), "jsBridge");

                this.Control.NestedScrollingEnabled = true;
                this.Control.VerticalScrollBarEnabled = true;
                this.Control.SetBackgroundColor(global::Android.Graphics.Color.White);
            }
        }

        public void SubmitForm()
        {
            // Posts {event: 'submit'} to the iframe's window with target origin '*'. The message
            // goes to whatever document the iframe holds at that moment.
            Control.LoadUrl($"javascript:document.getElementById('iframe').contentWindow.postMessage({{\r\n            event: 'submit'\r\n            }}, '*')");

        }
    }
}
