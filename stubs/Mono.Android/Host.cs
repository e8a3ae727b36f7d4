// Stand-in for the Android host's Mono.Android API: the host side. AndroidHost is what the device program
// drives: it holds the app's generated Resource type and folders, owns the single UI thread, starts the
// Application and its launcher activity, keeps the activity stack, and records toasts, dialogs,
// notifications and intents for other apps so they can be shown. It does what the user does (taps, typing,
// picks, scrolls, links and a page's script calls on web views) and what the phone does by itself (push
// messages, notification taps, a new Firebase token, system broadcasts, the answers of the phone's own apps).
// The device calls Run/Post to act on the UI thread and WaitForIdle after each command, then reads
// CurrentActivity, TopDialog, TakeToasts(), TakeOutsideIntents() and LayoutViews().
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public static class AndroidHost
    {
        static readonly UiLoop ui = new UiLoop();
        static readonly List<Activity> stack = new List<Activity>();
        static readonly List<Dialog> dialogs = new List<Dialog>();
        static readonly List<string> toasts = new List<string>();
        internal static int requestsUnderWay;

        /// <summary>The app's generated Resource class (nested Id, Layout, String, ... classes of int fields).</summary>
        public static Type ResourceType { get; set; }
        /// <summary>The folder holding the app's res/ files (layout/, values/, ...).</summary>
        public static string ResourcesDir { get; set; }
        /// <summary>The folder holding the app's assets (Assets.Open reads here).</summary>
        public static string AssetsDir { get; set; }
        /// <summary>The app's private data folder (files, cache, shared preferences, databases).</summary>
        public static string DataDir { get; set; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "android-data");
        public static string PackageName { get; set; } = "com.tellelio.app";
        public static string VersionName { get; set; } = "1.0";

        public static Application Application { get; private set; }
        /// <summary>Activities from bottom to top.</summary>
        public static IReadOnlyList<Activity> Activities { get { lock (stack) return stack.ToList(); } }
        public static Activity CurrentActivity { get { lock (stack) return stack.LastOrDefault(a => !a.IsFinishing) ?? stack.LastOrDefault(); } }
        /// <summary>Dialogs now showing over the shown activity (those of a covered one wait behind it), oldest first.</summary>
        public static IReadOnlyList<Dialog> Dialogs { get { var shown = CurrentActivity; lock (dialogs) return dialogs.Where(d => d.OwnerActivity == shown).ToList(); } }
        public static Dialog TopDialog => Dialogs.LastOrDefault();
        public static List<Notification> Notifications { get; } = new List<Notification>();
        /// <summary>Every notification posted so far, in order (the device taps them by this index).</summary>
        public static List<Notification> PostedNotifications { get; } = new List<Notification>();
        static readonly List<string> outsideIntents = new List<string>();
        /// <summary>Exceptions thrown by work on the UI thread (on a phone these would crash the app).</summary>
        public static List<Exception> Errors { get; } = new List<Exception>();
        public static Thread UiThread => ui.Thread;
        public static bool IsUiThread => Thread.CurrentThread == ui.Thread;

        /// <summary>Creates the app's Application class through the constructor Android uses.</summary>
        public static Application CreateApplication(Type applicationType)
        {
            var ctor = applicationType.GetConstructor(new[] { typeof(IntPtr), typeof(Android.Runtime.JniHandleOwnership) });
            return ctor != null
                ? (Application)ctor.Invoke(new object[] { IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer })
                : (Application)Activator.CreateInstance(applicationType);
        }

        /// <summary>The activity marked MainLauncher = true in an app assembly.</summary>
        public static Type FindLauncher(Assembly appAssembly) =>
            appAssembly.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);

        /// <summary>Runs Application.OnCreate, then starts the launcher activity, all on the UI thread.</summary>
        public static void Start(Application app, Type launcherActivity)
        {
            Application = app;
            Application.Context = app;
            System.IO.Directory.CreateDirectory(DataDir);
            Run(() =>
            {
                app.OnCreate();
                var intent = new Intent(app, launcherActivity);
                intent.SetAction(Intent.ActionMain);
                Launch(intent, -1, null);
            });
        }

        /// <summary>Queues work on the UI thread.</summary>
        public static void Post(Action action, long delayMillis = 0) => ui.Enqueue(action, delayMillis);

        /// <summary>Runs work on the UI thread and waits for it; exceptions are passed on to the caller.</summary>
        public static void Run(Action action)
        {
            if (IsUiThread) { action(); return; }
            Exception error = null;
            using var done = new ManualResetEventSlim();
            ui.Enqueue(() =>
            {
                try { action(); }
                catch (Exception e) { error = e; }
                finally { done.Set(); }
            }, 0, false);
            done.Wait();
            if (error != null) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
        }

        public static T Run<T>(Func<T> func)
        {
            T result = default;
            Run(() => { result = func(); });
            return result;
        }

        /// <summary>
        /// Waits until the UI thread has had nothing to run (and no timer due within timerHorizon) and no web
        /// request made through AndroidClientHandler was under way, for a whole quietPeriod, so work that comes
        /// back from background threads is included. False on timeout.
        /// </summary>
        public static bool WaitForIdle(TimeSpan timeout, TimeSpan quietPeriod, TimeSpan timerHorizon)
        {
            var end = DateTime.UtcNow + timeout;
            var quietSince = DateTime.UtcNow;
            while (DateTime.UtcNow < end)
            {
                if (!ui.IsIdle(timerHorizon) || Volatile.Read(ref requestsUnderWay) > 0 || WorkUnderWay()) quietSince = DateTime.UtcNow;
                else if (DateTime.UtcNow - quietSince >= quietPeriod) return true;
                Thread.Sleep(20);
            }
            return false;
        }

        /// <summary>
        /// Work under way off the UI thread: queued to the thread pool and not started yet (a loaded machine may
        /// start it late), running on a pool thread, or behind a loading dialog that the app shows until its work is done.
        /// </summary>
        static bool WorkUnderWay() => ThreadPool.PendingWorkItemCount > 0 || PoolThreadsAtWork() > 0 || Dialogs.Any(d => d is ProgressDialog);

        static int PoolThreadsAtWork()
        {
            ThreadPool.GetMaxThreads(out int max, out _);
            ThreadPool.GetAvailableThreads(out int available, out _);
            return max - available;
        }

        public static bool WaitForIdle() => WaitForIdle(TimeSpan.FromSeconds(15), TimeSpan.FromMilliseconds(300), TimeSpan.FromMilliseconds(500));

        /// <summary>Returns the toasts shown since the last call.</summary>
        public static List<string> TakeToasts()
        {
            lock (toasts) { var list = toasts.ToList(); toasts.Clear(); return list; }
        }

        internal static void AddToast(string text) { lock (toasts) toasts.Add(text); }

        /// <summary>Returns the intents for other apps (a store link, share, mail...) started since the last call, as text.</summary>
        public static List<string> TakeOutsideIntents()
        {
            lock (outsideIntents) { var list = outsideIntents.ToList(); outsideIntents.Clear(); return list; }
        }
        internal static void AddDialog(Dialog dialog) { lock (dialogs) if (!dialogs.Contains(dialog)) dialogs.Add(dialog); }
        internal static void RemoveDialog(Dialog dialog) { lock (dialogs) dialogs.Remove(dialog); }

        /// <summary>The view tree on top: the top dialog's content if one is open, else the current activity's.</summary>
        public static View TopView => (View)TopDialog?.ContentView ?? CurrentActivity?.ContentRoot;

        /// <summary>
        /// Lays out the views on screen as Android would before drawing: lists ask their adapters for their rows,
        /// pagers build their current page, spinners report a new selection. Call on the UI thread or not.
        /// </summary>
        public static void LayoutViews()
        {
            Run(() =>
            {
                for (int pass = 0; pass < 5; pass++)
                {
                    bool changed = false;
                    foreach (var root in new View[] { CurrentActivity?.ContentRoot }.Concat(Dialogs.Select(d => d.ContentView)))
                        if (root != null) changed |= LayoutTree(root);
                    if (!changed) break;
                }
            });
        }

        static bool LayoutTree(View view)
        {
            bool changed = view.OnHostLayout();
            if (view is ViewGroup group)
                foreach (var child in group.Children.ToList())
                    changed |= LayoutTree(child);
            return changed;
        }

        /// <summary>The name of a resource id in the app's Resource class (e.g. "btnLogin"), or null.</summary>
        public static string ResourceName(int id) => Android.Content.Res.ResourceTable.Name(id);

        /// <summary>The id of a name in the app's Resource.Id class, or 0.</summary>
        public static int IdOf(string name) => Android.Content.Res.ResourceTable.Id("id", name);

        /// <summary>Finds a view by its id name: in the top dialog first, then in the current activity.</summary>
        public static View FindView(string idName)
        {
            int id = IdOf(idName);
            if (id == 0) return null;
            return Run(() => Dialogs.Reverse().Select(d => d.ContentView.FindViewById(id)).FirstOrDefault(v => v != null)
                ?? CurrentActivity?.ContentRoot.FindViewById(id));
        }

        /// <summary>
        /// Runs a user's action on the UI thread. An exception from the app's handlers is recorded in Errors
        /// (on a phone it would end the app) instead of being thrown at the caller.
        /// </summary>
        static void Act(Action action) => Run(() =>
        {
            try { action(); }
            catch (Exception e) { ReportError(e); }
        });

        /// <summary>
        /// Taps a view as a user would: a click (checkboxes toggle), a pull on a refresh layout, the navigation
        /// button of a toolbar. Touch listeners see the touch first (a handled touch makes no click). A view
        /// that takes no tap passes it to its nearest parent that does; a list row that has no click of its own
        /// is the list's item click. A disabled view takes no tap (ArgumentException saying so).
        /// </summary>
        public static void Tap(View view)
        {
            var target = Run(() => TapTarget(view));
            if (!Run(() => target.Enabled)) throw new ArgumentException(Describe(target) + " is disabled");
            Act(() =>
            {
                if (target.Parent is AbsListView list && !TakesTap(target)) { list.ClickChild(target); return; }
                switch (target)
                {
                    case Android.Support.V4.Widget.SwipeRefreshLayout refresh: refresh.PerformRefresh(); break;
                    case Android.Support.V7.Widget.Toolbar toolbar: toolbar.PerformNavigationClick(); break;
                    default:
                        if (target.ListensToTouch)
                        {
                            bool down = target.DispatchTouchEvent(new MotionEvent(MotionEventActions.Down, 0, 0));
                            bool up = target.DispatchTouchEvent(new MotionEvent(MotionEventActions.Up, 0, 0));
                            if (down || up) break;
                        }
                        target.PerformClick();
                        break;
                }
            });
        }

        /// <summary>The view that handles a tap on this one: itself, else its nearest parent that takes taps or is a list row.</summary>
        static View TapTarget(View view)
        {
            for (var v = view; v != null; v = v.Parent as View)
                if (TakesTap(v) || v.Parent is AbsListView) return v;
            return view;
        }

        static bool TakesTap(View v) => v.HasOnClickListeners || v.ListensToTouch || v is EditText
            || v is Android.Support.V4.Widget.SwipeRefreshLayout || v is Android.Support.V7.Widget.Toolbar
            || v.GetType().GetMethod(nameof(View.PerformClick)).DeclaringType != typeof(View);

        /// <summary>A view as the device names it: its id name, else its text, else its type.</summary>
        public static string Describe(View view) => ResourceName(view.Id)
            ?? (view is TextView t && !string.IsNullOrEmpty(t.Text) ? "\"" + t.Text + "\"" : view.GetType().Name);

        /// <summary>Scrolls a list (or other view) to its end: its ScrollChange runs, so the app can load more.</summary>
        public static void Scroll(View view)
        {
            LayoutViews();
            Act(() =>
            {
                if (view is AbsListView list) list.ScrollToEnd();
                else { int old = view.ScrollY; view.ScrollY = old + 1; view.RaiseScrollChange(view.ScrollY, old); }
            });
            LayoutViews();
        }

        /// <summary>Types text into a view, replacing its text (text-changed handlers run).</summary>
        public static void Type(TextView view, string text) => Act(() =>
        {
            view.RequestFocus();
            view.Text = text;
        });

        /// <summary>The children of a view group that are shown, in order (the items of a plain layout).</summary>
        public static IEnumerable<View> ShownChildren(ViewGroup group) => group.Children.Where(c => c.Visibility == ViewStates.Visible);

        /// <summary>Picks item n of a list, grid, spinner, tab bar or pager; in another view group, taps its nth shown child.</summary>
        public static void PickItem(View view, int n)
        {
            LayoutViews();
            View child = null;
            Act(() =>
            {
                switch (view)
                {
                    case Spinner spinner: spinner.SetSelection(n); break;
                    case AbsListView list: list.ClickRow(n); break;
                    case Android.Support.Design.Widget.TabLayout tabs: tabs.GetTabAt(n)?.Select(); break;
                    case Android.Support.V4.View.ViewPager pager: pager.CurrentItem = n; break;
                    case ViewGroup group: child = ShownChildren(group).ElementAt(n); break;
                    default: throw new ArgumentException(view.GetType().Name + " has no items");
                }
            });
            if (child != null) Tap(child);
            LayoutViews();
        }

        /// <summary>Presses a button (or list item) of the top dialog by its text.</summary>
        public static bool PressDialogButton(string text)
        {
            bool pressed = false;
            Act(() => pressed = TopDialog?.PressButton(text) ?? false);
            return pressed;
        }

        /// <summary>The back key: closes the top dialog if one is open, else goes to the activity's OnBackPressed.</summary>
        public static void Back() => Act(() =>
        {
            var dialog = TopDialog;
            if (dialog != null) { if (dialog.Cancelable) dialog.Cancel(); return; }
            CurrentActivity?.OnBackPressed();
        });

        /// <summary>
        /// Hands a push message to the app's FirebaseMessagingService on a worker thread, as Firebase does, and
        /// waits until the service has handled it.
        /// </summary>
        public static void DeliverPush(Assembly appAssembly, IDictionary<string, string> data) => System.Threading.Tasks.Task.Run(() =>
        {
            try { Push(appAssembly, data); }
            catch (Exception e) { ReportError(e); }
        }).Wait();

        static void Push(Assembly appAssembly, IDictionary<string, string> data)
        {
            var type = appAssembly.GetTypes().FirstOrDefault(t => typeof(Firebase.Messaging.FirebaseMessagingService).IsAssignableFrom(t) && !t.IsAbstract);
            if (type == null) return;
            var service = (Firebase.Messaging.FirebaseMessagingService)Activator.CreateInstance(type);
            service.OnCreate();
            service.OnMessageReceived(new Firebase.Messaging.RemoteMessage(data));
        }

        /// <summary>Taps the nth notification posted so far: its content intent is sent.</summary>
        public static void TapNotification(int n)
        {
            Notification notification;
            lock (Notifications)
            {
                if (n < 0 || n >= PostedNotifications.Count) throw new ArgumentException("there are " + PostedNotifications.Count + " notifications");
                notification = PostedNotifications[n];
            }
            Act(() => notification.ContentIntent?.Send());
        }

        /// <summary>Firebase hands out a new token: each FirebaseInstanceIdService of the app is told, on a worker thread.</summary>
        public static void RefreshToken(Assembly appAssembly) => System.Threading.Tasks.Task.Run(() =>
        {
            Firebase.Iid.FirebaseInstanceId.Instance.NewToken();
            foreach (var type in appAssembly.GetTypes().Where(t => typeof(Firebase.Iid.FirebaseInstanceIdService).IsAssignableFrom(t) && !t.IsAbstract))
            {
                try
                {
                    var service = (Firebase.Iid.FirebaseInstanceIdService)Activator.CreateInstance(type);
                    service.OnCreate();
                    service.OnTokenRefresh();
                }
                catch (Exception e) { ReportError(e); }
            }
        }).Wait();

        /// <summary>
        /// A broadcast from the system (BOOT_COMPLETED, SMS_RECEIVED): each receiver the app's manifest names
        /// for its action gets it, then those registered at run time, on the UI thread.
        /// </summary>
        public static void SystemBroadcast(Assembly appAssembly, Intent intent)
        {
            var types = appAssembly.GetTypes().Where(t => typeof(BroadcastReceiver).IsAssignableFrom(t) && !t.IsAbstract
                && t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(intent.Action))).ToList();
            foreach (var type in types)
                Post(() => ((BroadcastReceiver)Activator.CreateInstance(type)).OnReceive(Application, intent));
            Application.SendBroadcast(intent);
        }

        /// <summary>The user follows a link on a web view's page (to URL).</summary>
        public static void FollowLink(Android.Webkit.WebView view, string url) => Act(() => view.FollowLink(url));

        /// <summary>
        /// The page's script calls METHOD of a bridge added with AddJavascriptInterface (a [JavascriptInterface]
        /// method), with DATA, on a worker thread as the web view does; waits until the call returns.
        /// </summary>
        public static void CallScript(Android.Webkit.WebView view, string method, string data)
        {
            var target = Run(() => view.JavascriptInterfaces.Values.Select(b => (bridge: b, method: b.GetType().GetMethods()
                    .FirstOrDefault(m => m.Name == method && m.GetCustomAttribute<Android.Webkit.JavascriptInterfaceAttribute>() != null)))
                .FirstOrDefault(b => b.method != null));
            if (target.method == null) throw new ArgumentException("the web view's page can call no " + method);
            var args = target.method.GetParameters().Length == 0 ? new object[0] : new object[] { data };
            System.Threading.Tasks.Task.Run(() =>
            {
                try { target.method.Invoke(target.bridge, args); }
                catch (TargetInvocationException e) { ReportError(e.InnerException); }
            }).Wait();
        }

        /// <summary>The device calendar's events, as "start - end title (location)" lines, in start order.</summary>
        public static List<string> CalendarEvents() => CalendarProvider.Events()
            .OrderBy(e => Convert.ToInt64(e.GetValueOrDefault("dtstart") ?? 0L))
            .Select(e => When(e, "dtstart", "eventTimezone") + " - " + When(e, "dtend", "eventEndTimezone") + " " + e.GetValueOrDefault("title")
                + (e.GetValueOrDefault("eventLocation") is object where && where.ToString() != "" ? " (" + where + ")" : ""))
            .ToList();

        /// <summary>An event's time column in its own time zone (else the device's).</summary>
        static string When(Dictionary<string, object> e, string column, string zoneColumn)
        {
            var time = DateTimeOffset.FromUnixTimeMilliseconds(Convert.ToInt64(e.GetValueOrDefault(column) ?? 0L));
            TimeZoneInfo zone = TimeZoneInfo.Local;
            try { if (e.GetValueOrDefault(zoneColumn) is string id && id != "") zone = TimeZoneInfo.FindSystemTimeZoneById(id); }
            catch (TimeZoneNotFoundException) { }
            return TimeZoneInfo.ConvertTime(time, zone).ToString("yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture);
        }

        internal static void ReportError(Exception e)
        {
            lock (Errors) Errors.Add(e);
            Console.Error.WriteLine("UI thread error: " + e);
        }

        // ----- activity stack -----

        /// <summary>Starts an activity once the current work is done, as Android does.</summary>
        internal static void Launch(Intent intent, int requestCode, object resultTarget) =>
            Post(() => LaunchNow(intent, requestCode, resultTarget));

        static void LaunchNow(Intent intent, int requestCode, object resultTarget)
        {
            var type = intent.ComponentType;
            if (type == null) { AnswerOutside(intent, requestCode, resultTarget); return; }
            Activity previous = CurrentActivity;
            if ((intent.Flags & ActivityFlags.ClearTask) != 0)
            {
                foreach (var a in Activities.AsEnumerable().Reverse()) Destroy(a, a == previous);
                previous = null;
            }
            else if ((intent.Flags & ActivityFlags.ClearTop) != 0)
            {
                var existing = Activities.LastOrDefault(a => a.GetType() == type);
                if (existing != null)
                {
                    foreach (var a in Activities.SkipWhile(a => a != existing).Reverse()) Destroy(a, a == previous);
                    previous = null;
                }
            }
            if (previous != null && !previous.IsFinishing) previous.DispatchPause();

            var activity = (Activity)Activator.CreateInstance(type);
            activity.Intent = intent;
            activity.NoHistory |= (intent.Flags & ActivityFlags.NoHistory) != 0;
            activity.RequestCode = requestCode;
            activity.ResultTarget = resultTarget;
            lock (stack) stack.Add(activity);
            activity.DispatchCreate();
            if (activity.IsFinishing) { Destroy(activity, false); ResumeTop(previous); return; }
            activity.DispatchStart();
            activity.DispatchResume();
            if (previous != null && stack.Contains(previous))
            {
                previous.DispatchStop();
                if (previous.NoHistory) Destroy(previous, false);
            }
        }

        /// <summary>An intent for another app: the device prints it (ACTION DATA and its texts).</summary>
        static void AnswerOutside(Intent intent, int requestCode, object resultTarget)
        {
            var text = new System.Text.StringBuilder(intent.Action ?? "(no action)");
            if (intent.Data != null) text.Append(' ').Append(intent.Data);
            if (intent.Type != null) text.Append(" type=").Append(intent.Type);
            foreach (var key in intent.Extras?.KeySet() ?? new List<string>())
            {
                var value = intent.Extras.Get(key);
                var shown = value is Java.Lang.JavaObjectWrapper<object> w ? (w.Obj is string[] a ? string.Join(",", a) : null) : value?.ToString();
                if (shown != null) text.Append(' ').Append(key.Substring(key.LastIndexOf('.') + 1).ToLowerInvariant()).Append("=\"").Append(shown).Append('"');
            }

            // The phone's own apps answer: the document picker with a new file in the device's folder, the
            // camera by writing a picture where it was asked to, the gallery with a picture file.
            var answer = OutsideAnswer(intent);
            if (answer != null)
            {
                text.Append(" -> ").Append(answer.Data?.ToString() ?? intent.Extras.Get(Android.Provider.MediaStore.ExtraOutput)?.ToString());
                if (resultTarget != null) Post(() => Activity.SendResult(resultTarget, requestCode, Result.Ok, answer.Data == null ? null : answer));
            }
            lock (outsideIntents) outsideIntents.Add(text.ToString());
        }

        /// <summary>The actions the phone's own apps handle (so ResolveActivity and QueryIntentActivities find them).</summary>
        internal static readonly string[] PhoneActions =
        {
            Intent.ActionView, Intent.ActionSend, "android.intent.action.SENDTO", "android.intent.action.DIAL", Intent.ActionGetContent,
            "android.intent.action.PICK", Intent.ActionCreateDocument, Android.Provider.MediaStore.ActionImageCapture,
        };

        static Intent OutsideAnswer(Intent intent)
        {
            string folder = System.IO.Path.Combine(DataDir, "sdcard");
            switch (intent.Action)
            {
                case Intent.ActionCreateDocument:
                    var document = System.IO.Path.Combine(folder, "Download", intent.GetStringExtra(Intent.ExtraTitle) ?? "document");
                    System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(document));
                    System.IO.File.WriteAllBytes(document, new byte[0]);
                    return new Intent().SetData(Android.Net.Uri.FromFile(new Java.IO.File(document)));
                case Android.Provider.MediaStore.ActionImageCapture:
                    var output = intent.Extras?.Get(Android.Provider.MediaStore.ExtraOutput) as Android.Net.Uri;
                    if (output == null) return null;
                    System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(output.Path));
                    System.IO.File.WriteAllBytes(output.Path, Picture);
                    return new Intent();
                case Intent.ActionGetContent:
                case "android.intent.action.PICK":
                    if (intent.Type == null || !intent.Type.StartsWith("image")) return null;
                    var picture = System.IO.Path.Combine(folder, "DCIM", "photo.png");
                    System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(picture));
                    System.IO.File.WriteAllBytes(picture, Picture);
                    return new Intent().SetData(Android.Net.Uri.FromFile(new Java.IO.File(picture)));
                default:
                    return null;
            }
        }

        /// <summary>A one-pixel PNG: the picture the camera takes and the gallery holds.</summary>
        static readonly byte[] Picture = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg==");

        internal static void FinishActivity(Activity activity) => Post(() =>
        {
            if (!stack.Contains(activity)) return;
            bool wasTop = stack.LastOrDefault() == activity;
            Destroy(activity, wasTop);
            if (activity.ResultTarget != null)
                activity.DeliverResult();
            if (wasTop) ResumeTop(null);
        });

        static void ResumeTop(Activity alreadyResumed)
        {
            var top = stack.LastOrDefault();
            if (top == null || top == alreadyResumed || top.IsFinishing) return;
            top.DispatchRestart();
            top.DispatchResume();
        }

        static void Destroy(Activity activity, bool resumed)
        {
            if (resumed) activity.DispatchPause();
            if (activity.Started) activity.DispatchStop();
            activity.DispatchDestroy();
            lock (stack) stack.Remove(activity);
            lock (dialogs) dialogs.RemoveAll(d => d.OwnerActivity == activity);
        }

        /// <summary>The single UI thread: runs queued work in order, delayed work when due.</summary>
        sealed class UiLoop : SynchronizationContext
        {
            readonly List<(long seq, DateTime due, Action action, bool guard)> queue = new List<(long, DateTime, Action, bool)>();
            long seq;
            bool running;
            public Thread Thread { get; }

            public UiLoop()
            {
                Thread = new Thread(Loop) { IsBackground = true, Name = "UI thread" };
                Thread.Start();
            }

            public void Enqueue(Action action, long delayMillis, bool guard = true)
            {
                lock (queue)
                {
                    queue.Add((seq++, DateTime.UtcNow.AddMilliseconds(delayMillis), action, guard));
                    Monitor.PulseAll(queue);
                }
            }

            public bool IsIdle(TimeSpan horizon)
            {
                lock (queue)
                {
                    var limit = DateTime.UtcNow + horizon;
                    return !running && !queue.Any(q => q.due <= limit);
                }
            }

            public override void Post(SendOrPostCallback d, object state) => Enqueue(() => d(state), 0);
            public override void Send(SendOrPostCallback d, object state) => AndroidHost.Run(() => d(state));
            public override SynchronizationContext CreateCopy() => this;

            void Loop()
            {
                SetSynchronizationContext(this);
                while (true)
                {
                    (long seq, DateTime due, Action action, bool guard) next;
                    lock (queue)
                    {
                        while (true)
                        {
                            var now = DateTime.UtcNow;
                            var ready = queue.Where(q => q.due <= now).OrderBy(q => q.due).ThenBy(q => q.seq).ToList();
                            if (ready.Count > 0) { next = ready[0]; queue.Remove(next); running = true; break; }
                            var wait = queue.Count == 0 ? Timeout.InfiniteTimeSpan : queue.Min(q => q.due) - now;
                            Monitor.Wait(queue, wait < TimeSpan.Zero ? TimeSpan.Zero : wait);
                        }
                    }
                    try
                    {
                        if (next.guard)
                        {
                            try { next.action(); }
                            catch (Exception e) { ReportError(e); }
                        }
                        else next.action();
                    }
                    finally
                    {
                        SetSynchronizationContext(this);
                        lock (queue) running = false;
                    }
                }
            }
        }
    }
}
