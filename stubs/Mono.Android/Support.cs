// Stand-in for the Android host's Mono.Android API: the Android support libraries (Android.Support.V4.Content,
// .V4.View, .V4.Widget, .V7.App, .V7.Widget, .Design.Widget), written from the app's calls. Pagers build
// their current page and recycler views their rows when the host lays out the screen.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Support.V4.App
{
    public class ActivityCompat : Android.Support.V4.Content.ContextCompat
    {
        public static void RequestPermissions(Android.App.Activity activity, string[] permissions, int requestCode) => activity.RequestPermissions(permissions, requestCode);
        public static bool ShouldShowRequestPermissionRationale(Android.App.Activity activity, string permission) => false;
        public static void FinishAffinity(Android.App.Activity activity) => activity.FinishAffinity();

        public interface IOnRequestPermissionsResultCallback : Android.Runtime.IJavaObject
        {
            void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults);
        }
    }

    public class NotificationCompat
    {
        public const int PriorityMax = 2, PriorityHigh = 1, PriorityDefault = 0, PriorityLow = -1, PriorityMin = -2;
        public const int DefaultAll = -1, DefaultSound = 1, DefaultVibrate = 2;
        public const int VisibilityPublic = 1;

        public class Style : Notification.Style { }

        public class BigTextStyle : Style
        {
            public string Text { get; private set; }
            public BigTextStyle BigText(string text) { Text = text; return this; }
            public BigTextStyle SetBigContentTitle(string title) => this;
        }

        public class Builder : Notification.Builder
        {
            public Builder(Context context) : base(context) { }
            public Builder(Context context, string channelId) : base(context, channelId) { }
            public new Builder SetContentTitle(string title) { base.SetContentTitle(title); return this; }
            public new Builder SetContentText(string text) { base.SetContentText(text); return this; }
            public new Builder SetContentIntent(PendingIntent intent) { base.SetContentIntent(intent); return this; }
            public new Builder SetSmallIcon(int icon) => this;
            public new Builder SetLargeIcon(Bitmap icon) => this;
            public new Builder SetAutoCancel(bool autoCancel) => this;
            public new Builder SetNumber(int number) => this;
            public Builder SetStyle(Style style) => this;
            public new Builder SetDefaults(int defaults) => this;
            public new Builder SetPriority(int priority) => this;
            public new Builder SetChannelId(string channelId) => this;
            public new Builder SetSound(Android.Net.Uri sound) => this;
            public new Builder SetVibrate(long[] pattern) => this;
            public new Builder SetWhen(long when) => this;
            public new Builder SetColor(int argb) => this;
            public Builder SetVisibility(int visibility) => this;
        }
    }

    public class NotificationManagerCompat : Java.Lang.Object
    {
        public static NotificationManagerCompat From(Context context) => new NotificationManagerCompat();
        public void Notify(int id, Notification notification) => NotificationManager.Instance.Notify(id, notification);
        public void Cancel(int id) => NotificationManager.Instance.Cancel(id);
        public void CancelAll() => NotificationManager.Instance.CancelAll();
        public bool AreNotificationsEnabled() => true;
    }

    public class TaskStackBuilder : Java.Lang.Object
    {
        readonly List<Intent> intents = new List<Intent>();
        public static TaskStackBuilder Create(Context context) => new TaskStackBuilder();
        public TaskStackBuilder AddNextIntent(Intent intent) { intents.Add(intent); return this; }
        public TaskStackBuilder AddParentStack(Java.Lang.Class sourceActivityClass) => this;
        public PendingIntent GetPendingIntent(int requestCode, int flags) => PendingIntent.GetActivity(Android.App.Application.Context, requestCode, intents.LastOrDefault(), (PendingIntentFlags)flags);
    }
}

namespace Java.Lang
{
    public sealed class Class : Object
    {
        public Class(Type type) { Type = type; }
        public Type Type { get; }
        public static Class FromType(Type type) => new Class(type);
        public string Name => Type.FullName;
        public string SimpleName => Type.Name;
    }
}

namespace Android.Support.V4.Content
{
    public class ContextCompat : Java.Lang.Object
    {
        public static int GetColor(Context context, int id) => context.Resources.GetColor(id).ToArgb();
        public static Drawable GetDrawable(Context context, int id) => context.Resources.GetDrawable(id);
        public static Android.Content.Res.ColorStateList GetColorStateList(Context context, int id) => context.Resources.GetColorStateList(id);
        public static Android.Content.PM.Permission CheckSelfPermission(Context context, string permission) => Android.Content.PM.Permission.Granted;
        public static void StartActivity(Context context, Intent intent, Bundle options) => context.StartActivity(intent);
        public static Java.IO.File[] GetExternalFilesDirs(Context context, string type) => new[] { context.GetExternalFilesDir(type) };
    }

    public class FileProvider : Java.Lang.Object
    {
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file) => Android.Net.Uri.FromFile(file);
    }

    public class CursorLoader : Java.Lang.Object
    {
        public CursorLoader(Context context, Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder) { }
        public Java.Lang.Object LoadInBackground() => new Android.Database.EmptyCursor();
    }

    /// <summary>Local broadcasts share the app's receiver registry.</summary>
    public class LocalBroadcastManager : Java.Lang.Object
    {
        static readonly LocalBroadcastManager instance = new LocalBroadcastManager();
        public static LocalBroadcastManager GetInstance(Context context) => instance;
        public void RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) => BroadcastRegistryAccess.Register(receiver, filter);
        public void UnregisterReceiver(BroadcastReceiver receiver) => BroadcastRegistryAccess.Unregister(receiver);
        public bool SendBroadcast(Intent intent) { Android.App.Application.Context.SendBroadcast(intent); return true; }
    }

    static class BroadcastRegistryAccess
    {
        public static void Register(BroadcastReceiver receiver, IntentFilter filter) => Android.App.Application.Context.RegisterReceiver(receiver, filter);
        public static void Unregister(BroadcastReceiver receiver) => Android.App.Application.Context.UnregisterReceiver(receiver);
    }
}

namespace Android.Support.V4.Content.PM
{
    public class ShortcutManagerCompat : Java.Lang.Object { }
}

namespace Android.Support.Transitions
{
    public class TransitionManager : Java.Lang.Object
    {
        public static void BeginDelayedTransition(ViewGroup sceneRoot) { }
    }
}
namespace Android.Support.V4.View.Accessibility
{
    public class AccessibilityNodeInfoCompat : Java.Lang.Object { }
}

namespace Android.Support.V4.View
{
    public static class ViewCompat
    {
        public static void SetElevation(Android.Views.View view, float elevation) => view.Elevation = elevation;
        public static void SetNestedScrollingEnabled(Android.Views.View view, bool enabled) => view.NestedScrollingEnabled = enabled;
        public static void SetBackgroundTintList(Android.Views.View view, Android.Content.Res.ColorStateList tint) => view.BackgroundTintList = tint;
        public static void SetTranslationZ(Android.Views.View view, float translationZ) => view.TranslationZ = translationZ;
        public static int GenerateViewId() => Android.Views.View.GenerateViewId();
    }

    public abstract class PagerAdapter : Java.Lang.Object
    {
        public const int PositionUnchanged = -1, PositionNone = -2;
        readonly List<Android.Database.DataSetObserver> observers = new List<Android.Database.DataSetObserver>();

        protected PagerAdapter() { }
        protected PagerAdapter(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) { }

        public abstract int Count { get; }
        public abstract bool IsViewFromObject(Android.Views.View view, Java.Lang.Object @object);
        public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position) => throw new NotSupportedException("InstantiateItem");
        public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object) { }
        public virtual int GetItemPosition(Java.Lang.Object @object) => PositionUnchanged;
        public virtual Java.Lang.ICharSequence GetPageTitleFormatted(int position) => null;
        public string GetPageTitle(int position) => GetPageTitleFormatted(position)?.ToString();
        public virtual float GetPageWidth(int position) => 1f;
        public virtual void StartUpdate(ViewGroup container) { }
        public virtual void FinishUpdate(ViewGroup container) { }
        public virtual void SetPrimaryItem(ViewGroup container, int position, Java.Lang.Object @object) { }
        public virtual void NotifyDataSetChanged() { foreach (var o in observers.ToList()) o.OnChanged(); }
        public virtual void RegisterDataSetObserver(Android.Database.DataSetObserver observer) => observers.Add(observer);
        public virtual void UnregisterDataSetObserver(Android.Database.DataSetObserver observer) => observers.Remove(observer);
    }

    /// <summary>Shows its adapter's current page (built at host layout time); other pages are destroyed.</summary>
    public class ViewPager : ViewGroup
    {
        public const int ScrollStateIdle = 0, ScrollStateDragging = 1, ScrollStateSettling = 2;
        PagerAdapter adapter;
        int current;
        bool dirty;
        readonly Dictionary<int, Java.Lang.Object> pages = new Dictionary<int, Java.Lang.Object>();
        readonly List<IOnPageChangeListener> listeners = new List<IOnPageChangeListener>();
        readonly Observer observer;

        public ViewPager(Context context) : base(context) { observer = new Observer(this); }
        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs) { observer = new Observer(this); }
        protected ViewPager(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { observer = new Observer(this); }

        public PagerAdapter Adapter
        {
            get => adapter;
            set
            {
                DestroyPages();
                adapter?.UnregisterDataSetObserver(observer);
                adapter = value;
                adapter?.RegisterDataSetObserver(observer);
                current = 0;
                dirty = true;
                AdapterChange?.Invoke(this, EventArgs.Empty);
            }
        }

        public int CurrentItem { get => current; set => SetCurrentItem(value, true); }
        public int OffscreenPageLimit { get; set; } = 1;
        public int PageMargin { get; set; }
        public void SetPageTransformer(bool reverseDrawingOrder, IPageTransformer transformer) { }

        public void SetCurrentItem(int item, bool smoothScroll)
        {
            if (adapter == null || adapter.Count == 0) return;
            item = Math.Max(0, Math.Min(item, adapter.Count - 1));
            if (item == current && !dirty && pages.Count > 0) return;
            current = item;
            dirty = true;
            PageSelected?.Invoke(this, new PageSelectedEventArgs(item));
            foreach (var l in listeners.ToList()) l.OnPageSelected(item);
        }

        public event EventHandler<PageSelectedEventArgs> PageSelected;
        public event EventHandler<PageScrolledEventArgs> PageScrolled;
        public event EventHandler<PageScrollStateChangedEventArgs> PageScrollStateChanged;
        public event EventHandler AdapterChange;
        public void AddOnPageChangeListener(IOnPageChangeListener listener) => listeners.Add(listener);
        public void RemoveOnPageChangeListener(IOnPageChangeListener listener) => listeners.Remove(listener);
        public void ClearOnPageChangeListeners() => listeners.Clear();
        public void SetOnPageChangeListener(IOnPageChangeListener listener) { listeners.Clear(); listeners.Add(listener); }

        void DestroyPages()
        {
            if (adapter == null) return;
            foreach (var kv in pages.ToList()) adapter.DestroyItem(this, kv.Key, kv.Value);
            pages.Clear();
        }

        /// <summary>Builds the current page from the adapter (destroying the others).</summary>
        public void LoadPage()
        {
            dirty = false;
            if (adapter == null) return;
            adapter.StartUpdate(this);
            foreach (var kv in pages.ToList())
                if (kv.Key != current || adapter.GetItemPosition(kv.Value) == PagerAdapter.PositionNone)
                {
                    adapter.DestroyItem(this, kv.Key, kv.Value);
                    pages.Remove(kv.Key);
                }
            if (adapter.Count > 0 && !pages.ContainsKey(current))
                pages[current] = adapter.InstantiateItem(this, current);
            if (pages.TryGetValue(current, out var page)) adapter.SetPrimaryItem(this, current, page);
            adapter.FinishUpdate(this);
        }

        internal override bool OnHostLayout()
        {
            if (!dirty) return false;
            LoadPage();
            return true;
        }

        class Observer : Android.Database.DataSetObserver
        {
            readonly ViewPager pager;
            public Observer(ViewPager pager) { this.pager = pager; }
            public override void OnChanged()
            {
                pager.dirty = true;
                if (pager.adapter != null && pager.current >= pager.adapter.Count) pager.current = Math.Max(0, pager.adapter.Count - 1);
            }
        }

        public interface IOnPageChangeListener : Android.Runtime.IJavaObject
        {
            void OnPageScrollStateChanged(int state);
            void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels);
            void OnPageSelected(int position);
        }

        public interface IPageTransformer : Android.Runtime.IJavaObject { void TransformPage(Android.Views.View page, float position); }

        public class PageSelectedEventArgs : EventArgs
        {
            public PageSelectedEventArgs(int position) { Position = position; }
            public int Position { get; }
        }

        public class PageScrolledEventArgs : EventArgs
        {
            public int Position { get; set; }
            public float PositionOffset { get; set; }
            public int PositionOffsetPixels { get; set; }
        }

        public class PageScrollStateChangedEventArgs : EventArgs
        {
            public PageScrollStateChangedEventArgs(int state) { State = state; }
            public int State { get; }
        }

        public class SimpleOnPageChangeListener : Java.Lang.Object, IOnPageChangeListener
        {
            public virtual void OnPageScrollStateChanged(int state) { }
            public virtual void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels) { }
            public virtual void OnPageSelected(int position) { }
        }
    }
}

namespace Android.Support.V4.Widget
{
    public class DrawerLayout : ViewGroup
    {
        readonly HashSet<int> open = new HashSet<int>();
        readonly List<IDrawerListener> listeners = new List<IDrawerListener>();

        public DrawerLayout(Context context) : base(context) { }
        public DrawerLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public const int LockModeUnlocked = 0, LockModeLockedClosed = 1, LockModeLockedOpen = 2;
        public void AddDrawerListener(IDrawerListener listener) => listeners.Add(listener);
        public void RemoveDrawerListener(IDrawerListener listener) => listeners.Remove(listener);
        public void SetDrawerListener(IDrawerListener listener) { listeners.Clear(); listeners.Add(listener); }
        public event EventHandler<DrawerOpenedEventArgs> DrawerOpened;
        public event EventHandler<DrawerClosedEventArgs> DrawerClosed;
        public void SetDrawerLockMode(int lockMode) { }
        public void SetScrimColor(Color color) { }
        public void SetDrawerShadow(int resId, int gravity) { }

        public bool IsDrawerOpen(int gravity) => open.Contains(gravity);
        public bool IsDrawerOpen(GravityFlags gravity) => IsDrawerOpen((int)gravity);
        public bool IsDrawerOpen(Android.Views.View drawer) => open.Contains(drawer.Id);
        public void OpenDrawer(int gravity) => Change(gravity, true, null);
        public void OpenDrawer(GravityFlags gravity) => OpenDrawer((int)gravity);
        public void OpenDrawer(Android.Views.View drawer) => Change(drawer.Id, true, drawer);
        public void CloseDrawer(int gravity) => Change(gravity, false, null);
        public void CloseDrawer(GravityFlags gravity) => CloseDrawer((int)gravity);
        public void CloseDrawer(Android.Views.View drawer) => Change(drawer.Id, false, drawer);
        public void CloseDrawers() { foreach (var key in open.ToList()) Change(key, false, null); }

        void Change(int key, bool opening, Android.Views.View drawer)
        {
            if (opening ? !open.Add(key) : !open.Remove(key)) return;
            drawer ??= GetChildAt(ChildCount - 1);
            foreach (var l in listeners.ToList())
            {
                if (opening) l.OnDrawerOpened(drawer);
                else l.OnDrawerClosed(drawer);
            }
            if (opening) DrawerOpened?.Invoke(this, new DrawerOpenedEventArgs(drawer));
            else DrawerClosed?.Invoke(this, new DrawerClosedEventArgs(drawer));
        }

        public interface IDrawerListener : Android.Runtime.IJavaObject
        {
            void OnDrawerClosed(Android.Views.View drawerView);
            void OnDrawerOpened(Android.Views.View drawerView);
            void OnDrawerSlide(Android.Views.View drawerView, float slideOffset);
            void OnDrawerStateChanged(int newState);
        }

        public class DrawerOpenedEventArgs : EventArgs { public DrawerOpenedEventArgs(Android.Views.View v) { DrawerView = v; } public Android.Views.View DrawerView { get; } }
        public class DrawerClosedEventArgs : EventArgs { public DrawerClosedEventArgs(Android.Views.View v) { DrawerView = v; } public Android.Views.View DrawerView { get; } }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public int Gravity { get; set; }
        }
    }

    public class SwipeRefreshLayout : ViewGroup
    {
        public SwipeRefreshLayout(Context context) : base(context) { }
        public SwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public bool Refreshing { get; set; }
        public event EventHandler Refresh;
        IOnRefreshListener listener;
        public void SetOnRefreshListener(IOnRefreshListener l) => listener = l;
        public void SetColorSchemeResources(params int[] colorResIds) { }
        public void SetColorSchemeColors(params int[] colors) { }
        public void SetProgressBackgroundColorSchemeColor(int color) { }
        public void SetProgressViewOffset(bool scale, int start, int end) { }

        /// <summary>The user's pull-to-refresh gesture.</summary>
        public void PerformRefresh()
        {
            if (!Enabled) return;
            Refreshing = true;
            Refresh?.Invoke(this, EventArgs.Empty);
            listener?.OnRefresh();
        }

        public interface IOnRefreshListener : Android.Runtime.IJavaObject { void OnRefresh(); }
    }

    public class NestedScrollView : FrameLayout
    {
        public NestedScrollView(Context context) : base(context) { }
        public NestedScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public bool FullScroll(FocusSearchDirection direction) => true;
        public void SmoothScrollTo(int x, int y) => ScrollTo(x, y);
        public bool FillViewport { get; set; }
    }

    public abstract class ExploreByTouchHelper : Java.Lang.Object
    {
        protected ExploreByTouchHelper(Android.Views.View host) { }
        protected abstract int GetVirtualViewAt(float x, float y);
        protected abstract void GetVisibleVirtualViews(IList<Java.Lang.Integer> virtualViewIds);
        protected abstract bool OnPerformActionForVirtualView(int virtualViewId, int action, Bundle arguments);
        protected virtual void OnPopulateEventForVirtualView(int virtualViewId, Android.Views.Accessibility.AccessibilityEvent e) { }
        protected abstract void OnPopulateNodeForVirtualView(int virtualViewId, Android.Support.V4.View.Accessibility.AccessibilityNodeInfoCompat node);
        public void InvalidateRoot() { }
    }

    public class TextViewCompat
    {
        public static void SetTextAppearance(TextView textView, int resId) { }
    }
}

namespace Android.Support.V7.App
{
    public class ActionBar : Java.Lang.Object
    {
        public string Title { get; set; }
        public string Subtitle { get; set; }
        public bool IsShowing { get; private set; } = true;
        public float Elevation { get; set; }
        public void SetTitle(int resId) => Title = Android.App.Application.Context.GetString(resId);
        public void Hide() => IsShowing = false;
        public void Show() => IsShowing = true;
        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) { }
        public void SetHomeButtonEnabled(bool enabled) { }
        public void SetDisplayShowTitleEnabled(bool showTitle) { }
        public void SetDisplayShowHomeEnabled(bool showHome) { }
        public void SetDisplayShowCustomEnabled(bool showCustom) { }
        public void SetHomeAsUpIndicator(int resId) { }
        public void SetHomeAsUpIndicator(Drawable indicator) { }
        public void SetBackgroundDrawable(Drawable d) { }
        public void SetCustomView(Android.Views.View view) { }
        public void SetIcon(int resId) { }
    }

    public class AppCompatActivity : Android.Support.V4.App.FragmentActivity
    {
        public AppCompatActivity() { }
        protected AppCompatActivity(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public ActionBar SupportActionBar { get; private set; }
        public void SetSupportActionBar(Android.Support.V7.Widget.Toolbar toolbar) => SupportActionBar = new ActionBar { Title = toolbar?.Title };
        public virtual bool OnSupportNavigateUp() { OnBackPressed(); return true; }
        public bool SupportRequestWindowFeature(int featureId) => true;
    }

    public class ActionBarDrawerToggle : Java.Lang.Object, Android.Support.V4.Widget.DrawerLayout.IDrawerListener
    {
        public ActionBarDrawerToggle(Android.App.Activity activity, Android.Support.V4.Widget.DrawerLayout drawerLayout, int openDrawerContentDescRes, int closeDrawerContentDescRes) { }
        public ActionBarDrawerToggle(Android.App.Activity activity, Android.Support.V4.Widget.DrawerLayout drawerLayout, Android.Support.V7.Widget.Toolbar toolbar, int openDrawerContentDescRes, int closeDrawerContentDescRes) { }
        public bool DrawerIndicatorEnabled { get; set; } = true;
        public virtual void OnDrawerClosed(Android.Views.View drawerView) { }
        public virtual void OnDrawerOpened(Android.Views.View drawerView) { }
        public virtual void OnDrawerSlide(Android.Views.View drawerView, float slideOffset) { }
        public virtual void OnDrawerStateChanged(int newState) { }
        public void SyncState() { }
        public bool OnOptionsItemSelected(IMenuItem item) => false;
        public void OnConfigurationChanged(Android.Content.Res.Configuration newConfig) { }
        public void SetHomeAsUpIndicator(int resId) { }
        public Android.Views.View.IOnClickListener ToolbarNavigationClickListener { get; set; }
    }

    public class AlertDialog : Android.App.AlertDialog
    {
        protected internal AlertDialog(Context context) : base(context) { }

        public new class Builder : Android.App.AlertDialog.Builder
        {
            public Builder(Context context) : base(context) { }
            public Builder(Context context, int themeResId) : base(context) { }
        }
    }
}

namespace Android.Support.V7.Widget
{
    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context) : base(context) { }
        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs) { Title = (attrs as LayoutAttributes)?["title"]; }
        public Toolbar(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs) { }

        public string Title { get; set; }
        public string Subtitle { get; set; }
        public void SetTitle(int resId) => Title = Context.GetString(resId);
        public void SetTitleTextColor(Color color) { }
        public void SetSubtitleTextColor(Color color) { }
        public Drawable NavigationIcon { get; set; }
        public void SetNavigationIcon(int resId) { }
        public void SetContentInsetsAbsolute(int contentInsetLeft, int contentInsetRight) { }
        public void SetContentInsetsRelative(int contentInsetStart, int contentInsetEnd) { }
        public IMenu Menu => null;
        public void InflateMenu(int resId) { }
        public event EventHandler<NavigationClickEventArgs> NavigationClick;
        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;
        public void SetNavigationOnClickListener(Android.Views.View.IOnClickListener listener) => navigationListener = listener;
        Android.Views.View.IOnClickListener navigationListener;

        /// <summary>The toolbar's navigation (back/menu) button as the user taps it.</summary>
        public void PerformNavigationClick()
        {
            NavigationClick?.Invoke(this, new NavigationClickEventArgs());
            navigationListener?.OnClick(this);
        }

        public class NavigationClickEventArgs : EventArgs { }
        public class MenuItemClickEventArgs : EventArgs
        {
            public IMenuItem Item { get; set; }
            public bool Handled { get; set; }
        }
    }

    public class CardView : FrameLayout
    {
        public CardView(Context context) : base(context) { }
        public CardView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public float Radius { get; set; }
        public float CardElevation { get; set; }
        public float MaxCardElevation { get; set; }
        public bool UseCompatPadding { get; set; }
        public bool PreventCornerOverlap { get; set; }
        public void SetCardBackgroundColor(Color color) => SetBackgroundColor(color);
        public void SetCardBackgroundColor(Android.Content.Res.ColorStateList color) { }
        public void SetContentPadding(int left, int top, int right, int bottom) => SetPadding(left, top, right, bottom);
    }

    public class AppCompatTextView : TextView
    {
        public AppCompatTextView(Context context) : base(context) { }
        public AppCompatTextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class AppCompatEditText : EditText
    {
        public AppCompatEditText(Context context) : base(context) { }
        public AppCompatEditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class AppCompatButton : Button
    {
        public AppCompatButton(Context context) : base(context) { }
        public AppCompatButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class AppCompatImageView : ImageView
    {
        public AppCompatImageView(Context context) : base(context) { }
        public AppCompatImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class AppCompatImageButton : ImageButton
    {
        public AppCompatImageButton(Context context) : base(context) { }
        public AppCompatImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class AppCompatCheckBox : CheckBox
    {
        public AppCompatCheckBox(Context context) : base(context) { }
        public AppCompatCheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class AppCompatRadioButton : RadioButton
    {
        public AppCompatRadioButton(Context context) : base(context) { }
        public AppCompatRadioButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class AppCompatSpinner : Spinner
    {
        public AppCompatSpinner(Context context) : base(context) { }
        public AppCompatSpinner(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class SwitchCompat : CompoundButton
    {
        public SwitchCompat(Context context) : base(context) { }
        public SwitchCompat(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    /// <summary>Rows are built from the adapter at host layout time and kept as children.</summary>
    public class RecyclerView : ViewGroup
    {
        Adapter adapter;
        internal bool dirty;
        readonly List<ViewHolder> holders = new List<ViewHolder>();

        public RecyclerView(Context context) : base(context) { }
        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public LayoutManager GetLayoutManager() => layoutManager;
        public void SetLayoutManager(LayoutManager layout) => layoutManager = layout;
        LayoutManager layoutManager;
        public void SetAdapter(Adapter adapter) => GetAdapterProperty = adapter;
        public Adapter GetAdapter() => adapter;
        Adapter GetAdapterProperty
        {
            set
            {
                if (adapter != null) adapter.owners.Remove(this);
                adapter = value;
                if (adapter != null) adapter.owners.Add(this);
                dirty = true;
            }
        }

        public void SetHasFixedSize(bool hasFixedSize) { }
        public void SetItemAnimator(ItemAnimator animator) { }
        public void AddItemDecoration(ItemDecoration decor) { }
        public void AddOnScrollListener(OnScrollListener listener) { }
        public void ClearOnScrollListeners() { }
        public void ScrollToPosition(int position) { }
        public void SmoothScrollToPosition(int position) { }
        public ViewHolder FindViewHolderForAdapterPosition(int position) => position >= 0 && position < holders.Count ? holders[position] : null;
        public int GetChildAdapterPosition(Android.Views.View child) => holders.FindIndex(h => h.ItemView == child);

        /// <summary>Builds every row: one view holder per item, bound to its position.</summary>
        public void LoadRows()
        {
            dirty = false;
            RemoveAllViews();
            holders.Clear();
            if (adapter == null) return;
            for (int i = 0; i < adapter.ItemCount; i++)
            {
                var holder = adapter.OnCreateViewHolder(this, adapter.GetItemViewType(i));
                holder.position = i;
                adapter.OnBindViewHolder(holder, i);
                holders.Add(holder);
                (holder.ItemView.Parent as ViewGroup)?.RemoveView(holder.ItemView);
                AddView(holder.ItemView);
            }
        }

        internal override bool OnHostLayout()
        {
            if (!dirty) return false;
            LoadRows();
            return true;
        }

        /// <summary>Taps row n.</summary>
        public void ClickRow(int n)
        {
            if (dirty) LoadRows();
            holders[n].ItemView.PerformClick();
        }

        public abstract class Adapter : Java.Lang.Object
        {
            internal readonly List<RecyclerView> owners = new List<RecyclerView>();
            public abstract int ItemCount { get; }
            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
            public abstract void OnBindViewHolder(ViewHolder holder, int position);
            public virtual int GetItemViewType(int position) => 0;
            public virtual long GetItemId(int position) => -1;
            public bool HasStableIds { get; set; }
            void Changed() { foreach (var o in owners) o.dirty = true; }
            public void NotifyDataSetChanged() => Changed();
            public void NotifyItemChanged(int position) => Changed();
            public void NotifyItemInserted(int position) => Changed();
            public void NotifyItemRemoved(int position) => Changed();
            public void NotifyItemMoved(int fromPosition, int toPosition) => Changed();
            public void NotifyItemRangeChanged(int positionStart, int itemCount) => Changed();
            public void NotifyItemRangeInserted(int positionStart, int itemCount) => Changed();
            public void NotifyItemRangeRemoved(int positionStart, int itemCount) => Changed();
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            internal int position = -1;
            protected ViewHolder(Android.Views.View itemView) { ItemView = itemView; }
            public Android.Views.View ItemView { get; }
            public int AdapterPosition => position;
            public int LayoutPosition => position;
            public int Position => position;
            public int ItemViewType { get; internal set; }
            public bool IsRecyclable { get; set; } = true;
        }

        public abstract class LayoutManager : Java.Lang.Object { }
        public abstract class ItemDecoration : Java.Lang.Object { }
        public abstract class ItemAnimator : Java.Lang.Object { }
        public abstract class OnScrollListener : Java.Lang.Object
        {
            public virtual void OnScrolled(RecyclerView recyclerView, int dx, int dy) { }
            public virtual void OnScrollStateChanged(RecyclerView recyclerView, int newState) { }
        }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Horizontal = 0, Vertical = 1;
        public LinearLayoutManager(Context context) { }
        public LinearLayoutManager(Context context, int orientation, bool reverseLayout) { Orientation = orientation; }
        public int Orientation { get; set; } = Vertical;
        public int FindFirstVisibleItemPosition() => 0;
        public int FindLastVisibleItemPosition() => 0;
        public void ScrollToPositionWithOffset(int position, int offset) { }
    }

    public class GridLayoutManager : LinearLayoutManager
    {
        public GridLayoutManager(Context context, int spanCount) : base(context) { SpanCount = spanCount; }
        public GridLayoutManager(Context context, int spanCount, int orientation, bool reverseLayout) : base(context, orientation, reverseLayout) { SpanCount = spanCount; }
        public int SpanCount { get; set; }
    }

    public class DefaultItemAnimator : RecyclerView.ItemAnimator { }

    public class DividerItemDecoration : RecyclerView.ItemDecoration
    {
        public const int Horizontal = 0, Vertical = 1;
        public DividerItemDecoration(Context context, int orientation) { }
        public void SetDrawable(Drawable drawable) { }
    }
}

namespace Android.Support.V7.Widget.Helper
{
    public class ItemTouchHelper : Java.Lang.Object { }
}

namespace Android.Support.Design.Widget
{
    public class TabLayout : HorizontalScrollView
    {
        public const int ModeScrollable = 0, ModeFixed = 1, GravityFill = 0, GravityCenter = 1;
        readonly List<Tab> tabs = new List<Tab>();
        readonly List<IOnTabSelectedListener> listeners = new List<IOnTabSelectedListener>();
        Tab selected;
        Android.Support.V4.View.ViewPager pager;

        public TabLayout(Context context) : base(context) { }
        public TabLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public int TabCount => tabs.Count;
        public int SelectedTabPosition => selected?.Position ?? -1;
        public int TabMode { get; set; }
        public int TabGravity { get; set; }
        public Tab NewTab() => new Tab(this);
        public Tab GetTabAt(int index) => index >= 0 && index < tabs.Count ? tabs[index] : null;
        public void AddTab(Tab tab) => AddTab(tab, tabs.Count == 0);
        public void AddTab(Tab tab, bool setSelected) => AddTab(tab, tabs.Count, setSelected);
        public void AddTab(Tab tab, int position) => AddTab(tab, position, tabs.Count == 0);

        public void AddTab(Tab tab, int position, bool setSelected)
        {
            tabs.Insert(position, tab);
            if (tab.CustomView != null && tab.CustomView.Parent == null) AddView(tab.CustomView);
            if (setSelected) SelectTab(tab);
        }

        public void RemoveAllTabs() { tabs.Clear(); RemoveAllViews(); selected = null; }
        public void RemoveTabAt(int position) { var tab = tabs[position]; tabs.RemoveAt(position); if (tab.CustomView != null) RemoveView(tab.CustomView); if (selected == tab) selected = null; }
        public void SetTabTextColors(Color normalColor, Color selectedColor) { }
        public void SetSelectedTabIndicatorColor(int color) { }
        public void SetSelectedTabIndicatorHeight(int height) { }
        public void SetTabTextColors(Android.Content.Res.ColorStateList colors) { }

        public event EventHandler<TabSelectedEventArgs> TabSelected;
        public event EventHandler<TabUnselectedEventArgs> TabUnselected;
        public event EventHandler<TabReselectedEventArgs> TabReselected;
        public void AddOnTabSelectedListener(IOnTabSelectedListener listener) => listeners.Add(listener);
        public void RemoveOnTabSelectedListener(IOnTabSelectedListener listener) => listeners.Remove(listener);
        public void SetOnTabSelectedListener(IOnTabSelectedListener listener) { listeners.Clear(); listeners.Add(listener); }
        public void ClearOnTabSelectedListeners() => listeners.Clear();

        internal void SelectTab(Tab tab)
        {
            if (tab == selected)
            {
                if (tab != null)
                {
                    TabReselected?.Invoke(this, new TabReselectedEventArgs(tab));
                    foreach (var l in listeners.ToList()) l.OnTabReselected(tab);
                }
                return;
            }
            var old = selected;
            selected = tab;
            if (old != null)
            {
                TabUnselected?.Invoke(this, new TabUnselectedEventArgs(old));
                foreach (var l in listeners.ToList()) l.OnTabUnselected(old);
            }
            if (tab != null)
            {
                TabSelected?.Invoke(this, new TabSelectedEventArgs(tab));
                foreach (var l in listeners.ToList()) l.OnTabSelected(tab);
                if (pager != null && pager.CurrentItem != tab.Position) pager.CurrentItem = tab.Position;
            }
        }

        /// <summary>One tab per page titled by the pager's adapter; tabs and pages follow each other.</summary>
        public void SetupWithViewPager(Android.Support.V4.View.ViewPager viewPager)
        {
            pager = viewPager;
            if (viewPager == null) return;
            Populate();
            viewPager.AdapterChange += (s, e) => Populate();
            viewPager.PageSelected += (s, e) => { if (pager == viewPager) GetTabAt(e.Position)?.Select(); };
        }

        public void SetupWithViewPager(Android.Support.V4.View.ViewPager viewPager, bool autoRefresh) => SetupWithViewPager(viewPager);

        void Populate()
        {
            RemoveAllTabs();
            var adapter = pager?.Adapter;
            if (adapter == null) return;
            for (int i = 0; i < adapter.Count; i++)
                AddTab(NewTab().SetText(adapter.GetPageTitle(i)), i == pager.CurrentItem);
        }

        public class Tab : Java.Lang.Object
        {
            readonly TabLayout parent;
            internal Tab(TabLayout parent) { this.parent = parent; }
            public TabLayout Parent => parent;
            public string Text { get; private set; }
            public Java.Lang.ICharSequence TextFormatted => Text == null ? null : new Java.Lang.String(Text);
            public Android.Views.View CustomView { get; private set; }
            public Drawable Icon { get; private set; }
            public Java.Lang.Object Tag { get; set; }
            public string ContentDescription { get; set; }
            public int Position => parent.tabs.IndexOf(this);
            public bool IsSelected => parent.selected == this;

            public Tab SetText(string text) { Text = text; return this; }
            public Tab SetText(int resId) => SetText(parent.Context.GetString(resId));
            public Tab SetText(Java.Lang.ICharSequence text) => SetText(text?.ToString());
            public Tab SetIcon(int resId) { Icon = parent.Resources.GetDrawable(resId); return this; }
            public Tab SetIcon(Drawable icon) { Icon = icon; return this; }
            public Tab SetTag(Java.Lang.Object tag) { Tag = tag; return this; }
            public Tab SetContentDescription(string text) { ContentDescription = text; return this; }

            public Tab SetCustomView(Android.Views.View view)
            {
                if (CustomView != null) parent.RemoveView(CustomView);
                CustomView = view;
                if (view != null && Position >= 0) { (view.Parent as ViewGroup)?.RemoveView(view); parent.AddView(view); }
                return this;
            }

            public Tab SetCustomView(int layoutResId) => SetCustomView(LayoutInflater.From(parent.Context).Inflate(layoutResId, parent, false));
            public void Select() => parent.SelectTab(this);
        }

        public class TabSelectedEventArgs : EventArgs { public TabSelectedEventArgs(Tab tab) { Tab = tab; } public Tab Tab { get; } }
        public class TabUnselectedEventArgs : EventArgs { public TabUnselectedEventArgs(Tab tab) { Tab = tab; } public Tab Tab { get; } }
        public class TabReselectedEventArgs : EventArgs { public TabReselectedEventArgs(Tab tab) { Tab = tab; } public Tab Tab { get; } }

        public interface IOnTabSelectedListener : Android.Runtime.IJavaObject
        {
            void OnTabReselected(Tab tab);
            void OnTabSelected(Tab tab);
            void OnTabUnselected(Tab tab);
        }

        /// <summary>Keeps the tab bar on the pager's page.</summary>
        public class TabLayoutOnPageChangeListener : Java.Lang.Object, Android.Support.V4.View.ViewPager.IOnPageChangeListener
        {
            readonly TabLayout tabLayout;
            public TabLayoutOnPageChangeListener(TabLayout tabLayout) { this.tabLayout = tabLayout; }
            public virtual void OnPageScrollStateChanged(int state) { }
            public virtual void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels) { }
            public virtual void OnPageSelected(int position) => tabLayout.GetTabAt(position)?.Select();
        }

        public class ViewPagerOnTabSelectedListener : Java.Lang.Object, IOnTabSelectedListener
        {
            readonly Android.Support.V4.View.ViewPager pager;
            public ViewPagerOnTabSelectedListener(Android.Support.V4.View.ViewPager pager) { this.pager = pager; }
            public void OnTabReselected(Tab tab) { }
            public void OnTabSelected(Tab tab) => pager.CurrentItem = tab.Position;
            public void OnTabUnselected(Tab tab) { }
        }
    }

    public class TextInputLayout : LinearLayout
    {
        public TextInputLayout(Context context) : base(context) { }
        public TextInputLayout(Context context, IAttributeSet attrs) : base(context, attrs) { Hint = ResourceText((attrs as LayoutAttributes)?["hint"]); }

        static string ResourceText(string value) => value == null ? null : Android.Content.Res.ResourceTable.Text(value);

        public string Hint { get; set; }
        public string Error { get; set; }
        public bool ErrorEnabled { get; set; }
        public bool HintEnabled { get; set; } = true;
        public bool HintAnimationEnabled { get; set; }
        public bool PasswordVisibilityToggleEnabled { get; set; }
        public bool CounterEnabled { get; set; }
        public int CounterMaxLength { get; set; }
        public EditText EditText => children.OfType<EditText>().FirstOrDefault() ?? Descendants(this).OfType<EditText>().FirstOrDefault();
        public void SetHintTextAppearance(int resId) { }
        public void SetErrorTextAppearance(int resId) { }
        public Typeface Typeface { get; set; }

        static IEnumerable<Android.Views.View> Descendants(ViewGroup g) => g.Children.SelectMany(c => new[] { c }.Concat(c is ViewGroup cg ? Descendants(cg) : Enumerable.Empty<Android.Views.View>()));
    }

    public class TextInputEditText : EditText
    {
        public TextInputEditText(Context context) : base(context) { }
        public TextInputEditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class FloatingActionButton : ImageButton
    {
        public FloatingActionButton(Context context) : base(context) { }
        public FloatingActionButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public void Show() => Visibility = ViewStates.Visible;
        public void Hide() => Visibility = ViewStates.Gone;
    }

    public class CoordinatorLayout : ViewGroup
    {
        public CoordinatorLayout(Context context) : base(context) { }
        public CoordinatorLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class AppBarLayout : LinearLayout
    {
        public AppBarLayout(Context context) : base(context) { }
        public AppBarLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public void SetExpanded(bool expanded) { }
    }

    public class CollapsingToolbarLayout : FrameLayout
    {
        public CollapsingToolbarLayout(Context context) : base(context) { }
        public CollapsingToolbarLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public string Title { get; set; }
    }

    public class NavigationView : FrameLayout
    {
        public NavigationView(Context context) : base(context) { }
        public NavigationView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    /// <summary>A snackbar is recorded like a toast.</summary>
    public class Snackbar : Java.Lang.Object
    {
        public const int LengthShort = -1, LengthLong = 0, LengthIndefinite = -2;
        string text;
        public static Snackbar Make(Android.Views.View view, string text, int duration) => new Snackbar { text = text };
        public Snackbar SetAction(string text, Action<Android.Views.View> clickHandler) => this;
        public void Show() => AndroidHost.AddToast(text);
        public void Dismiss() { }
    }
}
