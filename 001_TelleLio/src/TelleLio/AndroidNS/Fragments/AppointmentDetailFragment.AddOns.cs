/*
 * Builds the add-on and forms part of an appointment detail screen and handles the add-on,
 * service, coupon and package changes the user makes there. SetAddOnsStack and SetFormsList add
 * views to mllServiceStack, and SetFormsList can also embed quote form pages in mllFormsContainer.
 * The other methods change entries of the shared mAppointments list and the fragment's applied
 * coupon and package fields. They make blocking WebServiceManager calls on a thread-pool thread
 * and then go back to the UI thread through mActivity.RunOnUiThread. There they either call
 * RefreshDiscountPayLayout or replace the screen with a new AppointmentDetailFragment built from
 * the same mAppointments list. A non-null AWController changes which container gets the fragments
 * and whether the remove buttons show.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Net;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using TelleLio.AndroidNS;
using TelleLio.AndroidNS.beacons;
using TelleLio.AndroidNS.components;
using TelleLio.AndroidNS.domain;
using TelleLio.AndroidNS.Helpers;
using TelleLio.AndroidNS.Listeners;
using TelleLio.AndroidNS.Subclasses;
using TelleLio.Models;
using TelleLio.Models.Enums;
using TelleLio.Models.Models;
using BookItCore;
using BookItCore.AppLocalization;
using Microsoft.AspNet.SignalR;
using Microsoft.AspNet.SignalR.Client;
using Microsoft.AspNet.SignalR.Client.Http;
using Newtonsoft.Json;
using Xamarin.Auth;
using SharedCore;
using SharedCore.CustomControls;
using SharedCore.Domain;
using SharedCore.Helper;
using SharedCore.Helpers;
using SharedCore.WebServices;
using Xamarin.Forms.Platform.Android;
using Android.Support.V4.App;
using TelleLio.AndroidNS.Delegates;
using SharedCore.Enums;
using FragmentTransaction = Android.Support.V4.App.FragmentTransaction;
using Android.Support.V7.App;
using Android.Runtime;
using Android.Support.V4.Content;
using BookItCore.Managers;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Text.Method;
using Android.Text.Style;
using Android.Util;
using Android.Support.V4.Widget;

namespace TelleLio.AndroidNS.fragments
{
    public partial class AppointmentDetailFragment : AWFragment, IRedeemableAppointmentDelegate, IPayPalResultDelegate, WebServiceUploadCallbacks, IAppointmentReselectDateTimeDelegate
    {
        /// <summary>
        /// Adds a 16 dp spacer, one row per selected add-on and, unless the appointment is
        /// completed or cancelled, a button that opens AWAddOnsSelection. When AWController is set,
        /// views are only appended to the existing stack. Without it, the stack is created and
        /// attached as a list header if needed, or else emptied before the rows are added.
        /// </summary>
        public void SetAddOnsStack(APPAppointmentItem pItem)
        {
            LayoutInflater mInflater = LayoutInflater.From(mActivity);
            // The same pixel value sets both the spacer's height and the add-on button's padding
            // on all four sides.
            int paddingDimension = (int)StaticHelper.ConvertDpToPixels(16, mActivity);

            var separator = new View(mActivity);
            separator.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, paddingDimension);

            // The spacer is added only when the stack already exists. On a first call without a
            // controller, the stack is created further down and so gets no spacer.
            if (mllServiceStack != null)
                mllServiceStack.AddView(separator);

            if(pItem.SelectedAddOns != null)
            {
                if (AWController == null)
                {
                    // With no controller, a new vertical stack is attached as a header when none
                    // exists or the list has no header views yet. Otherwise its old children are
                    // removed, so calling again does not duplicate rows. This also removes the
                    // spacer that was just added.
                    if (mllServiceStack == null || mListView.HeaderViewsCount == 0)
                    {
                        mllServiceStack = new LinearLayout(mActivity);
                        mllServiceStack.SetPadding(0, 0, 0, 0);
                        mllServiceStack.Orientation = Orientation.Vertical;
                        mListView.AddHeaderView(mllServiceStack);
                    }
                    else
                    {
                        if (mllServiceStack.ChildCount > 0)
                            mllServiceStack.RemoveAllViews();
                    }
                }
                // Counts the rows. With a controller, only the row at index 0 keeps its separator
                // view.
                int index = 0;
                foreach (var item in pItem.SelectedAddOns)
                {
                    var linearLayout = (ViewGroup)mInflater.Inflate(Resource.Layout.standard_detail_addon_item, null);

                    var ivPhoto = linearLayout.FindViewById<ImageView>(Resource.Id.ivServicePhoto);
                    var tvServiceName = linearLayout.FindViewById<ThemeTextView>(Resource.Id.tvServicePhoto);
                    var tvServicePrice = linearLayout.FindViewById<ThemeTextView>(Resource.Id.tvServicePrice);
                    var btnRemove = linearLayout.FindViewById<Button>(Resource.Id.btnRemove);
                    var tvQuantityPurchased = linearLayout.FindViewById<ThemeTextView>(Resource.Id.tvQuantityPurchased);

                    tvServiceName.Type = LabelType.TitleText;
                    tvServicePrice.Type = LabelType.SubtitleText;

                    tvServiceName.Text = item.Name;
                    tvServicePrice.Text = item.Price.GetCurrency();
                    // The handler captures both the add-on and its appointment. RemoveAddOnForItem
                    // uses the appointment's service id, start time and employee id to find the
                    // matching entry in mAppointments.
                    btnRemove.Click += (s, e) => RemoveAddOnForItem(item, pItem);

                    // With a controller, the remove button is visible on every row. Without one,
                    // both the remove button and the separator are hidden, so the row is
                    // read-only.
                    if (AWController != null)
                    {
                        if (index != 0)
                            linearLayout.FindViewById<View>(Resource.Id.viewSeparator).Visibility = ViewStates.Gone;

                        btnRemove.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        linearLayout.FindViewById<View>(Resource.Id.viewSeparator).Visibility = ViewStates.Gone;
                        btnRemove.Visibility = ViewStates.Gone;
                    }

                    // Photo holds base64 text. It is decoded on the UI thread, and a
                    // FormatException from Convert.FromBase64String would end the method partway
                    // through. The bitmap is built on a new thread, and the image is set on the UI
                    // thread only if a bitmap came back.
                    if (!string.IsNullOrEmpty(item.Photo))
                    {
                        ivPhoto.Visibility = ViewStates.Visible;

                        byte[] imageBytes = Convert.FromBase64String(item.Photo);

                        var t = new Thread(new ThreadStart(() =>
                        {
                            Bitmap bm = StaticHelper.GetBitmap(imageBytes);
                            mActivity.RunOnUiThread(() => { if (bm != null) ivPhoto.SetImageBitmap(bm); });
                        }));
                        t.Start();
                    }
                    else ivPhoto.Visibility = ViewStates.Gone;

                    // The badge starts hidden and shows only for a positive QuantityPurchased.
                    // Zero or a negative value leaves it hidden.
                    tvQuantityPurchased.Visibility = ViewStates.Gone;
                    if (item.QuantityPurchased > 0)
                    {
                        tvQuantityPurchased.Visibility = ViewStates.Visible;
                        tvQuantityPurchased.Text = item.QuantityPurchased.ToString();

                        // The badge background is an oval filled with light gray. The text size is
                        // given in pixels, converted from 12 dp, so it follows the screen density.
                        var circle = new GradientDrawable();
                        circle.SetColor(Color.ParseColor("#F1F1F1"));
                        circle.SetShape(ShapeType.Oval);
                        tvQuantityPurchased.Background = circle;
                        tvQuantityPurchased.SetTextColor(Color.Black);
                        tvQuantityPurchased.Type = LabelType.SubtitleText;
                        tvQuantityPurchased.SetTextSize(Android.Util.ComplexUnitType.Px, StaticHelper.ConvertDpToPixels(12, mActivity));
                    }

                    mllServiceStack.AddView(linearLayout);
                    ++index;

                }
            }

            // The add-on button is offered only for appointments that are not Completed and not
            // Cancelled. One of two sources must also exist: a controller together with a service,
            // or a list of available add-ons on the appointment.
            if (pItem.Status != (int)AppointmentStatus.Completed && pItem.Status != (int)AppointmentStatus.Cancelled)
            {
                if (((AWController != null && pItem.Service != null) || pItem.AvailableAddOns != null))
                {
                    List<BIAddOn> availableAddOns = new List<BIAddOn>();

                    if (AWController != null)
                    {
                        if (pItem.Service != null)
                        {
                            if (pItem.Service.AddOns != null)
                            {
                                // locationId stays 0 unless a store location is set. For a mobile
                                // booking, it comes from the distance record's FromLocationId, and
                                // only when both the mobile address and the distance exist. A null
                                // FromLocationId also gives 0.
                                long locationId = 0;

                                if (AWController.mRequestItem.StoreLocation != null)
                                    locationId = AWController.mRequestItem.StoreLocation.LocationId;
                                else if (AWController.mRequestItem.IsMobile)
                                {
                                    if (AWController.mRequestItem.MobileAddress != null
                                        && AWController.mRequestItem.MobileLocationDistance != null)
                                        locationId = AWController.mRequestItem.MobileLocationDistance.FromLocationId ?? 0;
                                }

                                // The gate checks AWController.mService: at least one of its
                                // add-ons must be offered at locationId, and AddOnsAllowed must be
                                // true. The list itself comes from pItem.Service and keeps only
                                // zero-minute add-ons at that location. Example: for location 7
                                // with A (0 min, at 7), B (15 min, at 7) and C (0 min, at 3), only
                                // A is kept.
                                if (AWController.mService.AddOns.Count(x => x.Locations.Select(l => l.LocationId).Contains(locationId)) > 0 && AWController.mService.AddOnsAllowed)
                                {
                                    availableAddOns = pItem.Service.AddOns.Where(x => x.TimeInMinutes == 0 && x.Locations.Select(l => l.LocationId).Contains(locationId)).ToList();
                                }
                            }
                        }
                    }
                    else if (pItem.AvailableAddOns != null)
                    {
                        if (pItem.AvailableAddOns.Count > 0)
                        {
                            // Without a controller, only zero-minute add-ons from AvailableAddOns
                            // are offered. An empty AvailableAddOns list leaves availableAddOns
                            // empty, so no button is built.
                            availableAddOns = pItem.AvailableAddOns.Where(x => x.TimeInMinutes == 0).ToList();

                            if (pItem.SelectedAddOns != null)
                            {
                                foreach (var availAddOn in availableAddOns)
                                {
                                    // Each offered add-on that is already selected gets its name,
                                    // price and purchased quantity overwritten from the selected
                                    // entry with the same AddOnId. This way the picker opens
                                    // showing the current selection.
                                    var existingAddOn = pItem.SelectedAddOns.FindIndex(x => x.AddOnId == availAddOn.AddOnId);
                                    if (existingAddOn >= 0)
                                    {
                                        availAddOn.Name = pItem.SelectedAddOns[existingAddOn].Name;
                                        availAddOn.Price = pItem.SelectedAddOns[existingAddOn].Price;
                                        availAddOn.QuantityPurchased = pItem.SelectedAddOns[existingAddOn].QuantityPurchased;
                                    }
                                }
                            }
                        }
                    }

                    // The button exists only if at least one add-on passed the filters above.
                    if (availableAddOns.Count > 0)
                    {
                        var addonButtonLayoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                        addonButtonLayoutParams.SetMargins(0, 0, 0, (int)StaticHelper.ConvertDpToPixels(10, mActivity));
                        var addOnText1 = new SpannableStringBuilder();
                        string plusStr1 = "+ " + BookItCore.AppLocalization.Labels.appt_ChooseAddOns;

                        // The label defaults to the choose add-ons text. Once something is
                        // selected, it reads as a reselect label for a saved appointment
                        // (AppointmentId greater than 0). Otherwise it reads as add more / Change.
                        if (pItem.SelectedAddOns != null && pItem.SelectedAddOns.Count > 0)
                        {
                            if (pItem.AppointmentId > 0)
                                plusStr1 = "+ " + Labels.appt_reselectAddOns;
                            else
                            {
                                plusStr1 = "+ " + Labels.common_addMore + " / Change";
                            }
                        }

                        var addOnSpannable1 = new SpannableString(plusStr1);

                        // Both spans cover the whole text, from 0 to its length, so the full label
                        // is black in the theme's subtitle font.
                        addOnSpannable1.SetSpan(new ForegroundColorSpan(Color.Black), 0, addOnSpannable1.Length(), SpanTypes.ExclusiveInclusive);
                        addOnSpannable1.SetSpan(new CustomTypefaceSpan(BookItApp.Theme.SubtitleFont), 0, addOnSpannable1.Length(), SpanTypes.ExclusiveInclusive);
                        addOnText1.Append(addOnSpannable1);

                        var addOnsButton = new TextView(mActivity);
                        addOnsButton.LayoutParameters = addonButtonLayoutParams;
                        addOnsButton.SetPadding(paddingDimension, paddingDimension, paddingDimension, paddingDimension);

                        addOnsButton.TextFormatted = addOnText1;
                        addOnsButton.Clickable = true;
                        addOnsButton.Enabled = true;

                        // A click opens the picker with this fragment, the appointment and the
                        // filtered list. It replaces flContainer when a controller is present and
                        // standard_detail_container otherwise. The back-stack entry
                        // "addOnsFragment" lets Back return to this screen.
                        LocalOnClickListener onClickListener = new LocalOnClickListener();
                        onClickListener.HandleOnClick = () =>
                        {
                            FragmentTransaction transaction = ((AppCompatActivity)mActivity).SupportFragmentManager.BeginTransaction();
                            

                            AWAddOnsSelection _frag = new AWAddOnsSelection(this, pItem, availableAddOns);

                            if (AWController != null)
                            {
                                transaction.Replace(Resource.Id.flContainer, _frag);
                            }
                            else
                            {
                                transaction.Replace(Resource.Id.standard_detail_container, _frag);
                            }
                            transaction.AddToBackStack("addOnsFragment");
                            transaction.Commit();
                        };
                        addOnsButton.SetOnClickListener(onClickListener);

                        mllServiceStack.AddView(addOnsButton);

                        // A one-pixel, half-transparent gray line goes under the button only when
                        // mAppointments holds exactly one appointment.
                        if (mAppointments.Count == 1)
                        {
                            var seperator = new View(mActivity);

                            seperator.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, 1);
                            seperator.Alpha = 0.5f;
                            seperator.SetBackgroundColor(Color.LightGray);

                            mllServiceStack.AddView(seperator);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shows the appointment's forms in a list inside mllServiceStack. If it has none and a
        /// controller has quote forms, each quote form is embedded as a web page fragment instead.
        /// An appointment with a null or empty Forms list and no controller adds nothing.
        /// </summary>
        public void SetFormsList(APPAppointmentItem pAppt)
        {
            if (pAppt.Forms != null && pAppt.Forms.Count > 0)
            {
                // The list view and adapter are created only once. Later calls rebind the adapter
                // to the new forms and notify it. Both branches add the list view to
                // mllServiceStack.
                if (mFormsListView == null || mFormsAdapter == null)
                {
                    mFormsListView = new WrappableListView(mActivity);

                    var paramsListView = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);

                    mFormsListView.LayoutParameters = paramsListView;

                    mFormsAdapter = new FormsAdapter(mActivity, pAppt.Forms, Labels.form_forms_required);
                    mFormsListView.Adapter = mFormsAdapter;

                    mllServiceStack.AddView(mFormsListView);
                }
                else
                {
                    mFormsAdapter.SetSource(pAppt.Forms, Labels.form_forms_required);
					mFormsAdapter.NotifyDataSetChanged();
                    mllServiceStack.AddView(mFormsListView);
                }

                // Asks for a new layout pass and redraw so the wrapping list is measured with its
                // new rows.
                View.RequestLayout();
                View.Invalidate();
                mllServiceStack.Invalidate();
            }
            else
            {
                if(AWController != null)
                {
                    if(AWController.mQuoteForms != null)
                    {
                        if (AWController.mQuoteForms.Count > 0)
                        {
                            // The loader is shown, and the container and the
                            // mFormWebViewContainers map are reset. Afterwards the map holds only
                            // the frames built in this pass, keyed by each form's Index.
                            pbFormsLoader.Visibility = ViewStates.Visible;

                            mllFormsContainer.RemoveAllViews();
                            AWController.mFormWebViewContainers = new Dictionary<long, FrameLayout>();

                            // Every form fragment is added in this one transaction, and it is
                            // committed once after the loop.
                            var transaction = ((FragmentActivity)AWController).SupportFragmentManager.BeginTransaction();

                            int lastItemId = 0;
                            foreach (var item in AWController.mQuoteForms)
                            {
                                // Each form gets a new page instance pointed at its FormUrl, which
                                // is turned into a support fragment for the frame.
                                item.PageInstance = new FormExtPageCS();
                                item.PageInstance.SetUri(item.FormUrl);

                                var fragment = item.PageInstance.CreateSupportFragment(mActivity);

                                var frameLayout = new FrameLayout(mActivity);

                                // Frame ids are 101 plus the form's Index, so Index values 0, 1
                                // and 2 give ids 101, 102 and 103. A repeated Index would repeat
                                // an id, and Dictionary.Add then throws an ArgumentException.
                                frameLayout.Id = 101 + (int)item.Index;

                                // Each frame starts 10 px tall and is placed below the previous
                                // frame's id. The first frame, with lastItemId still 0, is aligned
                                // to the parent's top, so the forms stack vertically.
                                RelativeLayout.LayoutParams frameLayoutParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, 10);
                                if (lastItemId > 0)
                                {
                                    frameLayoutParams.AddRule(LayoutRules.Below, lastItemId);
                                }
                                else frameLayoutParams.AddRule(LayoutRules.AlignParentTop);

                                frameLayout.LayoutParameters = frameLayoutParams;

                                frameLayout.SetBackgroundColor(Color.White);

                                mllFormsContainer.AddView(frameLayout);

                                // The fragment goes into the frame with that id and is tagged with
                                // its form URL.
                                transaction.Add(frameLayout.Id, fragment, item.FormUrl);
                                AWController.mFormWebViewContainers.Add(item.Index, frameLayout);

                                // When the page reports its content height, the height is stored
                                // on the item and the frame is resized to that height plus 100,
                                // converted from dp. Example: a report of 400 gives a 500 dp
                                // frame.
                                item.PageInstance.Resize = (height) =>
                                {
                                    item.Height = height;
                                    frameLayout.LayoutParameters.Height = (int)StaticHelper.ConvertDpToPixels(height + 100, mActivity);
                                    frameLayout.Invalidate();
                                };

                                // Each validity change is stored on the item, and the controller's
                                // button text is refreshed so it reflects every form's state.
                                item.PageInstance.Validation = (isValid) =>
                                {
                                    item.IsValid = isValid;
                                    AWController.SetButtonText();
                                };

                                // While a touch is inside a form, the list view is told not to
                                // intercept it, and this is released when the touch ends. Without
                                // it, gestures in the form would scroll the list.
                                item.PageInstance.TouchStart = () => { System.Console.WriteLine("touch"); mListView.RequestDisallowInterceptTouchEvent(true); };

                                item.PageInstance.TouchEnd = () => { System.Console.WriteLine("touch"); mListView.RequestDisallowInterceptTouchEvent(false); };

                                // Submission marks the item and refreshes the button text. The
                                // success screen is posted to the UI thread because the callback
                                // may arrive from another thread.
                                item.PageInstance.Submitted = () =>
                                {
                                    item.IsSubmitted = true;
                                    AWController.SetButtonText();
                                    // The booking is done once every quote form is in (as in SetupEmbeddedForm).
                                    if (AWController.CheckIfFormsSubmitted())
                                    {
                                        mActivity.RunOnUiThread(ShowSuccessBookScreen);
                                    }
                                };

                                // Both the container and the frame ask their parents not to
                                // intercept touches when they are set up.
                                mllFormsContainer.RequestDisallowInterceptTouchEvent(true);
                                frameLayout.RequestDisallowInterceptTouchEvent(true);

                                lastItemId = frameLayout.Id;
                            }
                            transaction.Commit();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds the appointment by service id, start time and employee id, and does nothing if no
        /// entry matches. A zero-minute add-on is removed at once without asking. For a timed
        /// add-on, the user first sees an alert, and the alert's wording depends on the company's
        /// StickyBooking setting.
        /// </summary>
        public void RemoveAddOnForItem(BIAddOn pItem, APPAppointmentItem pRequestItem)
        {
            var index = mAppointments.FindIndex(x => x.ServiceId == pRequestItem.ServiceId &&
                                      x.TimeFrom == pRequestItem.TimeFrom &&
                                      x.Staff.EmployeeId == pRequestItem.Staff.EmployeeId);

            if (index >= 0)
            {
                if(pItem.TimeInMinutes == 0)
                {
                    // The completion handler runs after the server call returns and shows a toast
                    // naming the removed add-on.
                    ConfirmRemoveAddOn(pItem, index, () => {
                        mActivity.ToastMessage(String.Format(Labels.appt_removedAddon, pItem.Name), ToastMessageStatus.Info);
                    });
                }
                else
                {
                    // With sticky booking, confirming drops the add-on from the local selection
                    // only, and no server call is made here. The user is then sent to pick a new
                    // date and time.
                    if (BookItApp.CurrentCompany.StickyBooking)
                    {
                        mActivity.Alert(BookItCore.AppLocalization.Labels.appt_requireReselectAvailability,
                              string.Format(BookItCore.AppLocalization.Messages.appt_removeTimedAddOn_reselectDateAndTime, pItem.Name), Labels.common_yes, Labels.common_no_keepWhatIHave, () =>
                              {
                                  mAppointments[index].SelectedAddOns = mAppointments[index].SelectedAddOns.Where(x => x.AddOnId != pItem.AddOnId).ToList();

                                  // Records which appointment the date-time fragment is working
                                  // on. That fragment replaces flContainer, tagged
                                  // "ReselectAvailability", with its own back-stack entry.
                                  mAppointmentReselectDateTimeTarget = mAppointments[index];
                                  AWDateTimeFragment _frag = new AWDateTimeFragment(this);
                                  FragmentTransaction transaction = ((AppCompatActivity)mActivity).SupportFragmentManager.BeginTransaction();
                                  transaction.Replace(Resource.Id.flContainer, _frag, "ReselectAvailability");
                                  transaction.AddToBackStack("reselectAvailabilityFragment");
                                  transaction.Commit();
                              });
                    }
                    else
                    {
                        // Without sticky booking, confirming goes through the same path as a
                        // zero-minute add-on: remove locally, call the server, then show a toast.
                        mActivity.Alert(BookItCore.AppLocalization.Labels.appt_removeAddOn,
                              string.Format(Messages.appt_removeTimedAddOn_alert, pItem.Name), Labels.common_yes, Labels.common_no_keepWhatIHave, () =>
                              {
                                  ConfirmRemoveAddOn(pItem, index, () => {
                                      mActivity.ToastMessage(String.Format(Labels.appt_removedAddon, pItem.Name), ToastMessageStatus.Info);
                                  });
                              });
                    }
                }
            }
        }

        /// <summary>
        /// Applies the picker's result to the first appointment. Nothing happens when the added,
        /// changed and deleted lists are all null or empty. Otherwise a worker thread sends the
        /// additions, then the changes, then the deletions, each as its own call, and the screen is
        /// rebuilt afterwards whatever the results were.
        /// </summary>
        public void SelectAddOnsForExistingAppointment(List<BIAddOn> added, List<BIAddOn> deleted, List<BIAddOn> changed)
        {
            // A null selection is replaced by an empty list before it is read.
            if (mAppointments[0].SelectedAddOns == null)
                mAppointments[0].SelectedAddOns = new List<BIAddOn>();

            var convertedSelected = mAppointments[0].SelectedAddOns.ToList();

            // show spinner + call web service
            bool hasAdded = added?.Count > 0;

            bool hasChanged = changed?.Count > 0;
            bool hasDeleted = deleted?.Count > 0;

            if (hasAdded || hasChanged || hasDeleted)
            {
                // Holds the message of the most recent failing call. A later failure overwrites an
                // earlier one.
                string errorMessage = "";
                ProgressDialog progressDialog = new ProgressDialog(mActivity);
                // The dialog from GetLoadingDialog replaces the one constructed just above, and it
                // is dismissed after the UI work is posted.
                progressDialog = StaticHelper.GetLoadingDialog(mActivity);

                ThreadPool.QueueUserWorkItem(state =>
                {
                    List<BIAddOn> addedIns = new List<BIAddOn>(added);
                    if (hasAdded)
                    {
                        WebServiceManager _manager = new WebServiceManager();
                        AppointmentCallback callback = _manager.AddAddOnsToAppointment(AppSession.UserGuid, mAppointments[0].AppointmentId,
                                                                                   mAppointments[0].Index, addedIns,
                                                                                   AppSession.CurrentCompany.CompanyId);

                        // After the add call, addedIns holds the add-ons the server reports as
                        // added instead of the requested ones.
                        addedIns = callback.AddOnsAdded;

                        if (callback.Error != null)
                        {
                            if (callback.Error != null)
                                errorMessage = callback.Error.Message;
                        }
                    }

                    if (hasChanged)
                    {
                        WebServiceManager _manager = new WebServiceManager();
                        AppointmentCallback callback = _manager.ChangeAddOnsForAppointment(AppSession.UserGuid, mAppointments[0].AppointmentId,
                                                                                       mAppointments[0].Index, changed,
                                                                                       AppSession.CurrentCompany.CompanyId);

                        if (callback.Error != null)
                        {
                            if (callback.Error != null)
                                errorMessage = callback.Error.Message;
                        }
                    }

                    if (hasDeleted)
                    {
                        WebServiceManager _manager = new WebServiceManager();
                        AppointmentCallback callback = _manager.RemoveAddOnsFromAppointment(AppSession.UserGuid, mAppointments[0].AppointmentId,
                                                                                        mAppointments[0].Index, deleted,
                                                                                        AppSession.CurrentCompany.CompanyId);

                        if (callback.Error != null)
                        {
                            if (callback.Error != null)
                                errorMessage = callback.Error.Message;
                        }
                    }

                    // On the UI thread, the first appointment's location, service, service id,
                    // selection and staff are cleared. Then a new AppointmentDetailFragment built
                    // from the same mAppointments list replaces standard_detail_container, with an
                    // unnamed back-stack entry.
                    mActivity.RunOnUiThread(() =>
                    {
                        // remove all state in mAppointments
                        mAppointments[0].StoreLocation = null;
                        mAppointments[0].Service = null;
                        mAppointments[0].ServiceId = 0;
                        mAppointments[0].SelectedAddOns = new List<BIAddOn>();
                        mAppointments[0].Staff = null;

                        AppointmentDetailFragment frag = new AppointmentDetailFragment(mAppointments);
                        FragmentTransaction transaction = ((AppCompatActivity)mActivity).SupportFragmentManager.BeginTransaction();
                        transaction.Replace(Resource.Id.standard_detail_container, frag);
                        transaction.AddToBackStack(null);
                        transaction.Commit();
                    });

                    progressDialog.Dismiss();
                });
            }
        }

        /// <summary>
        /// Removes every selected entry with the add-on's AddOnId from the appointment at
        /// pAddOnIndex before calling the server. The screen therefore changes even before the call
        /// returns. On the UI thread afterwards, it dismisses the controller if present and then
        /// runs completionHandler.
        /// </summary>
        public void ConfirmRemoveAddOn(BIAddOn pItem, int pAddOnIndex, Action completionHandler)
        {
            mAppointments[pAddOnIndex].SelectedAddOns = mAppointments[pAddOnIndex].SelectedAddOns.Where(x => x.AddOnId != pItem.AddOnId).ToList();
            ShowLoading();

            ThreadPool.QueueUserWorkItem(state =>
            {
                WebServiceManager _manager = new WebServiceManager();
                AppointmentCallback callback = _manager.RemoveAddOnFromAppointment(AppSession.UserGuid, pItem.AddOnId,
                                                                                   mAppointments[pAddOnIndex].AppointmentId,
                                                                                   mAppointments[pAddOnIndex].Index,
                                                                                   AppSession.CurrentCompany.CompanyId);

                mActivity.RunOnUiThread(() =>
                {
                    if(AWController != null)
                        AWController.Dismiss();

                    completionHandler();
                });
            });
        }

        /// <summary>
        /// Asks the user to confirm, naming the service. Only on confirmation does it call the
        /// server for the appointment at pIndex. Then it dismisses any controller and rebuilds the
        /// detail screen from mAppointments in standard_detail_container.
        /// </summary>
        public void RemoveServiceFromAppointment(int pIndex)
        {
            var serviceName = mAppointments[pIndex].ServiceName;

            string message = string.Format(Messages.appt_removeAddedSvc_prompt, serviceName);
            mActivity.AlertPrompt(Labels.appt_removeService, message, () => 
            {
                ProgressDialog progressDialog = new ProgressDialog(mActivity);
                progressDialog = StaticHelper.GetLoadingDialog(mActivity);

                string error = "";

                ThreadPool.QueueUserWorkItem(state =>
                {
                    WebServiceManager _manager = new WebServiceManager();

                    AppointmentCallback callback = _manager.RemoveServiceFromAppointment(AppSession.UserGuid, mAppointments[pIndex].AppointmentId, mAppointments[pIndex].Index, AppSession.CurrentCompany.CompanyId);

                    mActivity.RunOnUiThread(() =>
                    {
                        if (AWController != null)
                            AWController.Dismiss();

                        AppointmentDetailFragment frag = new AppointmentDetailFragment(mAppointments);
                        FragmentTransaction transaction = ((AppCompatActivity)mActivity).SupportFragmentManager.BeginTransaction();
                        transaction.Replace(Resource.Id.standard_detail_container, frag);
                        transaction.AddToBackStack(null);
                        transaction.Commit();
                    });

                    progressDialog.Dismiss();
                });
              
                
            });
        }

        /// <summary>
        /// Redeems a coupon or package discount for the first appointment on a worker thread, and
        /// the button shows loading until the UI update finishes. On success, the appointment takes
        /// the server's pricing. On an error, the message is shown in an alert. Either way, the
        /// button's loading state ends.
        /// </summary>
        public void RedeemCoupon(BIServiceDiscount pDiscount, LoadingButton pButton)
        {
            pButton.ShowLoading();
            ThreadPool.QueueUserWorkItem(state =>
            {
                WebServiceManager _manager = new WebServiceManager();
                CouponCallback _callback = _manager.RedeemCouponForAppointment(AppSession.UserGuid, AppSession.CurrentCompany.CompanyId, pDiscount.IsPackage,
                                                                               pDiscount.DiscountId, mAppointments[0].AppointmentId, mAppointments[0].Index);

                _manager = null;
                mActivity.RunOnUiThread(() =>
                {
                    if (_callback.Error == null)
                    {
                        mAppointments.First().PricingDetails = _callback.Appointment.PricingDetails;

                        var discount = pDiscount; 
                        // The applied discount combines values from both sources. DiscountAmount
                        // and ServiceDiscountId come from the server's result, and every other
                        // field comes from the passed-in discount.
                        mAppointments.First().PricingDetails.AppliedDiscount = new BIServiceDiscount()
                        {
                            DiscountAmount = _callback.Appointment.PricingDetails.AppliedDiscount.DiscountAmount,
                            IsPackage = discount.IsPackage,
                            ServiceDiscountId = _callback.Appointment.PricingDetails.AppliedDiscount.ServiceDiscountId,
                            Title = discount.Title,
                            PackageName = discount.PackageName,
                            PackagePurchaseId = discount.PackagePurchaseId,
                            PackageId = discount.PackageId,
                            CouponId = discount.CouponId,
                            Description = discount.Description,
                            PromoCode = discount.PromoCode,
                            PricingId = discount.PricingId,
                            ServiceId = discount.ServiceId
                        };

                        // A package redeem records only mAppliedPackageId. A coupon records both
                        // mAppliedCouponId and the appointment's CouponId.
                        // RefreshDiscountPayLayout then redraws the totals from these values.
                        if (pDiscount.IsPackage)
                        {
                            mAppliedPackageId = pDiscount.PackageId;

                        }
                        else
                        {
                            mAppliedCouponId = pDiscount.CouponId;
                            mAppointments.First().CouponId = pDiscount.CouponId;
                        }

                        RefreshDiscountPayLayout(mActivity, null, null);
                    }
                    else
                    {
                        mActivity.AlertError(_callback.Error.Message);
                    }

                    pButton.HideLoading();
                });
            });
        }

        /// <summary>
        /// Removes any redeemed coupon from the first appointment on a worker thread. On success,
        /// it takes the server's pricing, clears the applied discount and both coupon ids, and
        /// shows a toast. mAppliedPackageId is left as it is.
        /// </summary>
        public void UnredeemCoupons(LoadingButton pButton)
        {
            pButton.ShowLoading();
            ThreadPool.QueueUserWorkItem(state =>
            {
                WebServiceManager _manager = new WebServiceManager();
                CouponCallback _callback = _manager.UnredeemCouponForAppointment(AppSession.UserGuid, AppSession.CurrentCompany.CompanyId,
                                                                               mAppointments[0].AppointmentId, mAppointments[0].Index);

                _manager = null;
                mActivity.RunOnUiThread(() =>
                {
                    if (_callback.Error == null)
                    {
                        mAppointments.First().PricingDetails = _callback.Appointment.PricingDetails;
                        mAppointments.First().PricingDetails.AppliedDiscount = null;
                        mAppliedCouponId = null;
                        mAppointments.First().CouponId = null;

                        mActivity.ToastMessage(Messages.appt_couponUnredeemed, ToastMessageStatus.Info);
                    }
                    else
                    {
                        mActivity.AlertError(_callback.Error.Message);
                    }

                    pButton.HideLoading();
                });
            });
        }

        /// <summary>
        /// Applies a package to the matching appointment and re-prices all of mAppointments through
        /// ScheduleAppointment. When more than one package is available and none is given, it opens
        /// SelectListActivity so the user can choose, and the result comes back under
        /// Req_RecievePackageSelectionFromList.
        /// </summary>
        public void RedeemFromPackage(APPAppointmentItem pAppt, LoadingButton pButton, bool pAnimate, APPUserPackages pRedeemSpecificPackage)
        {
            if (pAppt.PackagesAvailableIn.Count > 1)
            {
                if (pRedeemSpecificPackage != null)
                {
                    var pAnimateAlias = pAnimate;

                    if (pAnimateAlias)
                        pButton.ShowLoading();

                    // The given package is matched against the available ones by PackageId. The
                    // appointment's package ids come from the matched entry, and RedeemablePackage
                    // is set to the package that was passed in.
                    var packageSelected = pAppt.PackagesAvailableIn.Where(x => x.PackageId == pRedeemSpecificPackage.PackageId).FirstOrDefault();
                    // For a package whose options are not redeemable, the button is reset to the
                    // upper-case redeem label. The code below still runs.
                    if (!packageSelected.PackageOptions.IsRedeemable)
                    {
                        mActivity.RunOnUiThread(() =>
                        {
                            pButton.HideLoading();
                            pButton.SetValue(null, Labels.common_redeem.ToUpper());
                        });
                    }

                    // The same key of service id, start time and employee id as elsewhere in this
                    // class picks the entry in mAppointments that is changed.
                    int apptIndex = mAppointments.FindIndex(x => x.ServiceId == pAppt.ServiceId &&
                                  x.TimeFrom == pAppt.TimeFrom &&
                                  x.Staff.EmployeeId == pAppt.Staff.EmployeeId);

                    mAppointments[apptIndex].PackageId = packageSelected.PackageId;
                    mAppointments[apptIndex].PackagePurchaseId = packageSelected.PackagePurchaseId;
                    mAppointments[apptIndex].RedeemablePackage = pRedeemSpecificPackage;
                    // The coupon id, the applied discount and mAppliedCouponId are cleared when
                    // the package is set. This keeps a coupon and a package from being applied
                    // together.
                    mAppointments[apptIndex].CouponId = null;
                    mAppointments[apptIndex].PricingDetails.AppliedDiscount = null;
                    mAppliedCouponId = null;
                    mAppliedPackageId = packageSelected.PackageId;
                    mAppliedPurchasedPackageId = packageSelected.PackagePurchaseId;

                    ThreadPool.QueueUserWorkItem(state =>
                    {
                        WebServiceManager _manager = new WebServiceManager();
                        // ScheduleAppointment receives the whole mAppointments list. On success,
                        // the returned appointment replaces the entry, marked Enabled and
                        // IsHeader. On an error, the local package fields set above stay in place.
                        // The layout is refreshed in both cases.
                        AppointmentCallback _callback = _manager.ScheduleAppointment(AppSession.UserGuid, mAppointments, AppSession.CurrentCompany.CompanyId);

                        APPAppointmentItem __appointment;
                        if (!_callback.ErrorHasOccurred)
                        {
                            __appointment = _callback.Appointment;
                            __appointment.Enabled = true;
                            __appointment.IsHeader = true;

                            mAppointments[apptIndex] = __appointment;
                        }

                        mActivity.RunOnUiThread(() =>
                        {
                            RefreshDiscountPayLayout(mActivity, null, null);


                            if (pAnimateAlias)
                                pButton.HideLoading();
                        });
                    });
                }
                else
                {
                    Intent selectionIntent = new Intent(mActivity, typeof(SelectListActivity));
                    // The list shows each package's name, and PackagePurchaseId serves as the item
                    // id. The items and instructions are passed as JSON extras.
                    var selectListItems = pAppt.PackagesAvailableIn.Select(x => new SelectListItem(x.PackagePurchaseId, x.PackageName, "")).ToList();
                    selectionIntent.PutExtra("items", Newtonsoft.Json.JsonConvert.SerializeObject(selectListItems));
                    selectionIntent.PutExtra("instructions", Messages.package_redeem_choosePackage);

                    // The sender carries only service id, start time and employee id, the same key
                    // used to find the appointment, so the result can be matched to its entry
                    // later.
                    APPAppointmentItem senderAppointment = new APPAppointmentItem()
                    {
                        ServiceId = pAppt.ServiceId,
                        TimeFrom = pAppt.TimeFrom,
                        Staff = new BIEmployee()
                        {
                            EmployeeId = pAppt.Staff.EmployeeId
                        }
                    };

                    selectionIntent.PutExtra("sender", Newtonsoft.Json.JsonConvert.SerializeObject(senderAppointment));
                    StartActivityForResult(selectionIntent, (int)RequestsAndResults.Req_RecievePackageSelectionFromList);
                }
            }
            else
            {
                // This branch handles one available package, or more than one when a specific
                // package was given. First() needs at least one package and throws
                // InvalidOperationException on an empty list. Here RedeemablePackage is set to
                // pRedeemSpecificPackage, which can be null.
                var pAnimateAlias = pAnimate;

                if (pAnimateAlias)
                    pButton.ShowLoading();

                var packageSelected = pAppt.PackagesAvailableIn.First();
                if (!packageSelected.PackageOptions.IsRedeemable)
                {
                    mActivity.RunOnUiThread(() =>
                    {
                        pButton.HideLoading();
                        pButton.SetValue(null, Labels.common_redeem.ToUpper());
                    });
                }

                int apptIndex = mAppointments.FindIndex(x => x.ServiceId == pAppt.ServiceId &&
                              x.TimeFrom == pAppt.TimeFrom &&
                              x.Staff.EmployeeId == pAppt.Staff.EmployeeId);

                mAppointments[apptIndex].PackageId = packageSelected.PackageId;
                mAppointments[apptIndex].PackagePurchaseId = packageSelected.PackagePurchaseId;
                mAppointments[apptIndex].RedeemablePackage = pRedeemSpecificPackage;
                mAppointments[apptIndex].CouponId = null;
                mAppointments[apptIndex].PricingDetails.AppliedDiscount = null;
                mAppliedCouponId = null;
                mAppliedPackageId = packageSelected.PackageId;
                mAppliedPurchasedPackageId = packageSelected.PackagePurchaseId;

                ThreadPool.QueueUserWorkItem(state =>
                {
                    WebServiceManager _manager = new WebServiceManager();
                    AppointmentCallback _callback = _manager.ScheduleAppointment(AppSession.UserGuid, mAppointments, AppSession.CurrentCompany.CompanyId);

                    APPAppointmentItem __appointment;
                    if (!_callback.ErrorHasOccurred)
                    {
                        __appointment = _callback.Appointment;
                        __appointment.Enabled = true;
                        __appointment.IsHeader = true;

                        mAppointments[apptIndex] = __appointment;
                    }

                    mActivity.RunOnUiThread(() =>
                    {
                        RefreshDiscountPayLayout(mActivity, null, null);


                        if (pAnimateAlias)
                            pButton.HideLoading();
                    });
                });
            }
        }

        /// <summary>
        /// Clears the package from the matching appointment, from the fragment's applied package
        /// fields and from the controller's mRedeemFromPackage. It then re-prices all of
        /// mAppointments the same way RedeemFromPackage does. The coupon fields are not changed.
        /// </summary>
        public void UnRedeemFromPackage(APPAppointmentItem pAppt, LoadingButton pButton)
        {
            if (AWController != null)
                AWController.mRedeemFromPackage = null;

            var displayBackground = BookItApp.Theme;

            int apptIndex = mAppointments.FindIndex(x => x.ServiceId == pAppt.ServiceId &&
                          x.TimeFrom == pAppt.TimeFrom &&
                          x.Staff.EmployeeId == pAppt.Staff.EmployeeId);

            mAppointments[apptIndex].PackageId = null;
            mAppointments[apptIndex].PackagePurchaseId = null;
            mAppointments[apptIndex].RedeemablePackage = null;

            mAppliedPackageId = null;
            mAppliedPurchasedPackageId = null;
            pButton.ShowLoading();

            ThreadPool.QueueUserWorkItem(state =>
            {
                WebServiceManager _manager = new WebServiceManager();
                // On success, the server's appointment replaces the entry, marked Enabled and
                // IsHeader. The layout is refreshed and the button's loading state ends either
                // way.
                AppointmentCallback _callback = _manager.ScheduleAppointment(AppSession.UserGuid, mAppointments, AppSession.CurrentCompany.CompanyId);

                APPAppointmentItem __appointment;
                if (!_callback.ErrorHasOccurred)
                {
                    __appointment = _callback.Appointment;
                    __appointment.Enabled = true;
                    __appointment.IsHeader = true;
                    
                    mAppointments[apptIndex] = __appointment;
                }

                mActivity.RunOnUiThread(() =>
                {
                    RefreshDiscountPayLayout(mActivity, null, null);

                    pButton.HideLoading();
                });
            });
        }
    }
}
