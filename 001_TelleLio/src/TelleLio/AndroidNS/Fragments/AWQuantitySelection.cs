/*
 * A wizard page fragment where the user picks a quantity for the service held by AWController.
 * OnViewCreated looks up the views and wires the Done button, then calls SetupPage. GetPrereqData
 * also calls SetupPage, and SetupPage does nothing until the views exist and a service is set, so
 * whichever of the two runs last fills the page. Done stores the spinner value in
 * AWController.mRequestItem.Qty and moves the wizard forward. ShouldShowPage shows the page only
 * for multi-quantity services that are not listed in mSkipPages.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Util;
using TelleLio.Models.Models;
using Android.Widget;
using Android.OS;
using Android.Views;
using TelleLio.AndroidNS.Interfaces;
using BookItCore.Interfaces;
using Android.Support.V7.App;
using SharedCore.Interfaces;


namespace TelleLio.AndroidNS.fragments
{
	public class AWQuantitySelection : AWFragment, IQuantityChangedDelegate
	{
		LoadingButton btnDone;

		ThemeTextView tvTitle;
		ThemeTextView tvDescription;

		NumberSpinner nsQty;

		/// <summary>
		/// Set by the wizard constructor and set again in OnCreate from the attached activity;
		/// SetupPage uses it to post its view updates onto the UI thread.
		/// </summary>
		Android.App.Activity mActivity;

		public AWQuantitySelection() { }
		public AWQuantitySelection(WizardActivity pInstanceActivity) : base(pInstanceActivity)
		{
			this.AWController = pInstanceActivity;
			mActivity = pInstanceActivity;
			WizardTitle = BookItCore.AppLocalization.Labels.appt_ChooseAddOns;
		}

		public void ChangedQuantity(BIAddOn pItem, long pQty)
		{
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			mActivity = this.Activity;
		}

		public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);

			return inflater.Inflate(TelleLio.AndroidNS.Resource.Layout.activity_awqty, container, false);
		}

		/// <summary>
		/// Guards SetupPage so it never touches the view fields before OnViewCreated has assigned
		/// them.
		/// </summary>
		bool mViewsInitialized = false;

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);

			var acti = (AppCompatActivity)this.Activity;

			var theme = BookItApp.Theme;

			tvTitle = view.FindViewById<ThemeTextView>(Resource.Id.tvTitle);
			tvTitle.Type = LabelType.Subtitle;
			tvDescription = view.FindViewById<ThemeTextView>(Resource.Id.tvDescription);

			nsQty = view.FindViewById<NumberSpinner>(Resource.Id.nsQty);

			btnDone = view.FindViewById<LoadingButton>(Resource.Id.btnDone);
			btnDone.Text = BookItCore.AppLocalization.Labels.common_doneBtn;
			btnDone.IsPrimary = true;
			btnDone.Click += (s, e) =>
			{
				// The spinner is read only when Done is tapped, so the stored quantity is whatever
				// the user last chose within the limits that SetupPage set.
				AWController.mRequestItem.Qty = (int)nsQty.CurrentValue;
				AWController.GoNext();
			};

			mViewsInitialized = true;
			SetupPage();
		}

		public override async Task GetPrereqData()
		{
			SetupPage();
		}

		void SetupPage()
		{
			if(AWController.mService != null && mViewsInitialized)
			{
				mActivity.RunOnUiThread(()=>
				{
					tvDescription.Text = AWController.mService.QtyPromptMessage;
					tvTitle.Text = AWController.mService.QtyPromptLabel;
					// A missing MinQty or MaxQty falls back to 1; for example, MinQty null and
					// MaxQty 5 starts the spinner at 1 with a range of 1 to 5.
					nsQty.SetValue(AWController.mService.MinQty??1);
					nsQty.MinimumValue = AWController.mService.MinQty ?? 1;
					nsQty.MaximumValue = AWController.mService.MaxQty ?? 1;
					nsQty.EnableDropDown();
				});
			}

		}

		public override bool ShouldShowPage()
		{
			bool bShow = false;
			// With no controller, no service, or this page listed in mSkipPages, the page is
			// hidden; otherwise the service's IsMultiQtyService flag decides.
			if(AWController != null && AWController.mService != null && !AWController.mSkipPages.Contains(typeof(AWQuantitySelection)))
			{
				return AWController.mService.IsMultiQtyService;
			}
			return bShow;
		}
	}
}
