/*
 * Hosts the appointments timeline as a child fragment in a shared tab frame.
 */
using Android.OS;
using Android.Views;

namespace TelleLio.AndroidAdmin.Fragments
{
    /// <summary>
    /// Appointments tab: the activity timeline of the appointments and consultations.
    /// </summary>
    public class RootAppointmentsFragment : Android.Support.V4.App.Fragment
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.root_tab_fragment, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // Only a fresh start adds ActivityHistoryFragment; after a restore the child fragment
            // manager brings back its own child, and replacing it would discard that state.
            if (savedInstanceState == null)
            {
                ChildFragmentManager.BeginTransaction().Replace(Resource.Id.root_tab_frame, new ActivityHistoryFragment()).Commit();
            }
        }
    }
}
