/*
 * Static helpers that an Android activity or view calls directly: device and SIM checks, keyboard
 * hiding, date, pixel and hash conversions, bitmap decoding and sizing, tab icons with badges, and
 * MediaStore queries for images, videos and durations. Nothing in the class keeps its own state.
 * The two download methods run their network work off the UI thread and post view updates back
 * through Activity.RunOnUiThread. DownloadPhotos also reads and replaces the shared
 * TelleLioApp.AllStaff list and writes each changed user to the local user service.
 */
using Android.App;
using Android.OS;
using Android.Net;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Telephony;
using Android.Views;
using TelleLio.AndroidAdmin;
using System;
using Android.Views.InputMethods;
using Android.Content.Res;
using System.Threading;
using Android;
using Com.Nostra13.Universalimageloader.Core;
using Firebase.Iid;
using Android.Util;
using System.Linq;
using System.Collections.Generic;
using TelleLio.AndroidAdmin.Domain;
using static Android.Media.Projection.MediaProjection;
using System.Security.Cryptography;
using System.Text;
using Android.Provider;
using Android.Database;
using SharedCore.AuthServices;
using SharedCore.WebServices;
using Android.Widget;
using TelleLio.Models.Enums;
using TelleLio.Models.Models;
using SharedCore.Domain;
using SharedCore.DataServices.Implementation;
using Java.Util;

namespace TelleLio.AndroidAdmin.Helpers
{
    /// <summary>
    /// Holds only constants and static methods, so it is never meant to be instantiated for state.
    /// </summary>
    public class StaticHelper
    {
        // Connection Constants
        public const int ACTIVATION_SMS = 1;
        public const int ACTIVATION_EMAIL = 2;

        #region Device Helper Methods
        public static bool HasSmsService(Activity activity)
        {
            // Returns true only when the SIM reports Ready; an absent, locked or unknown SIM gives
            // false.
            bool bReturn = false;

            TelephonyManager telMgr = (TelephonyManager)activity.GetSystemService(Context.TelephonyService);

            SimState simState = telMgr.SimState;

            if (simState == SimState.Ready)
            {
                bReturn = true;
            }

            return bReturn;
        }

        public static string GetDeviceName()
        {
            string bReturn = Android.OS.Build.Model;

            return bReturn;
        }

        public static string GetDeviceID()
        {
            string bReturn = string.Empty;

            // Any exception from Firebase is swallowed, so callers get an empty string rather than
            // a failure.
            try
            {
                bReturn = FirebaseInstanceId.Instance.Token;
            }
            catch (Exception e)
            {

            }

            return bReturn;
        }

        #endregion Device Helper Methods

        #region DownloadThumbnail

        public static void DownloadThumbnail(Android.App.Activity activity, ImageView pImageView, LocalAuth pAuth, long resourceId, long resourceType)
        {
            // The thread only starts the async delegate; after the first await the rest may run on
            // a pool thread, so the view is touched only through RunOnUiThread.
            new Thread(new ThreadStart(async delegate {
                TelleLio.Models.Models.BIResourceReturn resR = await new WebHandler().DownloadThumbnail(pAuth, resourceType, resourceId, 0);

                // A failed call, an empty resource list, null file data or bytes that do not
                // decode all leave the image view unchanged, with no error reported.
                if (resR.Success && resR.Resources.Count > 0)
                {
                    TelleLio.Models.Models.BIResource resImg = resR.Resources[0];

                    if(resImg.FileData != null)
                    {
                        Bitmap bitmap = BitmapFactory.DecodeByteArray(resImg.FileData, 0, resImg.FileData.Length);

                        if (bitmap != null)
                        {
                            activity.RunOnUiThread(() => {pImageView.SetImageBitmap(bitmap);
                            });
                        }
                    }
                    
                }

            })).Start();
        }
        #endregion DownloadThumbnail
        #region DownloadPhotosForUserAsync

        public static void DownloadPhotos(Activity pActivity, LocalAuth pAuth, List<long> pUserIds, Action pCompletionHandler)
        {
            // All network and storage work runs on a thread-pool thread so the caller returns at
            // once.
            ThreadPool.QueueUserWorkItem(async delegate
            {
                    APPUserService userService = await APPUserService.NewService();
                    WebHandler handler = new WebHandler();
                    // Users are fetched one at a time in list order; a user with no photo or a
                    // failed call is skipped and the loop continues.
                    foreach (var userId in pUserIds)
                    {
                        BIUserReturn r = await handler.GetProfilePhotoFor(pAuth, userId);
                        if (r != null && r.Success && r.Users.Any() && !String.IsNullOrEmpty(r.Users[0].Photo))
                        {
                            BIUser user = r.Users[0];
                            var photoByteArr = Convert.FromBase64String(r.Users[0].Photo);
                            // A user already in AllStaff gets the decoded photo bytes and is
                            // saved. A user missing from it is built from the returned BIUser,
                            // added and saved. A null list is created first.
                            if (TelleLioApp.AllStaff != null)
                            {
                                APPUser staff = TelleLioApp.AllStaff.Where(x => x.UserId == userId).FirstOrDefault();
                                if (staff != null)
                                {
                                    staff.Photo = photoByteArr;
                                    await userService.InsertOrUpdateUserData(staff);
                                }
                                else
                                {
                                    TelleLioApp.AllStaff.Add(new APPUser(user));
                                    await userService.InsertOrUpdateUserData(new APPUser(user));
                                }
                            }
                            else
                            {
                                TelleLioApp.AllStaff = new List<APPUser>();
                                TelleLioApp.AllStaff.Add(new APPUser(user));
                                await userService.InsertOrUpdateUserData(new APPUser(user));
                            }
                        }
                    }

                    // The completion handler runs before the reload below, so when it fires
                    // AllStaff still holds the list as changed by the loop. Exceptions thrown by
                    // the handler are caught and ignored.
                    pActivity.RunOnUiThread(() =>
                    {
                        try
                        {
                            if (pCompletionHandler != null)
                            {
                                pCompletionHandler();
                            }
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine();
                        }
                    });
                    // Replaces AllStaff with every non-customer user read back from the local
                    // store, so the in-memory list ends up matching what was saved.
                    List<APPUser> usersWithPhotos = await userService.GetAllWithChildren(x => x.RoleId != Roles.CustomerUser, true);
                TelleLioApp.AllStaff = usersWithPhotos;
                
            });
        }

        #endregion

        #region Keyboard Helpers
        public static void HideKeyboard (Activity activity)
        {
            try
            {
                InputMethodManager imm = (InputMethodManager)activity.GetSystemService(Context.InputMethodService);
                View view = activity.CurrentFocus;

                // With no focused view, a fresh unattached View supplies the window token, so the
                // call still runs; any exception is ignored.
                if(view == null)
                {
                    view = new View(activity);
                }
                imm.HideSoftInputFromWindow(view.WindowToken, 0);
            }
            catch(Exception e)
            {

            }
        }
        #endregion Keyboard Helpers
        #region DateTime Conversions

        public static DateTime GetDateFromTicks(string pTicksStr)
        {
            // Throws FormatException or OverflowException when the string is not a valid long.
            // Ticks count 100-nanosecond intervals from 0001-01-01, and the result has Kind
            // Unspecified.
            long ticks = long.Parse(pTicksStr);

            return new DateTime(ticks);
        }

        public static DateTime GetDateFromTicks(long pTicks)
        {
            return new DateTime(pTicks);
        }

        #endregion DateTime Conversions

        public static ProgressDialog GetLoadingDialog(Context ctx)
        {
            // The dialog is shown at once and cannot be dismissed with Back, so the caller must
            // keep it and dismiss it.
            ProgressDialog loadingDialog = new ProgressDialog(ctx);
            loadingDialog.Show();
            // The custom layout is set after Show so it replaces the content the dialog builds
            // when first shown; the transparent window background leaves only the layout visible.
            loadingDialog.SetContentView(Resource.Layout.progress_layout);
            loadingDialog.SetCancelable(false);
            loadingDialog.Window.SetBackgroundDrawable(new Android.Graphics.Drawables.ColorDrawable(Color.Transparent));

            return loadingDialog;
        }


        /// <summary>
        /// Hashes the UTF-8 bytes of the input and returns 64 lowercase hex characters, two per
        /// byte from the "x2" format. A null input throws.
        /// </summary>
        public static string GetSha256Hash(string inStr)
        {
            SHA256Managed sha256 = new SHA256Managed();

            StringBuilder sb = new StringBuilder();

            byte[] bytes = sha256.ComputeHash(Encoding.UTF8.GetBytes(inStr), 0, Encoding.UTF8.GetByteCount(inStr));
            foreach (byte b in bytes)
            {
                sb.Append(b.ToString("x2"));
            }

            return sb.ToString();
        }
        public static int ConvertPixelsToDp(float pixelValue, Context c)
        {
            // Truncates toward zero: 100 px at density 3.0 gives 33 dp.
            var dp = (int)((pixelValue) / c.Resources.DisplayMetrics.Density);
            return dp;
        }
        /// <summary>
        /// Convert DPs to pixels
        /// </summary>
        /// <param name="dp"></param>
        /// <param name="c"></param>
        /// <returns></returns>
        public static float ConvertDpToPixels(float dp, Context c)
        {
            // No rounding here: 20 dp at density 2.625 gives 52.5, and callers cast to int when
            // they need whole pixels.
            return dp * c.Resources.DisplayMetrics.Density;
        }

        // Image Loader Helper Methods (UniversalImageLoader)
        public static Bitmap LoadAndResizeBitmap(string fileName, int width, int height)
        {
            BitmapFactory.Options options = new BitmapFactory.Options();
            // The first decode reads only the image bounds into options and allocates no pixels.
            options.InJustDecodeBounds = true;

            BitmapFactory.DecodeFile(fileName, options);

            int outHeight = options.OutHeight;
            int outWidth = options.OutWidth;
            int inSampleSize = 1;


            if (outHeight > height || outWidth > width)
            {
                // The factor comes from the shorter side, so the image is never shrunk below the
                // requested size on that side. Example: a 4000x3000 file with a 800x600 target
                // gives 3000 / 600 = 5.
                inSampleSize = outWidth > outHeight ? outHeight / height : outWidth / width;
            }

            options.InSampleSize = inSampleSize;

            // The second decode, with the sample size set, produces the actual reduced bitmap.
            options.InJustDecodeBounds = false;

            Bitmap resizedBitmap = BitmapFactory.DecodeFile(fileName, options);

            return resizedBitmap;
        }

        public static DisplayImageOptions GetDisplayImageOptions()
        {
            // The stub drawable shows while loading, for an empty URI and on failure. Images are
            // cached in memory and on disk, rotated by their Exif data, and decoded as RGB_565,
            // which uses 2 bytes per pixel instead of 4.
            DisplayImageOptions bReturn = new DisplayImageOptions.Builder()
                         .ShowImageOnLoading(Resource.Drawable.ic_stub) // resource or drawable
                         .ShowImageForEmptyUri(Resource.Drawable.ic_stub) // resource or drawable
                         .ShowImageOnFail(Resource.Drawable.ic_stub) // resource or drawable
                         .CacheInMemory(true)
                         .CacheOnDisk(true)
                         .ConsiderExifParams(true)
                         .BitmapConfig(Bitmap.Config.Rgb565)
                         .Build();

            return bReturn;
        }

        public static int CalculateInSampleSize(BitmapFactory.Options options, int reqWidth, int reqHeight)
        {
            // Raw height and width of image
            float height = options.OutHeight;
            float width = options.OutWidth;
            double inSampleSize = 1D;

            // Images already within the requested size keep a factor of 1.
            if (height > reqHeight || width > reqWidth)
            {
                int halfHeight = (int)(height / 2);
                int halfWidth = (int)(width / 2);

                // Calculate the largest inSampleSize value that is a power of 2 and keeps both
                // height and width larger than the requested height and width.
                while ((halfHeight / inSampleSize) > reqHeight && (halfWidth / inSampleSize) > reqWidth)
                {
                    // Doubles until half the image divided by the factor would no longer exceed
                    // both targets. Example: 4000x3000 with 500x500 requested: halves 2000x1500,
                    // factor 1, then 2, then 4; 2000 / 4 = 500 is not over 500, so 4 is returned
                    // and the decode is 1000x750.
                    inSampleSize *= 2;
                }
            }

            return (int)inSampleSize;
        }

        /// <summary>
        ///  Obtain screen width in pixels
        /// </summary>
        /// <returns>screen width in pixels</returns>
        public static int GetScreenWidthPx()
        {
            DisplayMetrics displayMetrics = new DisplayMetrics();
            int widthPixels = 0;

            try
            {
                DisplayMetrics dm = Android.Content.Res.Resources.System.DisplayMetrics;
                // Converts the system width to whole dp, then back to px with the application's
                // metrics, so the result may lose a pixel to truncation. Example: 1080 px at 2.625
                // gives 411 dp, then 1078.875, cast to 1078. Any failure returns 0.
                widthPixels = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, (int)(dm.WidthPixels / dm.Density), Android.App.Application.Context.Resources.DisplayMetrics);
            }
            catch (Exception e)
            {

            }

            return widthPixels; 
        }

        public static string GetDeviceType()
        {
            string deviceName = "";

            // Combines the model, the string form of the SDK version enum and the text "
            // (Android)".
            deviceName = Build.Model + " " + Build.VERSION.SdkInt.ToString() + " (Android)";

            return deviceName;
        }
        #region Video Thumb

        public static void AddVideoThumbAsync(ImageView iv, TextView tv, string fileUrl, Activity activity)
        {
            if (!string.IsNullOrEmpty(fileUrl))
            {
                // Takes the text after the first ':' in the file's path, so the URL must contain a
                // ':' or the indexing throws.
                string path = new Java.IO.File(fileUrl).Path.Split(new[] { ':' })[1];
                // The thumbnail and duration are computed on the calling thread; only the view
                // updates are posted to the UI thread.
                Bitmap vidImgBm = Android.Media.ThumbnailUtils.CreateVideoThumbnail(path, Android.Provider.ThumbnailKind.MicroKind);

                var vidSpan = GetVideoDuration(activity, path);
                // Hours appear only when non-zero: 1 h 2 min 5 s becomes "01:02:05", and 75 s
                // becomes "01:15".
                var vidTimeSpanStr =  vidSpan.Hours > 0 ? string.Format("{0:D2}:{1:D2}:{2:D2}", vidSpan.Hours, vidSpan.Minutes, vidSpan.Seconds) :  string.Format("{0:D2}:{1:D2}", vidSpan.Minutes, vidSpan.Seconds);
                activity.RunOnUiThread(() =>
                {
                    using (vidImgBm)
                    {
                        iv.SetImageBitmap(vidImgBm);
                    }
                    // The text view is optional; null skips the duration label.
                    if (tv != null)
                    {
                        tv.Text = vidTimeSpanStr;
                    }
                });
            }
        }

        public static TimeSpan GetVideoDuration(Context act, string filePath)
        {
            long duration = 0;
            try
            {

                // Looks up the external video table for the row whose Data column equals the given
                // path and reads only its duration in milliseconds.
                var vidInfoQuery = act.ContentResolver.Query(Android.Provider.MediaStore.Video.Media.ExternalContentUri,
                    new string[] { Android.Provider.MediaStore.Video.IVideoColumns.Duration },
                        Android.Provider.MediaStore.Video.IVideoColumns.Data + "=?", new string[] { filePath },
                        null);

                if (vidInfoQuery != null)
                {
                    // No matching row leaves duration at 0, which returns TimeSpan.Zero, the same
                    // result as a failed query.
                    if (vidInfoQuery.MoveToFirst())
                    {
                        duration = vidInfoQuery.GetLong(0);
                    }
                    vidInfoQuery.Close();
                }
                vidInfoQuery = null;
            }
            catch (Exception e)
            {
                SharedCore.Helper.MasterLogger.LogMsg("Could not get video duration", e);
                duration = 0;
            }

            return TimeSpan.FromMilliseconds(duration);
        }

        #endregion
        #region Menu Icons

        public static View SetTabIconView(Context pContext, int pDrawableId, Color pIconColor, long pBadgeNumber = 0, int iconDPSize = 20)
        {

            LinearLayout.LayoutParams LayoutParameters = new
            LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent);

            // Icon and badge sizes are converted from dp to whole pixels. The badge is a fixed 15
            // dp circle aligned to the top.
            var iconParams = new RelativeLayout.LayoutParams((int)ConvertDpToPixels(iconDPSize, pContext), (int)ConvertDpToPixels(iconDPSize, pContext));
            var badgeparams = new RelativeLayout.LayoutParams((int)ConvertDpToPixels(15, pContext), (int)ConvertDpToPixels(15, pContext));
            badgeparams.AddRule(LayoutRules.AlignParentTop);
            // The left margin of half the icon width, using integer division (20 dp gives 10 dp),
            // puts the badge over the icon's right half. SetClipChildren(false) lets it draw past
            // the bounds.
            badgeparams.SetMargins((int)ConvertDpToPixels(iconDPSize / 2, pContext), 0, 0, 0);



            //Table Top Icon
            RelativeLayout iconView = new RelativeLayout(pContext);
            iconView.SetClipChildren(false);

            //Badge
            ThemeTextView badge = new ThemeTextView(pContext);
            GradientDrawable badgeDrawable = new GradientDrawable();
            badgeDrawable.SetColor((int)TelleLioApp.Theme.PrimaryColor); // Color you want
            badgeDrawable.SetShape(ShapeType.Oval);
            badge.Background = badgeDrawable;
            badge.SetTextColor(TelleLioApp.Theme.PrimaryTextColor);
            badge.Type = LabelType.SubtitleText;
            badge.SetTextSize(ComplexUnitType.Px, ConvertDpToPixels(8, pContext));
            badge.Gravity = GravityFlags.Center;
            badge.ClipToOutline = false;
            // Counts above 99 show "+" so the text fits the small circle; a count of 0 hides the
            // badge below.
            if (pBadgeNumber > 99)
            {
                badge.Text = "+";
            }
            else
            {
                badge.Text = pBadgeNumber.ToString();
            }
            badge.TextAlignment = TextAlignment.Center;
            // Image
            ImageView imageView = new ImageView(pContext);

            iconView.LayoutParameters = LayoutParameters;
            imageView.LayoutParameters = iconParams;
            badge.LayoutParameters = badgeparams;

            iconView.AddView(imageView);
            iconView.AddView(badge);
            if (pBadgeNumber == 0)
            {
                badge.Visibility = ViewStates.Gone;
            }

            // add Drawable image to Image View
            Drawable icon = pContext.GetDrawable(pDrawableId).Mutate();
            icon.SetColorFilter(new PorterDuffColorFilter(pIconColor, PorterDuff.Mode.SrcIn));
            imageView.SetImageDrawable(icon);

            return iconView;
        }
        #endregion

        public static List<MediaFile> GetAllMedias(Activity act)
        {

            List<MediaFile> allImagesPaths = new List<MediaFile>();
            string[] projection = { MediaStore.Images.ImageColumns.Id, MediaStore.Images.Media.InterfaceConsts.Data, MediaStore.Images.Media.InterfaceConsts.BucketDisplayName, MediaStore.Images.Media.InterfaceConsts.DateAdded };

            string[] vidProjection = { MediaStore.Video.VideoColumns.Id, MediaStore.Video.Media.InterfaceConsts.Data, MediaStore.Video.Media.InterfaceConsts.BucketDisplayName, MediaStore.Video.Media.InterfaceConsts.DateAdded };


            // MediaType values stored on each entry: 1 for images and 3 for videos.
            const int image = 1;
            const int video = 3;

            string prefixPath = "file://";

            //Query external images
            ICursor imageExternalCursor = act.ContentResolver.Query(MediaStore.Images.Media.ExternalContentUri, projection, null, null, "date_added DESC");
            if (imageExternalCursor != null && imageExternalCursor.MoveToFirst())
            {

                do
                {
                    long id = imageExternalCursor.GetLong(0);
                    // An id already collected from any earlier query, image or video, is skipped,
                    // so the first source queried wins. The check scans the whole list for every
                    // row.
                    if (allImagesPaths.Where(x => x.Id == id).Count() == 0)
                    {
                        MediaFile medInfo = new MediaFile();
                        medInfo.Id = id;
                        medInfo.Url = prefixPath + imageExternalCursor.GetString(1);
                        medInfo.Album = imageExternalCursor.GetString(2);
                        medInfo.DateAdded = new DateTime(imageExternalCursor.GetLong(3));
                        medInfo.MediaType = image;
                        allImagesPaths.Add(medInfo);
                    }
                } while (imageExternalCursor.MoveToNext());
                imageExternalCursor.Close();
            }

            //Query internal images
            ICursor imageInternalCursor = act.ContentResolver.Query(MediaStore.Images.Media.InternalContentUri, projection, null, null, "date_added DESC");
            if (imageInternalCursor != null && imageInternalCursor.MoveToFirst())
            {
                do
                {

                    long id = imageInternalCursor.GetLong(0);
                    if (allImagesPaths.Where(x => x.Id == id).Count() == 0)
                    {
                        MediaFile medInfo = new MediaFile();
                        medInfo.Id = id;
                        medInfo.Url = prefixPath + imageInternalCursor.GetString(1);
                        medInfo.Album = imageInternalCursor.GetString(2);
                        medInfo.DateAdded = new DateTime(imageInternalCursor.GetLong(3));
                        medInfo.MediaType = image;
                        allImagesPaths.Add(medInfo);
                    }
                } while (imageInternalCursor.MoveToNext());
                imageInternalCursor.Close();
            }


            //Query internal Videos
            ICursor vidInteralCursor = act.ContentResolver.Query(MediaStore.Video.Media.InternalContentUri, vidProjection, null, null, "date_added DESC");
            if (vidInteralCursor != null && vidInteralCursor.MoveToFirst())
            {
                do
                {

                    long id = vidInteralCursor.GetLong(0);
                    if (allImagesPaths.Where(x => x.Id == id).Count() == 0)
                    {
                        MediaFile medInfo = new MediaFile();
                        medInfo.Id = id;
                        medInfo.Url = prefixPath + vidInteralCursor.GetString(1);
                        medInfo.Album = vidInteralCursor.GetString(2);
                        medInfo.DateAdded = new DateTime(vidInteralCursor.GetLong(3));
                        medInfo.MediaType = video;
                        allImagesPaths.Add(medInfo);
                    }
                } while (vidInteralCursor.MoveToNext());
                vidInteralCursor.Close();
            }

            //Query external videos
            ICursor vidExternalCursor = act.ContentResolver.Query(MediaStore.Video.Media.ExternalContentUri, vidProjection, null, null, "date_added DESC");
            if (vidExternalCursor != null && vidExternalCursor.MoveToFirst())
            {
                do
                {

                    long id = vidExternalCursor.GetLong(0);
                    if (allImagesPaths.Where(x => x.Id == id).Count() == 0)
                    {
                        MediaFile medInfo = new MediaFile();
                        medInfo.Id = id;
                        medInfo.Url = prefixPath + vidExternalCursor.GetString(1);
                        medInfo.Album = vidExternalCursor.GetString(2);
                        medInfo.DateAdded = new DateTime(vidExternalCursor.GetLong(3));
                        medInfo.MediaType = video;
                        allImagesPaths.Add(medInfo);
                    }
                } while (vidExternalCursor.MoveToNext());
                vidExternalCursor.Close();
            }

            // The four result sets are merged into one list, newest first, by DateAdded. That
            // value is built from the raw date_added column, so the order follows that column.
            return allImagesPaths.OrderByDescending(x => x.DateAdded).ToList();
        }

        public static Calendar GetJavaCalendarForDate(DateTime curDt)
        {
            // The calendar starts at the current instant in the default time zone. Only year to
            // minute are overwritten, so seconds and milliseconds keep the current time's values.
            Calendar javaCal = Calendar.GetInstance(Java.Util.TimeZone.Default);
            javaCal.Set(CalendarField.Year, curDt.Year);
            javaCal.Set(CalendarField.Month, curDt.Month - 1); // Apparently java months are 0 based, and dotnet 1 based
            javaCal.Set(CalendarField.Date, curDt.Day);
            javaCal.Set(CalendarField.HourOfDay, curDt.Hour);
            javaCal.Set(CalendarField.Minute, curDt.Minute);

            return javaCal;
        }
    }
}
