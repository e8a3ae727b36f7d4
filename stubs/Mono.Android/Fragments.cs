// Stand-in for the Android host's Mono.Android API: the support library's fragments (Android.Support.V4.App:
// Fragment, FragmentActivity, FragmentManager, FragmentTransaction, DialogFragment and the fragment pager
// adapters), written from the app's calls. Transactions run on the UI thread (those still pending when the
// activity starts run then, before its OnResume): a fragment is taken through its lifecycle up to the state
// of its activity and its view is put into its container view.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.Support.V4.App
{
    using View = Android.Views.View;

    public class Fragment : Java.Lang.Object
    {
        internal const int Initial = 0, Created = 1, ViewCreated = 2, Started = 3, Resumed = 4;
        internal int state;
        FragmentManager childManager;

        public Fragment() { }
        protected Fragment(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) { }

        public FragmentActivity Activity { get; internal set; }
        public Context Context => Activity;
        public View View { get; internal set; }
        public Bundle Arguments { get; set; }
        public string Tag { get; internal set; }
        public int Id { get; internal set; }
        public FragmentManager FragmentManager { get; internal set; }
        public FragmentManager ChildFragmentManager => childManager ??= new FragmentManager(Activity, this);
        public bool IsAdded { get; internal set; }
        public bool IsHidden { get; internal set; }
        public bool IsDetached { get; internal set; }
        public bool IsRemoving { get; internal set; }
        /// <summary>
        /// Always false, unlike the support library, which reports true once the host's state has
        /// been saved.
        /// </summary>
        public bool IsStateSaved => false;
        public bool RetainInstance { get; set; }
        public Android.Content.Res.Resources Resources => Android.Content.Res.Resources.Instance;
        public LayoutInflater LayoutInflater => LayoutInflater.From(Activity);

        public string GetString(int resId) => Resources.GetString(resId);
        public string GetString(int resId, params Java.Lang.Object[] formatArgs) => Resources.GetString(resId, formatArgs);

        public void StartActivity(Intent intent) => Activity.StartActivity(intent);
        public void StartActivityForResult(Intent intent, int requestCode) =>
            AndroidHost.Launch(intent, requestCode, new Action<int, Result, Intent>((code, result, data) => OnActivityResult(code, (int)result, data)));
        /// <summary>
        /// Reports every permission as granted on a later UI-thread turn without prompting, unlike
        /// Android, which asks the user and can deny.
        /// </summary>
        public void RequestPermissions(string[] permissions, int requestCode) =>
            AndroidHost.Post(() => OnRequestPermissionsResult(requestCode, permissions, permissions.Select(_ => Android.Content.PM.Permission.Granted).ToArray()));

        public virtual void OnAttach(Context context) { }
        public virtual void OnAttach(Android.App.Activity activity) { }
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }
        public virtual void OnActivityCreated(Bundle savedInstanceState) { }
        public virtual void OnViewStateRestored(Bundle savedInstanceState) { }
        public virtual void OnStart() { }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnStop() { }
        public virtual void OnDestroyView() { }
        public virtual void OnDestroy() { }
        public virtual void OnDetach() { }
        public virtual void OnHiddenChanged(bool hidden) { }
        public virtual void OnSaveInstanceState(Bundle outState) { }
        public virtual void OnActivityResult(int requestCode, int resultCode, Intent data) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [Android.Runtime.GeneratedEnum] Android.Content.PM.Permission[] grantResults) { }
        public virtual void OnConfigurationChanged(Android.Content.Res.Configuration newConfig) { }
        public virtual void OnLowMemory() { }

        /// <summary>Runs the lifecycle callbacks between the fragment's state and the target state.</summary>
        internal void MoveTo(int target, ViewGroup container)
        {
            while (state < target)
            {
                switch (state)
                {
                    case Initial:
                        // Calls both OnAttach overloads directly. In the support library the
                        // default OnAttach(Context) calls OnAttach(Activity), so an override of
                        // the first that skips base stops the second there, but not here.
                        OnAttach((Context)Activity);
                        OnAttach((Android.App.Activity)Activity);
                        // Saved state is always null here, unlike the support library, which
                        // passes the saved bundle when a fragment is recreated.
                        OnCreate(null);
                        break;
                    case Created:
                        CreateView(container);
                        OnActivityCreated(null);
                        OnViewStateRestored(null);
                        break;
                    case ViewCreated:
                        OnStart();
                        break;
                    case Started:
                        OnResume();
                        break;
                }
                state++;
                childManager?.MoveAll(state);
            }
            while (state > target)
            {
                childManager?.MoveAll(state - 1);
                switch (state)
                {
                    case Resumed: OnPause(); break;
                    case Started: OnStop(); break;
                    case ViewCreated:
                        OnDestroyView();
                        (View?.Parent as ViewGroup)?.RemoveView(View);
                        View = null;
                        break;
                    case Created:
                        OnDestroy();
                        OnDetach();
                        break;
                }
                state--;
            }
        }

        protected virtual void CreateView(ViewGroup container)
        {
            var view = OnCreateView(LayoutInflater.From(Activity), container, null);
            View = view;
            if (view != null)
            {
                if (container != null)
                {
                    (view.Parent as ViewGroup)?.RemoveView(view);
                    if (IsHidden) view.Visibility = ViewStates.Gone;
                    container.AddView(view);
                }
                OnViewCreated(view, null);
            }
        }
    }

    public class FragmentActivity : Android.App.Activity
    {
        FragmentManager supportManager;
        public FragmentActivity() { }
        protected FragmentActivity(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public FragmentManager SupportFragmentManager => supportManager ??= new FragmentManager(this, null);
        public virtual void OnAttachFragment(Fragment fragment) { }

        /// <summary>Back pops the fragment back stack first, as FragmentActivity does.</summary>
        public override void OnBackPressed()
        {
            if (!SupportFragmentManager.PopBackStackImmediate()) Finish();
        }

        internal int FragmentTarget => IsDestroyed ? Fragment.Initial : Resumed ? Fragment.Resumed : Started ? Fragment.Started : Fragment.ViewCreated;

        /// <summary>As FragmentActivity.onStart: transactions still pending run now, so fragments are in place before OnResume.</summary>
        internal override void DispatchStart()
        {
            base.DispatchStart();
            supportManager?.ExecutePendingTransactions();
            supportManager?.MoveAll(FragmentTarget);
        }

        internal override void DispatchResume()
        {
            base.DispatchResume();
            supportManager?.MoveAll(FragmentTarget);
        }

        internal override void DispatchPause()
        {
            supportManager?.MoveAll(Fragment.Started);
            base.DispatchPause();
        }

        protected override void OnStop() { supportManager?.MoveAll(Fragment.ViewCreated); base.OnStop(); }
        protected override void OnDestroy() { supportManager?.MoveAll(Fragment.Initial); base.OnDestroy(); }
    }

    public class FragmentManager : Java.Lang.Object
    {
        readonly FragmentActivity activity;
        internal readonly Fragment parentFragment;
        readonly List<Fragment> added = new List<Fragment>();
        readonly List<(string name, List<Op> undo)> backStack = new List<(string, List<Op>)>();

        internal FragmentManager(FragmentActivity activity, Fragment parent) { this.activity = activity; parentFragment = parent; }

        public IList<Fragment> Fragments => added.ToList();
        public const int PopBackStackInclusive = 1;
        public int BackStackEntryCount => backStack.Count;
        public bool IsDestroyed => activity.IsDestroyed;
        /// <summary>
        /// Always false, unlike the support library, which reports true after the host saves its
        /// state.
        /// </summary>
        public bool IsStateSaved => false;
        public event EventHandler BackStackChanged;

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);
        public Fragment FindFragmentByTag(string tag) => added.LastOrDefault(f => f.Tag == tag);
        public bool ExecutePendingTransactions()
        {
            bool any = pending.Count > 0;
            while (pending.Count > 0)
            {
                var transaction = pending[0];
                pending.RemoveAt(0);
                Execute(transaction);
            }
            return any;
        }

        public void PopBackStack() => AndroidHost.Post(() => PopBackStackImmediate());
        public void PopBackStack(string name, int flags) => AndroidHost.Post(() => PopBackStackImmediate(name, flags));
        public void PopBackStack(string name, PopBackStackFlags flags) => PopBackStack(name, (int)flags);
        public void PopBackStack(int id, int flags) => AndroidHost.Post(() => { while (backStack.Count > id + ((flags & 1) != 0 ? 0 : 1) && PopBackStackImmediate()) { } });

        public bool PopBackStackImmediate()
        {
            ExecutePendingTransactions();
            if (backStack.Count == 0) return false;
            var entry = backStack[^1];
            backStack.RemoveAt(backStack.Count - 1);
            for (int i = entry.undo.Count - 1; i >= 0; i--) Apply(entry.undo[i], false, false);
            NotifyBackStack();
            return true;
        }

        public bool PopBackStackImmediate(string name, int flags)
        {
            ExecutePendingTransactions();
            if (name == null)
            {
                if (backStack.Count == 0) return false;
                if ((flags & 1) != 0) { while (backStack.Count > 0) PopBackStackImmediate(); return true; }
                return PopBackStackImmediate();
            }
            int index = backStack.FindLastIndex(e => e.name == name);
            if (index < 0) return false;
            int keep = (flags & 1) != 0 ? index : index + 1;
            while (backStack.Count > keep) PopBackStackImmediate();
            return true;
        }

        public bool PopBackStackImmediate(string name, PopBackStackFlags flags) => PopBackStackImmediate(name, (int)flags);

        void NotifyBackStack()
        {
            BackStackChanged?.Invoke(this, EventArgs.Empty);
        }

        internal enum OpKind { Add, Remove, Hide, Show, Detach, Attach }
        internal class Op
        {
            public OpKind Kind;
            public int ContainerId;
            public Fragment Fragment;
            public string Tag;
        }

        readonly List<FragmentTransaction> pending = new List<FragmentTransaction>();

        internal int Commit(FragmentTransaction transaction)
        {
            pending.Add(transaction);
            AndroidHost.Post(() => { if (pending.Remove(transaction)) Execute(transaction); });
            // Returns the back stack count whether or not the transaction goes on the back stack,
            // unlike the support library, which returns a negative number for a transaction not
            // added to it.
            return backStack.Count;
        }

        internal void CommitNow(FragmentTransaction transaction) => Execute(transaction);

        void Execute(FragmentTransaction transaction)
        {
            var undo = new List<Op>();
            foreach (var op in transaction.ops)
            {
                if (op.Kind == OpKind.Remove && op.ContainerId != 0 && op.Fragment == null)
                {
                    // Replace: remove whatever the container holds, then add.
                    foreach (var f in added.Where(f => f.Id == op.ContainerId).ToList())
                    {
                        var remove = new Op { Kind = OpKind.Remove, Fragment = f, ContainerId = f.Id, Tag = f.Tag };
                        Apply(remove, true, transaction.addToBackStack);
                        undo.Add(remove);
                    }
                    continue;
                }
                Apply(op, true, transaction.addToBackStack);
                undo.Add(op);
            }
            if (transaction.addToBackStack)
            {
                backStack.Add((transaction.backStackName, undo));
                NotifyBackStack();
            }
        }

        /// <summary>Applies an operation, or (forward = false) takes it back when the back stack is popped.</summary>
        void Apply(Op op, bool forward, bool keep)
        {
            var f = op.Fragment;
            var kind = forward ? op.Kind : op.Kind switch
            {
                OpKind.Add => OpKind.Remove, OpKind.Remove => OpKind.Add, OpKind.Hide => OpKind.Show,
                OpKind.Show => OpKind.Hide, OpKind.Detach => OpKind.Attach, _ => OpKind.Detach,
            };
            switch (kind)
            {
                case OpKind.Add: AddNow(f, op.ContainerId, op.Tag); break;
                case OpKind.Remove:
                    f.IsRemoving = true;
                    added.Remove(f);
                    f.IsAdded = false;
                    f.MoveTo(keep ? Fragment.Created : Fragment.Initial, null);
                    f.IsRemoving = false;
                    break;
                case OpKind.Hide:
                    f.IsHidden = true;
                    if (f.View != null) f.View.Visibility = ViewStates.Gone;
                    f.OnHiddenChanged(true);
                    break;
                case OpKind.Show:
                    f.IsHidden = false;
                    if (f.View != null) f.View.Visibility = ViewStates.Visible;
                    f.OnHiddenChanged(false);
                    break;
                case OpKind.Detach:
                    f.IsDetached = true;
                    f.MoveTo(Math.Min(f.state, Fragment.Created), null);
                    break;
                case OpKind.Attach:
                    f.IsDetached = false;
                    f.MoveTo(Target, Container(f.Id));
                    break;
            }
        }

        int Target => parentFragment != null ? Math.Min(parentFragment.state, activity.FragmentTarget) : activity.FragmentTarget;

        ViewGroup Container(int id)
        {
            if (id == 0) return null;
            var view = parentFragment != null ? parentFragment.View?.FindViewById(id) : activity.FindViewById(id);
            return view as ViewGroup ?? throw new InvalidOperationException("No view found for id 0x" + id.ToString("x") + " for fragment");
        }

        internal void AddNow(Fragment f, int containerId, string tag)
        {
            f.Activity = activity;
            f.FragmentManager = this;
            f.Id = containerId;
            f.Tag = tag ?? f.Tag;
            if (!added.Contains(f)) added.Add(f);
            f.IsAdded = true;
            f.IsDetached = false;
            activity.OnAttachFragment(f);
            f.MoveTo(Target, Container(containerId));
        }

        internal void AddNow(Fragment f, ViewGroup container, string tag) => AddNow(f, container.Id, tag);

        internal void MoveAll(int target)
        {
            foreach (var f in added.ToList())
                if (!f.IsDetached) f.MoveTo(target, f.View == null ? ContainerOrNull(f.Id) : null);
        }

        ViewGroup ContainerOrNull(int id)
        {
            if (id == 0) return null;
            return (parentFragment != null ? parentFragment.View?.FindViewById(id) : activity.FindViewById(id)) as ViewGroup;
        }

    }

    public class FragmentTransaction : Java.Lang.Object
    {
        readonly FragmentManager manager;
        internal readonly List<FragmentManager.Op> ops = new List<FragmentManager.Op>();
        internal bool addToBackStack;
        internal string backStackName;

        internal FragmentTransaction(FragmentManager manager) { this.manager = manager; }

        FragmentTransaction Op(FragmentManager.OpKind kind, int containerId, Fragment fragment, string tag)
        {
            ops.Add(new FragmentManager.Op { Kind = kind, ContainerId = containerId, Fragment = fragment, Tag = tag });
            return this;
        }

        public FragmentTransaction Add(int containerViewId, Fragment fragment) => Op(FragmentManager.OpKind.Add, containerViewId, fragment, null);
        public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag) => Op(FragmentManager.OpKind.Add, containerViewId, fragment, tag);
        public FragmentTransaction Add(Fragment fragment, string tag) => Op(FragmentManager.OpKind.Add, 0, fragment, tag);
        public FragmentTransaction Replace(int containerViewId, Fragment fragment) => Replace(containerViewId, fragment, null);
        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag) =>
            Op(FragmentManager.OpKind.Remove, containerViewId, null, null).Op(FragmentManager.OpKind.Add, containerViewId, fragment, tag);
        public FragmentTransaction Remove(Fragment fragment) => fragment == null ? this : Op(FragmentManager.OpKind.Remove, fragment.Id, fragment, fragment.Tag);
        public FragmentTransaction Hide(Fragment fragment) => Op(FragmentManager.OpKind.Hide, fragment.Id, fragment, fragment.Tag);
        public FragmentTransaction Show(Fragment fragment) => Op(FragmentManager.OpKind.Show, fragment.Id, fragment, fragment.Tag);
        public FragmentTransaction Detach(Fragment fragment) => Op(FragmentManager.OpKind.Detach, fragment.Id, fragment, fragment.Tag);
        public FragmentTransaction Attach(Fragment fragment) => Op(FragmentManager.OpKind.Attach, fragment.Id, fragment, fragment.Tag);
        public FragmentTransaction AddToBackStack(string name) { addToBackStack = true; backStackName = name; return this; }
        /// <summary>
        /// Animations are ignored, unlike the support library.
        /// </summary>
        public FragmentTransaction SetCustomAnimations(int enter, int exit) => this;
        public FragmentTransaction SetCustomAnimations(int enter, int exit, int popEnter, int popExit) => this;
        public bool IsEmpty => ops.Count == 0;

        public int Commit() => manager.Commit(this);
        public int CommitAllowingStateLoss() => manager.Commit(this);
        public void CommitNow() => manager.CommitNow(this);

        public const int TransitFragmentOpen = 4097, TransitFragmentClose = 8194, TransitFragmentFade = 4099;
    }

    /// <summary>A fragment shown in a dialog: its view becomes the dialog's content.</summary>
    public class DialogFragment : Fragment, IDialogInterfaceOnCancelListener, IDialogInterfaceOnDismissListener
    {
        public const int StyleNormal = 0, StyleNoTitle = 1, StyleNoFrame = 2, StyleNoInput = 3;

        public DialogFragment() { }
        protected DialogFragment(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) { }

        public Dialog Dialog { get; private set; }
        public bool Cancelable { get; set; } = true;
        public bool ShowsDialog { get; set; } = true;
        /// <summary>
        /// Style and theme are ignored, unlike the support library, which applies them to the
        /// dialog it creates.
        /// </summary>
        public void SetStyle(int style, int theme) { }

        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(Activity);
        public virtual void OnCancel(IDialogInterface dialog) { }
        public virtual void OnDismiss(IDialogInterface dialog)
        {
            if (IsAdded && !dismissing) Dismiss();
        }

        bool dismissing;

        public virtual void Show(FragmentManager manager, string tag) => manager.BeginTransaction().Add(this, tag).Commit();
        public int Show(FragmentTransaction transaction, string tag) => transaction.Add(this, tag).Commit();

        public virtual void Dismiss()
        {
            if (dismissing) return;
            dismissing = true;
            Dialog?.Dismiss();
            if (IsAdded) FragmentManager.BeginTransaction().Remove(this).CommitNow();
            dismissing = false;
        }

        protected override void CreateView(ViewGroup container)
        {
            Dialog = OnCreateDialog(null);
            // Cancelable is read only once, when the dialog is made, so setting it later never
            // reaches the dialog, unlike the support library, where setting it also updates a live
            // dialog.
            Dialog.SetCancelable(Cancelable);
            Dialog.DismissEvent += (s, e) => OnDismiss(Dialog);
            Dialog.CancelEvent += (s, e) => OnCancel(Dialog);
            var view = OnCreateView(LayoutInflater.From(Activity), null, null);
            View = view;
            if (view != null)
            {
                Dialog.SetContentView(view);
                OnViewCreated(view, null);
            }
        }

        public override void OnStart()
        {
            base.OnStart();
            if (ShowsDialog && Dialog != null && !Dialog.IsShowing) Dialog.Show();
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            if (Dialog != null && Dialog.IsShowing) { dismissing = true; Dialog.Dismiss(); dismissing = false; }
        }
    }

    /// <summary>Pages that are fragments: each page is added to the pager (its container) by the pager's fragment manager.</summary>
    public abstract class FragmentPagerAdapter : Android.Support.V4.View.PagerAdapter
    {
        readonly FragmentManager manager;
        protected FragmentPagerAdapter(FragmentManager fm) { manager = fm; }
        protected FragmentPagerAdapter(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) { }

        public abstract Fragment GetItem(int position);
        public virtual long GetItemId(int position) => position;

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            var tag = "android:switcher:" + container.Id + ":" + GetItemId(position);
            var fragment = manager.FindFragmentByTag(tag);
            if (fragment != null) manager.BeginTransaction().Attach(fragment).CommitNow();
            else
            {
                fragment = GetItem(position);
                manager.AddNow(fragment, container, tag);
            }
            return fragment;
        }

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object) =>
            manager.BeginTransaction().Detach((Fragment)@object).CommitNow();

        public override bool IsViewFromObject(View view, Java.Lang.Object @object) => ((Fragment)@object).View == view;
    }

    public abstract class FragmentStatePagerAdapter : Android.Support.V4.View.PagerAdapter
    {
        readonly FragmentManager manager;
        protected FragmentStatePagerAdapter(FragmentManager fm) { manager = fm; }
        protected FragmentStatePagerAdapter(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) { }

        public abstract Fragment GetItem(int position);

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            var fragment = GetItem(position);
            // Keeps no saved state for pages: every call builds a fresh fragment through GetItem,
            // unlike the support library, which saves a removed page's state and restores it when
            // the page is made again.
            manager.AddNow(fragment, container, null);
            return fragment;
        }

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object) =>
            manager.BeginTransaction().Remove((Fragment)@object).CommitNow();

        public override bool IsViewFromObject(View view, Java.Lang.Object @object) => ((Fragment)@object).View == view;
    }
}
