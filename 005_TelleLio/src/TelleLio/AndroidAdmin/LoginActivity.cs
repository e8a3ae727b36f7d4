/*
 * Runs the login screen. OnCreate builds and themes the form, restores remembered credentials,
 * wires the keyboard "next/done" chain, registers a layout listener that hides the login and
 * social buttons while the keyboard is open, and starts the storage permission prompts. Tapping
 * login reads the three fields on the UI thread and calls the web login on a pool thread. On
 * success it stores the session and opens HomeActivity in a fresh task; a not-activated account
 * opens an activation-code dialog that retries the login once activation succeeds. A separate
 * dialog posts a forgot-password request.
 */
using System;
using System.Threading;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Support.V7.App;
using Android.Util;
using Android.Views.InputMethods;
using Android.Text;
using Android.Support.V4.Content;

using BookItCore.AppLocalization;

using TelleLio.AndroidAdmin.Fragments;
using TelleLio.AndroidAdmin.Receiver;
using TelleLio.AndroidAdmin.Helpers;
using TelleLio.AndroidAdmin.Services;
using SharedCore;
using SharedCore.AuthServices;
using SharedCore.WebServices;
using SharedCore.Domain;
using TelleLio.Models.Models;
using TelleLio.Models.RequestModels.Impl;

namespace TelleLio.AndroidAdmin
{
    [Activity(Label = "Lannenix Client", Theme = "@style/MyAppTheme", WindowSoftInputMode = SoftInput.AdjustResize)]
    public class LoginActivity : BaseActivity, ViewTreeObserver.IOnGlobalLayoutListener
    {
        /// <summary>
        /// Each storage permission is requested at most once per activity instance.
        /// PermissionChecks runs again after every permission result, so without these flags a
        /// denied permission would be requested again and again.
        /// </summary>
        private bool triedWrite = false;
        private bool triedRead = false;

        private bool mInitLoadDone = false;

        private bool mShowSocial = false;
        /// <summary>
        /// Height of the login container at the first layout pass, used as the baseline for
        /// detecting the keyboard; 0 means it has not been measured yet.
        /// </summary>
        private int mllLoginHeight = 0;

        private EditText txtCompany;

        /// <summary>
        /// Parses the business id field, giving 0 when the field is empty or not a whole number
        /// ("12a" fails TryParse and leaves 0). Read it on the UI thread: there RunOnUiThread runs
        /// the lambda at once, so compId is set before it is returned.
        /// </summary>
        private long CompanyID
        {
            get
            {
                long compId = 0;
                RunOnUiThread(() =>
                {
                    if (txtCompany.Text != null)
                    {
                        long.TryParse(txtCompany.Text, out compId);
                    }
                });
                return compId;
            }
        }

        /// <summary>
        /// SetContentView must come before every FindViewById below. txtCompany is stored in a
        /// field so that CompanyID and the focus handler can reach it later.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            
            RegisterSubclass(this);
            SetContentView(Resource.Layout.activity_login);
            ThemeHelper.SetCustomFont(this.FindViewById<ViewGroup>(Resource.Id.ll_loginContainer), this);

            var theme = BookItApp.Theme;

            var clMain = FindViewById<LinearLayout>(Resource.Id.ll_loginContainer);
            clMain.SetBackgroundColor(Android.Graphics.Color.White);

            var btnLogin = FindViewById<LoadingButton>(Resource.Id.btnMain);

            btnLogin.Click += BtnLogin_Click;
            btnLogin.IsPrimary = true;
            btnLogin.Text = Labels.usr_loginBtn.ToLower();

            var iv = FindViewById<ImageView>(Resource.Id.imageView1);

            iv.SetImageDrawable(GetDrawable(Resource.Drawable.LOGGegenFIN));
            iv.SetScaleType(ImageView.ScaleType.FitCenter);

            var btnFgtPwd = FindViewById<Button>(Resource.Id.btnForgotPass);

            btnFgtPwd.Click += BtnForgetPassword_Click;

            // With a background image the container is made transparent so the window drawable
            // shows through; otherwise the container takes the theme's login color, replacing the
            // white set above.
            if (theme.HasLoginBackgroundImage)
            {
                clMain.SetBackgroundColor(Android.Graphics.Color.Transparent);

                int id = Resource.Mipmap.auth_background;

                this.Window.SetBackgroundDrawable(ContextCompat.GetDrawable(this, id));
            }
            else
                clMain.SetBackgroundColor(theme.LoginBackgroundColor);

            var llSsoButtons = FindViewById<LinearLayout>(Resource.Id.socialLogins);
            var chkRemember = FindViewById<CheckBox>(Resource.Id.chkRemember);
            var txtLogin = FindViewById<EditText>(Resource.Id.txtLogin);
            var txtPassword = FindViewById<EditText>(Resource.Id.txtPassword);
            txtCompany = FindViewById<EditText>(Resource.Id.txtCompany);

            txtLogin.SetTextColor(theme.LoginTextColor);
            txtPassword.SetTextColor(theme.LoginTextColor);
            txtCompany.SetTextColor(theme.LoginTextColor);

            txtLogin.SetHintTextColor(ThemeHelper.GetColorWithAlpha(theme.LoginTextColor, 0.4f));
            txtPassword.SetHintTextColor(ThemeHelper.GetColorWithAlpha(theme.LoginTextColor, 0.4f));
            txtCompany.SetHintTextColor(ThemeHelper.GetColorWithAlpha(theme.LoginTextColor, 0.4f));
            btnFgtPwd.SetTextColor(theme.LoginTextColor);
            chkRemember.SetTextColor(theme.LoginTextColor);

            // The rows are paired by index: states[i] uses tint[i]. The checkbox tint uses
            // LoginTextColor for the enabled rows and PrimaryColor for the checked and pressed
            // rows.
            var states = new int[][] {
                    new int[] { Android.Resource.Attribute.StateEnabled },
                    new int[] { Android.Resource.Attribute.StateEnabled },
                    new int[] { Android.Resource.Attribute.StateChecked },
                    new int[] { Android.Resource.Attribute.StatePressed } };

            var tint = new[] {(int)theme.LoginTextColor,
                            (int)theme.LoginTextColor,
                            (int)theme.PrimaryColor,
                            (int)theme.PrimaryColor };

            var myList = new Android.Content.Res.ColorStateList(states, tint);

            chkRemember.ButtonTintList = myList;

            chkRemember.Text = Labels.usr_rememberMe.ToLower();
            btnFgtPwd.Text = Labels.usr_forgotPassword.ToLower() + "?";

            txtLogin.Hint = Labels.usr_username_placeholder.ToLower();
            txtPassword.Hint = Labels.usr_password_placeholder.ToLower();
            txtCompany.Hint = Labels.common_businessId.ToLower();

            // The keyboard action key steps from login to password to company, and Done on the
            // company field closes the keyboard.
            txtLogin.ImeOptions = ImeAction.Next;
            txtPassword.ImeOptions = ImeAction.Next;
            txtCompany.ImeOptions = ImeAction.Done;

            txtCompany.Visibility = ViewStates.Visible;

            txtLogin.EditorAction += (sender, args) =>
            {
                if (args.ActionId == ImeAction.Next)
                {
                    txtPassword.RequestFocus();
                }
            };

            // Password is set to Next, so in practice Next moves focus to the company field. A
            // Done action, which some keyboards send anyway, closes the keyboard as on the company
            // field.
            txtPassword.EditorAction += (sender, args) =>
            {
                if (args.ActionId == ImeAction.Done)
                {
                    txtPassword.ClearFocus();
                    InputMethodManager inputManager = (InputMethodManager)GetSystemService(Context.InputMethodService);

                    // CurrentFocus can be null once ClearFocus leaves no focused view, and then
                    // there is no window token to pass.
                    if (CurrentFocus != null)
                    {
                        inputManager.HideSoftInputFromWindow(CurrentFocus.WindowToken, HideSoftInputFlags.None);
                    }
                }

                else if (args.ActionId == ImeAction.Next)
                {
                    txtCompany.RequestFocus();
                }
            };

            txtCompany.EditorAction += (sender, args) =>
            {
                if (args.ActionId == ImeAction.Done)
                {
                    txtCompany.ClearFocus();
                    InputMethodManager inputManager = (InputMethodManager)GetSystemService(Context.InputMethodService);

                    if (CurrentFocus != null)
                    {
                        inputManager.HideSoftInputFromWindow(CurrentFocus.WindowToken, HideSoftInputFlags.None);
                    }
                }
            };

            //load last session
            if(StaticPreferences.RemembersLastUser(this))
            {
                // Credentials are read back from LocalAuth under this package name. A stored
                // company id of 0 is shown as an empty field so that the hint appears.
                var auth = new LocalAuth(PackageName);
                txtLogin.Text = auth.UserName;
                txtPassword.Text = auth.ClearPassword;
                txtCompany.Text = auth.CompanyId != 0 ? auth.CompanyId.ToString() : "";
                chkRemember.Checked = true;
            }
            else
            {
                // The company field is not cleared in this branch, so it keeps whatever the layout
                // supplies.
                txtLogin.Text = "";
                txtPassword.Text = "";
                chkRemember.Checked = false;
            }

            // Only the login field gets this listener, but the handler looks at all three fields
            // each time it runs.
            txtLogin.FocusChange += TextFieldFocusChanged;

            var mainLayout = FindViewById<LinearLayout>(Resource.Id.ll_loginContainer);
            var vto = mainLayout.ViewTreeObserver;
            // OnGlobalLayout runs on every layout pass of the container, which is how keyboard
            // show and hide are detected under AdjustResize.
            vto.AddOnGlobalLayoutListener(this);

            // Asks for write storage first; OnRequestPermissionsResult then calls this again to
            // ask for read storage.
            PermissionChecks();

            // Starts a version check and ignores its result.
            BookItApp.CheckVersion((success) => { });
        }

        /// <summary>
        /// Hides the login button and the social login row while any of the three fields has focus,
        /// and shows them again when none has. OnGlobalLayout sets the same two views, so whichever
        /// of the two runs last decides what is visible.
        /// </summary>
        private void TextFieldFocusChanged(object sender, View.FocusChangeEventArgs e)
        {
            EditText txtLogin = FindViewById<EditText>(Resource.Id.txtLogin);
            EditText txtPassword = FindViewById<EditText>(Resource.Id.txtPassword);
            LoadingButton btnLogin = FindViewById<LoadingButton>(Resource.Id.btnMain);
            LinearLayout llSocialLogins = FindViewById<LinearLayout>(Resource.Id.socialLogins);

            if (txtLogin.HasFocus || txtPassword.HasFocus || txtCompany.HasFocus)
            {
                btnLogin.Visibility = ViewStates.Gone;
                llSocialLogins.Visibility = ViewStates.Gone;  /*Hide Login And Social Login Buttons while typiing or VKeyboard is Active*/
            }
            else
            {
                btnLogin.Visibility = ViewStates.Visible;
                llSocialLogins.Visibility = ViewStates.Visible;
            }
        }

        #region Global Layout
        
        /// <summary>
        /// The first pass records the full height. With AdjustResize the keyboard shrinks the
        /// container, so a drop of more than 300 pixels counts as the keyboard being open. For
        /// example, a baseline of 1800 and a current height of 1000 give 800, which hides the
        /// buttons; back at 1800 the difference is 0 and they are shown again.
        /// </summary>
        void ViewTreeObserver.IOnGlobalLayoutListener.OnGlobalLayout()
        {
            var mainLayout = FindViewById<LinearLayout>(Resource.Id.ll_loginContainer);

            if (mllLoginHeight == 0)
            {
                mllLoginHeight = mainLayout.Height;
            }

            int heightDiff = mllLoginHeight - mainLayout.Height;

            if (heightDiff > 300) /* VKeyboard popped up */
            {
                FindViewById<LoadingButton>(Resource.Id.btnMain).Visibility = ViewStates.Gone;
                FindViewById<LinearLayout>(Resource.Id.socialLogins).Visibility = ViewStates.Gone;  /*Hide Login And Social Login Buttons while typiing or VKeyboard is Active*/
            }
            else
            {
                FindViewById<LoadingButton>(Resource.Id.btnMain).Visibility = ViewStates.Visible;
                FindViewById<LinearLayout>(Resource.Id.socialLogins).Visibility = ViewStates.Visible;
            }
        }
        #endregion

        

        protected override void OnResume()
        {
            base.OnResume();
        }

        public override void OnBackPressed()
        {
            base.OnBackPressed();
        }
        #region Buttons

        /// <summary>
        /// Builds a dialog in code with a username field above a business id field. Submit sends a
        /// reset request on a new thread and shows the "submitted" alert when the call returns,
        /// without looking at ret.
        /// </summary>
        private void BtnForgetPassword_Click(object sender, EventArgs e)
        {
            Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(this);
            Android.App.AlertDialog myDialog = builder.Create();

            myDialog.SetTitle(Labels.usr_forgotPassword);
            myDialog.SetMessage(Messages.usr_resetPassword_emailAdminPrompt);

            LinearLayout llInput = new LinearLayout(this);
            var emailInput = new EditText(this);
            var companyInput = new EditText(this);
            
            var lpOuter = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            var lpInner = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);

            llInput.LayoutParameters = lpOuter;
            llInput.Orientation = Android.Widget.Orientation.Vertical;

            companyInput.LayoutParameters = lpInner;
            emailInput.LayoutParameters = lpInner;

            // The order of AddView sets the on-screen order: username on top, then business id.
            llInput.AddView(emailInput);
            llInput.AddView(companyInput);

            companyInput.Hint = Labels.common_businessId;
            emailInput.Hint = Labels.usr_username_placeholder;

            companyInput.InputType = InputTypes.NumberFlagDecimal;
            emailInput.InputType = InputTypes.TextVariationEmailAddress;

            myDialog.SetView(llInput);

            myDialog.SetButton(Labels.common_submit, (c, ev) =>
            {
                string email = emailInput.Text;
                // An empty or non-numeric business id is sent as 0.
                long companyId = 0;
                if (!string.IsNullOrEmpty(companyInput.Text))
                {
                    long.TryParse(companyInput.Text, out companyId);
                }

                var handler = new WebHandler();
                new Thread(async () =>
                {
                    var fpRequest = new ForgotPwdRequest();
                    fpRequest.UserName = email;
                    var ret = await handler.ForgotPassword(companyId, fpRequest);
                    RunOnUiThread(() => this.Alert(Labels.common_submitted, Messages.usr_resetPassword_sent));
                }).Start(); 
            });

            myDialog.SetButton2(Labels.common_cancelBtn, (c, ev) =>
            {
                //do nothing
            });

            myDialog.Show();
        }

        #endregion
        #region Permission

        /// <summary>
        /// Asks for at most one permission per call, write before read. Trace: the first call
        /// requests write (code 222); its result calls this again, which skips write because
        /// triedWrite is set and requests read (code 333); the next result finds both flags set and
        /// asks for nothing. The request codes are never checked.
        /// </summary>
        private void PermissionChecks()
        {
            if (!triedWrite && ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.WriteExternalStorage) != Permission.Granted)
            {
                triedWrite = true;
                RequestPermissions(new string[] { Android.Manifest.Permission.WriteExternalStorage }, 222);
            }
            else if (!triedRead && ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.ReadExternalStorage) != Permission.Granted)
            {
                triedRead = true;
                RequestPermissions(new string[] { Android.Manifest.Permission.ReadExternalStorage }, 333);
            }
        }

        /// <summary>
        /// Whatever the user answers, this moves on to the next permission in PermissionChecks.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [Android.Runtime.GeneratedEnum] Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            PermissionChecks();
        }
        #endregion
        #region Login

        /// <summary>
        /// All inputs are read on the UI thread before the work is queued, which CompanyID needs.
        /// If username or password is empty, no request is made and a toast is shown. The progress
        /// dialog is dismissed on every path.
        /// </summary>
        private void BtnLogin_Click(object sender, EventArgs e)
        {
            long companyId = CompanyID;
            string username = FindViewById<EditText>(Resource.Id.txtLogin).Text;
            string password = FindViewById<EditText>(Resource.Id.txtPassword).Text;

            var progress = StaticHelper.GetLoadingDialog(this);

            ThreadPool.QueueUserWorkItem(async (state) =>
            {
                if (!string.IsNullOrEmpty(username) && !string.IsNullOrEmpty(password))
                {
                    var c = new SharedCore.Core();
                    var handler = new WebHandler();
                    // The Firebase token is sent with the login along with the device type.
                    var firebasetoken = AccountHandler.GetFirebaseToken();

                    var loginRet = await handler.Login(companyId, username, password, firebasetoken, StaticHelper.GetDeviceType(), 1L);

                    if (loginRet != null)
                    {
                        if (loginRet.Success)
                        {
                            var auth = new LocalAuth(Android.App.Application.Context.PackageName);
                            
                            // Stored credentials are deleted before SetupOnLoginSuccess runs with
                            // the state of the remember checkbox.
                            auth.DeleteCredentials();

                            await StaticPreferences.SetupOnLoginSuccess(this, companyId, username, password, 1, new APPUser(loginRet), FindViewById<CheckBox>(Resource.Id.chkRemember).Checked);

                            RunOnUiThread (() => 
                            {
                                Intent newAct = new Intent(this, typeof(HomeActivity));
                                // ClearTask with NewTask starts HomeActivity in a fresh task, so
                                // pressing back there does not return to the login screen.
                                newAct.SetFlags (ActivityFlags.ClearTask | ActivityFlags.NewTask);
                                StartActivity (newAct);
                            });
                        }
                        else if(loginRet.Status == TelleLio.Models.Enums.ReturnCodes.NotActivated.ToString())
                        {
                            RunOnUiThread(() => 
                            {
                                PromptActivation();
                            });
                        }
                        else
                        {
                            RunOnUiThread (() => 
                            {
                                this.Alert (Labels.usr_login_failed, loginRet.Message, () => { });
                            });
                        }
                    }
                    else
                    {
                        RunOnUiThread (() => 
                        {
                            this.Alert (Labels.common_itsUsNotYou, Messages.common_connectionError_login, () => { });
                        });
                    }

                    RunOnUiThread (() => 
                    {
                        progress.Dismiss();
                    });
                }
                else
                {
                    RunOnUiThread (() =>
                    {
                        progress.Dismiss();
                        Toast.MakeText (this, "Missing Username or Password", ToastLength.Short).Show ();
                    });
                }
            });
        }

        /// <summary>
        /// Company, username and password are captured when the dialog opens and reused for both
        /// activate and resend. A code that is not a number is sent as 0. When activation succeeds,
        /// BtnLogin_Click runs again with null arguments and reads the fields afresh.
        /// </summary>
        void PromptActivation()
        {
            long companyId = CompanyID;
            string username = FindViewById<EditText>(Resource.Id.txtLogin).Text;
            string password = FindViewById<EditText>(Resource.Id.txtPassword).Text;

            Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(this);
            Android.App.AlertDialog myDialog = builder.Create();

            myDialog.SetTitle(Labels.usr_activateAccount);
            myDialog.SetMessage(Messages.usr_activate_enterCodePrompt);

            var input = new EditText(this);
            var lp = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent,
                ViewGroup.LayoutParams.MatchParent);

            input.LayoutParameters = lp;

            myDialog.SetButton(Labels.usr_activate, (c, ev) =>
            {
                string token = input.Text;
                var handler = new WebHandler();

                long tk = 0;
                long.TryParse(token, out tk);

                var progress = StaticHelper.GetLoadingDialog(this);

                ThreadPool.QueueUserWorkItem(async (state) =>
                    {
                        var ret = await handler.Activate (companyId, username, password, tk);

                        RunOnUiThread(() =>
                        {
                            progress.Dismiss();
                            if (ret != null)
                            {
                                if (ret.Success)
                                {
                                    BtnLogin_Click(null, null);
                                }
                                else
                                    this.Alert(Labels.common_requestFailed, ret.Message);
                            }
                            else
                                this.Alert(Labels.common_connectionError, Messages.common_pleaseTryAgainLater);
                        });
                    });
            });
            // Resend is fire-and-forget: its result is not read and no message is shown.
            myDialog.SetButton2(Labels.usr_activate_resendCode, (c, ev) =>
            {
                var handler = new WebHandler();
                new Thread(async () =>
                {
                    await handler.ResendActivation(companyId, username, password);
                }).Start();
            });
            myDialog.SetButton3(Labels.common_cancelBtn, (c, ev) =>
            {
                // do nothing
            });

            // The code field is set as the dialog body before Show.
            myDialog.SetView(input);

            myDialog.Show();
        }
        #endregion

    }
}
