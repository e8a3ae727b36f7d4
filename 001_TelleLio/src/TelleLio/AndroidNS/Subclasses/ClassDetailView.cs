/*
 * Fills a class or appointment detail layout from an APPAppointmentItem and wires up its
 * special-request and redeem-from-package controls. The constructor looks up the child views once
 * through InitViews and keeps the view's context. That context must be an Activity, because images
 * are posted with RunOnUiThread. SetContent stores the item and the delegate, fills the text views
 * and calls SetClassPhoto, which shows a cached staff photo and then refreshes it from the web on
 * a background thread. Redemption goes through the delegate, and mRedeemedFromPackage tracks
 * whether the next click redeems or undoes.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Views;
using Android.Widget;
using TelleLio.AndroidNS.Delegates;
using TelleLio.AndroidNS.Helpers;
using BookItCore;
using SharedCore.DataServices.Implementation;
using SharedCore.Domain;
using TelleLio.Models.Enums;
using TelleLio.Models.Models;
using SharedCore.Helpers;

namespace TelleLio.AndroidNS.Subclasses
{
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

		public LinearLayout llSpecialRequest;
		public ImageView ivSpecialRequest;
		public ThemeTextView tvSpecialRequest;
		public LinearLayout llRedeemFromPackage;
		public LoadingButton btnRedeemFromPackage;

		/// <summary>
		/// True once the item has been redeemed from a package. It flips after each button click,
		/// so clicks alternate between redeem and undo.
		/// </summary>
		public bool mRedeemedFromPackage;
		public IRedeemableAppointmentDelegate mRedeemablesDelegate;
		public APPAppointmentItem mItem;
		Context mContext;

		/// <summary>
		/// Looks up the child views by resource id. SetContent and SetClassPhoto use these fields
		/// without checking them for null.
		/// </summary>
		public void InitViews(View pView)
		{
			var theme = BookItApp.Theme;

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
			btnRedeemFromPackage = pView.FindViewById<LoadingButton>(Resource.Id.btnRedeemFromPackage);


			tvTitle.Type = LabelType.TitleText;

		}


		public ClassDetailView(View pView)
		{
			mContext = pView.Context;
			InitViews(pView);
		}

		/// <summary>
		/// Builds an appointment item from the class and its schedule, so both overloads share one
		/// display path.
		/// </summary>
		public void SetContent(Context pContext, BIClass pItem, APPClassSchedule pSchedule,  bool pShowDescription, IRedeemableAppointmentDelegate pRedeemablesDelegate)
		{
			var item = new APPAppointmentItem(pItem, pSchedule);
			SetContent(pContext, item, pShowDescription, pRedeemablesDelegate);
		}

		public void SetContent(Context pContext, APPAppointmentItem pItem, bool pShowDescription, IRedeemableAppointmentDelegate pRedeemablesDelegate)
		{
			// mItem must be assigned before SetClassPhoto runs, because that method reads the
			// staff from it.
			mItem = pItem;
			mRedeemablesDelegate = pRedeemablesDelegate;
			tvTitle.Text = pItem.ServiceName;
			tvStaffName.Text = pItem.Staff.FirstName;
			tvLocationName.Text = pItem.StoreLocation.LocationName;
			SetClassPhoto ();

			// The price shows only when it is not hidden and is above zero. A free item, or one
			// with HidePrice set, hides the row entirely.
			if (!pItem.PricingDetails.HidePrice && pItem.PricingDetails.Price > 0)
			{
				tvPrice.Visibility = ViewStates.Visible;
				tvPrice.Text = StringFormatHelper.GetCurrency(pItem.PricingDetails.Price);
			}
			else
			{
				tvPrice.Visibility = ViewStates.Gone;
			}


			// With descriptions on, the text is the short description, a blank line, then the full
			// description; otherwise it is empty.
			tvDescription.Text = pShowDescription ? string.Format("{0}{1}{2}", pItem.ShortDescription, Environment.NewLine + Environment.NewLine, pItem.Description) : "";
			tvDate.Text = pItem.AppointmentDate.GetWeekdayMonthDayLong();
			tvStartTime.Text = pItem.TimeFrom.Get12HrTime();
			tvEndTime.Text = pItem.TimeTo.Get12HrTime();
			tvLength.Text = $"{pItem.LengthMin} MIN";


			// The special request section stays visible when there is at least one photo or a
			// non-empty message.
			bool hasSpecialRequestData = false;

			if (pItem.SpecialRequestPhotos != null)
			{
				if (pItem.SpecialRequestPhotos.Count == 0)
				{
					ivSpecialRequest.Visibility = ViewStates.Gone;
				}
				else
				{
					hasSpecialRequestData = true;
					ivSpecialRequest.Visibility = ViewStates.Visible;

					// Only the first photo is decoded for the preview. A null first entry leaves
					// the image empty but still visible.
					if (pItem.SpecialRequestPhotos.Count > 0 && pItem.SpecialRequestPhotos.First() != null)
					{
						var bitmap = BitmapFactory.DecodeByteArray(pItem.SpecialRequestPhotos.First(), 0, pItem.SpecialRequestPhotos.First().Length);
						((Activity) mContext).RunOnUiThread(() =>
						{

							if(bitmap != null)
								ivSpecialRequest.SetImageBitmap(bitmap);

						});

					}

				}
			}
			else
			{
				ivSpecialRequest.Visibility = ViewStates.Gone;
			}

			if (string.IsNullOrEmpty(pItem.SpecialRequestMessage))
			{
				tvSpecialRequest.Text = AppLocalization.Messages.appt_requests_noMessages;
			}
			else
			{
				hasSpecialRequestData = true;
				tvSpecialRequest.Text = pItem.SpecialRequestMessage;
			}

			if (!hasSpecialRequestData)
			{
				llSpecialRequest.Visibility = ViewStates.Gone;
			}
			else
			{

				// A tap caches the photos under a fixed key for the current user and opens the
				// request screen with the admin instructions and the message. Any exception is
				// written to the console.
				llSpecialRequest.Click += (s, e) =>
				{
					llSpecialRequest.ShowSelectedView(false);
					try
					{
						if (pItem.SpecialRequestPhotos.Any(x => x != null))
						{
							SharedCore.Helpers.DataHelper.SaveCachedListData(pItem.SpecialRequestPhotos, "currentApptPhotos", BookItApp.Auth.UserId);
							SpecialRequestActivity.OpenActivity(pContext, pItem.SpecialAdminInstructions, pItem.SpecialRequestMessage);        
						}
						
					}
					catch (Exception c)
					{
						Console.WriteLine(c);
					}


				};
			}

			// The button row appears only for items whose packaged service can be redeemed;
			// otherwise the whole row is hidden.
			var pkgButtonEnabled = pItem.IsPackagedServiceRedeemable();
			btnRedeemFromPackage.Text = AppLocalization.Labels.package_redeemFromPackage.ToLower();

			if (pkgButtonEnabled)
			{
				btnRedeemFromPackage.Enabled = true;

				if (mRedeemablesDelegate != null)
				{
					btnRedeemFromPackage.Click += (object sender, EventArgs e) =>
					{
						
						// The flag is read before the delegate call and flipped after it, so the
						// first click redeems and the next one undoes.
						if (!mRedeemedFromPackage)
						{

							mRedeemablesDelegate.RedeemFromPackage(pItem, btnRedeemFromPackage, true);
						}
						else
						{

							mRedeemablesDelegate.UnRedeemFromPackage(pItem, btnRedeemFromPackage);
						}

						mRedeemedFromPackage = !mRedeemedFromPackage;
					};

					// A stored package purchase means the item is already redeemed. The button
					// shows loading, and the package comes from RedeemablePackage or is built from
					// the stored ids. The delegate is called with false, and the flag is set so
					// the next click undoes the redemption.
					if (pItem.PackagePurchaseId.HasValue)
					{
						btnRedeemFromPackage.ShowLoading();

						var packId = new APPUserPackages();

						if (pItem.RedeemablePackage != null)
							packId = pItem.RedeemablePackage;
						else if (pItem.PackagePurchaseId.HasValue)
							packId = new APPUserPackages {PackageId = pItem.PackageId.Value, PackagePurchaseId = pItem.PackagePurchaseId.Value};
						
						mRedeemedFromPackage = true;
						mRedeemablesDelegate.RedeemFromPackage(pItem, btnRedeemFromPackage, false, packId);

						// Auto-redeemed packages, and items whose status is above zero, cannot be
						// changed, so the button is disabled.
						if (packId.AutoRedeem || mItem.Status > 0)
						{
							btnRedeemFromPackage.Enabled = false;
						}
							
					}
				}

			}
			else
			{
				llRedeemFromPackage.Visibility = ViewStates.Gone;
			}


		}

		/// <summary>
		/// Shows the staff photo in two steps: first from the cached staff list, matched on
		/// EmployeeId, then from the web service on a separate thread.
		/// </summary>
		public void SetClassPhoto()
		{

			if (BookItApp.AllStaff != null)
			{
				var user = BookItApp.AllStaff.Where(x => x.UserId == mItem.Staff.EmployeeId).FirstOrDefault();

				if (user != null && user.Photo != null)
				{
					var bitmap = BitmapFactory.DecodeByteArray(user.Photo, 0, user.Photo.Length);

					((Activity) mContext).RunOnUiThread(() =>
					{
						if(bitmap != null)
							ivStaffPhoto.SetImageBitmap(bitmap);
					});
				}
					
			}


			// The web response carries the first user's photo as base64. When it is present, it is
			// saved to the local user store, creating the user from Staff if none is found, and to
			// mItem.Staff so the UI step below can show it.
			new System.Threading.Thread(new System.Threading.ThreadStart(async () =>
		    {
		        try
		        {
		            var userService = await APPUserService.NewService();

		            var resp = await new SharedCore.WebServices.WebHandler().GetProfilePhotoFor(BookItApp.Auth, mItem.Staff.EmployeeId);

		            if (resp != null
		                && resp.Success
		                && !string.IsNullOrEmpty(resp.Users[0].Photo))
		            {
		                var photoBytes = Convert.FromBase64String(resp.Users[0].Photo);
		                var user = await userService.GetById(mItem.Staff.EmployeeId);

		                if (user == null) user = new APPUser(mItem.Staff);
		                user.Photo = photoBytes;
		                mItem.Staff.Photo = photoBytes;
		                await userService.InsertOrUpdateUserData(user, false);

		                photoBytes = null;
		            }

		            ((Activity) mContext).RunOnUiThread(() =>
		            {
		                try
		                {
		                    // Decodes whatever photo Staff holds now, whether or not the fetch
		                    // replaced it.
		                    if (mItem.Staff.Photo != null)
		                    {
		                        using (var bitmap = BitmapFactory.DecodeByteArray(mItem.Staff.Photo, 0,
		                            mItem.Staff.Photo.Length))
		                        {
		                            ((Activity) mContext).RunOnUiThread(() =>
		                            {
		                                if (bitmap != null)
		                                    ivStaffPhoto.SetImageBitmap(bitmap);
		                            });
		                        }
		                    }
		                }
		                catch (Exception e23)
		                {
		                    Console.WriteLine();
		                }
		            });
		                
		                

		            // Afterwards the staff cache is reloaded with every user whose role is not
		            // customer, so later calls find the photo in the first step. Any error on this
		            // thread is caught and dropped.
		            BookItApp.AllStaff = await userService.GetAllWithChildren(x => x.RoleId != Roles.CustomerUser,
		                true);

		        }
		        catch (Exception exc)
		        {
		        }
		    })).Start();


		}
	}
}
