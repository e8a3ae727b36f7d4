/*
 * Shows a chat photo preview. The opener passes the photo bytes through a per-user cache under
 * "currentChatPhotoPreview" rather than in the intent. OnCreate reads the first cached entry,
 * decodes a downsampled bitmap, and hands it to PreviewPhotosFragment inside content_frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.OS;
using TelleLio.AndroidNS.backend;
using TelleLio.AndroidNS.fragments;
using TelleLio.AndroidNS.Helpers;
using SharedCore;
using SharedCore.Helpers;

namespace TelleLio.AndroidNS
{
    [Activity(Label = "Preview Photo", MainLauncher = false, Icon = "@drawable/ic_launcher", Theme = "@style/MyAppTheme")]
    public class PreviewPhotoActivity : BaseActivity
    {
        public static void OpenActivity(Context pCtx, byte[] photo)
        {
            try
            {
                Intent intent = new Intent(pCtx, typeof(PreviewPhotoActivity));

                var photoList = new List<byte[]> { photo };
                // The cache is written before StartActivity so the data is there when OnCreate
                // reads it. Any exception is only logged, and the activity is then not started.
                DataHelper.SaveCachedListData<byte[]>(photoList, "currentChatPhotoPreview", BookItApp.Auth.UserId);

                pCtx.StartActivity(intent);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.previewphotolayout);

            var lastPhoto = DataHelper.GetCachedListData<byte[]>("currentChatPhotoPreview", BookItApp.Auth.UserId);
            // When the cache is missing or empty, the bitmap stays null and the fragment receives
            // a one-item list holding null.
            Bitmap bitmap = null;

            if (lastPhoto != null && lastPhoto.Data != null && lastPhoto.Data.Count > 0)
            {
                var photoArray = lastPhoto.Data.First();
                BitmapFactory.Options options = new BitmapFactory.Options();
                int reqWith = 100;
                int reqHeight = 100;
                // The sample size is computed against a 100 by 100 target, from the source size
                // read by a bounds-only decode. Decoding then skips pixels by that
                // factor.
                options.InJustDecodeBounds = true;
                BitmapFactory.DecodeByteArray(photoArray, 0, photoArray.Length, options);
                options.InSampleSize = StaticHelper.CalculateInSampleSize(options, reqWith, reqHeight);
                options.InJustDecodeBounds = false;


                // The second decode keeps the computed InSampleSize and now produces pixels.
                bitmap = BitmapFactory.DecodeByteArray(photoArray, 0, photoArray.Length, options);
            }

            var transaction = SupportFragmentManager.BeginTransaction();
            var fragment = new PreviewPhotosFragment(new List<Bitmap> { bitmap });

            // The fragment is tagged "Preview" when it replaces the frame contents.
            transaction.Replace(Resource.Id.content_frame, fragment, "Preview");
            transaction.Commit();
        }
    }
}
