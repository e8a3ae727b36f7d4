// Stand-in for the Android host's Mono.Android API: the Java.* binding types (Java.Lang, Java.IO, Java.Util,
// Java.Interop), written from the app's calls. Objects live only on the .NET side; Handle is always IntPtr.Zero.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;

namespace Java.Lang
{
    public class Object : IJavaObject, IDisposable, Java.Interop.IJavaPeerable
    {
        public Object() { }
        public Object(IntPtr handle, JniHandleOwnership transfer) { }

        public IntPtr Handle => IntPtr.Zero;
        public virtual Java.Interop.JniPeerMembers JniPeerMembers => null;

        /// <summary>
        /// Gives null for every handle, unlike the Xamarin binding, which returns the managed peer
        /// that wraps a non-null JNI handle.
        /// </summary>
        public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class => null;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing) { }

        /// <summary>
        /// This is a C# as-cast, so a mismatched type gives null here, unlike Xamarin's JavaCast,
        /// which throws InvalidCastException.
        /// </summary>
        public T JavaCast<T>() where T : class => this as T;

        public static implicit operator Object(string value) => value == null ? null : new String(value);
        public static implicit operator Object(int value) => new Boxed<int>(value);
        public static implicit operator Object(long value) => new Boxed<long>(value);
        public static implicit operator Object(bool value) => new Boxed<bool>(value);
        public static implicit operator Object(double value) => new Boxed<double>(value);
        public static explicit operator string(Object value) => value?.ToString();
        /// <summary>
        /// Only a Boxed&lt;int&gt; converts here, and an Integer or any other object throws
        /// InvalidCastException, unlike the binding, which unboxes a Java Integer.
        /// </summary>
        public static explicit operator int(Object value) => ((Boxed<int>)value).Value;
        public static explicit operator long(Object value) => ((Boxed<long>)value).Value;
        public static explicit operator bool(Object value) => ((Boxed<bool>)value).Value;
    }

    /// <summary>A .NET value seen as a Java object (what the real binding does with Java.Lang.Integer etc.).</summary>
    public class Boxed<T> : Object
    {
        public Boxed(T value) { Value = value; }
        public T Value { get; }
        public override string ToString() => Value?.ToString();
        public override bool Equals(object obj) => obj is Boxed<T> b && Equals(b.Value, Value);
        public override int GetHashCode() => Value?.GetHashCode() ?? 0;
    }

    /// <summary>Wraps any .NET object so it can be stored where a Java object is expected (Tag, adapter items).</summary>
    public class JavaObjectWrapper<T> : Object
    {
        public JavaObjectWrapper(T obj) { Obj = obj; }
        public T Obj { get; set; }
    }

    public interface ICharSequence : IJavaObject, IEnumerable<char>
    {
        string ToString();
    }

    public sealed class String : Object, ICharSequence
    {
        readonly string value;
        public String(string value) { this.value = value ?? ""; }
        public int Length() => value.Length;
        public override string ToString() => value;
        public override bool Equals(object obj) => obj is String s && s.value == value;
        public override int GetHashCode() => value.GetHashCode();
        public IEnumerator<char> GetEnumerator() => value.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => value.GetEnumerator();
    }

    public sealed class Integer : Object
    {
        public Integer(int value) { Value = value; }
        public int Value { get; }
        public override string ToString() => Value.ToString();
    }

    public interface IRunnable : IJavaObject, IDisposable
    {
        void Run();
    }

    public class Thread : Object
    {
        readonly System.Threading.Thread thread;
        public Thread(Action action) { thread = new System.Threading.Thread(() => action()) { IsBackground = true }; }
        public Thread(IRunnable runnable) : this(runnable.Run) { }
        public void Start() => thread.Start();
        public static void Sleep(long millis) => System.Threading.Thread.Sleep((int)millis);
    }

    public class Exception : System.Exception
    {
        public Exception() { }
        public Exception(string message) : base(message) { }
    }

    public class NullPointerException : Exception
    {
        public NullPointerException(string message) : base(message) { }
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path) { Path = path; }
        public File(string parent, string child) { Path = System.IO.Path.Combine(parent, child); }
        public File(File parent, string child) : this(parent.Path, child) { }

        public string Path { get; }
        public string AbsolutePath => System.IO.Path.GetFullPath(Path);
        public string Name => System.IO.Path.GetFileName(Path);
        public bool Exists() => System.IO.File.Exists(Path) || System.IO.Directory.Exists(Path);
        public long Length() => System.IO.File.Exists(Path) ? new System.IO.FileInfo(Path).Length : 0;

        /// <summary>
        /// Always returns true and also creates missing parents, unlike Java's mkdir, which returns
        /// false when the directory exists or its parent is missing.
        /// </summary>
        public bool Mkdir() { System.IO.Directory.CreateDirectory(Path); return true; }
        public bool Mkdirs() => Mkdir();

        public bool CreateNewFile()
        {
            if (Exists()) return false;
            System.IO.File.WriteAllBytes(Path, new byte[0]);
            return true;
        }

        public bool Delete()
        {
            if (System.IO.File.Exists(Path)) { System.IO.File.Delete(Path); return true; }
            // A non-empty directory makes Directory.Delete throw IOException here, where Java's
            // delete returns false.
            if (System.IO.Directory.Exists(Path)) { System.IO.Directory.Delete(Path); return true; }
            return false;
        }

        public override string ToString() => Path;
    }

    public class FileWriter : Java.Lang.Object
    {
        readonly System.IO.StreamWriter writer;
        public FileWriter(File file, bool append) { writer = new System.IO.StreamWriter(file.Path, append); }
        public FileWriter(string path, bool append) { writer = new System.IO.StreamWriter(path, append); }
        public FileWriter Append(string text) { writer.Write(text); return this; }
        public void Write(string text) => writer.Write(text);
        public void Flush() => writer.Flush();
        public void Close() => writer.Dispose();
    }
}

namespace Java.Util
{
    public enum CalendarField { Era = 0, Year = 1, Month = 2, WeekOfYear = 3, Date = 5, DayOfMonth = 5, DayOfYear = 6, DayOfWeek = 7, AmPm = 9, Hour = 10, HourOfDay = 11, Minute = 12, Second = 13, Millisecond = 14 }

    /// <summary>java.util.Calendar over a local DateTime (months 0-based as in Java).</summary>
    public class Calendar : Java.Lang.Object
    {
        public const int Year = 1, Month = 2, Date = 5, DayOfMonth = 5, HourOfDay = 11, Minute = 12, Second = 13;
        public DateTime Value { get; set; } = DateTime.Now;

        public static Calendar Instance => new Calendar();
        public static Calendar GetInstance() => new Calendar();
        /// <summary>
        /// The zone and locale are ignored and every instance reads local time, unlike Java, where
        /// they set the calendar's zone.
        /// </summary>
        public static Calendar GetInstance(TimeZone zone) => new Calendar();
        public static Calendar GetInstance(Locale locale) => new Calendar();

        public long TimeInMillis
        {
            get => new DateTimeOffset(Value).ToUnixTimeMilliseconds();
            set => Value = DateTimeOffset.FromUnixTimeMilliseconds(value).LocalDateTime;
        }

        public Date Time
        {
            get => new Date(TimeInMillis);
            set => TimeInMillis = value.Time;
        }

        /// <summary>
        /// Fields not listed, such as Era and WeekOfYear, give 0 here, unlike Java, which computes
        /// them.
        /// </summary>
        public int Get(CalendarField field) => field switch
        {
            CalendarField.Year => Value.Year,
            CalendarField.Month => Value.Month - 1,
            CalendarField.DayOfMonth => Value.Day,
            CalendarField.DayOfWeek => (int)Value.DayOfWeek + 1,
            CalendarField.DayOfYear => Value.DayOfYear,
            CalendarField.HourOfDay => Value.Hour,
            CalendarField.Hour => Value.Hour % 12,
            CalendarField.Minute => Value.Minute,
            CalendarField.Second => Value.Second,
            CalendarField.Millisecond => Value.Millisecond,
            CalendarField.AmPm => Value.Hour < 12 ? 0 : 1,
            _ => 0,
        };
        public int Get(int field) => Get((CalendarField)field);

        /// <summary>
        /// Fields not listed, such as DayOfWeek, Hour or AmPm, leave the date unchanged here,
        /// unlike Java's set.
        /// </summary>
        public void Set(CalendarField field, int value)
        {
            var v = Value;
            Value = field switch
            {
                CalendarField.Year => v.AddYears(value - v.Year),
                CalendarField.Month => v.AddMonths(value - (v.Month - 1)),
                CalendarField.DayOfMonth => v.AddDays(value - v.Day),
                CalendarField.HourOfDay => v.AddHours(value - v.Hour),
                CalendarField.Minute => v.AddMinutes(value - v.Minute),
                CalendarField.Second => v.AddSeconds(value - v.Second),
                CalendarField.Millisecond => v.AddMilliseconds(value - v.Millisecond),
                _ => v,
            };
        }
        public void Set(int field, int value) => Set((CalendarField)field, value);
        /// <summary>
        /// Drops the milliseconds and throws ArgumentOutOfRangeException for an out-of-range day
        /// such as 32, where lenient Java rolls over into the next month.
        /// </summary>
        public void Set(int year, int month, int day) => Value = new DateTime(year, month + 1, day, Value.Hour, Value.Minute, Value.Second);
        public void Set(int year, int month, int day, int hour, int minute) => Value = new DateTime(year, month + 1, day, hour, minute, 0);
        public void Add(CalendarField field, int amount)
        {
            Value = field switch
            {
                CalendarField.Year => Value.AddYears(amount),
                CalendarField.Month => Value.AddMonths(amount),
                CalendarField.DayOfMonth or CalendarField.DayOfYear or CalendarField.DayOfWeek => Value.AddDays(amount),
                CalendarField.HourOfDay or CalendarField.Hour => Value.AddHours(amount),
                CalendarField.Minute => Value.AddMinutes(amount),
                CalendarField.Second => Value.AddSeconds(amount),
                _ => Value,
            };
        }
    }

    public class Date : Java.Lang.Object
    {
        public Date() : this(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()) { }
        public Date(long time) { Time = time; }
        public long Time { get; set; }
    }

    public class Locale : Java.Lang.Object
    {
        readonly System.Globalization.CultureInfo culture;
        public Locale(string language) { culture = new System.Globalization.CultureInfo(language); }
        /// <summary>
        /// Default uses this to wrap en-US whatever the device is set to, unlike Android, where the
        /// default locale follows the phone's settings.
        /// </summary>
        Locale(System.Globalization.CultureInfo culture) { this.culture = culture; }
        /// <summary>The phone's locale (its language and region settings).</summary>
        public static Locale Default { get; } = new Locale(new System.Globalization.CultureInfo("en-US"));
        public string Language => culture.TwoLetterISOLanguageName;
        public string Country => culture.Name.Contains('-') ? culture.Name.Split('-')[1] : "";
        public string ToLanguageTag() => culture.Name;
        public override string ToString() => culture.Name.Replace('-', '_');
    }

    public class TimeZone : Java.Lang.Object
    {
        public static TimeZone Default => new TimeZone { ID = TimeZoneInfo.Local.Id };
        public static TimeZone GetTimeZone(string id) => new TimeZone { ID = id };
        public string ID { get; set; }
        public string DisplayName => ID;
    }
}

namespace Java.Text
{
    public class SimpleDateFormat : Java.Lang.Object
    {
        /// <summary>
        /// The pattern and locale are dropped and nothing formats or parses, unlike Java, which
        /// also throws on a malformed pattern.
        /// </summary>
        public SimpleDateFormat(string pattern) { }
        public SimpleDateFormat(string pattern, Java.Util.Locale locale) { }
    }
}

namespace Java.Interop
{
    public interface IJavaPeerable { }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ExportAttribute : Attribute
    {
        public ExportAttribute() { }
        public ExportAttribute(string name) { Name = name; }
        public string Name { get; set; }
    }

    public class JniPeerMembers
    {
        public JniPeerMembers(string jniPeerTypeName, Type managedPeerType) { ManagedPeerType = managedPeerType; }
        public Type ManagedPeerType { get; }
    }
}
