/*
 * Lets the user pick add-ons and their quantities for an existing appointment, then reports the
 * difference to the appointment detail fragment. The constructor fills mPreselectedItems with deep
 * copies of the appointment's SelectedAddOns, so edits made here leave the appointment's own
 * objects untouched. While the user works, the adapter calls AddRemoveAddOn and ChangedQuantity.
 * The Done button compares the working selection with SelectedAddOns by AddOnId. After the user
 * confirms, it sends the added, deleted and changed lists to SelectAddOnsForExistingAppointment
 * and navigates back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using TelleLio.AndroidAdmin.Helpers;
using TelleLio.Models.Models;
using BookItCore.AppLocalization;
using SharedCore.Domain;
using SharedCore.Helpers;
using SharedCore.Interfaces;

namespace TelleLio.AndroidAdmin.Fragments
{
    public class AddOnsSelectionFragment : Android.Support.V4.App.Fragment, IQuantityChangedDelegate
    {
        //PUBLIC
        public AppointmentDetailFragment mReviewFragment;
        public APPAppointmentItem mRequestItem;
        public List<BIAddOn> mPreselectedItems;
        public List<BIAddOn> mItems;

        //PRIVATE
        AddOnsSelectionAdapter mAdapter;
        ListView lvAddOns;
        LoadingButton btnDone;
        Activity mActivity;
        ViewGroup mParentContainer;
        bool mInitLoadDone;

        /// <summary>
        /// With this constructor every field stays unset, so SetAdapterData finds mItems null and
        /// attaches nothing.
        /// </summary>
        public AddOnsSelectionFragment()
        {
        }

        public AddOnsSelectionFragment(AppointmentDetailFragment pReviewFragment, APPAppointmentItem pRequestItem, List<BIAddOn> pAvailableAddOns)
        {
            // Activity is null until the fragment is attached; OnCreate assigns mActivity again.
            mActivity = this.Activity;
            mRequestItem = pRequestItem;
            mReviewFragment = pReviewFragment;
            mPreselectedItems = new List<BIAddOn>();
            if (mRequestItem.SelectedAddOns != null)
            {
                foreach (var addon in mRequestItem.SelectedAddOns)
                {
                    // DoneOrSkip compares these copies with SelectedAddOns, so they must be
                    // separate objects; otherwise quantity edits would change both sides and no
                    // change would be found.
                    mPreselectedItems.Add(DeepCopyAddOn(addon));
                }
            }
            mItems = pAvailableAddOns;
        }

        /// <summary>
        /// Copies only the listed fields into a new BIAddOn; any other field keeps its default
        /// value.
        /// </summary>
        public BIAddOn DeepCopyAddOn(BIAddOn item)
        {
            return new BIAddOn
            {
                AppointmentAddOnId = item.AppointmentAddOnId,
                AddOnId = item.AddOnId,
                Name = item.Name,
                Price = item.Price,
                QuantityPurchased = item.QuantityPurchased,
                AllowMultipleQuantities = item.AllowMultipleQuantities,
                Description = item.Description,
                ShortDescription = item.ShortDescription,
                Active = item.Active,
                IsPurchased = item.IsPurchased,
                IsDelinquent = item.IsDelinquent,
                Points = item.Points,
                Photo = item.Photo
            };
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            mActivity = this.Activity; 
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            mParentContainer = container;
            // attachToRoot is false because the fragment manager adds the returned view to the
            // container itself.
            return inflater.Inflate(Resource.Layout.home_item_selection, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            var activity = (AppCompatActivity)this.Activity;
            var theme = BookItApp.Theme;

            //START -> VIEW INITS
            ThemeTextView tvTitle = view.FindViewById<ThemeTextView>(Resource.Id.tvTitle);
            tvTitle.Type = LabelType.Subtitle;
            tvTitle.Text = Messages.appt_addOns_title;
            lvAddOns = view.FindViewById<ListView>(Resource.Id.lvListView);
            btnDone = view.FindViewById<LoadingButton>(Resource.Id.btnDone);
            btnDone.Text = Labels.common_doneBtn;
            btnDone.Click += DoneOrSkip;
            btnDone.IsPrimary = true;
            //END -> VIEW INITS

            SetAdapterData();
        }

        /// <summary>
        /// Builds a new adapter over the shared mItems on each call, but only attaches it once
        /// OnViewCreated has set lvAddOns.
        /// </summary>
        public void SetAdapterData()
        {
            if (mItems != null)
            {
                mAdapter = new AddOnsSelectionAdapter(mActivity, this, mItems);
                if (lvAddOns != null)
                {
                    mActivity.RunOnUiThread(() =>
                    {
                        lvAddOns.Adapter = mAdapter;
                        mAdapter.NotifyDataSetChanged();
                    });
                }
            }
        }

        void DoneOrSkip(object sender, EventArgs e)
        {
            // Without a detail fragment to report to, the button does nothing.
            if (mReviewFragment != null)
            {
                if (mPreselectedItems == null)
                {
                    mPreselectedItems = new List<BIAddOn>();
                }

                var currentSelected = mRequestItem.SelectedAddOns ?? new List<BIAddOn>();
                // Example: with SelectedAddOns ids {1,2} and working ids {2,3}, added is {3},
                // deleted is {1}, and only id 2 is checked for changes below.
                var added = mPreselectedItems.Where(x => !currentSelected.Any(y => y.AddOnId == x.AddOnId)).ToList();
                var deleted = currentSelected.Where(x => !mPreselectedItems.Any(y => y.AddOnId == x.AddOnId)).ToList();

                var changed = new List<BIAddOn>();
                foreach (var item in mPreselectedItems)
                {
                    if (!added.Any(x => x.AddOnId == item.AddOnId) && !deleted.Any(x => x.AddOnId == item.AddOnId))
                    {
                        var currentIndex = currentSelected.FindIndex(r => r.AddOnId == item.AddOnId);
                        if (currentIndex >= 0)
                        {
                            var current = currentSelected[currentIndex];
                            // An add-on kept on both sides counts as changed when its name, price
                            // or quantity differs, for example quantity 1 on the appointment and 3
                            // here.
                            if (current.Name != item.Name || current.Price != item.Price || current.QuantityPurchased != item.QuantityPurchased)
                            {
                                changed.Add(item);
                            }
                        }
                    }
                }

                if (added.Count > 0 || changed.Count > 0 || deleted.Count > 0)
                {
                    // Of the two callbacks, the first, paired with cancel, does nothing and leaves
                    // the user on this screen; the second, paired with confirm, reports the lists
                    // and goes back.
                    mActivity.Alert(Labels.appt_updateAppointment, Messages.appt_reselectAddOns_prompt, Labels.common_cancel, Labels.common_confirmBtn, () => 
                    {
                        
                    }, () => 
                    {
                        mReviewFragment.SelectAddOnsForExistingAppointment(added, deleted, changed);
                        mActivity.OnBackPressed();
                    });
                }
                else
                {
                    // When nothing differs, the screen closes without calling the detail fragment.
                    mActivity.OnBackPressed();
                }
            }
        }

        public void AddRemoveAddOn(BIAddOn pItem, bool pAdd)
        {
            if (mPreselectedItems == null)
            {
                mPreselectedItems = new List<BIAddOn>();
            }

            if (pAdd)
            {
                // Adding an id that is already selected does nothing; a new selection is stored as
                // a copy that carries the item's current quantity.
                if (!mPreselectedItems.Any(x => x.AddOnId == pItem.AddOnId))
                {
                    mPreselectedItems.Add(DeepCopyAddOn(pItem));
                }
            }
            else
            {
                // Removing an id that is not selected does nothing.
                var itemIndex = mPreselectedItems.FindIndex(x => x.AddOnId == pItem.AddOnId);
                if (itemIndex >= 0)
                {
                    mPreselectedItems.RemoveAt(itemIndex);
                }
            }
        }

        /// <summary>
        /// Writes the quantity by AddOnId into every list that may hold the add-on. The preselected
        /// entries are separate copies and need their own write. For an unselected add-on only the
        /// available list changes, and that quantity is copied later if the item is added.
        /// </summary>
        public void ChangedQuantity(BIAddOn pItem, long pQty)
        {
            var itemIndex = mItems.FindIndex(x => x.AddOnId == pItem.AddOnId);
            if (itemIndex >= 0)
            {
                mItems[itemIndex].QuantityPurchased = pQty;
            }
            if (mPreselectedItems != null)
            {
                var preselectedIndex = mPreselectedItems.FindIndex(x => x.AddOnId == pItem.AddOnId);
                if (preselectedIndex >= 0)
                {
                    mPreselectedItems[preselectedIndex].QuantityPurchased = pQty;
                }
            }
            if (mAdapter != null && mAdapter.mItems != null)
            {
                // After SetAdapterData, the adapter's list is the same object as mItems, so this
                // writes to the item already updated above.
                var adapterIndex = mAdapter.mItems.FindIndex(x => x.AddOnId == pItem.AddOnId);
                if (adapterIndex >= 0)
                {
                    mAdapter.mItems[adapterIndex].QuantityPurchased = pQty;
                }
            }
        }
    }
}
