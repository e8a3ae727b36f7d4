/*
 * Shows a class's booked participants and its waitlist as one list, each group under its own
 * heading row. The constructor flattens both lists into mTableItems, and every list-adapter call
 * works on that flat list. Each row's photo comes from a bitmap cache keyed by client id. The
 * cache is filled from the client photos held by BookItApp.AllClients, or else from a background
 * download. Filling the cache calls NotifyDataSetChanged, which redraws rows so GetView can show
 * the new bitmap.
 */
using System;

using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using TelleLio.AndroidAdmin.Api;
using TelleLio.AndroidAdmin.Helpers;
using BookItCore;
using Java.Interop;
using Android.Content;
using SharedCore.Domain;
using SharedCore.Helpers;
using TelleLio.Models.Models;
using System.Linq;
using System.Collections.Generic;

namespace TelleLio.AndroidAdmin
{
	public class ClassParticipantsAdapter : BaseAdapter<ClassParticipantsAdapter.ClassParticipantItem>
	{
        Activity mContext;
		APPClassSchedule mSchedule;
		public List<BIClassParticipant> mParticipants;
		public List<BIClassParticipant> mWaitingList;
		/// <summary>
		/// Keyed by client id. A null value records that the client has no photo, so GetView shows
		/// the default image and doesn't start another download.
		/// </summary>
		Dictionary<long, Bitmap> mProfileBitmaps = new Dictionary<long, Bitmap>();
		/// <summary>
		/// The flat list of rows the list view shows. For example, 2 participants and 1 waitlisted
		/// client give 5 rows: participants heading, 2 participants, waitlist heading, 1 waitlisted
		/// client.
		/// </summary>
		public List<ClassParticipantItem> mTableItems;
		private static int TYPE_PARTICIPANT = 0;
		private static int TYPE_SECTION = 1;

		public ClassParticipantsAdapter(Activity pContext, APPClassSchedule pSched, List<BIClassParticipant> pParticipants, List<BIClassParticipant> pWaitingList)
        {
            mContext = pContext;
            mSchedule = pSched;
            mParticipants = pParticipants;
            mWaitingList = pWaitingList;
			mProfileBitmaps = new Dictionary<long, Bitmap>();
			mTableItems = new List<ClassParticipantItem>();

			if (mParticipants != null)
			{
				// A heading is added only when its group has entries, so an empty or null group
				// adds no rows at all.
				if (mParticipants.Count > 0)
				{
					mTableItems.Add(new ClassParticipantItem
					{
						IsSection = true,
						Title = AppLocalization.Labels.class_participants
					});
				}

				foreach (var item in mParticipants)
				{
					mTableItems.Add(new ClassParticipantItem { Participant = item, IsSection = false, Title = item.FirstName, ClientId = item.CustomerId, IsNoShow = item.IsNoShow, IsLate = item.IsLate, IsWaitlist = false });
				}
			}


			if (mWaitingList != null)
			{
				if (mWaitingList.Count > 0)
				{
					mTableItems.Add(new ClassParticipantItem
					{
						IsSection = true,
						Title = AppLocalization.Labels.class_waitlist
					});
				}

				foreach (var item in mWaitingList)
				{
					mTableItems.Add(new ClassParticipantItem { Participant = item, IsSection = false, Title = item.FirstName, ClientId = item.CustomerId, IsNoShow = item.IsNoShow, IsLate = item.IsLate, IsWaitlist = true });
				}
			}
		}

		public List<BIClassParticipant> GetParticipants()
		{
			return mParticipants;
		}

		/// <summary>
		/// Two view types let the list recycle heading rows and participant rows separately.
		/// Because of this, a convertView passed to GetView always has the matching holder in its
		/// Tag.
		/// </summary>
		public override int ViewTypeCount
		{
			get
			{
				return 2;
			}
		}

		public override int GetItemViewType(int position)
		{
			ClassParticipantItem e = mTableItems[position];
			if (e.IsSection)
			{
				return TYPE_SECTION;
			}

			return TYPE_PARTICIPANT;
		}

		public ClassParticipantItem GetItemFromPosition(int pPosition)
		{
			// A position past the end, or -1, gives null instead of an exception.
			if (mTableItems.Count > pPosition && pPosition != -1)
			{
				return mTableItems[pPosition];
			}
			return null;
		}

		public int GetParticipantPositionById(long pUserId)
		{
			// Returns an index into mParticipants, not into mTableItems. The table has a heading
			// row first, so participant index 0 is table row 1. Returns -1 when no participant has
			// that id.
			return mParticipants.FindIndex(x => x.CustomerId == pUserId);
		}

		public class ClassParticipantItem
		{
			public BIClassParticipant Participant { get; set; }
			public bool IsSection { get; set; }

			public string Title { get; set; }

			public long ClientId { get; set; }

			/// <summary>
			/// Holds the photo bytes the cached bitmap was last decoded from. GetView compares it
			/// with the client's current photo to decide whether to decode again.
			/// </summary>
			public byte[] Photo { get; set; }
			public bool IsNoShow { get; set; }
			public bool IsLate { get; set; }
			public bool IsWaitlist { get; set; }
		}

        public override ClassParticipantItem this[int position] => mTableItems[position];

        public override int Count => mTableItems.Count;

        public override long GetItemId(int position)
        {
            // Row ids are just positions, so an id changes whenever rows are added or removed
            // above it.
            return position;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			ClassParticipantItem item = mTableItems[position];
			View row = convertView;
			var theme = BookItApp.Theme;
			if (item.IsSection)
			{
				SectionViewHolder views = new SectionViewHolder();
				if (row == null)
				{
					row = mContext.LayoutInflater.Inflate(Resource.Layout.SectionRow, null);
					views.tvTitle = row.FindViewById<ThemeTextView>(Resource.Id.tvTitle);
					row.Tag = views;
				}
				else
				{
					views = row.Tag as SectionViewHolder;
				}
				views.tvTitle.Type = LabelType.SubtitleText;
				views.tvTitle.SetTextColor(Color.Black);
				views.tvTitle.Text = item.Title;
			}
			else
			{

				BIClassParticipant participant = mTableItems[position].Participant;
				ParticipantViewHolder views = new ParticipantViewHolder();
				if (row == null)
				{
					row = mContext.LayoutInflater.Inflate(Resource.Layout.ParticipantRow, null);
					views.llContainer = row.FindViewById<LinearLayout>(Resource.Id.llContainer);
					views.llPaymentInfo = row.FindViewById<LinearLayout>(Resource.Id.llPaymentInfo);
					views.tvParticipantName = row.FindViewById<ThemeTextView>(Resource.Id.tvParticipantName);
					views.tvPaymentStatus = row.FindViewById<ThemeTextView>(Resource.Id.tvPaymentStatus);
					views.tvPaymentAmount = row.FindViewById<ThemeTextView>(Resource.Id.tvPaymentAmount);
					views.ivPhoto = row.FindViewById<ImageView>(Resource.Id.ivPhoto);

					views.tvPaymentStatus.Type = LabelType.SubtitleText;
					row.Tag = views;
				}
				else
				{
					views = row.Tag as ParticipantViewHolder;
				}

				views.tvParticipantName.Text = participant.FirstName + " " + participant.LastName;
                // Recycled rows keep their old background, so it is reset to white first. No-show
                // takes priority over late.
                views.llContainer.SetBackgroundColor(Color.White);
                if (item.IsNoShow)
                {
                    views.llContainer.SetBackgroundColor(ThemeHelper.GetColorWithAlpha(BookItApp.Theme.BGError, 0.1f));
                }
                else if (item.IsLate)
                {
                    views.llContainer.SetBackgroundColor(ThemeHelper.GetColorWithAlpha(BookItApp.Theme.BGWarning, 0.1f));
                }
				views.tvPaymentAmount.Text = StringFormatHelper.GetCurrency(participant.Balance);
				views.tvPaymentStatus.Type = LabelType.TitleText;
				views.tvPaymentStatus.Text = AppLocalization.Labels.common_paid.ToUpper();
                // The paid label is the default. It changes to not paid only when the participant
                // is unpaid and still has a positive balance.
                if (!participant.IsPaid && participant.Balance > 0)
                {
					views.tvPaymentStatus.Text = "NOT PAID";
                }
				// Waitlisted clients are shown without the payment section.
				if (item.IsWaitlist)
				{
					views.llPaymentInfo.Visibility = ViewStates.Gone;
				}
				else
				{
					views.llPaymentInfo.Visibility = ViewStates.Visible;
				}

				// Starts with the default image, which later steps replace once a cached bitmap is
				// available.
				views.ivPhoto.SetImageDrawable(mContext.GetDrawable(Resource.Drawable.default_profile_photo));

				if (BookItApp.AllClients != null)
				{
					var thisClient = BookItApp.AllClients.Where(x => x.UserId == item.ClientId).FirstOrDefault();

					if (thisClient != null)
					{
						// Byte arrays are compared by reference, so any new array from the client
						// list causes a fresh decode, even if its contents are the same.
						if (!mProfileBitmaps.ContainsKey(item.ClientId) || item.Photo != thisClient.Photo)
						{
							item.Photo = thisClient.Photo;
							UpdatePhoto(item.ClientId, thisClient.Photo);
						}
						views.ivPhoto.SetImageBitmap(mProfileBitmaps[item.ClientId]);
					}
				}

				// Reached when no client photo was found. The download runs only once per client,
				// because its result, even no photo, leaves an entry in the cache.
				if (item.Photo == null)
				{
					if (!mProfileBitmaps.ContainsKey(item.ClientId))
					{
						DownloadPhotoFor(item.ClientId, position);
					}
					else
					{
						views.ivPhoto.SetImageBitmap(mProfileBitmaps[item.ClientId]);
					}
				}

				if (mProfileBitmaps.ContainsKey(item.ClientId) && mProfileBitmaps[item.ClientId] == null)
				{
					views.ivPhoto.SetImageDrawable(mContext.GetDrawable(Resource.Drawable.default_profile_photo));
				}
			}

			return row;
		}

		private class ParticipantViewHolder : Java.Lang.Object
		{
			public LinearLayout llContainer;
			public ThemeTextView tvParticipantName;
			public ThemeTextView tvPaymentStatus;
			public ThemeTextView tvPaymentAmount;
			public LinearLayout llPaymentInfo;
			public ImageView ivPhoto;
		}

		private class SectionViewHolder : Java.Lang.Object
		{
			public ThemeTextView tvTitle;
		}

		public void DownloadPhotoFor(long pUserId, int pPosition)
        {
            // The download runs on a thread pool thread. Its callback moves to the UI thread
            // before it touches the rows or the cache. Any exception from the download is caught
            // and dropped, so a failed download leaves the row on the default image.
            System.Threading.ThreadPool.QueueUserWorkItem(async (state) =>
            {
                try
                {
                    if (mTableItems.Count > 0)
                        await Helpers.Data.DownloadProfilePhotoFor(pUserId, true, BookItApp.Auth, photo =>
                        {
                            mContext.RunOnUiThread(() =>
                            {
                                // The row may be gone by the time the photo arrives. Only the
                                // first row with this client id gets the bytes.
                                if (mTableItems.Any(x => x.ClientId == pUserId))
                                {
                                    mTableItems.First(x => x.ClientId == pUserId).Photo = photo;
                                    UpdatePhoto(pUserId, photo);
                                }
                            });
                        }, false);
                }
                catch (Exception) { }
            });
        }

        public void UpdatePhoto(long pUserId, byte[] photo)
        {
			if (photo != null)
			{
				// InSampleSize asks the decoder to subsample the image, so a large photo is
				// decoded to a much smaller bitmap for the small row image.
				var options = new BitmapFactory.Options
				{
					OutHeight = 100,
					OutWidth = 100,
					InSampleSize = 10
				};
				Bitmap bm = BitmapFactory.DecodeByteArray(photo, 0, photo.Length, options);

				if (mProfileBitmaps.ContainsKey(pUserId))
				{
					mProfileBitmaps[pUserId] = bm;
				}
				else
				{
					mProfileBitmaps.Add(pUserId, bm);
				}
				// Redrawing the list makes GetView pick up the new bitmap. The null-photo branch
				// below only records the absence and does not redraw.
				NotifyDataSetChanged();
			}
			else
			{
				if (!mProfileBitmaps.ContainsKey(pUserId))
				{
					mProfileBitmaps.Add(pUserId, null);
				}
			}
		}

		
	}
}
