/*
 * Holds process-wide state for the app in static members: current activity, theme, company and
 * user, staff and client lists, two SignalR hub connections with their proxies, and a lazily built
 * LocalAuth. On creation it hooks unhandled exceptions into crash reporting and loads the theme.
 * CheckVersion asks the server on a thread-pool thread whether this build is current and opens the
 * version prompt if it is not. The two Connect methods build or reuse a hub connection, start it
 * and register with the hub. Their StateChanged handlers restart the connection when it drops
 * while the user is logged in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Gms.Common;
using Android.OS;
using Android.Widget;
using TelleLio.AndroidAdmin.Helpers;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Microsoft.AspNet.SignalR.Client;
using Newtonsoft.Json;
using SharedCore;
using SharedCore.AuthServices;
using SharedCore.Domain;
using SharedCore.WebServices;
using Xamarin.Auth;
using WebHandler = SharedCore.WebServices.WebHandler;

namespace TelleLio.AndroidAdmin
{
	[Application(SupportsRtl = true)]
	public class BookItApp : Application
	{
		#region Fields

		/// <summary>
		/// Set by the constructor, which Android runs when it creates the application object, so it
		/// is available before OnCreate.
		/// </summary>
		public static BookItApp Current { get; private set; }
		public static Activity CurrentActivity { get; set; }
		public static Helpers.ThemeHelper.ThemeSetting Theme { get; set; }
		public static APPCompany CurrentCompany { get; set; }
		public static APPUser CurrentUser { get; set; }
		public static List<APPUser> AllStaff { get; set; }
		public static List<APPUser> AllClients { get; set; }
		public static Microsoft.AspNet.SignalR.Client.HubConnection ChatHubConnection { get; set; }
		public static Microsoft.AspNet.SignalR.Client.IHubProxy ChatHubProxy { get; set; }
		public static Microsoft.AspNet.SignalR.Client.HubConnection AppointmentHubConnection { get; set; }
		public static Microsoft.AspNet.SignalR.Client.IHubProxy AppointmentHubProxy { get; set; }
		/// <summary>
		/// Backing store for Auth. The getter builds it from the package name on first read, and
		/// assigning null makes the next read build a fresh one.
		/// </summary>
		static LocalAuth _auth { get; set; }
		public static LocalAuth Auth
		{
			get
			{
				if (_auth == null)
				{
					_auth = new LocalAuth(Android.App.Application.Context.PackageName);
				}
				return _auth;
			}
			set
			{
				_auth = value;
			}
		}
		/// <summary>
		/// HandlePendingNotifications clears this hold flag and then shows the dictionaries queued
		/// in PendingNotifications.
		/// </summary>
		public static bool ShouldHoldNotications { get; set; }
		public static List<Dictionary<string, string>> PendingNotifications = new List<Dictionary<string, string>>();

		public static bool IsCalendarCurrentlySynching { get; set; }

		#region Android Life Cycle


		public BookItApp(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
		{
			Current = this;
		}

		/// <summary>
		/// The theme is loaded here, before any activity starts, because the extension methods read
		/// BookItApp.Theme for their colors and fonts.
		/// </summary>
		public override async void OnCreate()
		{
			base.OnCreate();

			AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

			Theme = Helpers.ThemeHelper.GetThemeById(this);
		}

		void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			Exception ex = e.ExceptionObject as Exception;
			Crashes.TrackError(ex);
		}

		/// <summary>
		/// The callback runs on a thread-pool thread, not the UI thread. It gets false when the
		/// server returns nothing or reports an OutOfDate failure. It gets true for any other
		/// reply, including other unsuccessful ones.
		/// </summary>
		public static void CheckVersion(Action<bool> pCallback = null)
		{
			LocalAuth auth = new LocalAuth(Android.App.Application.Context.PackageName);
			if (string.IsNullOrEmpty(auth.DeviceType))
			{
				auth.DeviceType = Helpers.StaticHelper.GetDeviceType();
			}

			System.Threading.ThreadPool.QueueUserWorkItem(async (state) =>
			{
				WebHandler wh = new WebHandler();
				if (string.IsNullOrEmpty(auth.DeviceType))
				{
					auth.DeviceType = Helpers.StaticHelper.GetDeviceType();
				}

				var ret = await wh.CheckVersion(0, auth);
				if (ret != null)
				{
					if (!ret.Success && ret.SubStatus == "OutOfDate")
					{
						//prompt the user that they need to update to a new version to install
						if (CurrentActivity != null)
						{
							CurrentActivity.RunOnUiThread(() =>
							{
								// Skipping when the prompt is already the current activity keeps
								// repeated checks from stacking prompts.
								if (!(CurrentActivity is VersionPromptActivity))
								{
									string url = "";
									if (ret.AppLinks != null && ret.AppLinks.Count > 0)
									{
										// Takes the first link whose LinkTypeId is 1. With no such
										// link, the prompt opens with an empty URL.
										var link = ret.AppLinks.Where(x => x.LinkTypeId == 1).FirstOrDefault();
										if (link != null)
										{
											url = link.AppLink;
										}
									}
									VersionPromptActivity.OpenActivity(CurrentActivity, url);
								}
							});
						}

						if (pCallback != null)
						{
							pCallback(false);
						}
					}
					else
					{
						if (pCallback != null)
						{
							pCallback(true);
						}
					}
				}
				else
				{
					if (pCallback != null)
					{
						pCallback(false);
					}
				}
				return;
			});
		}

		/// <summary>
		/// Exceptions, including those wrapped by the blocking Wait and Result calls, are only
		/// written to the console, so callers get no failure signal.
		/// </summary>
		public static async Task ConnectToChatHub()
		{
			try
			{
				LocalAuth auth = new LocalAuth(Android.App.Application.Context.PackageName);
				// A connection stuck in Connecting is dropped together with its proxy, so the
				// block below builds a new one with a fresh StateChanged handler.
				if (ChatHubConnection != null && ChatHubProxy != null && ChatHubConnection.State == Microsoft.AspNet.SignalR.Client.ConnectionState.Connecting)
				{
					ChatHubProxy = null;
					ChatHubConnection = null;
				}
				if (ChatHubConnection == null)
				{
					ChatHubConnection = new Microsoft.AspNet.SignalR.Client.HubConnection(SharedConfig.ChatHubEndpoint);
					// The server receives the company id, user name and Firebase token as headers.
					// They are read once, when the connection is built.
					ChatHubConnection.Headers.Add("Company", auth.CompanyId.ToString());
					ChatHubConnection.Headers.Add("username", auth.UserName);
					ChatHubConnection.Headers.Add("Device", AccountHandler.GetFirebaseToken());
					ChatHubConnection.TransportConnectTimeout = TimeSpan.FromSeconds(10);

					ChatHubConnection.StateChanged += async (obj) =>
					{
						await ChatHubConnection_StateChanged(obj);
					};
				}

				if (ChatHubProxy == null)
				{
					ChatHubProxy = ChatHubConnection.CreateHubProxy("LannenixHub");
				}
				if (ChatHubConnection.State == Microsoft.AspNet.SignalR.Client.ConnectionState.Disconnected)
				{
					ChatHubConnection.Start().Wait();
				}

				// Asks the hub whether this connection id is registered and calls Connect only if
				// it is not, so a reused connection is not registered twice.
				bool isOnline = ChatHubProxy.Invoke<bool>("CtxIsOnline", ChatHubConnection.ConnectionId).Result;

				if (!isOnline)
				{
					await ChatHubProxy.Invoke("Connect");
				}
			}
			catch (Exception ex)
			{
				System.Console.WriteLine(ex.StackTrace);
			}
		}

		/// <summary>
		/// Restarts only on Disconnected, and only while both LocalAuth and the stored preferences
		/// say the user is logged in. Unlike ConnectToChatHub, it checks online status by user id
		/// rather than by connection id.
		/// </summary>
		static async Task ChatHubConnection_StateChanged(Microsoft.AspNet.SignalR.Client.StateChange obj)
		{
			try
			{
			if (ChatHubConnection.State == Microsoft.AspNet.SignalR.Client.ConnectionState.Disconnected && ChatHubConnection.State != Microsoft.AspNet.SignalR.Client.ConnectionState.Reconnecting)
			{
				LocalAuth auth = new LocalAuth(Android.App.Application.Context.PackageName);
				if (ChatHubConnection != null && auth.IsLoggedIn() & StaticPreferences.IsUserLoggedIn(Android.App.Application.Context))
				{
					if (ChatHubProxy == null)
					{
						ChatHubProxy = ChatHubConnection.CreateHubProxy("LannenixHub");
					}
					ChatHubConnection.Start().Wait();

					bool isOnline = ChatHubProxy.Invoke<bool>("IsOnline", auth.UserId).Result;

					if (!isOnline)
					{
						await ChatHubProxy.Invoke("Connect");
					}
				}
			}
			}
			catch (Exception ex)
			{
				System.Console.WriteLine(ex.StackTrace);
			}
		}

		/// <summary>
		/// Follows the same pattern as ConnectToChatHub, against the same endpoint but a different
		/// hub. The difference is that Connect is always invoked with the company id from the
		/// shared Auth, with no online check first.
		/// </summary>
		public static async Task ConnectToAppointmentHub()
		{
			try
			{
				LocalAuth auth = new LocalAuth(Android.App.Application.Context.PackageName);
				if (AppointmentHubConnection != null && AppointmentHubProxy != null && AppointmentHubConnection.State == Microsoft.AspNet.SignalR.Client.ConnectionState.Connecting)
				{
					AppointmentHubProxy = null;
					AppointmentHubConnection = null;
				}
				if (AppointmentHubConnection == null)
				{
					AppointmentHubConnection = new Microsoft.AspNet.SignalR.Client.HubConnection(SharedConfig.ChatHubEndpoint);
					AppointmentHubConnection.Headers.Add("Company", auth.CompanyId.ToString());
					AppointmentHubConnection.Headers.Add("username", auth.UserName);
					AppointmentHubConnection.Headers.Add("Device", AccountHandler.GetFirebaseToken());
					AppointmentHubConnection.TransportConnectTimeout = TimeSpan.FromSeconds(10);

					AppointmentHubConnection.StateChanged += async (obj) =>
					{
						await AppointmentHubConnection_StateChanged(obj);
					};
				}

				if (AppointmentHubProxy == null)
				{
					AppointmentHubProxy = AppointmentHubConnection.CreateHubProxy("LannenixAppointmentHub");
				}
				if (AppointmentHubConnection.State == Microsoft.AspNet.SignalR.Client.ConnectionState.Disconnected)
				{
					AppointmentHubConnection.Start().Wait();

				}   
				await AppointmentHubProxy.Invoke("Connect", Auth.CompanyId);
			}
			catch (Exception ex)
			{
				System.Console.WriteLine(ex.StackTrace);
			}
		}

		/// <summary>
		/// Mirrors the chat handler for the appointment hub, but any exception is discarded without
		/// a trace.
		/// </summary>
		static async Task AppointmentHubConnection_StateChanged(Microsoft.AspNet.SignalR.Client.StateChange obj)
		{
			try
			{
				if (AppointmentHubConnection.State == Microsoft.AspNet.SignalR.Client.ConnectionState.Disconnected && AppointmentHubConnection.State != Microsoft.AspNet.SignalR.Client.ConnectionState.Reconnecting)
				{
					LocalAuth auth = new LocalAuth(Android.App.Application.Context.PackageName);
					if (AppointmentHubConnection != null && auth.IsLoggedIn() & StaticPreferences.IsUserLoggedIn(Android.App.Application.Context))
					{

						if (AppointmentHubProxy == null)
						{
							AppointmentHubProxy = AppointmentHubConnection.CreateHubProxy("LannenixAppointmentHub");
						}
						AppointmentHubConnection.Start().Wait();

						await AppointmentHubProxy.Invoke("Connect", Auth.CompanyId);
					}
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Removes the handler added in OnCreate so the static AppDomain event no longer references
		/// this instance.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			AppDomain.CurrentDomain.UnhandledException -= CurrentDomain_UnhandledException;
			base.Dispose(disposing);
		}

		/// <summary>
		/// Clears the hold flag first, then shows and removes each queued item that has both a
		/// subject and a body key. Items missing either key stay queued.
		/// </summary>
		public static void HandlePendingNotifications(Context pCtx)
		{
			ShouldHoldNotications = false;

			LocalAuth auth = new LocalAuth(pCtx.PackageName);

			if (PendingNotifications != null && PendingNotifications.Count > 0)
			{
				// Iterating over a copy lets the loop remove items from PendingNotifications
				// without invalidating the enumerator.
				var dict = PendingNotifications.ToList();
				foreach (var item in dict)
				{
					if (item.ContainsKey("subject") && item.ContainsKey("body"))
					{
						NotificationHelper.GenerateNotification(Application.Context, item);
						PendingNotifications.Remove(item);
					}
				}
			}
		}

		#endregion  Android Life Cycle
		#endregion Fields
	}
}
