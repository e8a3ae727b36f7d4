/*
 * Lets a user recover an account by requesting a one-time code by email or SMS and then typing it
 * into a row of single-character boxes. OpenActivity passes the company id, recovery method,
 * prefill text, country code and phone mask as intent extras, and OnCreate reads them back, wires
 * the email/SMS tabs, the masked phone field and the code boxes. GetCode sends the code request on
 * a background thread and, on success, swaps the method panel for the code panel. Edits in the
 * code boxes move focus between boxes and call BtnContinue_Click once enough digits are present;
 * it verifies the code on a background thread and opens UpdateRecoveredAccountActivity. The fields
 * mIgnoreOnCodeValueEdited and mLastSubmittedCode are shared by these handlers to stop
 * programmatic edits from re-entering the edit handler and to keep the same code from being
 * auto-submitted twice.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Views.InputMethods;
using Android.Graphics;
using TelleLio.AndroidNS.Helpers;
using TelleLio.Models.RequestModels.Impl;
using TelleLio.Models.Models;
using BookItCore;
using SharedCore;
using SharedCore.WebServices;
using SharedCore.Helper;
using TelleLio.AndroidNS.Listeners;
using Android.Support.Design.Widget;
using System.Reflection;
using static Android.Widget.TextView;

namespace TelleLio.AndroidNS
{
    [Activity(Label = "Activation", Theme = "@style/MyAppTheme")]
    public class RecoverAccountActivity : backend.BaseActivity
    {
        ImageView ivLockIcon;
        ThemeTextView tvPageTitle;
        ThemeTextView tvPageSubtitle;

        LinearLayout llRecoveryMethod;
        TabLayout tlRecoveryMethod;
        TabItem tiEmail;
        TabItem tiSMS;
        ThemeTextView tvRecoveryTitle;
        EditText etEmail;
        EditText etPhone;
        LoadingButton btnSendCode;
        ThemeTextView tvSendRecoverDesc;
        ThemeTextView tvCodeError;
        ImageButton btnClose;

        LinearLayout llRecoveryCode;
        LinearLayout llCodeContainer;
        LoadingButton btnResend;

        /// <summary>
        /// Text watcher on etPhone that applies the phone mask passed in through the intent;
        /// created and attached in OnCreate.
        /// </summary>
        MaskedTextFieldDelegate mPhoneTextChangeListener;

        long mCompanyId;
        string mPhoneMask;
        string mCountryCode;

        /// <summary>
        /// Holds the code sent in the latest verify request. OnCodeValueEdited skips auto-submit
        /// when the boxes still hold this value, and a failed request resets it to 0 so the same
        /// code can be sent again.
        /// </summary>
        public long mLastSubmittedCode;
        /// <summary>
        /// True while LayoutCodeValues or HandleSMS write into the code boxes, so the TextChanged
        /// events those writes raise return early from OnCodeValueEdited. A code box gaining focus
        /// sets it back to false.
        /// </summary>
        public bool mIgnoreOnCodeValueEdited;

        /// <summary>
        /// Sent to the server as RecoverAccountMethod. ToggleRecoverMethod overwrites the intent
        /// value, so it always follows the selected tab.
        /// </summary>
        string mRecoveryMethod; //Email or PhoneNumber


        /// <summary>
        /// Reads the selected tab, not mRecoveryMethod. The two agree because every tab change goes
        /// through ToggleRecoverMethod.
        /// </summary>
        bool mIsRecoveryEmail
        {
            get {
                return tlRecoveryMethod.SelectedTabPosition == (int) TabPosition.Email;
            }
        }

        /// <summary>
        /// The extra keys written here must match the keys OnCreate reads; companyId is read as a
        /// long with a default of 0 when absent.
        /// </summary>
        public static void OpenActivity(Context pCtx, long pCompanyId, string pRecoveryMethod, string pPrefillText, string pCountryCode, string pPhoneMask)
        {
            Intent i = new Intent(pCtx, typeof(RecoverAccountActivity));
            i.PutExtra("companyId", pCompanyId);
            i.PutExtra("recoverMethod", pRecoveryMethod);
            i.PutExtra("prefillText", pPrefillText);
            i.PutExtra("countryCode", pCountryCode);
            i.PutExtra("phoneMask", pPhoneMask);
            
            pCtx.StartActivity(i);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.RecoverAccount);

            var p = BookItApp.Theme;

            mCompanyId = Intent.GetLongExtra("companyId", 0);
            // Must not be null, because IndexOf is called on it further down.
            mRecoveryMethod = Intent.GetStringExtra("recoverMethod");
            string preFill = Intent.GetStringExtra("prefillText");
            mPhoneMask = Intent.GetStringExtra("phoneMask");
            mCountryCode = Intent.GetStringExtra("countryCode");
            ivLockIcon = FindViewById<ImageView>(Resource.Id.ivLockIcon);
            // The lock icon is decoded from an embedded resource. If no bytes are found, the image
            // view keeps whatever the layout gives it.
            byte[] b = ResourceLoader.GetEmbeddedResourceBytes(Assembly.GetAssembly(typeof(ResourceLoader)), "Icons.icon_unlock.png");
            if (b != null)
            {
                using (var stream = new System.IO.MemoryStream(b))
                {
                    var bitmap = Android.Graphics.BitmapFactory.DecodeStream(stream);
                    ivLockIcon.SetImageBitmap(bitmap);
                }
            }

            tvPageTitle = FindViewById<ThemeTextView>(Resource.Id.tvPageTitle);
            tvPageTitle.Text = AppLocalization.Labels.recoverAccount_login;
            tvPageTitle.Type = LabelType.TitleText;

            tvPageSubtitle = FindViewById<ThemeTextView>(Resource.Id.tvSubtitle);
            tvPageSubtitle.Text = AppLocalization.Labels.recoverAccount_access;
            tvPageSubtitle.Type = LabelType.Text;

            llRecoveryMethod = FindViewById<LinearLayout>(Resource.Id.llRecoveryMethod);
            llRecoveryCode = FindViewById<LinearLayout>(Resource.Id.llRecoveryCode);
            llCodeContainer = FindViewById<LinearLayout>(Resource.Id.llCodeContainer);

            tlRecoveryMethod = FindViewById<TabLayout>(Resource.Id.tlRecoveryMethod);
            tiEmail = FindViewById<TabItem>(Resource.Id.tabItemEmail);
            tiSMS = FindViewById<TabItem>(Resource.Id.tabItemSMS);
            tvRecoveryTitle = FindViewById<ThemeTextView>(Resource.Id.tvRecoveryTitle);
            tvSendRecoverDesc = FindViewById<ThemeTextView>(Resource.Id.tvSendRecoverDesc);
            tvCodeError = FindViewById<ThemeTextView>(Resource.Id.tvCodeError);
            tvCodeError.SetTextColor(Color.Red);

            etEmail = FindViewById<EditText>(Resource.Id.etEmail);
            etPhone = FindViewById<EditText>(Resource.Id.etPhone);
            btnSendCode = FindViewById<LoadingButton>(Resource.Id.btnSendCode);
            btnClose = FindViewById<ImageButton>(Resource.Id.btClose);
            {
                btnClose.Click += BtnCancel_Click;
            }
            // The watcher is attached before the custom mask is set and applied, so the phone
            // prefill assigned further down passes through it.
            mPhoneTextChangeListener = new MaskedTextFieldDelegate(etPhone, MaskedTextFieldTypes.Custom);
            etPhone.AddTextChangedListener(mPhoneTextChangeListener);
            mPhoneTextChangeListener.ApplyCustomMask(mPhoneMask);
            mPhoneTextChangeListener.ApplyMask(etPhone);

            tvRecoveryTitle.Text = AppLocalization.Labels.recoverAccount_sendcodeTo;
            // Subscribed before a tab is selected, so the Select calls below can raise TabChanged.
            // ToggleRecoverMethod is still called directly, which covers the case where the chosen
            // tab was already selected and no event fires.
            tlRecoveryMethod.TabSelected += TabChanged;

            // Case-insensitive substring match: any method text containing "Email" picks the email
            // tab, and anything else picks the phone tab. The prefill survives the toggle because
            // ClearFields empties only the code boxes.
            if (mRecoveryMethod.IndexOf("Email", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                tlRecoveryMethod.GetTabAt((int)TabPosition.Email).Select();
                etEmail.Text = preFill;
                ToggleRecoverMethod(true);
            }
            else
            {
                tlRecoveryMethod.GetTabAt((int)TabPosition.Phone).Select();
                etPhone.Text = preFill;
                ToggleRecoverMethod(false);
            }

            // Every child of llCodeContainer is treated as a code box and cast to EditText.
            // Gaining focus selects the box's content, so the next keystroke replaces it, and
            // re-enables the edit handler.
            for (int i = 0; i < llCodeContainer.ChildCount; i++)
            {
                EditText v = llCodeContainer.GetChildAt(i) as EditText;
                v.SetBackgroundColor(Color.ParseColor("#eeeeee"));
                v.FocusChange += (s, e) =>
                {
                    EditText et = s as EditText;
                    if (et.HasFocus)
                    {
                        et.SetSelectAllOnFocus(true);
                        mIgnoreOnCodeValueEdited = false;
                    }
                };
                v.TextChanged += Input_TextChanged;
            }

            // The layout's continue and cancel buttons are hidden. Verification starts from the
            // code boxes themselves, and closing goes through btnClose.
            base.FindViewById<LoadingButton>(Resource.Id.btnContinue).Visibility = ViewStates.Gone;
            base.FindViewById<Button>(Resource.Id.btnCancel).Visibility = ViewStates.Gone;
           
            btnResend = FindViewById<LoadingButton>(Resource.Id.btnResend);
            btnResend.Text = AppLocalization.Labels.recoverAccount_sendnew.ToLower();
            btnResend.Click += BtnResend_Click;
            btnResend.IsPrimary = true;
            btnResend.Visibility = ViewStates.Gone;

            btnSendCode.Text = AppLocalization.Labels.recoverAccount_sendcode.ToLower();
            btnSendCode.IsPrimary = true;
            // Send and resend share one handler, so both call GetCode with whatever is currently
            // in the email or phone field.
            btnSendCode.Click += BtnResend_Click;

            ImageView ivCircles = FindViewById<ImageView>(Resource.Id.ivCircles);

            etEmail.TextChanged += (sender, e) => CheckEnableSendCode();
            etPhone.TextChanged += (sender, e) => CheckEnableSendCode();

            // The screen always opens on the method panel. The code panel is shown only after
            // GetCode succeeds.
            llRecoveryCode.Visibility = ViewStates.Gone;
            llRecoveryMethod.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Handles every code box edit: it clears any error styling first, then forwards the sender
        /// to OnCodeValueEdited with no event args.
        /// </summary>
        void Input_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            SetCodeTextColor(Color.Black);
            tvCodeError.Visibility = ViewStates.Gone;
            OnCodeValueEdited(sender, null);
        }

        void TabChanged(object sender, TabLayout.TabSelectedEventArgs e)
        {
            ToggleRecoverMethod(e.Tab.Position == (int)TabPosition.Email);
        }

        /// <summary>
        /// Resets the screen to the method panel with empty code boxes and shows only the field for
        /// the chosen method. It is called on every tab change and once from OnCreate.
        /// </summary>
        void ToggleRecoverMethod(bool pUseEmail)
        {
            ClearFields();
            SetCodeTextColor(Color.Black);
            tvCodeError.Visibility = ViewStates.Gone;

            llRecoveryCode.Visibility = ViewStates.Gone;
            llRecoveryMethod.Visibility = ViewStates.Visible;

            if (pUseEmail)
            {
                etEmail.Visibility = ViewStates.Visible;
                etPhone.Visibility = ViewStates.Gone;
                mRecoveryMethod = "Email";
            }
            else
            {
                etPhone.Visibility = ViewStates.Visible;
                etEmail.Visibility = ViewStates.Gone;
                mRecoveryMethod = "PhoneNumber";
            }
            CheckEnableSendCode();
        }

        /// <summary>
        /// The button is disabled first and re-enabled only when the active field has
        /// non-whitespace text. No email or phone format check is made here.
        /// </summary>
        void CheckEnableSendCode()
        {
            btnSendCode.DisableButton();
            if (mIsRecoveryEmail)
            {
                ///Validate Email
                if (!string.IsNullOrWhiteSpace(etEmail.Text))
                    btnSendCode.EnableButton();
            }
            else
            {
                ///Validate Phone
                if (!string.IsNullOrWhiteSpace(etPhone.Text))
                    btnSendCode.EnableButton();
            }
        }

        /// <summary>
        /// Finds the index of the edited box, hands it to LayoutCodeValues together with its
        /// neighbours (null at either end), then decides whether to submit. Example: boxes "12345"
        /// plus a "6" typed into the last box give 123456, six digits; if 123456 differs from
        /// mLastSubmittedCode, BtnContinue_Click runs.
        /// </summary>
        void OnCodeValueEdited(object sender, Android.Text.AfterTextChangedEventArgs e)
        {
            if (mIgnoreOnCodeValueEdited)
                return;

            EditText et = sender as EditText;
            if (et == null) return;

            for (int i = 0; i < llCodeContainer.ChildCount; i++)
            {
                var v = llCodeContainer.GetChildAt(i);
                if (v is EditText)
                {
                    EditText tv = v as EditText;
                    tv.SetTextColor(Color.Black);

                    if (et == tv)
                    {
                        EditText txtBefore = null;
                        if (i > 0)
                            txtBefore = llCodeContainer.GetChildAt(i-1) as EditText;

                        EditText txtAfter = null;
                        if (i + 1 < llCodeContainer.ChildCount)
                            txtAfter = llCodeContainer.GetChildAt(i + 1) as EditText;

                        LayoutCodeValues(txtBefore, tv, txtAfter);
                    }
                }
            }

            long code = GetCodeFromFields();
            if (code.ToString().Length >= CODE_LENGTH)
            {
                // Auto-submit needs both a code different from the one last sent and a non-blank
                // text in the box that was just edited.
                if (mLastSubmittedCode != code && !string.IsNullOrWhiteSpace(et.Text))
                {
                    BtnContinue_Click(null, null);
                }
            }
        }

        /// <summary>
        /// Digit count used by auto-submit, HandleSMS and FormValidation alike.
        /// </summary>
        private int CODE_LENGTH = 6;

        /// <summary>
        /// Moves typed characters between neighbouring boxes. With two characters in the current
        /// box, the first stays and the second goes to the next box, which takes focus; in the last
        /// box, the second character replaces the first. A single character moves focus on only if
        /// the next box is empty. An empty box, as after a delete, sends focus back to the previous
        /// box with the cursor at its end.
        /// </summary>
        public void LayoutCodeValues(EditText pTxtBefore, EditText pTxtCurrent, EditText pTxtAfter)
        {
            // Set before any box is written, so the writes below do not call OnCodeValueEdited
            // again. Exceptions are swallowed, and the flag is cleared after the try block either
            // way.
            mIgnoreOnCodeValueEdited = true;
            try
            {
                if (!string.IsNullOrWhiteSpace(pTxtCurrent.Text))
                {
                    if (pTxtCurrent.Text.Length >= 2)
                    {
                        // Only the first two characters are read; a paste of more characters loses
                        // the rest.
                        char[] s = pTxtCurrent.Text.ToCharArray(0,2);
                        pTxtCurrent.Text = s[0].ToString();
                        if (pTxtAfter != null && s.Length > 1)
                        {
                            pTxtAfter.Text = s[1].ToString();
                            pTxtAfter.RequestFocus();
                            if (pTxtAfter.Text.Length > 0)
                                pTxtAfter.SetSelection(pTxtAfter.Text.Length);
                        }
                        else
                        {
                            pTxtCurrent.Text = s[1].ToString();
                        }
                    }
                    else
                    {
                        if (pTxtAfter != null)
                        {
                            if (string.IsNullOrWhiteSpace(pTxtAfter.Text))
                                pTxtAfter.RequestFocus();
                        }
                    }
                }
                else
                {
                    if (pTxtBefore != null)
                    {
                        pTxtBefore.RequestFocus();
                        if (pTxtBefore.Text.Length > 0)
                            pTxtBefore.SetSelection(pTxtBefore.Text.Length);

                    }
                }
            }
            catch (Exception) {
                
            }

            mIgnoreOnCodeValueEdited = false;
        }

        protected override void OnResume()
        {
            base.OnResume();
        }

        protected override void OnPause()
        {
            base.OnPause();
        }

        void BtnResend_Click(object sender, EventArgs e)
        {
            GetCode();
        }

        /// <summary>
        /// Joins the text of every code box and parses it as a long. Empty boxes add nothing, so
        /// "12" and "" give 12. An all-empty or non-numeric result makes Parse throw, which is
        /// logged and turned into 0.
        /// </summary>
        public long GetCodeFromFields()
        {
            try
            {
                string code = "";
                for (int i = 0; i < llCodeContainer.ChildCount; i++)
                {
                    var v = llCodeContainer.GetChildAt(i);
                    if (v is EditText)
                    {
                        EditText tv = v as EditText;
                        code += tv.Text;
                    }
                }
                return Int64.Parse(code);
            }
            catch (Exception E)
            {
                Console.WriteLine(E);
            }
            return 0;
        }
        /// <summary>
        /// Fills the code boxes from a code string, one character per box by child index, and
        /// blanks the boxes past the string's end. Strings longer than CODE_LENGTH are ignored. The
        /// edit handler is muted during the writes, and only a string of exactly CODE_LENGTH
        /// characters triggers verification.
        /// </summary>
        public void HandleSMS(string code)
        {
            if (code.Length <= CODE_LENGTH)
            {
                long di = 0;
                Int64.TryParse(code, out di);
                mIgnoreOnCodeValueEdited = true;
                for (int i = 0; i < llCodeContainer.ChildCount; i++)
                {
                    var v = llCodeContainer.GetChildAt(i);
                    if (v is EditText)
                    {
                        EditText tv = v as EditText;
                        tv.Text = i < code.Length ? code.Substring(i, 1) : "";
                    }
                }
                mIgnoreOnCodeValueEdited = false;
                if (code.Length == CODE_LENGTH)
                    BtnContinue_Click(null, null);
            }
        }

        /// <summary>
        /// Empties only the code boxes, never the email or phone field; failures are logged and
        /// ignored.
        /// </summary>
        public void ClearFields()
        {
            try
            {
                for (int i = 0; i < llCodeContainer.ChildCount; i++)
                {
                    var v = llCodeContainer.GetChildAt(i);
                    if (v is EditText)
                    {
                        EditText tv = v as EditText;
                        tv.Text = "";
                    }
                }
            }
            catch (Exception E)
            {
                Console.WriteLine(E);
            }            
        }

        /// <summary>
        /// Hides the keyboard, reads the code, opens a loading dialog and validates. If validation
        /// passes, the request carries only the active method's field, with the other sent as an
        /// empty string, and it is sent on a background thread. Every UI change after the await is
        /// marshalled through RunOnUiThread.
        /// </summary>
        void BtnContinue_Click(object sender, EventArgs e)
        {
            tvCodeError.Visibility = ViewStates.Gone;
            SetCodeTextColor(Color.Black);
            /* Hide Keyboard */
            InputMethodManager imm = (InputMethodManager)GetSystemService(Context.InputMethodService);
            if (CurrentFocus != null)
                imm.HideSoftInputFromWindow(CurrentFocus.WindowToken, 0);

            long code = GetCodeFromFields();
            ProgressDialog progress = StaticHelper.GetLoadingDialog(this);
            StatusReturn ret = FormValidation();
            if (ret.Success)
            {
                VerifyRecoverAccountCodeRequest req = new VerifyRecoverAccountCodeRequest()
                {
                    RecoverAccountMethod = mRecoveryMethod,
                    Email = mIsRecoveryEmail ? etEmail.Text : "",
                    Phone = mIsRecoveryEmail ? "" : etPhone.Text,
                    Token = code,
                    Lang = SharedCore.Helpers.LanguageHelper.GetDeviceLanguage(),
                    CompanyId = mCompanyId
                };
                new System.Threading.Thread(async () =>
                {
                    try
                    {
                        // Recorded before the await, so box edits made while the request is
                        // pending do not auto-submit the same code again.
                        mLastSubmittedCode = code;
                        WebHandler webHandler = new WebHandler();

                        BIUserReturn userRet = await webHandler.VerifyRecoverAccountCode(req);
                        if (userRet != null)
                        {
                            // Success needs at least one returned user, and only the first is
                            // passed on along with the verified code.
                            if (userRet.Success && userRet.Users != null && userRet.Users.Count > 0)
                            {

                                RunOnUiThread(() =>
                                {
                                    SetCodeTextColor(Color.ParseColor("#72bb53"));
                                    BIUser user = userRet.Users.First();
                                    UpdateRecoveredAccountActivity.OpenActivity(this, mCompanyId, user.UserId, user.UserName, user.Email, mPhoneMask, mCountryCode, user.PhoneNumber, mRecoveryMethod, code);
                                });
                            }
                            else
                            {
                                // A rejected code shows the resend button, colours the digits and
                                // shows the server's message below the boxes.
                                RunOnUiThread(() =>
                                {
                                    btnResend.Visibility = ViewStates.Visible;
                                    SetCodeTextColor(Color.ParseColor("#ff3823"));

                                    tvCodeError.Visibility = ViewStates.Visible;
                                    tvCodeError.Text = userRet.Message;

                                    progress.Dismiss();
                                });
                            }
                        }
                        else
                        {
                            RunOnUiThread(() =>
                            {
                                this.Alert(AppLocalization.Labels.common_connectionError, AppLocalization.Messages.common_pleaseTryAgainLater, null);
                                progress.Dismiss();
                            }

                                );
                        }
                    }
                    catch (Exception ex)
                    {
                        // Cleared so the same code can be submitted again after a connection
                        // failure.
                        mLastSubmittedCode = 0;
                        RunOnUiThread(() =>
                        {
                            progress.Dismiss();
                            Console.WriteLine(ex);
                            this.Alert(AppLocalization.Labels.common_connectionError, AppLocalization.Messages.common_pleaseTryAgainLater, null);
                        });
                    }
                }).Start();
            }
            else
            {
                // On validation failure the dialog is closed at once and the message from
                // FormValidation is shown as a toast.
                progress.Dismiss();
                Toast.MakeText(this, ret.Message, ToastLength.Short).Show();
            }

        }

        /// <summary>
        /// Applies one text colour to every code box. It is used to reset to black, and to show
        /// success or failure after verification.
        /// </summary>
        public void SetCodeTextColor(Color pColor)
        {
            for (int i = 0; i < llCodeContainer.ChildCount; i++)
            {
                var v = llCodeContainer.GetChildAt(i);
                if (v is EditText)
                {
                    EditText tv = v as EditText;
                    tv.SetTextColor(pColor);
                }
            }
        }

        /// <summary>
        /// Uses the same digit-count rule as auto-submit: the parsed code must have at least
        /// CODE_LENGTH digits, so an empty entry (parsed as 0) fails.
        /// </summary>
        private StatusReturn FormValidation()
        {
            StatusReturn ret = new StatusReturn(true, "");
            if (GetCodeFromFields().ToString().Length < CODE_LENGTH)
            {
                ret = new StatusReturn(false, string.Format("Please enter the complete {0}-digit code", CODE_LENGTH));
            }

            return ret;
        }

        /// <summary>
        /// Opens the login screen with NewTask and ClearTask, which removes this activity and the
        /// rest of the task from the back stack.
        /// </summary>
        void BtnCancel_Click(object sender, EventArgs e)
        {
            Intent loginPage = new Intent(this, typeof(LoginActivity));
            loginPage.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);
            StartActivity(loginPage);
            return;
        }

        /// <summary>
        /// Builds the code request from the active field and updates the description text before
        /// sending. It then calls the email or SMS endpoint on a background thread. On success it
        /// switches to the code panel, empties and resets the boxes, focuses the first box and asks
        /// for the soft keyboard; otherwise it shows the server message or a connection error
        /// toast.
        /// </summary>
        void GetCode()
        {

            RecoverAccountCodeRequest request = new RecoverAccountCodeRequest();
            request.CompanyId = mCompanyId;
            request.Lang = SharedCore.Helpers.LanguageHelper.GetDeviceLanguage();
            request.RecoverAccountMethod = mRecoveryMethod;

            if (mIsRecoveryEmail)
            {
                request.Email = etEmail.Text;
                tvSendRecoverDesc.Text = AppLocalization.Labels.widget_EnterCode + " " + request.Email;
            }
            else
            {
                request.Phone = etPhone.Text;
                tvSendRecoverDesc.Text = AppLocalization.Labels.widget_EnterCode + " " + request.Phone;
            }

            ProgressDialog progress = StaticHelper.GetLoadingDialog(this);
            new System.Threading.Thread(async () =>
            {
                WebHandler webHandler = new WebHandler();
                SvcReturn ret = null;
                if (mIsRecoveryEmail)
                    ret = await WebHandler.Instance.RecoverAccountCodeByEmail(request);
                else
                    ret = await WebHandler.Instance.RecoverAccountCodeBySMS(request);

                RunOnUiThread(() =>
                {
                    progress.Dismiss();
                    if (ret != null)
                    {
                        if (ret.Success)
                        {
                            llRecoveryCode.Visibility = ViewStates.Visible;
                            llRecoveryMethod.Visibility = ViewStates.Gone;
                            ClearFields();
                            SetCodeTextColor(Color.Black);
                            tvCodeError.Visibility = ViewStates.Gone;
                            ((EditText)llCodeContainer.GetChildAt(0)).RequestFocus();
                            InputMethodManager methodManager = (InputMethodManager)this.GetSystemService(Context.InputMethodService);
                            // ShowSoftInput is called after RequestFocus, because the keyboard
                            // attaches to the view that currently has focus.
                            methodManager.ShowSoftInput(((EditText)llCodeContainer.GetChildAt(0)), ShowFlags.Implicit);
                        }
                        else
                        {
                            Toast.MakeText(this, ret.Message, ToastLength.Short).Show();
                        }
                    }
                    else
                    {
                        Toast.MakeText(this, AppLocalization.Labels.common_connectionError, ToastLength.Short).Show();
                    }
                });
            }).Start();
            return;
        }

        /// <summary>
        /// These values are used as tab indices, so they must match the order of the tabs in the
        /// layout.
        /// </summary>
        enum TabPosition
        {
            Email = 0,
            Phone = 1
        }
    }
}
