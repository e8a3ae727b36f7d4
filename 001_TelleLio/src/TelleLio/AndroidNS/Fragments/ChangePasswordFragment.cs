/*
 * Lets the signed-in user replace their password. The submit handler first checks the new password
 * against its confirmation. It then sends the old and new passwords on a thread-pool thread and
 * handles the reply back on the UI thread. On success the stored credentials take the new password
 * and the fragment pops itself off the back stack. On failure an alert shows the server's message
 * or a connection error.
 */
using System.Threading;
using Android.OS;
using Android.Views;
using Android.Widget;
using BookItCore.AppLocalization;
using SharedCore.WebServices;

namespace TelleLio.AndroidNS.fragments
{
    /// <summary>
    /// Change the password: the new one must pass the password rule and match its confirmation;
    /// the server checks the old one. The saved credentials then take the new password.
    /// </summary>
    public class ChangePasswordFragment : Android.Support.V4.App.Fragment
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_change_password, container, false);
            var title = view.FindViewById<ThemeTextView>(Resource.Id.txtTitle);
            title.Type = LabelType.Subtitle;
            title.Text = Labels.usr_password;
            view.FindViewById<ImageView>(Resource.Id.btnBack).Click += delegate { Activity.OnBackPressed(); };

            var etOld = view.FindViewById<EditText>(Resource.Id.etOldPassword);
            var etNew = view.FindViewById<EditText>(Resource.Id.etNewPassword);
            var etConfirm = view.FindViewById<EditText>(Resource.Id.etConfirmPassword);
            etOld.Hint = Labels.usr_password;
            etNew.Hint = Labels.widget_passwordRule;
            etConfirm.Hint = Labels.usr_confirmPassword;

            var btnSave = view.FindViewById<LoadingButton>(Resource.Id.btnSave);
            btnSave.IsPrimary = true;
            btnSave.Text = Labels.common_submitBtn;
            btnSave.Click += delegate
            {
                // The activity is captured now because the callback runs later, when the
                // fragment's Activity property may no longer be set.
                var activity = Activity;
                var valid = SharedCore.Helpers.PasswordHelper.ValidatePassword(etNew.Text, etConfirm.Text);
                if (!valid.Success)
                {
                    activity.Alert(Labels.common_error, valid.Message);
                    return;
                }
                // The texts are read here on the UI thread, so the background work never touches
                // the views.
                string oldPw = etOld.Text, newPw = etNew.Text;
                btnSave.ShowLoading();
                ThreadPool.QueueUserWorkItem(async state =>
                {
                    var ret = await new WebHandler().ChangePassword(BookItApp.Auth, "", oldPw, newPw);
                    activity.RunOnUiThread(() =>
                    {
                        btnSave.HideLoading();
                        if (ret != null && ret.Success)
                        {
                            // The saved credentials are rewritten only after the server accepts
                            // the change, keeping the same company and user name.
                            BookItApp.Auth.UpdatePassword(BookItApp.Auth.CompanyId, BookItApp.Auth.UserName, newPw);
                            activity.ToastMessage(Labels.common_submitted, ToastMessageStatus.Success);
                            FragmentManager.PopBackStack();
                        }
                        else
                        {
                            // A null reply shows the generic connection error message instead of a
                            // server message.
                            activity.Alert(Labels.common_requestFailed, ret?.Message ?? BookItCore.AppLocalization.Messages.common_connectionError_message);
                        }
                    });
                });
            };
            return view;
        }
    }
}
