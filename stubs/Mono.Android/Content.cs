// Stand-in for the Android host's Mono.Android API: Android.Content (Context, Intent, shared preferences,
// broadcasts, content resolver) and Android.Content.PM, written from the app's calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.OS;

namespace Android.Content
{
    /// <summary>
    /// Provides in-process versions of Android.Content and Android.Content.PM for the app. Context
    /// hands resources, activity launches and service starts to AndroidHost, and hands broadcasts
    /// to the in-process BroadcastRegistry, which posts each matching receiver's OnReceive to the
    /// UI thread. An Intent creates its extras Bundle on the first PutExtra. Shared preferences get
    /// one object per file path; that object holds its values in memory and rewrites the whole JSON
    /// file on every Apply. ContentResolver sends calendar uris to CalendarProvider and opens the
    /// paths of all other uris as local files, while PackageManager answers only for the app's own
    /// package.
    /// </summary>
    public enum FileCreationMode { Private = 0, WorldReadable = 1, WorldWriteable = 2, Append = 32768, MultiProcess = 4 }

    public abstract class Context : Java.Lang.Object
    {
        public const string LayoutInflaterService = "layout_inflater";
        public const string InputMethodService = "input_method";
        public const string NotificationService = "notification";
        public const string TelephonyService = "phone";

        protected Context() { }
        protected Context(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) { }

        public virtual Context ApplicationContext => Application.Context;
        public virtual Android.Content.Res.Resources Resources => Android.Content.Res.Resources.Instance;
        public virtual Android.Content.Res.AssetManager Assets => Android.Content.Res.AssetManager.Instance;
        public virtual string PackageName => AndroidHost.PackageName;
        public virtual Android.Content.PM.PackageManager PackageManager => Android.Content.PM.PackageManager.Instance;
        public virtual ContentResolver ContentResolver => ContentResolver.Instance;

        static Java.IO.File Dir(string name)
        {
            var path = Path.Combine(AndroidHost.DataDir, name);
            Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }

        public string GetString(int resId) => Resources.GetString(resId);
        public string GetString(int resId, params Java.Lang.Object[] formatArgs) => Resources.GetString(resId, formatArgs);
        public Java.Lang.ICharSequence GetText(int resId) => new Java.Lang.String(Resources.GetString(resId));
        public Android.Graphics.Drawables.Drawable GetDrawable(int id) => Resources.GetDrawable(id);
        public Android.Graphics.Color GetColor(int id) => Resources.GetColor(id);

        public virtual Java.Lang.Object GetSystemService(string name) => name switch
        {
            LayoutInflaterService => Android.Views.LayoutInflater.From(this),
            InputMethodService => new Android.Views.InputMethods.InputMethodManager(),
            NotificationService => Android.App.NotificationManager.Instance,
            TelephonyService => new Android.Telephony.TelephonyManager(),
            _ => null,
        };

        public virtual void StartActivity(Intent intent) => AndroidHost.Launch(intent, -1, null);
        public void StartActivity(Type type) => StartActivity(new Intent(this, type));

        /// <summary>
        /// Makes and starts a new service object on every call, unlike Android, which reuses a
        /// service that is already running and only delivers the new intent to it.
        /// </summary>
        public virtual ComponentName StartService(Intent intent)
        {
            var type = intent.ComponentType;
            if (type == null) return null;
            var service = (Service)Activator.CreateInstance(type);
            service.Start(intent);
            return new ComponentName(PackageName, type.FullName);
        }

        public virtual void SendBroadcast(Intent intent) => BroadcastRegistry.Send(this, intent);
        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) { BroadcastRegistry.Register(receiver, filter); return null; }
        public virtual void UnregisterReceiver(BroadcastReceiver receiver) => BroadcastRegistry.Unregister(receiver);

        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => SharedPreferences.Get(name);

        /// <summary>
        /// Grants nothing, unlike Android.
        /// </summary>
        public virtual void GrantUriPermission(string toPackage, Android.Net.Uri uri, ActivityFlags modeFlags) { }
        /// <summary>
        /// Always reports Granted, unlike Android, which reports Denied for permissions the app
        /// does not hold.
        /// </summary>
        public virtual Android.Content.PM.Permission CheckSelfPermission(string permission) => Android.Content.PM.Permission.Granted;
    }

    /// <summary>
    /// Nothing is forwarded to BaseContext: every member answers as Context itself does, unlike
    /// Android's ContextWrapper, which delegates each call to its base context.
    /// </summary>
    public class ContextWrapper : Context
    {
        public ContextWrapper() { }
        public ContextWrapper(Context baseContext) { BaseContext = baseContext; }
        public ContextWrapper(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) { }
        public Context BaseContext { get; }
    }

    public class ComponentName : Java.Lang.Object
    {
        public ComponentName(string package, string className) { PackageName = package; ClassName = className; }
        public string PackageName { get; }
        public string ClassName { get; }
    }

    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 0x1, GrantWriteUriPermission = 0x2, NoHistory = 0x40000000, SingleTop = 0x20000000,
        NewTask = 0x10000000, ClearTop = 0x4000000, ReorderToFront = 0x20000, NoAnimation = 0x10000, ClearTask = 0x8000,
        ClearWhenTaskReset = 0x80000, ExcludeFromRecents = 0x800000,
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ActionCreateDocument = "android.intent.action.CREATE_DOCUMENT";
        public const string ActionBootCompleted = "android.intent.action.BOOT_COMPLETED";
        public const string CategoryOpenable = "android.intent.category.OPENABLE";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraStream = "android.intent.extra.STREAM";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraTitle = "android.intent.extra.TITLE";

        Bundle extras;

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
        public Intent(Context context, Type type) { ComponentType = type; }
        /// <summary>
        /// Categories are not copied, unlike Android's copy constructor, which copies them along
        /// with the rest.
        /// </summary>
        public Intent(Intent other)
        {
            Action = other.Action; Data = other.Data; ComponentType = other.ComponentType; Flags = other.Flags; Type = other.Type;
            if (other.extras != null) extras = new Bundle(other.extras);
        }

        /// <summary>The activity, service or receiver class this intent names.</summary>
        public Type ComponentType { get; set; }
        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public string Type { get; set; }
        public ActivityFlags Flags { get; set; }
        public List<string> Categories { get; } = new List<string>();
        public Bundle Extras => extras;
        Bundle Ensure() => extras ??= new Bundle();

        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetData(Android.Net.Uri data) { Data = data; return this; }
        public Intent SetType(string type) { Type = type; return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent AddCategory(string category) { Categories.Add(category); return this; }
        public ComponentName ResolveActivity(Android.Content.PM.PackageManager pm) => ComponentType != null ? new ComponentName(AndroidHost.PackageName, ComponentType.FullName)
            : AndroidHost.PhoneActions.Contains(Action) ? new ComponentName("com.android.phone.apps", Action) : null;

        /// <summary>
        /// Gives back the target itself and drops the title, unlike Android, which wraps the target
        /// in a new chooser intent.
        /// </summary>
        public static Intent CreateChooser(Intent target, string title) => target;
        public static Intent CreateChooser(Intent target, Java.Lang.ICharSequence title) => target;

        public Intent PutExtra(string name, string value) { Ensure().PutString(name, value); return this; }
        public Intent PutExtra(string name, int value) { Ensure().PutInt(name, value); return this; }
        public Intent PutExtra(string name, long value) { Ensure().PutLong(name, value); return this; }
        public Intent PutExtra(string name, bool value) { Ensure().PutBoolean(name, value); return this; }
        public Intent PutExtra(string name, double value) { Ensure().PutDouble(name, value); return this; }
        public Intent PutExtra(string name, float value) { Ensure().PutFloat(name, value); return this; }
        public Intent PutExtra(string name, string[] value) { Ensure().PutStringArray(name, value); return this; }
        public Intent PutExtra(string name, int[] value) { Ensure().PutIntArray(name, value); return this; }
        public Intent PutExtra(string name, long[] value) { Ensure().PutLongArray(name, value); return this; }
        public Intent PutExtra(string name, Bundle value) { Ensure().PutBundle(name, value); return this; }
        public Intent PutExtra(string name, IParcelable value) { Ensure().PutParcelable(name, value); return this; }

        public string GetStringExtra(string name) => extras?.GetString(name);
        public int GetIntExtra(string name, int defaultValue) => extras == null ? defaultValue : extras.GetInt(name, defaultValue);
        public long GetLongExtra(string name, long defaultValue) => extras == null ? defaultValue : extras.GetLong(name, defaultValue);
        public bool GetBooleanExtra(string name, bool defaultValue) => extras == null ? defaultValue : extras.GetBoolean(name, defaultValue);
    }

    public interface IParcelable : Android.Runtime.IJavaObject { }

    public class IntentFilter : Java.Lang.Object
    {
        public IntentFilter() { }
        public IntentFilter(string action) { AddAction(action); }
        public List<string> Actions { get; } = new List<string>();
        public void AddAction(string action) => Actions.Add(action);
        public bool HasAction(string action) => Actions.Contains(action);
        public int Priority { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public string Name { get; set; }
        public bool Enabled { get; set; }
        public bool Exported { get; set; }
        public string Permission { get; set; }
        public string Label { get; set; }
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        protected BroadcastReceiver() { }
        protected BroadcastReceiver(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) { }
        public abstract void OnReceive(Context context, Intent intent);
    }

    /// <summary>
    /// Receivers registered at run time; a broadcast reaches each whose filter names its action (or the receiver
    /// class the intent names), on the UI thread.
    /// </summary>
    static class BroadcastRegistry
    {
        static readonly List<(BroadcastReceiver receiver, IntentFilter filter)> receivers = new List<(BroadcastReceiver, IntentFilter)>();

        public static void Register(BroadcastReceiver receiver, IntentFilter filter) { lock (receivers) receivers.Add((receiver, filter)); }
        public static void Unregister(BroadcastReceiver receiver) { lock (receivers) receivers.RemoveAll(r => r.receiver == receiver); }

        public static void Send(Context context, Intent intent)
        {
            List<BroadcastReceiver> targets;
            lock (receivers) targets = receivers.Where(r => r.filter == null || r.filter.HasAction(intent.Action)).Select(r => r.receiver).ToList();
            if (intent.ComponentType != null && typeof(BroadcastReceiver).IsAssignableFrom(intent.ComponentType))
                targets.Add((BroadcastReceiver)Activator.CreateInstance(intent.ComponentType));
            foreach (var receiver in targets)
                AndroidHost.Post(() => receiver.OnReceive(context, intent));
        }
    }

    public interface IDialogInterface : Android.Runtime.IJavaObject
    {
        void Cancel();
        void Dismiss();
    }

    public interface IDialogInterfaceOnClickListener : Android.Runtime.IJavaObject { void OnClick(IDialogInterface dialog, int which); }
    public interface IDialogInterfaceOnCancelListener : Android.Runtime.IJavaObject { void OnCancel(IDialogInterface dialog); }
    public interface IDialogInterfaceOnDismissListener : Android.Runtime.IJavaObject { void OnDismiss(IDialogInterface dialog); }
    public interface IDialogInterfaceOnMultiChoiceClickListener : Android.Runtime.IJavaObject { void OnClick(IDialogInterface dialog, int which, bool isChecked); }
    public interface IDialogInterfaceOnKeyListener : Android.Runtime.IJavaObject { bool OnKey(IDialogInterface dialog, Android.Views.Keycode keyCode, Android.Views.KeyEvent e); }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }

    public class DialogMultiChoiceClickEventArgs : EventArgs
    {
        public DialogMultiChoiceClickEventArgs(int which, bool isChecked) { Which = which; IsChecked = isChecked; }
        public int Which { get; }
        public bool IsChecked { get; }
    }

    public interface ISharedPreferences : Android.Runtime.IJavaObject
    {
        IDictionary<string, object> All { get; }
        bool Contains(string key);
        ISharedPreferencesEditor Edit();
        bool GetBoolean(string key, bool defValue);
        float GetFloat(string key, float defValue);
        int GetInt(string key, int defValue);
        long GetLong(string key, long defValue);
        string GetString(string key, string defValue);
        ICollection<string> GetStringSet(string key, ICollection<string> defValues);
    }

    public interface ISharedPreferencesEditor : Android.Runtime.IJavaObject
    {
        void Apply();
        ISharedPreferencesEditor Clear();
        bool Commit();
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor PutFloat(string key, float value);
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutLong(string key, long value);
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutStringSet(string key, ICollection<string> values);
        ISharedPreferencesEditor Remove(string key);
    }

    /// <summary>Shared preferences kept in memory and saved as JSON to shared_prefs/NAME.json under the data folder.</summary>
    class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        static readonly Dictionary<string, SharedPreferences> open = new Dictionary<string, SharedPreferences>();
        readonly string file;
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static SharedPreferences Get(string name)
        {
            lock (open)
            {
                var path = Path.Combine(AndroidHost.DataDir, "shared_prefs", name + ".json");
                if (!open.TryGetValue(path, out var prefs)) open[path] = prefs = new SharedPreferences(path);
                return prefs;
            }
        }

        SharedPreferences(string file)
        {
            this.file = file;
            if (!File.Exists(file)) return;
            using var doc = System.Text.Json.JsonDocument.Parse(File.ReadAllText(file));
            foreach (var p in doc.RootElement.EnumerateObject())
            {
                var kind = p.Value.GetProperty("type").GetString();
                var v = p.Value.GetProperty("value");
                values[p.Name] = kind switch
                {
                    "string" => v.GetString(),
                    "int" => v.GetInt32(),
                    "long" => v.GetInt64(),
                    "float" => v.GetSingle(),
                    "bool" => v.GetBoolean(),
                    _ => (object)v.EnumerateArray().Select(e => e.GetString()).ToList(),
                };
            }
        }

        /// <summary>
        /// If the key holds a value of another type, this returns the default, unlike Android,
        /// where the getter throws ClassCastException.
        /// </summary>
        T Read<T>(string key, T defValue) { lock (values) return values.TryGetValue(key, out var v) && v is T t ? t : defValue; }

        public IDictionary<string, object> All { get { lock (values) return new Dictionary<string, object>(values); } }
        public bool Contains(string key) { lock (values) return values.ContainsKey(key); }
        public bool GetBoolean(string key, bool defValue) => Read(key, defValue);
        public float GetFloat(string key, float defValue) => Read(key, defValue);
        public int GetInt(string key, int defValue) => Read(key, defValue);
        public long GetLong(string key, long defValue) => Read(key, defValue);
        public string GetString(string key, string defValue) => Read(key, defValue);
        public ICollection<string> GetStringSet(string key, ICollection<string> defValues) => Read<List<string>>(key, null) ?? defValues;
        public ISharedPreferencesEditor Edit() => new Editor(this);

        void Save(Dictionary<string, object> changes, HashSet<string> removed, bool clear)
        {
            lock (values)
            {
                if (clear) values.Clear();
                foreach (var key in removed) values.Remove(key);
                foreach (var kv in changes) values[kv.Key] = kv.Value;
                var json = values.ToDictionary(kv => kv.Key, kv => new Dictionary<string, object>
                {
                    ["type"] = kv.Value switch { string => "string", int => "int", long => "long", float => "float", bool => "bool", _ => "set" },
                    ["value"] = kv.Value,
                });
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllText(file, System.Text.Json.JsonSerializer.Serialize(json));
            }
        }

        class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            readonly SharedPreferences prefs;
            readonly Dictionary<string, object> changes = new Dictionary<string, object>();
            readonly HashSet<string> removed = new HashSet<string>();
            bool clear;
            public Editor(SharedPreferences prefs) { this.prefs = prefs; }

            ISharedPreferencesEditor Put(string key, object value)
            {
                if (value == null) return Remove(key);
                changes[key] = value;
                return this;
            }

            /// <summary>
            /// The editor keeps its changes, removals and clear flag after Apply, so calling Apply
            /// again applies them again, unlike Android, which empties the editor once its changes
            /// reach memory.
            /// </summary>
            public void Apply() => prefs.Save(changes, removed, clear);
            /// <summary>
            /// Returns true or throws, whereas Android's Commit returns false when the write fails.
            /// </summary>
            public bool Commit() { Apply(); return true; }
            public ISharedPreferencesEditor Clear() { clear = true; return this; }
            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);
            public ISharedPreferencesEditor PutFloat(string key, float value) => Put(key, value);
            public ISharedPreferencesEditor PutInt(string key, int value) => Put(key, value);
            public ISharedPreferencesEditor PutLong(string key, long value) => Put(key, value);
            public ISharedPreferencesEditor PutString(string key, string value) => Put(key, value);
            public ISharedPreferencesEditor PutStringSet(string key, ICollection<string> values) => Put(key, values?.ToList());
            public ISharedPreferencesEditor Remove(string key) { changes.Remove(key); removed.Add(key); return this; }
        }
    }

    public class ContentValues : Java.Lang.Object
    {
        public Dictionary<string, object> Values { get; } = new Dictionary<string, object>();
        public void Put(string key, string value) => Values[key] = value;
        public void Put(string key, int value) => Values[key] = value;
        public void Put(string key, long value) => Values[key] = value;
        public void Put(string key, bool value) => Values[key] = value;
        public void Put(string key, double value) => Values[key] = value;
    }

    /// <summary>Content provider access. Files named by a file:// or path uri are opened for real; the calendar is CalendarProvider; media hold nothing.</summary>
    public class ContentResolver : Java.Lang.Object
    {
        public static readonly ContentResolver Instance = new ContentResolver();

        /// <summary>
        /// Opens the path of any uri as a local file, content uris included, unlike Android, which
        /// opens content uris through their provider.
        /// </summary>
        public Stream OpenInputStream(Android.Net.Uri uri) => File.OpenRead(uri.Path);
        public Stream OpenOutputStream(Android.Net.Uri uri)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(uri.Path)));
            return File.Create(uri.Path);
        }

        public Android.Database.ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder) =>
            CalendarProvider.Handles(uri) ? CalendarProvider.Query(uri, projection, selection, selectionArgs) : new Android.Database.EmptyCursor();
        public Android.Net.Uri Insert(Android.Net.Uri url, ContentValues values) =>
            CalendarProvider.Handles(url) ? CalendarProvider.Insert(url, values) : Android.Net.Uri.Parse(url + "/" + System.Environment.TickCount);
        public int Update(Android.Net.Uri uri, ContentValues values, string where, string[] selectionArgs) =>
            CalendarProvider.Handles(uri) ? CalendarProvider.Update(uri, values, where, selectionArgs) : 0;
        public int Delete(Android.Net.Uri url, string where, string[] selectionArgs) =>
            CalendarProvider.Handles(url) ? CalendarProvider.Delete(url, where, selectionArgs) : 0;
        /// <summary>
        /// Always null, unlike Android, which asks the uri's provider for the MIME type.
        /// </summary>
        public string GetType(Android.Net.Uri uri) => null;
    }

    public static class ContentUris
    {
        public static Android.Net.Uri WithAppendedId(Android.Net.Uri contentUri, long id) => Android.Net.Uri.Parse(contentUri + "/" + id);
    }
}

namespace Android.Content.PM
{
    public enum Permission { Denied = -1, Granted = 0 }

    [Flags]
    public enum PackageInfoFlags { Activities = 1, MatchDefaultOnly = 65536, MetaData = 128 }

    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1, Sensor = 4, Locked = 14 }

    public class PackageInfo : Java.Lang.Object
    {
        public string VersionName { get; set; }
        public int VersionCode { get; set; }
        public string PackageName { get; set; }
    }

    public class ActivityInfo : Java.Lang.Object
    {
        public string Name { get; set; }
        public string PackageName { get; set; }
    }

    public class ResolveInfo : Java.Lang.Object
    {
        public ActivityInfo ActivityInfo { get; set; }
    }

    public class PackageManager : Java.Lang.Object
    {
        internal static readonly PackageManager Instance = new PackageManager();
        /// <summary>
        /// Answers for any package name with version code 1, unlike Android, which throws
        /// NameNotFoundException for a package that is not installed.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags) =>
            new PackageInfo { PackageName = packageName, VersionName = AndroidHost.VersionName, VersionCode = 1 };
        public PackageInfo GetPackageInfo(string packageName, int flags) => GetPackageInfo(packageName, (PackageInfoFlags)flags);
        /// <summary>The activity that handles the intent: the app's own, or one of the phone's apps for the actions they take.</summary>
        public IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags)
        {
            var component = intent.ResolveActivity(this);
            return component == null ? new List<ResolveInfo>()
                : new List<ResolveInfo> { new ResolveInfo { ActivityInfo = new ActivityInfo { Name = component.ClassName, PackageName = component.PackageName } } };
        }
    }
}
