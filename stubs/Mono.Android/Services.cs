// Stand-in for the Android host's Mono.Android API: Google Play Services (Android.Gms.Common), Firebase
// (FirebaseApp, instance id, messaging), Xamarin.Android.Net.AndroidClientHandler and the Xamarin.Forms
// Android renderers (Xamarin.Forms.Platform.Android), written from the app's calls. Play Services report
// success, the instance id is a fixed token, and push messages are handed in by AndroidHost.DeliverPush.
using System;
using System.Collections.Generic;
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
        public int IsGooglePlayServicesAvailable(Context context) => ConnectionResult.Success;
        public bool IsUserResolvableError(int errorCode) => false;
        public string GetErrorString(int errorCode) => "SUCCESS";
        public Dialog GetErrorDialog(Android.App.Activity activity, int errorCode, int requestCode) => new Dialog(activity);
    }
}

namespace Firebase
{
    public class FirebaseApp : Java.Lang.Object
    {
        public static FirebaseApp Instance { get; private set; }
        public static FirebaseApp InitializeApp(Context context) => Instance ??= new FirebaseApp();
        public static FirebaseApp InitializeApp(Context context, FirebaseOptions options) => InitializeApp(context);
    }

    public class FirebaseOptions : Java.Lang.Object
    {
        public class Builder : Java.Lang.Object
        {
            public Builder SetApplicationId(string id) => this;
            public Builder SetApiKey(string key) => this;
            public Builder SetGcmSenderId(string id) => this;
            public FirebaseOptions Build() => new FirebaseOptions();
        }
    }
}

namespace Firebase.Iid
{
    public class FirebaseInstanceId : Java.Lang.Object
    {
        public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();
        public string Token => "device-token-" + AndroidHost.PackageName;
        public string Id => "device-id";
        public void DeleteInstanceId() { }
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
        public string MessageId { get; } = Guid.NewGuid().ToString();
        public Notification GetNotification() => null;

        public class Notification : Java.Lang.Object
        {
            public string Title { get; set; }
            public string Body { get; set; }
        }
    }

    public class FirebaseMessagingService : Service
    {
        public virtual void OnMessageReceived(RemoteMessage message) { }
        public virtual void OnNewToken(string token) { }
        public virtual void OnDeletedMessages() { }
    }

    public class FirebaseMessaging : Java.Lang.Object
    {
        public static FirebaseMessaging Instance { get; } = new FirebaseMessaging();
        public void SubscribeToTopic(string topic) { }
        public void UnsubscribeFromTopic(string topic) { }
    }
}

namespace Xamarin.Android.Net
{
    /// <summary>Hands requests on to the ordinary .NET handler.</summary>
    public class AndroidClientHandler : System.Net.Http.HttpClientHandler
    {
        public TimeSpan ReadTimeout { get; set; } = TimeSpan.FromSeconds(100);
        public TimeSpan ConnectTimeout { get; set; } = TimeSpan.FromSeconds(120);
    }
}

namespace Xamarin.Forms
{
    /// <summary>Forms start-up on Android; the core package needs nothing more here.</summary>
    public static class Forms
    {
        public static bool IsInitialized { get; private set; }
        public static void Init(global::Android.Content.Context activity, global::Android.OS.Bundle bundle) => IsInitialized = true;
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
        protected virtual void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) { }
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

    public class FormsAppCompatActivity : global::Android.Support.V7.App.AppCompatActivity
    {
        protected void LoadApplication(Xamarin.Forms.Application application) { }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : Attribute
    {
        public ExportRendererAttribute(Type handler, Type target) { Handler = handler; Target = target; }
        public Type Handler { get; }
        public Type Target { get; }
    }
}

namespace Org.Json
{
    public class JSONException : Exception
    {
        public JSONException(string message) : base(message) { }
    }
}
