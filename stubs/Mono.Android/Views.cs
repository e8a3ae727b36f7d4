// Stand-in for the Android host's Mono.Android API: Android.Views (View, ViewGroup, Window, events and
// listeners), Android.Views.InputMethods, Android.Views.Animations and Android.Views.Accessibility, written
// from the app's calls. Views keep their state (id, text, visibility, handlers, children); drawing and
// measuring do nothing and report zero sizes.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;

namespace Android.Views
{
    /// <summary>
    /// Views here hold their state and event handlers in memory and hand timed work to
    /// AndroidHost.Post, and nothing is laid out or drawn. Focus is found by walking up Parent to
    /// the root view and then down through Children. ViewGroup keeps child order and the Parent
    /// link of each child. Animations, property animators and global-layout listeners all collapse
    /// to one posted callback, which applies the final values at most 300 ms later.
    /// </summary>
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    [Flags]
    public enum GravityFlags
    {
        NoGravity = 0, CenterHorizontal = 1, Left = 3, Right = 5, FillHorizontal = 7, CenterVertical = 16, Top = 48,
        Bottom = 80, FillVertical = 112, Center = 17, Fill = 119, Start = 8388611, End = 8388613,
    }

    public enum TextAlignment { Inherit = 0, Gravity = 1, TextStart = 2, TextEnd = 3, Center = 4, ViewStart = 5, ViewEnd = 6 }
    public enum LayoutDirection { Ltr = 0, Rtl = 1, Inherit = 2, Locale = 3 }
    public enum DescendantFocusability { BeforeDescendants = 131072, AfterDescendants = 262144, BlockDescendants = 393216 }
    public enum FocusSearchDirection { Backward = 1, Forward = 2, Left = 17, Up = 33, Right = 66, Down = 130 }
    public enum MeasureSpecMode { Unspecified = 0, Exactly = 1073741824, AtMost = -2147483648 }
    public enum Keycode { Unknown = 0, Back = 4, Enter = 66, Del = 67, Menu = 82, Search = 84 }
    public enum KeyEventActions { Down = 0, Up = 1, Multiple = 2 }

    [Flags]
    public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3, Outside = 4, PointerDown = 5, PointerUp = 6, Mask = 255 }

    [Flags]
    public enum SoftInput { StateUnspecified = 0, StateUnchanged = 1, StateHidden = 2, StateAlwaysHidden = 3, StateVisible = 4, StateAlwaysVisible = 5, AdjustResize = 16, AdjustPan = 32, AdjustNothing = 48 }

    [Flags]
    public enum WindowManagerFlags { KeepScreenOn = 128, Fullscreen = 1024, Secure = 8192, TranslucentStatus = 67108864, DrawsSystemBarBackgrounds = -2147483648, NotTouchModal = 32, LayoutNoLimits = 512 }

    public enum WindowFeatures { NoTitle = 1, ActionBar = 8 }

    public interface IViewParent : Android.Runtime.IJavaObject
    {
        IViewParent Parent { get; }
        void RequestDisallowInterceptTouchEvent(bool disallowIntercept);
    }

    public interface IViewManager : Android.Runtime.IJavaObject
    {
        void RemoveView(View view);
    }

    public interface IMenu : Android.Runtime.IJavaObject
    {
        IMenuItem Add(int groupId, int itemId, int order, string title);
        IMenuItem FindItem(int id);
        void Clear();
    }

    public interface IMenuItem : Android.Runtime.IJavaObject
    {
        int ItemId { get; }
        string TitleFormatted { get; }
    }

    public class View : Java.Lang.Object
    {
        IOnClickListener clickListener;
        IOnTouchListener touchListener;
        ViewStates visibility;
        bool enabled = true;
        ViewTreeObserver treeObserver;

        public View(Context context) { Context = context; }
        public View(Context context, IAttributeSet attrs) : this(context) { (attrs as LayoutAttributes)?.ApplyTo(this); }
        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs) { }
        public View(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this(context, attrs) { }
        protected View(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) { Context = Application.Context; }

        public Context Context { get; }
        public virtual int Id { get; set; } = -1;
        public virtual Java.Lang.Object Tag { get; set; }
        readonly Dictionary<int, Java.Lang.Object> keyedTags = new Dictionary<int, Java.Lang.Object>();
        public void SetTag(int key, Java.Lang.Object tag) => keyedTags[key] = tag;

        public virtual ViewStates Visibility { get => visibility; set => visibility = value; }
        public virtual bool Enabled { get => enabled; set => enabled = value; }
        public virtual bool Clickable { get; set; }
        public virtual bool Focusable { get; set; }
        public virtual bool Selected { get; set; }
        public virtual float Alpha { get; set; } = 1f;
        public virtual float Elevation { get; set; }
        public virtual float TranslationX { get; set; }
        public virtual float TranslationY { get; set; }
        public virtual float ScaleX { get; set; } = 1f;
        public virtual float ScaleY { get; set; } = 1f;
        public virtual float Rotation { get; set; }
        /// <summary>
        /// Always 0 in this stub, unlike Android, which returns the view's position in its parent
        /// plus its translation.
        /// </summary>
        public virtual float GetX() => 0;
        public virtual float GetY() => 0;
        public virtual bool ClipToOutline { get; set; }
        public virtual string ContentDescription { get; set; }
        public virtual bool NestedScrollingEnabled { get; set; }
        public virtual bool VerticalScrollBarEnabled { get; set; }
        public virtual int ScrollX { get; set; }
        public virtual int ScrollY { get; set; }
        public virtual TextAlignment TextAlignment { get; set; }
        public virtual LayoutDirection LayoutDirection { get; set; }
        public virtual Android.Views.Animations.Animation Animation { get; set; }
        public virtual ViewGroup.LayoutParams LayoutParameters { get; set; }
        public virtual IViewParent Parent { get; internal set; }
        public virtual bool HasFocus { get; private set; }
        /// <summary>
        /// Always null here. Android returns the window's token once the view is attached.
        /// </summary>
        public Android.OS.IBinder WindowToken => null;
        public Android.Content.Res.Resources Resources => Context?.Resources ?? Android.Content.Res.Resources.System;
        public ViewTreeObserver ViewTreeObserver => treeObserver ??= new ViewTreeObserver();
        public Android.OS.Handler Handler => new Android.OS.Handler();

        public virtual Drawable Background { get; set; }
        public void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);
        public void SetBackgroundResource(int resid) => Background = Resources.GetDrawable(resid);
        public void SetBackgroundDrawable(Drawable background) => Background = background;

        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }
        public void SetPadding(int left, int top, int right, int bottom) { PaddingLeft = left; PaddingTop = top; PaddingRight = right; PaddingBottom = bottom; }

        public int Width => 0;
        public int Height => 0;
        public int Left => 0;
        public int Top => 0;
        public int Right => 0;
        public int Bottom => 0;
        public int MeasuredWidth { get; private set; }
        public int MeasuredHeight { get; private set; }
        public int MinimumHeight { get; set; }
        public void SetMinimumHeight(int minHeight) => MinimumHeight = minHeight;
        public void Measure(int widthMeasureSpec, int heightMeasureSpec) => OnMeasure(widthMeasureSpec, heightMeasureSpec);
        /// <summary>
        /// Android's default measures from the suggested minimum size and background. This stub
        /// always reports 0 by 0, so only views that override OnMeasure get a size.
        /// </summary>
        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) => SetMeasuredDimension(0, 0);
        protected void SetMeasuredDimension(int measuredWidth, int measuredHeight) { MeasuredWidth = measuredWidth; MeasuredHeight = measuredHeight; }
        public void Layout(int l, int t, int r, int b) { }
        protected virtual void OnFinishInflate() { }
        protected virtual void OnAttachedToWindow() { }
        public virtual void Invalidate() { }
        public virtual void RequestLayout() { }
        public void ScrollTo(int x, int y) { ScrollX = x; ScrollY = y; }

        /// <summary>Called by AndroidHost.LayoutViews; lists build their rows here. True when something changed.</summary>
        internal virtual bool OnHostLayout() => false;
        internal void FinishInflate() => OnFinishInflate();

        public event EventHandler Click;
        public event EventHandler<TouchEventArgs> Touch;
        public event EventHandler<FocusChangeEventArgs> FocusChange;
        public event EventHandler<KeyEventArgs> KeyPress;
        public event EventHandler<ScrollChangeEventArgs> ScrollChange;

        public bool HasOnClickListeners => Click != null || clickListener != null;
        /// <summary>True when the app listens to this view's touches (Touch event or touch listener).</summary>
        internal bool ListensToTouch => Touch != null || touchListener != null;
        /// <summary>Raises ScrollChange as a scroll by the user would (AndroidHost.Scroll).</summary>
        internal void RaiseScrollChange(int scrollY, int oldScrollY) => ScrollChange?.Invoke(this, new ScrollChangeEventArgs(this, ScrollX, scrollY, ScrollX, oldScrollY));
        public void SetOnClickListener(IOnClickListener l) { clickListener = l; Clickable = true; }
        public void SetOnTouchListener(IOnTouchListener l) => touchListener = l;
        /// <summary>
        /// The listener is dropped in this stub and is never called, unlike Android.
        /// </summary>
        public void SetOnKeyListener(IOnKeyListener l) { }

        public virtual bool PerformClick()
        {
            if (Click == null && clickListener == null) return false;
            Click?.Invoke(this, EventArgs.Empty);
            clickListener?.OnClick(this);
            return true;
        }

        public virtual bool DispatchTouchEvent(MotionEvent e)
        {
            if (touchListener != null && touchListener.OnTouch(this, e)) return true;
            if (Touch != null) { var args = new TouchEventArgs(true, e); Touch(this, args); if (args.Handled) return true; }
            return OnTouchEvent(e);
        }

        public virtual bool OnTouchEvent(MotionEvent e) => false;
        public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e) => false;

        /// <summary>Takes the focus from the view that has it in the same window.</summary>
        public bool RequestFocus()
        {
            // Returns true even for views that are not focusable or not visible. Android returns
            // false in that case and leaves the focus where it is.
            View root = this;
            while (root.Parent is View parent) root = parent;
            var focused = root.FindFocus();
            if (focused != null && focused != this) focused.SetFocus(false);
            SetFocus(true);
            return true;
        }
        public bool RequestFocus(FocusSearchDirection direction) => RequestFocus();
        public void ClearFocus() => SetFocus(false);

        void SetFocus(bool focus)
        {
            if (HasFocus == focus) return;
            HasFocus = focus;
            FocusChange?.Invoke(this, new FocusChangeEventArgs(true, focus));
        }

        public View FindFocus() => HasFocus ? this : (this as ViewGroup)?.Children.Select(c => c.FindFocus()).FirstOrDefault(v => v != null);

        public View FindViewById(int id) => FindViewTraversal(id);
        public T FindViewById<T>(int id) where T : View => (T)FindViewTraversal(id);
        internal virtual View FindViewTraversal(int id) => Id == id ? this : null;
        public View FindViewWithTag(Java.Lang.Object tag) => Equals(Tag, tag) ? this : (this as ViewGroup)?.Children.Select(c => c.FindViewWithTag(tag)).FirstOrDefault(v => v != null);

        public bool Post(Action action) { AndroidHost.Post(action); return true; }
        public bool Post(Java.Lang.IRunnable action) { AndroidHost.Post(action.Run); return true; }
        public bool PostDelayed(Action action, long delayMillis) { AndroidHost.Post(action, delayMillis); return true; }
        public bool PostDelayed(Java.Lang.IRunnable action, long delayMillis) { AndroidHost.Post(action.Run, delayMillis); return true; }
        /// <summary>
        /// Does nothing in this stub, so a posted runnable still runs. Android removes it from the
        /// queue.
        /// </summary>
        public bool RemoveCallbacks(Java.Lang.IRunnable action) => true;

        public void StartAnimation(Android.Views.Animations.Animation animation)
        {
            Animation = animation;
            animation.Run(this);
        }

        public static View Inflate(Context context, int resource, ViewGroup root) => LayoutInflater.From(context).Inflate(resource, root);

        public static class MeasureSpec
        {
            public static int MakeMeasureSpec(int size, MeasureSpecMode mode) => (size & 0x3fffffff) | (int)mode;
        }

        public static int GenerateViewId() => System.Threading.Interlocked.Increment(ref nextGeneratedId);
        static int nextGeneratedId = 0x00100000;

        public interface IOnClickListener : Android.Runtime.IJavaObject { void OnClick(View v); }
        public interface IOnTouchListener : Android.Runtime.IJavaObject { bool OnTouch(View v, MotionEvent e); }
        public interface IOnKeyListener : Android.Runtime.IJavaObject { bool OnKey(View v, Keycode keyCode, KeyEvent e); }

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e) { Handled = handled; Event = e; }
            public bool Handled { get; set; }
            public MotionEvent Event { get; }
        }

        public class FocusChangeEventArgs : EventArgs
        {
            public FocusChangeEventArgs(bool handled, bool hasFocus) { Handled = handled; HasFocus = hasFocus; }
            public bool Handled { get; set; }
            public bool HasFocus { get; }
        }

        public class KeyEventArgs : EventArgs
        {
            public KeyEventArgs(bool handled, Keycode keyCode, KeyEvent e) { Handled = handled; KeyCode = keyCode; Event = e; }
            public bool Handled { get; set; }
            public Keycode KeyCode { get; }
            public KeyEvent Event { get; }
        }

        public class ScrollChangeEventArgs : EventArgs
        {
            public ScrollChangeEventArgs(View v, int scrollX, int scrollY, int oldScrollX, int oldScrollY) { V = v; ScrollX = scrollX; ScrollY = scrollY; OldScrollX = oldScrollX; OldScrollY = oldScrollY; }
            public View V { get; }
            public int ScrollX { get; }
            public int ScrollY { get; }
            public int OldScrollX { get; }
            public int OldScrollY { get; }
        }
    }

    public class ViewOutlineProvider : Java.Lang.Object
    {
        public static ViewOutlineProvider Background => new ViewOutlineProvider();
    }

    public class ViewPropertyAnimator : Java.Lang.Object
    {
        readonly View view;
        readonly List<Action> changes = new List<Action>();
        Action end;
        long duration = 300, delay;
        internal ViewPropertyAnimator(View view) { this.view = view; }

        public ViewPropertyAnimator Alpha(float value) { changes.Add(() => view.Alpha = value); return Schedule(); }
        public ViewPropertyAnimator TranslationX(float value) { changes.Add(() => view.TranslationX = value); return Schedule(); }
        public ViewPropertyAnimator TranslationY(float value) { changes.Add(() => view.TranslationY = value); return Schedule(); }
        public ViewPropertyAnimator ScaleX(float value) { changes.Add(() => view.ScaleX = value); return Schedule(); }
        public ViewPropertyAnimator ScaleY(float value) { changes.Add(() => view.ScaleY = value); return Schedule(); }
        public ViewPropertyAnimator Rotation(float value) { changes.Add(() => view.Rotation = value); return Schedule(); }
        /// <summary>
        /// The interpolator is ignored, and every change jumps straight to its target value.
        /// </summary>
        public ViewPropertyAnimator SetInterpolator(Java.Lang.Object value) => this;
        public ViewPropertyAnimator WithEndAction(Java.Lang.IRunnable runnable) { end = runnable.Run; return this; }
        public ViewPropertyAnimator WithEndAction(Action action) { end = action; return this; }
        /// <summary>
        /// Android starts the animation here. In this stub the first property call has already
        /// posted the changes, so Start changes nothing.
        /// </summary>
        public void Start() { }
        public void Cancel() { changes.Clear(); end = null; }

        bool scheduled;
        ViewPropertyAnimator Schedule()
        {
            if (scheduled) return this;
            scheduled = true;
            AndroidHost.Post(() =>
            {
                foreach (var change in changes) change();
                end?.Invoke();
            }, Math.Min(duration + delay, 300));
            return this;
        }
    }

    public class ViewGroup : View, IViewParent, IViewManager
    {
        internal readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context) { }
        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs) { }
        protected ViewGroup(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        /// <summary>The child views, in order.</summary>
        public virtual IReadOnlyList<View> Children => children;
        public int ChildCount => children.Count;
        public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;
        public DescendantFocusability DescendantFocusability { get; set; }
        public bool ClipChildren { get; set; }
        public void SetClipChildren(bool clipChildren) => ClipChildren = clipChildren;

        public virtual void AddView(View child) => AddView(child, -1, child.LayoutParameters ?? GenerateDefaultLayoutParams());
        public virtual void AddView(View child, int index) => AddView(child, index, child.LayoutParameters ?? GenerateDefaultLayoutParams());
        public virtual void AddView(View child, LayoutParams @params) => AddView(child, -1, @params);
        public virtual void AddView(View child, int width, int height) => AddView(child, -1, GenerateLayoutParams(width, height));

        public virtual void AddView(View child, int index, LayoutParams @params)
        {
            if (child.Parent != null) throw new InvalidOperationException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            child.LayoutParameters = @params;
            child.Parent = this;
            if (index < 0 || index > children.Count) children.Add(child);
            else children.Insert(index, child);
        }

        public virtual void RemoveView(View view)
        {
            if (children.Remove(view)) view.Parent = null;
        }

        public virtual void RemoveAllViews() { foreach (var c in children.ToList()) RemoveView(c); }

        internal override View FindViewTraversal(int id)
        {
            if (Id == id) return this;
            foreach (var child in children.ToList())
            {
                var found = child.FindViewTraversal(id);
                if (found != null) return found;
            }
            return null;
        }

        protected virtual LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
        internal virtual LayoutParams GenerateLayoutParams(int width, int height) => new MarginLayoutParams(width, height);

        public virtual bool OnInterceptTouchEvent(MotionEvent ev) => false;
        public virtual void RequestDisallowInterceptTouchEvent(bool disallowIntercept) { }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int FillParent = -1;
            public const int WrapContent = -2;
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public LayoutParams(LayoutParams source) : this(source.Width, source.Height) { }
            public LayoutParams(Context c, IAttributeSet attrs) : this(WrapContent, WrapContent) { }
            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }
            public MarginLayoutParams(LayoutParams source) : base(source) { }
            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }
            public int MarginStart { get => LeftMargin; set => LeftMargin = value; }
            public int MarginEnd { get => RightMargin; set => RightMargin = value; }
            public void SetMargins(int left, int top, int right, int bottom) { LeftMargin = left; TopMargin = top; RightMargin = right; BottomMargin = bottom; }
        }
    }

    public class ViewTreeObserver : Java.Lang.Object
    {
        readonly List<IOnGlobalLayoutListener> listeners = new List<IOnGlobalLayoutListener>();
        EventHandler globalLayout;

        /// <summary>Layout happens once the queued work is done, so listeners are told then.</summary>
        public void AddOnGlobalLayoutListener(IOnGlobalLayoutListener listener)
        {
            listeners.Add(listener);
            // Android calls the listener after every layout pass. This stub calls it once, from a
            // single posted callback.
            AndroidHost.Post(() => { if (listeners.Contains(listener)) listener.OnGlobalLayout(); });
        }

        public event EventHandler GlobalLayout
        {
            add { globalLayout += value; AndroidHost.Post(() => { if (globalLayout != null && globalLayout.GetInvocationList().Contains(value)) value(this, EventArgs.Empty); }); }
            remove { globalLayout -= value; }
        }

        public interface IOnGlobalLayoutListener : Android.Runtime.IJavaObject { void OnGlobalLayout(); }
    }

    public class MotionEvent : Java.Lang.Object
    {
        public MotionEvent(MotionEventActions action, float x, float y) { Action = action; RawX = x; RawY = y; }
        public MotionEventActions Action { get; }
        public float RawX { get; }
        public float RawY { get; }
        /// <summary>
        /// Android's GetX and GetY are relative to the view, while RawX and RawY are relative to
        /// the screen. In this stub all of them return the coordinates given to the constructor,
        /// and the pointer index is ignored.
        /// </summary>
        public float GetX() => RawX;
        public float GetY() => RawY;
        public float GetX(int pointerIndex) => RawX;
        public float GetY(int pointerIndex) => RawY;
        public float X => RawX;
        public float Y => RawY;
        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState) => new MotionEvent(action, x, y);
    }

    public class KeyEvent : Java.Lang.Object
    {
        public KeyEvent(KeyEventActions action, Keycode code) { Action = action; KeyCode = code; }
        public KeyEventActions Action { get; }
        public Keycode KeyCode { get; }
    }

    public class ContextThemeWrapper : ContextWrapper
    {
        public ContextThemeWrapper() { }
        public ContextThemeWrapper(Context baseContext, int themeResId) : base(baseContext) { }
        protected ContextThemeWrapper(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) { }
        /// <summary>
        /// The theme is ignored in this stub.
        /// </summary>
        public virtual void SetTheme(int resid) { }
    }

    public class WindowManagerLayoutParams : ViewGroup.LayoutParams
    {
        public WindowManagerLayoutParams() : base(MatchParent, MatchParent) { }
        public GravityFlags Gravity { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
        public WindowManagerFlags Flags { get; set; }
    }

    public class Window : Java.Lang.Object
    {
        public WindowManagerLayoutParams Attributes { get; set; } = new WindowManagerLayoutParams();
        public View DecorView { get; internal set; }
        public Drawable BackgroundDrawable { get; private set; }
        public void SetBackgroundDrawable(Drawable drawable) => BackgroundDrawable = drawable;
        public void AddFlags(WindowManagerFlags flags) => Attributes.Flags |= flags;
        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) => Attributes.Flags = (Attributes.Flags & ~mask) | (flags & mask);
        public void SetLayout(int width, int height) { Attributes.Width = width; Attributes.Height = height; }
        public void SetGravity(GravityFlags gravity) => Attributes.Gravity = gravity;
    }
}

namespace Android.OS
{
    public interface IBinder : Android.Runtime.IJavaObject { }
}

namespace Android.Views.InputMethods
{
    public enum ImeAction { ImeNull = 0, Unspecified = 0, None = 1, Go = 2, Search = 3, Send = 4, Next = 5, Done = 6, Previous = 7 }

    [Flags]
    public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }

    [Flags]
    public enum ShowFlags { Implicit = 1, Forced = 2 }

    public class InputMethodManager : Java.Lang.Object
    {
        /// <summary>
        /// No keyboard is shown or hidden in this stub. Both calls only report success, and
        /// IsActive is always false.
        /// </summary>
        public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags) => true;
        public bool ShowSoftInput(View view, ShowFlags flags) => true;
        public bool IsActive => false;
    }
}

namespace Android.Views.Animations
{
    public class Transformation : Java.Lang.Object
    {
        public float Alpha { get; set; } = 1f;
    }

    public interface IInterpolator : Android.Runtime.IJavaObject { }

    public class Interpolator : Java.Lang.Object, IInterpolator { }

    public enum Dimension { Absolute = 0, RelativeToSelf = 1, RelativeToParent = 2 }

    /// <summary>An animation jumps to its end: it applies its last step and reports its end once its time is up.</summary>
    public class Animation : Java.Lang.Object
    {
        public Animation() { }
        public long Duration { get; set; }
        public long StartOffset { get; set; }
        public IInterpolator Interpolator { get; set; }
        public bool HasEnded { get; private set; }
        public void SetInterpolator(IInterpolator i) => Interpolator = i;
        public event EventHandler<AnimationStartEventArgs> AnimationStart;
        public event EventHandler<AnimationEndEventArgs> AnimationEnd;
        public virtual void Initialize(int width, int height, int parentWidth, int parentHeight) { }
        protected virtual void ApplyTransformation(float interpolatedTime, Transformation t) { }
        /// <summary>
        /// Does nothing in this stub, so the posted final step still applies when its time is up.
        /// Android stops the animation at once.
        /// </summary>
        public void Cancel() { }
        public void Reset() => HasEnded = false;

        internal void Run(View view)
        {
            HasEnded = false;
            AnimationStart?.Invoke(this, new AnimationStartEventArgs(this));
            AndroidHost.Post(() =>
            {
                // Only the final step, at time 1, is applied. Android calls ApplyTransformation on
                // each frame with the interpolated time.
                ApplyTransformation(1f, new Transformation());
                HasEnded = true;
                AnimationEnd?.Invoke(this, new AnimationEndEventArgs(this));
            }, Math.Min(Duration + StartOffset, 300));
        }

        public class AnimationStartEventArgs : EventArgs { public AnimationStartEventArgs(Animation a) { Animation = a; } public Animation Animation { get; } }
        public class AnimationEndEventArgs : EventArgs { public AnimationEndEventArgs(Animation a) { Animation = a; } public Animation Animation { get; } }
    }
}
