// Stand-in for the Android host's Mono.Android API: Android.OS (Bundle, Handler, Looper, Build, Environment),
// Android.Net, Android.Util, Android.Database, Android.Preferences, Android.Telephony, Android.Provider,
// Android.Media, Android.Icu and Android.Locations, written from the app's calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;

namespace Android.OS
{
    /// <summary>A key/value bag; values are kept as the .NET values put in.</summary>
    public class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object> map = new Dictionary<string, object>();

        public Bundle() { }
        public Bundle(Bundle other) { if (other != null) PutAll(other); }

        /// <summary>
        /// Returns a copy of the keys, so removing from it leaves the bundle unchanged. Android's
        /// key set is live.
        /// </summary>
        public ICollection<string> KeySet() => map.Keys.ToList();
        public bool ContainsKey(string key) => map.ContainsKey(key);
        public bool IsEmpty => map.Count == 0;
        public int Size() => map.Count;
        public void Remove(string key) => map.Remove(key);
        public void Clear() => map.Clear();
        public void PutAll(Bundle other) { foreach (var kv in other.map) map[kv.Key] = kv.Value; }
        internal void Put(string key, object value) => map[key] = value;
        public Java.Lang.Object Get(string key) => map.TryGetValue(key, out var v) ? v as Java.Lang.Object ?? ToJava(v) : null;

        static Java.Lang.Object ToJava(object v) => v switch
        {
            string s => s,
            int i => i,
            long l => l,
            bool b => b,
            double d => d,
            _ => new Java.Lang.JavaObjectWrapper<object>(v),
        };

        T Read<T>(string key, T defaultValue) => map.TryGetValue(key, out var v) && v is T t ? t : defaultValue;

        public void PutString(string key, string value) => map[key] = value;
        public void PutInt(string key, int value) => map[key] = value;
        public void PutLong(string key, long value) => map[key] = value;
        public void PutBoolean(string key, bool value) => map[key] = value;
        public void PutDouble(string key, double value) => map[key] = value;
        public void PutFloat(string key, float value) => map[key] = value;
        public void PutStringArray(string key, string[] value) => map[key] = value;
        public void PutIntArray(string key, int[] value) => map[key] = value;
        public void PutLongArray(string key, long[] value) => map[key] = value;
        public void PutBundle(string key, Bundle value) => map[key] = value;
        public void PutParcelable(string key, IParcelable value) => map[key] = value;

        public string GetString(string key) => Read<string>(key, null);
        public string GetString(string key, string defaultValue) => Read(key, defaultValue);
        public int GetInt(string key) => Read(key, 0);
        public int GetInt(string key, int defaultValue) => Read(key, defaultValue);
        /// <summary>
        /// An int stored under the key is widened to long here. Android's getLong returns the
        /// default for a value that is not a long.
        /// </summary>
        public long GetLong(string key) => map.TryGetValue(key, out var v) && v is int i ? i : Read(key, 0L);
        public long GetLong(string key, long defaultValue) => map.TryGetValue(key, out var v) && v is int i ? i : Read(key, defaultValue);
        public bool GetBoolean(string key) => Read(key, false);
        public bool GetBoolean(string key, bool defaultValue) => Read(key, defaultValue);
        public double GetDouble(string key) => Read(key, 0.0);
        public double GetDouble(string key, double defaultValue) => Read(key, defaultValue);
        public float GetFloat(string key) => Read(key, 0f);
        public float GetFloat(string key, float defaultValue) => Read(key, defaultValue);
        public string[] GetStringArray(string key) => Read<string[]>(key, null);
    }

    public sealed class Looper : Java.Lang.Object
    {
        public static Looper MainLooper { get; } = new Looper();
        public Java.Lang.Thread Thread => null;
    }

    public class Message : Java.Lang.Object
    {
        public int What { get; set; }
        public Java.Lang.Object Obj { get; set; }
        public Bundle Data { get; set; } = new Bundle();
    }

    /// <summary>Every handler posts to the one UI thread.</summary>
    public class Handler : Java.Lang.Object
    {
        readonly HashSet<object> cancelled = new HashSet<object>();
        readonly Action<Message> handle;

        public Handler() { }
        public Handler(Looper looper) { }
        public Handler(Action<Message> handler) { handle = handler; }
        public Handler(Looper looper, Action<Message> handler) { handle = handler; }

        public Looper Looper => Looper.MainLooper;

        public bool Post(Action action) => PostDelayed(action, 0);
        public bool Post(Java.Lang.IRunnable runnable) => PostDelayed(runnable, 0);
        public bool PostDelayed(Java.Lang.IRunnable runnable, long delayMillis) => Schedule(runnable, runnable.Run, delayMillis);
        public bool PostDelayed(Action action, long delayMillis) => Schedule(action, action, delayMillis);

        /// <summary>
        /// Cancelling is by key and is cleared by the next post of that key, so a later post also
        /// revives earlier ones. For example, post A with a 1000 ms delay, call RemoveCallbacks(A),
        /// then post A again: A runs twice here, where Android runs it once.
        /// </summary>
        bool Schedule(object key, Action action, long delayMillis)
        {
            lock (cancelled) cancelled.Remove(key);
            AndroidHost.Post(() =>
            {
                lock (cancelled) if (cancelled.Contains(key)) return;
                action();
            }, delayMillis);
            return true;
        }

        public void RemoveCallbacks(Action action) { lock (cancelled) cancelled.Add(action); }
        public void RemoveCallbacks(Java.Lang.IRunnable runnable) { lock (cancelled) cancelled.Add(runnable); }

    }

    public enum BuildVersionCodes { Base = 1, Kitkat = 19, Lollipop = 21, M = 23, N = 24, NMr1 = 25, O = 26, OMr1 = 27, P = 28, Q = 29 }

    public static class Build
    {
        public static string Model => "Device";
        public static string Brand => "Stand-in";
        public static string Device => "device";

        public static class VERSION
        {
            /// <summary>
            /// Fixed at API level 28 (P) whatever the host, while Android reports the device's
            /// level.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.P;
        }
    }

    public static class Environment
    {

        public static Java.IO.File ExternalStorageDirectory => Dir("sdcard");

        static Java.IO.File Dir(string name)
        {
            var path = Path.Combine(AndroidHost.DataDir, name);
            Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }
    }
}

namespace Android.Net
{
    using Android.Content;

    public class Uri : Java.Lang.Object, IParcelable
    {
        readonly string text;
        Uri(string text) { this.text = text; }

        public static Uri Parse(string uriString) => new Uri(uriString);
        public static Uri FromFile(Java.IO.File file) => new Uri("file://" + System.IO.Path.GetFullPath(file.Path));

        System.Uri Parsed => System.Uri.TryCreate(text, UriKind.Absolute, out var u) ? u : null;
        /// <summary>
        /// System.Uri lowercases the scheme and host and leaves the query percent-encoded.
        /// Android's Uri keeps the scheme and host as written and decodes the query.
        /// </summary>
        public string Scheme => Parsed?.Scheme;
        public string Host => Parsed?.Host;
        public string Path => Parsed != null ? System.Uri.UnescapeDataString(Parsed.AbsolutePath) : text;
        public string Query => Parsed?.Query.TrimStart('?');
        public string LastPathSegment => Path?.TrimEnd('/').Split('/').LastOrDefault();

        public Builder BuildUpon() => new Builder(text);
        public override string ToString() => text;

        public class Builder : Java.Lang.Object
        {
            string text;
            public Builder() { text = ""; }
            internal Builder(string text) { this.text = text; }
            public Builder AppendQueryParameter(string key, string value)
            {
                // The key is appended unencoded, whereas Android encodes both key and value.
                text += (text.Contains('?') ? "&" : "?") + key + "=" + System.Uri.EscapeDataString(value ?? "");
                return this;
            }
            public Uri Build() => new Uri(text);
        }
    }
}

namespace Android.Util
{
    public interface IAttributeSet : Android.Runtime.IJavaObject
    {
        int AttributeCount { get; }
        string GetAttributeName(int index);
        string GetAttributeValue(int index);
        string GetAttributeValue(string namespaceUri, string name);
    }

    public static class Log
    {
        /// <summary>
        /// Nothing is written anywhere and 0 is returned. Android writes to logcat and returns the
        /// number of bytes written.
        /// </summary>
        public static int Debug(string tag, string msg) => 0;
        public static int Info(string tag, string msg) => 0;
        public static int Error(string tag, string msg) => 0;
    }

    [Flags]
    public enum Base64Flags { Default = 0, NoPadding = 1, NoWrap = 2, Crlf = 4, UrlSafe = 8 }

    public static class Base64
    {
        /// <summary>
        /// The flags are ignored: encoding always gives padded, unwrapped standard Base64, and
        /// decoding rejects the URL-safe - and _ characters. Android honours NoPadding, NoWrap and
        /// UrlSafe and breaks lines under Default.
        /// </summary>
        public static byte[] Decode(string str, Base64Flags flags) => Convert.FromBase64String(str);
        public static byte[] Decode(byte[] input, Base64Flags flags) => Convert.FromBase64String(System.Text.Encoding.ASCII.GetString(input));
        public static string EncodeToString(byte[] input, Base64Flags flags) => Convert.ToBase64String(input);
    }

    public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2, Pt = 3, In = 4, Mm = 5 }

    public class DisplayMetrics : Java.Lang.Object
    {
        /// <summary>
        /// Fixed at density 2 and a 1080x1920 screen, whereas Android reports the device's real
        /// metrics.
        /// </summary>
        public float Density { get; set; } = 2f;
        public float ScaledDensity { get; set; } = 2f;
        public int WidthPixels { get; set; } = 1080;
        public int HeightPixels { get; set; } = 1920;
    }

    public class TypedValue : Java.Lang.Object
    {
        public int Data { get; set; }
        public int ResourceId { get; set; }

        /// <summary>
        /// Pt, In and Mm come back unchanged here. Android converts them using the screen's xdpi,
        /// for example value * xdpi / 72 for points.
        /// </summary>
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics) => unit switch
        {
            ComplexUnitType.Dip => value * metrics.Density,
            ComplexUnitType.Sp => value * metrics.ScaledDensity,
            _ => value,
        };
    }
}

namespace Android.Database
{
    public interface ICursor : Android.Runtime.IJavaObject
    {
        int Count { get; }
        void Close();
        int GetColumnIndex(string columnName);
        int GetColumnIndexOrThrow(string columnName);
        long GetLong(int columnIndex);
        int GetInt(int columnIndex);
        string GetString(int columnIndex);
        bool MoveToFirst();
        bool MoveToNext();
    }

    /// <summary>The answer to a query of a provider the phone does not hold (media): no rows.</summary>
    class EmptyCursor : Java.Lang.Object, ICursor
    {
        public int Count => 0;
        public void Close() { }
        public int GetColumnIndex(string columnName) => -1;
        public int GetColumnIndexOrThrow(string columnName) => throw new ArgumentException(columnName);
        public long GetLong(int columnIndex) => 0;
        public int GetInt(int columnIndex) => 0;
        public string GetString(int columnIndex) => null;
        public bool MoveToFirst() => false;
        public bool MoveToNext() => false;
    }
}

namespace Android.Preferences
{
    public static class PreferenceManager
    {
        public static ISharedPreferences GetDefaultSharedPreferences(Context context) =>
            context.GetSharedPreferences(AndroidHost.PackageName + "_preferences", FileCreationMode.Private);
    }
}

namespace Android.Telephony
{
    public enum SimState { Unknown = 0, Absent = 1, Ready = 5 }

    public class TelephonyManager : Java.Lang.Object
    {
        public SimState SimState => SimState.Ready;
        public string DeviceId => "000000000000000";
    }

    public class SmsMessage : Java.Lang.Object
    {
        public string DisplayMessageBody { get; set; }
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionApplicationDetailsSettings = "android.settings.APPLICATION_DETAILS_SETTINGS";

        public static class Secure
        {
            /// <summary>
            /// Returns the same fixed string for every setting name. Android returns the stored
            /// setting, or null when it is not set.
            /// </summary>
            public static string GetString(ContentResolver resolver, string name) => "0123456789abcdef";
        }
    }

    public static class Telephony
    {
        public static class Sms
        {
            public static class Intents
            {
                /// <summary>
                /// Builds one message from the intent's "body" string extra. Android decodes the
                /// PDUs that the SMS intent carries.
                /// </summary>
                public static Android.Telephony.SmsMessage[] GetMessagesFromIntent(Intent intent) =>
                    new[] { new Android.Telephony.SmsMessage { DisplayMessageBody = intent.GetStringExtra("body") } };
            }
        }
    }

    public enum ThumbnailKind { MiniKind = 1, FullScreenKind = 2, MicroKind = 3 }

    public static class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
        public const string ExtraOutput = "output";

        public static class Images
        {
            public static class ImageColumns { public const string Id = "_id"; }

            public static class Media
            {
                public static Android.Net.Uri ExternalContentUri => Android.Net.Uri.Parse("content://media/external/images/media");
                public static Android.Net.Uri InternalContentUri => Android.Net.Uri.Parse("content://media/internal/images/media");

                public static class InterfaceConsts
                {
                    public const string Id = "_id";
                    public const string Data = "_data";
                    public const string BucketDisplayName = "bucket_display_name";
                    public const string DateAdded = "date_added";
                }
                /// <summary>
                /// Decodes the URI's path as a file on disk, whereas Android opens the content
                /// through the resolver.
                /// </summary>
                public static Android.Graphics.Bitmap GetBitmap(ContentResolver cr, Android.Net.Uri url) => Android.Graphics.BitmapFactory.DecodeFile(url.Path);
            }
        }

        public static class Video
        {
            public interface IVideoColumns
            {
                public const string Duration = "duration";
                public const string Data = "_data";
            }

            public static class VideoColumns
            {
                public const string Id = "_id";
                public const string Duration = "duration";
            }

            public static class Media
            {
                public static Android.Net.Uri ExternalContentUri => Android.Net.Uri.Parse("content://media/external/video/media");
                public static Android.Net.Uri InternalContentUri => Android.Net.Uri.Parse("content://media/internal/video/media");

                public static class InterfaceConsts
                {
                    public const string Id = "_id";
                    public const string Data = "_data";
                    public const string DisplayName = "_display_name";
                    public const string Duration = "duration";
                    public const string DateAdded = "date_added";
                    public const string BucketDisplayName = "bucket_display_name";
                }
            }
        }
    }

    public static class CalendarContract
    {
        public const string AccountTypeLocal = "LOCAL";
        public const string CallerIsSyncadapter = "caller_is_syncadapter";

        public static class Calendars
        {
            public static Android.Net.Uri ContentUri => Android.Net.Uri.Parse("content://com.android.calendar/calendars");
            public static class InterfaceConsts
            {
                public const string Id = "_id";
                public const string AccountName = "account_name";
                public const string AccountType = "account_type";
                public const string Name = "name";
                public const string CalendarDisplayName = "calendar_displayName";
                public const string CalendarColor = "calendar_color";
                public const string OwnerAccount = "ownerAccount";
                public const string Visible = "visible";
                public const string SyncEvents = "sync_events";
            }
        }

        public static class Events
        {
            public static Android.Net.Uri ContentUri => Android.Net.Uri.Parse("content://com.android.calendar/events");
            public static class InterfaceConsts
            {
                public const string Id = "_id";
                public const string CalendarId = "calendar_id";
                public const string Title = "title";
                public const string Description = "description";
                public const string Dtstart = "dtstart";
                public const string Dtend = "dtend";
                public const string EventTimezone = "eventTimezone";
                public const string EventLocation = "eventLocation";
                public const string EventEndTimezone = "eventEndTimezone";
            }
        }
    }
}

namespace Android.Media
{
    public static class ThumbnailUtils
    {
        /// <summary>
        /// Returns a new 96x96 bitmap for any path and kind. Android reads a frame from the video
        /// and returns null when it cannot.
        /// </summary>
        public static Android.Graphics.Bitmap CreateVideoThumbnail(string filePath, Android.Provider.ThumbnailKind kind) => new Android.Graphics.Bitmap(96, 96);
    }

    /// <summary>Reads no media here: every key comes back empty.</summary>
    public class MediaMetadataRetriever : Java.Lang.Object
    {
        public void SetDataSource(string path) { }
        public string ExtractMetadata(MetadataKey keyCode) => null;
    }

    public enum MetadataKey { Duration = 9 }
}

namespace Android.Media.Projection
{
    public class MediaProjection : Java.Lang.Object { }
}

namespace Android.Icu.Util
{
    public enum CalendarField { Year = 1, Month = 2, DayOfMonth = 5, HourOfDay = 11, Minute = 12, Second = 13, Millisecond = 14 }

    /// <summary>A calendar whose fields are the wall-clock time in its time zone (the device's unless one is given).</summary>
    public class Calendar : Java.Lang.Object
    {
        readonly Java.Util.Calendar inner = new Java.Util.Calendar();
        TimeZoneInfo zone = TimeZoneInfo.Local;
        public static Calendar GetInstance(TimeZone zone)
        {
            var calendar = new Calendar();
            if (TimeZoneInfo.TryFindSystemTimeZoneById(zone.ID, out var found)) calendar.zone = found;
            calendar.TimeInMillis = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            return calendar;
        }
        public static Calendar Instance => new Calendar();
        public void Set(CalendarField field, int value) => inner.Set((Java.Util.CalendarField)(int)field, value);
        public void Set(int year, int month, int date) => inner.Set(year, month, date);
        public int Get(CalendarField field) => inner.Get((Java.Util.CalendarField)(int)field);
        public long TimeInMillis
        {
            get => new DateTimeOffset(TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(inner.Value, DateTimeKind.Unspecified), zone)).ToUnixTimeMilliseconds();
            set => inner.Value = TimeZoneInfo.ConvertTimeFromUtc(DateTimeOffset.FromUnixTimeMilliseconds(value).UtcDateTime, zone);
        }
    }

    public class TimeZone : Java.Lang.Object
    {
        public static TimeZone Default => new TimeZone { ID = TimeZoneInfo.Local.Id };
        public static TimeZone GetTimeZone(string id) => new TimeZone { ID = id };
        public string ID { get; set; }
    }
}

namespace Android.Locations
{
    public class Location : Java.Lang.Object
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string Camera = "android.permission.CAMERA";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
            public const string ReadCalendar = "android.permission.READ_CALENDAR";
            public const string WriteCalendar = "android.permission.WRITE_CALENDAR";
        }
    }
}

namespace Android.Animation
{
    public class Animator : Java.Lang.Object
    {
        public long Duration { get; set; }
        public void Start() { }
        public void Cancel() { }
    }
}

namespace Android.OS.Storage
{
    public class StorageManager : Java.Lang.Object { }
}

namespace Android.Icu.Text
{
    public class DateFormat : Java.Lang.Object { }
}

namespace Android.Annotation
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class TargetApiAttribute : Attribute
    {
        public int Value { get; set; }
    }
}

namespace Android.Gestures
{
    public class GestureOverlayView : Android.Widget.FrameLayout
    {
        public GestureOverlayView(Android.Content.Context context) : base(context) { }
    }
}
