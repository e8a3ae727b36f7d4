/*
 * Shows activity history entries newest first in timeline rows, and marks entries newer than the
 * last-read time with a tinted unread dot. The constructor sorts the entries once, and GetView
 * binds each row through a cached ViewHolder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Support.V4.Content;
using Android.Views;
using Android.Widget;
using SharedCore.Domain;
using SharedCore.Helpers;

namespace TelleLio.AndroidAdmin.Adapters
{
    public class HistoryAdapter : BaseAdapter<APPActivityHistory>
    {
        Activity activity;
        LayoutInflater mInflater;

        public List<APPActivityHistory> histories;

        /// <summary>
        /// An entry counts as unread only if its date is strictly later than this time; an equal
        /// date counts as read.
        /// </summary>
        private DateTime mLastSeenDate;

        public HistoryAdapter(Activity act, List<APPActivityHistory> notis, DateTime pLastRead)
        {
            activity = act;

            // Sorts into a new list, so the caller's list keeps its order and later edits to it
            // are not seen here; entries with equal dates keep their original relative order.
            histories = notis.OrderByDescending(x=>x.Date).ToList();

            mInflater = LayoutInflater.From(act);

            mLastSeenDate = pLastRead;
        }

        public override APPActivityHistory this[int position]
        {
            get { return histories[position]; }
        }

        public override int Count
        {
            get { return histories.Count; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolder tVhHolder;

            if (convertView == null)
            {
                tVhHolder = new ViewHolder();

                convertView = mInflater.Inflate(Resource.Layout.item_timeline, parent, false);
                tVhHolder.tvTitle = convertView.FindViewById<ThemeTextView>(Resource.Id.tvTitle);
                tVhHolder.tvContent = convertView.FindViewById<ThemeTextView>(Resource.Id.tvContent);
                tVhHolder.tvTimeSince = convertView.FindViewById<ThemeTextView>(Resource.Id.tvTimeSince);
                tVhHolder.ivUnreadIcon = convertView.FindViewById<ImageView>(Resource.Id.ivUnreadIcon);

                convertView.Tag = tVhHolder;
            }
            else
            {
                tVhHolder = convertView.Tag as ViewHolder;
            }

            APPActivityHistory tHistory = histories[position];

            tVhHolder.ivUnreadIcon.Visibility = ViewStates.Gone;

            // The label type is set on every bind, so a recycled row always gets the subtitle
            // style.
            tVhHolder.tvTitle.Type = LabelType.SubtitleText;
            tVhHolder.tvTitle.Text = tHistory.Name;
            tVhHolder.tvContent.Text = tHistory.Description;
            tVhHolder.tvTimeSince.Text = StringFormatHelper.GetActivityDateFormat(tHistory.Date);

            bool tShowIcon = false; 
            if (tHistory.Date > mLastSeenDate)
            {
                tShowIcon = true;
            }

            // Mutate gives this row its own drawable state, so tinting it doesn't change other
            // users of ic_bubble. The drawable is rebuilt on every bind.
            Drawable tUnreadDrawable = ContextCompat.GetDrawable(activity, Resource.Drawable.ic_bubble).Mutate();
            tUnreadDrawable.SetColorFilter(new PorterDuffColorFilter(BookItApp.Theme.PrimaryColor, PorterDuff.Mode.SrcIn));
            tVhHolder.ivUnreadIcon.SetImageDrawable(tUnreadDrawable);

            // Visibility is set both ways because a recycled row may have shown the dot for an
            // earlier entry.
            if (tShowIcon)
            {
                tVhHolder.ivUnreadIcon.Visibility = ViewStates.Visible;
            }
            else
            {
                tVhHolder.ivUnreadIcon.Visibility = ViewStates.Gone;
            }

            return convertView;
        }

        /// <summary>
        /// Derives from Java.Lang.Object so it can be stored in View.Tag.
        /// </summary>
        private class ViewHolder : Java.Lang.Object
        {
            public ImageView ivUnreadIcon { get; set; }

            public ThemeTextView tvTitle { get; set; }

            public ThemeTextView tvContent { get; set; }

            public ThemeTextView tvTimeSince { get; set; }

        }
    }
}
