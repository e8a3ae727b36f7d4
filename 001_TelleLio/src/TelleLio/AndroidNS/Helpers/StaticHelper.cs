/*
 * Gathers Android helpers used across screens: device queries, a loading dialog, dp and
 * screen-width conversions, bitmap decoding and sampling, video thumbnails, staff photo download,
 * calendar conversion and link opening. LoadAndResizeBitmap depends on CalculateInSampleSize
 * between its two decodes. DownloadPhotos works on the thread pool, writes to the local database
 * and replaces BookItApp.AllStaff before calling back on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Telephony;
using Android.Util;
using Android.Widget;
using Com.Nostra13.Universalimageloader.Core;
using Firebase.Iid;
using SharedCore.AuthServices;
using SharedCore.DataServices.Implementation;
using SharedCore.Domain;
using SharedCore.WebServices;
using TelleLio.Models.Enums;

namespace TelleLio.AndroidNS.Helpers
{
    /// <summary>Device, image and dialog helpers used across the screens.</summary>
    public static class StaticHelper
    {
        public static bool HasSmsService(Activity activity)
        {
            var telMgr = (TelephonyManager)activity.GetSystemService(Context.TelephonyService);
            // Only the Ready state counts, so a missing, locked or not yet loaded SIM gives false.
            return telMgr.SimState == SimState.Ready;
        }

        public static string GetDeviceName() => Build.Model;

        /// <summary>The device's push token, empty when it cannot be read.</summary>
        public static string GetDeviceID()
        {
            try
            {
                return FirebaseInstanceId.Instance.Token;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        public static string GetDeviceType() => Build.Model + " " + Build.VERSION.SdkInt.ToString() + " (Android)";

        /// <summary>Shows a modal, non-cancelable spinner; the caller dismisses it.</summary>
        public static ProgressDialog GetLoadingDialog(this Context ctx)
        {
            var loadingDialog = new ProgressDialog(ctx);
            // Show comes before SetContentView because a ProgressDialog builds its own layout when
            // first shown, which would replace a content view set earlier.
            loadingDialog.Show();
            loadingDialog.SetContentView(Resource.Layout.progress_layout);
            loadingDialog.SetCancelable(false);
            // A transparent window background leaves only the custom layout visible.
            loadingDialog.Window.SetBackgroundDrawable(new Android.Graphics.Drawables.ColorDrawable(Color.Transparent));
            return loadingDialog;
        }

        /// <summary>
        /// For example, 16 dp at density 2.0 gives 32 px.
        /// </summary>
        public static float ConvertDpToPixels(float dp, Context c) => dp * c.Resources.DisplayMetrics.Density;

        public static int GetScreenWidthPx()
        {
            try
            {
                DisplayMetrics dm = Android.Content.Res.Resources.System.DisplayMetrics;
                // Takes the width in dp, truncated, and converts it back to pixels. For example,
                // 1080 px at density 2.625 gives 411 dp, then 1078.875, so 1078 is returned. Any
                // exception gives 0.
                return (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, (int)(dm.WidthPixels / dm.Density), Application.Context.Resources.DisplayMetrics);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>The largest power of two that keeps the decoded image above the requested size.</summary>
        public static int CalculateInSampleSize(BitmapFactory.Options options, int reqWidth, int reqHeight)
        {
            int inSampleSize = 1;
            if (options.OutHeight > reqHeight || options.OutWidth > reqWidth)
            {
                int halfHeight = options.OutHeight / 2;
                int halfWidth = options.OutWidth / 2;
                // Doubles only while both halves stay above the request. For example, 4000x3000
                // requested at 800x600 has halves 2000x1500, so the size goes 1 to 2 to 4 and
                // stops at 4 because 500 is not above 800. The decode is then about 1000x750.
                while ((halfHeight / inSampleSize) > reqHeight && (halfWidth / inSampleSize) > reqWidth)
                {
                    inSampleSize *= 2;
                }
            }
            return inSampleSize;
        }

        /// <summary>Decodes a file sampled down to about the given size.</summary>
        public static Bitmap LoadAndResizeBitmap(string fileName, int width, int height)
        {
            // The first pass only fills OutWidth and OutHeight without loading pixels, which the
            // sample size needs.
            var options = new BitmapFactory.Options { InJustDecodeBounds = true };
            BitmapFactory.DecodeFile(fileName, options);
            options.InSampleSize = CalculateInSampleSize(options, width, height);
            // Left true, the second DecodeFile would also return no bitmap.
            options.InJustDecodeBounds = false;
            return BitmapFactory.DecodeFile(fileName, options);
        }

        /// <summary>
        /// A null array gives a null bitmap instead of a decode call.
        /// </summary>
        public static Bitmap GetBitmap(byte[] pBytes) => pBytes == null ? null : BitmapFactory.DecodeByteArray(pBytes, 0, pBytes.Length);

        public static DisplayImageOptions GetDisplayImageOptions()
        {
            // The same stub drawable covers loading, an empty uri and failure, and Rgb565 stores
            // two bytes per pixel.
            return new DisplayImageOptions.Builder()
                .ShowImageOnLoading(Resource.Drawable.ic_stub)
                .ShowImageForEmptyUri(Resource.Drawable.ic_stub)
                .ShowImageOnFail(Resource.Drawable.ic_stub)
                .CacheInMemory(true)
                .CacheOnDisk(true)
                .ConsiderExifParams(true)
                .BitmapConfig(Bitmap.Config.Rgb565)
                .Build();
        }

        /// <summary>Sets a video's thumbnail and its length (m:ss, or h:mm:ss) on the views.</summary>
        public static void AddVideoThumbAsync(ImageView iv, TextView tv, string fileUrl, Activity activity)
        {
            if (string.IsNullOrEmpty(fileUrl))
            {
                return;
            }
            string path = new Java.IO.File(fileUrl).Path;
            // The thumbnail and the metadata are read on the calling thread, and only the view
            // updates go to the UI thread.
            Bitmap thumb = Android.Media.ThumbnailUtils.CreateVideoThumbnail(path, Android.Provider.ThumbnailKind.MicroKind);
            var retriever = new Android.Media.MediaMetadataRetriever();
            TimeSpan length = TimeSpan.Zero;
            try
            {
                retriever.SetDataSource(path);
                // If the duration cannot be read or parsed, length stays zero and shows as
                // "00:00".
                length = TimeSpan.FromMilliseconds(long.Parse(retriever.ExtractMetadata(Android.Media.MetadataKey.Duration)));
            }
            catch (Exception) { }
            // For example, 3,725,000 ms shows as "01:02:05" and 65,000 ms as "01:05", because the
            // minutes are zero-padded.
            var lengthStr = length.Hours > 0 ? length.ToString(@"hh\:mm\:ss") : length.ToString(@"mm\:ss");
            activity.RunOnUiThread(() =>
            {
                // A view reused for another file since (its Tag names that file) keeps its own.
                if (iv.Tag != null && iv.Tag.ToString() != fileUrl)
                {
                    return;
                }
                iv.SetImageBitmap(thumb);
                if (tv != null)
                {
                    tv.Text = lengthStr;
                }
            });
        }

        /// <summary>
        /// Downloads the profile photos of the given staff, stores them in the local database and in
        /// BookItApp.AllStaff, then runs the handler on the UI thread.
        /// </summary>
        public static void DownloadPhotos(Activity pActivity, LocalAuth pAuth, List<long> pUserIds, Action pCompletionHandler)
        {
            // Because the delegate is async, the queued work item ends at its first await and the
            // rest continues on later continuations.
            ThreadPool.QueueUserWorkItem(async delegate
            {
                APPUserService userService = await APPUserService.NewService();
                WebHandler handler = new WebHandler();
                foreach (var userId in pUserIds)
                {
                    var r = await handler.GetProfilePhotoFor(pAuth, userId);
                    // Users whose response fails or has no photo are skipped and nothing is
                    // written for them.
                    if (r != null && r.Success && r.Users.Count > 0 && !string.IsNullOrEmpty(r.Users[0].Photo))
                    {
                        // An existing entry in AllStaff is updated in place, or a new APPUser is
                        // built from the response, and the photo arrives as Base64 text.
                        var staff = BookItApp.AllStaff?.FirstOrDefault(x => x.UserId == userId) ?? new APPUser(r.Users[0]);
                        staff.Photo = Convert.FromBase64String(r.Users[0].Photo);
                        await userService.InsertOrUpdateUserData(staff);
                    }
                }
                // The in-memory list is replaced with every non-customer user from the database,
                // and this happens even when pUserIds is empty.
                BookItApp.AllStaff = await userService.GetAllWithChildren(x => x.RoleId != Roles.CustomerUser, true);
                // The handler runs only after the reload, so it sees the new AllStaff.
                pActivity.RunOnUiThread(() => pCompletionHandler?.Invoke());
            });
        }

        public static Java.Util.Calendar GetJavaCalendarForDate(DateTime curDt)
        {
            // The instance starts at the current time, so seconds and milliseconds keep the
            // current values.
            var calendar = Java.Util.Calendar.GetInstance(Java.Util.TimeZone.Default);
            calendar.Set(Java.Util.CalendarField.Year, curDt.Year);
            // Java months start at zero, so March (3) becomes 2.
            calendar.Set(Java.Util.CalendarField.Month, curDt.Month - 1);
            calendar.Set(Java.Util.CalendarField.Date, curDt.Day);
            calendar.Set(Java.Util.CalendarField.HourOfDay, curDt.Hour);
            calendar.Set(Java.Util.CalendarField.Minute, curDt.Minute);
            return calendar;
        }

        /// <summary>Opens a link in the browser; nothing happens for an empty link.</summary>
        public static void GoToLink(Context pContext, string pLink)
        {
            if (string.IsNullOrEmpty(pLink))
            {
                return;
            }
            if (!pLink.StartsWith("http"))
            {
                pLink = "https://" + pLink;
            }
            pContext.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(pLink)));
        }
    }
}
