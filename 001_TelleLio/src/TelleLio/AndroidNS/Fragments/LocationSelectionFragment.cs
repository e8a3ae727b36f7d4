/*
 * Shows the current user's company locations in a list. When the view is created, SetData starts
 * the download without waiting for it and shows a loading dialog. On success it builds a
 * LocationSelectionAdapter over the results on the UI thread, while a failed download only closes
 * the dialog. ShowLoading and HideLoading share mProgressDialog, so each HideLoading relies on an
 * earlier ShowLoading having set it.
 */
using System;
using System.Collections.Generic;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using TelleLio.AndroidNS.Adapters;
using SharedCore.Domain;
using SharedCore.Helpers;

using Fragment = Android.Support.V4.App.Fragment;
using TelleLio.AndroidNS.Helpers;
using Android.App;
using Newtonsoft.Json;
using BookItCore;

namespace TelleLio.AndroidNS.fragments
{
    public class LocationSelectionFragment : Fragment
    {
        /// <summary>
        /// Captured in OnCreate and later passed as the adapter's context, unlike the Activity
        /// property that SetData rechecks after the download.
        /// </summary>
        private Activity mActivity;
        private ProgressDialog mProgressDialog;
        private ListView lvLocations;
        LocationSelectionAdapter adapter;
        /// <summary>
        /// Starts empty and is replaced only by a successful download.
        /// </summary>
        List<APPCompanyLocation> mLocations = new List<APPCompanyLocation>();




        #region Lifecycle
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            mActivity = Activity;
        }

        public override View OnCreateView(
            LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = inflater.Inflate(Resource.Layout.fragment_location_selection, container, false);
            lvLocations = view.FindViewById<ListView>(Resource.Id.lvLocations);


            lvLocations.ItemClick += LvLocations_ItemClick;

            // SetData is async void and is not awaited, so the view is returned before the
            // locations arrive. Exceptions from the download are handled inside SetData.
            SetData(view);
            return view;
        }

        private void LvLocations_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
        }

        public override void OnViewCreated(Android.Views.View view, Android.OS.Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
        }

        public override void OnResume()
        {
            base.OnResume();
        }
        #endregion


        #region View stuff
        public void ShowLoading()
        {
            mProgressDialog = new ProgressDialog(Activity);
            // mProgressDialog ends up holding the dialog returned by
            // StaticHelper.GetLoadingDialog, which HideLoading later dismisses.
            mProgressDialog = StaticHelper.GetLoadingDialog(Activity);
        }

        public void HideLoading()
        {
            // Needs a prior ShowLoading, because mProgressDialog is null until then.
            mProgressDialog.Dismiss();
        }

        /// <summary>
        /// If Activity is no longer attached when the download finishes, the list is not shown.
        /// </summary>
        public async void SetData(Android.Views.View thisView)
        {
            // Uses Activity without a null check, so SetData must be started while the fragment is
            // attached, as OnCreateView does.
            Activity.RunOnUiThread(() =>
            {
                ShowLoading();
            });

            try
            {
                mLocations = await DataHelper.GetCompanyLocations(BookItApp.Auth);
            }
            catch (Exception)
            {
                var failedActivity = Activity;
                if (failedActivity != null)
                {
                    failedActivity.RunOnUiThread(() =>
                    {
                        HideLoading();
                    });
                }
                return;
            }

            // Read once after the await because the fragment may have been detached while the
            // download ran; the local keeps the null check and the RunOnUiThread call on the same
            // reference.
            var activity = Activity;
            if (activity == null)
                return;

            activity.RunOnUiThread(() =>
            {
                adapter = new LocationSelectionAdapter(mActivity, mLocations);
                lvLocations.Adapter = adapter;
                HideLoading();
            });
        }
        #endregion
    }
}
