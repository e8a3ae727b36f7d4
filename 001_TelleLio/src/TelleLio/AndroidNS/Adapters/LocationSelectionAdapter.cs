/*
 * Shows company locations so the user can pick a home location. Each row binds its text views
 * through a ViewHolder cached in the view's Tag. Tapping a row calls SetLocation and then pops the
 * fragment back stack, closing the picker. SetLocation changes the app-wide current user at once
 * and saves it in the background, so other screens see the new location before the save finishes.
 */
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using TelleLio.AndroidNS.Listeners;
using TelleLioCore.AppLocalization;
using TelleLioCore.Cross;
using TelleLioCore.Managers;
using SharedCore.AuthServices;
using SharedCore.DataServices.Implementation;
using SharedCore.Domain;
using System;
using System.Collections.Generic;
using System.Threading;

namespace TelleLio.AndroidNS.Adapters
{
    public class LocationSelectionAdapter : BaseAdapter<APPCompanyLocation>
    {
        private readonly Activity activity;
        private LayoutInflater mInflater;
        private List<APPCompanyLocation> locations;

        public LocationSelectionAdapter(Activity act, List<APPCompanyLocation> locs)
        {
            this.activity = act;
            this.locations = locs;
            mInflater = LayoutInflater.From(act);
        }

        public override APPCompanyLocation this[int position] => locations[position];

        /// <summary>
        /// Count and the indexer read the caller's list directly, so it must not be null.
        /// </summary>
        public override int Count => locations.Count;

        /// <summary>
        /// Item ids are list positions, not location ids.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolder holder;
            // A new row is inflated against the parent without attaching to it. Its three text
            // views are looked up once and stored in Tag, and recycled rows reuse them.
            if (convertView == null)
            {
                holder = new ViewHolder();
                convertView = mInflater.Inflate(Resource.Layout.view_location, parent, false);
                holder.tvTitle = convertView.FindViewById<TextView>(Resource.Id.tv_title);
                holder.tvAddress1 = convertView.FindViewById<TextView>(Resource.Id.tv_address1);
                holder.tvAddress2 = convertView.FindViewById<TextView>(Resource.Id.tv_address2);

                convertView.Tag = holder;
            }
            else
            {
                holder = convertView.Tag as ViewHolder;
            }

            APPCompanyLocation entry = locations[position];
            holder.tvTitle.Text = entry.LocationName;

            if(entry.Address != null)
            {
                // The first address line shows address line one, city and province name; the
                // second shows postal code and country name.
                holder.tvAddress1.Text = string.Format("{0}, {1} {2}", entry.Address.Address1, entry.Address.City, entry.Address.ProvinceName);
                holder.tvAddress2.Text = string.Format("{0}, {1}", entry.Address.PostalCode, entry.Address.CountryName);
            }


            // A new listener is set on every bind, so a recycled row acts on the entry it now
            // shows rather than the one it was created for.
            LocalOnClickListener onClick = new LocalOnClickListener();
            onClick.HandleOnClick = () =>
            {
                SetLocation(entry);
                ((Android.Support.V4.App.FragmentActivity)activity).SupportFragmentManager.PopBackStack();
            };
            convertView.SetOnClickListener(onClick);

            return convertView;
        }

        /// <summary>
        /// Updates the shared CurrentUser object in memory on the calling thread and persists it on a
        /// thread-pool thread; a failed save is logged, not thrown.
        /// </summary>
        public void SetLocation(APPCompanyLocation loc)
        {
            APPUser user = TelleLioApp.CurrentUser;
            user.HomeLocationId = loc.LocationId;
            user.HomeLocation = loc;
            // The queued save runs after this method returns and writes the same shared user
            // object, so later changes to that object made before it runs are saved as well.
            ThreadPool.QueueUserWorkItem(
                   new WaitCallback(async state =>
                    {
                        try
                        {
                            APPUserService userService = await APPUserService.NewService();
                            await userService.InsertOrUpdateUserData(user);
                        }
                        catch (Exception ex)
                        {
                            System.Diagnostics.Debug.WriteLine(ex);
                        }
                    }));
        }

        /// <summary>
        /// Derives from Java.Lang.Object because View.Tag holds only Java objects.
        /// </summary>
        class ViewHolder : Java.Lang.Object
        {
            public TextView tvTitle { get; set; }
            public TextView tvAddress1 { get; set; }
            public TextView tvAddress2 { get; set; }
        }
    }
}
