/*
 * Runs the sign-up screen: it collects name, phone, email, password and referral code, checks
 * them, and sends a registration request on a pool thread. On success it opens the activation
 * screen with the new credentials. When the server reports an existing account, it shows a
 * recover-account panel and keeps Register disabled until the clashing field is edited. Countries
 * load on a background thread, and a default is chosen from the brand's country code. Picking
 * another country goes through SelectCountryActivity with request code 1, and the chosen country
 * sets the phone mask and the flag image.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Text.Style;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using TelleLioCore;
using TelleLio.Models.Enums;
using TelleLio.Models.Models;
using Newtonsoft.Json;
using SharedCore;
using SharedCore.BackgroundProcesses.Enums.Profile;
using SharedCore.Helper;
using System.Runtime;
using Android.Graphics.Drawables;
using TelleLio.AndroidNS.fragments;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using SharedCore.Helpers;
using SharedCore.WebServices;
using System.IO;
using TelleLio.AndroidNS.backend;
using TelleLio.AndroidNS.Helpers;
using TelleLio.AndroidNS.Listeners;

namespace TelleLio.AndroidNS
{
    /// <summary>
    /// AdjustResize shrinks the window when the keyboard opens, so the lower fields stay reachable;
    /// StateHidden keeps the keyboard closed when the screen opens.
    /// </summary>
    [Activity(Label = "Register", Theme = "@style/MyAppTheme", WindowSoftInputMode = SoftInput.AdjustResize | SoftInput.StateHidden)]
    public class RegisterActivity : BaseActivity, View.IOnClickListener
    {
        EditText txtCompany;
        /// <summary>
        /// Filled only in the Generic app type, from the "companyName" intent extra in OnCreate.
        /// </summary>
        string mBusinessNameForGeneric = "";
        /// <summary>
        /// Read from the "companyId" intent extra in the Generic app type; it stays 0 if the extra
        /// is absent.
        /// </summary>
        long mBusinessIdForGeneric = 0;
        /// <summary>
        /// Empty until LoadCountries finishes. It is serialized as JSON for the country picker, so
        /// opening the picker before loading completes passes an empty list.
        /// </summary>
        List<TelleLio.Models.Models.BICountry> mCountryList = new List<TelleLio.Models.Models.BICountry>();
        /// <summary>
        /// Holds the selected country's Code, a space and its first calling code; for example Code
        /// "AB" with calling codes ["12", "34"] gives "AB 12". It is sent to Register and to the
        /// recover screen, and it stays "" if no country was ever selected.
        /// </summary>
        string mCountryCode = "";
        /// <summary>
        /// Matched against BICountry.Code to choose the country shown by default.
        /// </summary>
        string mDefaultCountryAlpha = TelleLio.Models.Utils.BrandProperties.DefaultCountryAlpha;
        /// <summary>
        /// Created in OnCreate before LoadCountries runs, because SetSelected and CheckEnableNext
        /// both use it.
        /// </summary>
        MaskedTextFieldDelegate mPhoneTextChangeListener;

        /// <summary>
        /// Branded builds always use the brand's fixed company id; Generic builds use the id passed
        /// in the intent.
        /// </summary>
        long CompanyId
        {
            get
            {
                if (SharedCore.SharedConfig.AppType == AppType.Branded)
                    return TelleLio.Models.Utils.BrandProperties.CompanyId;
                return mBusinessIdForGeneric;
            }
        }

        LinearLayout llRegister;
        Button btnBack;
        ThemeTextView tvRegister;
        EditText txtFirstName;
        EditText txtLastName;
        EditText txtPhoneNumber;
        EditText txtEmailAddress;
        EditText txtBirthDate;
        EditText txtPassword;
        EditText txtConfirmPassword;
        LoadingButton btnRegister;
        CheckBox chkTerms;
        EditText txtAddress;
        EditText txtReferral;
        ImageView ivCountryCode;
        ThemeTextView tvCountryCode;
        LinearLayout llRecoverAccount;
        ThemeTextView tvRegisterErrorTitle;
        ThemeTextView tvRegisterErrorMsg;
        ThemeTextView tvRecoverLabel;
        LoadingButton btnRecoverAccount;
        ThemeTextView tvPasswordRules;
        /// <summary>
        /// Guards against opening several pickers, since the Touch event fires for each touch
        /// action on the field.
        /// </summary>
        bool mIsDatePickerUp;
        bool mCanSMS;
        BICountry mSelectedCountry;
        /// <summary>
        /// True when the selected country has a non-blank phone mask. Only then does
        /// CheckEnableNext require the mask to be completely filled.
        /// </summary>
        bool mCountryCodeHasMask;
        /// <summary>
        /// The server's AdditionalData from an AccountAlreadyExists reply, null until one arrives.
        /// The text watchers test it by case-insensitive substring, so "PhoneNumber" matches
        /// "Phone".
        /// </summary>
        string mRecoveryMethod;
        /// <summary>
        /// Keeps Register disabled even when every required field is filled. It is set after an
        /// existing-account reply and cleared only by the email or phone watcher.
        /// </summary>
        bool mForceDisableRegister;
        /// <summary>
        /// The email or phone text that triggered the existing-account error.
        /// HideAccountExistingError resets both to "", which the watchers read as "no error to
        /// compare against".
        /// </summary>
        string mErrorEmail;
        string mErrorPhone;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Create your application here
            SetContentView(Resource.Layout.register);
            // Applies the custom font to the whole layout before the individual views are looked
            // up and configured.
            FindViewById<ViewGroup>(Resource.Id.llRegister).SetCustomFont(this);

            var t = TelleLioApp.Theme;

            llRegister = FindViewById<LinearLayout>(Resource.Id.llRegister);

            // Top Bar
            btnBack = FindViewById<Button>(Resource.Id.btnBack);
            btnBack.Click += (s, e) =>
            {
                Finish();
            };

            tvRegister = FindViewById<ThemeTextView>(Resource.Id.tvRegister);
            tvRegister.Type = LabelType.Title;
            tvRegister.Text = TelleLioCore.AppLocalization.Labels.menu_register;

            txtCompany = FindViewById<EditText>(Resource.Id.txtCompany);
            txtFirstName = FindViewById<EditText>(Resource.Id.txtFirstName);
            txtLastName = FindViewById<EditText>(Resource.Id.txtLastName);
            txtPhoneNumber = FindViewById<EditText>(Resource.Id.txtPhoneNumber);
            txtEmailAddress = FindViewById<EditText>(Resource.Id.txtEmailAddress);
            txtBirthDate = FindViewById<EditText>(Resource.Id.txtBirthDate);
            txtPassword = FindViewById<EditText>(Resource.Id.txtPassword);
            txtConfirmPassword = FindViewById<EditText>(Resource.Id.txtConfirmPassword);
            btnRegister = FindViewById<LoadingButton>(Resource.Id.btnRegister);
            chkTerms = FindViewById<CheckBox>(Resource.Id.chkTerms);
            ivCountryCode = FindViewById<ImageView>(Resource.Id.ivCountryCode);
            tvCountryCode = FindViewById<ThemeTextView>(Resource.Id.tvCountryCode);
            txtReferral = FindViewById<EditText>(Resource.Id.txtReferral);

            llRecoverAccount = FindViewById<LinearLayout>(Resource.Id.llRecoverAccount);
            tvRegisterErrorTitle = FindViewById<ThemeTextView>(Resource.Id.tvRegisterErrorTitle);
            tvRegisterErrorMsg = FindViewById<ThemeTextView>(Resource.Id.tvRegisterErrorMsg);
            tvRecoverLabel = FindViewById<ThemeTextView>(Resource.Id.tvRecoverLabel);
            btnRecoverAccount = FindViewById<LoadingButton>(Resource.Id.btnRecoverAccount);

            FindViewById<LinearLayout>(Resource.Id.llCountryCode).SetOnClickListener(this);

            tvPasswordRules = FindViewById<ThemeTextView>(Resource.Id.tvPasswordRules);
            tvPasswordRules.Text = TelleLioCore.AppLocalization.Labels.widget_passwordRule;
            tvPasswordRules.SetTextColor(Color.Gray);

            var tilBusinessName = FindViewById<Android.Support.Design.Widget.TextInputLayout>(Resource.Id.tilBusinessName);
            var tilFirstName = FindViewById<Android.Support.Design.Widget.TextInputLayout>(Resource.Id.tilFirstName);
            var tilLastName = FindViewById<Android.Support.Design.Widget.TextInputLayout>(Resource.Id.tilLastName);
            var tilPhoneNumber = FindViewById<Android.Support.Design.Widget.TextInputLayout>(Resource.Id.tilPhoneNumber);
            var tilEmailAddress = FindViewById<Android.Support.Design.Widget.TextInputLayout>(Resource.Id.tilEmailAddress);
            var tilBirthDate = FindViewById<Android.Support.Design.Widget.TextInputLayout>(Resource.Id.tilBirthDate);
            var tilPassword = FindViewById<Android.Support.Design.Widget.TextInputLayout>(Resource.Id.tilPassword);
            var tilConfirmPassword = FindViewById<Android.Support.Design.Widget.TextInputLayout>(Resource.Id.tilConfirmPassword);
            var tilReferral = FindViewById<Android.Support.Design.Widget.TextInputLayout>(Resource.Id.tilReferralCode);
            tilBusinessName.Hint = TelleLioCore.AppLocalization.Labels.common_businessName;
            tilFirstName.Hint = TelleLioCore.AppLocalization.Labels.usr_firstName;
            tilLastName.Hint = TelleLioCore.AppLocalization.Labels.usr_lastName;
            tilPhoneNumber.Hint = TelleLioCore.AppLocalization.Labels.usr_phoneNumber;
            tilEmailAddress.Hint = TelleLioCore.AppLocalization.Labels.usr_email;
            tilBirthDate.Hint = TelleLioCore.AppLocalization.Labels.usr_birthdate;
            tilPassword.Hint = TelleLioCore.AppLocalization.Labels.usr_password;
            tilConfirmPassword.Hint = TelleLioCore.AppLocalization.Labels.usr_confirmPassword;
            tilReferral.Hint = TelleLioCore.AppLocalization.Labels.usr_referralCode;

            // Starts with the Custom mask type and no pattern; SetSelected supplies the pattern
            // once a country is known.
            mPhoneTextChangeListener = new MaskedTextFieldDelegate(txtPhoneNumber, MaskedTextFieldTypes.Custom);
            txtPhoneNumber.AddTextChangedListener(mPhoneTextChangeListener);

            tvRecoverLabel.Text = TelleLioCore.AppLocalization.Labels.widget_RecoverAccount;
            btnRecoverAccount.Text = TelleLioCore.AppLocalization.Labels.common_recoverAccount;
            btnRecoverAccount.Click += GoToRecoverActivity;

            tvRecoverLabel.Type = LabelType.SubtitleText;
            tvRegisterErrorTitle.Type = LabelType.TitleText;
            tvRegisterErrorMsg.Type = LabelType.Text;
            // Runs after the field lookups because it recolours the phone and email fields; it
            // starts the screen with the recover panel hidden and no stored error values.
            HideAccountExistingError();

            // The business name is shown only for display: it is always disabled, and it is made
            // visible only in the Generic app type.
            tilBusinessName.Enabled = false;
            txtCompany.Enabled = false;

            tilBusinessName.Visibility = ViewStates.Gone;

            if (SharedCore.SharedConfig.AppType == AppType.Generic)
            {
                tilBusinessName.Visibility = ViewStates.Visible;
                // Company Name
                mBusinessIdForGeneric = Intent.GetLongExtra("companyId", 0);
                mBusinessNameForGeneric = Intent.GetStringExtra("companyName");

                txtCompany.Text = mBusinessNameForGeneric;
            }

            // Uses Touch rather than Click so the picker opens on the first tap of the field,
            // without first needing focus; mIsDatePickerUp prevents duplicates.
            txtBirthDate.Touch += TxtBirthDate_Click;

            mCanSMS = StaticHelper.HasSmsService(this);

            btnRegister.Text = TelleLioCore.AppLocalization.Labels.usr_registerBtn.ToLower();
            btnRegister.IsPrimary = true;
            btnRegister.Click += BtnRegister_Click;

            SpannableStringBuilder builder = new SpannableStringBuilder();

            SpannableString strAgreeTo = new SpannableString(TelleLioCore.AppLocalization.Labels.common_iAgreeToThe);
            strAgreeTo.SetSpan(new ForegroundColorSpan(new Color(ContextCompat.GetColor(this, Resource.Color.main_gray))), 0, strAgreeTo.Length(), 0);
            builder.Append(strAgreeTo);
            builder.Append(new SpannableString(" "));


            SpannableString word2;
            word2 = new SpannableString(TelleLioCore.AppLocalization.Labels.common_termsAndConditions);
            word2.SetSpan(new ForegroundColorSpan(TelleLioApp.Theme.ActionColor), 0, word2.Length(), 0);
            builder.Append(word2);

            var textView = FindViewById<TextView>(Resource.Id.tvTermsAndConditions);
            textView.TextFormatted = builder;
            textView.Click += TvTermsAndConditions_Click;

            var actBG = new ColorDrawable(t.PrimaryColor);
            llRegister.SetBackgroundColor(Android.Graphics.Color.White);
            // Returns at once. The default country, its mask and its flag are applied later on the
            // UI thread.
            LoadCountries();

            // Each required field re-checks whether Register may be enabled on every change.
            txtFirstName.TextChanged += (sender, e) => {
            CheckEnableNext();
                };
            txtLastName.TextChanged += (sender, e) => {
            CheckEnableNext();
                };
            txtEmailAddress.TextChanged += (sender, e) => {
                //If user validated email and still has email exists error check that email has changed
                if (mRecoveryMethod != null && mRecoveryMethod.IndexOf("Email", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    if (!string.IsNullOrWhiteSpace(mErrorEmail))
                    {
                        if (mErrorEmail != txtEmailAddress.Text)
                        {
                            SetTextFieldColor(txtEmailAddress, Android.Graphics.Color.Black);
                            mForceDisableRegister = false;
                        }
                        else
                        {
                            SetTextFieldColor(txtEmailAddress, Android.Graphics.Color.Red);
                            mForceDisableRegister = true;
                        }
                    }
                    else
                    {
                        SetTextFieldColor(txtEmailAddress, Android.Graphics.Color.Black);
                        mForceDisableRegister = false;
                    }
                }
                
                CheckEnableNext();
            };
            // Mirrors the email watcher for the phone field, comparing the masked text with the
            // phone value stored when the existing-account error arrived.
            txtPhoneNumber.TextChanged += (sender, e) => {
                //If user validated phone and still has phone exists error check that phone has changed
                if (mRecoveryMethod != null && mRecoveryMethod.IndexOf("Phone", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    if (!string.IsNullOrWhiteSpace(mErrorPhone))
                    {
                        if (mErrorPhone != txtPhoneNumber.Text)
                        {
                            SetTextFieldColor(txtPhoneNumber, Android.Graphics.Color.Black);
                            mForceDisableRegister = false;
                        }
                        else
                        {
                            SetTextFieldColor(txtPhoneNumber, Android.Graphics.Color.Red);
                            mForceDisableRegister = true;
                        }
                    }
                    else
                    {
                        SetTextFieldColor(txtPhoneNumber, Android.Graphics.Color.Black);
                        mForceDisableRegister = false;
                    }
                }
                    
                CheckEnableNext();
            };
            txtPassword.TextChanged += (sender, e) => {
            CheckEnableNext();
                };
            txtConfirmPassword.TextChanged += (sender, e) => {
            CheckEnableNext();
                };
            // The referral code is optional, but editing it still re-checks so the button state
            // stays current.
            txtReferral.TextChanged += (sender, e) => {
            CheckEnableNext();
                };
            // The terms checkbox is not part of CheckEnableNext's test; unchecked terms are
            // rejected later by FormValidation.
            chkTerms.CheckedChange += (s, e) =>
            {
                CheckEnableNext();
            };
            // Starts disabled because the required fields are empty when the screen opens.
            btnRegister.DisableButton();
        }

        protected override void OnResume()
        {
            base.OnResume();
        }


        /// <summary>
        /// Enables Register only when first name, last name, phone, email, password and
        /// confirmation are all non-empty, and the phone mask, if any, is fully filled.
        /// mForceDisableRegister also must be false. Birth date, referral and terms are not
        /// required here. Example: with a mask set and the phone only half typed, the button stays
        /// disabled.
        /// </summary>
        void CheckEnableNext()
        {
            bool isOk = true;
            if (string.IsNullOrEmpty(txtFirstName.Text) || string.IsNullOrEmpty(txtLastName.Text) ||
                string.IsNullOrEmpty(txtPhoneNumber.Text) || string.IsNullOrEmpty(txtEmailAddress.Text) ||
                string.IsNullOrEmpty(txtPassword.Text) || string.IsNullOrEmpty(txtConfirmPassword.Text))
            {
                isOk = false;
            }

            if (mCountryCodeHasMask && (mPhoneTextChangeListener != null && !mPhoneTextChangeListener.IsMaskFilled))
            {
                isOk = false;
            }

            if (isOk && !mForceDisableRegister)
            {
                btnRegister.EnableButton();
            }
            else
            {
                btnRegister.DisableButton();
            }
        }

        /// <summary>
        /// Sets the flag before showing the picker. Both callbacks clear it: the date callback
        /// after writing the culture's short date format, and the second callback without changing
        /// the text. BtnRegister_Click does not read this field; it sends a null birthday.
        /// </summary>
        void TxtBirthDate_Click(object sender, EventArgs e)
        {
            if (!mIsDatePickerUp)
            {
                mIsDatePickerUp = true;

                DatePickerFragment.NewInstance(delegate (DateTime time)
                {
                    txtBirthDate.Text = time.ToShortDateString();
                    mIsDatePickerUp = false;
                }, () => { mIsDatePickerUp = false; }).Show(FragmentManager, DatePickerFragment.TAG);
            }
        }

        /// <summary>
        /// Fetches countries on a new thread. UI changes go through RunOnUiThread because the code
        /// after the await may not resume on the UI thread. A null result leaves the list empty and
        /// selects no default.
        /// </summary>
        void LoadCountries()
        {
            new Thread(new ThreadStart(async () =>
            {
                var results = await DataHelper.GetCountries();
                RunOnUiThread(() =>
                {
                    if (results != null)
                    {
                        mCountryList = results.Countries;
                        var defaultCountry = mCountryList.Where(x => x.Code == mDefaultCountryAlpha).FirstOrDefault();
                        if (defaultCountry != null)
                            SetSelected(defaultCountry);
                    }
                });
            })).Start();
        }
        /// <summary>
        /// Expects pItem to have at least one calling code, because First throws on an empty list.
        /// The mask is applied to the current phone text at once so existing digits are
        /// reformatted. Any failure while loading the flag is swallowed, so a missing or bad image
        /// never blocks the country change.
        /// </summary>
        public void SetSelected(TelleLio.Models.Models.BICountry pItem)
        {
            mSelectedCountry = pItem;
            var dialCode = pItem.Code + " " + pItem.CallingCodes.First();
            tvCountryCode.Text = dialCode;
            mCountryCode = dialCode;
            mPhoneTextChangeListener.ApplyCustomMask(pItem.PhoneMask);
            mPhoneTextChangeListener.ApplyMask(txtPhoneNumber, false);
            mCountryCodeHasMask = !string.IsNullOrWhiteSpace(pItem.PhoneMask);

            try
            {
                // Flags are embedded in the SharedCore assembly under "Flags.<Code>.png". When
                // that resource returns null, the "Flags._unknown.png" image is tried instead.
                var resourceName = "Flags." + pItem.Code + ".png";
                var resourceBytes = SharedCore.ResourceLoader.GetEmbeddedResourceBytes(Assembly.GetAssembly(typeof(SharedCore.ResourceLoader)), $"{resourceName}");
                if (resourceBytes != null)
                {
                    using (var stream = new MemoryStream(resourceBytes))
                    {
                        var bitmap = Android.Graphics.BitmapFactory.DecodeStream(stream);
                        ivCountryCode.SetImageBitmap(bitmap);
                    }
                }
                else
                {
                    var unknownResourceBytes = SharedCore.ResourceLoader.GetEmbeddedResourceBytes(Assembly.GetAssembly(typeof(SharedCore.ResourceLoader)), $"Flags._unknown.png");
                    if (unknownResourceBytes != null)
                    {
                        using (var stream = new MemoryStream(unknownResourceBytes))
                        {
                            var bitmap = Android.Graphics.BitmapFactory.DecodeStream(stream);
                            ivCountryCode.SetImageBitmap(bitmap);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        void TvTermsAndConditions_Click(object sender, EventArgs e)
        {
            var intent = new Intent(this, typeof(TermsActivity));
            StartActivity(intent);
        }

        /// <summary>
        /// Each later check overwrites the earlier result, so only one message is shown and the
        /// last failing check wins. Example: a weak password, a bad email and unchecked terms
        /// together produce only the terms message.
        /// </summary>
        StatusReturn FormValidation()
        {
            var passMatches = SharedCore.Helpers.PasswordHelper.ValidatePassword(txtPassword.Text,
                txtConfirmPassword.Text);
            if (!SharedStaticHelper.IsValidEmail(txtEmailAddress.Text))
            {
                passMatches = new StatusReturn(false, TelleLioCore.AppLocalization.Messages.usr_register_invalidEmail);
            }

            if (!chkTerms.Checked)
            {
                passMatches = new StatusReturn(false, TelleLioCore.AppLocalization.Messages.usr_register_mustAgreeToTerms);
            }
            return passMatches;
        }

        /// <summary>
        /// Validates on the UI thread. On success it sends the request from the thread pool and
        /// handles the reply back on the UI thread through RunOnUiThread.
        /// </summary>
        void BtnRegister_Click(object sender, EventArgs e)
        {
            // Hide Keyboard
            InputMethodManager imm = (InputMethodManager)GetSystemService(Android.Content.Context.InputMethodService);
            if (CurrentFocus != null)
                imm.HideSoftInputFromWindow(CurrentFocus.WindowToken, 0);

            // Clears the stored error values and the red colouring before each attempt, so an old
            // error never carries over to a new reply.
            HideAccountExistingError();
            var statusReturn = FormValidation();

            // Form Validation
            if (statusReturn.Success)
            {
                // The loading dialog is dismissed in the UI callback, whatever the outcome.
                var progress = StaticHelper.GetLoadingDialog(this);
                var intent = new Intent(this, typeof(ActivationActivity));
                intent.PutExtra("ActivationType", (int)ActivationType.Join);

                var _webHandler = new WebHandler();
                var appVersion = StaticHelper.GetDeviceID();
                var deviceOS = StaticHelper.GetDeviceName();
                var companyId = CompanyId;
                // Field values are read here on the UI thread, before queueing, because the worker
                // must not touch the views.
                var fname = txtFirstName.Text;
                var lname = txtLastName.Text;
                var phone = txtPhoneNumber.Text;
                var email = txtEmailAddress.Text;
                var password = txtPassword.Text;
                var referralCode = txtReferral.Text;
                DateTime? bday = null;

                ThreadPool.QueueUserWorkItem(async state =>
                {

                    
                    var ret = await _webHandler.Register((long)Models.Enums.AuthenticationType.Tellelio, email, mCountryCode, phone, password, fname, lname, bday, email, "", "", "", "", "", "", "", "", referralCode, companyId, "");
                    RunOnUiThread(() =>
                    {
                        progress.Dismiss();

                        // A null reply is treated as a connection problem rather than a server
                        // rejection.
                        if (ret != null)
                        {
                            if (ret.Success)
                            {
                                // The activation screen receives the email as the username, plus
                                // the password, the login method and the company id it needs to
                                // continue.
                                intent.PutExtra("username", email);
                                intent.PutExtra("password", password);
                                intent.PutExtra("loginMethod", (int)Models.Enums.AuthenticationType.Tellelio);
                                intent.PutExtra("companyId", companyId);

                                StartActivity(intent);
                            }
                            else
                            {
                                // Compares SubStatus with the enum member's name, so the server
                                // must return that exact text.
                                if (ret.SubStatus == TelleLio.Models.Enums.ReturnCodes.AccountAlreadyExists.ToString())
                                {
                                    // Locks Register at once. Only a later edit of the reported
                                    // email or phone, seen by the watchers, can unlock it.
                                    mForceDisableRegister = true;
                                    CheckEnableNext();
                                    //show recover account
                                    mRecoveryMethod = ret.AdditionalData;

                                    // Exact matches on "Email" and "PhoneNumber" decide which
                                    // field is marked. Any other value shows a plain alert, but
                                    // the recovery method is still stored and Register stays
                                    // locked.
                                    if (ret.AdditionalData == "Email")
                                    {
                                        mErrorEmail = txtEmailAddress.Text;
                                        ShowAccountExistingError(TelleLioCore.AppLocalization.Labels.usr_email_exists, TelleLioCore.AppLocalization.Labels.usr_forgot_pass_option, ret.AdditionalData);
                                    }
                                    else if (ret.AdditionalData == "PhoneNumber")
                                    {
                                        mErrorPhone = txtPhoneNumber.Text;
                                        ShowAccountExistingError(TelleLioCore.AppLocalization.Labels.usr_phone_exists, TelleLioCore.AppLocalization.Labels.usr_forgot_pass_option, ret.AdditionalData);
                                    }
                                    else
                                    {
                                        this.AlertV2(TelleLioCore.AppLocalization.Labels.common_requestFailed, ret.Message);
                                    }
                                }
                                else
                                {
                                    this.AlertV2(TelleLioCore.AppLocalization.Labels.common_requestFailed, ret.Message);
                                }
                            }
                        }
                        else
                        {
                            this.AlertV2(TelleLioCore.AppLocalization.Labels.common_error, TelleLioCore.AppLocalization.Messages.common_connectionError_message);
                        }
                    });
                });

                // Returns so that the validation alert below is shown only when FormValidation
                // fails.
                return;
            }
            this.AlertV2(TelleLioCore.AppLocalization.Labels.common_wait + "!", statusReturn.Message);
        }

        void SetTextFieldColor(EditText pField, Color pColor)
        {
            pField.SetTextColor(pColor);
        }

        /// <summary>
        /// Shows the recover panel and turns the reported field red. A field value other than
        /// "PhoneNumber" or "Email" changes only the panel text.
        /// </summary>
        void ShowAccountExistingError(string pTitle, string pMessage, string pField)
        {
            llRecoverAccount.Visibility = ViewStates.Visible;
            tvRegisterErrorTitle.Text = pTitle;
            tvRegisterErrorMsg.Text = pMessage;
            if (pField == "PhoneNumber")
            {
                SetTextFieldColor(txtPhoneNumber, Android.Graphics.Color.Red);
            }
            else if(pField == "Email")
            {
                SetTextFieldColor(txtEmailAddress, Android.Graphics.Color.Red);
            }
        }

        /// <summary>
        /// Resets the stored error values to "", so the email and phone watchers treat any later
        /// edit as unlocking.
        /// </summary>
        void HideAccountExistingError()
        {
            mErrorEmail = "";
            mErrorPhone = "";
            llRecoverAccount.Visibility = ViewStates.Gone;
            tvRegisterErrorTitle.Text = "";
            tvRegisterErrorMsg.Text = "";
            SetTextFieldColor(txtPhoneNumber, Android.Graphics.Color.Black);
            SetTextFieldColor(txtEmailAddress, Android.Graphics.Color.Black);
        }

        /// <summary>
        /// Reached only from the recover button, which is visible only after an existing-account
        /// reply. The initial text comes from the email field when the recovery method mentions
        /// Email, and from the phone field otherwise.
        /// </summary>
        void GoToRecoverActivity(object sender, EventArgs e)
        {
            var initText = mRecoveryMethod.IndexOf("Email", StringComparison.OrdinalIgnoreCase) >= 0 ? txtEmailAddress.Text : txtPhoneNumber.Text;

            // mSelectedCountry is set by SetSelected; if no country was chosen or loaded by
            // default, no phone mask is passed.
            RecoverAccountActivity.OpenActivity(this, CompanyId, mRecoveryMethod, initText, mCountryCode, mSelectedCountry?.PhoneMask);
        }

        #region View.IOnClickListener implementation
        /// <summary>
        /// Registered only on the country-code row. Request code 1 is matched in OnActivityResult,
        /// and "forCountryCodes" is set to true for the picker.
        /// </summary>
        void View.IOnClickListener.OnClick(View v)
        {
            var intent = new Intent(this, typeof(SelectCountryActivity));
            intent.PutExtra("countries", JsonConvert.SerializeObject(mCountryList));
            intent.PutExtra("forCountryCodes", true);
            StartActivityForResult(intent, 1);
        }

        /// <summary>
        /// Expects the picker to return the chosen country as JSON under "data". SetSelected then
        /// updates the dial code, mask and flag the same way as the default selection.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            if (requestCode == 1 && resultCode == Android.App.Result.Ok)
            {
                var result = data.Extras.GetString("data");
                var selectedCountry = JsonConvert.DeserializeObject<TelleLio.Models.Models.BICountry>(result);
                if (selectedCountry != null)
                {
                    mSelectedCountry = selectedCountry;
                    SetSelected(selectedCountry);
                }
            }
        }
        #endregion
    }
}
