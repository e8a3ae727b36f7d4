/*
 * Shows the signed-in customer's profile in four editable fields and sends edits back.
 * OnCreateView finds the fields and the Save button. OnViewCreated then loads the profile on a
 * pool thread and fills the fields on the UI thread, also keeping the country code, which has no
 * field of its own. Save builds an update request from the fields and that kept code and shows the
 * button's spinner. On success it copies the server's answer into BookItApp.CurrentUser and the
 * local user store.
 */
using System.Linq;
using System.Threading;
using Android.OS;
using Android.Views;
using Android.Widget;
using TelleLio.AndroidNS.Helpers;
using TelleLio.Models.RequestModels.Impl;
using BookItCore.AppLocalization;
using SharedCore.WebServices;
using SharedCore.DataServices.Implementation;

namespace TelleLio.AndroidNS.fragments
{
    /// <summary>
    /// The signed-in customer's profile (names, e-mail, phone) from the server; Save sends the
    /// edited fields.
    /// </summary>
    public class ProfileFragment : Android.Support.V4.App.Fragment
    {
        EditText etFirstName, etLastName, etEmail, etPhone;
        LoadingButton btnSave;
        /// <summary>
        /// Country code from the loaded profile, sent back unchanged on Save; it stays null if the
        /// load failed or hasn't finished.
        /// </summary>
        string mCountryCode;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_profile, container, false);
            var title = view.FindViewById<ThemeTextView>(Resource.Id.txtTitle);
            title.Type = LabelType.Subtitle;
            title.Text = Labels.menu_account;
            view.FindViewById<ImageView>(Resource.Id.btnBack).Click += delegate { Activity.OnBackPressed(); };

            etFirstName = view.FindViewById<EditText>(Resource.Id.etFirstName);
            etLastName = view.FindViewById<EditText>(Resource.Id.etLastName);
            etEmail = view.FindViewById<EditText>(Resource.Id.etEmail);
            etPhone = view.FindViewById<EditText>(Resource.Id.etPhone);
            etFirstName.Hint = Labels.usr_firstName;
            etLastName.Hint = Labels.usr_lastName;
            etEmail.Hint = Labels.usr_email;
            etPhone.Hint = Labels.usr_phoneNumber;

            btnSave = view.FindViewById<LoadingButton>(Resource.Id.btnSave);
            btnSave.IsPrimary = true;
            btnSave.Text = Labels.common_submitBtn;
            btnSave.Click += delegate { Save(); };
            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // Read once here on the UI thread, so the callback uses this activity instead of
            // reading the property later from another thread.
            var activity = Activity;
            ThreadPool.QueueUserWorkItem(async state =>
            {
                var ret = await new WebHandler().GetMyProfile(BookItApp.Auth);
                activity.RunOnUiThread(() =>
                {
                    // A missing or unsuccessful answer, or one with no users, ends in an alert
                    // with the server's message when there is one, and the fields stay empty.
                    if (ret == null || !ret.Success || ret.Users == null || ret.Users.Count == 0)
                    {
                        activity.Alert(Labels.common_connectionError, ret?.Message ?? BookItCore.AppLocalization.Messages.common_connectionError_message);
                        return;
                    }
                    var user = ret.Users.First();
                    etFirstName.Text = user.FirstName;
                    etLastName.Text = user.LastName;
                    etEmail.Text = user.Email;
                    etPhone.Text = user.PhoneNumber;
                    mCountryCode = user.CountryCode;
                });
            });
        }

        void Save()
        {
            var activity = Activity;
            // Built on the UI thread from the current field texts before the work moves off it.
            var request = new UpdateProfileRequest
            {
                FirstName = etFirstName.Text,
                LastName = etLastName.Text,
                Email = etEmail.Text,
                Phone = etPhone.Text,
                CountryCode = mCountryCode
            };
            btnSave.ShowLoading();
            ThreadPool.QueueUserWorkItem(async state =>
            {
                var ret = await new WebHandler().UpdateMyProfile(BookItApp.Auth, request);
                activity.RunOnUiThread(() =>
                {
                    // The spinner is hidden for both outcomes, before the result is checked.
                    btnSave.HideLoading();
                    if (ret != null && ret.Success)
                    {
                        var user = ret.Users.First();
                        // Only these four fields are copied into the in-memory user, using the
                        // server's values rather than what was typed.
                        BookItApp.CurrentUser.FirstName = user.FirstName;
                        BookItApp.CurrentUser.LastName = user.LastName;
                        BookItApp.CurrentUser.EmailAddress = user.Email;
                        BookItApp.CurrentUser.PhoneNumber = user.PhoneNumber;
                        var saved = BookItApp.CurrentUser;
                        // Saving to the local store runs as a separate work item; the toast
                        // doesn't wait for it, and its result isn't checked.
                        ThreadPool.QueueUserWorkItem(async s => await (await APPUserService.NewService()).InsertOrUpdateUserData(saved));
                        activity.ToastMessage(Labels.usr_profile_updateSuccess, ToastMessageStatus.Success);
                    }
                    else
                        activity.Alert(Labels.common_requestFailed, ret?.Message ?? BookItCore.AppLocalization.Messages.common_connectionError_message);
                });
            });
        }
    }
}
