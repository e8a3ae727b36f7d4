/*
 * Holds the views of one class-session card and fills them from a BIClass and its
 * APPClassSchedule. The constructor looks up every child view once; SetContent, callable after
 * that, merges class and schedule into an APPAppointmentItem and derives every label from it.
 * Staff photos come from the app's cached staff list. Special-request photos are handed on through
 * the data cache to the request screen.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using BookItCore.AppLocalization;
using SharedCore.Domain;
using SharedCore.Helpers;
using TelleLio.Models.Models;

namespace TelleLio.AndroidAdmin
{
    /// <summary>
    /// Fills the header card of one class session (layout_class_detail_card): title, staff,
    /// location, date, times, price, description and the client's special request.
    /// </summary>
    public class ClassDetailView : Java.Lang.Object
    {
        ImageView ivStaffPhoto;
        ThemeTextView tvTitle;
        ThemeTextView tvStaffName;
        ThemeTextView tvLocationName;
        ThemeTextView tvDate;
        ThemeTextView tvStartTime;
        ThemeTextView tvEndTime;
        ThemeTextView tvLength;
        ThemeTextView tvPrice;
        ThemeTextView tvDescription;
        LinearLayout llSpecialRequest;
        ImageView ivSpecialRequest;
        ThemeTextView tvSpecialRequest;
        LinearLayout llRedeemFromPackage;

        public ClassDetailView(View pView)
        {
            ivStaffPhoto = pView.FindViewById<ImageView>(Resource.Id.ivClassDetailStaffPhoto);
            tvTitle = pView.FindViewById<ThemeTextView>(Resource.Id.tvClassDetailTitle);
            tvStaffName = pView.FindViewById<ThemeTextView>(Resource.Id.tvClassDetailStaff);
            tvLocationName = pView.FindViewById<ThemeTextView>(Resource.Id.tvClassDetailLocation);
            tvDate = pView.FindViewById<ThemeTextView>(Resource.Id.tvClassDetailDate);
            tvStartTime = pView.FindViewById<ThemeTextView>(Resource.Id.tvClassDetailStartTime);
            tvEndTime = pView.FindViewById<ThemeTextView>(Resource.Id.tvClassDetailEndTime);
            tvLength = pView.FindViewById<ThemeTextView>(Resource.Id.tvClassDetailLength);
            tvPrice = pView.FindViewById<ThemeTextView>(Resource.Id.tvClassDetailPrice);
            tvDescription = pView.FindViewById<ThemeTextView>(Resource.Id.tvClassDetailDescription);
            llSpecialRequest = pView.FindViewById<LinearLayout>(Resource.Id.llClassDetailSpecialRequest);
            ivSpecialRequest = pView.FindViewById<ImageView>(Resource.Id.ivClassDetailSpecialRequest);
            tvSpecialRequest = pView.FindViewById<ThemeTextView>(Resource.Id.tvClassDetailSpecialRequest);
            llRedeemFromPackage = pView.FindViewById<LinearLayout>(Resource.Id.llRedeemFromPackage);

            // The title style is set once here, since SetContent only changes the text.
            tvTitle.Type = LabelType.TitleText;
        }

        public void SetContent(Context pContext, BIClass pClass, APPClassSchedule pSchedule, bool pShowDescription)
        {
            // One APPAppointmentItem built from both inputs supplies every field below.
            var item = new APPAppointmentItem(pClass, pSchedule);

            tvTitle.Text = item.ServiceName;
            tvStaffName.Text = item.Staff.FirstName;
            tvLocationName.Text = item.StoreLocation.LocationName;
            tvDate.Text = item.AppointmentDate.GetWeekdayMonthDayLong();
            tvStartTime.Text = item.TimeFrom.Get12HrTime();
            tvEndTime.Text = item.TimeTo.Get12HrTime();
            // Length in minutes, e.g. a LengthMin of 45 shows "45 MIN".
            tvLength.Text = $"{item.LengthMin} MIN";

            // Free classes and hidden prices show no price.
            if (!item.PricingDetails.HidePrice && item.PricingDetails.Price > 0)
            {
                tvPrice.Visibility = ViewStates.Visible;
                tvPrice.Text = StringFormatHelper.GetCurrency(item.PricingDetails.Price);
            }
            else
            {
                // Gone rather than Invisible, so a missing price leaves no gap in the card.
                tvPrice.Visibility = ViewStates.Gone;
            }

            // With pShowDescription the short and full descriptions are joined by a blank line;
            // without it the label is emptied rather than hidden.
            tvDescription.Text = pShowDescription ? item.ShortDescription + Environment.NewLine + Environment.NewLine + item.Description : "";

            // The staff record is found by matching the item's EmployeeId against UserId in
            // BookItApp.AllStaff; a null list, no match or no photo leaves the image view
            // untouched.
            var staff = BookItApp.AllStaff?.FirstOrDefault(x => x.UserId == item.Staff.EmployeeId);
            if (staff != null && staff.Photo != null)
            {
                ivStaffPhoto.SetImageBitmap(BitmapFactory.DecodeByteArray(staff.Photo, 0, staff.Photo.Length));
            }

            // Null entries are skipped: the section counts as having photos only when at least one
            // entry holds bytes, and the thumbnail is the first such entry.
            bool hasPhotos = item.SpecialRequestPhotos != null && item.SpecialRequestPhotos.Any(x => x != null);
            if (hasPhotos)
            {
                var photo = item.SpecialRequestPhotos.First(x => x != null);
                ivSpecialRequest.SetImageBitmap(BitmapFactory.DecodeByteArray(photo, 0, photo.Length));
                llSpecialRequest.Click += (s, e) =>
                {
                    llSpecialRequest.ShowSelectedView(false);
                    // The full photo list is cached under "currentApptPhotos" for the signed-in
                    // user before the request screen opens, since that screen receives only the
                    // two texts.
                    DataHelper.SaveCachedListData(item.SpecialRequestPhotos, "currentApptPhotos", BookItApp.Auth.UserId);
                    SpecialRequestActivity.OpenActivity(pContext, item.SpecialAdminInstructions, item.SpecialRequestMessage);
                };
            }
            else
            {
                ivSpecialRequest.Visibility = ViewStates.Gone;
            }
            // An empty message falls back to appt_requests_noMessages; that text is seen only when
            // photos keep the section visible, because the section shows only for photos or a
            // message.
            tvSpecialRequest.Text = string.IsNullOrEmpty(item.SpecialRequestMessage) ? Messages.appt_requests_noMessages : item.SpecialRequestMessage;
            llSpecialRequest.Visibility = hasPhotos || !string.IsNullOrEmpty(item.SpecialRequestMessage) ? ViewStates.Visible : ViewStates.Gone;

            // Staff do not redeem packages for a class from its header.
            llRedeemFromPackage.Visibility = ViewStates.Gone;
        }
    }
}
