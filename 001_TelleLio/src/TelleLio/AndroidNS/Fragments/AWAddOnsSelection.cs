/*
 * Lets the user toggle the add-ons of one appointment item, tracked as a list of add-on ids, and
 * on Done works out the difference from the item's current add-ons. mSelectedIds starts as the
 * item's current ids. Each tap flips one id and redraws the rows so the check marks follow. The
 * difference is then applied either directly to the request item in the wizard or through
 * SelectAddOnsForExistingAppointment.
 */
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Views;
using Android.Widget;
using BookItCore;
using SharedCore.Domain;
using SharedCore.Helpers;
using TelleLio.AndroidNS.Adapters;
using TelleLio.Models.Models;

namespace TelleLio.AndroidNS.fragments
{
    /// <summary>
    /// Picks the add-ons of an appointment of the review/detail page: a tap adds or removes an
    /// add-on; Done hands the added and removed ones to the page (in the wizard, to the request
    /// and its quote) and closes.
    /// </summary>
    public class AWAddOnsSelection : Android.Support.V4.App.Fragment
    {
        AppointmentDetailFragment mReviewFragment;
        APPAppointmentItem mRequestItem;
        List<BIAddOn> mItems;
        List<long> mSelectedIds;
        SimpleRowAdapter<BIAddOn> mAdapter;

        /// <summary>
        /// Only the constructor below sets the fields.
        /// </summary>
        public AWAddOnsSelection() { }

        public AWAddOnsSelection(AppointmentDetailFragment pReviewFragment, APPAppointmentItem pRequestItem, List<BIAddOn> pAvailableAddOns)
        {
            mReviewFragment = pReviewFragment;
            mRequestItem = pRequestItem;
            // A null list of available add-ons becomes an empty one.
            mItems = pAvailableAddOns ?? new List<BIAddOn>();
            // The starting selection is the ids of the add-ons already on the item.
            mSelectedIds = (pRequestItem.SelectedAddOns ?? new List<BIAddOn>()).Select(x => x.AddOnId).ToList();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            return inflater.Inflate(Resource.Layout.frag_awaddons, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            var tvTitle = view.FindViewById<ThemeTextView>(Resource.Id.tvTitle);
            tvTitle.Type = LabelType.Subtitle;
            tvTitle.Text = AppLocalization.Labels.appt_ChooseAddOns;

            var lvAddOns = view.FindViewById<ListView>(Resource.Id.lvAddOns);
            // A selected add-on's title is prefixed with a check mark; the detail line is its
            // price formatted as currency.
            mAdapter = new SimpleRowAdapter<BIAddOn>(Activity, mItems,
                x => (mSelectedIds.Contains(x.AddOnId) ? "\u2713 " : "") + x.Name,
                x => StringFormatHelper.GetCurrency(x.Price));
            lvAddOns.Adapter = mAdapter;
            lvAddOns.ItemClick += (s, e) =>
            {
                var id = mItems[e.Position].AddOnId;
                // Remove returns false when the id was not selected, so this one call both removes
                // a selected id and detects an unselected one to add.
                if (!mSelectedIds.Remove(id))
                {
                    mSelectedIds.Add(id);
                }
                // Redraws the rows so the check marks match mSelectedIds.
                mAdapter.NotifyDataSetChanged();
            };

            var btnDone = view.FindViewById<LoadingButton>(Resource.Id.btnDone);
            btnDone.Text = AppLocalization.Labels.common_doneBtn;
            btnDone.IsPrimary = true;
            btnDone.Click += (s, e) =>
            {
                var before = (mRequestItem.SelectedAddOns ?? new List<BIAddOn>()).Select(x => x.AddOnId).ToList();
                // Added items are taken only from the available list. With previous ids [1, 2] and
                // selection [2, 3], added is [3] and deleted is [1].
                var added = mItems.Where(x => mSelectedIds.Contains(x.AddOnId) && !before.Contains(x.AddOnId)).ToList();
                // Deleted items come from the item's own list, so Except below matches those same
                // objects.
                var deleted = (mRequestItem.SelectedAddOns ?? new List<BIAddOn>()).Where(x => !mSelectedIds.Contains(x.AddOnId)).ToList();
                // The page is popped before any change is applied, whichever path follows.
                Activity.SupportFragmentManager.PopBackStack();
                // When nothing changed, nothing is sent.
                if (added.Count > 0 || deleted.Count > 0)
                {
                    if (mReviewFragment.AWController != null)
                    {
                        // In the wizard the add-ons go on the request and its quote is reserved again.
                        mRequestItem.SelectedAddOns = (mRequestItem.SelectedAddOns ?? new List<BIAddOn>()).Except(deleted).Concat(added).ToList();
                        // The item's position in the review page's list tells AddOrRemoveAddOn
                        // which appointment to update; the completion callback does nothing.
                        mReviewFragment.AddOrRemoveAddOn(null, mReviewFragment.mAppointments.IndexOf(mRequestItem), () => { });
                    }
                    else
                    {
                        // Existing appointments receive the added and deleted add-ons, with an
                        // empty list as the third argument.
                        mReviewFragment.SelectAddOnsForExistingAppointment(added, deleted, new List<BIAddOn>());
                    }
                }
            };
        }
    }
}
