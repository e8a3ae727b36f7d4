// Stand-in for the phone (the Android host's part): one app on the Android stand-in, driven by commands and
// shown as text: the activity, each visible view with an id (type, text, state) and the buttons, check and
// radio boxes and inputs without one, list rows, the open dialog, the shown web views' urls, and the toasts,
// intents for other apps and notifications since the last command.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Text;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Device
{
    public sealed class Phone
    {
        public static readonly Dictionary<string, (string project, string assembly)> Apps = new Dictionary<string, (string, string)>
        {
            ["admin"] = ("005_TelleLio/src/TelleLio/AndroidAdmin", "TelleLio.AndroidAdmin"),
            ["customer"] = ("001_TelleLio/src/TelleLio/AndroidNS", "TelleLio.AndroidNS"),
        };

        readonly string app, service, data;
        Assembly appAssembly;
        readonly Dictionary<int, string> idNames = new Dictionary<int, string>();
        Type idClass;
        int errorsShown, notificationsShown;
        readonly List<string> notes = new List<string>();

        public Phone(string app, string service, string data)
        {
            this.app = app;
            this.service = service.EndsWith("/") ? service : service + "/";
            this.data = Path.GetFullPath(data);
        }

        public void Start()
        {
            // The app's process runs in the phone's locale, on every thread.
            var culture = new CultureInfo(Java.Util.Locale.Default.ToLanguageTag());
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = culture;
            CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = culture;
            var (project, assemblyName) = Apps[app];
            string appDir = Path.Combine(FindRoot(), project, OutputSubfolder());
            AssemblyLoadContext.Default.Resolving += (context, name) =>
            {
                var path = Path.Combine(appDir, name.Name + ".dll");
                return File.Exists(path) ? context.LoadFromAssemblyPath(path) : null;
            };
            appAssembly = AssemblyLoadContext.Default.LoadFromAssemblyPath(Path.Combine(appDir, assemblyName + ".dll"));

            // The app's private files folder serves both of the locations the app writes to (Personal, which
            // .NET takes as HOME/Documents, and LocalApplicationData), as on a phone.
            string files = Path.Combine(data, "Documents");
            Directory.CreateDirectory(files);
            Environment.SetEnvironmentVariable("HOME", data);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", files);
            Xamarin.Auth.AccountStore.Folder = Path.Combine(data, "accounts");

            var config = appAssembly.GetType("SharedCore.SharedConfig", true);
            var environment = config.GetField("AppEnvironment");
            environment.SetValue(null, Enum.Parse(environment.FieldType, "Dev"));
            string host = new Uri(service).GetLeftPart(UriPartial.Authority) + "/";
            config.GetField("DevServiceEndpoint")?.SetValue(null, service);
            config.GetField("DevChatHubEndpoint")?.SetValue(null, host);
            config.GetField("DevPortalEndpoint")?.SetValue(null, host);

            var resource = appAssembly.GetType(assemblyName + ".Resource", true);
            idClass = resource.GetNestedType("Id");
            foreach (var field in idClass.GetFields(BindingFlags.Public | BindingFlags.Static))
                if (field.GetValue(null) is int id) idNames[id] = field.Name;

            AndroidHost.ResourceType = resource;
            AndroidHost.ResourcesDir = Path.Combine(appDir, "Resources");
            AndroidHost.AssetsDir = Path.Combine(appDir, "Assets");
            AndroidHost.DataDir = data;
            // Android starts the Application subclass that the app's manifest names; here the
            // phone instead takes the first non-abstract type in the app's assembly that derives
            // from Application, so an assembly holding more than one such type gets whichever
            // GetTypes lists first.
            var applicationType = appAssembly.GetTypes().First(t => typeof(Application).IsAssignableFrom(t) && !t.IsAbstract);
            AndroidHost.Start(AndroidHost.CreateApplication(applicationType), AndroidHost.FindLauncher(appAssembly));
            Settle();
        }

        public void Command(string line)
        {
            var parts = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            switch (parts[0])
            {
                case "tap": AndroidHost.Tap(Find(parts[1])); break;
                case "type": AndroidHost.Type((TextView)Find(parts[1]), parts.Length > 2 ? parts[2] : ""); break;
                case "item":
                    // A panel inflated twice stands twice under one id: the copy with the Nth child is the one on top.
                    int nth = int.Parse(parts[2]);
                    AndroidHost.PickItem(Find(parts[1], v => !(v is LinearLayout row) || AndroidHost.ShownChildren(row).Count() > nth), nth);
                    break;
                case "dialog":
                    if (!AndroidHost.PressDialogButton(line.Substring(7).Trim())) throw new ArgumentException("no such dialog button");
                    break;
                case "back": AndroidHost.Back(); break;
                case "push":
                    var message = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).Skip(1)
                        .Select(p => p.Split('=', 2)).ToDictionary(p => p[0], p => p.Length > 1 ? p[1] : "");
                    AndroidHost.DeliverPush(appAssembly, message);
                    break;
                case "press": AndroidHost.Tap(FindByText(line.Substring(6).Trim(), false)); break;
                case "write":
                    int eq = line.IndexOf(" = ");
                    if (eq < 0) throw new ArgumentException("write HINT_OR_TEXT = VALUE");
                    AndroidHost.Type((TextView)FindByText(line.Substring(6, eq - 6).Trim(), true), line.Substring(eq + 3));
                    break;
                case "input":
                    var inputs = AndroidHost.Run(() => AndroidHost.TopDialog == null ? new List<View>()
                        : Descendants(AndroidHost.TopDialog.ContentView).Where(v => v is EditText && Shown(v)).ToList());
                    int n = int.Parse(parts[1]);
                    if (n < 0 || n >= inputs.Count) throw new ArgumentException("the open dialog has " + inputs.Count + " inputs");
                    AndroidHost.Type((TextView)inputs[n], parts.Length > 2 ? parts[2] : "");
                    break;
                case "scroll": AndroidHost.Scroll(Find(parts[1])); break;
                case "notification": AndroidHost.TapNotification(int.Parse(parts[1])); break;
                case "token": AndroidHost.RefreshToken(appAssembly); break;
                case "boot": AndroidHost.SystemBroadcast(appAssembly, new Intent(Intent.ActionBootCompleted)); break;
                case "sms":
                    // On Android this broadcast carries the message as PDUs under the "pdus"
                    // extra; here the sender and text go as plain string extras under "from" and
                    // "body", so a receiver sees only what it reads from those two keys.
                    var sms = new Intent("android.provider.Telephony.SMS_RECEIVED");
                    sms.PutExtra("from", parts[1]);
                    sms.PutExtra("body", parts.Length > 2 ? parts[2] : "");
                    AndroidHost.SystemBroadcast(appAssembly, sms);
                    break;
                case "link": AndroidHost.FollowLink(WebView(w => !string.IsNullOrEmpty(w.Url)), line.Substring(5).Trim()); break;
                case "calendar":
                    var events = AndroidHost.CalendarEvents();
                    notes.Add("-- calendar: " + events.Count + " events");
                    notes.AddRange(events.Select(e => "   " + e));
                    break;
                case "script": AndroidHost.CallScript(WebView(w => w.JavascriptInterfaces.Count > 0), parts[1], parts.Length > 2 ? parts[2] : null); break;
                case "screen": break;
                default: throw new ArgumentException("unknown command " + parts[0]);
            }
            Settle();
        }

        static void Settle()
        {
            AndroidHost.WaitForIdle();
            AndroidHost.LayoutViews();
            AndroidHost.WaitForIdle();
        }

        /// <summary>The first shown view with this id (and that the command can use): in the open dialog, else on the current activity.</summary>
        View Find(string idName, Func<View, bool> usable = null)
        {
            var field = idClass.GetField(idName) ?? throw new ArgumentException("no id " + idName);
            int id = (int)field.GetValue(null);
            foreach (var root in new View[] { AndroidHost.TopDialog?.ContentView, AndroidHost.CurrentActivity?.ContentRoot })
            {
                var view = root == null ? null : AndroidHost.Run(() => Descendants(root).FirstOrDefault(v => v.Id == id && Shown(v) && (usable == null || usable(v))));
                if (view != null) return view;
            }
            throw new ArgumentException(idName + " is not on the screen");
        }

        /// <summary>The shown web view (in the open dialog, else on the activity): the first in use (a page, a bridge), else the first.</summary>
        static Android.Webkit.WebView WebView(Func<Android.Webkit.WebView, bool> inUse) =>
            AndroidHost.Run(() => WebViews().FirstOrDefault(inUse) ?? WebViews().FirstOrDefault())
            ?? throw new ArgumentException("no web view on the screen");

        static IEnumerable<Android.Webkit.WebView> WebViews() =>
            new View[] { AndroidHost.TopDialog?.ContentView, AndroidHost.CurrentActivity?.ContentRoot }.Where(r => r != null)
                .SelectMany(Descendants).OfType<Android.Webkit.WebView>().Where(Shown).ToList();

        /// <summary>
        /// The first shown view (in the open dialog, else on the activity) whose text or hint is this text: an
        /// exact match first, else the first that contains it; only edit texts when editable.
        /// </summary>
        View FindByText(string wanted, bool editable)
        {
            foreach (var root in new View[] { AndroidHost.TopDialog?.ContentView, AndroidHost.CurrentActivity?.ContentRoot })
            {
                if (root == null) continue;
                var views = AndroidHost.Run(() => Descendants(root).Where(v => (editable ? v is EditText : v is TextView) && Shown(v))
                    .Select(v => (view: v, texts: Texts((TextView)v))).ToList());
                var view = views.FirstOrDefault(v => v.texts.Any(t => t == wanted)).view
                    ?? views.FirstOrDefault(v => v.texts.Any(t => t.Contains(wanted, StringComparison.OrdinalIgnoreCase))).view;
                if (view != null) return view;
            }
            throw new ArgumentException("no " + (editable ? "input" : "view") + " with \"" + wanted + "\" on the screen");
        }

        /// <summary>A text view's text and hint (an edit text's hint may be its TextInputLayout's).</summary>
        static IEnumerable<string> Texts(TextView view)
        {
            var hint = view.Hint ?? ((view.Parent as View)?.Parent as Android.Support.Design.Widget.TextInputLayout)?.Hint
                ?? (view.Parent as Android.Support.Design.Widget.TextInputLayout)?.Hint;
            return new[] { view.Text, hint }.Where(t => !string.IsNullOrEmpty(t));
        }

        /// <summary>
        /// Android's View.IsShown is also false for a view that is not attached to a window; this
        /// check looks only at the Visibility of the view and each of its ancestors.
        /// </summary>
        static bool Shown(View view)
        {
            for (var v = view; v != null; v = v.Parent as View)
                if (v.Visibility != ViewStates.Visible) return false;
            return true;
        }

        static IEnumerable<View> Descendants(View view)
        {
            yield return view;
            if (view is ViewGroup group)
                foreach (var child in group.Children.ToList())
                    foreach (var v in Descendants(child)) yield return v;
        }

        public string Screen() => AndroidHost.Run(() =>
        {
            var text = new StringBuilder();
            var activity = AndroidHost.CurrentActivity;
            text.AppendLine("== " + (activity == null ? "(no activity)" : activity.GetType().Name));
            if (activity?.ContentRoot != null) Describe(activity.ContentRoot, 1, text);
            foreach (var dialog in AndroidHost.Dialogs)
            {
                text.AppendLine("-- dialog" + (string.IsNullOrEmpty(dialog.Title) ? "" : ": " + dialog.Title));
                if (dialog is AlertDialog alert)
                {
                    if (!string.IsNullOrEmpty(alert.Message)) text.AppendLine("   " + alert.Message);
                    foreach (var item in alert.Items ?? new List<string>()) text.AppendLine("   * " + item);
                    var buttons = alert.ButtonTexts.Where(b => !string.IsNullOrEmpty(b)).ToList();
                    if (buttons.Count > 0) text.AppendLine("   " + string.Join(" ", buttons.Select(b => "[" + b + "]")));
                }
                Describe(dialog.ContentView, 1, text);
            }
            foreach (var web in WebViews())
                text.AppendLine("-- web: " + (string.IsNullOrEmpty(web.Url) ? "(nothing loaded)" : web.Url) + (web.HeaderNames.Count > 0 ? " (headers: " + string.Join(", ", web.HeaderNames) + ")" : ""));
            foreach (var toast in AndroidHost.TakeToasts()) text.AppendLine("-- toast: " + toast);
            foreach (var intent in AndroidHost.TakeOutsideIntents()) text.AppendLine("-- intent: " + intent);
            List<Notification> notifications;
            lock (AndroidHost.Notifications) notifications = AndroidHost.PostedNotifications.ToList();
            foreach (var n in notifications.Skip(notificationsShown)) text.AppendLine("-- notification: " + n.Title + ": " + n.Text);
            notificationsShown = notifications.Count;
            var errors = AndroidHost.Errors.ToList();
            foreach (var error in errors.Skip(errorsShown)) text.AppendLine("-- app error: " + error.GetType().Name + ": " + error.Message);
            errorsShown = errors.Count;
            foreach (var note in notes) text.AppendLine(note);
            notes.Clear();
            return text.ToString();
        });

        void Describe(View view, int depth, StringBuilder text)
        {
            if (view == null || view.Visibility != ViewStates.Visible) return;
            // Views without an id are shown when a user can reach them: buttons, check and radio boxes and inputs (press, write, input).
            bool named = idNames.TryGetValue(view.Id, out var name);
            if (named || view is EditText || view is CompoundButton || view is TextView t && !string.IsNullOrEmpty(t.Text) && view.HasOnClickListeners)
            {
                text.Append(new string(' ', depth * 2)).Append(named ? name + " " : "").Append(view.GetType().Name);
                if (view is TextView textView)
                {
                    text.Append(" \"").Append(textView.Text).Append('"');
                    if (view is EditText && string.IsNullOrEmpty(textView.Text) && !string.IsNullOrEmpty(textView.Hint))
                        text.Append(" hint=\"").Append(textView.Hint).Append('"');
                }
                if (view is CompoundButton check) text.Append(check.Checked ? " [x]" : " [ ]");
                if (!view.Enabled) text.Append(" (disabled)");
                // A see-through colour laid over a view marks it (a late or no-show row): its colour is printed.
                if (view.Background is Android.Graphics.Drawables.ColorDrawable tint && tint.Color.A > 0 && tint.Color.A < 255)
                    text.Append(" tint=").Append(tint.Color.ToString());
                text.AppendLine();
                depth++;
            }
            if (view is ViewGroup group)
            {
                bool rows = view is AdapterView<IListAdapter> || view is Android.Support.V7.Widget.RecyclerView;
                int row = 0;
                foreach (var child in group.Children.ToList())
                {
                    if (rows && child.Visibility == ViewStates.Visible) text.Append(new string(' ', depth * 2)).AppendLine("[" + row++ + "]");
                    Describe(child, rows ? depth + 1 : depth, text);
                }
            }
        }

        static string FindRoot()
        {
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
                if (File.Exists(Path.Combine(dir.FullName, "TelleLio.sln"))) return dir.FullName;
            throw new InvalidOperationException("TelleLio.sln not found above " + AppContext.BaseDirectory);
        }

        /// <summary>bin/CONFIGURATION/FRAMEWORK/, the same for the app as for this program.</summary>
        static string OutputSubfolder()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            return Path.Combine("bin", dir.Parent.Name, dir.Name);
        }
    }
}
