/*
 * Feeds string items to a spinner or list, inflating item_dropdown_spinner rows and caching their
 * child views in a ViewHolder kept in the row's Tag. Blank entries collapse to Gone so they take
 * up no space, and every other entry shows its text.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Graphics;
using Android.Support.V4.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace TelleLio.AndroidAdmin.Adapters
{
    public class DropDownSpinnerAdapter : BaseAdapter<string>
    {
        Activity activity;
        LayoutInflater mInflater;

        /// <summary>
        /// A public list read live by the indexer, Count and GetView, so changes to it appear after
        /// the view refreshes.
        /// </summary>
        public List<string> items;



        public DropDownSpinnerAdapter(Activity pActivity, List<String> pItems)
        {
            activity = pActivity;
            items = pItems;

            mInflater = LayoutInflater.From(pActivity);
        }

        public override string this[int position]
        {
            get { return items[position]; }
        }

        public override int Count
        {
            get { return items.Count; }
        }

        public override long GetItemId(int position)
        {
            // The position doubles as the id, so an item's id changes when the list is reordered.
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolder tVHHolder;

            if (convertView == null)
            {
                tVHHolder = new ViewHolder();

                convertView = mInflater.Inflate(Resource.Layout.item_dropdown_spinner, parent, false);
                tVHHolder.llContainer = convertView.FindViewById<LinearLayout>(Resource.Id.llContainer);
                tVHHolder.tvText = convertView.FindViewById<ThemeTextView>(Resource.Id.tvTitle);

                convertView.Tag = tVHHolder;
            }
            else
            {
                // A recycled row reuses the views already found and cached when it was first
                // inflated.
                tVHHolder = convertView.Tag as ViewHolder;
            }

            string item = items[position];

            // Each branch sets all three visibilities, so a row hidden for a blank item becomes
            // visible again when it is reused for a real one.
            if (String.IsNullOrWhiteSpace(item))
            {
                tVHHolder.llContainer.Visibility = ViewStates.Gone;
                tVHHolder.tvText.Visibility = ViewStates.Gone;
                convertView.Visibility = ViewStates.Gone;
            }
            else
            {
                tVHHolder.tvText.Text = item;
                tVHHolder.llContainer.Visibility = ViewStates.Visible;
                tVHHolder.tvText.Visibility = ViewStates.Visible;
                convertView.Visibility = ViewStates.Visible;
            }

            return convertView;
        }

        /// <summary>
        /// Derives from Java.Lang.Object so it can be stored in View.Tag.
        /// </summary>
        private class ViewHolder : Java.Lang.Object
        {
            public LinearLayout llContainer { get; set; }

            public ThemeTextView tvText { get; set; }

        }
    }
}
