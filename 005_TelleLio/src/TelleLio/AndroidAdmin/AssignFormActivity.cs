/*
 * Lets a staff user pick one or more company forms for a client and send them, with optional email
 * or SMS notification. The client and appointment ids arrive as intent extras. Tapping the form
 * row, or opening the screen with auto-open set, launches SelectListActivity with the company's
 * forms; these are fetched once from the web service and then cached in mAvailableForms. The
 * picker's JSON result is mapped back to those cached forms and stored through the Forms property,
 * which also redraws the form label. ChangeTriggered then enables the send button, and AssignForms
 * posts the chosen form ids to the server on a pool thread before returning to the UI thread to
 * report the outcome.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;


using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Text;
using Android.Text.Style;
using Android.Widget;
using Newtonsoft.Json;

using TelleLio.AndroidAdmin.Helpers;
using TelleLio.AndroidAdmin.Domain;

using TelleLioCore;

using SharedCore.Domain;
using TelleLio.Models.RequestModels.Impl;
using Android.Views.Animations;
using System.Text;
using Android.Net;
using Android.Provider;
using Object = Java.Lang.Object;
using Android.Support.V7.App;

namespace TelleLio.AndroidAdmin
{
	[Activity(Label = "Assig", Theme = "@style/MyAppTheme", WindowSoftInputMode = SoftInput.AdjustResize | SoftInput.StateHidden)]
	public class AssignFormActivity : BaseActivity
	{
        //Member Variables
        const int RESULT_SELECT_FORM = 1;
        /// <summary>
        /// Zero means no client is set, and both ChangeTriggered and AssignForms refuse to submit
        /// in that case.
        /// </summary>
        private long mClientId;
        /// <summary>
        /// Zero when the screen is opened without an appointment; the value is sent as-is in the
        /// request.
        /// </summary>
        private long mAppointmentId;
        private bool mAutoOpenFormsList;
        /// <summary>
        /// Cache of the company's forms, null until the first successful fetch in OpenFormsList.
        /// After that fetch the picker opens without another request, and this list is also the
        /// pool that picker ids are mapped back against.
        /// </summary>
        private List<APPFormExt> mAvailableForms;
        /// <summary>
        /// Backing field for Forms; it may be null, which the getter turns into an empty list.
        /// </summary>
        private List<APPFormExt> mSelectedForms;

		//Controls
		ProgressBar pbLoader;
		ThemeTextView tvClientTitle;
		ImageView ivClientIndicator;
		ThemeTextView tvSelectedClient;

		ThemeTextView tvFormTitle;
		ImageView ivFormIndicator;
		ThemeTextView tvSelectedForm;

		ThemeTextView tvNotificationTitle;
		ThemeTextView tvSendBy;
		LinearLayout llFormContainer;
        LinearLayout llEmailContainer;
        LinearLayout llSmsContainer;

        CheckBox cbEmail;
		ThemeTextView tvEmailTitle;
		CheckBox cbSms;
		ThemeTextView tvSmsTitle;

		LoadingButton btnSend;

        /// <summary>
        /// Starts this screen with the extras that OnCreate reads back. Every key, including the
        /// client-name key spelled as it is here, must match on both sides, or the value reads back
        /// as its default. With the defaults, the appointment id is 0 and the form picker opens
        /// immediately.
        /// </summary>
        public static void OpenActivity(Context pCtx, long pClientId, string pClientName, long pAppointmentId = 0, bool pAutoOpenForms = true)
        {
            var intent = new Intent(pCtx, typeof(AssignFormActivity));
            intent.PutExtra("clientId", pClientId);
            intent.PutExtra("appointmentId", pAppointmentId);
            intent.PutExtra("cllientName", pClientName);
            intent.PutExtra("autoOpenForms", pAutoOpenForms);

            pCtx.StartActivity(intent);
        }

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			//Base Activity
			this.RegisterSubclass(this);

			//Set view
			SetContentView(Resource.Layout.layout_page_assign_form);

            //Lifecycle events for when activity
            //is created through an intent
            mAutoOpenFormsList = Intent.GetBooleanExtra("autoOpenForms", true);
            // A missing extra yields 0 for both ids, which keeps the send button disabled.
            mClientId = Intent.GetLongExtra("clientId", 0);
            mAppointmentId = Intent.GetLongExtra("appointmentId", 0);
            string vClientName = Intent.GetStringExtra("cllientName");

			//Toolbar & Themeing
			string PageTitle = "Form Confirmation";
			ThemeHelper.ThemeSetting theme = TelleLioApp.Theme;

			var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.tbHeader);
			SetSupportActionBar(toolbar);
			toolbar.Title = PageTitle;
			ThemeTextView toobalTitle = FindViewById<ThemeTextView>(Resource.Id.tvHeaderTitle);
			toobalTitle.Type = LabelType.Subtitle;
			toobalTitle.Text = PageTitle;
			ThemeHelper.SetViewColors(this, theme.NavBarColor, theme.NavBarTextColor, toolbar);

            //Go Back
            ImageView ivBack = FindViewById<ImageView>(Resource.Id.ivHeaderBack);
            ivBack.Clickable = true;
            ivBack.Enabled = true;
            ivBack.Click += delegate
            {
                Finish();
            };

            //Get handles on controls
            pbLoader = FindViewById<ProgressBar>(Resource.Id.pb);
            tvClientTitle = FindViewById<ThemeTextView>(Resource.Id.tvClientTitle);
			ivClientIndicator = FindViewById<ImageView>(Resource.Id.ivClientIndicator);
			tvSelectedClient = FindViewById<ThemeTextView>(Resource.Id.tvSelectedClient);

            tvFormTitle = FindViewById<ThemeTextView>(Resource.Id.tvFormTitle);
			ivFormIndicator = FindViewById<ImageView>(Resource.Id.ivFormIndicator);
			tvSelectedForm = FindViewById<ThemeTextView>(Resource.Id.tvSelectedForm);

            tvNotificationTitle = FindViewById<ThemeTextView>(Resource.Id.tvNotificationTitle);
			tvSendBy = FindViewById<ThemeTextView>(Resource.Id.tvSendBy);
			llFormContainer = FindViewById<LinearLayout>(Resource.Id.llFormContainer);
            llEmailContainer = FindViewById<LinearLayout>(Resource.Id.llEmailContainer);
            llSmsContainer = FindViewById<LinearLayout>(Resource.Id.llSmsContainer);
			cbEmail = FindViewById<CheckBox>(Resource.Id.cbEmail);
			tvEmailTitle = FindViewById<ThemeTextView>(Resource.Id.tvEmailTitle);
			cbSms = FindViewById<CheckBox>(Resource.Id.cbSms);
			tvSmsTitle = FindViewById<ThemeTextView>(Resource.Id.tvSmsTitle);
            btnSend = FindViewById<LoadingButton>(Resource.Id.btnSend);
            btnSend.IsPrimary = true;

            tvClientTitle.Type = LabelType.TitleText;
            tvFormTitle.Type = LabelType.TitleText;
            tvNotificationTitle.Type = LabelType.TitleText;

            //Change indicator image colors
            var client = ivClientIndicator.Drawable.Mutate();
            // Mutate is called before tinting so the theme colour filter applies to this view's
            // drawable rather than to state shared with other uses of the same resource.
            client.SetColorFilter(new PorterDuffColorFilter(theme.PrimaryColor, PorterDuff.Mode.SrcIn));
            ivClientIndicator.SetImageDrawable(client);

            var form = ivFormIndicator.Drawable.Mutate();
            form.SetColorFilter(new PorterDuffColorFilter(theme.PrimaryColor, PorterDuff.Mode.SrcIn));
            ivFormIndicator.SetImageDrawable(form);

            //Set inital states
            //Client
            ivClientIndicator.Visibility = ViewStates.Invisible;
            tvSelectedClient.Text = vClientName;


            //Forms List
            llFormContainer.Enabled = true;
            llFormContainer.Clickable = true;
            llFormContainer.Click += delegate
            {
                OpenFormsList();
            };

            //Asign Handler
            btnSend.Click += AssignForms;

            //If we came in to this page through an intent
            //Open up the list of available forms
            if (mAutoOpenFormsList)
            {
                //Clear Forms List
                Forms = null;
                // Clearing Forms just above shows the "+ assign forms" placeholder, so the label
                // is in its empty state while the list loads or the picker is open.
                OpenFormsList();
            }
		}

        protected override void OnResume()
        {
            base.OnResume();
        }

        /// <summary>
        /// The getter never returns null, so callers can use Count directly, and the setter keeps
        /// the label in step with the selection.
        /// </summary>
        public List<APPFormExt> Forms 
        {
            get
            {
                return mSelectedForms ?? new List<APPFormExt>();
            }

            set
            {
                mSelectedForms = value;
                SetFormDetail(value);
            }
        }

        private void SetFormDetail(List<APPFormExt> value)
        {
            // A null or empty list falls back to the grey underlined placeholder with the
            // indicator shown.
            if (value != null && value.Count > 0)
            {
                var builder = new SpannableStringBuilder();

                foreach (var item in value)
                {
                    // Each description gets its own line, so forms Intake and Consent render as
                    // "Intake\nConsent\n" in black in the theme font, trailing newline included.
                    var str = new SpannableString(item.FormDescription + "\n");
                    str.SetSpan(new ForegroundColorSpan(Color.Black), 0, str.Length(), 0);
                    str.SetSpan(new CustomTypefaceSpan(TelleLioApp.Theme.TextFont), 0, str.Length(), 0);
                    builder.Append(str);
                }

                tvSelectedForm.TextFormatted = builder; 
            }
            else {
                SetLabelToEmpty(tvSelectedForm, ivFormIndicator, "+ assign forms");
            }
        }

        /// <summary>
        /// Calls base first so BaseActivity still handles its own PDF request code.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Cancelled results leave both the selection and the button state untouched.
            if (resultCode == Result.Ok)
            {
                if (requestCode == RESULT_SELECT_FORM)
                {
                    var formdata = data.Extras.GetString("data");

                    //Convert list of selected items into Forms
                    List<SelectListItem> selected = JsonConvert.DeserializeObject<List<SelectListItem>>(formdata);
                    List<long> ids = selected.Select(r => r.Id).ToList();
                    // If the picker returns no ids, the previous selection is kept rather than
                    // cleared.
                    if (ids != null && ids.Count() > 0)
                    {
                        // Ids are matched against the cached forms, so any id not in the cache is
                        // dropped. For example, with a cache of forms 3, 5 and 8 and picked ids 8
                        // and 5, Forms becomes forms 5 and 8 in cache order.
                        Forms = mAvailableForms.Where(r => ids.Contains(r.FormId)).ToList();
                    }
                }

                //Check to see if we can submit
                ChangeTriggered();
            }

            return;
        }

        //Request Handling functions
        private void OpenFormsList()
        {
            //Available Forms
            Intent intent = new Intent(this, typeof(SelectListActivity));
            // Multi-select lets one submission carry several form ids.
            intent.PutExtra("isMultiSelect", true);
            intent.PutExtra("instructions", "Please select a form for this client");

            // Cached forms open the picker directly; otherwise they are fetched first.
            if (mAvailableForms != null && mAvailableForms.Count > 0)
            {
                List<SelectListItem> items = mAvailableForms.Select(x => new SelectListItem(x.FormId, x.FormDescription, null, null, "")).ToList();
                intent.PutExtra("items", JsonConvert.SerializeObject(items));
                this.StartActivityForResult(intent, RESULT_SELECT_FORM);
            }
            else
            {
                //Show loader
                pbLoader.Visibility = ViewStates.Visible;
                // Both the inline progress bar and a modal loading dialog are shown, and both are
                // cleared together before any result is handled.
                var progress = StaticHelper.GetLoadingDialog(this);

                // The web call runs on a pool thread. All view work, including starting the
                // picker, is posted back with RunOnUiThread because Android views may only be
                // touched on the UI thread.
                ThreadPool.QueueUserWorkItem(async state =>
                {
                    SharedCore.WebServices.WebHandler service = new SharedCore.WebServices.WebHandler();
                    var ret = await service.GetCompanyForms(TelleLioApp.Auth);

                    RunOnUiThread(() =>
                    {
                        progress.Dismiss();
                        pbLoader.Visibility = ViewStates.Gone;

                        // A null response is reported as a connection error, and an unsuccessful
                        // one shows the server's message. In both cases the cache stays null, so
                        // the next tap fetches again.
                        if (ret != null)
                        {
                            if (ret.Success)
                            {
                                mAvailableForms = ret.Items.Select(r => new APPFormExt(r)).ToList();

                                List<SelectListItem> items = mAvailableForms.Select(x => new SelectListItem(x.FormId, x.FormDescription, null, null, "")).ToList();

                                // The intent built before the fetch is reused here once the items
                                // are attached.
                                intent.PutExtra("items", JsonConvert.SerializeObject(items));
                                this.StartActivityForResult(intent, RESULT_SELECT_FORM);
                            }
                            else
                            {
                                this.Alert(TelleLioCore.AppLocalization.Labels.common_error, ret.Message);
                            }
                        }
                        else
                        {
                            this.Alert(TelleLioCore.AppLocalization.Labels.common_connectionError, TelleLioCore.AppLocalization.Messages.common_connectionError_message);
                        }
                    });
                });
            }
        }

        //Get label detail back to blank - adding indicator image back and underline.
        void SetLabelToEmpty(ThemeTextView pLabel, ImageView pindicator, string pEmptyText)
        {
            // Resets a label to its placeholder look: grey, theme font and underlined, with the
            // indicator made visible.
            pLabel.SetTextColor(Color.LightGray);
            pindicator.Visibility = ViewStates.Visible;



            string strEmpty = pEmptyText;

            var builder = new SpannableStringBuilder();

            var labelText = new SpannableString(pEmptyText);
            labelText.SetSpan(new ForegroundColorSpan(Color.LightGray), 0, labelText.Length(), 0);
            labelText.SetSpan(new CustomTypefaceSpan(TelleLioApp.Theme.TextFont), 0, labelText.Length(), 0);
            labelText.SetSpan(new UnderlineSpan(), 0, labelText.Length(), 0);

            builder.Append(labelText);

            pLabel.TextFormatted = builder;
        }

        //Set the label with the selected value - remove indicator image and underline.
        void SetLabelToFilled(ThemeTextView pLabel, ImageView pindicator)
        {
            // Rebuilds the label from its current plain text, so any earlier spans are replaced by
            // black, the theme font and an underline, and the indicator is hidden.
            var builder = new SpannableStringBuilder();

            var labelText = new SpannableString(pLabel.Text);
            labelText.SetSpan(new ForegroundColorSpan(Color.Black), 0, labelText.Length(), 0);
            labelText.SetSpan(new CustomTypefaceSpan(TelleLioApp.Theme.TextFont), 0, labelText.Length(), 0);
            labelText.SetSpan(new UnderlineSpan(), 0, labelText.Length(), 0);

            builder.Append(labelText);

            pLabel.TextFormatted = builder;
            pindicator.Visibility = ViewStates.Invisible;
        }

        //Check if we have all the inputs we need to generate forms
        void ChangeTriggered()
        {
            // Both a non-empty selection and a non-zero client id are needed. The button is
            // disabled first and re-enabled only when both hold.
            bool hasRequired = true;

            //1 - Make sure forms are selected
            if (Forms.Count == 0)
                hasRequired = false;

            //2 - Make sure we have a client to assign these forms to
            if (mClientId == 0)
                hasRequired = false;

            //Submit
            btnSend.DisableButton();
            if (hasRequired)
                btnSend.EnableButton();
        }

        void AssignForms(object sender, EventArgs e)
        {
            // Re-checks the same requirements as ChangeTriggered before sending, and shows an
            // alert instead of submitting when they fail.
            if(mClientId == 0 || Forms == null || (Forms != null && Forms.Count == 0))
            {
                this.Alert(TelleLioCore.AppLocalization.Labels.common_wait, "Please fill in required fields.");
                return;
            }

            // The loading state stays on until the response is handled on the UI thread.
            btnSend.ShowLoading();

            ThreadPool.QueueUserWorkItem(async state =>
            {
                SharedCore.WebServices.WebHandler service = new SharedCore.WebServices.WebHandler();
                var request = new AddCustomerFormRequest();
                request.CustomerId = mClientId;
                request.AppointmentId = mAppointmentId;
                // Only the ids of the selected forms are sent, together with the two notification
                // check box states as read at submit time.
                request.FormIds = Forms.Select(r => r.FormId).ToList();
                request.NotifyByEmail = cbEmail.Checked;
                request.NotifyBySMS = cbSms.Checked;

                var ret = await service.AddCustomerForm(TelleLioApp.Auth, request);

                RunOnUiThread(() =>
                {
                    btnSend.HideLoading();

                    if (ret != null)
                    {
                        if (ret.Success)
                        {
                            // The activity closes only when the success alert's callback runs. On
                            // failure it stays open so the user can try again.
                            this.Alert(TelleLioCore.AppLocalization.Labels.common_success, "You've successfully assigned form(s)!", () => {
                                this.Finish();
                            });
                        }
                        else
                        {
                            this.Alert(TelleLioCore.AppLocalization.Labels.common_error, ret.Message);
                        }
                    }
                    else
                    {
                        this.Alert(TelleLioCore.AppLocalization.Labels.common_connectionError, TelleLioCore.AppLocalization.Messages.common_connectionError_message);
                    }
                });
            });
        }
    }
}
