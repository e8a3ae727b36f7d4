// Stand-in for the Android host's Mono.Android API: Android.Widget (text views, buttons, layouts, lists and
// their adapters, spinners, toasts), written from the app's calls. Lists ask their adapter for every row when
// the host lays out the screen (AndroidHost.LayoutViews) and keep the rows as their children.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Util;
using Android.Views;
using Java.Lang;

namespace Android.Widget
{
    /// <summary>
    /// Imitates Android.Widget views as plain in-memory objects. Setting text runs watchers and
    /// events in Android's before, on and after order. Checking a compound button updates its
    /// RadioGroup. Adapters notify their observers, which mark a list's rows dirty until the next
    /// host layout pass rebuilds them. Spinners report a changed selection during that pass, and
    /// toasts are recorded by the host rather than drawn.
    /// </summary>
    public enum Orientation { Horizontal = 0, Vertical = 1 }
    public enum ToastLength { Short = 0, Long = 1 }
    public enum ChoiceMode { None = 0, Single = 1, Multiple = 2 }
    public enum TextViewBufferType { Normal = 0, Spannable = 1, Editable = 2 }

    public enum LayoutRules
    {
        LeftOf = 0, RightOf = 1, Above = 2, Below = 3, AlignBaseline = 4, AlignLeft = 5, AlignTop = 6, AlignRight = 7,
        AlignBottom = 8, AlignParentLeft = 9, AlignParentTop = 10, AlignParentRight = 11, AlignParentBottom = 12,
        CenterInParent = 13, CenterHorizontal = 14, CenterVertical = 15, StartOf = 16, EndOf = 17, AlignParentStart = 20, AlignParentEnd = 21,
    }

    public class TextView : View
    {
        string text = "";
        ICharSequence formatted;
        readonly List<ITextWatcher> watchers = new List<ITextWatcher>();

        public TextView(Context context) : base(context) { }
        public TextView(Context context, IAttributeSet attrs) : base(context, attrs) { (attrs as LayoutAttributes)?.ApplyTo(this); }
        public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs) { }
        public TextView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this(context, attrs) { }
        protected TextView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public virtual string Text
        {
            get => text;
            set => SetTextAndNotify(value ?? "", null);
        }

        public ICharSequence TextFormatted
        {
            get => formatted ?? new Java.Lang.String(text);
            set => SetTextAndNotify(value?.ToString() ?? "", value);
        }

        public void SetText(string value, TextViewBufferType type) => Text = value;
        public void SetText(ICharSequence value, TextViewBufferType type) => TextFormatted = value;
        public void SetText(int resid) => Text = Resources.GetString(resid);
        /// <summary>
        /// Append replaces the whole text, so watchers and TextChanged see all old text replaced
        /// from 0 rather than Android's insertion at the old end, and any spans set through
        /// TextFormatted are dropped.
        /// </summary>
        public void Append(string value) => Text = text + value;
        public void Append(ICharSequence value) => Text = text + value;
        public int Length() => text.Length;

        internal void SetTextSilently(string value) { text = value ?? ""; formatted = null; }

        void SetTextAndNotify(string value, ICharSequence spans)
        {
            var old = text;
            foreach (var w in watchers.ToList()) w.BeforeTextChanged(new Java.Lang.String(old), 0, old.Length, value.Length);
            BeforeTextChanged?.Invoke(this, new TextChangedEventArgs(old, 0, old.Length, value.Length));
            text = value;
            formatted = spans;
            SelectionStart = SelectionEnd = value.Length;
            foreach (var w in watchers.ToList()) w.OnTextChanged(new Java.Lang.String(value), 0, old.Length, value.Length);
            TextChanged?.Invoke(this, new TextChangedEventArgs(value, 0, old.Length, value.Length));
            var editable = new SpannableStringBuilder(value);
            foreach (var w in watchers.ToList()) w.AfterTextChanged(editable);
            AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(editable));
        }

        public event EventHandler<TextChangedEventArgs> BeforeTextChanged;
        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;
        public event EventHandler<EditorActionEventArgs> EditorAction;
        public void AddTextChangedListener(ITextWatcher watcher) => watchers.Add(watcher);
        public void RemoveTextChangedListener(ITextWatcher watcher) => watchers.Remove(watcher);

        /// <summary>The keyboard's action key (Done, Next...) as the device presses it.</summary>
        public bool OnEditorAction(Android.Views.InputMethods.ImeAction actionCode)
        {
            // Only EditorAction runs here; Android's TextView, when nothing handles the action,
            // also moves focus for Next or Previous and hides the keyboard for Done.
            var args = new EditorActionEventArgs(false, actionCode, null);
            EditorAction?.Invoke(this, args);
            return args.Handled;
        }

        public string Hint { get; set; }
        public Color CurrentTextColor { get; private set; } = Color.Black;
        public void SetTextColor(Color color) => CurrentTextColor = color;
        /// <summary>
        /// The color state list is ignored here, so CurrentTextColor keeps its old value; Android
        /// applies the list's colors.
        /// </summary>
        public void SetTextColor(Android.Content.Res.ColorStateList colors) { }
        public void SetHintTextColor(Color color) { }
        public float TextSize { get; set; } = 28f;
        /// <summary>
        /// The unit is ignored and the raw number is stored; Android converts the size by its unit,
        /// and its TextSize reports pixels.
        /// </summary>
        public void SetTextSize(ComplexUnitType unit, float size) => TextSize = size;
        public Typeface Typeface { get; set; } = Typeface.Default;
        public void SetTypeface(Typeface tf) => Typeface = tf;
        /// <summary>
        /// The style argument is dropped, unlike Android, which applies it, so bold or italic
        /// requests leave no trace here.
        /// </summary>
        public void SetTypeface(Typeface tf, TypefaceStyle style) => Typeface = tf;
        public void SetTextAppearance(int resId) { }
        public void SetTextAppearance(Context context, int resId) { }
        public GravityFlags Gravity { get; set; }
        public InputTypes InputType { get; set; }
        public Android.Views.InputMethods.ImeAction ImeOptions { get; set; }
        public void SetSingleLine(bool singleLine) { }
        public void SetSingleLine() { }
        public void SetAllCaps(bool allCaps) { }
        public void SetSelectAllOnFocus(bool selectAllOnFocus) { }
        /// <summary>
        /// Filters are dropped, so text is never limited or changed by them as Android's input
        /// filters would do.
        /// </summary>
        public void SetFilters(IInputFilter[] filters) { }
        public void SetCompoundDrawables(Drawable left, Drawable top, Drawable right, Drawable bottom) { }
        public void SetCompoundDrawablesWithIntrinsicBounds(int left, int top, int right, int bottom) { }
        public void SetCompoundDrawablesWithIntrinsicBounds(Drawable left, Drawable top, Drawable right, Drawable bottom) { }
        public void SetCompoundDrawablesRelativeWithIntrinsicBounds(int start, int top, int end, int bottom) { }
        public void SetCompoundDrawablesRelativeWithIntrinsicBounds(Drawable start, Drawable top, Drawable end, Drawable bottom) { }
        public Android.Text.Method.ITransformationMethod TransformationMethod { get; set; }
        public int SelectionStart { get; private set; }
        public int SelectionEnd { get; private set; }
        public Paint Paint { get; } = new Paint();
        public PaintFlags PaintFlags { get; set; }
        public bool Error { get; set; }
        public void SetSelection(int index) => SelectionStart = SelectionEnd = index;
        public void SetSelection(int start, int stop) { SelectionStart = start; SelectionEnd = stop; }

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, Android.Views.InputMethods.ImeAction actionId, KeyEvent e) { Handled = handled; ActionId = actionId; Event = e; }
            public bool Handled { get; set; }
            public Android.Views.InputMethods.ImeAction ActionId { get; }
            public KeyEvent Event { get; }
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { Focusable = true; }
        public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { Focusable = true; }
        /// <summary>
        /// This constructor leaves Focusable unset while the other two set it; an Android EditText
        /// is focusable however it is made.
        /// </summary>
        public EditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        protected EditText(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
        public Button(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public Button(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        protected Button(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class CompoundButton : Button
    {
        bool isChecked;
        public CompoundButton(Context context) : base(context) { }
        public CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public virtual bool Checked
        {
            get => isChecked;
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(this, value));
                (Parent as RadioGroup)?.ChildChecked(this);
            }
        }

        internal void SetCheckedSilently(bool value) => isChecked = value;
        public void Toggle() => Checked = !Checked;
        public event EventHandler<CheckedChangeEventArgs> CheckedChange;
        public Android.Content.Res.ColorStateList ButtonTintList { get; set; }
        public void SetButtonDrawable(int resid) { }
        public void SetButtonDrawable(Drawable drawable) { }

        public override bool PerformClick()
        {
            if (this is RadioButton && Checked) { base.PerformClick(); return true; }
            Toggle();
            base.PerformClick();
            return true;
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(CompoundButton buttonView, bool isChecked) { ButtonView = buttonView; IsChecked = isChecked; }
            public CompoundButton ButtonView { get; }
            public bool IsChecked { get; }
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context) { }
        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context) { }
        public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            // android:src="@drawable/name" (or @mipmap/name): the picture the layout gives the view.
            var src = (attrs as LayoutAttributes)?["src"];
            if (src != null && src.StartsWith("@") && src.Contains('/'))
                Drawable = context.GetDrawable(Android.Content.Res.ResourceTable.Id(src.Substring(1, src.IndexOf('/') - 1), src.Substring(src.IndexOf('/') + 1)));
        }
        public ImageView(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs) { }
        protected ImageView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Drawable Drawable { get; private set; }
        public void SetImageDrawable(Drawable drawable) => Drawable = drawable;
        public void SetImageBitmap(Bitmap bm) => Drawable = bm == null ? null : new BitmapDrawable(bm);
        public void SetImageResource(int resId) => Drawable = Context.GetDrawable(resId);
        public void SetScaleType(ScaleType scaleType) { }
        public void SetColorFilter(Color color) { }
        public void SetColorFilter(Color color, PorterDuff.Mode mode) { }
        public void SetColorFilter(ColorFilter cf) { }
        public void ClearColorFilter() { }

        public sealed class ScaleType : Java.Lang.Object
        {
            public static readonly ScaleType Center = new ScaleType(), CenterCrop = new ScaleType(), CenterInside = new ScaleType(),
                FitCenter = new ScaleType(), FitEnd = new ScaleType(), FitStart = new ScaleType(), FitXy = new ScaleType(), Matrix = new ScaleType();
        }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) { }
        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context) { }
        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ProgressBar(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        /// <summary>
        /// Progress is stored as given, with no clamping to 0..Max as Android's ProgressBar does.
        /// </summary>
        public virtual int Progress { get; set; }
        public virtual int Max { get; set; } = 100;
        public bool Indeterminate { get; set; }
        public Android.Content.Res.ColorStateList ProgressTintList { get; set; }
        public void SetProgress(int progress, bool animate) => Progress = progress;
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        protected FrameLayout(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }
        internal override ViewGroup.LayoutParams GenerateLayoutParams(int width, int height) => new LayoutParams(width, height);

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, GravityFlags gravity) : base(width, height) { Gravity = gravity; }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
            public GravityFlags Gravity { get; set; }
        }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context) { }
        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        /// <summary>
        /// No scrolling happens and true is always returned; Android moves to the top or bottom and
        /// returns whether the scroll position changed.
        /// </summary>
        public bool FullScroll(FocusSearchDirection direction) => true;
        public void SmoothScrollTo(int x, int y) => ScrollTo(x, y);
        public bool FillViewport { get; set; }
    }

    public class HorizontalScrollView : FrameLayout
    {
        public HorizontalScrollView(Context context) : base(context) { }
        public HorizontalScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public bool FullScroll(FocusSearchDirection direction) => true;
        public void SmoothScrollTo(int x, int y) => ScrollTo(x, y);
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            if ((attrs as LayoutAttributes)?["orientation"] == "vertical") Orientation = Orientation.Vertical;
        }
        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs) { }
        protected LinearLayout(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Orientation Orientation { get; set; }
        public GravityFlags Gravity { get; set; }
        public void SetGravity(GravityFlags gravity) => Gravity = gravity;
        internal override ViewGroup.LayoutParams GenerateLayoutParams(int width, int height) => new LayoutParams(width, height);
        /// <summary>
        /// Default rows always get MatchParent width, unlike Android, which uses WrapContent width
        /// for a horizontal LinearLayout.
        /// </summary>
        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, float weight) : base(width, height) { Weight = weight; }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
            /// <summary>
            /// The attribute set is ignored, so layout_width, layout_height and layout_weight from
            /// XML are not read as Android would read them.
            /// </summary>
            public LayoutParams(Context c, IAttributeSet attrs) : base(WrapContent, WrapContent) { }
            public float Weight { get; set; }
            public GravityFlags Gravity { get; set; }
        }
    }

    public class RadioGroup : LinearLayout
    {
        public RadioGroup(Context context) : base(context) { }
        public RadioGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public int CheckedRadioButtonId { get; private set; } = -1;
        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        /// <summary>
        /// Check(-1) here only sets CheckedRadioButtonId to -1 and raises CheckedChange, leaving
        /// the checked button checked; Android unchecks it.
        /// </summary>
        public void Check(int id)
        {
            if (FindViewById(id) is RadioButton button) button.Checked = true;
            else SetChecked(id);
        }

        internal void ChildChecked(CompoundButton button)
        {
            if (!button.Checked) return;
            // Siblings are unchecked silently, so their CheckedChange never fires; on Android each
            // unchecked button reports its own change.
            foreach (var other in children.OfType<RadioButton>().Where(b => b != button)) other.SetCheckedSilently(false);
            SetChecked(button.Id);
        }

        void SetChecked(int id)
        {
            if (CheckedRadioButtonId == id) return;
            CheckedRadioButtonId = id;
            CheckedChange?.Invoke(this, new CheckedChangeEventArgs(this, id));
        }

        public new class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(RadioGroup group, int checkedId) { Group = group; CheckedId = checkedId; }
            public RadioGroup Group { get; }
            public int CheckedId { get; }
        }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context) { }
        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public RelativeLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        protected RelativeLayout(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public GravityFlags Gravity { get; set; }
        public void SetGravity(GravityFlags gravity) => Gravity = gravity;
        internal override ViewGroup.LayoutParams GenerateLayoutParams(int width, int height) => new LayoutParams(width, height);

        public new class LayoutParams : MarginLayoutParams
        {
            readonly Dictionary<LayoutRules, int> rules = new Dictionary<LayoutRules, int>();
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
            public void AddRule(LayoutRules verb) => rules[verb] = -1;
            public void AddRule(LayoutRules verb, int subject) => rules[verb] = subject;
        }
    }

    public class Toast : Java.Lang.Object
    {
        public Toast(Context context) { }
        public string Text { get; private set; }
        public View View { get; set; }
        public ToastLength Duration { get; set; }

        /// <summary>As on Android, the toast comes with its default view: a layout holding the message (android.R.id.message).</summary>
        public static Toast MakeText(Context context, string text, ToastLength duration)
        {
            var layout = new LinearLayout(context);
            layout.AddView(new TextView(context) { Id = Android.Resource.Id.Message, Text = text });
            return new Toast(context) { Text = text, Duration = duration, View = layout };
        }
        public static Toast MakeText(Context context, ICharSequence text, ToastLength duration) => MakeText(context, text?.ToString(), duration);
        public static Toast MakeText(Context context, int resId, ToastLength duration) => MakeText(context, context.GetString(resId), duration);

        /// <summary>
        /// Only the Text property changes and the message view from MakeText keeps its old text;
        /// Android rewrites that view and throws if the toast was not made by MakeText.
        /// </summary>
        public void SetText(string text) => Text = text;
        public void SetText(int resId) => Text = Application.Context.GetString(resId);
        public void SetGravity(GravityFlags gravity, int xOffset, int yOffset) { }

        /// <summary>Records the toast's text (or the texts shown in its custom view).</summary>
        public void Show() => AndroidHost.AddToast(Text ?? string.Join(" ", Texts(View)));
        public void Cancel() { }

        static IEnumerable<string> Texts(View view) => view switch
        {
            TextView t => new[] { t.Text },
            ViewGroup g => g.Children.Where(c => c.Visibility == ViewStates.Visible).SelectMany(Texts),
            _ => Enumerable.Empty<string>(),
        };
    }

    // ----- adapters -----

    public interface IAdapter : Android.Runtime.IJavaObject
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        int GetItemViewType(int position);
        View GetView(int position, View convertView, ViewGroup parent);
        int ViewTypeCount { get; }
        bool HasStableIds { get; }
        bool IsEmpty { get; }
        void RegisterDataSetObserver(Android.Database.DataSetObserver observer);
        void UnregisterDataSetObserver(Android.Database.DataSetObserver observer);
    }

    public interface IListAdapter : IAdapter
    {
        bool AreAllItemsEnabled();
        bool IsEnabled(int position);
    }

    public interface ISpinnerAdapter : IAdapter
    {
        View GetDropDownView(int position, View convertView, ViewGroup parent);
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        readonly List<Android.Database.DataSetObserver> observers = new List<Android.Database.DataSetObserver>();

        protected BaseAdapter() { }
        protected BaseAdapter(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) { }

        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        public virtual View GetDropDownView(int position, View convertView, ViewGroup parent) => GetView(position, convertView, parent);
        public virtual int GetItemViewType(int position) => 0;
        public virtual int ViewTypeCount => 1;
        public virtual bool HasStableIds => false;
        public virtual bool IsEmpty => Count == 0;
        public virtual bool AreAllItemsEnabled() => true;
        public virtual bool IsEnabled(int position) => true;
        public virtual void RegisterDataSetObserver(Android.Database.DataSetObserver observer) => observers.Add(observer);
        public virtual void UnregisterDataSetObserver(Android.Database.DataSetObserver observer) => observers.Remove(observer);
        public virtual void NotifyDataSetChanged() { foreach (var o in observers.ToList()) o.OnChanged(); }
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        protected BaseAdapter() { }
        public abstract T this[int position] { get; }
        public override Java.Lang.Object GetItem(int position) => this[position] as Java.Lang.Object ?? new JavaObjectWrapper<T>(this[position]);
    }

    public class ArrayAdapter : BaseAdapter
    {
        protected readonly List<object> items;
        readonly int resource, textViewResourceId;
        protected Context Context { get; }

        public ArrayAdapter(Context context, int resource) : this(context, resource, 0, new List<object>()) { }
        public ArrayAdapter(Context context, int resource, System.Collections.IList objects) : this(context, resource, 0, objects) { }
        public ArrayAdapter(Context context, int resource, int textViewResourceId) : this(context, resource, textViewResourceId, new List<object>()) { }
        public ArrayAdapter(Context context, int resource, int textViewResourceId, System.Collections.IList objects)
        {
            Context = context;
            this.resource = resource;
            this.textViewResourceId = textViewResourceId;
            items = objects.Cast<object>().ToList();
        }

        public override int Count => items.Count;
        public override Java.Lang.Object GetItem(int position) => ToJava(items[position]);
        public override long GetItemId(int position) => position;
        public void Add(Java.Lang.Object item) { items.Add(item); NotifyDataSetChanged(); }
        public void Clear() { items.Clear(); NotifyDataSetChanged(); }
        public void Remove(Java.Lang.Object item) { items.Remove(item); NotifyDataSetChanged(); }
        public int GetPosition(Java.Lang.Object item) => items.IndexOf(item);

        static Java.Lang.Object ToJava(object o) => o as Java.Lang.Object ?? (o is string s ? (Java.Lang.Object)s : new JavaObjectWrapper<object>(o));

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView ?? LayoutInflater.From(Context).Inflate(resource, parent, false);
            // With no textViewResourceId, a row that is not itself a TextView falls back to
            // Android.Resource.Id.Text1, and a text view that cannot be found is skipped; Android
            // throws in both cases.
            var text = textViewResourceId != 0 ? view.FindViewById<TextView>(textViewResourceId) : view as TextView ?? view.FindViewById<TextView>(Android.Resource.Id.Text1);
            if (text != null) text.Text = items[position]?.ToString();
            return view;
        }
    }

    public class ArrayAdapter<T> : ArrayAdapter
    {
        public ArrayAdapter(Context context, int resource) : base(context, resource) { }
        public ArrayAdapter(Context context, int resource, IList<T> objects) : base(context, resource, objects.ToList()) { }
        public ArrayAdapter(Context context, int resource, T[] objects) : base(context, resource, objects.ToList()) { }
        public ArrayAdapter(Context context, int resource, int textViewResourceId, IList<T> objects) : base(context, resource, textViewResourceId, objects.ToList()) { }
        public ArrayAdapter(Context context, int resource, int textViewResourceId, T[] objects) : base(context, resource, textViewResourceId, objects.ToList()) { }
        public new T GetItem(int position) => (T)items[position];
        public void Add(T item) { items.Add(item); NotifyDataSetChanged(); }
        public void Remove(T item) { items.Remove(item); NotifyDataSetChanged(); }
        public int GetPosition(T item) => items.IndexOf(item);
    }

    // ----- adapter views -----

    public abstract class AdapterView : ViewGroup
    {
        protected AdapterView(Context context) : base(context) { }
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AdapterView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public const int InvalidPosition = -1;
        public event EventHandler<ItemClickEventArgs> ItemClick;
        public event EventHandler<ItemSelectedEventArgs> ItemSelected;
        public event EventHandler<NothingSelectedEventArgs> NothingSelected;
        public View EmptyView { get; set; }
        public virtual int SelectedItemPosition { get; protected set; } = InvalidPosition;
        public int Count => RawAdapter?.Count ?? 0;
        /// <summary>
        /// Every row is a child, so all rows count as visible and LastVisiblePosition is the last
        /// child, unlike Android, where both bound only the rows on screen.
        /// </summary>
        public int FirstVisiblePosition => 0;
        public int LastVisiblePosition => ChildCount - 1;

        internal abstract IAdapter RawAdapter { get; }

        public bool PerformItemClick(View view, int position, long id)
        {
            if (ItemClick == null) return false;
            var args = new ItemClickEventArgs(this, view, position, id);
            ItemClick?.Invoke(this, args);
            return true;
        }

        internal void FireItemSelected(int position)
        {
            var view = GetChildAt(position);
            if (position < 0)
            {
                NothingSelected?.Invoke(this, new NothingSelectedEventArgs(this));
                return;
            }
            var id = RawAdapter.GetItemId(position);
            ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, view, position, id));
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        public class ItemSelectedEventArgs : EventArgs
        {
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        public class NothingSelectedEventArgs : EventArgs
        {
            public NothingSelectedEventArgs(AdapterView parent) { Parent = parent; }
            public AdapterView Parent { get; }
        }
    }

    public abstract class AdapterView<T> : AdapterView where T : IAdapter
    {
        protected AdapterView(Context context) : base(context) { }
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AdapterView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public abstract T Adapter { get; set; }
        internal override IAdapter RawAdapter => Adapter;
    }

    /// <summary>A list, grid or spinner: its rows are built from the adapter at host layout time and kept as children.</summary>
    public abstract class AbsListView : AdapterView<IListAdapter>
    {
        IListAdapter adapter;
        readonly Observer observer;
        internal bool rowsDirty;
        readonly List<View> headers = new List<View>(), footers = new List<View>();

        protected AbsListView(Context context) : base(context) { observer = new Observer(this); }
        protected AbsListView(Context context, IAttributeSet attrs) : base(context, attrs) { observer = new Observer(this); }
        protected AbsListView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { observer = new Observer(this); }

        public override IListAdapter Adapter
        {
            get => adapter;
            set
            {
                adapter?.UnregisterDataSetObserver(observer);
                adapter = value;
                adapter?.RegisterDataSetObserver(observer);
                rowsDirty = true;
            }
        }

        /// <summary>
        /// ChoiceMode is only stored; clicking a row never marks it checked, as Android's list does
        /// under Single or Multiple.
        /// </summary>
        public ChoiceMode ChoiceMode { get; set; }
        public void SmoothScrollToPosition(int position) { }
        public virtual void SetSelection(int position) => SelectedItemPosition = position;
        public void InvalidateViews() => rowsDirty = true;
        public void AddHeaderView(View v) { headers.Add(v); rowsDirty = true; }
        public void AddHeaderView(View v, Java.Lang.Object data, bool isSelectable) => AddHeaderView(v);
        public void AddFooterView(View v) { footers.Add(v); rowsDirty = true; }
        public void AddFooterView(View v, Java.Lang.Object data, bool isSelectable) => AddFooterView(v);
        public bool RemoveFooterView(View v) { rowsDirty = true; return footers.Remove(v); }
        public int HeaderViewsCount => headers.Count;
        public int FooterViewsCount => footers.Count;

        /// <summary>Builds every row from the adapter (headers, rows, footers) and keeps them as children.</summary>
        public void LoadRows()
        {
            foreach (var c in children.ToList()) RemoveView(c);
            foreach (var h in headers) AddRow(h);
            int count = adapter?.Count ?? 0;
            for (int i = 0; i < count; i++) AddRow(adapter.GetView(i, null, this));
            foreach (var f in footers) AddRow(f);
            if (EmptyView != null) EmptyView.Visibility = count == 0 ? ViewStates.Visible : ViewStates.Gone;
            rowsDirty = false;
        }

        void AddRow(View row)
        {
            if (row == null) return;
            (row.Parent as ViewGroup)?.RemoveView(row);
            AddView(row, -1, row.LayoutParameters ?? GenerateDefaultLayoutParams());
        }

        internal override bool OnHostLayout()
        {
            if (!rowsDirty) return false;
            LoadRows();
            return true;
        }

        /// <summary>Clicks the shown row n (counting headers and footers) as a user's tap would.</summary>
        public void ClickRow(int n)
        {
            if (rowsDirty) LoadRows();
            var shown = children.Where(c => c.Visibility == ViewStates.Visible).ToList();
            if (n < 0 || n >= shown.Count) throw new ArgumentOutOfRangeException(nameof(n), "the list shows " + shown.Count + " rows");
            ClickChild(shown[n]);
        }

        /// <summary>A row with its own click listener (a footer or header button, a row the adapter made clickable) takes the click; else the list's item click.</summary>
        internal void ClickChild(View row)
        {
            if (row.HasOnClickListeners) { row.PerformClick(); return; }
            int n = children.IndexOf(row);
            PerformItemClick(row, n, n - headers.Count >= 0 && n - headers.Count < Count ? Adapter.GetItemId(n - headers.Count) : -1);
        }

        /// <summary>Scrolls to the end: the rows are all laid out and ScrollChange runs, as the user's fling would.</summary>
        public void ScrollToEnd()
        {
            if (rowsDirty) LoadRows();
            int old = ScrollY;
            ScrollY = old + 1;
            RaiseScrollChange(ScrollY, old);
        }

        class Observer : Android.Database.DataSetObserver
        {
            readonly AbsListView list;
            public Observer(AbsListView list) { this.list = list; }
            public override void OnChanged() => list.rowsDirty = true;
            public override void OnInvalidated() => list.rowsDirty = true;
        }

    }

    public class ListView : AbsListView
    {
        public ListView(Context context) : base(context) { }
        public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ListView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        protected ListView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public Drawable Divider { get; set; }
    }

    public class GridView : AbsListView
    {
        public GridView(Context context) : base(context) { }
        public GridView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    /// <summary>A spinner shows its selected item; like Android it reports a new selection at layout time.</summary>
    public class Spinner : AbsListView
    {
        /// <summary>
        /// Unlike Android, whose spinner holds only the selected item's view, this one keeps a
        /// child for every adapter item through AbsListView.
        /// </summary>
        int reportedPosition = InvalidPosition;

        public Spinner(Context context) : base(context) { }
        public Spinner(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public Spinner(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        protected Spinner(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public new ISpinnerAdapter Adapter
        {
            get => base.Adapter as ISpinnerAdapter;
            set
            {
                base.Adapter = value as IListAdapter ?? new SpinnerAdapterWrapper(value);
                SelectedItemPosition = value != null && value.Count > 0 ? 0 : InvalidPosition;
            }
        }

        public override void SetSelection(int position) => SelectedItemPosition = position;
        public void SetSelection(int position, bool animate) => SetSelection(position);
        public GravityFlags Gravity { get; set; }

        internal override bool OnHostLayout()
        {
            bool changed = base.OnHostLayout();
            if (SelectedItemPosition >= Count) SelectedItemPosition = Count > 0 ? 0 : InvalidPosition;
            if (SelectedItemPosition != reportedPosition && Count > 0)
            {
                reportedPosition = SelectedItemPosition;
                FireItemSelected(SelectedItemPosition);
                return true;
            }
            return changed;
        }

        class SpinnerAdapterWrapper : BaseAdapter
        {
            readonly ISpinnerAdapter inner;
            public SpinnerAdapterWrapper(ISpinnerAdapter inner) { this.inner = inner; }
            public override int Count => inner.Count;
            public override Java.Lang.Object GetItem(int position) => inner.GetItem(position);
            public override long GetItemId(int position) => inner.GetItemId(position);
            public override View GetView(int position, View convertView, ViewGroup parent) => inner.GetView(position, convertView, parent);
            public override void RegisterDataSetObserver(Android.Database.DataSetObserver observer) => inner.RegisterDataSetObserver(observer);
        }
    }

    public class DatePicker : FrameLayout
    {
        public DatePicker(Context context) : base(context) { }
        public DatePicker(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public DateTime Value { get; set; } = DateTime.Today;
        public int Year => Value.Year;
        public int Month => Value.Month - 1;
        public int DayOfMonth => Value.Day;
        public DateTime DateTime { get => Value; set => Value = value; }
        public void UpdateDate(int year, int month, int dayOfMonth) => Value = new DateTime(year, month + 1, dayOfMonth);
        /// <summary>
        /// The listener is ignored, so no later date change reaches it; Android calls it whenever
        /// the date changes.
        /// </summary>
        public void Init(int year, int monthOfYear, int dayOfMonth, Java.Lang.Object onDateChangedListener) => UpdateDate(year, monthOfYear, dayOfMonth);
    }
}

namespace Android.Database
{
    public abstract class DataSetObserver : Java.Lang.Object
    {
        public virtual void OnChanged() { }
        public virtual void OnInvalidated() { }
    }
}

namespace Java.Lang
{
    public sealed class Boolean : Object
    {
        public Boolean(bool value) { Value = value; }
        public bool Value { get; }
        /// <summary>
        /// Each read makes a new Boolean, so two reads of True give distinct objects, unlike Java's
        /// single Boolean.TRUE instance.
        /// </summary>
        public static Boolean True => new Boolean(true);
        public static Boolean False => new Boolean(false);
    }
}
