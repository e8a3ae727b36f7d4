// Stand-in for the Android host's Mono.Android API: Google Play Services (Android.Gms.Common), Firebase
// (FirebaseApp, instance id, messaging), Xamarin.Android.Net.AndroidClientHandler and the Xamarin.Forms
// Android renderers (Xamarin.Forms.Platform.Android), written from the app's calls. Play Services report
// success, the instance id's token changes when AndroidHost.RefreshToken says so, and push messages are handed in
// by AndroidHost.DeliverPush.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;

namespace Android.Gms.Common
{
    public class ConnectionResult : Java.Lang.Object
    {
        public const int Success = 0, ServiceMissing = 1, ServiceVersionUpdateRequired = 2, ServiceDisabled = 3;
    }

    public class GoogleApiAvailability : Java.Lang.Object
    {
        public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();
        /// <summary>
        /// Always reports Success whatever the device; Play Services checks whether the services
        /// are installed, enabled and up to date.
        /// </summary>
        public int IsGooglePlayServicesAvailable(Context context) => ConnectionResult.Success;
        /// <summary>
        /// Always false here; Play Services returns true for errors the user can resolve, such as
        /// ServiceMissing or ServiceVersionUpdateRequired.
        /// </summary>
        public bool IsUserResolvableError(int errorCode) => false;
        /// <summary>
        /// Gives "SUCCESS" for every code; Play Services names the error that matches the code.
        /// </summary>
        public string GetErrorString(int errorCode) => "SUCCESS";
    }
}

namespace Firebase
{
    public class FirebaseApp : Java.Lang.Object
    {
        public static FirebaseApp Instance { get; private set; }
        public static FirebaseApp InitializeApp(Context context) => Instance ??= new FirebaseApp();
    }
}

namespace Firebase.Iid
{
    public class FirebaseInstanceId : Java.Lang.Object
    {
        public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();
        int generation;
        /// <summary>
        /// The token is built locally from the package name and the refresh count, for example
        /// "device-token-app" and then "device-token-app-1" after one NewToken call; Firebase gets
        /// its tokens from its servers.
        /// </summary>
        public string Token => "device-token-" + AndroidHost.PackageName + (generation == 0 ? "" : "-" + generation);
        /// <summary>The device's "token" command: Firebase hands out a new token.</summary>
        internal void NewToken() => generation++;
        public string Id => "device-id";
    }

    public class FirebaseInstanceIdService : Service
    {
        public virtual void OnTokenRefresh() { }
    }
}

namespace Firebase.Messaging
{
    public class RemoteMessage : Java.Lang.Object
    {
        public RemoteMessage(IDictionary<string, string> data) { Data = new Dictionary<string, string>(data); }
        public IDictionary<string, string> Data { get; }
        public string From => "stand-in";

        public class Notification : Java.Lang.Object
        {
            public string Title { get; set; }
            public string Body { get; set; }
        }
    }

    public class FirebaseMessagingService : Service
    {
        public virtual void OnMessageReceived(RemoteMessage message) { }
    }
}

namespace Xamarin.Android.Net
{
    /// <summary>Hands requests on to the ordinary .NET handler; AndroidHost counts the requests under way.</summary>
    public class AndroidClientHandler : System.Net.Http.HttpClientHandler
    {
        protected override async System.Threading.Tasks.Task<System.Net.Http.HttpResponseMessage> SendAsync(System.Net.Http.HttpRequestMessage request, System.Threading.CancellationToken cancellationToken)
        {
            System.Threading.Interlocked.Increment(ref AndroidHost.requestsUnderWay);
            try { return await base.SendAsync(request, cancellationToken); }
            finally { System.Threading.Interlocked.Decrement(ref AndroidHost.requestsUnderWay); }
        }
    }
}

namespace Xamarin.Forms
{
    /// <summary>Forms start-up on Android; the core package needs nothing more here.</summary>
    public static class Forms
    {
        /// <summary>
        /// Does nothing here; in Xamarin.Forms, Init sets up the Android platform services before
        /// any page is shown.
        /// </summary>
        public static void Init(global::Android.Content.Context activity, global::Android.OS.Bundle bundle) { }
    }

    /// <summary>Names the renderer of a Forms element (the platform assembly defines it).</summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : Attribute
    {
        public ExportRendererAttribute(Type handler, Type target) { }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Xamarin.Forms.Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement) { OldElement = oldElement; NewElement = newElement; }
        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    /// <summary>A renderer pairs a Forms element with a native control.</summary>
    public abstract class ViewRenderer<TView, TNativeView> : global::Android.Widget.FrameLayout
        where TView : Xamarin.Forms.View where TNativeView : global::Android.Views.View
    {
        protected ViewRenderer(Context context) : base(context) { }
        public TView Element { get; private set; }
        public TNativeView Control { get; private set; }

        protected void SetNativeControl(TNativeView control)
        {
            if (Control != null) RemoveView(Control);
            Control = control;
            AddView(control);
        }

        /// <summary>Attaches the renderer to an element (what Forms does when it shows the element).</summary>
        public void SetElement(TView element)
        {
            var old = Element;
            Element = element;
            OnElementChanged(new ElementChangedEventArgs<TView>(old, element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TView> e) { }
    }

    public class WebViewRenderer : ViewRenderer<Xamarin.Forms.WebView, global::Android.Webkit.WebView>
    {
        public WebViewRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)
        {
            base.OnElementChanged(e);
            if (Control == null && e.NewElement != null) SetNativeControl(new global::Android.Webkit.WebView(Context));
        }
    }

    /// <summary>A Forms page shown as a support fragment: the page's WebView gets the renderer an ExportRenderer names (else WebViewRenderer, which loads the url source and reports navigations to the element).</summary>
    public static class PageExtensions
    {
        public static global::Android.Support.V4.App.Fragment CreateSupportFragment(this Xamarin.Forms.ContentPage page, Context context) => new PageFragment(page);
        public static global::Android.Support.V4.App.Fragment CreateFragment(this Xamarin.Forms.ContentPage page, Context context) => new PageFragment(page);

        class PageFragment : global::Android.Support.V4.App.Fragment
        {
            readonly Xamarin.Forms.ContentPage page;
            public PageFragment(Xamarin.Forms.ContentPage page) { this.page = page; }

            public override global::Android.Views.View OnCreateView(global::Android.Views.LayoutInflater inflater, global::Android.Views.ViewGroup container, global::Android.OS.Bundle savedInstanceState)
            {
                var root = new global::Android.Widget.FrameLayout(Activity);
                if (page.Content is Xamarin.Forms.WebView webView) root.AddView(Platform.CreateRenderer(webView, Activity));
                return root;
            }
        }
    }

    public static class Platform
    {
        static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Xamarin.Forms.VisualElement, global::Android.Views.View> renderers = new System.Runtime.CompilerServices.ConditionalWeakTable<Xamarin.Forms.VisualElement, global::Android.Views.View>();

        public static global::Android.Views.View GetRenderer(this Xamarin.Forms.VisualElement element) => renderers.TryGetValue(element, out var renderer) ? renderer : null;

        internal static global::Android.Views.View CreateRenderer(Xamarin.Forms.WebView element, Context context)
        {
            var rendererType = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic)
                .SelectMany(a => a.GetCustomAttributesData())
                .Where(d => d.AttributeType == typeof(Xamarin.Forms.ExportRendererAttribute) && (Type)d.ConstructorArguments[0].Value == element.GetType())
                .Select(d => (Type)d.ConstructorArguments[1].Value).FirstOrDefault();
            var renderer = rendererType != null ? (WebViewRenderer)Activator.CreateInstance(rendererType, context) : new WebViewRenderer(context);
            renderer.SetElement(element);
            if (rendererType == null)
            {
                var client = new NavigatingClient(element);
                renderer.Control.SetWebViewClient(client);
                // As Forms does, the element hears of its own source's navigation (and may cancel it).
                if (element.Source is Xamarin.Forms.UrlWebViewSource source && !client.ShouldOverrideUrlLoading(renderer.Control, source.Url))
                    renderer.Control.LoadUrl(source.Url);
            }
            renderers.AddOrUpdate(element, renderer);
            return renderer;
        }

        class NavigatingClient : global::Android.Webkit.WebViewClient
        {
            readonly Xamarin.Forms.WebView element;
            public NavigatingClient(Xamarin.Forms.WebView element) { this.element = element; }

            public override bool ShouldOverrideUrlLoading(global::Android.Webkit.WebView view, string url)
            {
                var args = new Xamarin.Forms.WebNavigatingEventArgs(Xamarin.Forms.WebNavigationEvent.NewPage, new Xamarin.Forms.UrlWebViewSource { Url = url }, url);
                ((Xamarin.Forms.IWebViewController)element).SendNavigating(args);
                return args.Cancel;
            }
        }
    }

}

namespace Org.Json
{
    public class JSONException : Exception
    {
        public JSONException(string message) : base(message) { }
    }
}
