/*
 * Binds each post in a list to a row layout that shows its image, title, text, date, time and
 * expiry or draft state. GetView inflates a row only when no recycled view is given. It keeps the
 * row's child views in a ViewHolder stored on the view's Tag, so later reuses skip the lookups.
 * The first resource's bytes are decoded on a new background thread and handed back through the
 * activity's UI thread. There, the holder's bound post decides whether the bitmap is still wanted.
 * Properties that differ between posts are set on each bind, because a recycled row still carries
 * the previous post's state.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using TelleLio.AndroidNS.Helpers;
using Android.OS;
using Android.Widget;
using Android.Views;

using TelleLio.AndroidNS;
using TelleLio.Models.Models;
using SharedCore.Enums;
using SharedCore.Domain;
using SharedCore.Managers;

namespace TelleLio.AndroidNS.Adapters
{
    /// <summary>
    /// Count and the indexer read the shared posts list on every call, so they reflect whatever it
    /// holds at that moment.
    /// </summary>
    public class PostHistoryAdapter : BaseAdapter<BIPost>
    {
        LayoutInflater mInflater;
        Activity context;
        public List<BIPost> posts;

        public PostHistoryAdapter(Activity ctx, List<BIPost> inPosts) : base()
        {
            posts = inPosts;
            mInflater = LayoutInflater.From(ctx);
            context = ctx;
        }

        public override BIPost this[int position] { get { return posts[position]; } }
        public override int Count { get { return posts.Count; } }
        /// <summary>
        /// The id is the row position, so it follows the slot rather than the post.
        /// </summary>
        public override long GetItemId(int position) { return position; }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolder holder;

            // A null convertView means no row is available for reuse. Inflating with the parent
            // but attachToRoot false gives the row the parent's layout parameters without adding
            // it, since the list adds the row itself.
            if (convertView == null)
            {
                convertView = mInflater.Inflate(Resource.Layout.cell_post, parent, false);

                holder = new ViewHolder();

                holder.ivHistory = convertView.FindViewById<ImageView>(Resource.Id.ivHistory);
                holder.tvHistoryTitle = convertView.FindViewById<TextView>(Resource.Id.tvHistoryTitle);
                holder.tvHistoryContent = convertView.FindViewById<TextView>(Resource.Id.tvHistoryContent);
                holder.tvHistoryAlbum = convertView.FindViewById<TextView>(Resource.Id.tvHistoryAlbum);
                holder.tvHistoryDate = convertView.FindViewById<TextView>(Resource.Id.tvHistoryDate);
                holder.tvHistoryTime = convertView.FindViewById<TextView>(Resource.Id.tvHistoryTime);
                holder.tvHistoryCountdown = convertView.FindViewById<TextView>(Resource.Id.tvHistoryCountdown);
                holder.tvHistoryExpiry = convertView.FindViewById<TextView>(Resource.Id.tvHistoryExpiry);
                holder.ivHistoryView = convertView.FindViewById<ImageView>(Resource.Id.ivHistoryView);
                holder.ivHistoryEdit = convertView.FindViewById<ImageView>(Resource.Id.ivHistoryEdit);

                convertView.Tag = holder;
            }
            else
                holder = convertView.Tag as ViewHolder;

            BIPost objPost = posts[position];
            // Recorded before the decode starts, so the UI-thread callback can compare it with the
            // captured post.
            holder.boundPost = objPost;
            // Clears the previous post's picture from a recycled row, so nothing stale shows while
            // decoding runs or when this post has no image data.
            holder.ivHistory.SetImageDrawable(null);
            // Only the first resource is shown, and only when its bytes are loaded.
            if (objPost.Resources.Count > 0 && objPost.Resources [0].FileData != null)
            {
                // The holder is captured, so the bitmap is set only if the view still shows this
                // post when decoding finishes.
                Thread thread = new Thread(new ThreadStart(delegate
                {
                    // Decoding runs off the UI thread; DecodeByteArray returns null for data it
                    // can't decode, which the null check below skips.
                    Bitmap bitmap = BitmapFactory.DecodeByteArray(objPost.Resources[0].FileData, 0, objPost.Resources[0].FileData.Length);
                    context.RunOnUiThread(() => {
                        if (bitmap != null && holder.boundPost == objPost)
                            holder.ivHistory.SetImageBitmap(bitmap);
                    });
                }));
                thread.Start();
            }

            // Post types are compared as long values of the enum. Notifications hide the image
            // view and show a gallery name in the album field, while other posts leave that field
            // empty.
            bool notification = objPost.PostType == (long)PostTypeEnum.Notification;
            holder.ivHistory.Visibility =  notification ? ViewStates.Gone : ViewStates.Visible;
            holder.tvHistoryTitle.Text = objPost.Title;
            holder.tvHistoryContent.Text = notification ? objPost.ShortDescription : objPost.ShortDescription;
            holder.tvHistoryAlbum.Text = notification ? objPost.GalleryName : "";
            // The shown moment is UpdatedOn, falling back to CreatedOn when it is null. The date
            // uses the current culture, where '/' becomes that culture's date separator, while the
            // time uses the invariant culture: 14:05 gives "02:05 PM".
            holder.tvHistoryDate.Text = objPost.UpdatedOn.GetValueOrDefault(objPost.CreatedOn).ToString("MM/dd/yy");
            holder.tvHistoryTime.Text = objPost.UpdatedOn.GetValueOrDefault(objPost.CreatedOn).ToString("hh:mm tt", System.Globalization.CultureInfo.InvariantCulture);
            // DateTime.Now is formatted only when ExpireOn is null. In that case the next line
            // hides the label, unless the draft branch below shows it again.
            holder.tvHistoryExpiry.Text = context.GetString(Resource.String.text_expire) + " " + objPost.ExpireOn.GetValueOrDefault(DateTime.Now).ToString("MM/dd/yy");
            holder.tvHistoryExpiry.Visibility = objPost.ExpireOn == null ? ViewStates.Gone : ViewStates.Visible;

            // Rows dated after the current moment get the accent colour on both date and time.
            // Both colours are set in each branch so a recycled row doesn't keep them.
            if (objPost.UpdatedOn.GetValueOrDefault(objPost.CreatedOn) > DateTime.Now) {
                holder.tvHistoryDate.SetTextColor(Android.Support.V4.Content.ContextCompat.GetColorStateList(context, Resource.Color.colorAccent));
                holder.tvHistoryTime.SetTextColor(Android.Support.V4.Content.ContextCompat.GetColorStateList(context, Resource.Color.colorAccent));
            } else {
                holder.tvHistoryDate.SetTextColor(Android.Support.V4.Content.ContextCompat.GetColorStateList(context, Resource.Color.colorPrimaryDark));
                holder.tvHistoryTime.SetTextColor(Android.Support.V4.Content.ContextCompat.GetColorStateList(context, Resource.Color.colorPrimaryDark));
            }

            // A draft takes over the expiry label to show the draft text in the alert colour, even
            // when ExpireOn is null. It also shows the edit icon and dims the whole row to 40%
            // opacity.
            if (objPost.IsDraft) {
                holder.tvHistoryExpiry.SetTextColor(Android.Support.V4.Content.ContextCompat.GetColorStateList(context, Resource.Color.colorAlert));
                holder.tvHistoryExpiry.Text = context.GetString(Resource.String.text_draft);
                holder.tvHistoryExpiry.Visibility = ViewStates.Visible;
                holder.tvHistoryCountdown.Visibility = ViewStates.Gone;
                holder.ivHistoryEdit.Visibility = ViewStates.Visible;
                convertView.Alpha = 0.4f;
            } else {
                holder.ivHistoryEdit.Visibility = ViewStates.Gone;
                holder.tvHistoryExpiry.SetTextColor(Android.Support.V4.Content.ContextCompat.GetColorStateList(context, Resource.Color.colorPrimaryDark));
                // Restores full opacity, because a recycled row may have been dimmed as a draft.
                convertView.Alpha = 1;
            }

            return convertView;
        }

        /// <summary>
        /// Derives from Java.Lang.Object so it can be stored in View.Tag and read back with a cast.
        /// </summary>
        class ViewHolder : Java.Lang.Object
        {
            public ImageView ivHistory { get; set; }
            public TextView tvHistoryTitle { get; set; }
            public TextView tvHistoryContent { get; set; }
            public TextView tvHistoryAlbum { get; set; }
            public TextView tvHistoryDate { get; set; }
            public TextView tvHistoryTime { get; set; }
            public TextView tvHistoryCountdown { get; set; }
            public TextView tvHistoryExpiry { get; set; }
            public ImageView ivHistoryView { get; set; }
            public ImageView ivHistoryEdit { get; set; }
            /// <summary>
            /// The post this row is currently showing; the decode callback compares it so a late
            /// bitmap isn't applied to a reused row.
            /// </summary>
            public BIPost boundPost { get; set; }
        }
    }
}
