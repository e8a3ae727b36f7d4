/*
 * Builds the preferences screen: a titled header whose back arrow acts as the system back press,
 * and four text rows (home location, payment methods, password, feedback), each set up by Row to
 * switch the host to its page.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using TelleLio.AndroidNS.Helpers;
using BookItCore.AppLocalization;

namespace TelleLio.AndroidNS.fragments
{
    /// <summary>
    /// The account's settings: home location, payment methods, password, feedback; each opens its
    /// page in HomeActivity.
    /// </summary>
    public class PreferencesFragment : Android.Support.V4.App.Fragment
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_preferences, container, false);
            var title = view.FindViewById<ThemeTextView>(Resource.Id.txtTitle);
            title.Type = LabelType.Subtitle;
            title.Text = Labels.menu_preferences;
            view.FindViewById<ImageView>(Resource.Id.btnBack).Click += delegate { Activity.OnBackPressed(); };

            Row(view, Resource.Id.tvPrefHomeLocation, Labels.common_location, NavigationHelper.PAGE_LOCATION_SELECTION_PROFILE);
            Row(view, Resource.Id.tvPrefPaymentMethods, Labels.menu_payments, NavigationHelper.PAGE_PAYMENT_METHODS);
            Row(view, Resource.Id.tvPrefChangePassword, Labels.usr_password, NavigationHelper.PAGE_CHANGE_PASSWORD);
            Row(view, Resource.Id.tvPrefFeedback, Labels.appt_leaveFeedback, NavigationHelper.PAGE_FEEDBACK);
            return view;
        }

        /// <summary>
        /// Shared setup for one row: text style, label and tap handler.
        /// </summary>
        void Row(View view, int id, string text, int page)
        {
            var row = view.FindViewById<ThemeTextView>(id);
            row.Type = LabelType.Text;
            row.Text = text;
            // Assumes the fragment lives in HomeActivity, since the cast throws in any other host;
            // each page opens with a null bundle.
            row.Click += delegate { ((HomeActivity)Activity).SetCurrentPage(page, null); };
        }
    }
}
