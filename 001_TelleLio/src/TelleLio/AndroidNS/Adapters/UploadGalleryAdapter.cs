/*
 * Shows a row per media file, or per upload draft when the media list is null, each with a
 * thumbnail. The URL and media type come from whichever list is in use. Type 1 is handed to
 * Universal Image Loader. Any other type shows a play icon at once, then starts a thread that
 * calls StaticHelper.AddVideoThumbAsync with the row's views. Count follows the same choice of
 * list, so positions line up with GetView.
 */
using System.Collections.Generic;
using System.Threading;

using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.Content;
using Android.Views;
using Android.Widget;

using TelleLio.AndroidNS.Helpers;
using TelleLio.AndroidNS.domain;
using Com.Nostra13.Universalimageloader.Core;
using SharedCore.Domain;

namespace TelleLio.AndroidNS.Adapters
{
    public class UploadGalleryAdapter : BaseAdapter
    {
        LayoutInflater inflater;
        HomeActivity context;
        List<MediaFile> medias = new List<MediaFile>();
        List<BIUploadDraft> drafts = new List<BIUploadDraft>();

        public UploadGalleryAdapter(List<MediaFile> files, List<BIUploadDraft> drfts, HomeActivity context)
        {
            medias = files;
            drafts = drfts;
            this.context = context;
            inflater = LayoutInflater.From(context);
        }

        /// <summary>
        /// Returns the position itself, converted to a Java object, rather than the file at that
        /// position.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return position;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            if (convertView == null)
                convertView = inflater.Inflate(Resource.Layout.row_upload_gallery, parent, false);

            // A new holder is built on each call and not stored on the view, so child views are
            // looked up on every bind.
            var holder = new ViewHolder();
            holder.imageView = convertView.FindViewById<ImageView>(Resource.Id.ivUploadMedia);
            holder.textView = convertView.FindViewById<TextView>(Resource.Id.tvIsExportedVideo);

            // medias is used whenever it isn't null, even if empty; drafts is read only when
            // medias is null.
            int fileType = medias != null ? medias[position].MediaType : drafts[position].MediaType;
            string fileUrl = medias != null ? medias[position].Url : drafts[position].FileUrl;
            // The row's file is kept on its image view, so a thumbnail that finishes after the
            // view was reused for another row is dropped.
            holder.imageView.Tag = fileUrl;
            
            if (fileType == 1) 
            {
                ImageLoader.Instance.DisplayImage(fileUrl, holder.imageView, StaticHelper.GetDisplayImageOptions());
                // The label is cleared for both types so a recycled row doesn't keep earlier text.
                holder.textView.Text = "";
            }
            else
            {
                // The play icon is shown right away, before the background thread starts on the
                // video thumbnail.
                holder.imageView.SetImageDrawable(ContextCompat.GetDrawable(context, Resource.Drawable.av_play));
                holder.textView.Text = "";
                
                Thread thread = new Thread(new ThreadStart(delegate
                {
                    StaticHelper.AddVideoThumbAsync(holder.imageView, holder.textView, fileUrl, context);
                }));
                thread.Start();
            }

            return convertView;
        }

        public override int Count { get { return medias == null ? drafts.Count : medias.Count; } }

        class ViewHolder
        {
            public ImageView imageView;
            public TextView textView;
        }
    }
}
