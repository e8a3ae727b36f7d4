/*
 * Edits the quote behind the appointment detail page. Each method shows a loading indicator, does
 * controller or server work off the UI thread, then uses mActivity.RunOnUiThread to hide the
 * indicator and redraw services, pricing or the book buttons. The shared state is mAppointments,
 * read by position, and the applied coupon and package ids that every ReserveQuote call here
 * receives. SetupEmbeddedForm places a web form fragment into one of AWController's form
 * containers. It then routes that form's height, validation and submit callbacks back to the book
 * button and the success screen.
 */
#region Uses
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.View;
using TelleLio.AndroidNS.adapters.form;
using TelleLio.AndroidNS.adapters;
using TelleLio.AndroidNS.Delegates;
using TelleLio.AndroidNS.views;
using Android.Views;
using Android.Widget;
using DE.Hdodenhof.CircleImageViewLib;
using Java.Lang;
using Java.Util;
using Newtonsoft.Json;
using TelleLio.Models.Models;
using OnKeyEventListener = TelleLio.AndroidNS.views.OnKeyEventListener;
using SharedCore.Domain;
using SharedCore.Helper;
using System.Runtime.CompilerServices;
using View = Android.Views.View;
using TelleLio.AndroidNS.misc;
using TelleLioCore;
using SharedCore.WebServices;
#endregion

namespace TelleLio.AndroidNS.fragments
{
	public partial class AppointmentDetailFragment : AWFragment, IRedeemableAppointmentDelegate, IPayPalResultDelegate,
		WebServiceUploadCallbacks, IAppointmentReselectDateTimeDelegate
	{
		#region String Methods
		/// <summary>
		/// The release of the quote item is awaited before RemoveAt runs on the UI thread. pIndex
		/// is used for both steps, so it must still point at the same appointment when the UI
		/// callback runs.
		/// </summary>
		void RemoveAppointment(View view, int pIndex, string serviceName)
		{
			ShowLoading();
			ThreadPool.QueueUserWorkItem(async state =>
			{
				await AWController.ReleaseQuoteItem(mAppointments[pIndex]);
				
				mActivity.RunOnUiThread(() =>
				{
					HideLoading();
					mAppointments.RemoveAt(pIndex);
					RefreshPage();
					string msg = string.Format(AppLocalization.Messages.appt_svcHasBeenRemoved, serviceName);
					mActivity.ToastMessage(msg, ToastMessageStatus.Success);
					// Removing an appointment changes what can be booked, so the book button state
					// is checked again.
					CheckEnableBookButton();
				});
			});
		}

		/// <summary>
		/// Sends up to three requests in a fixed order: added, then changed, then deleted. A list
		/// that is empty, or null because AddOns is null, skips its request.
		/// </summary>
		void UpdateAppointmentAddOns()
		{
			var progressDialog = ShowProgressDialog("Updating...");
			// The three lists are taken before any server call, so later replacements of
			// mAppointments[0] do not change what is sent. New add-ons are those with Id 0 and
			// not flagged for deletion; deleted ones are stored (Id above zero) and flagged Deleted.
			var added = mAppointments[0].AddOns?.Where(x => x.Id == 0 && !x.Deleted).ToList() ?? new List<BIAddOn>();
			var deleted = mAppointments[0].AddOns?.Where(x => x.Id > 0 && x.Deleted).ToList() ?? new List<BIAddOn>();
			// Changed holds every stored add-on that is not flagged for deletion, so all of them
			// are resent, not only edited ones.
			var changed = mAppointments[0].AddOns?.Where(x => x.Id > 0 && !x.Deleted).ToList() ?? new List<BIAddOn>();
			// Each step's UI callback writes this. A later failure overwrites an earlier message,
			// and a later success does not clear it.
			string errorMessage = string.Empty;
			ThreadPool.QueueUserWorkItem(async state =>
			{
				// Set by each UI-thread result callback, and waited on by the worker after each
				// request it sends.
				var mre = new ManualResetEventSlim(false);
				var wh = new WebHandler();
				if (added?.Count > 0)
				{
					// On success, the response's first appointment is merged into mAppointments[0]
					// with CopyFromReturn. The returned quote, when present, is applied on top.
					var addedRet = await wh.AppendAddOnToAppointment(TelleLioApp.Auth, mAppointments[0].AppointmentId, added);
					mActivity.RunOnUiThread(() =>
					{
						if (addedRet != null)
						{
							if (addedRet.Success)
							{
								var appt = addedRet.Appointments[0];
								mAppointments[0] = CopyFromReturn(mAppointments[0], appt);
								if (addedRet.AppointmentQuote != null)
								{
									mAppointments[0].ApplyQuoteItem(addedRet.AppointmentQuote);
								}
							}
							else
							{
								errorMessage = addedRet.Message;
							}
						}
						else
						{
							// A null response is reported as a connection error rather than a
							// server message.
							errorMessage = AppLocalization.Labels.common_connectionError;
						}
						mre.Set();
					});
					mre.Wait();
				}

				if (changed?.Count > 0)
				{
					var changedRet = await wh.ChangeAppointmentAddOns(TelleLioApp.Auth, mAppointments[0].AppointmentId, changed);
					mActivity.RunOnUiThread(() =>
					{
						if (changedRet != null)
						{
							if (changedRet.Success)
							{
								var appt = changedRet.Appointments[0];
								mAppointments[0] = CopyFromReturn(mAppointments[0], appt);
								if (changedRet.AppointmentQuote != null)
								{
									mAppointments[0].ApplyQuoteItem(changedRet.AppointmentQuote);
								}
							}
							else
							{
								errorMessage = changedRet.Message;
							}
						}
						else
						{
							errorMessage = AppLocalization.Labels.common_connectionError;
						}
						mre.Set();
					});
					mre.Wait();
				}

				if (deleted?.Count > 0)
				{
					var deletedRet = await wh.RemoveAddOnFromAppointment(TelleLioApp.Auth, mAppointments[0].AppointmentId, deleted);
					mActivity.RunOnUiThread(() =>
					{
						if (deletedRet != null)
						{
							if (deletedRet.Success)
							{
								var appt = deletedRet.Appointments[0];
								mAppointments[0] = CopyFromReturn(mAppointments[0], appt);
								if (deletedRet.AppointmentQuote != null)
								{
									mAppointments[0].ApplyQuoteItem(deletedRet.AppointmentQuote);
								}
							}
							else
							{
								errorMessage = deletedRet.Message;
							}
						}
						else
						{
							errorMessage = AppLocalization.Labels.common_connectionError;
						}
						mre.Set();
					});
					mre.Wait();
				}
				// Always runs, so the dialog is dismissed and the page refreshed even after a
				// failure. If added succeeds and deleted fails, the alert shows the delete
				// response's message.
				mActivity.RunOnUiThread(() =>
				{
					progressDialog.Dismiss();
					RefreshPage();
					if (!string.IsNullOrEmpty(errorMessage))
					{
						mActivity.Alert(AppLocalization.Labels.common_error, errorMessage);
					}
					else
					{
						mActivity.ToastMessage(AppLocalization.Messages.appt_update_success, ToastMessageStatus.Success);
					}
				});
			});
		}

		/// <summary>
		/// Only appointments whose available coupons include this discount id get the coupon and
		/// are re-reserved; the others keep their state. With three appointments and the coupon
		/// offered on two, two ReserveQuote calls run, one after another.
		/// </summary>
		async void ApplyCouponToAppointments(LoadingButton pButton, BIServiceDiscount pDiscount)
		{
			pButton.ShowLoading();
			await Task.Run(async () =>
			{
				foreach (var appt in mAppointments)
				{
					if (appt.PricingDetails.AvailableCoupons.Any(x => x.DiscountId == pDiscount.DiscountId))
					{
						// matches this appt
						appt.CouponId = pDiscount.DiscountId;
						appt.PricingDetails.AppliedDiscount = pDiscount;
						// Set only inside a match, so when no appointment offers the coupon the
						// previous applied id stays.
						mAppliedCouponId = pDiscount.DiscountId;
						await AWController.ReserveQuote(appt, false, mAppliedCouponId, mAppliedPackageId, mAppliedPurchasedPackageId, null);
					}
				}
				mActivity.RunOnUiThread(() =>
				{
					pButton.HideLoading();
					// The adapter gets a fresh list of every appointment's pricing details, and
					// the DISCOUNT and TOTAL rows are marked as changed.
					mPricingAdapter.UpdateSource(mAppointments.Select(x => x.PricingDetails).ToList());
					mPricingAdapter.MarkChangedDetail("DISCOUNT");
					mPricingAdapter.MarkChangedDetail("TOTAL");
					mListView.Invalidate();
					mPricingAdapter.NotifyDataSetChanged();
					string msg = string.Format(AppLocalization.Messages.appt_discount_appliedCode, pDiscount.DiscountCode);
					mActivity.ToastMessage(msg);
					ToggleBookButtons();
				});
			});
		}

		/// <summary>
		/// Clears the coupon on every appointment, whether or not it had one, and re-reserves each
		/// in sequence.
		/// </summary>
		async void RemoveCouponFromAppoinments(LoadingButton pButton)
		{
			pButton.ShowLoading();
			await Task.Run(async () =>
			{
				foreach (var appt in mAppointments)
				{
					appt.CouponId = null;
					appt.PricingDetails.AppliedDiscount = null;
					// Cleared before the call so ReserveQuote receives a null coupon id.
					mAppliedCouponId = null;
					await AWController.ReserveQuote(appt, false, mAppliedCouponId, mAppliedPackageId, mAppliedPurchasedPackageId, null);
				}
				mActivity.RunOnUiThread(() =>
				{
					pButton.HideLoading();
					mPricingAdapter.UpdateSource(mAppointments.Select(x => x.PricingDetails).ToList());
					mListView.Invalidate();
					mPricingAdapter.NotifyDataSetChanged();
					string msg = string.Format(AppLocalization.Messages.appt_discount_removeCode);
					mActivity.ToastMessage(msg, ToastMessageStatus.Info);
					ToggleBookButtons();
				});
			});
		}

		/// <summary>
		/// pAddOnIndex selects the appointment in mAppointments. ReserveQuote sends that
		/// appointment as it stands, so the add-on change must already be on it.
		/// </summary>
		public void AddOrRemoveAddOn(BIAddOn pItem, int pAddOnIndex, Action completionHandler)
		{
			ShowLoading();
			ThreadPool.QueueUserWorkItem(async state =>
			{
				await AWController.ReserveQuote(mAppointments[pAddOnIndex], false, mAppliedCouponId, mAppliedPackageId, mAppliedPurchasedPackageId, null);
				mActivity.RunOnUiThread(() =>
				{
					HideLoading();
					SetupServiceDetails();
					ReloadPricingTable();
					// Runs on the UI thread after the service details and pricing table have been
					// rebuilt.
					completionHandler();
				});
			});
		}
		#endregion
		#region Redeemable
		/// <summary>
		/// Redeems the given purchased package on pAppt, but only when that purchase id appears in
		/// the appointment's PackagesAvailableIn.
		/// </summary>
		async void RemoveRedeemableWithSpecific(SharedCore.Domain.APPUserPackages pRedeemSpecificPackage, LoadingButton pButton, SharedCore.Domain.APPAppointmentItem pAppt, bool pAnimate)
		{
			pButton.ShowLoading();
			await Task.Run(async () =>
			{
				bool packageAvailable = false;
				var pkg = mCurrentUserPackages.FirstOrDefault(x => x.PackagePurchaseId == pRedeemSpecificPackage.PackagePurchaseId);
				// A null list counts as empty, so an appointment without packages gets the
				// unavailable alert.
				var list = pAppt.PackagesAvailableIn ?? new List<BIPackage>();
				packageAvailable = list.Any(x => x.PackagePurchaseId == pRedeemSpecificPackage.PackagePurchaseId);

				if (!packageAvailable)
				{
					mActivity.RunOnUiThread(() =>
					{
						mActivity.Alert(
							$"{AppLocalization.Labels.package_cannotRedeem}",
							$"{AppLocalization.Messages.package_redeem_unavailableForApptDate}");
						pButton.HideLoading();
					});
				}
				else
				{
					// The id comes from the user's own package list, found by purchase id.
					pAppt.RedeemPackageId = pkg.PackagePurchaseId;
					var reserved = await AWController.ReserveQuote(pAppt, false, mAppliedCouponId, mAppliedPackageId, mAppliedPurchasedPackageId, null);

					// A failed reservation shows the same unavailable-for-date alert as the
					// availability check.
					if (reserved)
					{
						mActivity.RunOnUiThread(() =>
						{
							// The appointment is found again by ServiceId and TimeFrom rather than
							// by reference, then its arrays are rebuilt for the device language.
							var newAppt = mAppointments.FirstOrDefault(x => x.ServiceId == pAppt.ServiceId && x.TimeFrom == pAppt.TimeFrom);
							newAppt.SetupArrays(SharedCore.Helpers.LanguageHelper.GetDeviceLanguage());

							pButton.HideLoading();
							{
								ShowRedeemPackageChanges(pButton, pAnimate);
								ToggleBookButtons();
							}
						});
					}
					else
					{
						mActivity.RunOnUiThread(() =>
						{
							pButton.HideLoading();
							mActivity.Alert(
								$"{AppLocalization.Labels.package_cannotRedeem}",
								$"{AppLocalization.Messages.package_redeem_unavailableForApptDate}");
						});
					}
				}
			});
		}
		#endregion

		#region Forms
		/// <summary>
		/// Does nothing when the container is null. Otherwise any fragment already registered under
		/// the form tag is removed before the new form is added.
		/// </summary>
		protected override void SetupEmbeddedForm(FrameLayout webViewContainer, int index)
		{
			if (webViewContainer != null)
			{
				var frag = mActivity.SupportFragmentManager.FindFragmentByTag(WebFormViewFragment.TAG_NAME);
				if (frag != null)
				{
					mActivity.SupportFragmentManager.BeginTransaction().Remove(frag).CommitAllowingStateLoss();
				}

				((View)pbFormsLoader).Visibility = ViewStates.Visible;
				// The loader stays visible until the form first reports its height.
				AWController.mFormWebViewContainers[index].AddView(webViewContainer, 0);
				mPageHasForm = true;

				// The callbacks below capture this item and index containers by item.Index.
				var item = AWController.mQuoteForms[index];
				AWController.mFormWebViewContainers[index].SetItemFormHeightChangeHandler(height =>
				{
					mActivity.RunOnUiThread(() =>
					{
						((View)pbFormsLoader).Visibility = ViewStates.Gone;
						//Xamarin makes you choose whether to [multiply] width/height by the display density
						//Refer to Android.Views.ViewGroup.LayoutParams :: https://developer.xamarin.com/api/type/Android.Views.ViewGroup+LayoutParams/
						int h = (int)((height + 50) * mActivity.Resources.DisplayMetrics.Density);
						AWController.mFormWebViewContainers[item.Index].LayoutParameters.Height = h;
						View.RequestLayout();
						View.Invalidate();
						mllFormsContainer.Invalidate();
						AWController.mFormWebViewContainers[item.Index].Invalidate();
					});
				});

				// Marks the form with this index as submitted. The success screen appears only
				// once CheckIfFormsSubmitted returns true.
				WebFormViewFragment.WebFormViewValidationCallbackHandler submitAndContinue = delegate
				{
					mActivity.RunOnUiThread(() =>
					{
						AWController.mQuoteForms.Where(r => r.Index == item.Index).First().IsSubmitted = true;
						if (this.AWController.CheckIfFormsSubmitted())
						{
							ShowSuccessBookScreen();
						}
					});
				};

				// Stores the form's validity, then re-checks whether booking can be enabled.
				WebFormViewFragment.WebFormViewValidationResultHandler onValidation = delegate (bool isValid)
				{
					mActivity.RunOnUiThread(() =>
					{
						AWController.mQuoteForms.Where(r => r.Index == item.Index).First().IsValid = isValid;
						CheckEnableBookButton();
					});
				};

				AWController.mEmbeddedForm = WebFormViewFragment.NewInstance(item, (WebFormViewFragment.WebFormViewValidationResultHandler)null, onValidation, submitAndContinue, false);
				var t = mActivity.SupportFragmentManager.BeginTransaction();
				// Added under TAG_NAME so the next call to this method finds and removes it.
				// CommitAllowingStateLoss lets the commit go through even after the activity's
				// state has been saved.
				t.Add(Resource.Id.container, AWController.mEmbeddedForm, WebFormViewFragment.TAG_NAME);
				t.CommitAllowingStateLoss();

				// SubmitContinue gives a navy button and hides the agree checkbox and confirm
				// icon. SubmitOnly gives a gray button and shows them. Other save types leave
				// these views as they are.
				if (item.SaveType == (int)AppConstants.FORM_SUBMIT_TYPES.SubmitContinue)
				{
					if (mllFormsContainer != null)
					{
						mbBookAppointment.SetBackgroundResource(Resource.Drawable.round_navy_button);
						mCbIAgree.Visibility = ViewStates.Gone;
						mIbConfirmIcon.Visibility = ViewStates.Gone;
					}
				}
				else if (item.SaveType == (int)AppConstants.FORM_SUBMIT_TYPES.SubmitOnly)
				{
					if (mllFormsContainer != null)
					{
						mbBookAppointment.SetBackgroundResource(Resource.Drawable.round_gray_button);
						mCbIAgree.Visibility = ViewStates.Visible;
						mIbConfirmIcon.Visibility = ViewStates.Visible;
					}
				}
			}
		}
		#endregion
	}
}
