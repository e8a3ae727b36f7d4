/*
 * Shows a special request: the instructions and message passed in the intent, plus a row of photos
 * read from the data cache. OnCreate decodes the cached photo bytes into mPhotos, fills the text
 * views and builds one clickable image view per photo. Tapping a photo calls ViewPhoto, which puts
 * PreviewPhotosFragment over the screen with the full list, starting at that photo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.App;
using Android.Text;
using Android.Views;
using Android.Widget;
using TelleLio.AndroidAdmin.Fragments;
using TelleLio.AndroidAdmin.Helpers;
using TelleLio.Models.Models;
using BookItCore.AppLocalization;
using SharedCore.Helpers;

namespace TelleLio.AndroidAdmin
{
    /// <summary>
    /// Activity SpecialRequestsActivity
    /// </summary>
    /// <seealso cref="BookIt.AndroidAdmin.BaseActivity" />
    [Activity(Label = "Special Request", MainLauncher = false, Theme = "@style/MyAppTheme")]
    public class SpecialRequestActivity : BaseActivity
    {

        #region Public Properties

        /// <summary>
        /// Decoded photos in cache order; ViewPhoto passes this whole list to the preview fragment.
        /// </summary>
        public List<Bitmap> mPhotos;

        #endregion

        #region Private Properties

        private BIServiceSpecialOptions mOptions;

        #endregion

        #region Public Methods

        /// <summary>
        /// Only the two strings travel in the intent; the photos are read from the
        /// "currentApptPhotos" cache in OnCreate, so they have to be cached before this is called.
        /// Any exception is written to the console, and the activity is then not opened.
        /// </summary>
        public static void OpenActivity(Context pCtx, string pInstructions, string pMessage)
        {
            try
            {
                var intent = new Intent(pCtx, typeof(SpecialRequestActivity));
                intent.PutExtra("instructions", pInstructions);
                intent.PutExtra("message", pMessage);
                pCtx.StartActivity(intent);
            }
            catch (Exception ex)
            {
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

            RegisterSubclass(this);

            // Set our view from the "main" layout resource
            SetContentView(Resource.Layout.layout_specialrequest);

            var instructions = this.Intent.GetStringExtra("instructions");
            var message = this.Intent.GetStringExtra("message");

            // The cache entry is looked up by the user id of a LocalAuth built for this package.
            var auth = new SharedCore.AuthServices.LocalAuth(this.PackageName);
            var photos = DataHelper.GetCachedListData<byte[]>("currentApptPhotos", auth.UserId);
            mPhotos = new List<Bitmap>();
            if (photos != null)
            {
                var byteArrayList = photos.Data;
                if (byteArrayList != null)
                {
                    foreach (var byteArray in byteArrayList)
                    {
                        // Default options decode each photo at full size. Bytes that cannot be
                        // decoded give null and are skipped, so mPhotos can be shorter than the
                        // cached list.
                        var options = new BitmapFactory.Options();
                        Bitmap photo = BitmapFactory.DecodeByteArray(byteArray, 0, byteArray.Length, options);
                        if (photo != null)
                        {
                            mPhotos.Add(photo);
                        }
                    }
                }
            }

            //PopulateFields
            var tvInstructions = FindViewById<ThemeTextView>(Resource.Id.layout_special_instructions_textview);
            var tvTitleMessage = FindViewById<ThemeTextView>(Resource.Id.layout_special_title_message);
            var tvMessage = FindViewById<ThemeTextView>(Resource.Id.layout_special_message);
            var llPhotos = FindViewById<LinearLayout>(Resource.Id.layout_special_photos_linearlayout);

            tvInstructions.Text = instructions;
            tvTitleMessage.Type = LabelType.SubtitleText;
            tvTitleMessage.Text = Labels.common_request;
            // A null or whitespace-only message shows a localized placeholder instead.
            tvMessage.Text = !string.IsNullOrWhiteSpace(message) ? message : Messages.common_noMessagesEntered;

            // Numbering starts at 1: the view for photo i-1 gets Tag i, and ViewPhoto subtracts 1
            // again. With three photos the tags are 1, 2 and 3, and tapping the second opens the
            // preview at index 1.
            for (int i = 1; i <= mPhotos.Count; i++)
            {
                var imageView = new ImageView(this);
                // Each view has weight 1, so the photos share the layout's space evenly, with
                // 5-pixel margins on each side.
                LinearLayout.LayoutParams imageViewParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent);
                imageViewParams.SetMargins(5, 0, 5, 0);
                imageViewParams.Weight = 1;
                imageView.LayoutParameters = imageViewParams;

                imageView.Background = GetDrawable(Resource.Drawable.background_white_border);
                imageView.SetScaleType(ImageView.ScaleType.CenterInside);
                imageView.Tag = i;
                imageView.Enabled = true;
                imageView.Clickable = true;
                imageView.Click += (s, e) =>
                {
                    // The handler captures its own imageView, because the variable is declared
                    // inside the loop body.
                    ViewPhoto(imageView);
                };
                imageView.SetImageBitmap(mPhotos.ElementAt(i - 1));
                llPhotos.AddView(imageView);
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
        }

        private void ViewPhoto(ImageView pImageView)
        {
            // Tag holds the 1-based number that was set when the view was built.
            int index = (int)pImageView.Tag;
            if (mPhotos != null)
            {
                Android.Support.V4.App.FragmentManager fm = SupportFragmentManager;
                Android.Support.V4.App.FragmentTransaction ft = fm.BeginTransaction();
                // The preview is added to the back stack, so Back removes it and returns to this
                // screen.
                ft.Replace(Resource.Id.fragment_container_framelayout, new PreviewPhotosFragment(mPhotos, (index - 1)), "Preview");
                ft.AddToBackStack("photoPreviewFragment");
                ft.Commit();
            }
        }
        #endregion
    }
}
