/*
 * Shows the status of one repair order at one location inside a hosted forms page. OpenActivity
 * packs the RO number and external location id into the intent, and OnCreate checks them, mounts
 * the page fragment and calls GetStatus. GetStatus first draws any matching record from the
 * per-user "vehicle_status_data" cache, then fetches fresh data on a pool thread. Back on the UI
 * thread it merges the result into the cache and redraws through DisplayStatus only when something
 * visible changed. mPage must exist before DisplayStatus runs, because DisplayStatus reads the
 * page's renderer.
 */
using System;
using System.Linq;
using System.Threading;

using Android.App;
using Android.OS;
using Android.Widget;
using Android.Views;
using Android.Support.V7.Widget;
using Xamarin.Forms.Platform.Android;

using TelleLioCore;
using SharedCore.Helpers;
using SharedCore.WebServices;
using TelleLio.AndroidNS.backend;
using SharedCore.Enums;
using Xamarin.Auth;
using TelleLio.Models.Models;
using static SharedCore.Helpers.DataHelper;
using SharedCore.CustomControls;
using SharedCore.CustomControls.Simplicity;

namespace TelleLio.AndroidNS
{
    [Activity(Label = "", MainLauncher = false, Icon = "@drawable/ic_launcher", Theme = "@style/MyAppTheme", WindowSoftInputMode = Android.Views.SoftInput.AdjustResize | Android.Views.SoftInput.StateHidden)]
    public class VehicleStatusActivity : BaseActivity
    {
        //PRIVATE/
        private decimal mRoNumber;
        /// <summary>
        /// Zero means the intent carried no location id; OnCreate closes the activity in that case.
        /// </summary>
        private long mExternalLocationId;

        //ui
        private ProgressBar pbLoader;
        /// <summary>
        /// Created only when the intent extras are valid; DisplayStatus depends on it being set.
        /// </summary>
        private SimplicityFormPageCS mPage;


        /// <summary>
        /// static method to open this activity and pass all paramters needed
        /// </summary>
        /// <param name="pCtx"></param>
        /// <param name="pRO">repair order number</param>
        /// <param name="pExternalLocationId">external location id of the repair order</param>
        public static void OpenActivity(Android.Content.Context pCtx, decimal pRO, long pExternalLocationId)
        {
            Android.Content.Intent intent = new Android.Content.Intent(pCtx, typeof(VehicleStatusActivity));
            // The RO travels as its string form and is turned back into a decimal with
            // decimal.Parse in OnCreate; the location id is a long extra.
            intent.PutExtra("RO", pRO.ToString());
            intent.PutExtra("ExternalLocationId", pExternalLocationId);
            pCtx.StartActivity(intent);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            this.RegisterSubclass(this);

            SetContentView(Resource.Layout.vehicle_status_ui);

            var theme = TelleLioApp.Theme;

            //prepare toolbar
            Android.Support.V7.Widget.Toolbar toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            toolbar.Title = "";

            //prepare back button on toolbar
            Android.Views.View btnBack = FindViewById<ImageView>(Resource.Id.btnBackToolbar);
            btnBack.Clickable = true;
            btnBack.Enabled = true;
            btnBack.Click += delegate
            {
                this.Finish();
            };

            pbLoader = FindViewById<ProgressBar>(Resource.Id.pbStatusLoader);

            // GetLongExtra returns 0 when the extra is missing, so the check below treats a
            // missing id like an invalid one.
            mExternalLocationId = Intent.GetLongExtra("ExternalLocationId", 0);
            string roString = Intent.GetStringExtra("RO");

            // A non-positive id or a blank RO closes the screen without creating the page or
            // loading anything.
            if (mExternalLocationId > 0 && !string.IsNullOrWhiteSpace(roString))
            {
                mPage = new SimplicityFormPageCS();
                // The survey callback closes this status screen first, then opens the link in the
                // web view, using the app's current activity as the context.
                mPage.GoToSurvey = (string link) =>
                {
                    this.Finish();
                    AuthWebviewActivity.OpenActivity(TelleLioApp.CurrentActivity, AppLocalization.Labels.appt_form, link);
                };
                // CommitNow runs the transaction synchronously, so the fragment and its renderer
                // exist before GetStatus may call DisplayStatus below.
                SupportFragmentManager
                    .BeginTransaction()
                    .Replace(Resource.Id.flContent, mPage.CreateSupportFragment(this), "VehicleStatus")
                    .CommitNow();

                // The page is rendered now, so a cached status can be drawn into it at once.
                // Parsing after the fragment commit means a malformed RO throws here with the
                // fragment already added.
                mRoNumber = decimal.Parse(roString);
                GetStatus(mRoNumber, mExternalLocationId);
            }
            else
            {
                this.Finish();
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
        }

        /// <summary>
        /// pForceDownload defaults to true, and OnCreate relies on that default, so the network
        /// request always runs there and a cache hit only gives a quick first paint. Passing false
        /// skips the request whenever the cache already has a match.
        /// </summary>
        private void GetStatus(decimal pRo, long pExternalLocationId, bool pForceDownload = true)
        {
            //1. check cache
            CachedListData<VehicleStatusReturn> cached = DataHelper.GetCachedListData<VehicleStatusReturn>("vehicle_status_data", TelleLioApp.Auth.UserId);
            VehicleStatusReturn foundCache = null;
            // A cached record matches when any of its JobAdmins has both the same Ro and the same
            // LocationId. When several records match, the first one is shown.
            if (cached != null && cached.Data != null && cached.Data.Any(r => r.JobAdmins != null && r.JobAdmins.Any(j => j.Ro == pRo && j.LocationId == pExternalLocationId)))
            {
                foundCache = cached.Data.Where(r => r.JobAdmins != null && r.JobAdmins.Any(j => j.Ro == pRo && j.LocationId == pExternalLocationId)).First();

                //display
                DisplayStatus(foundCache);
            }


            if (foundCache == null || pForceDownload)
            {
                //display loader only if no cache or force download is requested
                pbLoader.Visibility = ViewStates.Visible;

                //perform in child thread
                System.Threading.ThreadPool.QueueUserWorkItem(async (state) =>
                {
                    BIVehicleStatusReturn compRet = await WebHandler.Instance.GetVehicleStatusByRO(TelleLioApp.Auth, TelleLioApp.Auth.UserId, pExternalLocationId, pRo);


                    //switch back to main thread
                    RunOnUiThread(() =>
                    {
                        pbLoader.Visibility = ViewStates.Gone;
                        // A null result is reported as a connection error. A non-null result with
                        // Success false or an empty Items list shows the server's message instead.
                        if (compRet != null)
                        {
                            if (compRet.Success && compRet.Items.Count > 0)
                            {
                                VehicleStatusReturn item = compRet.Items.First();

                                //save in local cache first, and if different with shown then re draw
                                if (cached != null && cached.Data != null)
                                {
                                    // This uses the same match rule as the cache lookup, so an
                                    // existing record is replaced in place and a new one is
                                    // appended. The other cached records are kept, and the whole
                                    // list is saved again.
                                    int index = cached.Data.FindIndex(r => r.JobAdmins != null && r.JobAdmins.Any(j => j.Ro == pRo && j.LocationId == pExternalLocationId));
                                    if (index < 0)
                                    {
                                        cached.Data.Add(compRet.Items.First());
                                    }
                                    else
                                    {
                                        cached.Data[index] = compRet.Items.First();
                                    }
                                    DataHelper.SaveCachedListData<VehicleStatusReturn>(cached.Data, "vehicle_status_data", TelleLioApp.Auth.UserId);
                                }
                                else
                                {
                                    // Without an earlier cache, every returned item is saved, not
                                    // only the first one, which is the only one shown.
                                    DataHelper.SaveCachedListData<VehicleStatusReturn>(compRet.Items, "vehicle_status_data", TelleLioApp.Auth.UserId);
                                }

                                // A redraw happens when nothing was shown from the cache, or the
                                // status code differs, or the pending survey count differs. For
                                // example, a cached code of "A" and a fresh code of "B" triggers
                                // DisplayStatus. Other field changes alone leave the cached view
                                // on screen.
                                bool displayNow = false;
                                if (foundCache != null)
                                {
                                    //check if status changed
                                    if (foundCache.CurrentStatusCode != item.CurrentStatusCode)
                                    {
                                        displayNow = true;
                                    }

                                    // Only the first JobAdmin of each record is compared, and only
                                    // when both survey link lists are non-null. With 2 cached
                                    // links and 1 fresh link the view redraws. With a null cached
                                    // list and 1 fresh link, this check does not trigger a redraw.
                                    if (foundCache.JobAdmins != null && item.JobAdmins != null && foundCache.JobAdmins.Count > 0 && item.JobAdmins.Count > 0
                                        && foundCache.JobAdmins.First().PendingSurveyLinks != null && item.JobAdmins.First().PendingSurveyLinks != null
                                        && foundCache.JobAdmins.First().PendingSurveyLinks.Count != item.JobAdmins.First().PendingSurveyLinks.Count)
                                    {
                                        displayNow = true;
                                    }

                                }
                                else
                                {
                                    displayNow = true;
                                }
                                if (displayNow)
                                {
                                    DisplayStatus(item);
                                }
                            }
                            else
                            {
                                this.Alert(AppLocalization.Labels.common_requestFailed, compRet.Message);
                            }
                        }
                        else
                        {
                            this.Alert(AppLocalization.Labels.common_connectionError, AppLocalization.Messages.common_connectionError_message);
                        }
                    });
                });
            }
        }


        private void DisplayStatus(VehicleStatusReturn pItem)
        {
            // The cast throws InvalidCastException if the page's renderer is of another type. The
            // fragment must already be created, which the CommitNow in OnCreate ensures.
            CustomControls.Android.SimplicityViewRenderer renderer = (CustomControls.Android.SimplicityViewRenderer)mPage.formView.GetRenderer();
            // The record is wrapped in a new SimplicityFormModel and pushed into the existing
            // renderer, not into a new page.
            renderer.RefreshData(new SimplicityFormModel(pItem));
        }
    }
}
