/*
 * Shows the coming class sessions that a purchased package can still be redeemed for, and hands
 * the tapped one back to the activity that started this one. OnCreate reads the delegate from the
 * intent. It then downloads the package location's schedule on a pool thread, filters and sorts
 * it, and builds the adapter on the UI thread. ClickClass reads the tapped row from that adapter,
 * so the list has nothing to tap until the background load has finished.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using BookItCore;
using Newtonsoft.Json;
using SharedCore.Domain;
using SharedCore.Helpers;
using TelleLio.AndroidNS.Adapters;
using TelleLio.AndroidNS.backend;
using TelleLio.AndroidNS.Helpers;

namespace TelleLio.AndroidNS
{
    /// <summary>
    /// Picks a class session to redeem from a purchased package: the coming sessions, at the
    /// package's location, of the classes the package covers (SelectRedeemableClassDelegate in the
    /// "classDelegate" extra). The tapped session goes back as JSON in "data".
    /// </summary>
    [Activity(Label = "Classes", Theme = "@style/MyAppTheme")]
    public class ClassesContainerActivity : BaseActivity
    {
        /// <summary>
        /// Number of days of schedule requested, counted from today's date at midnight.
        /// </summary>
        const int DAYS_SHOWN = 14;

        ListView mListView;
        SimpleRowAdapter<APPClassSchedule> mAdapter;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            RegisterSubclass(this);
            SetContentView(Resource.Layout.layout_list);

            var theme = BookItApp.Theme;
            var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.layout_list_toolbar);
            SetSupportActionBar(toolbar);
            toolbar.Title = "";
            var tvTitle = FindViewById<ThemeTextView>(Resource.Id.layout_list_title_textview);
            tvTitle.Type = LabelType.Subtitle;
            tvTitle.Text = AppLocalization.Labels.class_bookClass;
            ThemeHelper.SetViewColors(this, theme.NavBarColor, theme.NavBarTextColor, toolbar, false);
            FindViewById<ImageView>(Resource.Id.layout_list_back_imageview).Click += (s, e) => Finish();
            FindViewById<Button>(Resource.Id.layout_list_done_button).Visibility = ViewStates.Gone;
            FindViewById<ThemeTextView>(Resource.Id.layout_list_instructions_textview).Visibility = ViewStates.Gone;

            mListView = FindViewById<ListView>(Resource.Id.layout_list_listview);
            mListView.ItemClick += ClickClass;

            // The delegate supplies both the location whose schedule is downloaded and the class
            // ids that count as redeemable.
            var classDelegate = JsonConvert.DeserializeObject<SelectRedeemableClassDelegate>(Intent.GetStringExtra("classDelegate"));
            // The loading text sits in the list's empty state until the background work replaces
            // it.
            mListView.ShowEmptyMessage(AppLocalization.Labels.class_loadingClasses);
            ThreadPool.QueueUserWorkItem(async state =>
            {
                var classes = await DataHelper.DownloadClasses(BookItApp.Auth, classDelegate.PurchasedPackage.LocationId, System.DateTime.Now.Date, DAYS_SHOWN);
                // Keeps sessions of covered classes that are not cancelled, complete or booked,
                // and sorts them by day and then start time. For example, Monday 9:00 comes before
                // Monday 14:00, which comes before any Tuesday session.
                var redeemable = classes.Where(x => classDelegate.RedeemableClassIds.Contains(x.ClassId) && !x.IsCancelled && !x.IsComplete && !x.IsBooked)
                    .OrderBy(x => x.Date.Date).ThenBy(x => x.StartTime).ToList();
                // Views may only be touched on the UI thread, so the result is posted back there.
                RunOnUiThread(() =>
                {
                    mListView.HideEmptyMessage();
                    // With nothing redeemable, an empty adapter is still set, so the no-classes
                    // message is all that shows.
                    if (redeemable.Count == 0)
                    {
                        mListView.ShowEmptyMessage(AppLocalization.Messages.class_noClassesAvailable);
                    }
                    mAdapter = new SimpleRowAdapter<APPClassSchedule>(this, redeemable, x => x.ClassName,
                        x => $"{x.Date.GetWeekdayMonthDayLong()} {x.StartTime.Get12HrTime()} - {x.StaffName}");
                    mListView.Adapter = mAdapter;
                });
            });
        }

        void ClickClass(object sender, AdapterView.ItemClickEventArgs e)
        {
            e.View.ShowSelectedView(false);
            var intent = new Intent();
            // e.Position indexes the filtered, sorted list held by the adapter, and that session
            // is what the caller receives.
            intent.PutExtra("data", JsonConvert.SerializeObject(mAdapter[e.Position]));
            SetResult(Result.Ok, intent);
            Finish();
        }
    }
}
