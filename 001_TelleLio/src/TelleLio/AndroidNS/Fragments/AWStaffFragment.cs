/*
 * Shows one wizard step where the user picks the staff member for a booked service, backed by a
 * list adapter that filters and draws the candidates. The fragment builds an AWStaffAdapter from
 * the controller's service, using regular or consultation employees depending on the wizard state.
 * It then refreshes staff data and photos in the background. A tap stores the chosen employee and
 * its nearest mobile distance and advances the wizard, after which GetNextData writes that choice,
 * or a default, onto AWRequestItem. The adapter narrows the list by store location, the signed-in
 * user and mobile reach, adds an "anyone" row with EmployeeId 0, and adds mobile travel fees to
 * row prices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using TelleLio.Models.Models;
using TelleLio.AndroidNS.Helpers;
using SharedCore.Domain;
using SharedCore.Enums;
using static Android.Resource;
using TelleLioCore.AppLocalization;
using SharedCore.Helpers;

namespace TelleLio.AndroidNS.fragments
{
    /// <summary>
    /// ClickStaff sets mSelectedItem and mClosestMapDistance, and GetNextData reads them after the
    /// controller advances.
    /// </summary>
    public class AWStaffFragment : AWFragment
    {
        /// <summary>
        /// Replaced on each SetAdapterData call. It keeps its previous value, possibly null, when
        /// neither employee list is available.
        /// </summary>
        AWStaffAdapter mAdapter;
        ListView lvStaff;
        Activity mActivity;
        View layout;
        ViewGroup mParentContainer;
        bool mInitLoadDone;
        BIEmployee mSelectedItem;
        MapDistance mClosestMapDistance;
        /// <summary>
        /// Leaves AWController unassigned, which is why SetAdapterData and ShouldShowPage check it
        /// for null.
        /// </summary>
        public AWStaffFragment() { }

        public AWStaffFragment(WizardActivity pInstanceActivity) : base(pInstanceActivity)
        {
            AWController = pInstanceActivity;
            mActivity = pInstanceActivity;
            WizardTitle = Labels.appt_chooseResource;
        }
        public override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Reassigned so mActivity always refers to the host the fragment is currently attached
            // to, not only the one passed to the constructor.
            mActivity = Activity;
        }
        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // attachToRoot is false because the fragment manager adds the returned view to the
            // container itself.
            layout = inflater.Inflate(Resource.Layout.frag_awstaff, container, false);
            mParentContainer = container;

            return layout;
        }
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            var activity = (Android.Support.V7.App.AppCompatActivity)Activity;
            var swatch = TelleLioApp.Theme;

            lvStaff = view.FindViewById<ListView>(Resource.Id.lvAWStaffSelector);
            lvStaff.ItemClick += ClickStaff;

            // Must run after lvStaff is found, since SetAdapterData assigns lvStaff.Adapter.
            SetAdapterData();
        }
        void ClickStaff(object sender, AdapterView.ItemClickEventArgs e)
        {
            ViewExtensions.ShowSelectedView(e.View, false);

            // The position indexes the adapter's filtered list, which may start with the "anyone"
            // row. It does not index the controller's original employee list.
            var selitem = mAdapter.GetItemFromPosition(e.Position);
            mSelectedItem = selitem;

            // The nearest distance is recorded only for staff filtered in by the adapter for
            // mobile visits. For anyone else, including the placeholder, the value is cleared.
            if(mAdapter.mStaffClosestDistance != null && mAdapter.mStaffClosestDistance.ContainsKey(selitem.EmployeeId))
            {
                mClosestMapDistance = mAdapter.mStaffClosestDistance[selitem.EmployeeId];
            }
            else
            {
                mClosestMapDistance = null;
            }

            // Advancing happens on the tap itself, with no confirm step. GetNextData then copies
            // mSelectedItem onto the request.
            AWController.GoNext();
        }
        /// <summary>
        /// Outside consultation mode it uses Employees and allows the "anyone" row. In consultation
        /// mode it uses ConsultationEmployees without that row. Distances and mobile options are
        /// passed only for mobile visits, which turns on the adapter's reach filter.
        /// </summary>
        public void SetAdapterData()
        {
            if (AWController != null && AWController.mService != null)
            {
                var employees = new List<BIEmployee>();
                if (AWController.mState != AWStates.CreateInAppConsulation && AWController.mService.Employees != null)
                {
                    employees = AWController.mService.Employees;
                    if (AWRequestItem.IsMobile)
                    {
                        var mobileOpts = AWController.mService.MobileOptions;
                        // A missing store location becomes 0, and the adapter then skips location
                        // filtering.
                        mAdapter = new AWStaffAdapter(Activity, AWController.mService.Employees, AWController.mRequestItem.StoreLocation?.LocationId ?? 0, true, AWRequestItem.ClosestMobileLocationDistances, mobileOpts);
                    } else
                    {
                        mAdapter = new AWStaffAdapter(Activity, AWController.mService.Employees, AWController.mRequestItem.StoreLocation?.LocationId ?? 0, true, null, null);
                    }

                }
                else if (AWController.mState == AWStates.CreateInAppConsulation && AWController.mService.ConsultationEmployees != null)
                {
                    employees = AWController.mService.ConsultationEmployees;
                    mAdapter = new AWStaffAdapter(Activity, AWController.mService.ConsultationEmployees, AWController.mRequestItem.StoreLocation?.LocationId ?? 0, false, null, null);
                }

                var progress = new ProgressDialog(mActivity);
                // In the background, the employee list is sent to UpdateCompanyStaff. Photos are
                // then downloaded on the UI thread, and the list is refreshed when they finish.
                // Any exception is only written to debug output, and the list stays as already
                // shown.
                System.Threading.ThreadPool.QueueUserWorkItem(async state =>
                {
                    try
                    {
                    var appService = await SharedCore.DataServices.Implementation.APPUserService.NewService();
                    await appService.UpdateCompanyStaff(employees, TelleLioApp.Auth, false);
                    
                    mActivity.RunOnUiThread(() => {
                        StaticHelper.DownloadPhotos(mActivity, TelleLioApp.Auth, employees.Select(x => x.EmployeeId)
                                                .ToList(), () =>
                                                {
                                                    // Null-conditional because mAdapter may never have
                                                    // been built if neither employee list existed.
                                                    mAdapter?.NotifyDataSetChanged();
                                                });
                    });
                    }
                    catch (Exception ex)
                    {
                        System.Diagnostics.Debug.WriteLine(ex);
                    }
                });

                // Attached at once, without waiting for the background work. Photos appear later
                // through the download callback.
                lvStaff.Adapter = mAdapter;
                mAdapter?.NotifyDataSetChanged();
            }
        }
        /// <summary>
        /// The page shows only when it is not skipped and Employees has more than one entry. The
        /// count is checked on Employees even in consultation mode. In addition, the state must be
        /// consultation or staff selection must not be hidden. For example, a single employee gives
        /// false.
        /// </summary>
        public override bool ShouldShowPage()
        {
            bool ret = false;
            if (AWController != null && AWController.mService != null && !AWController.mSkipPages.Contains(typeof(AWStaffFragment))
               && AWController.mService.Employees != null && AWController.mService.Employees.Count > 1)
            {
                if(AWController.mState == AWStates.CreateInAppConsulation)
                {
                    ret = true;
                }
                else
                {
                    if (!AWController.mService.HideStaffSelectionDuringBooking)
                    {
                        ret = true;
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// The reload is marshalled to the UI thread and happens only once the view exists (lvStaff
        /// set). The returned task does not wait for that UI work.
        /// </summary>
        public override async System.Threading.Tasks.Task GetPrereqData()
        {
            mActivity.RunOnUiThread(() =>
            {
                if (lvStaff != null)
                {
                    SetAdapterData();
                }
            });
        }
        /// <summary>
        /// Three routes: staff selection hidden outside consultation, the normal picker or a
        /// skipped page with no staff yet, and consultation mode.
        /// </summary>
        public override async System.Threading.Tasks.Task GetNextData()
        {
            // With selection hidden, a lone employee is assigned directly. Otherwise a bare
            // BIEmployee with CompanyId 0 is used. In both cases no specific employee is flagged.
            if(AWController.mService.HideStaffSelectionDuringBooking && AWController.mState != AWStates.CreateInAppConsulation)
            {
                AWRequestItem.SelectedSpecificEmployee = false;
                if (AWController.mService.Employees.Count == 1 && AWController.mService.Employees.First() != null)
                {
                    var firstEmpl = AWController.mService.Employees.First();
                    AWRequestItem.Staff = firstEmpl;

                    // Requires a mobile visit, a non-empty distance map, at least one of the
                    // employee's locations among its keys, mobile capability and a real employee
                    // id. That match guarantees the First() below finds an entry.
                    if (AWRequestItem.IsMobile && AWRequestItem.ClosestMobileLocationDistances != null && firstEmpl.EmployeeLocations.Any(z => AWRequestItem.ClosestMobileLocationDistances.Keys.Contains(z.LocationId))
                    && firstEmpl.CanDoMobile && AWRequestItem.ClosestMobileLocationDistances != null
                    && AWRequestItem.ClosestMobileLocationDistances.Count > 0 && firstEmpl.EmployeeId != 0)
                    {
                        // Picks the nearest of the employee's own locations. For example, with
                        // locations 5 and 8 and distances {5: 12 km, 8: 4 km, 9: 1 km}, location 9
                        // is ignored and 8's 4 km entry is chosen.
                        var mapDistance = AWRequestItem.ClosestMobileLocationDistances.Where(x => firstEmpl.EmployeeLocations.Select(z => z.LocationId).Contains(x.Key)).OrderBy(o => o.Value.DistanceKM).Select(x => x.Value).First();
                        AWRequestItem.MobileLocationDistance = mapDistance;
                    }
                }
                else
                {
                    AWRequestItem.Staff = new BIEmployee { CompanyId = 0, };
                }
            }
            else if (!AWController.mSkipPages.Contains(typeof(AWStaffFragment)) || AWRequestItem.Staff == null)
            {
                if (AWController.mState != AWStates.CreateInAppConsulation && AWController.mService.Employees != null)
                {
                    if (mSelectedItem != null)
                    {
                        AWRequestItem.Staff = mSelectedItem;

                        if (AWRequestItem.IsMobile && AWRequestItem.ClosestMobileLocationDistances != null)
                        {
                            // This can be null, as for the "anyone" row, which then clears any
                            // earlier MobileLocationDistance.
                            AWRequestItem.MobileLocationDistance = mClosestMapDistance;
                        }

                        // EmployeeId 0 marks the adapter's "anyone" row, so it does not count as
                        // choosing a specific person.
                        if (mSelectedItem.EmployeeId == 0)
                        {               
                            AWRequestItem.SelectedSpecificEmployee = false;
                        }
                        else
                        {
                            AWRequestItem.SelectedSpecificEmployee = true;
                        }
                    }
                    else if (AWController.mService.Employees.Count > 0 && AWController.mService.Employees.First() != null)
                    {
                        AWRequestItem.SelectedSpecificEmployee = false;
                        var firstEmpl = AWController.mService.Employees.First();
                        AWRequestItem.Staff = firstEmpl;

                        if (AWRequestItem.IsMobile && AWRequestItem.ClosestMobileLocationDistances != null && firstEmpl.EmployeeLocations.Any(z => AWRequestItem.ClosestMobileLocationDistances.Keys.Contains(z.LocationId))
                        && firstEmpl.CanDoMobile && AWRequestItem.ClosestMobileLocationDistances != null
                        && AWRequestItem.ClosestMobileLocationDistances.Count > 0 && firstEmpl.EmployeeId != 0)
                        {
                            var mapDistance = AWRequestItem.ClosestMobileLocationDistances.Where(x => firstEmpl.EmployeeLocations.Select(z => z.LocationId).Contains(x.Key)).OrderBy(o => o.Value.DistanceKM).Select(x => x.Value).First();
                            AWRequestItem.MobileLocationDistance = mapDistance;
                        }
                    }


                }
                else if (AWController.mState == AWStates.CreateInAppConsulation && AWController.mService.ConsultationEmployees != null)
                {
                    // Consultation mode leaves SelectedSpecificEmployee and the mobile distance
                    // untouched.
                    if (mSelectedItem != null)
                    {
                        AWRequestItem.Staff = mSelectedItem;
                    }
                    else if (AWController.mService.ConsultationEmployees.Count > 0 && AWController.mService.ConsultationEmployees.First() != null)
                    {
                        var firstEmpl = AWController.mService.ConsultationEmployees.First();
                        AWRequestItem.Staff = firstEmpl;
                    }
                }
            }


        }
    }

    /// <summary>
    /// Builds its row list once, in the constructor. Later changes to the caller's list are not
    /// reflected.
    /// </summary>
    public class AWStaffAdapter : BaseAdapter<BIEmployee>
    {
        public List<BIEmployee> mItems;
        /// <summary>
        /// mLocationDistances is keyed by location id, while mStaffClosestDistance is keyed by
        /// employee id and filled only during mobile filtering.
        /// </summary>
        public Dictionary<long, MapDistance> mLocationDistances = null;
        public Dictionary<long, MapDistance> mStaffClosestDistance = null;
        /// <summary>
        /// Decoded thumbnails are cached per employee id, so each photo is decoded once per
        /// adapter.
        /// </summary>
        Dictionary<long, Bitmap> mProfileBitmaps = new Dictionary<long, Bitmap>();
        BIServiceMobileOptions mMobileOptions;

        Context mContext;
        public AWStaffAdapter(Activity pContext, List<BIEmployee> pItems, long pLocationId, bool showAnyone, Dictionary<long, MapDistance> pLocationDistances, BIServiceMobileOptions pMobileOpts) : base()
        {
            mContext = pContext;
            mItems = pItems;
            mLocationDistances = pLocationDistances;
            mMobileOptions = pMobileOpts;
            mStaffClosestDistance = new Dictionary<long, MapDistance>();

            if (pLocationId > 0)
            {
                // Keeps only employees assigned to the requested store location.
                mItems = pItems.Where(x => x.EmployeeLocations.Any(z => z.LocationId == pLocationId)).ToList();
            }
            else
            {
                // Copied so the later insert and filters never change the caller's list.
                mItems = pItems.ToList();
            }

            // The signed-in user is removed so they cannot book themselves.
            if (mItems.Any(r => r.EmployeeId == TelleLioApp.Auth.UserId))
            {
                mItems = mItems.Where(r => r.EmployeeId != TelleLioApp.Auth.UserId).ToList();
            }

            // The "anyone" row is added only when more than one real staff member remains and
            // showAnyone is set. For example, three staff give four rows.
            if (mItems.Count > 1 & showAnyone)
            {
                mItems.Insert(0, new BIEmployee { FirstName = Labels.appt_anyResource, EmployeeId = 0, });
            }

            // Mobile filtering happens only when both distances and mobile options were passed.
            if (mLocationDistances != null && pMobileOpts != null)
            {
                var newMItems = new List<BIEmployee>();
                foreach (var employee in mItems.ToList())
                {
                    // Because && binds tighter than ||, the "anyone" row (id 0) is always kept.
                    // Real staff must reach a known location and be able to do mobile visits.
                    if (employee.EmployeeLocations.Any(z => mLocationDistances.Keys.Contains(z.LocationId)) && employee.CanDoMobile
                      || employee.EmployeeId == 0)
                    {
                        newMItems.Add(employee);

                        if (mLocationDistances != null && mLocationDistances.Count > 0 && employee.EmployeeId != 0)
                        {
                            // First() is safe here because the employee passed the location match
                            // above. Entries are ordered by DistanceKM so the nearest comes first.
                            var mapDistance = mLocationDistances.Where(x => employee.EmployeeLocations.Select(z => z.LocationId).Contains(x.Key)).OrderBy(o => o.Value.DistanceKM).Select(x => x.Value).First();
                            
                            // This guards against adding the same employee id twice.
                            if (!mStaffClosestDistance.ContainsKey(employee.EmployeeId))
                            {
                                mStaffClosestDistance.Add(employee.EmployeeId, mapDistance);
                            }
                        }
                    }
                }
                mItems = newMItems;

                // If the reach filter leaves the "anyone" row with at most one real employee, the
                // row is dropped. For example, "anyone" plus one person becomes just that person.
                if (mItems.Count <= 2)
                {
                    var anyIndex = mItems.FindIndex(x => x.EmployeeId == 0);
                    if (anyIndex != -1)
                    {
                        mItems.RemoveAt(anyIndex);
                    }
                }
            }
        }

        /// <summary>
        /// The photo is decoded with InSampleSize 10 to get a small thumbnail. It is then stored or
        /// replaced in the cache, and the list is refreshed.
        /// </summary>
        public void UpdatePhoto(long pEmployeeId, byte[] photo)
        {
            BitmapFactory.Options opts = new BitmapFactory.Options();

            int kThumbnailSize = 100;

            opts.OutHeight = kThumbnailSize;
            opts.OutWidth = kThumbnailSize;
            opts.InSampleSize = 10;
            var bmapImage = BitmapFactory.DecodeByteArray(photo, 0, photo.Length, opts);

            if (mProfileBitmaps.ContainsKey(pEmployeeId))
            {
                mProfileBitmaps[pEmployeeId] = bmapImage;
            }
            else
            {
                mProfileBitmaps.Add(pEmployeeId, bmapImage);
            }
            NotifyDataSetChanged();
        }
        public List<BIEmployee> GetItems() { return mItems; }
        /// <summary>
        /// There is no bounds check, so an out-of-range position throws.
        /// </summary>
        public BIEmployee GetItemFromPosition(int pPosition) { return mItems[pPosition]; }
        public override BIEmployee this[int position]
        {
            get { return mItems[position]; }
        }
        public override int Count
        {
            get { return mItems.Count; }
        }
        public override long GetItemId(int position)
        {
            // The "anyone" row reports item id 0.
            return mItems[position].EmployeeId;
        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // Recycled rows are reused, and a new row is inflated only when none is supplied.
            if (convertView == null)
            {
                convertView = ((LayoutInflater)mContext.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.row_staff, null);
            }
            if (mItems.Count > position)
            {
                var item = mItems[position];

                var txtName = convertView.FindViewById<ThemeTextView>(Resource.Id.txtTestStaff);
                var txtJob = convertView.FindViewById<ThemeTextView>(Resource.Id.txtJob);
                var image = convertView.FindViewById<ImageView>(Resource.Id.imgAWStaffRow);
                var txtPrice = convertView.FindViewById<ThemeTextView>(Resource.Id.txtRowPrice);
                var txtLength = convertView.FindViewById<ThemeTextView>(Resource.Id.txtRowLength);
                var linPosLayout = convertView.FindViewById<LinearLayout>(Resource.Id.linPosition);

                txtName.Type = LabelType.SubtitleText;
                txtPrice.Type = LabelType.SubtitleText;

                txtName.Text = item.FirstName;
                txtJob.Text = item.Position;
                linPosLayout.Visibility = ViewStates.Visible;

                // The position line is hidden when the job title is blank.
                if (string.IsNullOrWhiteSpace(item.Position))
                    linPosLayout.Visibility = ViewStates.Gone;

                // Overwrites the item's Photo with the app-wide staff record whose UserId matches
                // EmployeeId. This changes the shared BIEmployee object.
                if (TelleLioApp.AllStaff != null && TelleLioApp.AllStaff.Count > 0)
                {
                    var item2 = TelleLioApp.AllStaff.Where(x => x.UserId == item.EmployeeId).FirstOrDefault();
                    if (item2 != null)
                        item.Photo = item2.Photo;
                }
                // Cleared first so a recycled row never shows the previous employee's picture.
                image.SetImageBitmap(null);
                if (item.Photo == null)
                {
                    image.SetImageDrawable(mContext.GetDrawable(Resource.Drawable.face));
                }
                else if (!mProfileBitmaps.ContainsKey(item.EmployeeId))
                {
                    UpdatePhoto(item.EmployeeId, item.Photo);
                    image.SetImageBitmap(mProfileBitmaps[item.EmployeeId]);
                }
                else
                {
                    image.SetImageBitmap(mProfileBitmaps[item.EmployeeId]);
                }
                // Reset on every bind because recycled rows keep the visibility from their last
                // use.
                txtPrice.Visibility = ViewStates.Gone;
                txtLength.Visibility = ViewStates.Gone;
                if (item.ServicePrice > 0)
                {
                    txtPrice.Visibility = ViewStates.Visible;
                    txtPrice.Text = StringFormatHelper.GetCurrency(item.ServicePrice);
                }
                if (item.ServiceLength > 0)
                {
                    txtLength.Visibility = ViewStates.Visible;
                    txtLength.Text = StringFormatHelper.GetTimeLength(item.ServiceLength);
                }

                // Only staff given a closest distance by mobile filtering can show a travel fee.
                if(mStaffClosestDistance.ContainsKey(item.EmployeeId))
                {
                    MapDistance empMapDistance = mStaffClosestDistance[item.EmployeeId];
    
                    if (empMapDistance.DistanceKM > mMobileOptions.MobileFreeDistance)
                    {
                        decimal finalAdditionalFees = 0;

                        // "K" charges per distance: price × (truncated km − free distance). For
                        // example, 12.7 km with 5 free at price 2 gives (12 − 5) × 2 = 14. Any
                        // other type adds the price as a flat fee.
                        if (mMobileOptions.MobileOutsideMaxType == "K")
                        {
                            finalAdditionalFees = mMobileOptions.MobileOutsideMaxPrice * (decimal)((int)empMapDistance.DistanceKM - mMobileOptions.MobileFreeDistance);
                        }
                        else
                        {
                            finalAdditionalFees = mMobileOptions.MobileOutsideMaxPrice;
                        }

                        // The fee is appended to the base price text. If ServicePrice is 0,
                        // txtPrice stays hidden even though its text is set.
                        if (finalAdditionalFees > 0)
                        {
                            var addendum = string.Format(" + {0}", StringFormatHelper.GetCurrency(finalAdditionalFees));
                            txtPrice.Text = StringFormatHelper.GetCurrency(item.ServicePrice) + addendum;
                        }
                    }
                }

                // HidePrice overrides all of the above and hides the price, including any fee.
                if(item.HidePrice)
                {
                    txtPrice.Visibility = ViewStates.Gone;
                }
            }

            return convertView;
        }
    }
}
