// Stand-in for the Android host's Mono.Android API: Android.App (Application, Activity, services, dialogs,
// notifications and the manifest attributes), written from the app's calls. Lifecycles are driven by
// AndroidHost on its UI thread; dialogs and notifications are recorded there.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public enum Result { Canceled = 0, Ok = -1, FirstUser = 1 }

    [Flags]
    public enum PopBackStackFlags { None = 0, Inclusive = 1 }

    public enum LaunchMode { Multiple = 0, SingleTop = 1, SingleTask = 2, SingleInstance = 3 }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public bool Exported { get; set; }
        public string Name { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public Android.Content.PM.ScreenOrientation ScreenOrientation { get; set; }
        public SoftInput WindowSoftInputMode { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly)]
    public sealed class ApplicationAttribute : Attribute
    {
        public bool SupportsRtl { get; set; }
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public string Name { get; set; }
        public bool Enabled { get; set; }
        public bool Exported { get; set; }
        public string Permission { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public int Priority { get; set; }
    }

    public class Application : ContextWrapper
    {
        public Application() { }
        public Application(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) { }

        /// <summary>The running application (set by AndroidHost.Start).</summary>
        public static Context Context { get; internal set; }
        public override Context ApplicationContext => this;

        public virtual void OnCreate() { }
        public virtual void OnLowMemory() { }
    }

    /// <summary>An activity: its lifecycle is run by AndroidHost; its content is a tree of views.</summary>
    public class Activity : ContextThemeWrapper
    {
        Intent intent;
        Window window;
        readonly FrameLayout content;
        Result resultCode = Result.Canceled;
        Intent resultData;
        Android.App.FragmentManager fragmentManager;

        public Activity()
        {
            content = new FrameLayout(this) { Id = Android.Resource.Id.Content };
            NoHistory = GetType().GetCustomAttributes(typeof(ActivityAttribute), true).OfType<ActivityAttribute>().Any(a => a.NoHistory);
        }

        protected Activity(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : this() { }

        /// <summary>The root of the activity's views (android.R.id.content).</summary>
        public FrameLayout ContentRoot => content;
        public bool IsFinishing { get; private set; }
        public bool IsDestroyed { get; private set; }
        public bool Started { get; private set; }
        public bool Resumed { get; private set; }
        internal bool NoHistory { get; set; }
        internal int RequestCode { get; set; } = -1;
        internal object ResultTarget { get; set; }

        public virtual Intent Intent { get => intent ?? new Intent(); set => intent = value; }
        public Window Window => window ??= new Window { DecorView = content };
        public virtual string Title { get; set; }
        public void SetTitle(int titleId) => Title = GetString(titleId);
        public Android.Content.PM.ScreenOrientation RequestedOrientation { get; set; }
        public LayoutInflater LayoutInflater => LayoutInflater.From(this);
        public View CurrentFocus => content.FindFocus();
        public Android.App.FragmentManager FragmentManager => fragmentManager ??= new Android.App.FragmentManager();
        public Activity Parent => null;
        public Application Application => AndroidHost.Application;

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnRestart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPostResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnNewIntent(Intent intent) { }
        protected virtual void OnSaveInstanceState(Bundle outState) { }
        protected virtual void OnActivityResult(int requestCode, [Android.Runtime.GeneratedEnum] Result resultCode, Intent data) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [Android.Runtime.GeneratedEnum] Android.Content.PM.Permission[] grantResults) { }
        public virtual void OnConfigurationChanged(Android.Content.Res.Configuration newConfig) { }
        public virtual bool OnKeyDown([Android.Runtime.GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            if (keyCode == Keycode.Back) { OnBackPressed(); return true; }
            return false;
        }
        public virtual bool DispatchTouchEvent(MotionEvent ev) => false;
        public virtual void OnBackPressed() => Finish();
        public virtual void OnAttachedToWindow() { }
        public virtual void OnLowMemory() { }

        internal virtual void DispatchCreate() => OnCreate(null);
        internal virtual void DispatchStart() { Started = true; OnStart(); }
        internal void DispatchRestart() { if (!Started) { OnRestart(); DispatchStart(); } }
        internal virtual void DispatchResume() { Resumed = true; OnResume(); OnPostResume(); }
        internal virtual void DispatchPause() { if (!Resumed) return; Resumed = false; OnPause(); }
        internal void DispatchStop() { if (!Started) return; Started = false; OnStop(); }
        internal void DispatchDestroy() { IsDestroyed = true; OnDestroy(); }

        internal virtual void DeliverResult() => SendResult(ResultTarget, RequestCode, resultCode, resultData);

        /// <summary>Hands a result to the activity (or fragment callback) that asked for it.</summary>
        internal static void SendResult(object target, int requestCode, Result resultCode, Intent data)
        {
            switch (target)
            {
                case Activity caller: caller.OnActivityResult(requestCode, resultCode, data); break;
                case Action<int, Result, Intent> callback: callback(requestCode, resultCode, data); break;
            }
        }

        public virtual void SetContentView(int layoutResID)
        {
            content.RemoveAllViews();
            LayoutInflater.Inflate(layoutResID, content, true);
        }

        public virtual void SetContentView(View view)
        {
            content.RemoveAllViews();
            (view.Parent as ViewGroup)?.RemoveView(view);
            content.AddView(view, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
        }

        /// <summary>
        /// The layout params are dropped here, and the view always gets match-parent params;
        /// Android applies the given params to the view.
        /// </summary>
        public virtual void SetContentView(View view, ViewGroup.LayoutParams @params) => SetContentView(view);

        public View FindViewById(int id) => content.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => content.FindViewById<T>(id);

        public void RunOnUiThread(Action action)
        {
            if (AndroidHost.IsUiThread) action();
            else AndroidHost.Post(action);
        }

        public void RunOnUiThread(Java.Lang.IRunnable action) => RunOnUiThread(action.Run);

        public override void StartActivity(Intent intent) => AndroidHost.Launch(intent, -1, null);
        public virtual void StartActivityForResult(Intent intent, int requestCode) => AndroidHost.Launch(intent, requestCode, requestCode >= 0 ? this : null);
        public void StartActivityForResult(Type activityType, int requestCode) => StartActivityForResult(new Intent(this, activityType), requestCode);

        public void SetResult(Result resultCode) { this.resultCode = resultCode; resultData = null; }
        public void SetResult(Result resultCode, Intent data) { this.resultCode = resultCode; resultData = data; }

        public virtual void Finish()
        {
            if (IsFinishing) return;
            IsFinishing = true;
            AndroidHost.FinishActivity(this);
        }

        public void FinishAffinity() { foreach (var a in AndroidHost.Activities) a.Finish(); }
        /// <summary>
        /// Every permission is reported as granted, posted to the UI thread without asking anyone;
        /// Android shows the system prompt and reports what the user chose.
        /// </summary>
        public void RequestPermissions(string[] permissions, int requestCode) =>
            AndroidHost.Post(() => OnRequestPermissionsResult(requestCode, permissions, permissions.Select(_ => Android.Content.PM.Permission.Granted).ToArray()));
        public bool ShouldShowRequestPermissionRationale(string permission) => false;
        public bool RequestWindowFeature(WindowFeatures featureId) => true;
        public void SetTheme(Java.Lang.Object theme) { }
        /// <summary>
        /// Always null here, whatever service type is asked for; Android returns the system service
        /// for that type.
        /// </summary>
        public Java.Lang.Object GetSystemService(Type type) => null;
    }

    /// <summary>The legacy (non-support) fragment manager: the app adds no fragments to it, so its back stack is empty.</summary>
    public class FragmentManager : Java.Lang.Object
    {
        public int BackStackEntryCount => 0;
        public void PopBackStack() { }
        public bool PopBackStackImmediate() => false;
        public bool PopBackStackImmediate(string name, PopBackStackFlags flags) => false;
        public void PopBackStack(string name, PopBackStackFlags flags) { }
    }

    public class Fragment : Java.Lang.Object
    {
        public Activity Activity { get; internal set; }
        public Context Context => Activity;
        public FragmentManager FragmentManager => Activity?.FragmentManager;
        public string GetString(int resId) => Application.Context.GetString(resId);
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }
        public virtual void OnPause() { }
        public virtual void OnResume() { }
    }

    /// <summary>A legacy fragment shown as a dialog: Show opens its OnCreateDialog over the current activity.</summary>
    public class DialogFragment : Fragment
    {
        public Dialog Dialog { get; private set; }
        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(Activity);

        /// <summary>
        /// The manager and tag are ignored and no fragment transaction happens, so the fragment
        /// never joins a back stack; Android adds it through the manager under that tag. Activity
        /// is always the host's current activity at the time of the call.
        /// </summary>
        public void Show(FragmentManager manager, string tag)
        {
            Activity = AndroidHost.CurrentActivity;
            Dialog = OnCreateDialog(null);
            Dialog.Show();
        }

        public void Dismiss() => Dialog?.Dismiss();
    }

    public abstract class Service : ContextWrapper
    {
        protected Service() { }
        protected Service(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) { }
        public virtual void OnCreate() { }
        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) => StartCommandResult.Sticky;
        public virtual void OnDestroy() { }
        public Application Application => AndroidHost.Application;

        /// <summary>
        /// OnCreate runs on every start and the start id is always 1; Android creates a service
        /// once, calls onStartCommand again on later starts, and counts the start ids up.
        /// </summary>
        internal virtual void Start(Intent intent)
        {
            OnCreate();
            OnStartCommand(intent, 0, 1);
        }
    }

    public enum StartCommandResult { StickyCompatibility = 0, Sticky = 1, NotSticky = 2, RedeliverIntent = 3 }

    [Flags]
    public enum StartCommandFlags { Redelivery = 1, Retry = 2 }

    /// <summary>Handles each started intent on a worker thread, as Android does.</summary>
    public abstract class IntentService : Service
    {
        protected IntentService() { }
        protected IntentService(string name) { }
        protected IntentService(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) { }
        protected abstract void OnHandleIntent(Intent intent);

        /// <summary>
        /// Each intent goes to its own thread-pool item, so two started intents can run at once,
        /// and OnCreate runs again for each; Android handles them one at a time on a single worker
        /// thread and then stops the service. An exception goes to AndroidHost.ReportError here
        /// rather than crashing the process.
        /// </summary>
        internal override void Start(Intent intent)
        {
            OnCreate();
            System.Threading.ThreadPool.QueueUserWorkItem(_ =>
            {
                try { OnHandleIntent(intent); }
                catch (Exception e) { AndroidHost.ReportError(e); }
            });
        }
    }

    // ----- dialogs -----

    /// <summary>A dialog: Show records it in AndroidHost.Dialogs until it is dismissed.</summary>
    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        FrameLayout content;
        Window window;

        public Dialog(Context context) { Context = context; }
        public Dialog(Context context, int themeResId) : this(context) { }
        protected Dialog(Context context, bool cancelable, IDialogInterfaceOnCancelListener cancelListener) : this(context) { Cancelable = cancelable; }

        public Context Context { get; }
        public Activity OwnerActivity => Context as Activity ?? AndroidHost.CurrentActivity;
        public string Title { get; set; }
        public bool Cancelable { get; private set; } = true;
        public bool IsShowing { get; private set; }
        public Window Window => window ??= new Window { DecorView = ContentView };
        public LayoutInflater LayoutInflater => LayoutInflater.From(Context);

        /// <summary>The dialog's own views (SetContentView, or the view an alert dialog was given).</summary>
        public virtual ViewGroup ContentView => content ??= new FrameLayout(Context) { Id = Android.Resource.Id.Content };

        public event EventHandler DismissEvent;
        public event EventHandler CancelEvent;
        public event EventHandler ShowEvent;
        public event EventHandler<DialogKeyEventArgs> KeyPress;
        IDialogInterfaceOnDismissListener dismissListener;
        IDialogInterfaceOnCancelListener cancelListener;

        public void SetTitle(string title) => Title = title;
        public void SetTitle(int titleId) => Title = Context.GetString(titleId);
        public void SetTitle(Java.Lang.ICharSequence title) => Title = title?.ToString();
        public void SetCancelable(bool flag) => Cancelable = flag;
        public bool RequestWindowFeature(int featureId) => true;
        public bool RequestWindowFeature(WindowFeatures featureId) => true;
        public void SetOnDismissListener(IDialogInterfaceOnDismissListener listener) => dismissListener = listener;
        public void SetOnCancelListener(IDialogInterfaceOnCancelListener listener) => cancelListener = listener;
        /// <summary>
        /// The key listener is dropped here, so it never receives key events.
        /// </summary>
        public void SetOnKeyListener(IDialogInterfaceOnKeyListener listener) { }

        public void SetContentView(int layoutResID)
        {
            ContentView.RemoveAllViews();
            LayoutInflater.Inflate(layoutResID, ContentView, true);
        }

        public void SetContentView(View view)
        {
            ContentView.RemoveAllViews();
            (view.Parent as ViewGroup)?.RemoveView(view);
            ContentView.AddView(view);
        }

        public void SetContentView(View view, ViewGroup.LayoutParams @params) => SetContentView(view);
        public View FindViewById(int id) => ContentView.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => ContentView.FindViewById<T>(id);

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnStop() { }
        bool created;

        public virtual void Show()
        {
            if (!created) { created = true; OnCreate(null); }
            IsShowing = true;
            AndroidHost.AddDialog(this);
            OnStart();
            ShowEvent?.Invoke(this, EventArgs.Empty);
        }

        public virtual void Dismiss()
        {
            if (!IsShowing) return;
            IsShowing = false;
            AndroidHost.RemoveDialog(this);
            OnStop();
            DismissEvent?.Invoke(this, EventArgs.Empty);
            dismissListener?.OnDismiss(this);
        }

        public virtual void Cancel()
        {
            CancelEvent?.Invoke(this, EventArgs.Empty);
            cancelListener?.OnCancel(this);
            Dismiss();
        }

        /// <summary>
        /// Hide dismisses the dialog here, which removes it from the host's dialog list and fires
        /// the dismiss event and listener; Android only hides the window and keeps the dialog for a
        /// later Show.
        /// </summary>
        public void Hide() => Dismiss();

        /// <summary>Presses a button or list item by its text; false when the dialog has none.</summary>
        internal virtual bool PressButton(string text) => false;

        public class DialogKeyEventArgs : EventArgs
        {
            public bool Handled { get; set; }
            public Keycode KeyCode { get; set; }
            public KeyEvent Event { get; set; }
        }
    }

    public enum DialogButtonType { Positive = -1, Negative = -2, Neutral = -3 }

    /// <summary>A dialog with a title, message, up to three buttons and/or a list of items or a custom view.</summary>
    public class AlertDialog : Dialog
    {
        internal readonly Dictionary<DialogButtonType, (string text, EventHandler<DialogClickEventArgs> handler)> buttons =
            new Dictionary<DialogButtonType, (string, EventHandler<DialogClickEventArgs>)>();
        internal string[] items;
        internal EventHandler<DialogClickEventArgs> itemHandler;
        internal bool[] checkedItems;
        internal EventHandler<DialogMultiChoiceClickEventArgs> multiHandler;
        View customView;

        protected internal AlertDialog(Context context) : base(context) { }
        protected AlertDialog(Context context, int themeResId) : base(context) { }

        public string Message { get; set; }
        public IReadOnlyList<string> Items => items;
        /// <summary>The buttons' texts: positive, negative, neutral (those set).</summary>
        public IEnumerable<string> ButtonTexts => new[] { DialogButtonType.Positive, DialogButtonType.Negative, DialogButtonType.Neutral }
            .Where(buttons.ContainsKey).Select(b => buttons[b].text);

        public void SetMessage(string message) => Message = message;
        public void SetMessage(Java.Lang.ICharSequence message) => Message = message?.ToString();
        public void SetView(View view) { customView = view; SetContentView(view); }
        public void SetIcon(int iconId) { }
        public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler) => buttons[(DialogButtonType)whichButton] = (text, handler);
        public void SetButton(string text, EventHandler<DialogClickEventArgs> handler) => buttons[DialogButtonType.Positive] = (text, handler);
        public void SetButton2(string text, EventHandler<DialogClickEventArgs> handler) => buttons[DialogButtonType.Negative] = (text, handler);
        public void SetButton3(string text, EventHandler<DialogClickEventArgs> handler) => buttons[DialogButtonType.Neutral] = (text, handler);
        public void SetButton(int whichButton, string text, IDialogInterfaceOnClickListener listener) => SetButton(whichButton, text, (s, e) => listener?.OnClick(this, e.Which));
        /// <summary>
        /// Always null here, even when items are set; Android returns the dialog's list view when
        /// the dialog shows a list.
        /// </summary>
        public ListView ListView => null;

        internal override bool PressButton(string text)
        {
            foreach (var kv in buttons)
                if (string.Equals(kv.Value.text, text, StringComparison.OrdinalIgnoreCase))
                {
                    kv.Value.handler?.Invoke(this, new DialogClickEventArgs((int)kv.Key));
                    Dismiss();
                    return true;
                }
            int index = items == null ? -1 : Array.FindIndex(items, i => string.Equals(i, text, StringComparison.OrdinalIgnoreCase));
            if (index < 0) return false;
            if (checkedItems != null)
            {
                checkedItems[index] = !checkedItems[index];
                multiHandler?.Invoke(this, new DialogMultiChoiceClickEventArgs(index, checkedItems[index]));
                return true;
            }
            itemHandler?.Invoke(this, new DialogClickEventArgs(index));
            Dismiss();
            return true;
        }

        public class Builder : Java.Lang.Object
        {
            readonly AlertDialog dialog;
            public Builder(Context context) { dialog = new AlertDialog(context); }
            public Builder(Context context, int themeResId) : this(context) { }
            public Context Context => dialog.Context;

            public Builder SetTitle(string title) { dialog.Title = title; return this; }
            public Builder SetTitle(int titleId) { dialog.Title = Context.GetString(titleId); return this; }
            public Builder SetTitle(Java.Lang.ICharSequence title) { dialog.Title = title?.ToString(); return this; }
            public Builder SetMessage(string message) { dialog.Message = message; return this; }
            public Builder SetMessage(int messageId) { dialog.Message = Context.GetString(messageId); return this; }
            public Builder SetMessage(Java.Lang.ICharSequence message) { dialog.Message = message?.ToString(); return this; }
            public Builder SetIcon(int iconId) => this;
            public Builder SetIcon(Android.Graphics.Drawables.Drawable icon) => this;
            public Builder SetView(View view) { dialog.SetView(view); return this; }
            public Builder SetView(int layoutResId) { dialog.SetContentView(layoutResId); return this; }
            public Builder SetCancelable(bool cancelable) { dialog.SetCancelable(cancelable); return this; }
            public Builder SetOnCancelListener(IDialogInterfaceOnCancelListener listener) { dialog.SetOnCancelListener(listener); return this; }
            public Builder SetOnDismissListener(IDialogInterfaceOnDismissListener listener) { dialog.SetOnDismissListener(listener); return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Positive, text, handler);
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Negative, text, handler);
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Neutral, text, handler);
            public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Positive, Context.GetString(textId), handler);
            public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Negative, Context.GetString(textId), handler);
            public Builder SetPositiveButton(string text, IDialogInterfaceOnClickListener listener) => Button(DialogButtonType.Positive, text, Listen(listener));
            public Builder SetNegativeButton(string text, IDialogInterfaceOnClickListener listener) => Button(DialogButtonType.Negative, text, Listen(listener));
            public Builder SetNeutralButton(string text, IDialogInterfaceOnClickListener listener) => Button(DialogButtonType.Neutral, text, Listen(listener));
            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler) { dialog.items = items; dialog.itemHandler = handler; return this; }
            public Builder SetItems(Java.Lang.ICharSequence[] items, EventHandler<DialogClickEventArgs> handler) => SetItems(items.Select(i => i.ToString()).ToArray(), handler);
            public Builder SetItems(int itemsId, EventHandler<DialogClickEventArgs> handler) => SetItems(Context.Resources.GetStringArray(itemsId), handler);
            public Builder SetItems(string[] items, IDialogInterfaceOnClickListener listener) => SetItems(items, Listen(listener));
            public Builder SetMultiChoiceItems(string[] items, bool[] checkedItems, EventHandler<DialogMultiChoiceClickEventArgs> handler)
            {
                dialog.items = items;
                dialog.checkedItems = checkedItems ?? new bool[items.Length];
                dialog.multiHandler = handler;
                return this;
            }
            public Builder SetMultiChoiceItems(string[] items, bool[] checkedItems, IDialogInterfaceOnMultiChoiceClickListener listener) =>
                SetMultiChoiceItems(items, checkedItems, (s, e) => listener?.OnClick(dialog, e.Which, e.IsChecked));
            /// <summary>
            /// Each adapter item's ToString becomes a plain item text, and the adapter's own views
            /// are never built; Android shows the views the adapter creates.
            /// </summary>
            public Builder SetAdapter(IListAdapter adapter, EventHandler<DialogClickEventArgs> handler)
            {
                var texts = Enumerable.Range(0, adapter.Count).Select(i => adapter.GetItem(i)?.ToString()).ToArray();
                return SetItems(texts, handler);
            }

            Builder Button(DialogButtonType which, string text, EventHandler<DialogClickEventArgs> handler) { dialog.buttons[which] = (text, handler); return this; }
            EventHandler<DialogClickEventArgs> Listen(IDialogInterfaceOnClickListener listener) => (s, e) => listener?.OnClick(dialog, e.Which);

            /// <summary>
            /// Create returns the same dialog every time, so a builder used twice gives one shared
            /// dialog; Android builds a new dialog on each call.
            /// </summary>
            public AlertDialog Create() => dialog;
            public AlertDialog Show() { dialog.Show(); return dialog; }
        }
    }

    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context) { }
        public ProgressDialog(Context context, int theme) : base(context) { }
        public bool Indeterminate { get; set; } = true;
        public int Progress { get; set; }
        public int Max { get; set; } = 100;
        public static ProgressDialog Show(Context context, string title, string message) => Show(context, title, message, true);
        public static ProgressDialog Show(Context context, string title, string message, bool indeterminate) => Show(context, title, message, indeterminate, false);
        public static ProgressDialog Show(Context context, string title, string message, bool indeterminate, bool cancelable)
        {
            var dialog = new ProgressDialog(context) { Title = title, Message = message, Indeterminate = indeterminate };
            dialog.SetCancelable(cancelable);
            dialog.Show();
            return dialog;
        }
    }

    /// <summary>A date picker dialog: the chosen date is DatePicker.DateTime; its "OK" button reports it.</summary>
    public class DatePickerDialog : AlertDialog
    {
        public DatePickerDialog(Context context, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth) : base(context)
        {
            DatePicker = new DatePicker(context);
            DatePicker.UpdateDate(year, monthOfYear, dayOfMonth);
            // The button texts are the fixed English "OK" and "Cancel" here; Android takes them
            // from the system's localized strings.
            buttons[DialogButtonType.Positive] = ("OK", (s, e) => callBack?.Invoke(this, new DateSetEventArgs(DatePicker.Year, DatePicker.Month, DatePicker.DayOfMonth)));
            buttons[DialogButtonType.Negative] = ("Cancel", null);
        }

        public DatePickerDialog(Context context, int theme, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth)
            : this(context, callBack, year, monthOfYear, dayOfMonth) { }

        public DatePicker DatePicker { get; }
        public void UpdateDate(int year, int month, int dayOfMonth) => DatePicker.UpdateDate(year, month, dayOfMonth);

        public class DateSetEventArgs : EventArgs
        {
            public DateSetEventArgs(int year, int monthOfYear, int dayOfMonth) { Year = year; MonthOfYear = monthOfYear; DayOfMonth = dayOfMonth; }
            public int Year { get; }
            public int MonthOfYear { get; }
            public int DayOfMonth { get; }
            public DateTime Date => new DateTime(Year, MonthOfYear + 1, DayOfMonth);
        }
    }

    public class TimePickerDialog : AlertDialog
    {
        /// <summary>
        /// is24HourView is ignored, and no picker view is built, so the hour and minute change only
        /// through the properties.
        /// </summary>
        public TimePickerDialog(Context context, EventHandler<TimeSetEventArgs> callBack, int hourOfDay, int minute, bool is24HourView) : base(context)
        {
            Hour = hourOfDay;
            Minute = minute;
            buttons[DialogButtonType.Positive] = ("OK", (s, e) => callBack?.Invoke(this, new TimeSetEventArgs(Hour, Minute)));
            buttons[DialogButtonType.Negative] = ("Cancel", null);
        }

        public int Hour { get; set; }
        public int Minute { get; set; }

        public class TimeSetEventArgs : EventArgs
        {
            public TimeSetEventArgs(int hourOfDay, int minute) { HourOfDay = hourOfDay; Minute = minute; }
            public int HourOfDay { get; }
            public int Minute { get; }
        }
    }

    // ----- notifications -----

    [Flags]
    public enum NotificationDefaults { Sound = 1, Vibrate = 2, Lights = 4, All = -1 }
    public enum NotificationImportance { None = 0, Min = 1, Low = 2, Default = 3, High = 4, Max = 5 }

    [Flags]
    public enum PendingIntentFlags { OneShot = 1073741824, NoCreate = 536870912, CancelCurrent = 268435456, UpdateCurrent = 134217728, Immutable = 67108864 }

    public class Notification : Java.Lang.Object
    {
        public string Title { get; internal set; }
        public string Text { get; internal set; }
        public PendingIntent ContentIntent { get; internal set; }
        public int Id { get; internal set; }
        public string Tag { get; internal set; }

        public class Style : Java.Lang.Object { }

        public class BigTextStyle : Style
        {
            public string Text { get; private set; }
            public BigTextStyle BigText(string text) { Text = text; return this; }
            public BigTextStyle SetBigContentTitle(string title) => this;
        }

        public class Builder : Java.Lang.Object
        {
            readonly Notification n = new Notification();
            public Builder(Context context) { }
            public Builder(Context context, string channelId) { }
            public Builder SetContentTitle(string title) { n.Title = title; return this; }
            public Builder SetContentText(string text) { n.Text = text; return this; }
            public Builder SetContentIntent(PendingIntent intent) { n.ContentIntent = intent; return this; }
            public Builder SetSmallIcon(int icon) => this;
            public Builder SetLargeIcon(Android.Graphics.Bitmap icon) => this;
            public Builder SetAutoCancel(bool autoCancel) => this;
            public Builder SetNumber(int number) => this;
            public Builder SetStyle(Style style) => this;
            public Builder SetDefaults(NotificationDefaults defaults) => this;
            public Builder SetDefaults(int defaults) => this;
            public Builder SetPriority(int priority) => this;
            public Builder SetChannelId(string channelId) => this;
            public Builder SetSound(Android.Net.Uri sound) => this;
            public Builder SetVibrate(long[] pattern) => this;
            public Builder SetWhen(long when) => this;
            public Builder SetColor(int argb) => this;
            /// <summary>
            /// Build returns the same instance on every call, so later setter calls also change a
            /// notification that has already been built; Android returns a new notification each
            /// time. Only the title, text and content intent are kept, and every other setter is
            /// ignored.
            /// </summary>
            public Notification Build() => n;
        }
    }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance) { Id = id; Name = name; }
        public NotificationChannel(string id, Java.Lang.ICharSequence name, NotificationImportance importance) : this(id, name?.ToString(), importance) { }
        public string Id { get; }
        public string Name { get; }
        public string Description { get; set; }
        public void SetSound(Android.Net.Uri sound, Java.Lang.Object audioAttributes) { }
    }

    /// <summary>Posted notifications are recorded in AndroidHost.Notifications.</summary>
    public class NotificationManager : Java.Lang.Object
    {
        internal static readonly NotificationManager Instance = new NotificationManager();
        public static NotificationManager FromContext(Context context) => Instance;

        public void Notify(int id, Notification notification) => Notify(null, id, notification);

        public void Notify(string tag, int id, Notification notification)
        {
            notification.Id = id;
            notification.Tag = tag;
            lock (AndroidHost.Notifications)
            {
                AndroidHost.Notifications.RemoveAll(n => n.Id == id && n.Tag == tag);
                AndroidHost.Notifications.Add(notification);
                AndroidHost.PostedNotifications.Add(notification);
            }
        }

        /// <summary>
        /// Every notification with this id is removed here, whatever its tag; Android's cancel by
        /// id alone removes only the one posted with a null tag.
        /// </summary>
        public void Cancel(int id) { lock (AndroidHost.Notifications) AndroidHost.Notifications.RemoveAll(n => n.Id == id); }
        /// <summary>
        /// Channels are not recorded, so the channel id given to a builder is never checked.
        /// </summary>
        public void CreateNotificationChannel(NotificationChannel channel) { }
    }

    /// <summary>An intent to run later (when a notification is tapped): Send starts it.</summary>
    public class PendingIntent : Java.Lang.Object
    {
        enum Kind { Activity, Service, Broadcast }
        readonly Kind kind;
        PendingIntent(Intent intent, Kind kind) { Intent = intent; this.kind = kind; }

        public Intent Intent { get; }
        /// <summary>
        /// The request code and flags are ignored and every call makes a new pending intent;
        /// Android returns or updates an existing one when the request code and intent match.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(intent, Kind.Activity);
        public static PendingIntent GetService(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(intent, Kind.Service);

        public void Send()
        {
            var context = Application.Context;
            switch (kind)
            {
                case Kind.Activity: context.StartActivity(Intent); break;
                case Kind.Service: context.StartService(Intent); break;
                default: context.SendBroadcast(Intent); break;
            }
        }
    }
}
