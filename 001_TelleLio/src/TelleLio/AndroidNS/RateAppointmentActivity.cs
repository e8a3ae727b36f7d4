/*
 * Shows a screen after an appointment in two stages: first a one-to-five star review with optional
 * comments, then an optional tip paid by a stored card or by PayPal. OnCreate reads the
 * appointment details from the launching Intent, wires every control and picks the starting stage.
 * Skipping or submitting the review calls CheckDoTip, which either switches to the tip stage or
 * closes the screen through DismissPage. A tip comes from one of three percentage tiers of
 * mTotalBeforeTax or from a typed amount, and either way it lands in mTotalTip. AddTip then
 * resolves mPaymentSelected, confirms with a dialog and pays through SendTip, directly for Stripe
 * or after the PayPal web flow. Web calls run on thread-pool threads, and views are only touched
 * again inside RunOnUiThread.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using TelleLio.AndroidNS.Adapters;
using TelleLio.AndroidNS.Helpers;
using TelleLio.Models.Models;
using PayPalExpressCheckout;
using SharedCore.Domain;
using SharedCore.Helpers;
using SharedCore.WebServices;
using Xamarin.Forms.Platform.Android;
using TelleLioCore.AppLocalization;
using static TelleLio.AndroidNS.Helpers.ThemeHelper;
using SharedCore.AuthServices;
using SharedCore.DataServices.Implementation;
using Newtonsoft.Json;
using TelleLio.Models.Enums;
using Xamarin.Auth;
using TelleLio.AndroidNS.Delegates;

namespace TelleLio.AndroidNS
{
    /// <summary>
    /// AdjustResize lets the layout shrink while the keyboard is open, so the comment and
    /// custom-tip fields stay reachable. StateHidden keeps the keyboard closed when the screen
    /// opens.
    /// </summary>
    [Activity(Label = "Rate Appointment", MainLauncher = false, Theme = "@style/MyAppTheme", WindowSoftInputMode = SoftInput.AdjustResize | SoftInput.StateHidden)]
    public class RateAppointmentActivity : backend.BaseActivity, IPayPalResultDelegate
    {
        /// <summary>
        /// Request code used for PaymentMethodsActivity. OnActivityResult acts only on OK results
        /// that carry this code.
        /// </summary>
        private const int RESULT_SELECT_PAYMENT = 1;
        /// <summary>
        /// AddTip fills this from the local payment-method service, or downloads it when that
        /// service returns none and card payments are enabled. AddTip uses it to find the card
        /// whose CardId matches mPayCardId.
        /// </summary>
        List<APPPaymentMethod> mUserPaymentMethods = new List<APPPaymentMethod>();
        /// <summary>
        /// Packs the appointment details into Intent extras, which OnCreate reads back. This method
        /// sets no showTipOnly or sendBackResult extras, so OnCreate reads false for both when the
        /// screen is launched through it.
        /// </summary>
        public static void OpenActivity(
            Context pCtx, 
            long pApptID, 
            string pMessage, 
            string pApptStaffName, 
            DateTime pApptDate, 
            string pApptPayCardId, 
            decimal pApptTotalForTip, 
            bool pSkipTip = false)
        {
            Intent intent = new Intent(pCtx, typeof(RateAppointmentActivity));
            intent.PutExtra("appointmentId", pApptID);
            intent.PutExtra("message", pMessage);
            intent.PutExtra("apptStaffName", pApptStaffName);
            // The date travels as its tick count. OnCreate rebuilds it with new DateTime(ticks),
            // which keeps the value but gives an Unspecified Kind.
            intent.PutExtra("apptDate", pApptDate.Ticks);
            intent.PutExtra("apptPayCardId", pApptPayCardId);
            // The decimal travels as text. OnCreate turns it back into a number with
            // ToDecimalFromMoneyFormattedDecimal, and a blank value leaves the tip base at zero.
            intent.PutExtra("apptTotalForTip", pApptTotalForTip.ToString());
            intent.PutExtra("skipTip", pSkipTip);

            pCtx.StartActivity(intent);
        }

        // Controls
        ThemeTextView tvTitle;
        ThemeTextView tvSubTitle;

        LinearLayout llStarContainer;
        ImageView ivStar1;
        ImageView ivStar2;
        ImageView ivStar3;
        ImageView ivStar4;
        ImageView ivStar5;

        ThemeTextView tvInstructions;
        EditText etContentArea;

        LoadingButton btnSkip;
        LoadingButton btnSubmit;

        ThemeTextView tvSubmittedMessage;

        LinearLayout llTipContainer;
        ThemeTextView tvTipTitle;
        LinearLayout llTipOptions;
        LinearLayout llTipTier1;
        LinearLayout llTipTier2;
        LinearLayout llTipTier3;
        ThemeTextView tvTipTier1Percentage;
        ThemeTextView tvTipTier1Dollar;
        ThemeTextView tvTipTier2Percentage;
        ThemeTextView tvTipTier2Dollar;
        ThemeTextView tvTipTier3Percentage;
        ThemeTextView tvTipTier3Dollar;
        Button btnCustomTip;

        LinearLayout llFeedbackButtons;
        LinearLayout llTipButtons;
        LoadingButton btnSkipTip;
        LoadingButton btnSubmitTip;
        
        RelativeLayout rlCustomTipContainer;
        EditText etCustomTip;
        ImageView ivCloseCustomTip;
        LoadingButton btnSetCustomTip;
        ThemeTextView tvCustomTipDesc;

        /// <summary>
        /// mSkipTip keeps CheckDoTip from entering the tip stage. mShowTipOnly opens the screen
        /// straight in the tip stage with the rating area hidden. mSendBackResultOnDismiss makes
        /// DismissPage hand the tip back to the caller through SetResult instead of opening
        /// ResultActivity.
        /// </summary>
        bool mSkipTip;
        bool mShowTipOnly;
        bool mSendBackResultOnDismiss;

        // Variables
        public int mRating;
        /// <summary>
        /// Defaults to 0 when the extra is absent. It identifies the appointment in every web call
        /// for both the review and the tip.
        /// </summary>
        public long mAppointmentId;
        public string mMessage;
        public string mApptStaffName;
        public DateTime mApptDate;
        public string mPayCardId;
        /// <summary>
        /// The tip base. Every percentage tier is computed from it, and a zero value turns tipping
        /// off in OnCreate.
        /// </summary>
        public decimal mTotalBeforeTax;
        /// <summary>
        /// The tip chosen so far, from a tier or from the custom field. Zero means no tip.
        /// DismissPage reports whether it is above zero and uses it to decide which exit to take.
        /// </summary>
        public decimal mTotalTip;
        /// <summary>
        /// True only when a current company exists with payments enabled and mTotalBeforeTax is not
        /// zero. CheckDoTip reads it to decide whether the tip stage appears.
        /// </summary>
        bool mCanAddTip;
        FeedbackViewMode mFeedbackViewMode;
        /// <summary>
        /// Review shows the stars, the comment box and the feedback buttons. Tip disables the
        /// stars, hides the comment box and shows the tip options and tip buttons.
        /// </summary>
        enum FeedbackViewMode
        {
            Review,
            Tip
        }

        // tip variables
        public APPPaymentMethod mPaymentSelected;
        /// <summary>
        /// Reads the launch extras before anything else, because the tip base decides mCanAddTip
        /// and feeds the tier labels and the custom-tip description. It then looks up the views,
        /// wires the handlers, calls SetLayout, which writes to those views, and finally picks the
        /// review stage or the tip-only stage.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            RegisterSubclass(this);

            SetContentView(Resource.Layout.RateAppointment);

            mAppointmentId = Intent.GetLongExtra("appointmentId", 0);
            mMessage = Intent.GetStringExtra("message");
            mApptStaffName = Intent.GetStringExtra("apptStaffName");
            // If the extra is missing, a tick count of 0 gives DateTime.MinValue.
            mApptDate = new DateTime(Intent.GetLongExtra("apptDate", 0));
            mPayCardId = Intent.GetStringExtra("apptPayCardId");
            mSkipTip = Intent.GetBooleanExtra("skipTip", false);
            mShowTipOnly = Intent.GetBooleanExtra("showTipOnly", false);
            mSendBackResultOnDismiss = Intent.GetBooleanExtra("sendBackResult", false);



            // Starting from zero means a missing or blank apptTotalForTip keeps the base at zero,
            // which disables tipping below.
            mTotalBeforeTax = 0;
            if (!string.IsNullOrWhiteSpace(Intent.GetStringExtra("apptTotalForTip")))
            {
                mTotalBeforeTax = Intent.GetStringExtra("apptTotalForTip").ToDecimalFromMoneyFormattedDecimal();
            }

            // mCanAddTip starts false. It is set here only when a company is loaded and has
            // payments enabled.
            if (TelleLioApp.CurrentCompany != null && TelleLioApp.CurrentCompany.IsPaymentEnabled)
            {
                mCanAddTip = true;
            }

            // A zero tip base overrides the company setting. The tip stage never appears for a
            // zero total, where every tier would be worth nothing.
            if (mTotalBeforeTax == 0)
            {
                mCanAddTip = false;
            }

            tvTitle = FindViewById<ThemeTextView>(Resource.Id.tv_Title);
            tvSubTitle = FindViewById<ThemeTextView>(Resource.Id.tv_SubTitle);

            llStarContainer = FindViewById<LinearLayout>(Resource.Id.ll_StarContainer);
            ivStar1 = FindViewById<ImageView>(Resource.Id.iv_Star1);
            ivStar2 = FindViewById<ImageView>(Resource.Id.iv_Star2);
            ivStar3 = FindViewById<ImageView>(Resource.Id.iv_Star3);
            ivStar4 = FindViewById<ImageView>(Resource.Id.iv_Star4);
            ivStar5 = FindViewById<ImageView>(Resource.Id.iv_Star5);

            tvInstructions = FindViewById<ThemeTextView>(Resource.Id.tv_Instructions);
            etContentArea = FindViewById<EditText>(Resource.Id.et_ContentArea);

            btnSkip = FindViewById<LoadingButton>(Resource.Id.btn_Skip);
            btnSubmit = FindViewById<LoadingButton>(Resource.Id.btn_Submit);

            tvSubmittedMessage = FindViewById<ThemeTextView>(Resource.Id.tv_SubmittedMessage);

            llTipContainer = FindViewById<LinearLayout>(Resource.Id.ll_TipContainer);
            tvTipTitle = FindViewById<ThemeTextView>(Resource.Id.tv_TipTitle);
            llTipOptions = FindViewById<LinearLayout>(Resource.Id.ll_TipOptions);
            llTipTier1 = FindViewById<LinearLayout>(Resource.Id.ll_TipTier1);
            llTipTier2 = FindViewById<LinearLayout>(Resource.Id.ll_TipTier2);
            llTipTier3 = FindViewById<LinearLayout>(Resource.Id.ll_TipTier3);
            tvTipTier1Percentage = FindViewById<ThemeTextView>(Resource.Id.tv_TipTier1Percentage);
            tvTipTier1Dollar = FindViewById<ThemeTextView>(Resource.Id.tv_TipTier1Dollar);
            tvTipTier2Percentage = FindViewById<ThemeTextView>(Resource.Id.tv_TipTier2Percentage);
            tvTipTier2Dollar = FindViewById<ThemeTextView>(Resource.Id.tv_TipTier2Dollar);
            tvTipTier3Percentage = FindViewById<ThemeTextView>(Resource.Id.tv_TipTier3Percentage);
            tvTipTier3Dollar = FindViewById<ThemeTextView>(Resource.Id.tv_TipTier3Dollar);
            btnCustomTip = FindViewById<Button>(Resource.Id.btn_custom_tip);

            llFeedbackButtons = FindViewById<LinearLayout>(Resource.Id.ll_RateFeebackButtons);
            llTipButtons = FindViewById<LinearLayout>(Resource.Id.ll_RateTipButtons);
            btnSkipTip = FindViewById<LoadingButton>(Resource.Id.btn_SkipTip);
            btnSubmitTip = FindViewById<LoadingButton>(Resource.Id.btn_SubmitTip);

            rlCustomTipContainer = FindViewById<RelativeLayout>(Resource.Id.rl_CustomTipContainer);
            etCustomTip = FindViewById<EditText>(Resource.Id.et_CustomTip);
            ivCloseCustomTip = FindViewById<ImageView>(Resource.Id.iv_CpcloseCustomTip);
            btnSetCustomTip = FindViewById<LoadingButton>(Resource.Id.btn_setCustomTip);
            tvCustomTipDesc = FindViewById<ThemeTextView>(Resource.Id.tv_customTipDesc);

            btnSkip.Click += SkipFeedback;
            btnSubmit.Click += SubmitFeedback;
            // The submit button starts disabled. SelectRating enables it once a star is tapped, so
            // the handler never sends a rating of 0.
            btnSubmit.DisableButton();
            btnSubmit.IsPrimary = true;
            btnSubmit.Text = Labels.appt_leaveFeedback;
            btnSkip.Text = Labels.common_skip;

            tvTitle.Type = LabelType.Title;
            tvTitle.Text = Labels.common_howDidItGo;
            tvTitle.SetTextSize(ComplexUnitType.Px, StaticHelper.ConvertDpToPixels(25, this));
            tvSubTitle.Text = mMessage;
            // Each star passes a fixed rating, and SelectRating fills every star up to that
            // number.
            ivStar1.Click += (s, e) => { SelectRating(1); };
            ivStar2.Click += (s, e) => { SelectRating(2); };
            ivStar3.Click += (s, e) => { SelectRating(3); };
            ivStar4.Click += (s, e) => { SelectRating(4); };
            ivStar5.Click += (s, e) => { SelectRating(5); };

            tvInstructions.Text = Labels.common_additionalComments;
            etContentArea.Hint = Messages.appt_rate_commentsPrompt; ;

            // Cleared here. SubmitFeedback later fills it with the quoted comments or a no-message
            // text, and the tip stage shows it.
            tvSubmittedMessage.Text = "";

            btnSkipTip.Click += SkipTip;
            btnSubmitTip.Click += AddTip;
            // Stays disabled until SelectTip picks a tier or SetCustomTip produces an amount above
            // zero.
            btnSubmitTip.DisableButton();
            btnSubmitTip.IsPrimary = true;
            btnSubmitTip.Text = Labels.appt_addTip;
            btnSkipTip.Text = Labels.common_skip;

            btnCustomTip.Click += PromptCustomAmout;
            // The custom-tip overlay starts hidden. PromptCustomAmout opens it; the close icon or
            // SetCustomTip hides it again.
            rlCustomTipContainer.Visibility = ViewStates.Gone;
            btnSetCustomTip.IsPrimary = true;
            btnSetCustomTip.Click += SetCustomTip;
            btnSetCustomTip.Text = Labels.appt_setTip;
            etCustomTip.SetFilters(new Android.Text.IInputFilter[] { new InputFilters.DecimalInputFilter(3, 2) });
            // Shows the tip base, so the customer can judge a custom amount against the
            // appointment total.
            tvCustomTipDesc.Text = string.Format(Labels.appt_yourAppointmentWasTotal, mTotalBeforeTax.GetCurrency());

            //CloseCustomTip
            ivCloseCustomTip.Clickable = true;
            ivCloseCustomTip.Enabled = true;
            // Closing the overlay only hides it. mTotalTip and any highlighted tier stay as they
            // were.
            ivCloseCustomTip.Click += (s, e) => { rlCustomTipContainer.Visibility = ViewStates.Gone; };

             // Clears the field when its text is empty, or when it parses to zero while the field
             // has focus. Example: tapping into a field holding "0" empties it for typing, while
             // "0" left behind as focus leaves stays in place.
             etCustomTip.FocusChange += (object sender, View.FocusChangeEventArgs e) =>
            {
                if (!string.IsNullOrEmpty(etCustomTip.Text))
                {
                    decimal tip = etCustomTip.Text.ToDecimalFromMoneyFormattedDecimal();

                    if (etCustomTip.HasFocus && tip == 0)
                    {
                        etCustomTip.Text = "";
                    }
                }
                else
                {
                    etCustomTip.Text = "";
                }
            };

            // On the keyboard's Done action, the field loses focus and the keyboard closes. The
            // amount is applied only when btnSetCustomTip is pressed.
            etCustomTip.EditorAction += (object sender, TextView.EditorActionEventArgs args) =>
            {
                //clear focus on done
                if (args.ActionId == Android.Views.InputMethods.ImeAction.Done)
                {
                    etCustomTip.ClearFocus();
                    Android.Views.InputMethods.InputMethodManager imm = (Android.Views.InputMethods.InputMethodManager)GetSystemService(Android.Content.Context.InputMethodService);
                    // After ClearFocus there may be no focused view, and hiding the keyboard needs
                    // a focused view's window token.
                    if (CurrentFocus != null)
                    {
                        imm.HideSoftInputFromWindow(CurrentFocus.WindowToken, 0);
                    }
                }
            };

            // Runs before SetViewMode, so star tints and tier labels are ready whichever stage is
            // shown.
            SetLayout();

            // A tip-only launch replaces the title and hides the rating area. Every other launch
            // starts at the review stage.
            if (mShowTipOnly)
            {
                tvTitle.Text = Labels.appt_leaveATip;
                SetViewMode(FeedbackViewMode.Tip, true);
            }
            else
            {
                SetViewMode(FeedbackViewMode.Review);
            }
        }

        /// <summary>
        /// Resets every ImageView in the star container to a faded star in the pending colour. It
        /// then builds the three tip tiers at 10, 15 and 20 percent of mTotalBeforeTax. Each tier's
        /// click handler recomputes its amount through getTipAmount, so the amount stored always
        /// matches the label shown. The handlers are attached with +=, so calling this method again
        /// would attach a second handler to each tier.
        /// </summary>
        public void SetLayout()
        {
            var setting = TelleLioApp.Theme;

            var llStarContainer = FindViewById<LinearLayout>(Resource.Id.ll_StarContainer);
            for (int i = 0; i < llStarContainer.ChildCount; i++)
            {
                var currView = llStarContainer.GetChildAt(i);
                if (currView is ImageView)
                {
                    ImageView imgView = currView as ImageView;
                    var drawable = imgView.Drawable;
                    // The 0.2 alpha matches the unfilled state in ColorInStar, so the stars look
                    // the same before and after a lower rating is chosen.
                    imgView.Alpha = (float)0.2;
                    // Unlike ColorInStar, this tints the drawable without calling Mutate first.
                    drawable.SetColorFilter(new PorterDuffColorFilter(setting.BGPending, PorterDuff.Mode.SrcIn));
                    imgView.SetImageDrawable(drawable);
                    imgView.Clickable = true;
                    imgView.Enabled = true;
                }
            }

            tvTipTitle.Type = LabelType.Subtitle;
            tvTipTitle.Text = Labels.appt_leaveATip;

            createTipCircle(tvTipTier1Percentage);
            // Example: with a base of 50, the three dollar labels show the currency form of 5, 7.5
            // and 10.
            tvTipTier1Percentage.Text = "10%";
            tvTipTier1Dollar.Type = LabelType.Text;
            tvTipTier1Dollar.Text = getTipAmount(10).GetCurrency();
            tvTipTier1Percentage.Click += (s, e) => { SelectTip(getTipAmount(10), tvTipTier1Percentage, tvTipTier1Dollar); };

            createTipCircle(tvTipTier2Percentage);
            tvTipTier2Percentage.Text = "15%";
            tvTipTier2Dollar.Type = LabelType.Text;
            tvTipTier2Dollar.Text = getTipAmount(15).GetCurrency();
            tvTipTier2Percentage.Click += (s, e) => { SelectTip(getTipAmount(15), tvTipTier2Percentage, tvTipTier2Dollar); };

            createTipCircle(tvTipTier3Percentage);
            tvTipTier3Percentage.Text = "20%";
            tvTipTier3Dollar.Type = LabelType.Text;
            tvTipTier3Dollar.Text = getTipAmount(20).GetCurrency();
            tvTipTier3Percentage.Click += (s, e) => { SelectTip(getTipAmount(20), tvTipTier3Percentage, tvTipTier3Dollar); };
            // SetCustomTip and resetTipCircles switch this text between the placeholder and the
            // chosen amount.
            btnCustomTip.Text = Labels.common_enterCustomAmount.ToLower();
            btnCustomTip.SetTextColor(TelleLioApp.Theme.ActionColor);
            btnCustomTip.SetBackgroundColor(Color.Transparent);
            tvCustomTipDesc.SetTextSize(ComplexUnitType.Px, StaticHelper.ConvertDpToPixels(10, this));
        }

        /// <summary>
        /// Switches the visible controls between the two stages and records the stage in
        /// mFeedbackViewMode. In Tip mode the stars are disabled rather than hidden, so the chosen
        /// rating stays in view above the tip options. When pShowTipOnly is set, the stars, the tip
        /// title, the rating frame and its top border are also hidden. Review mode does not make
        /// those views visible again.
        /// </summary>
        private void SetViewMode(FeedbackViewMode pMode, bool pShowTipOnly = false)
        {
            mFeedbackViewMode = pMode;

            switch (pMode)
            {
                case FeedbackViewMode.Review:
                    llTipButtons.Visibility = ViewStates.Gone;
                    llFeedbackButtons.Visibility = ViewStates.Visible;
                    llTipContainer.Visibility = ViewStates.Gone;
                    llStarContainer.Enabled = true;
                    ivStar1.Enabled = true;
                    ivStar2.Enabled = true;
                    ivStar3.Enabled = true;
                    ivStar4.Enabled = true;
                    ivStar5.Enabled = true;
                    etContentArea.Visibility = ViewStates.Visible;
                    tvSubmittedMessage.Visibility = ViewStates.Gone;
                    break;
                case FeedbackViewMode.Tip:
                    llTipButtons.Visibility = ViewStates.Visible;
                    llFeedbackButtons.Visibility = ViewStates.Gone;
                    llTipContainer.Visibility = ViewStates.Visible;
                    llStarContainer.Enabled = false;
                    ivStar1.Enabled = false;
                    ivStar2.Enabled = false;
                    ivStar3.Enabled = false;
                    ivStar4.Enabled = false;
                    ivStar5.Enabled = false;
                    etContentArea.Visibility = ViewStates.Gone;
                    // Shows the text SubmitFeedback prepared, or nothing after a skip, during the
                    // tip stage.
                    tvSubmittedMessage.Visibility = ViewStates.Visible;

                    if (pShowTipOnly)
                    {
                        llStarContainer.Visibility = ViewStates.Gone;
                        tvTipTitle.Visibility = ViewStates.Gone;
                        FindViewById<LinearLayout>(Resource.Id.ll_AroundRate).Visibility = ViewStates.Gone;
                        FindViewById<View>(Resource.Id.view_TopBoder).Visibility = ViewStates.Gone;
                    }
                    break;
            }
        }
        /// <summary>
        /// Stores the rating, enables the submit button and recolours all five stars. Star n is
        /// filled when n is at most the rating. Example: SelectRating(3) fills stars 1 to 3 and
        /// fades stars 4 and 5.
        /// </summary>
        public void SelectRating(int pRating)
        {
            this.mRating = pRating;
            btnSubmit.EnableButton();
            ColorInStar(ivStar1, pRating >= 1);
            ColorInStar(ivStar2, pRating >= 2);
            ColorInStar(ivStar3, pRating >= 3);
            ColorInStar(ivStar4, pRating >= 4);
            ColorInStar(ivStar5, pRating == 5);
        }

        /// <summary>
        /// Mutate gives this ImageView its own drawable state, so the colour filter does not spread
        /// to other users of the same star resource. Filled stars use the theme's primary colour at
        /// full opacity. Empty stars use BGPending at 0.2 alpha, matching SetLayout.
        /// </summary>
        void ColorInStar(ImageView imageView, bool pShouldFillIn)
        {
            Drawable drawable = imageView.Drawable.Mutate();
            if (pShouldFillIn)
            {
                drawable.SetColorFilter(new PorterDuffColorFilter(TelleLioApp.Theme.PrimaryColor, PorterDuff.Mode.SrcIn));
                imageView.Alpha = 1;
            }
            else
            {
                imageView.Alpha = (float)0.2;
                drawable.SetColorFilter(new PorterDuffColorFilter(TelleLioApp.Theme.BGPending, PorterDuff.Mode.SrcIn));
            }
            imageView.SetImageDrawable(drawable);
        }

        /// <summary>
        /// Clears the comment and the rating so that DismissPage treats the review as not given. It
        /// tells the server the review was skipped, then moves on through CheckDoTip. The returned
        /// result is not examined, so the flow continues whatever the server answers.
        /// </summary>
        void SkipFeedback(object sender, EventArgs e)
        {
            etContentArea.Text = string.Empty;
            mRating = 0;
            btnSkip.ShowLoading();
            // The web call runs on a thread-pool thread. Button and view changes go back through
            // RunOnUiThread, because Android views may only be changed on the UI thread.
            System.Threading.ThreadPool.QueueUserWorkItem(async (object state) =>
            {
                WebHandler wh = new WebHandler();
                var result = await wh.SkipReview(TelleLioApp.Auth, mAppointmentId);
                RunOnUiThread(() =>
                {
                    btnSkip.HideLoading();
                    CheckDoTip();
                });
            });
        }

        /// <summary>
        /// Sets ShouldHoldNotications before sending, and only DismissPage sets it back to false.
        /// The comment text is prepared before the request so the tip stage can show it. On success
        /// the flow moves on through CheckDoTip and broadcasts SilentAppointmentRefresh with the
        /// appointment id inside this app. A failed result or a null response shows an alert and
        /// leaves the review stage open for another attempt.
        /// </summary>
        private void SubmitFeedback(object sender, EventArgs e)
        {
            TelleLioApp.ShouldHoldNotications = true;
            btnSubmit.ShowLoading();
            var comments = etContentArea.Text;
            if (string.IsNullOrWhiteSpace(comments))
            {
                tvSubmittedMessage.Text = Messages.appt_requests_noMessages;
            }
            else
            {
                // Example: the comment "great job" is shown with literal quote marks around it.
                tvSubmittedMessage.Text = "\"" + comments + "\"";
            }
            System.Threading.ThreadPool.QueueUserWorkItem(async (object state) =>
            {
                WebHandler wh = new WebHandler();
                var result = await wh.SubmitReview(TelleLioApp.Auth, mAppointmentId, mRating, comments);
                RunOnUiThread(() =>
                {
                    btnSubmit.HideLoading();
                    if (result != null)
                    {
                        if (result.Success)
                        {
                            // If CheckDoTip dismisses the page, Finish has already been called,
                            // but the broadcast below still runs inside this same callback.
                            CheckDoTip();

                            Intent intent = new Intent(BroadcastKeys.SilentAppointmentRefresh);
                            intent.PutExtra("pAppointmentId", mAppointmentId);
                            Android.Support.V4.Content.LocalBroadcastManager.GetInstance(this).SendBroadcast(intent);
                        }
                        else
                        {
                            this.Alert(Labels.common_requestFailed, result.Message);
                        }
                    }
                    else
                    {
                        this.Alert(Labels.common_connectionError, Messages.common_pleaseTryAgainLater);
                    }
                });
            });
        }

        /// <summary>
        /// Enters the tip stage only when tipping is possible and the launcher did not ask to skip
        /// it. In every other case the screen closes through DismissPage.
        /// </summary>
        public void CheckDoTip()
        {
            if (mCanAddTip && !mSkipTip)
            {
                SetViewMode(FeedbackViewMode.Tip);
            }
            else
            {
                DismissPage();
            }
        }

        /// <summary>
        /// Has three exits. With mSendBackResultOnDismiss, it returns Result.Ok to a caller that
        /// used StartActivityForResult, with data saying whether a tip above zero was set and tip
        /// holding the amount. Otherwise, if a rating or a tip was given, it opens ResultActivity
        /// with the trimmed comment. With neither, it just finishes. Each branch clears
        /// ShouldHoldNotications right after Finish.
        /// </summary>
        public void DismissPage()
        {
            if (mSendBackResultOnDismiss)
            {
                Intent data = new Intent();
                data.PutExtra("data", mTotalTip > 0);
                // Stored as a double. Example: 7.50m is stored as 7.5, and data is true because
                // the amount is above zero.
                data.PutExtra("tip", (double)mTotalTip);
                SetResult(Result.Ok, data);
                this.Finish();
                TelleLioApp.ShouldHoldNotications = false;
            }
            else if (mRating > 0 || mTotalTip > 0)
            {
                string content = "";
                if (!string.IsNullOrWhiteSpace(etContentArea.Text))
                {
                    content = etContentArea.Text.Trim();
                }
                ResultActivity.OpenActivity(this, Labels.common_submitted, mMessage, mRating, content, mApptStaffName, mTotalTip);
                this.Finish();
                TelleLioApp.ShouldHoldNotications = false;
            }
            else
            {
                this.Finish();
                TelleLioApp.ShouldHoldNotications = false;

            }
        }
	
        #region Tip Functions
	    /// <summary>
	    /// Applies the typed amount. It hides the keyboard, clears any tier highlight and replaces
	    /// mTotalTip with the ToDecimalFromMoneyFormattedDecimal value of the text, or with zero if
	    /// the text is blank. An amount above zero enables the tip button and shows the amount on
	    /// the custom button. Zero or less disables the button and restores the placeholder.
	    /// Example: typing 12.5 sets mTotalTip to 12.5.
	    /// </summary>
	    void SetCustomTip(object sender,EventArgs e)
        {
            Android.Views.InputMethods.InputMethodManager imm = (Android.Views.InputMethods.InputMethodManager)GetSystemService(Android.Content.Context.InputMethodService);
            if (CurrentFocus != null)
            {
                imm.HideSoftInputFromWindow(CurrentFocus.WindowToken, 0);
            }
            etCustomTip.ClearFocus();

            // Runs before the amount is set, so no tier stays highlighted while a custom amount is
            // in effect.
            resetTipCircles();
            mTotalTip = 0;

            if (!string.IsNullOrWhiteSpace(etCustomTip.Text))
            {
                mTotalTip = etCustomTip.Text.ToDecimalFromMoneyFormattedDecimal();
            }

            rlCustomTipContainer.Visibility = ViewStates.Gone;

            if (mTotalTip > 0)
            {
                btnSubmitTip.EnableButton();
                btnCustomTip.Text = string.Format(Labels.appt_tipAmount, mTotalTip.GetCurrency());
            }
            else
            {
                btnSubmitTip.DisableButton();
                btnCustomTip.Text = Labels.common_enterCustomAmount.ToLower();
            }
        }

        /// <summary>
        /// Only shows the overlay and focuses the field. Nothing changes until SetCustomTip runs.
        /// </summary>
        void PromptCustomAmout(object sender, EventArgs e)
        {
            rlCustomTipContainer.Visibility = ViewStates.Visible;
            etCustomTip.RequestFocus();
        }
	    /// <summary>
	    /// Resolves a payment method before confirming the tip. On a worker thread it loads the
	    /// user's saved methods, downloading them when none are stored locally and cards are
	    /// enabled. It fills mPaymentSelected only if that field is still null. Without mPayCardId
	    /// it prefers the default card, then PayPal; with mPayCardId it looks for the card with
	    /// that CardId, then falls back to PayPal. If nothing is found, the picker opens; otherwise
	    /// a dialog confirms the amount and starts payment.
	    /// </summary>
	    void AddTip(object sender, EventArgs e)
        {
            // The dialog returned here is dismissed inside the RunOnUiThread block once resolution
            // finishes.
            var progress = StaticHelper.GetLoadingDialog(this);

            System.Threading.ThreadPool.QueueUserWorkItem(async state =>
            {
                //Get the Card Methods
                WebHandler wh = new WebHandler();

                APPPaymentMethodService service = await APPPaymentMethodService.NewService();

                mUserPaymentMethods = await service.GetAllWithChildren(x => x.UserId == TelleLioApp.Auth.UserId, true);
                
                if (mUserPaymentMethods.Count == 0 && TelleLioApp.CurrentCompany.IsCardPaymentEnabled)
                {
                    mUserPaymentMethods = await SharedCore.Helpers.DataHelper.DownloadCustomerPaymentMethods(TelleLioApp.Auth);
                }

                var card = await service.TryGetDefaultCard(TelleLioApp.Auth);

                // A method chosen earlier, such as one returned through OnActivityResult, is kept
                // and is not replaced by the appointment's card.
                if (mPaymentSelected == null)
                {
                    if (string.IsNullOrEmpty(mPayCardId)) //old appointments with no card_id on them. default to card
                    {
                        if (card != null && TelleLioApp.CurrentCompany.IsCardPaymentEnabled)
                            mPaymentSelected = card;
                        else if (TelleLioApp.CurrentCompany.IsPayPalEnabled)
                        {
                            mPaymentSelected = new APPPaymentMethod()
                            {
                                Type = PaymentType.PayPal,
                                CardId = ""
                            };
                        }

                    }
                    else //already created appointments have a card_id
                    {
                        bool found = false;
                        // Cards are matched only when card payments are enabled. With PayPal also
                        // disabled and no match, mPaymentSelected stays null and the picker opens.
                        if (TelleLioApp.CurrentCompany.IsCardPaymentEnabled)
                        {
                            foreach (APPPaymentMethod method in mUserPaymentMethods)
                            {
                                if (method.CardId == mPayCardId)
                                {
                                    mPaymentSelected = method;
                                    found = true;
                                    break;
                                }
                            }
                        }

                        if (!found && TelleLioApp.CurrentCompany.IsPayPalEnabled)
                        {
                            mPaymentSelected = new APPPaymentMethod()
                            {
                                Type = PaymentType.PayPal,
                                CardId = ""
                            };
                        }
                    }

                }

                RunOnUiThread(() =>
                {
                    progress.Dismiss();
                    //Open Select Card if Nothing Here
                    if(mPaymentSelected == null)
                    {
                        // Opens the picker in selection mode. OnActivityResult stores the choice
                        // and calls AddTip again.
                        var i = new Intent(this, typeof(PaymentMethodsActivity));
                        i.PutExtra("isForSelection", true);
                        StartActivityForResult(i, RESULT_SELECT_PAYMENT);
                    }
                    else
                    {
                        // Both the title and the message use the currency form of mTotalTip. The
                        // message also names the staff member and the full appointment date.
                        string tip = mTotalTip.GetCurrency();
                        var tipDialog = new AlertDialog.Builder(this).Create();
                        tipDialog.SetTitle(string.Format(Labels.appt_tipAmount, tip));
                        tipDialog.SetMessage(string.Format(Messages.appt_tip_prompt, tip, mApptStaffName, SharedCore.Helpers.StringFormatHelper.GetFullDate(mApptDate)));
                        string payText = Labels.pay_paypalCheckout;

                        // Stripe methods are labelled with their last four digits. Every other
                        // type keeps the PayPal checkout text.
                        if(mPaymentSelected.Type == PaymentType.Stripe)
                        {
                            payText = "****" + mPaymentSelected.Last4;
                        }
                        string yesText = string.Format(Labels.common_yes_payWith, payText);

                        tipDialog.SetButton(yesText, (c, ev) =>
                        {
                            // A Stripe tip is sent straight away with the card's CardId. Any other
                            // type goes through the PayPal web flow first.
                            if (mPaymentSelected.Type == PaymentType.Stripe)
                            {
                                SendTip();
                            }
                            else
                            {
                                PayByPaypal();
                            }
                        });
                        // The option to pick another method appears only when card payments are
                        // enabled. It leads to the same picker and OnActivityResult path.
                        if (TelleLioApp.CurrentCompany != null && TelleLioApp.CurrentCompany.IsCardPaymentEnabled)
                        {
                            tipDialog.SetButton2(Labels.common_selectDifferentPaymentM, (c, ev) =>
                            {
                                Intent intent = new Intent(this, typeof(PaymentMethodsActivity));
                                intent.PutExtra("isForSelection", true);
                                StartActivityForResult(intent, RESULT_SELECT_PAYMENT);
                            });
                        }
                        // Cancel has an empty handler, so closing the dialog changes nothing, and
                        // mPaymentSelected is kept for the next attempt.
                        tipDialog.SetButton3(Labels.common_cancelBtn, (c, ev) =>
                        {

                        });
                        tipDialog.Show();
                    }
                    
                });
            });
        }

        /// <summary>
        /// Asks the server to create a gratuity payment for mTotalTip. On success it shows a PayPal
        /// web view for result.AuthUrl in fram_payLayout and adds it to the back stack, so Back
        /// removes it. The client gets this activity as ParentController and ResultDelegate, and
        /// the IPayPalResultDelegate members below handle the outcome.
        /// </summary>
        private void PayByPaypal()
        {
            var client = new PayPalApiClient();

            System.Threading.ThreadPool.QueueUserWorkItem(async (object state) =>
            {
                WebHandler wh = new WebHandler();
                var result = await wh.PPCreateGratuityPayment(TelleLioApp.Auth, mAppointmentId, mTotalTip);
                RunOnUiThread(() =>
                {
                    if (result != null)
                    {
                        if (result.Success)
                        {
                            var fragment = (new PayPalWebView(result.AuthUrl)).CreateFragment(this);
                            client.ParentController = this;
                            client.ResultDelegate = this;
                            var transaction = SupportFragmentManager.BeginTransaction();
                            transaction.Replace(Resource.Id.fram_payLayout, fragment, "Paypal");
                            transaction.AddToBackStack("paypalFragment");
                            transaction.Commit();
                        }
                        else
                        {
                            this.Alert(Labels.common_requestFailed, result.Message);
                        }
                    }
                    else
                    {
                        this.Alert(Labels.common_connectionError, Messages.common_pleaseTryAgainLater);
                    }
                });
            });
        }

        /// <summary>
        /// Sends the tip payment. For a Stripe method with no PayPal payment id, the card's CardId
        /// goes as the card token; PayPal calls pass the payment and payer ids with an empty token.
        /// On success, DismissPage closes the screen and reports the tip. On failure an alert
        /// appears and the tip stage stays open for a retry or a skip.
        /// </summary>
        private void SendTip(string pPaypalPaymentId = "", string pPaypalPayerId = "")
        {
            string stripeCardToken = "";
            if(string.IsNullOrWhiteSpace(pPaypalPaymentId) && mPaymentSelected.Type == PaymentType.Stripe)
            {
                stripeCardToken = mPaymentSelected.CardId;
            }
            btnSubmitTip.ShowLoading();
            System.Threading.ThreadPool.QueueUserWorkItem(async (object state) =>
            {
                WebHandler wh = new WebHandler();
                var result = await wh.PayAppointmentGratuity(TelleLioApp.Auth, mAppointmentId, mTotalTip, stripeCardToken, pPaypalPaymentId, pPaypalPayerId);
                RunOnUiThread(() =>
                {
                    btnSubmitTip.HideLoading();
                    if (result != null)
                    {
                        if (result.Success)
                        {
                            DismissPage();
                        }
                        else
                        {
                            this.Alert(Labels.common_requestFailed, result.Message);
                        }
                    }
                    else
                    {
                        this.Alert(Labels.common_connectionError, Messages.common_pleaseTryAgainLater);
                    }
                });
            });
        }

        /// <summary>
        /// Zeroes the tip before dismissing, so DismissPage reports no tip. With no rating either,
        /// the screen just finishes.
        /// </summary>
        void SkipTip(object sender, EventArgs e)
        {
            mTotalTip = 0;
            DismissPage();
        }
        
        /// <summary>
        /// Returns all three tier circles to the grey unselected look and restores the custom
        /// button's placeholder. It does not change mTotalTip; callers set that afterwards.
        /// </summary>
        void resetTipCircles()
        {
            this.createTipCircle(tvTipTier1Percentage);
            this.createTipCircle(tvTipTier2Percentage);
            this.createTipCircle(tvTipTier3Percentage);
            tvTipTier1Dollar.Type = LabelType.Text;
            tvTipTier2Dollar.Type = LabelType.Text;
            tvTipTier3Dollar.Type = LabelType.Text;

            btnCustomTip.Text = Labels.common_enterCustomAmount.ToLower();
        }

        /// <summary>
        /// Draws a light-grey oval with black text behind a percentage label and makes the label
        /// clickable. SelectTip replaces this background for the chosen tier.
        /// </summary>
        void createTipCircle(ThemeTextView pLabel)
        {
            GradientDrawable drawable = new GradientDrawable();
            drawable.SetColor((int)Color.LightGray);
            drawable.SetShape(ShapeType.Oval);
            pLabel.Background = drawable;
            pLabel.SetTextColor(Color.Black);
            pLabel.Type = LabelType.SubtitleText;
            pLabel.Enabled = true;
            pLabel.Clickable = true;
        }

        /// <summary>
        /// Returns pPercentage percent of mTotalBeforeTax using decimal arithmetic. No rounding is
        /// applied, so mTotalTip can hold more than two decimal places. Example: a base of 37.45 at
        /// 15 gives 0.15 × 37.45 = 5.6175.
        /// </summary>
        decimal getTipAmount(decimal pPercentage)
        {
            decimal percentage = pPercentage / 100;
            return mTotalBeforeTax * percentage;
        }

        /// <summary>
        /// Clears every tier, then highlights the tapped one in the theme's primary colour. It
        /// stores pAmt as mTotalTip and enables the tip button. Example: tapping 20% with a base of
        /// 50 sets mTotalTip to 10.
        /// </summary>
        public void SelectTip(decimal pAmt, ThemeTextView pPercentageLabel, ThemeTextView pDollarLabel)
        {
            resetTipCircles();
            mTotalTip = pAmt;
            GradientDrawable drawable = new GradientDrawable();
            drawable.SetColor((int)TelleLioApp.Theme.PrimaryColor);
            drawable.SetShape(ShapeType.Oval);
            pPercentageLabel.Background = drawable;
            pPercentageLabel.SetTextColor(TelleLioApp.Theme.PrimaryTextColor);
            pPercentageLabel.Type = LabelType.SubtitleText;
            pDollarLabel.Type = LabelType.SubtitleText;

            btnSubmitTip.EnableButton();
        }
        #endregion
    
        public RateAppointmentActivity()
        {
        }

       

        /// <summary>
        /// Handles only an OK result for RESULT_SELECT_PAYMENT. The chosen method arrives as JSON
        /// in the data extra and is stored in mPaymentSelected. AddTip then runs again, keeps that
        /// choice and goes straight to the confirmation dialog.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (resultCode == Result.Ok)
            {
                if (requestCode == RESULT_SELECT_PAYMENT)
                {
                    var paymentMethod = JsonConvert.DeserializeObject<APPPaymentMethod>(data.Extras.GetString("data"));
                    mPaymentSelected = paymentMethod;
                    
                    AddTip(null, null);
                }
            }
        }

        /// <summary>
        /// Completes the tip through SendTip with the PayPal ids. The delegate supplies the payer
        /// id first, while SendTip takes the payment id first, so the order is swapped here.
        /// </summary>
        void IPayPalResultDelegate.Success(string pPayerId, string pPaymentId, object pSender)
        {
            SendTip(pPaymentId, pPayerId);
        }

        /// <summary>
        /// Only shows an alert. The tip stage stays open, so the user can try again or skip.
        /// </summary>
        void IPayPalResultDelegate.Error(string pError)
        {
            this.Alert(Labels.pay_paymentFailed, Messages.pay_transactionCouldNotComplete);
        }

        /// <summary>
        /// Does nothing, so the screen stays on the tip stage with the current amount and method.
        /// </summary>
        void IPayPalResultDelegate.Cancelled()
        {
        }
    }
}
