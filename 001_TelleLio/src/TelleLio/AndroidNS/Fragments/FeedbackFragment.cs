/*
 * Sends a free-text message from the user through SubmitFeedback. The click handler checks the
 * text, puts the button into its loading state and sends the request on a thread-pool thread. The
 * reply is handled on the UI thread: success clears the field and thanks the user, and failure
 * shows an alert.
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
    /// Send feedback to the business (SubmitFeedback); an empty text is not sent.
    /// </summary>
    public class FeedbackFragment : Android.Support.V4.App.Fragment
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_feedback, container, false);
            var title = view.FindViewById<ThemeTextView>(Resource.Id.txtTitle);
            title.Type = LabelType.Subtitle;
            title.Text = Labels.appt_leaveFeedback;
            view.FindViewById<ImageView>(Resource.Id.btnBack).Click += delegate { Activity.OnBackPressed(); };

            var etFeedback = view.FindViewById<EditText>(Resource.Id.etFeedback);
            etFeedback.Hint = Labels.common_additionalComments;
            var btnSave = view.FindViewById<LoadingButton>(Resource.Id.btnSave);
            btnSave.IsPrimary = true;
            btnSave.Text = Labels.common_submitBtn;
            btnSave.Click += delegate
            {
                // The activity is captured before the background work, because that work finishes
                // after the click and must still reach the UI thread.
                var activity = Activity;
                var text = etFeedback.Text;
                // Blank or whitespace-only text returns before the loading state starts, so
                // nothing is sent and the button stays usable.
                if (string.IsNullOrWhiteSpace(text)) return;
                btnSave.ShowLoading();
                ThreadPool.QueueUserWorkItem(async state =>
                {
                    var ret = await new WebHandler().SubmitFeedback(BookItApp.Auth, text);
                    activity.RunOnUiThread(() =>
                    {
                        btnSave.HideLoading();
                        if (ret != null && ret.Success)
                        {
                            // The field is cleared only on success, so a message that failed can
                            // be sent again without retyping it.
                            etFeedback.Text = "";
                            activity.ToastMessage(Labels.common_thankYou, ToastMessageStatus.Success);
                        }
                        else
                        {
                            activity.Alert(Labels.common_requestFailed, ret?.Message ?? BookItCore.AppLocalization.Messages.common_connectionError_message);
                        }
                    });
                });
            };
            return view;
        }
    }
}
