/*
 * Turns an integer page code into a navigation step for the home activity. ChangePage takes a
 * FragmentTransaction from the caller, stages a Replace of a new fragment into frame_layout or
 * frame_layout2, and for most codes adds a named back-stack entry. It then returns the same
 * transaction without committing it, so the caller must commit it. Payment methods and the three
 * company links act at once instead: the first starts another activity and the others open a link,
 * and none of these touch the transaction. Codes with no case leave the transaction unchanged.
 */
using System;
using Android.OS;
using Android.Support.V4.App;
using Android.Content;

namespace TelleLio.AndroidNS.Helpers
{
    public class NavigationHelper
    {
        #region Full-fledged page numbers
        /// <summary>
        /// Pages 1 to 21 each have a case in ChangePage. The admin codes at 100 and 150 to 152 have
        /// no case, so passing them returns the transaction unchanged.
        /// </summary>
        public const int PAGE_HOME = 1;
        public const int PAGE_PHOTOS = 2;
        public const int PAGE_VIDEOS = 3;
        public const int PAGE_BLOG = 4;
        public const int PAGE_BLOG_INFO = 5;
        public const int PAGE_PROMOS = 6;
        public const int PAGE_APPOINTMENTS = 7;
        public const int PAGE_SERVICES = 8;
        public const int PAGE_PACKAGES = 9;
        public const int PAGE_SERVICE_DETAIL = 10;
        public const int PAGE_FEEDBACK = 11;
        public const int PAGE_PROFILE_EDIT = 12;
        public const int PAGE_PAYMENT_METHODS = 13;
        public const int PAGE_MY_PACKAGES = 14;
        public const int PAGE_ACTIVITY_HISTORY = 15;
        public const int PAGE_LOCATION_SELECTION_PROFILE = 16;
        public const int PAGE_CHANGE_PASSWORD = 17;
        public const int PAGE_FORMS = 18;
        public const int PAGE_PREFERENCES = 19;
        public const int PAGE_APPOINTMENT_HISTORY = 20;
        public const int PAGE_ACCOUNT_SUBMENU = 21;

        public const int PAGE_ADMIN_HOME = 100;
        public const int PAGE_ADMIN_UPLOAD = 150;
        public const int PAGE_ADMIN_POST = 151;
        public const int PAGE_ADMIN_POST_HISTORY = 152;
        #endregion


        #region Specialty pages
        /// <summary>
        /// ChangePage has no case for the logout codes, so it stages nothing for them and returns
        /// the transaction as it was passed in.
        /// </summary>
        public const int PAGE_LOGOUT = 9000;
        public const int PAGE_LOGOUT_ALL = 9001;
        #endregion
        #region Temporary test pages
        /// <summary>
        /// These test codes also have no case in ChangePage. They sit in the 1000 range, away from
        /// the page and link codes.
        /// </summary>
        public const int TEMP_TEST_PUSH = 1000;
        public const int TEMP_TEST_INBOX = 1001;
        public const int TEMP_TEXT_LOG = 1002;
        #endregion

        /// <summary>
        /// Link codes open an external address through StaticHelper.GoToLink rather than showing a
        /// fragment. The 2000 range keeps them apart from every page code.
        /// </summary>
        public const int LINK_COMPANY_INSTAGRAM = 2001;
        public const int LINK_COMPANY_FACEBOOK = 2002;
        public const int LINK_COMPANY_TIKTOK = 2003;

        /// <summary>
        /// The bundle becomes the Arguments of the new fragment in most cases, but PAGE_HOME and
        /// PAGE_APPOINTMENTS ignore it. The result is fragTx itself, so calls can be chained. For
        /// example, ChangePage(PAGE_PHOTOS, b, tx, act) returns tx with a Replace and a "photos"
        /// back-stack entry staged, and it only takes effect once the caller commits tx.
        /// </summary>
        public static FragmentTransaction ChangePage(int page, Bundle bundle, FragmentTransaction fragTx, HomeActivity homeActivity)
        {
            switch (page)
            {
                case PAGE_HOME:
                    // Clears the whole back stack before home is shown, so Back from home cannot
                    // return to earlier pages. This pop runs immediately, ahead of the staged
                    // Replace, and it uses homeActivity.SupportFragmentManager rather than fragTx.
                    homeActivity.SupportFragmentManager.PopBackStackImmediate(null, Android.Support.V4.App.FragmentManager.PopBackStackInclusive);
                    // Home is not added to the back stack, so after the pop above it becomes the
                    // bottom screen, and Back from home leaves the back stack empty.
                    AndroidNS.fragments.HomeFragment homeFrag = new AndroidNS.fragments.HomeFragment();
                    fragTx.Replace(Resource.Id.frame_layout, homeFrag);
                    break;
                case PAGE_PHOTOS:
                    AndroidNS.fragments.PhotosFragment photos = new AndroidNS.fragments.PhotosFragment();
                    // Arguments are set before the fragment is handed to the transaction. Android
                    // only accepts this before the fragment is added.
                    photos.Arguments = bundle;
                    fragTx.Replace(Resource.Id.frame_layout, photos);
                    // The named entry lets Back undo this Replace and bring the previous fragment
                    // back. The name also allows a later pop by name.
                    fragTx.AddToBackStack("photos");
                    break;
                case PAGE_VIDEOS:
                    AndroidNS.fragments.VideosFragment videos = new AndroidNS.fragments.VideosFragment();
                    videos.Arguments = bundle;
                    fragTx.Replace(Resource.Id.frame_layout, videos);
                    fragTx.AddToBackStack("videos");
                    break;
                case PAGE_BLOG:
                    AndroidNS.fragments.BlogFragment blogs = new AndroidNS.fragments.BlogFragment();
                    blogs.Arguments = bundle;
                    fragTx.Replace(Resource.Id.frame_layout, blogs);
                    fragTx.AddToBackStack("blogs");
                    break;
                case PAGE_BLOG_INFO:
                    AndroidNS.fragments.BlogInfoFragment blogInfo = new AndroidNS.fragments.BlogInfoFragment();
                    blogInfo.Arguments = bundle;
                    fragTx.Replace(Resource.Id.frame_layout, blogInfo);
                    fragTx.AddToBackStack("blogInfo");
                    break;
                case PAGE_PROMOS:
                    AndroidNS.fragments.PromosFragment promos = new AndroidNS.fragments.PromosFragment();
                    promos.Arguments = bundle;
                    fragTx.Replace(Resource.Id.frame_layout, promos);
                    fragTx.AddToBackStack("promos");
                    break;
                case PAGE_PAYMENT_METHODS:
                    // Starts a separate activity right away, even if the caller never commits
                    // fragTx. The bundle is not forwarded to that activity.
                    Intent gotoPaymentMethodActivity = new Intent(homeActivity, typeof(AndroidNS.PaymentMethodsActivity));
                    homeActivity.StartActivity(gotoPaymentMethodActivity);
                    break;
                case PAGE_PROFILE_EDIT:
                    AndroidNS.fragments.ProfileFragment profile = new AndroidNS.fragments.ProfileFragment();
                    profile.Arguments = bundle;
                    fragTx.Replace(Resource.Id.frame_layout, profile);
                    fragTx.AddToBackStack("profileedit");
                    break;
                case PAGE_LOCATION_SELECTION_PROFILE:
                    AndroidNS.fragments.LocationSelectionFragment locationSelectionFrag = new AndroidNS.fragments.LocationSelectionFragment();
                    locationSelectionFrag.Arguments = bundle;
                    fragTx.Replace(Resource.Id.frame_layout, locationSelectionFrag);
                    fragTx.AddToBackStack("locationselect");
                    break;
                case PAGE_MY_PACKAGES:
                    AndroidNS.fragments.MyPackagesFragment mypackages = new AndroidNS.fragments.MyPackagesFragment();
                    mypackages.Arguments = bundle;
                    fragTx.Replace(Resource.Id.frame_layout, mypackages);
                    fragTx.AddToBackStack("mypackages");
                    break;
                case PAGE_ACTIVITY_HISTORY:
                    AndroidNS.fragments.ActivityHistoryFragment history = new AndroidNS.fragments.ActivityHistoryFragment();
                    history.Arguments = bundle;
                    fragTx.Replace(Resource.Id.frame_layout, history);
                    fragTx.AddToBackStack("history");
                    break;
                case PAGE_APPOINTMENT_HISTORY:
                    AndroidNS.fragments.AppointmentHistoryFragment apptHistory = new AndroidNS.fragments.AppointmentHistoryFragment();
                    apptHistory.Arguments = bundle;
                    fragTx.Replace(Resource.Id.frame_layout, apptHistory);
                    fragTx.AddToBackStack("apptHistory");
                    break;
                case PAGE_FEEDBACK:
                    AndroidNS.fragments.FeedbackFragment feedback = new AndroidNS.fragments.FeedbackFragment();
                    feedback.Arguments = bundle;
                    fragTx.Replace(Resource.Id.frame_layout, feedback);
                    fragTx.AddToBackStack("feedback");
                    break;
                case PAGE_APPOINTMENTS:
                    // No Arguments are set here, so any bundle passed for PAGE_APPOINTMENTS is
                    // dropped.
                    AndroidNS.fragments.AppointmentFragment appointment = new AndroidNS.fragments.AppointmentFragment();
                    fragTx.Replace(Resource.Id.frame_layout, appointment);
                    fragTx.AddToBackStack("appointments");
                    break;
                case PAGE_SERVICES:
                    AndroidNS.fragments.ServicesFragment services = new AndroidNS.fragments.ServicesFragment();
                    services.Arguments = bundle;
                    // Services, packages and service detail replace content in frame_layout2, a
                    // different container from the other pages. Their back-stack entries still
                    // undo the replace in that container when the user presses Back.
                    fragTx.Replace(Resource.Id.frame_layout2, services);
                    fragTx.AddToBackStack("services");
                    break;
                case PAGE_PACKAGES:
                    AndroidNS.fragments.PackagesFragment packages = new AndroidNS.fragments.PackagesFragment();
                    packages.Arguments = bundle;
                    fragTx.Replace(Resource.Id.frame_layout2, packages);
                    fragTx.AddToBackStack("packages");
                    break;
                case PAGE_SERVICE_DETAIL:
                    AndroidNS.fragments.ServiceDetailFragment serviceDetail = new AndroidNS.fragments.ServiceDetailFragment();
                    serviceDetail.Arguments = bundle;
                    fragTx.Replace(Resource.Id.frame_layout2, serviceDetail);
                    fragTx.AddToBackStack("serviceDetail");
                    break;
                case PAGE_CHANGE_PASSWORD:
                    AndroidNS.fragments.ChangePasswordFragment changePasswordFrag = new AndroidNS.fragments.ChangePasswordFragment();
                    changePasswordFrag.Arguments = bundle;
                    fragTx.Replace(Resource.Id.frame_layout, changePasswordFrag);
                    fragTx.AddToBackStack("changePassword");
                    break;
                case PAGE_FORMS:
                    AndroidNS.fragments.FormsFragment formsFrag = new AndroidNS.fragments.FormsFragment();
                    formsFrag.Arguments = bundle;
                    fragTx.Replace(Resource.Id.frame_layout, formsFrag);
                    fragTx.AddToBackStack("forms");
                    break;
                case PAGE_PREFERENCES:
                    AndroidNS.fragments.PreferencesFragment preferencesFrag = new AndroidNS.fragments.PreferencesFragment();
                    preferencesFrag.Arguments = bundle;
                    fragTx.Replace(Resource.Id.frame_layout, preferencesFrag);
                    fragTx.AddToBackStack("preferences");
                    break;
                case PAGE_ACCOUNT_SUBMENU:
                    AndroidNS.fragments.AccountSubmenuFragment acctSubmenuFrag = new AndroidNS.fragments.AccountSubmenuFragment();
                    acctSubmenuFrag.Arguments = bundle;
                    fragTx.Replace(Resource.Id.frame_layout, acctSubmenuFrag);
                    fragTx.AddToBackStack("acctSubmenu");
                    break;
                case LINK_COMPANY_INSTAGRAM:
                    // These link cases read BookItApp.CurrentCompany, so it must be set before
                    // they run. The link opens immediately, and fragTx is returned with nothing
                    // staged.
                    Helpers.StaticHelper.GoToLink(homeActivity, BookItApp.CurrentCompany.InstagramLink);
                    break;
                case LINK_COMPANY_FACEBOOK:
                    Helpers.StaticHelper.GoToLink(homeActivity, BookItApp.CurrentCompany.FacebookPageLink);
                    break;
                case LINK_COMPANY_TIKTOK:
                    Helpers.StaticHelper.GoToLink(homeActivity, BookItApp.CurrentCompany.TikTokProfileLink);
                    break;
            }

            // This is the same instance the caller passed in, with nothing committed. Callers that
            // skip Commit get no fragment change at all.
            return fragTx;
        }
    }
}
