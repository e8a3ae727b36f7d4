/*
 * Both OpenActivity overloads put "title" and "message" extras, and the rating overload also
 * builds one "detail" string from its other arguments. OnCreate reads these extras back into three
 * themed text views and hides the detail view when no detail was put. The done button only
 * finishes the activity and sets no result, so the screen is a dead end for the caller.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using BookItCore;
using SharedCore.Helpers;
using TelleLio.AndroidNS.backend;

namespace TelleLio.AndroidNS
{
    /// <summary>
    /// The "done" screen after booking, a consultation request or a rating: a title, a message
    /// and, after a rating, the stars, comment and tip given.
    /// </summary>
    [Activity(Label = "Result", Theme = "@style/MyAppTheme", MainLauncher = false)]
    public class ResultActivity : BaseActivity
    {
        public static void OpenActivity(Activity pActivity, string pTitle, string pMessage)
        {
            var intent = new Intent(pActivity, typeof(ResultActivity));
            intent.PutExtra("title", pTitle);
            intent.PutExtra("message", pMessage);
            pActivity.StartActivity(intent);
        }

        /// <summary>
        /// pRating must be zero or more, because new string throws ArgumentOutOfRangeException for
        /// a negative count. For example, a rating of 3 and a staff name give three stars, then " -
        /// " and the name.
        /// </summary>
        public static void OpenActivity(Activity pActivity, string pTitle, string pMessage, int pRating, string pComment, string pStaffName, decimal pTip)
        {
            var intent = new Intent(pActivity, typeof(ResultActivity));
            intent.PutExtra("title", pTitle);
            intent.PutExtra("message", pMessage);
            // The rating line: stars, the staff member, the comment and the tip when one was given.
            var detail = new string('\u2605', pRating) + (string.IsNullOrEmpty(pStaffName) ? "" : " - " + pStaffName);
            // A comment made only of whitespace is dropped here, while the staff name above is
            // skipped only when it is null or empty.
            if (!string.IsNullOrWhiteSpace(pComment))
            {
                detail += "\n\"" + pComment + "\"";
            }
            // A tip of zero or less adds no line. A positive tip adds a last line with the amount
            // formatted by StringFormatHelper.GetCurrency.
            if (pTip > 0)
            {
                detail += "\n" + StringFormatHelper.GetCurrency(pTip);
            }
            intent.PutExtra("detail", detail);
            pActivity.StartActivity(intent);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            RegisterSubclass(this);
            SetContentView(Resource.Layout.activity_result);

            var tvTitle = FindViewById<ThemeTextView>(Resource.Id.tvResultTitle);
            tvTitle.Type = LabelType.Title;
            tvTitle.Text = Intent.GetStringExtra("title");
            FindViewById<ThemeTextView>(Resource.Id.tvResultMessage).Text = Intent.GetStringExtra("message");
            var tvDetail = FindViewById<ThemeTextView>(Resource.Id.tvResultDetail);
            // The first overload puts no "detail" extra, so this is null in that case and the
            // detail view is hidden.
            var detail = Intent.GetStringExtra("detail");
            tvDetail.Text = detail;
            tvDetail.Visibility = string.IsNullOrEmpty(detail) ? ViewStates.Gone : ViewStates.Visible;

            var btnDone = FindViewById<LoadingButton>(Resource.Id.btnResultDone);
            btnDone.Text = AppLocalization.Labels.common_doneBtn;
            btnDone.IsPrimary = true;
            btnDone.Click += (s, e) => Finish();
        }
    }
}
