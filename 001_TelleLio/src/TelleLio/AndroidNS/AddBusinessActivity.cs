/*
 * Lets a signed-in user add a business to their account, and switches to linking an existing
 * account when the server says one already exists. OnCreate wires the views, CheckEnableAdd
 * enables the button from the current input, and TryAdd sends the click to AddBusiness or
 * LinkAccount depending on mNeedPassword. AddBusiness checks and registers the company ID on a
 * pool thread. If the server reports an existing account, it stores the found username and company
 * ID and sets link mode on the UI thread. LinkAccount and ForgotPassword then use that stored
 * state. Each successful path updates the shared TelleLioApp.Auth, saves the login and opens
 * HomeActivity.
 */
using System;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.App;
using Android.Text;
using Android.Views;
using Android.Widget;
using TelleLio.AndroidNS.backend;
using TelleLio.Models.Enums;
using TelleLio.Models.Models;
using TelleLio.Models.RequestModels.Impl;
using TelleLioCore;
using TelleLio.AndroidNS.Helpers;
using SharedCore.AuthServices;
using SharedCore.Domain;
using SharedCore.WebServices;

namespace TelleLio.AndroidNS
{
    [Activity(Label = "Add Business", MainLauncher = false, Icon = "@drawable/ic_launcher", Theme = "@style/MyAppTheme", WindowSoftInputMode = SoftInput.AdjustResize)]
    public class AddBusinessActivity : BaseActivity
    {
        /// <summary>
        /// These three fields start unset and are filled together only in AddBusiness's
        /// account-exists branch. Until then TryAdd registers instead of linking, and
        /// ForgotPassword would send an empty company ID and username.
        /// </summary>
        private long mCompanyID;
        private bool mNeedPassword;
        private string mFoundUsername;

        private ImageView ivClose;
        private ThemeTextView tvAddBusinessTitle;
        private EditText etCompanyId;
        private LinearLayout llExistingAccount;
        private ThemeTextView tvExistingAcctPrompt;
        private EditText etUsername;
        private EditText etPassword;
        private LoadingButton btnAdd;
        private Button btnForgotPassword;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            RegisterSubclass(this);

            SetContentView(Resource.Layout.add_business);

            ivClose = FindViewById<ImageView>(Resource.Id.ivClose);
            tvAddBusinessTitle = FindViewById<ThemeTextView>(Resource.Id.tvAddBusinessTitle);
            etCompanyId = FindViewById<EditText>(Resource.Id.etCompanyId);
            llExistingAccount = FindViewById<LinearLayout>(Resource.Id.llExistingAccount);
            tvExistingAcctPrompt = FindViewById<ThemeTextView>(Resource.Id.tvExistingAcctPrompt);
            etUsername = FindViewById<EditText>(Resource.Id.etUsername);
            etPassword = FindViewById<EditText>(Resource.Id.etPassword);
            btnAdd = FindViewById<LoadingButton>(Resource.Id.btnAdd);
            btnForgotPassword = FindViewById<Button>(Resource.Id.btnForgotPassword);

            ivClose.Click += delegate { Finish(); };
            tvAddBusinessTitle.Type = LabelType.Title;

            tvExistingAcctPrompt.Text = AppLocalization.Messages.usr_enterBusinessId_prompt;
            btnAdd.Text = AppLocalization.Labels.usr_addBusiness;
            btnAdd.IsPrimary = true;
            // The button starts disabled and is only enabled by CheckEnableAdd once the company ID
            // field has text.
            btnAdd.DisableButton();
            btnAdd.Click += TryAdd;

            btnForgotPassword.Text = AppLocalization.Labels.usr_forgotPassword.ToLower() + "?";
            btnForgotPassword.Click += ForgotPassword;

            // The existing-account section stays hidden until the server reports that an account
            // already exists for the entered business.
            llExistingAccount.Visibility = ViewStates.Gone;

            etCompanyId.AfterTextChanged += CheckEnableAdd;
            etPassword.AfterTextChanged += CheckEnableAdd;
            etPassword.Hint = AppLocalization.Labels.usr_password;
            etUsername.AfterTextChanged += CheckEnableAdd;
            etUsername.Hint = AppLocalization.Labels.usr_username_placeholder;
            // The username field is never shown. Linking uses the username returned by the server,
            // but the field's text changes are still wired to CheckEnableAdd.
            etUsername.Visibility = ViewStates.Gone;


        }

        protected override void OnResume()
        {
            base.OnResume();
        }

        private void TryAdd(object sender, EventArgs e)
        {
            // mNeedPassword is set only after a registration attempt reports an existing account,
            // so a first click always registers.
            if (mNeedPassword)
                LinkAccount();
            else AddBusiness();

        }

        private void CheckEnableAdd(object sender, EventArgs e)
        {
            // The button is disabled first and re-enabled only if the current mode's inputs are
            // all present, so clearing a field disables it again. In link mode the company ID, the
            // password and a non-empty found username are all required.
            btnAdd.DisableButton();

            if (!mNeedPassword)
            {
                if (!string.IsNullOrEmpty(etCompanyId.Text))
                    btnAdd.EnableButton();
            }
            else
            {
                if (!string.IsNullOrEmpty(etCompanyId.Text) && 
                    !string.IsNullOrEmpty(etPassword.Text) && !string.IsNullOrEmpty(mFoundUsername))
                    btnAdd.EnableButton();
            }

        }



        private void AddBusiness()
        {
            var handler = new WebHandler();
            // The button is only enabled for non-empty text, so text that is not a number or is
            // beyond long's range is reported here as an invalid business ID.
            long newCompanyId;
            if (!long.TryParse(etCompanyId.Text, out newCompanyId))
            {
                this.Alert(AppLocalization.Labels.common_invalidBusinessId, AppLocalization.Messages.usr_register_enterBusiness_invalidError);
                return;
            }

            btnAdd.ShowLoading();

            // The network calls run on a pool thread, and every view change is posted back with
            // RunOnUiThread.
            ThreadPool.QueueUserWorkItem(async state =>
            {
                BICompanyGenericReturn businessReturn = await handler.ValidateForGenericApp(newCompanyId);

                if (businessReturn != null)
                {
                    // A reply that cannot register, or that has a company ID of zero or below, is
                    // shown as an invalid business ID. Its loading state is cleared by the final
                    // RunOnUiThread block.
                    if (businessReturn.CanRegister && businessReturn.CompanyId > 0)
                    {


                        SvcReturn ret = await handler.RegisterGeneric(TelleLioApp.Auth, newCompanyId);

                        if (ret != null)
                        {
                            // This default keeps get assigned. It is only read after ret.Success
                            // is true, and by then it has been replaced by the profile reply.
                            BIUserReturn get = new BIUserReturn();
                            if(ret.Success) {
                                LocalAuth la = TelleLioApp.Auth;
                                // This changes the shared TelleLioApp.Auth object itself, so the
                                // profile request and later calls use the new company.
                                la.CompanyId = newCompanyId;
                                get = await handler.GetMyProfile(la);
                            }

                            if (ret.Success && get.Success)
                            {
                                // The reply's first user, with the reply's token, which the saved
                                // account needs.
                                bool profileDownloadSuccess = await StaticPreferences.SetupOnLoginSuccess(this, newCompanyId, TelleLioApp.Auth.UserName, TelleLioApp.Auth.ClearPassword, 1, new APPUser(get), StaticPreferences.RemembersLastUser(this));

                                RunOnUiThread(() =>
                                {
                                    btnAdd.HideLoading();

                                    if (profileDownloadSuccess)
                                    {
                                        Intent i = new Intent(this, typeof(HomeActivity));
                                        // ClearTop together with NewTask brings HomeActivity
                                        // forward and closes the activities above it in the task.
                                        i.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
                                        StartActivity(i);
                                    }
                                    else
                                        this.Alert(AppLocalization.Labels.common_itsUsNotYou, AppLocalization.Messages.common_connectionError_login);
                                });
                            }
                            else
                            {
                                // Only a failed reply whose SubStatus matches AccountAlreadyExists
                                // switches to link mode. Every other failure shows an alert.
                                if (!ret.Success && ret.SubStatus == ReturnCodes.AccountAlreadyExists.ToString())
                                {
                                    RunOnUiThread(() =>
                                        {
                                            // The company ID box is locked, so its text stays the
                                            // ID that was just parsed. LinkAccount reads it again,
                                            // and mCompanyID keeps the same value for
                                            // ForgotPassword.
                                            etCompanyId.Enabled = false;

                                            tvExistingAcctPrompt.Text = AppLocalization.Messages.usr_existingAccount_prompt;
                                            llExistingAccount.Visibility = ViewStates.Visible;
                                            mFoundUsername = ret.FoundUserName;
                                            mCompanyID = newCompanyId;
                                            mNeedPassword = true;

                                            btnAdd.HideLoading();
                                            btnAdd.Text = AppLocalization.Labels.usr_linkAccount;
                                        }
                                    );
                                }
                                else
                                {
                                    // In this branch at least one reply failed. The message is
                                    // taken from the registration reply if that failed, otherwise
                                    // from the profile reply.
                                    string message = "";

                                    if (!ret.Success)
                                        message = ret.Message;
                                    else if (!get.Success)
                                        message = get.Message;

                                    RunOnUiThread(() =>
                                    {
                                        this.Alert(AppLocalization.Labels.usr_login_failed, message);
                                        btnAdd.HideLoading();
                                    });
                                }

                            }


                        }
                        else
                        {
                            RunOnUiThread(() =>
                            {
                                this.Alert(AppLocalization.Labels.common_itsUsNotYou, AppLocalization.Messages.common_connectionError_login);
                                btnAdd.HideLoading();
                            });
                        }

                    }
                    else
                    {
                        RunOnUiThread(() =>
                        {
                            this.Alert(AppLocalization.Labels.common_invalidBusinessId, AppLocalization.Messages.usr_register_enterBusiness_invalidError);
                        });
                    }

                }
                else
                {
                    RunOnUiThread(() =>
                    {
                        this.Alert(AppLocalization.Labels.common_connectionError, AppLocalization.Messages.common_connectionError_message);
                    });
                }

                // This runs after every branch. It clears the loading state on paths that did not
                // hide it themselves, such as an invalid ID or a null validation reply.
                RunOnUiThread(() =>
                {
                    btnAdd.HideLoading();
                });
            });
        }

        private void LinkAccount()
        {
            var handler = new WebHandler();
            // Link mode is only reachable after AddBusiness parsed this same text and locked the
            // field, so the parse sees a value that already parsed once.
            long newCompanyId = long.Parse(etCompanyId.Text);
            var username = mFoundUsername;
            var password = etPassword.Text;
            btnAdd.ShowLoading();

            ThreadPool.QueueUserWorkItem(async state =>
            {
                // The link request sends the server-found username and the typed password with the
                // current auth. On success, those same credentials are what SetupOnLoginSuccess
                // saves.
                SvcReturn ret = await handler.LinkAccounts(TelleLioApp.Auth, username, password, newCompanyId);
                if (ret != null)
                {
                    BIUserReturn get = new BIUserReturn();
                    if (ret.Success)
                    {
                        LocalAuth la = TelleLioApp.Auth;
                        // As in AddBusiness, this changes the shared TelleLioApp.Auth object
                        // before the profile is fetched.
                        la.CompanyId = newCompanyId;
                        get = await handler.GetMyProfile(la);
                    }

                    if (ret.Success && get.Success)
                    {
                        bool profileDownloadSuccess = await StaticPreferences.SetupOnLoginSuccess(this, newCompanyId, username, password, 1, new APPUser(get), StaticPreferences.RemembersLastUser(this));

                        RunOnUiThread(() =>
                        {
                            btnAdd.HideLoading();

                            if (profileDownloadSuccess)
                            {
                                Intent i = new Intent(this, typeof(HomeActivity));
                                i.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
                                StartActivity(i);
                            }
                            else
                                this.Alert(AppLocalization.Labels.common_itsUsNotYou, AppLocalization.Messages.common_connectionError_login);
                        });
                    }
                    else
                    {
                        RunOnUiThread(() =>
                        {
                            this.Alert(AppLocalization.Labels.usr_login_failed, ret.Message);
                            btnAdd.HideLoading();
                        });
                    }


                }
                else
                {
                    RunOnUiThread(() =>
                    {
                        this.Alert(AppLocalization.Labels.common_itsUsNotYou, AppLocalization.Messages.common_connectionError_login);
                        btnAdd.HideLoading();
                    });
                }
            });

        }



        private void ForgotPassword(object sender, EventArgs e)
        {
            var handler = new WebHandler();

            var pageProgressDialog = new ProgressDialog(this);
            pageProgressDialog = StaticHelper.GetLoadingDialog(this);

            ThreadPool.QueueUserWorkItem(async state =>
            {
                ForgotPwdRequest forgotPasswordReq = new ForgotPwdRequest();
                // The reset request uses the username and company ID stored when the existing
                // account was found.
                forgotPasswordReq.UserName = mFoundUsername;

                await handler.ForgotPassword(mCompanyID, forgotPasswordReq);

                RunOnUiThread(() =>
                {
                    // The loading dialog is dismissed and the submitted message shown once the
                    // request completes. The value ForgotPassword returns is not inspected.
                    pageProgressDialog.Dismiss();
                    this.Alert(AppLocalization.Labels.common_submitted, AppLocalization.Messages.usr_resetPassword_linkAccount);
                });
            });
        }

    }
}
