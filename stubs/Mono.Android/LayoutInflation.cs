// Stand-in for the Android host's Mono.Android API: LayoutInflater, which builds views from the app's layout
// XML (<ResourcesDir>/layout/<name>.xml, the name found from the id in the app's Resource.Layout class).
// Element names map to view classes: short framework names to Android.Widget/Android.Views/Android.Webkit,
// Java-style names (android.support.v7.widget.Toolbar, telleLio.androidAdmin.Foo) to the C# class of the same
// name compared without case. Attributes are read by the view constructors through LayoutAttributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Util;
using Android.Widget;

namespace Android.Views
{
    public class LayoutInflater : Java.Lang.Object
    {
        static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        static Dictionary<string, Type> viewTypes;

        protected LayoutInflater(Context context) { Context = context; }

        public Context Context { get; }
        public static LayoutInflater From(Context context) => new LayoutInflater(context);
        public static LayoutInflater FromContext(Context context) => From(context);
        public virtual LayoutInflater CloneInContext(Context newContext) => new LayoutInflater(newContext);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var element = LoadLayout(resource);
            // A <merge> root always puts its children straight into root and returns root, even
            // when attachToRoot is false. Android accepts <merge> only with a non-null root and
            // attachToRoot true, and throws InflateException otherwise.
            if (element.Name.LocalName == "merge")
            {
                foreach (var child in element.Elements()) InflateInto(child, root);
                return root;
            }
            var view = Create(element, root);
            if (root != null && attachToRoot)
            {
                root.AddView(view);
                return root;
            }
            return view;
        }

        XElement LoadLayout(int resource)
        {
            var builtIn = FrameworkLayout(resource);
            if (builtIn != null) return builtIn;
            var name = ResourceTable.Name(resource) ?? throw new Resources.NotFoundException("Resource ID #0x" + resource.ToString("x"));
            var path = Path.Combine(AndroidHost.ResourcesDir ?? "Resources", "layout", name + ".xml");
            if (!File.Exists(path))
                path = (Directory.Exists(Path.GetDirectoryName(path)) ? Directory.GetFiles(Path.GetDirectoryName(path)) : new string[0])
                    .FirstOrDefault(f => Path.GetFileNameWithoutExtension(f).Equals(name, StringComparison.OrdinalIgnoreCase))
                    ?? throw new Resources.NotFoundException(path + " not found");
            return XDocument.Load(path).Root;
        }

        /// <summary>android.R.layout.simple_*: one TextView with id text1.</summary>
        static XElement FrameworkLayout(int resource)
        {
            // Every framework layout id (top byte 0x01) gives the same lone TextView here. Android
            // has a distinct layout for each android.R.layout entry.
            if (resource >> 24 != 0x01) return null;
            return new XElement("TextView", new XAttribute(AndroidNs + "id", "@android:id/text1"));
        }

        void InflateInto(XElement element, ViewGroup parent)
        {
            switch (element.Name.LocalName)
            {
                case "include":
                    var layout = (string)element.Attribute("layout");
                    var included = Inflate(ResourceTable.Id("layout", layout.Substring(layout.IndexOf('/') + 1)), parent, false);
                    if (included == parent) return;
                    // Of the <include> attributes, only android:id and android:visibility reach
                    // the included view. Android also lets the include's layout_* attributes
                    // replace the included root's layout params.
                    var id = (string)element.Attribute(AndroidNs + "id");
                    if (id != null) included.Id = IdOf(id);
                    var visibility = (string)element.Attribute(AndroidNs + "visibility");
                    if (visibility != null) included.Visibility = LayoutAttributes.ParseVisibility(visibility);
                    parent.AddView(included);
                    break;
                // Ignored here, whereas Android gives focus to the enclosing view.
                case "requestFocus":
                    break;
                case "fragment":
                    InflateFragment(element, parent);
                    break;
                default:
                    parent.AddView(Create(element, parent));
                    break;
            }
        }

        View Create(XElement element, ViewGroup parent)
        {
            var name = element.Name.LocalName == "view" ? (string)element.Attribute("class") : element.Name.LocalName;
            var attrs = new LayoutAttributes(element);
            var type = ViewType(name);
            View view;
            if (type == null)
            {
                // Android throws InflateException for an element whose class it cannot find. This
                // stub logs the element and substitutes an empty FrameLayout.
                Console.Error.WriteLine("LayoutInflater: no view class for <" + name + ">, using a FrameLayout");
                view = new FrameLayout(Context, attrs);
            }
            else view = Construct(type, attrs);

            view.LayoutParameters ??= (parent ?? new ViewGroup(Context)).GenerateLayoutParams(attrs.Dimension("layout_width"), attrs.Dimension("layout_height"));
            if (view is ViewGroup group)
                foreach (var child in element.Elements()) InflateInto(child, group);
            view.FinishInflate();
            return view;
        }

        View Construct(Type type, LayoutAttributes attrs)
        {
            var withAttrs = type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(Context), typeof(IAttributeSet) }, null);
            try
            {
                if (withAttrs != null) return (View)withAttrs.Invoke(new object[] { Context, attrs });
                // Android builds views only through the (Context, AttributeSet) constructor. This
                // stub also accepts a (Context) constructor and then applies only the few
                // attributes that the ApplyTo overloads read.
                var view = (View)Activator.CreateInstance(type, Context);
                attrs.ApplyTo(view);
                if (view is TextView text) attrs.ApplyTo(text);
                return view;
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        void InflateFragment(XElement element, ViewGroup parent)
        {
            var className = (string)element.Attribute(AndroidNs + "name") ?? (string)element.Attribute("class");
            var type = FindType(className);
            var container = new FrameLayout(Context, new LayoutAttributes(element));
            parent.AddView(container);
            if (type == null || !(Context is Android.Support.V4.App.FragmentActivity activity)) return;
            if (container.Id <= 0) container.Id = View.GenerateViewId();
            var fragment = (Android.Support.V4.App.Fragment)Activator.CreateInstance(type);
            activity.SupportFragmentManager.AddNow(fragment, container, (string)element.Attribute(AndroidNs + "tag"));
        }

        internal static int IdOf(string value)
        {
            if (value == null) return -1;
            if (value.StartsWith("@android:id/"))
            {
                var f = typeof(Android.Resource.Id).GetFields().FirstOrDefault(x => x.Name.Equals(value.Substring(12).Replace("_", ""), StringComparison.OrdinalIgnoreCase));
                return f != null ? (int)f.GetValue(null) : -1;
            }
            var id = ResourceTable.Id("id", value.Substring(value.IndexOf('/') + 1));
            return id == 0 ? -1 : id;
        }

        static Type ViewType(string name)
        {
            if (!name.Contains('.'))
            {
                if (name == "View") return typeof(View);
                if (name == "ViewStub") return typeof(FrameLayout);
                foreach (var ns in new[] { "Android.Widget.", "Android.Views.", "Android.Webkit." })
                {
                    var t = typeof(View).Assembly.GetType(ns + name);
                    if (t != null) return t;
                }
                return null;
            }
            return FindType(name);
        }

        /// <summary>A class named in a layout, by its C# or Java-style name (compared without case).</summary>
        static Type FindType(string name)
        {
            if (name == null) return null;
            var type = Lookup(name);
            if (type == null)
            {
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().ToList())
                    foreach (var reference in assembly.GetReferencedAssemblies())
                        try { Assembly.Load(reference); } catch (Exception) { }
                viewTypes = null;
                type = Lookup(name);
            }
            return type;
        }

        static Type Lookup(string name)
        {
            if (viewTypes == null)
            {
                var map = new Dictionary<string, Type>();
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try { types = assembly.GetTypes(); }
                    catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                    foreach (var t in types.Where(t => typeof(View).IsAssignableFrom(t) || typeof(Android.Support.V4.App.Fragment).IsAssignableFrom(t)))
                        map[t.FullName.Replace('+', '.').ToLowerInvariant()] = t;
                }
                viewTypes = map;
            }
            name = name.Replace('$', '.').ToLowerInvariant();
            if (name.StartsWith("androidx.")) name = name switch
            {
                var n when n.StartsWith("androidx.recyclerview.widget.") => "android.support.v7.widget." + n.Substring(29),
                var n when n.StartsWith("androidx.appcompat.widget.") => "android.support.v7.widget." + n.Substring(26),
                var n when n.StartsWith("androidx.viewpager.widget.") => "android.support.v4.view." + n.Substring(26),
                var n when n.StartsWith("androidx.cardview.widget.") => "android.support.v7.widget." + n.Substring(25),
                _ => name,
            };
            return viewTypes.TryGetValue(name, out var type) ? type
                : viewTypes.Where(kv => kv.Key.EndsWith("." + name)).Select(kv => kv.Value).FirstOrDefault();
        }
    }

    /// <summary>The attributes of one layout element; view constructors read their attributes from it.</summary>
    public class LayoutAttributes : Java.Lang.Object, IAttributeSet
    {
        readonly XElement element;
        readonly List<XAttribute> attributes;

        public LayoutAttributes(XElement element)
        {
            this.element = element;
            attributes = element.Attributes().Where(a => !a.IsNamespaceDeclaration).ToList();
        }

        public int AttributeCount => attributes.Count;
        public string GetAttributeName(int index) => attributes[index].Name.LocalName;
        public string GetAttributeValue(int index) => attributes[index].Value;
        public string GetAttributeValue(string namespaceUri, string name) =>
            attributes.FirstOrDefault(a => a.Name.LocalName == name && (namespaceUri == null || a.Name.NamespaceName == namespaceUri))?.Value;

        /// <summary>An android: attribute by name.</summary>
        public string this[string name] => attributes.FirstOrDefault(a => a.Name.LocalName == name)?.Value;

        internal int Dimension(string name)
        {
            var value = this[name];
            // A missing size attribute counts as wrap_content here, whereas Android throws because
            // layout_width and layout_height are required.
            if (value == null || value == "wrap_content") return ViewGroup.LayoutParams.WrapContent;
            if (value == "match_parent" || value == "fill_parent") return ViewGroup.LayoutParams.MatchParent;
            var number = new string(value.TakeWhile(c => char.IsDigit(c) || c == '.').ToArray());
            // The unit suffix is dropped and every number is doubled, so "16dp" and "16sp" give 32
            // and "10px" gives 20 where Android keeps 10 pixels. A reference such as "@dimen/x"
            // yields no digits and so gives 0.
            return float.TryParse(number, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var v) ? (int)(v * 2) : 0;
        }

        internal static ViewStates ParseVisibility(string value) =>
            value == "gone" ? ViewStates.Gone : value == "invisible" ? ViewStates.Invisible : ViewStates.Visible;

        internal void ApplyTo(View view)
        {
            var id = this["id"];
            if (id != null) view.Id = LayoutInflater.IdOf(id);
            if (this["visibility"] != null) view.Visibility = ParseVisibility(this["visibility"]);
            if (this["enabled"] == "false") view.Enabled = false;
            if (this["clickable"] == "true") view.Clickable = true;
            if (this["tag"] != null) view.Tag = this["tag"];
            if (this["contentDescription"] != null) view.ContentDescription = ResourceTable.Text(this["contentDescription"]);
        }

        static Android.Text.InputTypes ParseInputType(string value) => value.Split('|').Aggregate(Android.Text.InputTypes.Null, (all, part) => all | part switch
        {
            "text" => Android.Text.InputTypes.ClassText,
            "textPassword" => Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextVariationPassword,
            "textEmailAddress" => Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextVariationEmailAddress,
            "number" => Android.Text.InputTypes.ClassNumber,
            "numberDecimal" => Android.Text.InputTypes.ClassNumber | Android.Text.InputTypes.NumberFlagDecimal,
            "numberPassword" => Android.Text.InputTypes.ClassNumber | Android.Text.InputTypes.NumberVariationPassword,
            "phone" => Android.Text.InputTypes.ClassPhone,
            "textMultiLine" => Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextFlagMultiLine,
            _ => Android.Text.InputTypes.ClassText,
        });

        internal void ApplyTo(TextView view)
        {
            if (this["text"] != null) view.SetTextSilently(ResourceTable.Text(this["text"]));
            if (this["hint"] != null) view.Hint = ResourceTable.Text(this["hint"]);
            if (this["inputType"] != null) view.InputType = ParseInputType(this["inputType"]);
            if (view is CompoundButton button && this["checked"] == "true") button.SetCheckedSilently(true);
        }
    }
}
