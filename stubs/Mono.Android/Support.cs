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
        /// <summary>
        /// Always false here, whereas Android returns true once the user has denied the permission
        /// without asking not to be asked again.
        /// </summary>
        public static bool ShouldShowRequestPermissionRationale(Android.App.Activity activity, string permission) => false;
        public static void FinishAffinity(Android.App.Activity activity) => activity.FinishAffinity();
    }

    public class NotificationCompat
    {
        public const int PriorityMax = 2, PriorityHigh = 1, PriorityDefault = 0, PriorityLow = -1, PriorityMin = -2;
        public const int DefaultAll = -1, DefaultSound = 1, DefaultVibrate = 2;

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
            /// <summary>
            /// This setter and the ones below it return the builder without storing their values,
            /// so the built notification lacks them, unlike Android. Only the title, the text and
            /// the content intent reach the base builder.
            /// </summary>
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
        }
    }
}

namespace Java.Lang
{
    public sealed class Class : Object
    {
        public Class(Type type) { Type = type; }
        public Type Type { get; }
        /// <summary>
        /// Gives the .NET full type name, not the Java class name that Class.getName gives on
        /// Android.
        /// </summary>
        public string Name => Type.FullName;
    }
}

namespace Android.Support.V4.Content
{
    public class ContextCompat : Java.Lang.Object
    {
        public static int GetColor(Context context, int id) => context.Resources.GetColor(id).ToArgb();
        public static Drawable GetDrawable(Context context, int id) => context.Resources.GetDrawable(id);
        public static Android.Content.Res.ColorStateList GetColorStateList(Context context, int id) => context.Resources.GetColorStateList(id);
        /// <summary>
        /// Always Granted here, whereas Android returns Denied for a permission the user has not
        /// granted.
        /// </summary>
        public static Android.Content.PM.Permission CheckSelfPermission(Context context, string permission) => Android.Content.PM.Permission.Granted;
        /// <summary>
        /// The options bundle is dropped here, whereas Android applies it to the started activity.
        /// </summary>
        public static void StartActivity(Context context, Intent intent, Bundle options) => context.StartActivity(intent);
    }

    /// <summary>Loads its query from the context's content resolver.</summary>
    public class CursorLoader : Java.Lang.Object
    {
        readonly Func<Android.Database.ICursor> query;
        public CursorLoader(Context context, Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder) =>
            query = () => context.ContentResolver.Query(uri, projection, selection, selectionArgs, sortOrder);
        public Java.Lang.Object LoadInBackground() => (Java.Lang.Object)query();
    }

    public class FileProvider : Java.Lang.Object
    {
        /// <summary>
        /// Returns a file: Uri and ignores the authority, unlike the support FileProvider, which
        /// returns a content: Uri under that authority.
        /// </summary>
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file) => Android.Net.Uri.FromFile(file);
    }

    /// <summary>Local broadcasts share the app's receiver registry.</summary>
    public class LocalBroadcastManager : Java.Lang.Object
    {
        static readonly LocalBroadcastManager instance = new LocalBroadcastManager();
        /// <summary>As on a phone, a null context throws: the manager is taken from its application context.</summary>
        public static LocalBroadcastManager GetInstance(Context context) => context != null ? instance : throw new Java.Lang.NullPointerException("getApplicationContext() on a null Context");
        public void RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) => BroadcastRegistry.Register(receiver, filter);
        public void UnregisterReceiver(BroadcastReceiver receiver) => BroadcastRegistry.Unregister(receiver);
        /// <summary>
        /// Always true here, unlike the support library, which returns whether any registered
        /// receiver matched the intent.
        /// </summary>
        public bool SendBroadcast(Intent intent) { BroadcastRegistry.Send(Android.App.Application.Context, intent); return true; }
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
    }
}
namespace Android.Support.V4.View.Accessibility
{
    public class AccessibilityNodeInfoCompat : Java.Lang.Object { }
}

namespace Android.Support.V4.View
{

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

        /// <summary>The page views only: other views added to a pager are not laid out, so not shown.</summary>
        public override IReadOnlyList<Android.Views.View> Children =>
            children.Where(c => adapter != null && pages.Values.Any(p => adapter.IsViewFromObject(c, p))).ToList();

        public int CurrentItem { get => current; set => SetCurrentItem(value, true); }
        /// <summary>
        /// Stored but never read, so only the current page is built, unlike Android's ViewPager,
        /// which also keeps this many pages alive on each side.
        /// </summary>
        public int OffscreenPageLimit { get; set; } = 1;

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
        /// <summary>
        /// Never raised here, and listeners' OnPageScrolled and OnPageScrollStateChanged are never
        /// called, since nothing drags or settles.
        /// </summary>
        public event EventHandler<PageScrollStateChangedEventArgs> PageScrollStateChanged;
        public event EventHandler AdapterChange;
        public void AddOnPageChangeListener(IOnPageChangeListener listener) => listeners.Add(listener);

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

        public class PageSelectedEventArgs : EventArgs
        {
            public PageSelectedEventArgs(int position) { Position = position; }
            public int Position { get; }
        }

        public class PageScrollStateChangedEventArgs : EventArgs
        {
            public PageScrollStateChangedEventArgs(int state) { State = state; }
            public int State { get; }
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
        public event EventHandler<DrawerOpenedEventArgs> DrawerOpened;
        public event EventHandler<DrawerClosedEventArgs> DrawerClosed;

        /// <summary>
        /// A drawer opened by view is keyed by the view's Id and one opened by gravity is keyed by
        /// the gravity value, so the two never match. Android instead finds the drawer whose layout
        /// gravity is given.
        /// </summary>
        public bool IsDrawerOpen(int gravity) => open.Contains(gravity);
        public bool IsDrawerOpen(GravityFlags gravity) => IsDrawerOpen((int)gravity);
        public bool IsDrawerOpen(Android.Views.View drawer) => open.Contains(drawer.Id);
        public void OpenDrawer(int gravity) => Change(gravity, true, null);
        public void OpenDrawer(GravityFlags gravity) => OpenDrawer((int)gravity);
        public void OpenDrawer(Android.Views.View drawer) => Change(drawer.Id, true, drawer);
        public void CloseDrawer(int gravity) => Change(gravity, false, null);
        public void CloseDrawer(GravityFlags gravity) => CloseDrawer((int)gravity);
        public void CloseDrawer(Android.Views.View drawer) => Change(drawer.Id, false, drawer);

        void Change(int key, bool opening, Android.Views.View drawer)
        {
            if (opening ? !open.Add(key) : !open.Remove(key)) return;
            // When a drawer is opened or closed by gravity, listeners get the last child rather
            // than the drawer with that gravity. No slide or state callbacks are made, and the
            // change is instant, unlike Android.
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

        /// <summary>The user's pull-to-refresh gesture.</summary>
        public void PerformRefresh()
        {
            if (!Enabled) return;
            Refreshing = true;
            Refresh?.Invoke(this, EventArgs.Empty);
        }
    }

    public class NestedScrollView : FrameLayout
    {
        public NestedScrollView(Context context) : base(context) { }
        public NestedScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        /// <summary>
        /// Returns true without scrolling, unlike Android, which scrolls to the top or bottom.
        /// </summary>
        public bool FullScroll(FocusSearchDirection direction) => true;
        public void SmoothScrollTo(int x, int y) => ScrollTo(x, y);
        public bool FillViewport { get; set; }
    }
}

namespace Android.Support.V7.App
{

    public class AppCompatActivity : Android.Support.V4.App.FragmentActivity
    {
        /// <summary>
        /// Does nothing here, whereas on Android the toolbar becomes the activity's action bar.
        /// </summary>
        public void SetSupportActionBar(Android.Support.V7.Widget.Toolbar toolbar) { }
        public AppCompatActivity() { }
        protected AppCompatActivity(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class ActionBarDrawerToggle : Java.Lang.Object, Android.Support.V4.Widget.DrawerLayout.IDrawerListener
    {
        /// <summary>
        /// The toggle keeps none of its arguments. It adds no drawer icon and does not hook the
        /// toolbar's navigation button to the drawer, unlike the support library's toggle.
        /// </summary>
        public ActionBarDrawerToggle(Android.App.Activity activity, Android.Support.V4.Widget.DrawerLayout drawerLayout, int openDrawerContentDescRes, int closeDrawerContentDescRes) { }
        public ActionBarDrawerToggle(Android.App.Activity activity, Android.Support.V4.Widget.DrawerLayout drawerLayout, Android.Support.V7.Widget.Toolbar toolbar, int openDrawerContentDescRes, int closeDrawerContentDescRes) { }
        public virtual void OnDrawerClosed(Android.Views.View drawerView) { }
        public virtual void OnDrawerOpened(Android.Views.View drawerView) { }
        public virtual void OnDrawerSlide(Android.Views.View drawerView, float slideOffset) { }
        public virtual void OnDrawerStateChanged(int newState) { }
        public void OnConfigurationChanged(Android.Content.Res.Configuration newConfig) { }
    }

    public class AlertDialog : Android.App.AlertDialog
    {
        protected internal AlertDialog(Context context) : base(context) { }

        public new class Builder : Android.App.AlertDialog.Builder
        {
            public Builder(Context context) : base(context) { }
            /// <summary>
            /// The theme is ignored here, unlike the support builder, which styles the dialog with
            /// it.
            /// </summary>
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
        /// <summary>
        /// Always null here, unlike Android, where a toolbar always has a menu to inflate into.
        /// </summary>
        public IMenu Menu => null;
        public event EventHandler<NavigationClickEventArgs> NavigationClick;
        Android.Views.View.IOnClickListener navigationListener;

        /// <summary>The toolbar's navigation (back/menu) button as the user taps it.</summary>
        public void PerformNavigationClick()
        {
            NavigationClick?.Invoke(this, new NavigationClickEventArgs());
            navigationListener?.OnClick(this);
        }

        public class NavigationClickEventArgs : EventArgs { }
    }

    public class CardView : FrameLayout
    {
        public CardView(Context context) : base(context) { }
        public CardView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public void SetCardBackgroundColor(Color color) => SetBackgroundColor(color);
        /// <summary>
        /// The colour list is ignored here, unlike the support CardView, which sets the card's
        /// background from it.
        /// </summary>
        public void SetCardBackgroundColor(Android.Content.Res.ColorStateList color) { }
    }

    /// <summary>Named by the app's usings only.</summary>
    public class RecyclerView : ViewGroup
    {
        public RecyclerView(Context context) : base(context) { }
        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs) { }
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
        Tab selected;
        Android.Support.V4.View.ViewPager pager;

        public TabLayout(Context context) : base(context) { }
        public TabLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public int TabCount => tabs.Count;
        public int SelectedTabPosition => selected?.Position ?? -1;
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

        /// <summary>A TabItem inflated into the layout becomes a tab; it is not kept as a child view.</summary>
        public override void AddView(Android.Views.View child, int index, ViewGroup.LayoutParams @params)
        {
            if (child is TabItem item) AddTab(NewTab().SetText(item.Text));
            else base.AddView(child, index, @params);
        }
        /// <summary>
        /// This and the two colour setters below do nothing here, unlike Android, which recolours
        /// the tab text and the indicator.
        /// </summary>
        public void SetTabTextColors(Color normalColor, Color selectedColor) { }
        public void SetSelectedTabIndicatorColor(int color) { }
        public void SetTabTextColors(Android.Content.Res.ColorStateList colors) { }

        public event EventHandler<TabSelectedEventArgs> TabSelected;
        public event EventHandler<TabUnselectedEventArgs> TabUnselected;
        public event EventHandler<TabReselectedEventArgs> TabReselected;

        internal void SelectTab(Tab tab)
        {
            if (tab == selected)
            {
                if (tab != null) TabReselected?.Invoke(this, new TabReselectedEventArgs(tab));
                return;
            }
            var old = selected;
            selected = tab;
            if (old != null) TabUnselected?.Invoke(this, new TabUnselectedEventArgs(old));
            if (tab != null)
            {
                TabSelected?.Invoke(this, new TabSelectedEventArgs(tab));
                if (pager != null && pager.CurrentItem != tab.Position) pager.CurrentItem = tab.Position;
            }
        }

        /// <summary>One tab per page titled by the pager's adapter; tabs and pages follow each other.</summary>
        public void SetupWithViewPager(Android.Support.V4.View.ViewPager viewPager)
        {
            pager = viewPager;
            if (viewPager == null) return;
            Populate();
            // Tabs are rebuilt only when the adapter is replaced, not on NotifyDataSetChanged,
            // unlike the support TabLayout, which by default also follows data set changes.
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

            public Tab SetText(string text) { Text = text; return this; }
            public Tab SetText(int resId) => SetText(parent.Context.GetString(resId));
            public Tab SetText(Java.Lang.ICharSequence text) => SetText(text?.ToString());
            public Tab SetIcon(int resId) { Icon = parent.Resources.GetDrawable(resId); return this; }
            public Tab SetIcon(Drawable icon) { Icon = icon; return this; }
            public Tab SetTag(Java.Lang.Object tag) { Tag = tag; return this; }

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


        /// <summary>Keeps the tab bar on the pager's page.</summary>
        public class TabLayoutOnPageChangeListener : Java.Lang.Object, Android.Support.V4.View.ViewPager.IOnPageChangeListener
        {
            readonly TabLayout tabLayout;
            public TabLayoutOnPageChangeListener(TabLayout tabLayout) { this.tabLayout = tabLayout; }
            public virtual void OnPageScrollStateChanged(int state) { }
            public virtual void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels) { }
            public virtual void OnPageSelected(int position) => tabLayout.GetTabAt(position)?.Select();
        }
    }

    /// <summary>A tab declared in layout XML (android:text); its TabLayout turns it into a tab.</summary>
    public sealed class TabItem : Android.Views.View
    {
        public TabItem(Context context) : base(context) { }
        public TabItem(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            var text = (attrs as LayoutAttributes)?["text"];
            if (text != null) Text = Android.Content.Res.ResourceTable.Text(text);
        }

        public string Text { get; }
    }

    public class TextInputLayout : LinearLayout
    {
        public TextInputLayout(Context context) : base(context) { }
        public TextInputLayout(Context context, IAttributeSet attrs) : base(context, attrs) { Hint = ResourceText((attrs as LayoutAttributes)?["hint"]); }

        static string ResourceText(string value) => value == null ? null : Android.Content.Res.ResourceTable.Text(value);

        public string Hint { get; set; }
        public string Error { get; set; }
        public EditText EditText => children.OfType<EditText>().FirstOrDefault() ?? Descendants(this).OfType<EditText>().FirstOrDefault();
        public Typeface Typeface { get; set; }

        static IEnumerable<Android.Views.View> Descendants(ViewGroup g) => g.Children.SelectMany(c => new[] { c }.Concat(c is ViewGroup cg ? Descendants(cg) : Enumerable.Empty<Android.Views.View>()));
    }
}
