/*
 * Keeps app-wide state in static properties: the current activity, theme, company, user, staff,
 * sign-in data and chat hub connection. The runtime creates one instance, which records itself in
 * Current. In OnCreate it routes unhandled exceptions to App Center and loads the theme.
 * ConnectToChatHub builds the SignalR connection with the account's headers on first use and
 * reuses it afterwards. Notifications can be queued while ShouldHoldNotications is true and
 * replayed later by HandlePendingNotifications.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Microsoft.AppCenter.Crashes;
using SharedCore;
using SharedCore.AuthServices;
using SharedCore.Domain;
using TelleLio.AndroidNS.Helpers;

namespace TelleLio.AndroidNS
{
    /// <summary>
    /// The customer app's application object; its static properties hold the session shared by
    /// every screen (the files that say TelleLioApp mean this class).
    /// </summary>
    [Application(SupportsRtl = true)]
    public class BookItApp : Application
    {
        public static BookItApp Current { get; private set; }
        public static Activity CurrentActivity { get; set; }
        public static ThemeHelper.ThemeSetting Theme { get; set; }
        public static APPCompany CurrentCompany { get; set; }
        public static APPUser CurrentUser { get; set; }
        public static List<APPUser> AllStaff { get; set; }
        public static Microsoft.AspNet.SignalR.Client.HubConnection ChatHubConnection { get; set; }
        public static Microsoft.AspNet.SignalR.Client.IHubProxy ChatHubProxy { get; set; }

        static LocalAuth _auth;
        /// <summary>Created from the package name on first read.</summary>
        public static LocalAuth Auth
        {
            get
            {
                if (_auth == null)
                {
                    _auth = new LocalAuth(Application.Context.PackageName);
                }
                return _auth;
            }
            // Setting null makes the next read build a fresh LocalAuth.
            set { _auth = value; }
        }

        /// <summary>While true, incoming notifications wait in PendingNotifications.</summary>
        public static bool ShouldHoldNotications { get; set; }
        /// <summary>
        /// Each entry is the key-value payload of one notification.
        /// </summary>
        public static List<Dictionary<string, string>> PendingNotifications = new List<Dictionary<string, string>>();

        public BookItApp(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        {
            // Set in the constructor, so Current is available before OnCreate runs.
            Current = this;
        }

        public override void OnCreate()
        {
            base.OnCreate();
            // Only Exception objects are tracked; any other thrown object arrives as null.
            AppDomain.CurrentDomain.UnhandledException += (s, e) => Crashes.TrackError(e.ExceptionObject as Exception);
            Theme = ThemeHelper.GetThemeById(this);
        }

        /// <summary>
        /// Connects the chat hub for the signed-in account, reusing a live connection; failures are
        /// only written to the console.
        /// </summary>
        public static async Task ConnectToChatHub()
        {
            try
            {
                // A connection stuck in Connecting is discarded together with its proxy, so the
                // code below builds a new one.
                if (ChatHubConnection != null && ChatHubConnection.State == Microsoft.AspNet.SignalR.Client.ConnectionState.Connecting)
                {
                    ChatHubProxy = null;
                    ChatHubConnection = null;
                }
                if (ChatHubConnection == null)
                {
                    ChatHubConnection = new Microsoft.AspNet.SignalR.Client.HubConnection(SharedConfig.ChatHubEndpoint);
                    // Headers are added only when a connection is built, so an existing connection
                    // keeps the Auth values it was built with.
                    ChatHubConnection.Headers.Add("Company", Auth.CompanyId.ToString());
                    ChatHubConnection.Headers.Add("username", Auth.UserName);
                    ChatHubConnection.Headers.Add("Device", AccountHandler.GetFirebaseToken());
                    // Limits each transport's connect attempt to 10 seconds.
                    ChatHubConnection.TransportConnectTimeout = TimeSpan.FromSeconds(10);
                    ChatHubProxy = ChatHubConnection.CreateHubProxy("LannenixHub");
                }
                if (ChatHubConnection.State == Microsoft.AspNet.SignalR.Client.ConnectionState.Disconnected)
                {
                    // Only a Disconnected connection is started; a Connected one is reused as it
                    // is.
                    await ChatHubConnection.Start();
                }
                // Asks the hub whether this connection id is online and calls Connect only when it
                // is not.
                if (!await ChatHubProxy.Invoke<bool>("CtxIsOnline", ChatHubConnection.ConnectionId))
                {
                    await ChatHubProxy.Invoke("Connect");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>Stops holding notifications and shows the queued ones that have a subject and body.</summary>
        public static void HandlePendingNotifications(Context pCtx)
        {
            ShouldHoldNotications = false;
            // Iterates over a copy because handled items are removed during the loop. Items
            // missing a subject or body stay queued.
            foreach (var item in PendingNotifications.ToList())
            {
                if (item.ContainsKey("subject") && item.ContainsKey("body"))
                {
                    NotificationHelper.GenerateNotification(pCtx, item);
                    PendingNotifications.Remove(item);
                }
            }
        }
    }
}
