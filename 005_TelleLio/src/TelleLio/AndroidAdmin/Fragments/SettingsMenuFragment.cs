/*
 * Builds the settings screen for calendar syncing of appointments: a switch that allows sync, a
 * spinner for how many days ahead to sync, a sync-now button and a last-synced label. Choices are
 * written straight to the default shared preferences, where EventCalendar and the spinner setup
 * read them back. OnCreateView finds the controls, calls SetPage to fill and wire them, and
 * registers a local broadcast receiver for sync progress, which OnDestroyView unregisters. Each
 * progress broadcast calls SetCalendarSyncMessages, which redraws the button and label from
 * TelleLioApp.IsCalendarCurrentlySynching and the stored last sync time.
 */
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Preferences;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Support.V4.Content.PM;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using TelleLio.AndroidAdmin.Adapters;
using TelleLio.AndroidAdmin.Helpers;
using TelleLio.AndroidAdmin.Listeners;
using TelleLioCore;
using TelleLioCore.AppLocalization;
using System;
using System.Collections.Generic;
using Xamarin.Forms.Internals;

namespace TelleLio.AndroidAdmin.Fragments
{
    public class SettingsMenuFragment : Android.Support.V4.App.Fragment
    {
        /// <summary>
        /// Request codes matched in OnRequestPermissionsResult; they only need to differ from each
        /// other.
        /// </summary>
        int REQUEST_PERMISSION_READ_CALENDAR = 1;
        int REQUEST_PERMISSION_WRITE_CALENDAR = 2;

        EventCalendarSyncChangeListener mSyncChangedListener;

        ProgressDialog mProgressDialog;
        BaseActivity mActivity;

        //Controls
        ThemeTextView tvApptSyncTitle;
        CheckBox cbAllowApptSync;

        ThemeTextView tvApptSyncDesc;

        ThemeTextView tvApptSyncNODTitle;
        Spinner spnApptSyncNOD;
        /// <summary>
        /// Day choices shown in the spinner in this order, followed by one extra All upcoming entry
        /// that is stored as -1.
        /// </summary>
        int[] mApptSyncDays = new int[] { 7, 30, 60 };

        LoadingButton btnApptSync;
        ThemeTextView tvLastAppSync;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Cast to BaseActivity for its Alert helper, so the fragment must be hosted by a
            // BaseActivity or this cast throws.
            mActivity = (BaseActivity)Activity;
        }

        public override void OnResume()
        {
            base.OnResume();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var activity = (AppCompatActivity)Activity;

            var currentTheme = TelleLioApp.Theme;
            var view = inflater.Inflate(Resource.Layout.fragment_settings_menu, container, false);

            var toolbar = view.FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.materialUp_toolbar);
            activity.SetSupportActionBar(toolbar);
            toolbar.Title = "";

            var btnTitle = view.FindViewById<ThemeTextView>(Resource.Id.btnTitle);
            btnTitle.Type = LabelType.Subtitle;
            btnTitle.Text = Labels.menu_settings;

            ThemeHelper.SetViewColors(activity, currentTheme.NavBarColor, currentTheme.NavBarTextColor, toolbar);

            var imgBack = view.FindViewById<ImageView>(Resource.Id.imgBack);
            imgBack.Clickable = true;
            imgBack.Enabled = true;
            imgBack.Click += (s, e) =>
            {
                activity.OnBackPressed();
            };

            tvApptSyncTitle = view.FindViewById<ThemeTextView>(Resource.Id.tvApptSyncTitle);
            cbAllowApptSync = view.FindViewById<CheckBox>(Resource.Id.cbAllowApptSync);

            tvApptSyncDesc = view.FindViewById<ThemeTextView>(Resource.Id.tvApptSyncDesc);

            tvApptSyncNODTitle = view.FindViewById<ThemeTextView>(Resource.Id.tvApptSyncNODTitle);
            spnApptSyncNOD = view.FindViewById<Spinner>(Resource.Id.spnApptSyncNOD);

            btnApptSync = view.FindViewById<LoadingButton>(Resource.Id.btnApptSync);
            tvLastAppSync = view.FindViewById<ThemeTextView>(Resource.Id.tvLastAppSync);

            //Set the page
            SetPage();

            // Registered here and unregistered in OnDestroyView, so the receiver lives only as
            // long as this view.
            mSyncChangedListener = new EventCalendarSyncChangeListener(CalendarSyncProgressChanged, this, Activity);
            LocalBroadcastManager.GetInstance(mActivity).RegisterReceiver(mSyncChangedListener, new IntentFilter(BroadcastKeys.EventCalendarSyncChange));

            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
        }

        public override void OnDestroyView()
        {
            if (mSyncChangedListener != null)
            {
                LocalBroadcastManager.GetInstance(mActivity).UnregisterReceiver(mSyncChangedListener);
                mSyncChangedListener = null;
            }
            base.OnDestroyView();
        }

        private void SetPage()
        {
            tvApptSyncTitle.Text = Labels.appt_allowApptSync;


            tvApptSyncDesc.Text = Messages.appt_allowApptSync_menu_desc;


            tvApptSyncNODTitle.Text = $"{ Labels.common_numberODaysToSync }:";

            tvLastAppSync.Text = "";

            btnApptSync.Text = Labels.common_syncNow;

            // Sets the button and label to match any sync already running before the user sees the
            // page.
            SetCalendarSyncMessages();


            // Attached before the spinner is filled, so the SetSelection in SetApptSyncNODSpinner
            // can fire it and write the same value back.
            spnApptSyncNOD.ItemSelected += ApptSyncNODSelected;
            SetApptSyncNODSpinner();


            btnApptSync.Click += (s, e) =>
            {
                // Starts the sync. Its progress comes back through the broadcast receiver, not
                // through this handler.
                EventCalendar.InitCalendarSync(mActivity);
            };

            tvApptSyncTitle.Type = LabelType.SubtitleText;
            tvApptSyncDesc.Type = LabelType.Text;

            tvLastAppSync.TextSize = 12f;

            btnApptSync.IsPrimary = true;

            //Setting the Calendar Syncing switch options.
         
            var prefs = PreferenceManager.GetDefaultSharedPreferences(mActivity);
            // Set before the CheckedChange handler is attached, so the initial value does not
            // write to preferences.
            cbAllowApptSync.Checked = EventCalendar.ShouldAllowCalendarSync(mActivity);
            cbAllowApptSync.CheckedChange += (s, e) =>
            {
                var edit = prefs.Edit();

                if (cbAllowApptSync.Checked)
                {
                    // Both values are true when the permission is missing, not when it is held.
                    var hasWritePermissions = ContextCompat.CheckSelfPermission(mActivity, Manifest.Permission.WriteCalendar) != (int)Permission.Granted;
                    var hasReadPermissions = ContextCompat.CheckSelfPermission(mActivity, Manifest.Permission.ReadCalendar) != (int)Permission.Granted;

                    if (hasWritePermissions || hasReadPermissions)
                    {
                        // Unchecking here fires CheckedChange again, and its else branch stores
                        // false. The alert then offers to open the app's system settings page.
                        cbAllowApptSync.Checked = false;
                        mActivity.Alert(Labels.common_requiresPermission, Messages.appt_allowApptSync_reallowCalAccess_prompt, () =>
                        {
                            StartActivity(new Intent(Android.Provider.Settings.ActionApplicationDetailsSettings, Android.Net.Uri.Parse("package:" + Application.Context.PackageName)));
                        });
                        return;
                    }

                    // Commit writes synchronously, so EventCalendar.ShouldAllowCalendarSync sees
                    // the new value at once.
                    edit.PutBoolean(Helpers.StaticPreferences.allowCalendarSync, true);
                    edit.Commit();
                    return;
                }
                else
                {
                    edit.PutBoolean(Helpers.StaticPreferences.allowCalendarSync, false);
                    edit.Commit();
                }
            };
        }

        /// <summary>
        /// Re-checks the switch when one calendar permission was just granted and the other is
        /// already held. Setting Checked fires CheckedChange, which stores true.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            if (requestCode == REQUEST_PERMISSION_READ_CALENDAR)
            {
                // Only a single-permission result is accepted for each request code.
                if (grantResults.Length == 1 && grantResults[0] == Permission.Granted)
                {
                    if ((ContextCompat.CheckSelfPermission(mActivity, Manifest.Permission.WriteCalendar) == (int)Permission.Granted))
                        cbAllowApptSync.Checked = true;
                }
            }
            else if (requestCode == REQUEST_PERMISSION_WRITE_CALENDAR)
            {
                if (grantResults.Length == 1 && grantResults[0] == Permission.Granted)
                {
                    if ((ContextCompat.CheckSelfPermission(mActivity, Manifest.Permission.ReadCalendar) == (int)Permission.Granted))
                        cbAllowApptSync.Checked = true;
                }
            }
        }

      
       public void SetApptSyncNODSpinner()
        {
            var prefs = PreferenceManager.GetDefaultSharedPreferences(mActivity);

            List<string> spinnerItems = new List<string>();

            foreach (var days in mApptSyncDays)
            {
                spinnerItems.Add(string.Format(Labels.common_days_format, days));
            }

            spinnerItems.Add(Labels.common_allUpcoming);

            // Four items: 7, 30 and 60 days formatted by common_days_format, then All upcoming at
            // index 3.
            var adapter = new ArrayAdapter<string>(mActivity, Android.Resource.Layout.SimpleSpinnerDropDownItem, spinnerItems);
            spnApptSyncNOD.Adapter = adapter;
            adapter.NotifyDataSetChanged();

            // Defaults to 30 days, which selects index 1 when nothing has been stored yet.
            var nod = prefs.GetInt(StaticPreferences.apptSyncNOD, 30);

            var index = mApptSyncDays.IndexOf(nod);

            if (index != -1)
            {
                spnApptSyncNOD.SetSelection(index, true);
            }
            else
            {
                // Any stored value not in mApptSyncDays, such as -1 for All upcoming, selects the
                // last item at index mApptSyncDays.Length.
                spnApptSyncNOD.SetSelection(mApptSyncDays.Length, true);
            }
        }

        void ApptSyncNODSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            var prefs = PreferenceManager.GetDefaultSharedPreferences(mActivity);
            var edit = prefs.Edit();

            // Positions 0 to 2 store the matching day count. Position 3, All upcoming, stores -1,
            // which SetApptSyncNODSpinner maps back to the last item.
            if (mApptSyncDays.Length > e.Position)
            {
                edit.PutInt(Helpers.StaticPreferences.apptSyncNOD, mApptSyncDays[e.Position]);
            }
            else
            {
                edit.PutInt(Helpers.StaticPreferences.apptSyncNOD, -1);
            }

            edit.Commit();
        }

        void CalendarSyncProgressChanged()
        {
            SetCalendarSyncMessages();
        }

        /// <summary>
        /// Runs the view updates on the UI thread because this is also reached from the broadcast
        /// receiver.
        /// </summary>
        void SetCalendarSyncMessages()
        {
            var prefs = PreferenceManager.GetDefaultSharedPreferences(mActivity);
            mActivity.RunOnUiThread(() =>
            {
                // While a sync runs, the button is disabled and shows a wait text, so another sync
                // cannot be started from this screen.
                if (TelleLioApp.IsCalendarCurrentlySynching)
                {
                    btnApptSync.Text = Messages.common_pleaseWait;
                    btnApptSync.DisableButton();

                    tvLastAppSync.Text = Labels.common_syncInProgress;
                }
                else
                {
                    tvLastAppSync.Text = "";
                    // The last sync time is stored as a tick string. An empty string means no sync
                    // has been recorded and leaves the label blank.
                    var lastSync = prefs.GetString(StaticPreferences.lastCalendarSyncDateTicks, "");

                    if (lastSync != "")
                    {
                        var lastSyncDate = StaticHelper.GetDateFromTicks(lastSync);
                        tvLastAppSync.Text = $"{Labels.common_lastSynchedOn}: {lastSyncDate.ToString("MMMM dd, yyyy hh:mm tt")}";
                    }

                    btnApptSync.EnableButton();
                    btnApptSync.Text = Labels.common_syncNow;
                }
            });
        }
    }
}
