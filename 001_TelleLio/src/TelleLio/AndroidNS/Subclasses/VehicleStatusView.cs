/*
 * Holds the child views of a vehicle status card and fills them from a VehicleStatusReturn. The
 * constructor finds the child views once. SetContent can be called again on the same instance:
 * each call first detaches the click handlers it attached last time and hides the optional parts
 * before showing what the new data supports. In full mode it shows a status image from an embedded
 * resource named after the status code, plus a detail button. In compressed mode the image stays
 * hidden and the whole row becomes clickable. Both click paths open VehicleStatusActivity with the
 * first job admin's RO and location id.
 */
using System;
using TelleLio.Models.Models;
using Android.Views;
using Android.Widget;
using System.Reflection;
using System.IO;
using SharedCore;
using TelleLio.AndroidNS.backend;
using Android.Content;
using TelleLio.AndroidNS.Helpers;
using System.Linq;
namespace TelleLio.AndroidNS.Subclasses
{
	public class VehicleStatusView : Java.Lang.Object
	{
		Context mContext;

		LinearLayout llStatus;
		ImageView ivStatus;
		ThemeTextView tvStatusDescription;
		ThemeTextView tvDeliveryDateLabel;
		ThemeTextView tvDeliveryDate;
		ProgressBar pbProgress;
		Button btnViewDetail;
		ThemeTextView tvRepairLocation;
		ThemeTextView tvRONumber;
		/// <summary>
		/// The handlers are kept in fields because a lambda can only be unsubscribed through the
		/// same delegate instance.
		/// </summary>
		EventHandler mDetailClick;
		EventHandler mRowClick;

		public VehicleStatusView(View pView)
		{
			mContext = pView.Context;

			InitViews(pView);
		}

		void InitViews(View pView)
		{
			var theme = BookItApp.Theme;

			llStatus = pView.FindViewById<LinearLayout>(Resource.Id.llStatus);
			ivStatus = pView.FindViewById<ImageView>(Resource.Id.ivStatus);
			tvStatusDescription = pView.FindViewById<ThemeTextView>(Resource.Id.tvStatusDescription);
			tvDeliveryDateLabel = pView.FindViewById<ThemeTextView>(Resource.Id.tvDeliveryDateLabel);
			tvDeliveryDate = pView.FindViewById<ThemeTextView>(Resource.Id.tvDeliveryDate);
			pbProgress = pView.FindViewById<ProgressBar>(Resource.Id.pbProgress);
			btnViewDetail = pView.FindViewById<Button>(Resource.Id.btnViewDetail);
			tvRepairLocation = pView.FindViewById<ThemeTextView>(Resource.Id.tvRepairLocation);
			tvRONumber = pView.FindViewById<ThemeTextView>(Resource.Id.tvRONumber);

			tvStatusDescription.Type = LabelType.TitleText;
			tvDeliveryDateLabel.Type = LabelType.SubtitleText;
			tvDeliveryDate.Type = LabelType.SubtitleText;
		}

		public void SetContent(BaseActivity pActivity, VehicleStatusReturn pRet, bool showCompressed = false)
		{
			if (mDetailClick != null) btnViewDetail.Click -= mDetailClick;
			if (mRowClick != null) llStatus.Click -= mRowClick;
			mDetailClick = null;
			mRowClick = null;
			// The image stays hidden unless a matching embedded resource is found and decoded
			// below.
			ivStatus.Visibility = ViewStates.Gone;
			if (!showCompressed)
			{
				if (!string.IsNullOrEmpty(pRet.CurrentStatusCode))
				{
					// The code is trimmed before use. For example, a code of " 3 " looks up
					// "Images.VehicleStatus.Simplicity_VehicleStatus_3.png" in ResourceLoader's
					// assembly.
					string resourceName2 = string.Format("Simplicity_VehicleStatus_{0}.png", pRet.CurrentStatusCode.Trim());

					var rsrcData2 = ResourceLoader.GetEmbeddedResourceBytes(Assembly.GetAssembly(typeof(ResourceLoader)), string.Format("Images.VehicleStatus.{0}", resourceName2));
					if (rsrcData2 != null)
					{
						using (var stream = new MemoryStream(rsrcData2))
						{
							var imgShowingGradientBadge = Android.Graphics.BitmapFactory.DecodeStream(stream);
							ivStatus.SetImageBitmap(imgShowingGradientBadge);
							ivStatus.Visibility = ViewStates.Visible;
						}
					}
				}
			}
			tvStatusDescription.Text = pRet.CurrentStatusTitle;
			tvStatusDescription.Type = LabelType.Title;
			tvStatusDescription.TextSize = 18;
			tvDeliveryDateLabel.Text = BookItCore.AppLocalization.Labels.Simplicity_Estimated_DeliveryDate;
			// The gold color is resolved through the context of the view passed to the
			// constructor.
			tvDeliveryDateLabel.SetTextColor(Android.Support.V4.Content.ContextCompat.GetColorStateList(mContext, Resource.Color.gold));
			tvDeliveryDateLabel.Type = LabelType.SubtitleText;
			tvDeliveryDate.Text = pRet.EstDeliveryDate;
			tvDeliveryDate.Type = LabelType.SubtitleText;

			if (pRet.IsDeliveryDateGuaranteed)
			{
				tvDeliveryDateLabel.Text = BookItCore.AppLocalization.Labels.Simplicity_DeliveryDate;
				tvDeliveryDate.SetTextColor(Android.Graphics.Color.ParseColor("#4cae4c"));
			}
			// Repair location and RO number stay hidden unless there is at least one JobAdmin;
			// only the first JobAdmin is used.
			tvRepairLocation.Visibility = ViewStates.Gone;
			tvRONumber.Visibility = ViewStates.Gone;
			if (pRet.JobAdmins != null && pRet.JobAdmins.Count > 0)
			{
				if (!string.IsNullOrWhiteSpace(pRet.JobAdmins.First().RepairLocationName))
				{
					Android.Text.SpannableStringBuilder spanTxt = new Android.Text.SpannableStringBuilder();
					// Only the "Repair Location: " prefix gets the black color and subtitle font;
					// the appended location name keeps the view's own style.
					var htmlSpan = new Android.Text.SpannableString("Repair Location: ");
					htmlSpan.SetSpan(new Android.Text.Style.ForegroundColorSpan(Android.Graphics.Color.Black), 0, htmlSpan.Length(),
						(Android.Text.SpanTypes)0);
					htmlSpan.SetSpan(new CustomTypefaceSpan(BookItApp.Theme.SubtitleFont), 0, htmlSpan.Length(), (Android.Text.SpanTypes)0);


					spanTxt.Append(htmlSpan);

					var txtSpan = new Android.Text.SpannableString(pRet.JobAdmins.First().RepairLocationName);
					spanTxt.Append(txtSpan);
					tvRepairLocation.TextFormatted = spanTxt;
					tvRepairLocation.Visibility = ViewStates.Visible;
				}

				tvRONumber.Type = LabelType.SubtitleText;
				// Math.Truncate drops any fractional part, so an Ro of 12345.0 shows as "RO #
				// 12345".
				tvRONumber.Text = "RO # " + Math.Truncate(pRet.JobAdmins.First().Ro.Value).ToString();
				tvRONumber.Visibility = ViewStates.Visible;

				// The button is hidden first and shown again only in full mode.
				btnViewDetail.Visibility = ViewStates.Gone;
				if (!showCompressed)
				{



					btnViewDetail.Visibility = ViewStates.Visible;
					// The handler from any earlier call is removed at the start of SetContent, so
					// only the latest one is attached.
					mDetailClick = (s, e) =>
					{
						VehicleStatusActivity.OpenActivity(pActivity, pRet.JobAdmins.First().Ro.Value, pRet.JobAdmins.First().LocationId.Value);
					};
					btnViewDetail.Click += mDetailClick;
				}
				else
				{
					// In compressed mode the whole row opens the same activity that the hidden
					// button would open.
					llStatus.Clickable = true;
					mRowClick = (s, e) =>
					{
						VehicleStatusActivity.OpenActivity(pActivity, pRet.JobAdmins.First().Ro.Value, pRet.JobAdmins.First().LocationId.Value);
					};
					llStatus.Click += mRowClick;

				}
			}
			pbProgress.ProgressTintList = Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.ParseColor("#f06d27"));



			// The integer percentage is written directly to Progress after the bar is tinted.
			pbProgress.Progress = pRet.ProgressCompletionPercentageInt;
		}
	}
}
