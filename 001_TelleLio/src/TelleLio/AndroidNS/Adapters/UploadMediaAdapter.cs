using System.Collections.Generic;
using System.Threading;
using Android.App;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using Com.Nostra13.Universalimageloader.Core;
using TelleLio.AndroidNS.Helpers;

namespace TelleLio.AndroidNS.Adapters
{
    /// <summary>
    /// Pages the files of a post being written: a picture, or a video's thumbnail made off the
    /// UI thread.
    /// </summary>
    public class UploadMediaAdapter : PagerAdapter
    {
        Activity mContext;
        List<ResourceInfo> mResources;

        public UploadMediaAdapter(Activity pContext, List<ResourceInfo> pResources)
        {
            mContext = pContext;
            mResources = pResources;
        }

        public override int Count => mResources.Count;

        public override bool IsViewFromObject(View view, Java.Lang.Object @object) => view == @object;

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            var resource = mResources[position];
            var view = mContext.LayoutInflater.Inflate(Resource.Layout.row_upload_gallery, container, false);
            var ivMedia = view.FindViewById<ImageView>(Resource.Id.ivUploadMedia);
            var tvVideo = view.FindViewById<TextView>(Resource.Id.tvIsExportedVideo);
            tvVideo.Text = "";
            if (resource.IsImage())
                ImageLoader.Instance.DisplayImage(resource.LocalPath, ivMedia, StaticHelper.GetDisplayImageOptions());
            else
                ThreadPool.QueueUserWorkItem(state => StaticHelper.AddVideoThumbAsync(ivMedia, tvVideo, resource.LocalPath, mContext));
            container.AddView(view);
            return view;
        }

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            container.RemoveView((View)@object);
        }
    }

    /// <summary>
    /// A file to upload with a post: where it is on the device and its media type (1 image,
    /// 3 video). ResourceId 0 marks a file still to upload.
    /// </summary>
    public class ResourceInfo
    {
        public int ResourceId { get; set; }
        public string LocalPath { get; set; }
        public int ResourceType { get; set; }

        public bool IsImage() => ResourceType == 1;
    }
}
