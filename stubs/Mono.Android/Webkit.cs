// Stand-in for the Android host's Mono.Android API: Android.Webkit (WebView and its clients), written from the
// app's calls. No page is loaded: the view records what it was asked to show and tells its client the page
// started and finished, so the app's flow goes on. The app's own LoadUrl/LoadData load at once; a link the
// user follows (AndroidHost.FollowLink) is first offered to the client's ShouldOverrideUrlLoading, and the
// page's script calls (AndroidHost.CallScript) reach the [JavascriptInterface] methods of the added bridges.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Webkit
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class JavascriptInterfaceAttribute : Attribute { }

    public interface IValueCallback : Android.Runtime.IJavaObject
    {
        void OnReceiveValue(Java.Lang.Object value);
    }

    public class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }
        public bool DomStorageEnabled { get; set; }
        public bool AllowFileAccess { get; set; }
        public bool LoadWithOverviewMode { get; set; }
        public bool UseWideViewPort { get; set; }
        public void SetPluginState(PluginState state) { }
        public LayoutAlgorithm LayoutAlgorithm { get; set; }

        public sealed class PluginState : Java.Lang.Object { public static readonly PluginState On = new PluginState(), Off = new PluginState(), OnDemand = new PluginState(); }
    }

    public sealed class LayoutAlgorithm : Java.Lang.Object { public static readonly LayoutAlgorithm Normal = new LayoutAlgorithm(), SingleColumn = new LayoutAlgorithm(), TextAutosizing = new LayoutAlgorithm(); }

    public class WebView : ViewGroup
    {
        WebViewClient client = new WebViewClient();

        public WebView(Context context) : base(context) { }
        public WebView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public WebView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        protected WebView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public WebSettings Settings { get; } = new WebSettings();
        public string Url { get; private set; }
        public string Title => Url;
        /// <summary>The HTML handed to LoadData/LoadDataWithBaseURL, if any.</summary>
        public string Data { get; private set; }
        /// <summary>Scripts run with EvaluateJavascript or javascript: urls.</summary>
        public List<string> Scripts { get; } = new List<string>();
        public Dictionary<string, Java.Lang.Object> JavascriptInterfaces { get; } = new Dictionary<string, Java.Lang.Object>();
        public int Progress => 100;
        public void GoBack() { }

        public void SetWebViewClient(WebViewClient client) => this.client = client ?? new WebViewClient();
        public void AddJavascriptInterface(Java.Lang.Object obj, string interfaceName) => JavascriptInterfaces[interfaceName] = obj;
        public void RemoveJavascriptInterface(string name) => JavascriptInterfaces.Remove(name);

        public void LoadUrl(string url)
        {
            if (url != null && url.StartsWith("javascript:")) { Scripts.Add(url.Substring(11)); return; }
            Navigate(url, null);
        }

        /// <summary>The names of the request headers the app sent with its last page load.</summary>
        public ICollection<string> HeaderNames { get; private set; } = new List<string>();
        public void LoadUrl(string url, IDictionary<string, string> additionalHttpHeaders)
        {
            LoadUrl(url);
            HeaderNames = additionalHttpHeaders.Keys;
        }
        public void LoadData(string data, string mimeType, string encoding) => Navigate("about:blank", data);
        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl) => Navigate(baseUrl ?? "about:blank", data);
        public void Destroy() { }
        public void OnPause() { }
        public void OnResume() { }

        public void EvaluateJavascript(string script, IValueCallback resultCallback)
        {
            Scripts.Add(script);
            if (resultCallback != null) AndroidHost.Post(() => resultCallback.OnReceiveValue(new Java.Lang.String("null")));
        }

        /// <summary>Loads a page the app asked for: the client hears it started and finished.</summary>
        public void Navigate(string url, string data)
        {
            Url = url;
            Data = data;
            HeaderNames = new List<string>();
            AndroidHost.Post(() =>
            {
                client.OnPageStarted(this, url, null);
                client.OnPageFinished(this, url);
            });
        }

        /// <summary>A link on the page followed by the user: the client may take it over, else it is loaded.</summary>
        public void FollowLink(string url)
        {
            if (!client.ShouldOverrideUrlLoading(this, url)) Navigate(url, null);
        }
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;
        public virtual void OnPageStarted(WebView view, string url, Bitmap favicon) { }
        public virtual void OnPageFinished(WebView view, string url) { }
    }
}
