using Android.OS;
using Android.Views;
using TelleLio.AndroidAdmin.Helpers;

namespace TelleLio.AndroidAdmin.Fragments
{
    /// <summary>
    /// Home tab: holds the content frame into which NavigationHelper puts the schedule, and the
    /// settings and activity pages opened from the drawer.
    /// </summary>
    public class RootFragment : Android.Support.V4.App.Fragment
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.root_fragment, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // The pages of this frame go through the activity's fragment manager, as the drawer's do.
            if (savedInstanceState == null)
            {
                NavigationHelper.ChangePage(NavigationHelper.PAGE_HOME, null, Activity.SupportFragmentManager.BeginTransaction(), Activity).Commit();
            }
        }
    }
}
