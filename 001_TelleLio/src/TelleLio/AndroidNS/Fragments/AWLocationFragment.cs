/*
 * Wizard step that fills AWRequestItem.StoreLocation. A tap on a location, listed by name, sets
 * the store, clears any mobile choice and advances. ShouldShowPage shows the page only when there
 * is more than one location to choose from. When there is exactly one, GetNextData fills it in
 * without the page. GetPrereqData rebuilds the list on the UI thread from the controller's current
 * service.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.OS;
using Android.Views;
using Android.Widget;
using BookItCore;
using TelleLio.AndroidNS.Adapters;
using TelleLio.Models.Models;

namespace TelleLio.AndroidNS.fragments
{
    /// <summary>
    /// Wizard page where the user picks the store the service is booked at, among the service's
    /// locations. A service with one location, or a request whose place is already set, skips it.
    /// </summary>
    public class AWLocationFragment : AWFragment
    {
        ListView lvLocations;
        SimpleRowAdapter<BICompanyLocation> mAdapter;

        public AWLocationFragment() { }

        public AWLocationFragment(WizardActivity pInstanceActivity) : base(pInstanceActivity)
        {
            AWController = pInstanceActivity;
            WizardTitle = AppLocalization.Labels.appt_wizard_chooseLocation;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            return inflater.Inflate(Resource.Layout.frag_awlocation, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            lvLocations = view.FindViewById<ListView>(Resource.Id.lvAWLocations);
            lvLocations.ItemClick += (s, e) =>
            {
                e.View.ShowSelectedView(false);
                // Picking a store makes the request an in-store one and drops any mobile address.
                AWRequestItem.IsMobile = false;
                AWRequestItem.MobileAddress = null;
                AWRequestItem.StoreLocation = mAdapter[e.Position];
                AWController.GoNext();
            };
            // The list is built here as well as in GetPrereqData, so it gets filled whichever of
            // the two runs once the view exists.
            SetAdapterData();
        }

        /// <summary>
        /// Falls back to an empty list when there is no controller or service, so the counts below
        /// read 0 instead of failing.
        /// </summary>
        List<BICompanyLocation> Locations => AWController?.mService?.Locations ?? new List<BICompanyLocation>();

        void SetAdapterData()
        {
            // Before the view is created there is no list to fill. OnViewCreated calls this again
            // once the view exists.
            if (lvLocations == null)
            {
                return;
            }
            // Sorted by name, and e.Position in the click handler indexes this sorted list.
            mAdapter = new SimpleRowAdapter<BICompanyLocation>(Activity, Locations.OrderBy(x => x.LocationName).ToList(), x => x.LocationName);
            lvLocations.Adapter = mAdapter;
        }

        public override Task GetPrereqData()
        {
            AWController.RunOnUiThread(SetAdapterData);
            return Task.CompletedTask;
        }

        public override bool ShouldShowPage()
        {
            // Every condition must hold: the controller has not marked the page skipped, the
            // request has no store, it is not mobile, and there are at least two locations. With
            // exactly one location the page is hidden and GetNextData fills it in.
            return AWController != null && !AWController.mSkipPages.Contains(typeof(AWLocationFragment))
                && AWRequestItem != null && AWRequestItem.StoreLocation == null && !AWRequestItem.IsMobile
                && Locations.Count > 1;
        }

        /// <summary>When the page was skipped, the service's only location is taken.</summary>
        public override Task GetNextData()
        {
            // The same conditions as ShouldShowPage, but for a single location. With no locations
            // the store stays null.
            if (AWRequestItem != null && AWRequestItem.StoreLocation == null && !AWRequestItem.IsMobile && Locations.Count == 1)
            {
                AWRequestItem.StoreLocation = Locations.First();
            }
            return Task.CompletedTask;
        }
    }
}
