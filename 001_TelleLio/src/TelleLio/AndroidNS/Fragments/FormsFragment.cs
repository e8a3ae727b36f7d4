/*
 * Shows the client's forms and rebuilds the list each time the fragment resumes. OnResume runs
 * DownloadForms off the UI thread. DownloadForms fetches the server forms, downloads the user's
 * settings and then reads this user's own forms from APPFormService. Back on the UI thread it sets
 * a new FormsAdapter with both lists, or shows an error toast.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using BookItCore;
using SharedCore.DataServices.Implementation;
using SharedCore.Domain;
using SharedCore.Helpers;
using SharedCore.WebServices;
using Fragment = Android.Support.V4.App.Fragment;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace TelleLio.AndroidNS.fragments
{
    /// <summary>
    /// The forms the business sent the client, from the server on every resume (a form filled in
    /// meanwhile moves to its new group), and the app's own forms that come with the client's profile,
    /// grouped by state by FormsAdapter.
    /// </summary>
    public class FormsFragment : Fragment
    {
        Activity mActivity;
        ListView mListView;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            mActivity = Activity;
            var view = inflater.Inflate(Resource.Layout.fragment_list, container, false);

            view.FindViewById<Toolbar>(Resource.Id.toolbar).Visibility = ViewStates.Visible;
            var tvTitle = view.FindViewById<ThemeTextView>(Resource.Id.txtTitle);
            tvTitle.Type = LabelType.Subtitle;
            tvTitle.Text = AppLocalization.Labels.form_forms;
            view.FindViewById<ImageView>(Resource.Id.btnBack).Click += delegate { mActivity.OnBackPressed(); };

            mListView = view.FindViewById<ListView>(Resource.Id.lvItems);
            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Task.Run keeps the network and data work off the UI thread. The result is posted
            // back through RunOnUiThread.
            Task.Run(DownloadForms);
        }

        async Task DownloadForms()
        {
            var ret = await new WebHandler().GetCustomerForms(BookItApp.Auth, BookItApp.Auth.UserId);
            // The three awaits run one after another, so the user's own forms are read only after
            // the settings download has finished.
            await DataHelper.DownloadUserSettings(BookItApp.Auth);
            var ownForms = await (await APPFormService.NewService()).Get(x => x.UserId == BookItApp.Auth.UserId, x => x.FormName, true);
            mActivity.RunOnUiThread(() =>
            {
                // When the server request fails, only the toast is shown. The previous adapter
                // stays in place, and the own forms just read are not displayed.
                if (ret == null || !ret.Success)
                {
                    mActivity.ToastMessage(ret?.Message ?? AppLocalization.Labels.common_connectionError, ToastMessageStatus.Error);
                    return;
                }

                // A null item list from a successful reply counts as no server forms. Each item is
                // wrapped in APPFormExt for the adapter.
                var forms = (ret.Items ?? new List<TelleLio.Models.Models.BIFormExt>()).Select(x => new APPFormExt(x)).ToList();
                mListView.Adapter = new FormsAdapter(mActivity, forms, "", ownForms);
                mListView.HideEmptyMessage();
                // The empty message appears only when both the server list and the own list are
                // empty.
                if (forms.Count == 0 && ownForms.Count == 0)
                {
                    mListView.ShowEmptyMessage(AppLocalization.Messages.user_forms_noFormsYet);
                }
            });
        }
    }
}
