// Stand-in for the Android host's Mono.Android API: Android.Content.Res (Resources, AssetManager,
// ColorStateList) and the framework's own Android.Resource ids, written from the app's calls. Resource ids
// are those of the app's generated Resource class (AndroidHost.ResourceType); values come from the XML
// files in AndroidHost.ResourcesDir.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        internal static readonly Resources Instance = new Resources();
        /// <summary>
        /// Resources.System here returns the same instance as the app's resources, so it resolves
        /// the app's own ids; on Android it holds only the framework's resources.
        /// </summary>
        public static Resources System => Instance;

        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();
        public Configuration Configuration { get; } = new Configuration();

        public string GetString(int id) => ResourceTable.Value("string", id) ?? throw new NotFoundException("String resource ID #0x" + id.ToString("x"));
        public string GetString(int id, params Java.Lang.Object[] formatArgs) =>
            JavaFormat(GetString(id), formatArgs.Select(a => (object)a?.ToString()).ToArray());
        /// <summary>
        /// An unknown id or a missing array gives an empty array here; Android throws
        /// Resources.NotFoundException.
        /// </summary>
        public string[] GetStringArray(int id) => ResourceTable.Array(id);
        public Java.Lang.ICharSequence GetText(int id) => new Java.Lang.String(GetString(id));
        /// <summary>
        /// An unknown id or a missing value reads as false here; Android throws
        /// Resources.NotFoundException.
        /// </summary>
        public bool GetBoolean(int id) => ResourceTable.Value("bool", id) == "true";
        /// <summary>
        /// An unknown id, or a value that is not a "#" colour literal, gives black here; Android
        /// throws Resources.NotFoundException for an unknown id.
        /// </summary>
        public Android.Graphics.Color GetColor(int id) => ResourceTable.Color(id);
        public ColorStateList GetColorStateList(int id) => ColorStateList.ValueOf(ResourceTable.Color(id));
        public Android.Graphics.Drawables.Drawable GetDrawable(int id) => new Android.Graphics.Drawables.Drawable { ResourceId = id };
        /// <summary>
        /// defPackage is ignored here, so every lookup goes to the app's own Resource class;
        /// Android searches the named package.
        /// </summary>
        public int GetIdentifier(string name, string defType, string defPackage) => ResourceTable.Id(defType, name);

        /// <summary>Java's String.format for the %s/%d/%1$s forms used in strings.xml.</summary>
        internal static string JavaFormat(string format, object[] args)
        {
            int next = 0;
            return global::System.Text.RegularExpressions.Regex.Replace(format, @"%(?:(\d+)\$)?[-#+ 0,(]*\d*(?:\.\d+)?([sdfS%])", m =>
            {
                if (m.Groups[2].Value == "%") return "%";
                int index = m.Groups[1].Success ? int.Parse(m.Groups[1].Value) - 1 : next++;
                return index < args.Length ? args[index]?.ToString() : m.Value;
            });
        }

        public class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message) { }
        }
    }

    public class Configuration : Java.Lang.Object
    {
        public Java.Util.Locale Locale { get; set; } = Java.Util.Locale.Default;
    }

    public class AssetManager : Java.Lang.Object
    {
        internal static readonly AssetManager Instance = new AssetManager();

        public Stream Open(string fileName) => File.OpenRead(Path.Combine(AndroidHost.AssetsDir ?? "Assets", fileName));
        public string[] List(string path)
        {
            var dir = Path.Combine(AndroidHost.AssetsDir ?? "Assets", path);
            return Directory.Exists(dir) ? Directory.GetFileSystemEntries(dir).Select(Path.GetFileName).ToArray() : new string[0];
        }
    }

    public class ColorStateList : Java.Lang.Object
    {
        /// <summary>
        /// Only the first colour is kept and the state sets are dropped, so there is no per-state
        /// colour lookup as in Android's ColorStateList.
        /// </summary>
        public ColorStateList(int[][] states, int[] colors) { DefaultColor = colors.Length > 0 ? colors[0] : 0; }
        public int DefaultColor { get; }
        public static ColorStateList ValueOf(Android.Graphics.Color color) => new ColorStateList(new[] { new int[0] }, new[] { color.ToArgb() });
    }

    /// <summary>
    /// Maps ids of the app's Resource class to names and back, and reads values/*.xml and layout files.
    /// </summary>
    static class ResourceTable
    {
        static Type loadedFor;
        static readonly Dictionary<int, (string type, string name)> byId = new Dictionary<int, (string, string)>();
        static readonly Dictionary<(string type, string name), int> byName = new Dictionary<(string, string), int>();
        static Dictionary<(string type, string name), XElement> values;

        static void Load()
        {
            var type = AndroidHost.ResourceType;
            if (type == loadedFor) return;
            lock (byId)
            {
                byId.Clear(); byName.Clear(); values = null;
                loadedFor = type;
                if (type == null) return;
                foreach (var nested in type.GetNestedTypes())
                {
                    var kind = nested.Name.ToLowerInvariant() switch { "attribute" => "attr", "boolean" => "bool", "dimension" => "dimen", "animation" => "anim", var k => k };
                    foreach (var f in nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                    {
                        var id = (int)f.GetValue(null);
                        byId.TryAdd(id, (kind, f.Name));
                        byName[(kind, f.Name)] = id;
                    }
                }
            }
        }

        static Dictionary<(string, string), XElement> Values()
        {
            Load();
            if (values != null) return values;
            var map = new Dictionary<(string, string), XElement>();
            var dir = AndroidHost.ResourcesDir == null ? null : Path.Combine(AndroidHost.ResourcesDir, "values");
            if (dir != null && Directory.Exists(dir))
                foreach (var file in Directory.GetFiles(dir, "*.xml"))
                    foreach (var e in XDocument.Load(file).Root.Elements())
                    {
                        var kind = e.Name.LocalName switch { "string-array" => "array", "integer-array" => "array", "item" => (string)e.Attribute("type"), var k => k };
                        var name = ((string)e.Attribute("name"))?.Replace('.', '_');
                        if (name != null && kind != null) map[(kind, name)] = e;
                    }
            return values = map;
        }

        public static string Name(int id)
        {
            Load();
            return byId.TryGetValue(id, out var n) ? n.name : null;
        }

        public static string TypeOf(int id)
        {
            Load();
            return byId.TryGetValue(id, out var n) ? n.type : null;
        }

        public static int Id(string type, string name)
        {
            Load();
            return byName.TryGetValue((type, name), out var id) ? id : 0;
        }

        public static string Value(string type, int id)
        {
            var name = Name(id);
            return name != null ? Resolve(type, name) : null;
        }

        /// <summary>The text of a value (following @type/name references).</summary>
        public static string Resolve(string type, string name)
        {
            if (!Values().TryGetValue((type, name), out var e)) return null;
            var text = e.Value;
            if (text.StartsWith("@") && text.Contains('/'))
            {
                var parts = text.TrimStart('@', '+').Split('/');
                return Resolve(parts[0], parts[1]);
            }
            return Unescape(text);
        }

        /// <summary>An attribute value from a layout: "@string/x" read from the values, other text as written.</summary>
        public static string Text(string value)
        {
            if (value == null || !value.StartsWith("@string/")) return value == null ? null : Unescape(value);
            return Resolve("string", value.Substring(8)) ?? "";
        }

        static string Unescape(string text) => text.Replace("\\'", "'").Replace("\\\"", "\"").Replace("\\n", "\n").Trim('"');

        public static string[] Array(int id)
        {
            var name = Name(id);
            return name != null && Values().TryGetValue(("array", name), out var e)
                ? e.Elements("item").Select(i => Text(i.Value)).ToArray()
                : new string[0];
        }

        public static Android.Graphics.Color Color(int id)
        {
            var text = Value("color", id);
            return text != null && text.StartsWith("#") ? Android.Graphics.Color.ParseColor(text) : Android.Graphics.Color.Black;
        }

        public static float Dimension(int id)
        {
            var text = Value("dimen", id) ?? "";
            var number = new string(text.TakeWhile(c => char.IsDigit(c) || c == '.' || c == '-').ToArray());
            float.TryParse(number, global::System.Globalization.NumberStyles.Float, global::System.Globalization.CultureInfo.InvariantCulture, out var v);
            return text.EndsWith("dp") || text.EndsWith("dip") || text.EndsWith("sp") ? v * 2 : v;
        }
    }
}

namespace Android
{
    /// <summary>The framework's own resource ids (android.R); their layouts are built in code by the inflater.</summary>
    public static class Resource
    {
        public static class Layout
        {
            public const int SimpleSpinnerDropDownItem = 0x01090009;
            public const int SimpleListItemMultipleChoice = 0x01090010;
            public const int SimpleDropDownItem1Line = 0x0109000a;
        }

        public static class Id
        {
            public const int Text1 = 0x01020014;
            public const int Content = 0x01020002;
            public const int Home = 0x0102002c;
            public const int Icon = 0x01020006;
            public const int Title = 0x01020016;
            public const int Message = 0x0102000b;
        }

        public static class Attribute
        {
            public const int StateChecked = 0x010100a0;
            public const int StatePressed = 0x010100a7;
            public const int StateEnabled = 0x0101009e;
        }

        public static class Color
        {
            public const int White = 0x0106000b;
            public const int Black = 0x0106000c;
            public const int Transparent = 0x0106000d;
        }
    }
}
