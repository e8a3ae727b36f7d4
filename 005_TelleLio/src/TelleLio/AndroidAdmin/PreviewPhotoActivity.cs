using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.App;
using TelleLio.AndroidAdmin.Domain;
using TelleLio.AndroidAdmin.Fragments;
using TelleLio.AndroidAdmin.Helpers;
using SharedCore.Helpers;

namespace TelleLio.AndroidAdmin
{
    /// <summary>
    /// Activity PreviewPhotoActivity
    /// </summary>
    /// <seealso cref="BookIt.AndroidAdmin.BaseActivity" />
    [Android.App.Activity(Label = "Preview Photo", MainLauncher = false, Theme = "@style/MyAppTheme")]
	public class PreviewPhotoActivity : BaseActivity
	{
        
        #region Public Methods

        /// <summary>
        /// Opens the activity.
        /// </summary>
        /// <param name="pCtx">The p CTX.</param>
        /// <param name="photo">The photo.</param>
        public static void OpenActivity(Context pCtx, byte[] photo)
        {
            try
            {
                var intent = new Intent(pCtx, typeof(PreviewPhotoActivity));

                // The photo travels through the per-user cache rather than the intent, so the new
                // activity reads it back under the same key and user id.
                var photos = new List<byte[]> { photo };
                DataHelper.SaveCachedListData(photos, "currentChatPhotoPreview", BookItApp.Auth.UserId);

                pCtx.StartActivity(intent);
            }
            catch (Exception ex)
            {
                // Any failure here is only logged; the caller gets no signal and the screen simply
                // does not open.
                System.Console.WriteLine(ex);
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Called when the activity is first created.
        /// </summary>
        /// <param name="savedInstanceState">If the activity is being re-initialized after
        /// previously being shut down then this Bundle contains the data it most
        /// recently supplied in OnSaveInstanceState(Bundle). <b>Note: Otherwise it is null.</b></param>
        protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			// Set our view from the "main" layout resource
			SetContentView(Resource.Layout.layout_fragment_container);

            //Get photos from cache
            var photoData = DataHelper.GetCachedListData<byte[]>("currentChatPhotoPreview", BookItApp.Auth.UserId);
            Bitmap bitmap = null;
            // With no cached photo, bitmap stays null and the fragment still receives a
            // one-element list holding null.
            if (photoData != null && photoData.Data != null && photoData.Data.Count > 0)
            {
                var byteArray = photoData.Data.First();
                BitmapFactory.Options options = new BitmapFactory.Options
                {
                    InJustDecodeBounds = true
                };
                // OutHeight and OutWidth are read from the bytes by a bounds-only decode, so the
                // sample size comes from the photo's real size.
                BitmapFactory.DecodeByteArray(byteArray, 0, byteArray.Length, options);
                options.InSampleSize = StaticHelper.CalculateInSampleSize(options, 100, 100);
                options.InJustDecodeBounds = false;
                bitmap = BitmapFactory.DecodeByteArray(byteArray, 0, byteArray.Length, options);
            }

            FragmentManager fm = SupportFragmentManager;
            FragmentTransaction ft = fm.BeginTransaction();
            // Index 0 always selects the single bitmap put into the list.
            ft.Replace(Resource.Id.fragment_container_framelayout, new PreviewPhotosFragment(new List<Bitmap>() {bitmap}, 0), "Preview");
            ft.Commit();
        }
        #endregion
    }
}
