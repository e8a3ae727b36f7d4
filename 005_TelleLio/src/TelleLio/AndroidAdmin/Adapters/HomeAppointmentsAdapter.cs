/*
 * Binds schedule items to an Android list, showing one of three item sets at a time: appointments
 * grouped under per-day header rows, or requests or consultations newest first. The constructor or
 * SetData stores sorted copies of the three lists, and SetSourceType builds mTableItems on the UI
 * thread; mTableItems is the only list the adapter members read. GetView binds either a date
 * header or an appointment row, and recycles rows through two view-holder types matched by
 * GetItemViewType. Profile photos come from a per-user bitmap cache; on a miss the row shows a
 * placeholder, looks the user up in the app's client or staff lists, or queues DownloadPhotoFor,
 * whose result UpdatePhoto decodes into the cache before redrawing the list.
 * RefreshAppointmentDisplayed and UpdateUnreadCountForItem patch single rows in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics.Drawables;
using Android.Widget;
using TelleLio.AndroidAdmin.CustomControls;
using TelleLio.AndroidAdmin.Fragments;
using TelleLio.AndroidAdmin.Helpers;
using BookItCore;
using Android.Graphics;
using Android.Views;
using Android.Content;
using Android.App;
using TelleLio.Models.Enums;
using Android.Text;
using Android.Text.Style;
using SharedCore.Helpers;
using SharedCore.DataServices.Implementation;
using TelleLio.Models.Models;
using SharedCore.Enums;
using SharedCore.Domain;
using Java.Text;
using Object = Java.Lang.Object;
using Android.Support.V7.Widget;
using Android.Util;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;

namespace TelleLio.AndroidAdmin.Adapters
{
    public class HomeAppointmentsAdapter : BaseAdapter<APPScheduleListItem>
    {
        /// <summary>
        /// View-type codes returned by GetItemViewType. They must stay between 0 and ViewTypeCount
        /// minus one, so adding a type means raising ViewTypeCount too.
        /// </summary>
        private static int TYPE_APPT = 0;
        private static int TYPE_SECTION = 1;

        /// <summary>
        /// Activity used to inflate rows, load drawables and resources, and post work back to the
        /// UI thread.
        /// </summary>
        private Activity context;
        /// <summary>
        /// Sorted source lists. SetSourceType copies from them, so editing them changes nothing on
        /// screen until it runs again.
        /// </summary>
        public List<APPScheduleListItem> mAppointmentItems;
        public List<APPScheduleListItem> mRequestItems;
        public List<APPScheduleListItem> mConsultsItems;
        /// <summary>
        /// Decoded photos keyed by user id, shared by clients and staff. A key with a null value
        /// means the user was looked up and has no usable photo, so GetView shows the placeholder
        /// and the staff path does not download again.
        /// </summary>
        Dictionary<long, Android.Graphics.Bitmap> mProfileBitmaps = new Dictionary<long, Android.Graphics.Bitmap>();
        /// <summary>
        /// Rows currently shown: a fresh list built by SetSourceType from one of the three source
        /// lists, possibly with header rows mixed in. Count, the indexer and GetView read only this
        /// list.
        /// </summary>
        public List<APPScheduleListItem> mTableItems;
        HomeAppointmentSources mSourceSelected = HomeAppointmentSources.Appointments;

        #region constructor

        /// <summary>
        /// Null lists become empty ones. Appointments are kept by ascending StartTime, requests and
        /// consultations by descending CreatedOn, and then SetSourceType builds the visible rows
        /// for pDefaultSource.
        /// </summary>
        public HomeAppointmentsAdapter(Activity c, List<APPScheduleListItem> pAppts, List<APPScheduleListItem> pRequests, List<APPScheduleListItem> pConsults, HomeAppointmentSources pDefaultSource = HomeAppointmentSources.Appointments)
        {
            context = c;
            mAppointmentItems = new List<APPScheduleListItem>();
            mRequestItems = new List<APPScheduleListItem>();
            mConsultsItems = new List<APPScheduleListItem>();

            if (pAppts != null) {
                mAppointmentItems = pAppts.OrderBy(x => x.StartTime).ToList();
            }
            if (pRequests != null) {
                mRequestItems = pRequests.OrderByDescending(x => x.CreatedOn).ToList();
            }
            if (pConsults != null)
            {
                mConsultsItems = pConsults.OrderByDescending(x => x.CreatedOn).ToList();
            }
            mSourceSelected = pDefaultSource;
            // RunOnUiThread runs at once when already on the UI thread, so constructing the
            // adapter there fills mTableItems before the list first asks for Count. From another
            // thread the build is only posted.
            SetSourceType(pDefaultSource);
        }
        #endregion constructor

        /// <summary>
        /// Replaces all three source lists with freshly sorted copies and rebuilds the visible
        /// rows. Unlike the constructor, every list argument must be non-null, because each one is
        /// sorted directly.
        /// </summary>
        public void SetData(List<APPScheduleListItem> pAppts, List<APPScheduleListItem> pRequests, List<APPScheduleListItem> pConsults, HomeAppointmentSources pDefaultSource = HomeAppointmentSources.Appointments)
        {
            mAppointmentItems = pAppts.OrderBy(x => x.StartTime).ToList();
            mRequestItems = pRequests.OrderByDescending(x => x.CreatedOn).ToList();
            mConsultsItems = pConsults.OrderByDescending(x => x.CreatedOn).ToList();

            mSourceSelected = pDefaultSource;
            SetSourceType(pDefaultSource);
        }

        /// <summary>
        /// Rebuilds mTableItems for the chosen source on the UI thread and notifies the list.
        /// Appointments are ordered by date, then start time, and grouped by calendar day; each day
        /// adds a header row of Type Other carrying only the date, followed by that day's items.
        /// Example: two items on one day at 09:00 and 14:00 and one on the next day give five rows:
        /// header, item, item, header, item. Requests and consultations are copied as stored,
        /// without headers.
        /// </summary>
        public void SetSourceType(HomeAppointmentSources pSource)
        {
            context.RunOnUiThread(() => {
                               // A new list each time, so rows replaced earlier by
                               // RefreshAppointmentDisplayed are dropped and rows come back from
                               // the source lists.
                               mTableItems = new List<APPScheduleListItem>();
                               mSourceSelected = pSource;
                               switch (pSource)
                               {
                                   case HomeAppointmentSources.Appointments:
                                       if (mAppointmentItems.Count > 0)
                                       {
                                           // Grouping on AppointmentDate.Date drops the time part,
                                           // so items on the same day at different times share one
                                           // header.
                                           Dictionary<DateTime, List<APPScheduleListItem>> sortedApptLists = mAppointmentItems
                                               .OrderBy(x => x.AppointmentDate).ThenBy(x => x.StartTime).GroupBy(x => x.AppointmentDate.Date)
                                               .ToDictionary(k => k.Key, v => v.ToList());
                                           foreach (KeyValuePair<DateTime, List<APPScheduleListItem>> item in sortedApptLists)
                                           {
                                               mTableItems.Add(new APPScheduleListItem() { Type = ScheduleItemType.Other, AppointmentDate = item.Key });
                                               mTableItems.AddRange(item.Value);
                                           }
                                       }
                                       break;
                                   case HomeAppointmentSources.Requests:
                                       if (mRequestItems.Count > 0)
                                       {
                                           mTableItems.AddRange(mRequestItems);
                                       }
                                       break;
                                   case HomeAppointmentSources.Consultations:

                                       if (mConsultsItems.Count > 0)
                                       {
                                           mTableItems.AddRange(mConsultsItems);
                                       }
                                       break;
                               }
                               NotifyDataSetChanged();
                           });
        }

        /// <summary>
        /// Finds the appointment row with the same AppointmentId, skipping headers and other item
        /// types, and either removes it or swaps in a new item built from pAppt. Nothing happens if
        /// the appointment is not on screen. Errors are reported to App Center rather than thrown.
        /// </summary>
        public void RefreshAppointmentDisplayed(BIAppointment pAppt)
        {
            try
            {
                int indexOfAppointment = mTableItems.FindIndex(x => x != null && x.AppointmentId == pAppt.AppointmentId && x.Type == ScheduleItemType.Appointment);

                if (indexOfAppointment > -1 && mTableItems.Count > indexOfAppointment)
                {
                    if (pAppt.StatusId == (int)ApptStatus.Deleted)
                    {
                        // Filters by AppointmentId alone, so every row carrying that id leaves the
                        // list. The day's header stays even if no items remain under it.
                        mTableItems = mTableItems.Where(x => x.AppointmentId != pAppt.AppointmentId).ToList();
                        NotifyDataSetChanged();
                    }
                    else
                    {
                        // The new item lives only in mTableItems. The source list still holds the
                        // old item, which a later SetSourceType would show again.
                        mTableItems[indexOfAppointment] = new APPScheduleListItem(pAppt, ScheduleItemType.Appointment);
                        NotifyDataSetChanged();
                    }
                }
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }
        }

        /// <summary>
        /// Adds one to the unread chat count of the first row matching both id and item type, then
        /// redraws so the badge updates; unknown ids do nothing. The row object is the same one
        /// held in the source list, so the increase survives a source switch.
        /// </summary>
        public void UpdateUnreadCountForItem(long pId, ScheduleItemType pType)
        {
            int indexOfAppointment = mTableItems.FindIndex(x => x != null && x.AppointmentId == pId && x.Type == pType);

            if (indexOfAppointment > -1 && mTableItems.Count > indexOfAppointment)
            {
                mTableItems[indexOfAppointment].UnreadChatCount += 1;
                NotifyDataSetChanged();
            }
        }

        #region Adapter

        public override int ViewTypeCount => 2;

        /// <summary>
        /// Header rows report TYPE_SECTION and all others TYPE_APPT. The list therefore only hands
        /// GetView a recycled row of the matching layout, and the cast of row.Tag yields the right
        /// holder.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            APPScheduleListItem appt = mTableItems[position];
            if (appt.Type == ScheduleItemType.Other) return TYPE_SECTION;
            return TYPE_APPT;
        }

        public APPScheduleListItem GetItemFromPosition(int pPosition)
        {
            return mTableItems[pPosition];
        }

        public override APPScheduleListItem this[int position]
        {
            get { return mTableItems[position]; }
        }

        public override int Count
        {
            get { return mTableItems.Count; }
        }

        /// <summary>
        /// The id is the position, so ids change whenever rows are inserted, removed or regrouped.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// Binds the row at position. Headers get a title with the date and an item count. Other
        /// items get an appointment row whose widgets are first reset to defaults and then adjusted
        /// by status, class, consultation, balance, photo and sub-status rules in that order, with
        /// later steps overriding earlier ones.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var appt = mTableItems[position];

            var row = convertView;
            var theme = BookItApp.Theme;

            if (appt.Type == ScheduleItemType.Other)
            {
                // The holder built here is discarded when a recycled row is passed in; the holder
                // from its Tag is used instead.
                SectionViewHolder holder = new SectionViewHolder();
                if (row == null)
                {
                    row = context.LayoutInflater.Inflate(Resource.Layout.item_home_appointment_header, null);
                    holder.tvTitle = row.FindViewById<ThemeTextView>(Resource.Id.tv_title);

                    row.Tag = holder;
                }
                else
                {
                    holder = row.Tag as SectionViewHolder;
                }
                holder.tvTitle.Type = LabelType.SubtitleText;
                holder.tvTitle.SetTextColor(Color.Black);

                // The bracketed count is the number of non-header rows on the same calendar day,
                // recounted on every bind. Example: three items today give the today label
                // followed by " (3)". A day later than tomorrow shows the full weekday,
                // abbreviated month and two-digit day, then the count.
                if (appt.AppointmentDate.Date == DateTime.Now.Date)
                {
                    holder.tvTitle.Text = string.Format(AppLocalization.Labels.appt_section_today + " ({0})", mTableItems.Where(x => x.Type != ScheduleItemType.Other).Count(x => x.AppointmentDate.Date == appt.AppointmentDate.Date));
                }
                else if (appt.AppointmentDate.Date == DateTime.Now.Date.AddDays(1))
                {
                    holder.tvTitle.Text = string.Format(AppLocalization.Labels.appt_section_tomorrow + ", {0} ({1})", appt.AppointmentDate.ToString("MMM dd"), mTableItems.Where(x => x.Type != ScheduleItemType.Other).Count(x => x.AppointmentDate.Date == appt.AppointmentDate.Date));
                }
                else // tomorrow + 
                {
                    holder.tvTitle.Text = string.Format("{0} ({1})", appt.AppointmentDate.ToString("dddd, MMM dd"), mTableItems.Where(x => x.Type != ScheduleItemType.Other).Count(x => x.AppointmentDate.Date == appt.AppointmentDate.Date));
                }
            }
            else
            {
                // Widgets are looked up once when a row is inflated and kept in the holder. The
                // badge's oval background and text style are also set only then, since they do not
                // depend on the item.
                AppointmentViewHolder holder = new AppointmentViewHolder();
                if (row == null)
                {
                    row = context.LayoutInflater.Inflate(Resource.Layout.item_appointment, null);
                    holder.tvStartTime = row.FindViewById<ThemeTextView>(Resource.Id.tv_apptStartTime);
                    holder.tvEndTime = row.FindViewById<ThemeTextView>(Resource.Id.tv_apptEndTime);

                    holder.llMobileAddress = row.FindViewById<LinearLayout>(Resource.Id.ll_address);
                    holder.tvMobileAddress = row.FindViewById<ThemeTextView>(Resource.Id.tv_address);

                    holder.llApptPendingBar = row.FindViewById<LinearLayout>(Resource.Id.ll_apptPendingBar);
                    holder.tvStatus = row.FindViewById<ThemeTextView>(Resource.Id.tv_status);

                    holder.tvApptService = row.FindViewById<ThemeTextView>(Resource.Id.tv_apptService);

                    holder.tvNotifBadge = row.FindViewById<ThemeTextView>(Resource.Id.tv_notif_badge);

                    // Oval in the theme's primary color drawn behind the unread count.
                    var shape0 = new GradientDrawable();
                    shape0.SetColor(BookItApp.Theme.PrimaryColor);
                    shape0.SetShape(ShapeType.Oval);
                    holder.tvNotifBadge.Background = shape0;
                    holder.tvNotifBadge.SetTextColor(BookItApp.Theme.PrimaryTextColor);
                    holder.tvNotifBadge.Type = LabelType.SubtitleText;
                    holder.tvNotifBadge.SetTextSize(ComplexUnitType.Px, StaticHelper.ConvertDpToPixels(10, context));

                    holder.tvApptStaff = row.FindViewById<ThemeTextView>(Resource.Id.tv_apptStaff);
                    holder.tvError = row.FindViewById<ThemeTextView>(Resource.Id.tv_error);
                    holder.tvError.SetTextColor(theme.BGError);
                    holder.tvError.Type = LabelType.SubtitleText;

                    holder.cvCompletedIconParent = row.FindViewById<CardView>(Resource.Id.cv_completedIconParent);
                    holder.ivCompletedIcon = row.FindViewById<ImageView>(Resource.Id.iv_completedIcon);

                    holder.ivApptPhoto = row.FindViewById<ImageView>(Resource.Id.iv_apptPhoto);
                    holder.ivStaffPhoto = row.FindViewById<ImageView>(Resource.Id.iv_staffPhoto);

                    holder.tvBalance = row.FindViewById<ThemeTextView>(Resource.Id.tv_balance);
                    holder.tvCustomerName = row.FindViewById<ThemeTextView>(Resource.Id.tv_apptCustomerName);
                    holder.llApptStaff = row.FindViewById<LinearLayout>(Resource.Id.ll_apptStaff);
                    holder.llTimes = row.FindViewById<LinearLayout>(Resource.Id.ll_appt);
                    holder.vwSeparator = row.FindViewById<View>(Resource.Id.vw_separator);

                    holder.rlClassInfo = row.FindViewById<RelativeLayout>(Resource.Id.rl_classInfo);
                    holder.ivClassParticipants = row.FindViewById<ImageView>(Resource.Id.iv_classParticipants);
                    holder.tvClassParticipants = row.FindViewById<ThemeTextView>(Resource.Id.tv_classParticipants);
                    holder.tvClassInstructor = row.FindViewById<ThemeTextView>(Resource.Id.tv_classInstructor);

                    holder.llStatus1 = row.FindViewById<LinearLayout>(Resource.Id.ll_statusIcon_01);
                    holder.ivStatusIcon1 = row.FindViewById<ImageView>(Resource.Id.iv_statusIcon_01);
                    holder.tvStatusLabel1 = row.FindViewById<ThemeTextView>(Resource.Id.tv_statusLabel_01);

                    holder.llStatus2 = row.FindViewById<LinearLayout>(Resource.Id.ll_statusIcon_02);
                    holder.ivStatusIcon2 = row.FindViewById<ImageView>(Resource.Id.iv_statusIcon_02);
                    holder.tvStatusLabel2 = row.FindViewById<ThemeTextView>(Resource.Id.tv_statusLabel_02);

                    row.Tag = holder;
                }
                else
                {
                    holder = row.Tag as AppointmentViewHolder;
                }
                holder.tvStartTime.Type = LabelType.SubtitleText;
                holder.tvApptService.Type = LabelType.SubtitleText;
                holder.tvStatus.Type = LabelType.SubtitleText;
                holder.tvError.Type = LabelType.SubtitleText;

                // A recycled row keeps whatever the last bound item left visible or faded, so
                // every toggled view goes back to its default before this item's rules run.
                holder.rlClassInfo.Visibility = ViewStates.Gone;
                holder.tvError.Visibility = ViewStates.Gone;
                holder.cvCompletedIconParent.Visibility = ViewStates.Gone;
                holder.tvNotifBadge.Visibility = ViewStates.Gone;
                holder.tvNotifBadge.Visibility = ViewStates.Gone;
                holder.tvBalance.Visibility = ViewStates.Gone;
                holder.llTimes.Visibility = ViewStates.Visible;
                holder.vwSeparator.Visibility = ViewStates.Visible;
                holder.llApptStaff.Visibility = ViewStates.Visible;

                // Completed items fade these to 0.4, so full opacity is restored for every bind.
                holder.ivApptPhoto.Alpha = 1;
                holder.ivStaffPhoto.Alpha = 1;
                holder.rlClassInfo.Alpha = 1;

                var apptStartTime = StringFormatHelper.Get12HrTime(appt.StartTime);
                holder.tvStartTime.Text = apptStartTime;

                var apptEndTime = StringFormatHelper.Get12HrTime(appt.EndTime);
                holder.tvEndTime.Text = apptEndTime;

                holder.tvApptService.Text = appt.ServiceName;
                holder.tvCustomerName.Text = appt.ClientName;
                holder.tvApptStaff.Text = appt.EmployeeName;

                holder.tvStartTime.Text = StringFormatHelper.Get12HrTime(appt.StartTime);
                holder.tvEndTime.Text = StringFormatHelper.Get12HrTime(appt.EndTime);

                // Black is reapplied on each bind because completed and class items recolor these
                // views.
                holder.tvApptService.SetTextColor(Color.Black);
                holder.tvApptStaff.SetTextColor(Color.Black);
                holder.tvStartTime.SetTextColor(Color.Black);
                holder.tvEndTime.SetTextColor(Color.Black);
                holder.tvCustomerName.SetTextColor(Color.Black);

                // Rows laid out without an address block skip this. Otherwise the address shows
                // only for mobile appointments, with LocationName as its text.
                if (holder.llMobileAddress != null)
                {
                    holder.llMobileAddress.Visibility = ViewStates.Gone;

                    if (appt.IsMobile)
                    {
                        holder.llMobileAddress.Visibility = ViewStates.Visible;
                        holder.tvMobileAddress.Text = appt.LocationName;
                    }
                }

                // Status bar precedence: a delinquent item shows the payment-required bar and
                // error text; then confirmed hides the bar; then awaiting admin approval or
                // pending; then awaiting client approval; then not approved. Only the first
                // matching flag applies, and if none match the bar stays hidden.
                holder.llApptPendingBar.Visibility = ViewStates.Gone;
                if (appt.IsDelinquent)
                {
                    holder.llApptPendingBar.Visibility = ViewStates.Visible;
                    holder.llApptPendingBar.SetBackgroundColor(theme.BGError);
                    holder.tvStatus.Text = AppLocalization.Labels.appt_status_paymentRequired;
                    holder.tvStatus.SetTextColor(Color.White);

                    if (holder.tvError != null)
                    {
                        holder.tvError.Visibility = ViewStates.Visible;
                        holder.tvError.Text = AppLocalization.Messages.appt_client_error_paymentRequired;
                    }
                }
                else if (appt.IsConfirmed)
                {
                    holder.llApptPendingBar.Visibility = ViewStates.Gone;
                }
                else if (appt.IsPending || appt.IsAwaitingAdminApproval)
                {
                    holder.llApptPendingBar.Visibility = ViewStates.Visible;

                    // Awaiting admin approval wins over plain pending when both flags are set,
                    // giving the warning color and the reschedule label.
                    if (appt.IsAwaitingAdminApproval)
                    {
                        holder.llApptPendingBar.SetBackgroundColor(theme.BGWarning);
                        holder.tvStatus.Text = AppLocalization.Labels.appt_rescheduleRequest;
                    }
                    else
                    {
                        holder.llApptPendingBar.SetBackgroundColor(theme.BGPending);
                        holder.tvStatus.Text = AppLocalization.Labels.common_request;
                    }

                    holder.tvStatus.SetTextColor(Color.White);
                }
                else if (appt.IsAwaitingClientApproval) // in the event that someone sets appt from admin
                {
                    holder.llApptPendingBar.Visibility = ViewStates.Visible;
                    holder.llApptPendingBar.SetBackgroundColor(theme.PrimaryColor);
                    holder.tvStatus.Text = AppLocalization.Labels.appt_awaitingClientApproval;
                    holder.tvStatus.SetTextColor(Color.White);
                }
                else if (appt.IsNotApproved)
                {
                    holder.llApptPendingBar.Visibility = ViewStates.Visible;
                    holder.llApptPendingBar.SetBackgroundColor(theme.BGError);
                    holder.tvStatus.Text = AppLocalization.Labels.appt_status_rejected;
                    holder.tvStatus.SetTextColor(Color.White);
                }

                // Completed items override the status branch above. The bar and error text are
                // hidden, text is drawn in the theme's pending color, photos fade to 0.4 alpha,
                // and a check icon tinted with the success color appears.
                if (appt.IsCompleted)
                {
                    if (holder.tvError != null)
                    {
                        holder.tvError.Visibility = ViewStates.Gone;
                    }

                    holder.llApptPendingBar.Visibility = ViewStates.Gone;
                    holder.tvApptService.SetTextColor(theme.BGPending);
                    holder.tvApptStaff.SetTextColor(theme.BGPending);
                    holder.tvStartTime.SetTextColor(theme.BGPending);
                    holder.tvEndTime.SetTextColor(theme.BGPending);
                    holder.tvMobileAddress.SetTextColor(theme.BGPending);
                    holder.tvCustomerName.SetTextColor(theme.BGPending);
                    holder.tvBalance.SetTextColor(theme.BGPending);

                    holder.cvCompletedIconParent.Visibility = ViewStates.Visible;
                    holder.ivApptPhoto.Alpha = 0.4f;
                    holder.ivStaffPhoto.Alpha = 0.4f;
                    holder.rlClassInfo.Alpha = 0.4f;

                    // Mutate gives this drawable its own state, so the color filter does not tint
                    // other uses of the same resource.
                    var checkIcon = context.GetDrawable(Resource.Drawable.ic_appt_completed).Mutate();
                    checkIcon.SetColorFilter(theme.BGSuccess, PorterDuff.Mode.SrcIn);

                    holder.ivCompletedIcon.SetImageDrawable(checkIcon);
                }

                // The badge shows only when the signed-in user is the item's employee and has
                // unread messages. It then takes the place of the staff block in the row.
                holder.tvNotifBadge.Visibility = ViewStates.Gone;
                if ((BookItApp.CurrentUser != null) && (appt.EmployeeId == BookItApp.CurrentUser.UserId) && (appt.UnreadChatCount > 0))
                {
                    holder.tvNotifBadge.Text = appt.UnreadChatCount.ToString();
                    holder.tvNotifBadge.Visibility = ViewStates.Visible;
                    holder.llApptStaff.Visibility = ViewStates.Gone;
                }

                // Class items show the location in the name slot, hide the bar and staff block,
                // and show instructor and occupancy as participants over maximum; for example, 4
                // and 10 give "4/10". Hiding the bar here also overrides any status set above.
                if (appt.IsClassAppointment)
                {
                    holder.llApptPendingBar.Visibility = ViewStates.Gone;
                    holder.llApptStaff.Visibility = ViewStates.Gone;
                    holder.tvCustomerName.Text = appt.LocationName;
                    holder.tvCustomerName.SetTextColor(Color.LightGray);

                    holder.rlClassInfo.Visibility = ViewStates.Visible;
                    holder.tvClassInstructor.Text = appt.EmployeeName;
                    holder.tvClassParticipants.Text = appt.NumberOfParticipants.ToString() + "/" + appt.MaxParticipants.ToString();
                    if (holder.tvError != null)
                    {
                        holder.tvError.Visibility = ViewStates.Gone;
                    }
                }

                // Consultations hide the time and staff blocks and always show the bar, colored by
                // the consultation status code. The balance block is skipped for them.
                if (appt.Type == ScheduleItemType.AppConsultation)
                {
                    holder.llTimes.Visibility = ViewStates.Gone;
                    holder.vwSeparator.Visibility = ViewStates.Gone;
                    holder.llApptStaff.Visibility = ViewStates.Gone;
                    holder.llApptPendingBar.Visibility = ViewStates.Visible;

                    if (appt.AppointmentStatus == (int)ConsultationStatus.Approved)
                    {
                        holder.tvStatus.Text = AppLocalization.Labels.consult_status_approved;
                        holder.llApptPendingBar.SetBackgroundColor(BookItApp.Theme.BGSuccess);
                    }
                    else if (appt.AppointmentStatus == (int)ConsultationStatus.Pending)
                    {
                        holder.tvStatus.Text = AppLocalization.Labels.consult_status_pending;
                        holder.llApptPendingBar.SetBackgroundColor(BookItApp.Theme.BGPending);
                    }
                    else if (appt.AppointmentStatus == (int)ConsultationStatus.Edited)
                    {
                        holder.tvStatus.Text = AppLocalization.Labels.consult_status_serviceSuggested;
                        holder.llApptPendingBar.SetBackgroundColor(BookItApp.Theme.BGSuccess);
                    }
                    else if (appt.AppointmentStatus == (int)ConsultationStatus.Rejected)
                    {
                        holder.tvStatus.Text = AppLocalization.Labels.consult_status_rejected;
                        holder.llApptPendingBar.SetBackgroundColor(BookItApp.Theme.BGError);
                    }
                }
                else if (appt.Price > 0 && !appt.IsClassAppointment)
                {
                    if (appt.Balance != 0)
                    {
                        holder.tvBalance.Visibility = ViewStates.Visible;
                        // The label and the amount are built as separate spans so each can carry
                        // its own font. Both are black at 12 density-independent pixels, which is
                        // what the true argument of AbsoluteSizeSpan selects.
                        SpannableStringBuilder span = new SpannableStringBuilder();

                        var str = new SpannableString(AppLocalization.Labels.common_pricing_balance + ": ");
                        str.SetSpan(new ForegroundColorSpan(Color.Black), 0, str.Length(), 0);
                        str.SetSpan(new CustomTypefaceSpan(BookItApp.Theme.TextFont), 0, str.Length(), 0);
                        str.SetSpan(new AbsoluteSizeSpan(12, true), 0, str.Length(), 0);
                        span.Append(str);

                        var curr = new SpannableString(StringFormatHelper.GetCurrency(appt.Balance));
                        curr.SetSpan(new ForegroundColorSpan(Color.Black), 0, curr.Length(), 0);
                        curr.SetSpan(new CustomTypefaceSpan(BookItApp.Theme.SubtitleFont), 0, curr.Length(), 0);
                        curr.SetSpan(new AbsoluteSizeSpan(12, true), 0, curr.Length(), 0);
                        span.Append(curr);

                        holder.tvBalance.TextFormatted = span;
                    }
                    else if (appt.IsPaid)
                    {
                        holder.tvBalance.Visibility = ViewStates.Visible;

                        SpannableStringBuilder span = new SpannableStringBuilder();

                        var paid = new SpannableString("◯ " + AppLocalization.Labels.common_paid.ToUpper());
                        paid.SetSpan(new ForegroundColorSpan(BookItApp.Theme.BGSuccess), 0, paid.Length(), 0);
                        paid.SetSpan(new CustomTypefaceSpan(BookItApp.Theme.SubtitleFont), 0, paid.Length(), 0);
                        paid.SetSpan(new AbsoluteSizeSpan(12, true), 0, paid.Length(), 0);
                        span.Append(paid);
                        holder.tvBalance.TextFormatted = span;
                    }
                }

                // Placeholders go in first, so a recycled row never shows the previous person's
                // photo while this one is looked up or downloaded.
                holder.ivApptPhoto.SetImageDrawable(context.GetDrawable(Resource.Drawable.img_profile_placeholder));
                holder.ivStaffPhoto.SetImageDrawable(context.GetDrawable(Resource.Drawable.img_profile_placeholder));

                // For the client photo, cached bitmaps are used directly. On a miss the client is
                // looked up in BookItApp.AllClients and the photo decoded into the cache. A
                // download is queued while ClientPhoto is still null; unlike the staff branch this
                // does not check the cache, so a client found locally without a photo is still
                // downloaded.
                if (!appt.IsClassAppointment) // client profile photo
                {
                    if (mProfileBitmaps.ContainsKey(appt.ClientId) == false) // Download
                    {
                        if (BookItApp.AllClients != null)
                        {
                            var tmpClient = BookItApp.AllClients.Where(x => x.UserId == appt.ClientId).FirstOrDefault();
                            if (tmpClient != null)
                            {
                                appt.ClientPhoto = tmpClient.Photo;
                                UpdatePhoto(appt.ClientId, tmpClient.Photo);
                                // If the lookup found no decodable photo, UpdatePhoto has cached
                                // null and this sets a null bitmap; the check further down puts
                                // the placeholder back.
                                holder.ivApptPhoto.SetImageBitmap(mProfileBitmaps[appt.ClientId]);
                            }
                        }
                        if (appt.ClientPhoto == null)
                        {
                            DownloadPhotoFor(appt.ClientId, true, position);
                        }
                    }
                    else
                    {
                        holder.ivApptPhoto.SetImageBitmap(mProfileBitmaps[appt.ClientId]);
                    }
                }

                // staff profile photo
                if (mProfileBitmaps.ContainsKey(appt.EmployeeId) == false) // Download
                {
                    // Staff are looked up in BookItApp.AllStaff. For class items the client photo
                    // is skipped, so the staff photo goes in the main photo slot instead of the
                    // small staff slot.
                    if (BookItApp.AllStaff != null)
                    {
                        var tmpStaff = BookItApp.AllStaff.Where(a => a.UserId == appt.EmployeeId).FirstOrDefault();
                        if (tmpStaff != null)
                        {
                            appt.EmployeePhoto = tmpStaff.Photo;
                            UpdatePhoto(appt.EmployeeId, tmpStaff.Photo);
                            if (appt.IsClassAppointment)
                            {
                                holder.ivApptPhoto.SetImageBitmap(mProfileBitmaps[appt.EmployeeId]);
                            }
                            else
                            {
                                holder.ivStaffPhoto.SetImageBitmap(mProfileBitmaps[appt.EmployeeId]);
                            }
                        }
                    }
                    // A staff member found locally without a photo already has a null entry cached
                    // by UpdatePhoto, so the cache check stops a download in that case.
                    if (appt.EmployeePhoto == null && mProfileBitmaps.ContainsKey(appt.EmployeeId) == false)
                    {
                        DownloadPhotoFor(appt.EmployeeId, false, position);
                    }
                }
                else
                {
                    if (appt.IsClassAppointment)
                    {
                        holder.ivApptPhoto.SetImageBitmap(mProfileBitmaps[appt.EmployeeId]);
                    }
                    else
                    {
                        holder.ivStaffPhoto.SetImageBitmap(mProfileBitmaps[appt.EmployeeId]);
                    }
                }

                // A cached null means no usable photo, so the placeholder is restored over any
                // null bitmap set above. These checks run after both photo branches because either
                // branch can leave a null bitmap.
                if (mProfileBitmaps.ContainsKey(appt.EmployeeId) && mProfileBitmaps[appt.EmployeeId] == null)
                {
                    if (appt.IsClassAppointment)
                    {
                        holder.ivApptPhoto.SetImageDrawable(context.GetDrawable(Resource.Drawable.img_profile_placeholder));
                    }
                    else
                    {
                        holder.ivStaffPhoto.SetImageDrawable(context.GetDrawable(Resource.Drawable.img_profile_placeholder));
                    }
                }
                if (mProfileBitmaps.ContainsKey(appt.ClientId) && mProfileBitmaps[appt.ClientId] == null)
                {
                    holder.ivApptPhoto.SetImageDrawable(context.GetDrawable(Resource.Drawable.img_profile_placeholder));
                }

                // Sub-status rows are hidden by default. They show only for regular appointments
                // that are not completed and carry sub-status dates, when the helper says to show
                // them and the client has not cancelled.
                holder.llStatus1.Visibility = ViewStates.Gone;
                holder.llStatus2.Visibility = ViewStates.Gone;
                if (!appt.IsCompleted && appt.Type == ScheduleItemType.Appointment && appt.SubStatusDates != null)
                {
                    var sStatus = SubstatusHelper.GeSubStatusFlags(appt.SubStatusDates);
                    if (sStatus.ShouldShowStatus && !sStatus.ClientCancelled)
                    {
                        if (sStatus.Status1 != null)
                        {
                            try
                            {
                                SpannableStringBuilder span = new SpannableStringBuilder();
                                var str = new SpannableString(sStatus.Status1.StatusLabel);
                                str.SetSpan(new AbsoluteSizeSpan(12, true), 0, str.Length(), 0);
                                span.Append(str);
                                holder.tvStatusLabel1.TextFormatted = span;

                                // The icon is a drawable found by name at run time; Android
                                // resource names are lower case, hence ToLower. An unknown name
                                // gives id 0, and GetDrawable on it, or a bad color string,
                                // throws; the catch logs the error and the status row stays
                                // hidden.
                                var icon1 = context.Resources.GetIdentifier(sStatus.Status1.IconName.ToLower(),
                                    "drawable", context.PackageName);
                                var drawable1 = context.GetDrawable(icon1).Mutate();
                                drawable1.SetColorFilter(Color.ParseColor(sStatus.Status1.IconColorHex), PorterDuff.Mode.SrcIn);

                                holder.ivStatusIcon1.SetImageDrawable(drawable1);
                                holder.llStatus1.Visibility = ViewStates.Visible;
                            }
                            catch (Exception e)
                            {
                                Console.WriteLine(e);
                            }
                        }

                        if (sStatus.Status2 != null)
                        {
                            // The second status shows only for Arrived or CheckedIn, with its date
                            // string appended to the label.
                            if (sStatus.Status2.StatusEnum == AppointmentSubStatuses.Arrived || sStatus.Status2.StatusEnum == AppointmentSubStatuses.CheckedIn)
                            {
                                try
                                {
                                    SpannableStringBuilder span = new SpannableStringBuilder();
                                    var str = new SpannableString(sStatus.Status2.StatusLabel + " " + sStatus.Status2.StatusDateString);
                                    str.SetSpan(new AbsoluteSizeSpan(12, true), 0, str.Length(), 0);
                                    span.Append(str);
                                    holder.tvStatusLabel2.TextFormatted = span;

                                    var icon1 = context.Resources.GetIdentifier(sStatus.Status2.IconName.ToLower(),
                                        "drawable", context.PackageName);
                                    var drawable1 = context.GetDrawable(icon1).Mutate();
                                    drawable1.SetColorFilter(Color.ParseColor(sStatus.Status2.IconColorHex), PorterDuff.Mode.SrcIn);

                                    holder.ivStatusIcon2.SetImageDrawable(drawable1);
                                    holder.llStatus2.Visibility = ViewStates.Visible;
                                }
                                catch (Exception e)
                                {
                                    Console.WriteLine(e);
                                }
                            }
                        }
                    }
                }
            }

            return row;
        }

        /// <summary>
        /// Fetches a profile photo on a thread-pool thread and hands it to UpdatePhoto on the UI
        /// thread, which caches it and redraws the list. Errors are swallowed, so a failed fetch
        /// leaves the row on the placeholder and a later bind may try again.
        /// </summary>
        public void DownloadPhotoFor(long pUserId, bool pIsClient, int pPosition)
        {
            System.Threading.ThreadPool.QueueUserWorkItem(async (state) => {
                try
                {
                    // check that we have the latest
                    if (pUserId == BookItApp.Auth.UserId)
                    {
                        // For the signed-in user, the photo in BookItApp.CurrentUser is used when
                        // present; otherwise the user record is fetched through APPUserService.
                        bool didUpdate = false;
                        if (BookItApp.CurrentUser != null && BookItApp.CurrentUser.Photo != null)
                        {
                            didUpdate = true;
                            var photo = BookItApp.CurrentUser.Photo;
                            context.RunOnUiThread(() =>
                            {
                                // Only EmployeeId is matched here, so the photo is attached as an
                                // employee photo to the first such row even when pIsClient is set.
                                var appt = mTableItems.Where(x => x.EmployeeId == pUserId).FirstOrDefault();
                                if (appt != null)
                                {
                                    appt.EmployeePhoto = photo;
                                    UpdatePhoto(pUserId, photo);
                                }
                            });
                        }

                        if (!didUpdate)
                        {
                            var userSvc = await APPUserService.NewService();
                            var user = await userSvc.Get(x => x.UserId == pUserId);
                            var photo = user.Photo;
                            context.RunOnUiThread(() =>
                            {
                                var appt = mTableItems.Where(x => x.EmployeeId == pUserId).FirstOrDefault();
                                if (appt != null)
                                {
                                    appt.EmployeePhoto = photo;
                                    UpdatePhoto(pUserId, photo);
                                }
                            });
                        }
                    }
                    else
                    {
                        // For anyone else, the shared download helper is called with the client
                        // flag and auth, and only while the table has rows.
                        if (mTableItems.Count > 0)
                        {
                            await TelleLio.AndroidAdmin.Helpers.Data.DownloadProfilePhotoFor(pUserId, pIsClient, BookItApp.Auth, photo =>
                            {
                                context.RunOnUiThread(() =>
                                {
                                    // The table may have been rebuilt while the download ran, so
                                    // the photo is stored only if a row for this user is still
                                    // present. It goes on the first such row and is then cached
                                    // under the user id.
                                    if (pIsClient ? mTableItems.Any(x => x.ClientId == pUserId) : mTableItems.Any(x => x.EmployeeId == pUserId))
                                    {
                                        if (pIsClient)
                                        {
                                            mTableItems.Where(x => x.ClientId == pUserId).First().ClientPhoto = photo;
                                        }
                                        else
                                        {
                                            mTableItems.Where(x => x.EmployeeId == pUserId).First().EmployeePhoto = photo;
                                        }
                                        UpdatePhoto(pUserId, photo);
                                    }
                                });
                            });
                        }
                    }
                }
                catch (Exception)
                {
                }
            });
        }

        /// <summary>
        /// Decodes the photo in two passes. The first, with InJustDecodeBounds, only measures the
        /// image; the helper turns those bounds into a sample size, and the second pass decodes the
        /// reduced bitmap. The result replaces or adds the cache entry, and the list redraws so
        /// visible rows pick it up.
        /// </summary>
        public void UpdatePhoto(long pUserId, byte[] photo)
        {
            if (photo != null)
            {
                var options = new BitmapFactory.Options { InJustDecodeBounds = true };
                BitmapFactory.DecodeByteArray(photo, 0, photo.Length, options);
                options.InSampleSize = StaticHelper.CalculateInSampleSize(options, 25, 25);
                options.InJustDecodeBounds = false;
                // DecodeByteArray returns null for bytes it cannot decode, and that null is cached
                // the same way as a missing photo.
                var bmp = BitmapFactory.DecodeByteArray(photo, 0, photo.Length, options);
                if (mProfileBitmaps.ContainsKey(pUserId))
                {
                    mProfileBitmaps[pUserId] = bmp;
                }
                else
                {
                    mProfileBitmaps.Add(pUserId, bmp);
                }
                NotifyDataSetChanged();
            }
            else
            {
                // A null photo is recorded only when the user has no entry, so an existing bitmap
                // is never overwritten by a missing one, and no redraw happens.
                if (mProfileBitmaps.ContainsKey(pUserId) == false)
                {
                    mProfileBitmaps.Add(pUserId, null);
                }
            }
        }

        /// <summary>
        /// Holds the widgets of one inflated appointment row. It extends Java.Lang.Object because
        /// View.Tag accepts only Java objects.
        /// </summary>
        private class AppointmentViewHolder : Object
        {
            public ThemeTextView tvStartTime;
            public ThemeTextView tvEndTime;

            public LinearLayout llMobileAddress;
            public ThemeTextView tvMobileAddress;

            public LinearLayout llApptPendingBar;
            public ThemeTextView tvStatus;

            public ThemeTextView tvApptService;

            public ThemeTextView tvNotifBadge;

            public ThemeTextView tvApptStaff;
            public ThemeTextView tvError;

            public CardView cvCompletedIconParent;
            public ImageView ivCompletedIcon;

            public ImageView ivApptPhoto;
            public ImageView ivStaffPhoto;

            public ThemeTextView tvBalance;
            public ThemeTextView tvCustomerName;

            public LinearLayout llApptStaff;
            public LinearLayout llTimes;
            public View vwSeparator;

            public RelativeLayout rlClassInfo;
            public ImageView ivClassParticipants;
            public ThemeTextView tvClassParticipants;
            public ThemeTextView tvClassInstructor;

            public LinearLayout llStatus1;
            public ImageView ivStatusIcon1;
            public ThemeTextView tvStatusLabel1;

            public LinearLayout llStatus2;
            public ImageView ivStatusIcon2;
            public ThemeTextView tvStatusLabel2;
        }

        /// <summary>
        /// Holds the title of an inflated header row, stored in the row's Tag like the appointment
        /// holder.
        /// </summary>
        private class SectionViewHolder : Object
        {
            public ThemeTextView tvTitle;
        }
        #endregion Adapter
    }
}
