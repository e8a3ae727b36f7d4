/*
 * Displays one consultation: its service, location line, instructions, a row of photo slots and an
 * embedded chat, with a floating panel that animates between a raised and a lowered position.
 * Views are looked up in OnViewCreated, which then runs StartSetup. StartSetup adds the chat as a
 * child fragment, fills the text, and fetches photos on a thread-pool thread, returning to the UI
 * thread to build the photo slots. The consultation object is state shared by every method: the
 * constructor stores it and serializes it into the arguments, OnCreate restores it, and the
 * refresh prompt can replace it with the first consultation the web handler returns. Tapping a
 * photo opens a preview fragment on the activity's back stack, and pausing calls UpdateLastReadFor
 * with the consultation id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Support.V7.App;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using TelleLio.AndroidAdmin.Animations;
using TelleLio.AndroidAdmin.Helpers;
using TelleLio.AndroidAdmin.Listeners;
using TelleLio.Models.Enums;
using TelleLio.Models.Models;
using Plugin.Connectivity;
using SharedCore.Domain;
using SharedCore.WebServices;
using FragmentManager = Android.Support.V4.App.FragmentManager;
using FragmentTransaction = Android.Support.V4.App.FragmentTransaction;

namespace TelleLio.AndroidAdmin.Fragments
{
    public class AppConsultFragment : Android.Support.V4.App.Fragment
    {
        private const int RESULT_CAPTURE_CAMERA = 0;
        private const int RESULT_PICK_IMAGE = 1;


        #region Variables and Control Declarations

        private Activity mActivity;
        /// <summary>
        /// Kept from OnCreateView so the floating panel's touch listener can be built with the
        /// fragment's container.
        /// </summary>
        private ViewGroup mParentContainer;

        private LinearLayout llDetailContainer;
        private ThemeTextView tvService;
        private ThemeTextView tvLocation;
        private ThemeTextView tvInstructions;
        private LinearLayout llPhotosStack;

        private LinearLayout llFloatingView;
        private ImageView ivToggleView;

        private FrameLayout flChat;

        private int mCurrentPickingViewTag = -1;
        /// <summary>
        /// Decoded photo bitmaps, indexed by slot tag minus one; the preview fragment receives this
        /// whole array.
        /// </summary>
        private Bitmap[] mPhotos = null;
        private byte[][] mPhotosToUpload = null;
        /// <summary>
        /// Number of photo slots SetEmptyPhotoViews creates. It stays 0 until the photo fetch
        /// succeeds, and with 0 the photo row is hidden.
        /// </summary>
        private long mRequestPhotosAllowed = 0;

        private ChatFragment mChatFragment;

        /// <summary>
        /// Read by nearly every method without a null check, so it must be set by the constructor
        /// or restored in OnCreate before the view is created.
        /// </summary>
        public BIServiceConsultation mConsultation = null;
        public APPAddress mForAppointmentAddress = null;
        private Android.Net.Uri mCurrentPicURI;

        private bool mInitLoadDone = false;

        /// <summary>
        /// True while the floating panel is in the raised position; the toggle click uses it to
        /// choose the opposite move.
        /// </summary>
        private bool mIsListUp = false;
        private ViewMarginAnimation mFloatingViewAnimation;

        #endregion


        #region Constructors

        public AppConsultFragment()
        {
            
        }

        /// <summary>
        /// The consultation is also kept in the arguments bundle, so the framework can recreate
        /// this fragment with it.
        /// </summary>
        public AppConsultFragment(BIServiceConsultation pConsultation)
        {
            mConsultation = pConsultation;
            var args = new Bundle();
            args.PutString("consult", Newtonsoft.Json.JsonConvert.SerializeObject(pConsultation));
            Arguments = args;
        }

        #endregion


        #region Base Method Overrides

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The parameterless constructor leaves the consultation null, so the JSON stored under
            // "consult" is deserialized to restore it.
            if (mConsultation == null && Arguments != null)
            {
                mConsultation = Newtonsoft.Json.JsonConvert.DeserializeObject<BIServiceConsultation>(Arguments.GetString("consult"));
            }

            // Create your fragment here
            mActivity = Activity;
        }

        public void TriggerUpdateBroadcast()
        {
            // The broadcast goes through LocalBroadcastManager, so only receivers registered with
            // that manager in this process see it; they get the consultation id under "consultId".
            Intent updateIntent = new Intent(BroadcastKeys.InAppConsultation);
            updateIntent.PutExtra("consultId", mConsultation.ServiceConsultationId);
            LocalBroadcastManager.GetInstance(mActivity).SendBroadcast(updateIntent);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // The layout is inflated without attaching it. The fragment manager adds the returned
            // view to the container.
            View view = inflater.Inflate(Resource.Layout.dialog_app_consult, container, false);

            mParentContainer = container;

            // Use this to return your custom view for this Fragment
            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // Theme and activity are read here but not used further in this method.
            ThemeHelper.ThemeSetting Theme = TelleLioApp.Theme;
            var activity = (AppCompatActivity)Activity;

            llDetailContainer = view.FindViewById<LinearLayout>(Resource.Id.layout_appConsult_info);
            tvService = view.FindViewById<ThemeTextView>(Resource.Id.appConsult_service);
            tvLocation = view.FindViewById<ThemeTextView>(Resource.Id.appConsult_location);
            tvInstructions = view.FindViewById<ThemeTextView>(Resource.Id.appConsult_instruct);
            llPhotosStack = view.FindViewById<LinearLayout>(Resource.Id.layout_appConsult_photoStack);

            llFloatingView = view.FindViewById<LinearLayout>(Resource.Id.layout_appConsult_floating);
            // The listener gets the parent container rather than the panel itself.
            FloatingListOnTouchListener floatingListListener = new FloatingListOnTouchListener(mParentContainer);
            llFloatingView.SetOnTouchListener(floatingListListener);
            mFloatingViewAnimation = new ViewMarginAnimation(llFloatingView);

            ivToggleView = view.FindViewById<ImageView>(Resource.Id.appConsult_toggleLayout);
            ivToggleView.Clickable = true;
            ivToggleView.Click += IvToggleView_Click;

            flChat = view.FindViewById<FrameLayout>(Resource.Id.layout_appConsult_chat);


            // StartSetup must run after every FindViewById above, because SetData writes to those
            // text views and PanListDown reads the detail container and the toggle icon.
            StartSetup();
        }

        public override void OnResume()
        {
            base.OnResume();

            // Repeats the lowering on resume, so the panel's target is recomputed from the detail
            // container's height at that point.
            PanListDown();
        }

        #endregion


        #region Setup

        public void StartSetup()
        {
            // The chat is added before the text is filled in, and it is not affected by the photo
            // fetch.
            SetChatWindow();

            // The address is built before SetData, so SetData's address check sees the current
            // value.
            mForAppointmentAddress = new SharedCore.Domain.APPAddress(mConsultation.Address);
            SetData();
            if (!mInitLoadDone)
            {
                // The photo request runs off the UI thread. Any change to views is posted back
                // through RunOnUiThread, because Android views may only be touched on the UI
                // thread.
                ThreadPool.QueueUserWorkItem(async delegate
                {
                    WebHandler webHandler = new WebHandler();
                    BIServiceConsultationReturn retrieved = await webHandler.GetInAppConsultPhotos(TelleLioApp.Auth, mConsultation.ServiceConsultationId);

                    // A null reply, a failed reply or an empty list leaves the photo row as it
                    // was, with no slots and no message.
                    if (retrieved != null && retrieved.Success && retrieved.Consultations.Count > 0)
                    {
                        mConsultation.Photos = new List<BIServiceConsultationPhoto>();
                        // Only the first returned consultation is read. A successful reply with an
                        // empty Consultations list is skipped.
                        foreach (BIServiceConsultationPhoto photo in retrieved.Consultations[0].Photos)
                        {
                            mConsultation.Photos.Add(photo);
                        }

                        mActivity.RunOnUiThread(() =>
                        {
                            // The bitmap array and the slot count are both sized to the returned
                            // photo count. For example, 3 photos give slots tagged 1, 2 and 3 and
                            // an array of length 3 for the decoded bitmaps.
                            mPhotos = new Bitmap[mConsultation.Photos.Count];
                            mRequestPhotosAllowed = mConsultation.Photos.Count;
                            SetEmptyPhotoViews();

                            // The panel is lowered again because adding the photo slots can change
                            // the detail container's height.
                            PanListDown();
                        });
                    }
                });
            }

            PanListDown();
        }

        #endregion


        #region Action Handlers

        private void PanListUp()
        {
            // The raised position uses a fixed second argument of 20 and a 500 duration,
            // independent of the content height.
            mFloatingViewAnimation.Set(null, 20, null, null, 500);
            llFloatingView.StartAnimation(mFloatingViewAnimation);
            // The icon shows the direction of the next tap: down while raised, up while lowered.
            ivToggleView.SetImageDrawable(mActivity.GetDrawable(Resource.Drawable.icon_down_res));
            mIsListUp = true;
        }

        private void PanListDown()
        {
            // We have a loaded dialog here, resize
            var metrics = Resources.DisplayMetrics;
            // MeasuredHeight is 0 until the container has been measured, so a call made before
            // layout gives a target of 0. Later calls compute it again.
            int viewHeight = llDetailContainer.MeasuredHeight;
            int displayHeight = metrics.HeightPixels;
            // The panel follows the detail container's height, but it is capped near the screen
            // bottom. For example, on a 1920 px display with the helper returning 450 for 150 and
            // 525 for 175, a 1600 px container exceeds 1470 and gets 1395, while an 800 px
            // container gets 800.
            if (viewHeight > displayHeight - StaticHelper.ConvertDpToPixels(150, mActivity))
            {
                mFloatingViewAnimation.Set(null, (int)(displayHeight - StaticHelper.ConvertDpToPixels(175, mActivity)), null, null, 500);
            }
            else
            {
                mFloatingViewAnimation.Set(null, llDetailContainer.MeasuredHeight, null, null, 500);
            }

            llFloatingView.StartAnimation(mFloatingViewAnimation);
            ivToggleView.SetImageDrawable(mActivity.GetDrawable(Resource.Drawable.icon_up_res));
            mIsListUp = false;
        }

        private void IvToggleView_Click(object sender, EventArgs e)
        {
            if (mIsListUp)
            {
                PanListDown();
                return;
            }

            PanListUp();
        }

        #endregion


        #region Helpers

        /// <summary>
        /// Rebuilds all text from the current consultation and ends by lowering the panel, since
        /// new text can change the detail container's height.
        /// </summary>
        public void SetData()
        {
            tvInstructions.Text = mConsultation.Service.InAppConsultationOption.Message;
            tvService.Text = mConsultation.Service.ServiceName;
            tvService.Type = LabelType.TitleText;
            // The location line is the gray location label in subtitle style, a space, then "name
            // - " when a location name exists, then the address. Without a name the address
            // follows the label directly.
            SpannableStringBuilder tvLocationTextBuilder = new SpannableStringBuilder();
            SpannableString atString = new SpannableString(TelleLioCore.AppLocalization.Labels.common_locationLabel);
            // Each span covers its whole string, from 0 to Length, and is applied with flags 0.
            atString.SetSpan(new ForegroundColorSpan(new Color(ContextCompat.GetColor(mActivity, Resource.Color.gray_medium_dark))), 0, atString.Length(), 0);
            atString.SetSpan(new StyleSpan(TelleLioApp.Theme.SubtitleFont.Style), 0, atString.Length(), 0);
            tvLocationTextBuilder.Append(atString);
            tvLocationTextBuilder.Append(new SpannableString(" "));

            if (mConsultation != null && mConsultation.Location != null && !string.IsNullOrEmpty(mConsultation.Location.LocationName))
            {
                SpannableString locationString = new SpannableString(mConsultation.Location.LocationName);
                locationString.SetSpan(new ForegroundColorSpan(new Color(ContextCompat.GetColor(mActivity, Resource.Color.gray_medium_dark))), 0, locationString.Length(), 0);
                locationString.SetSpan(new StyleSpan(TelleLioApp.Theme.TextFont.Style), 0, locationString.Length(), 0);
                tvLocationTextBuilder.Append(locationString);
                tvLocationTextBuilder.Append(new SpannableString(" - "));
            }

            // StartSetup builds the address before calling SetData, so the address appears from
            // the first call.
            if (mForAppointmentAddress != null)
            {
                SpannableString addressString = new SpannableString(mForAppointmentAddress.ToString());
                addressString.SetSpan(new ForegroundColorSpan(new Color(ContextCompat.GetColor(mActivity, Resource.Color.gray_medium_dark))), 0, addressString.Length(), 0);
                tvLocationTextBuilder.Append(addressString);
            }

            tvLocation.TextFormatted = tvLocationTextBuilder;
            // For an edited consultation with a suggested service, the plain service title set
            // above is replaced by two lines, "old: <service>" and "new: <suggested service>".
            if (mConsultation.Status == ConsultationStatus.Edited && mConsultation.SuggestedService != null)
            {
                SpannableStringBuilder tvBuilder = new SpannableStringBuilder();


                SpannableString oldLabel = new SpannableString(TelleLioCore.AppLocalization.Labels.common_old);
                oldLabel.SetSpan(new ForegroundColorSpan(new Color(ContextCompat.GetColor(mActivity, Resource.Color.gray_medium_dark))), 0, oldLabel.Length(), 0);
                oldLabel.SetSpan(new StyleSpan(TelleLioApp.Theme.SubtitleFont.Style), 0, oldLabel.Length(), 0);
                tvBuilder.Append(oldLabel);
                tvBuilder.Append(new SpannableString(": "));
                SpannableString oldServ = new SpannableString(mConsultation.Service.ServiceName);
                oldServ.SetSpan(new ForegroundColorSpan(new Color(ContextCompat.GetColor(mActivity, Resource.Color.gray_medium_dark))), 0, oldServ.Length(), 0);
                oldServ.SetSpan(new StyleSpan(TelleLioApp.Theme.TextFont.Style), 0, oldServ.Length(), 0);
                tvBuilder.Append(oldServ);

                tvBuilder.Append(new SpannableString("\n"));

                SpannableString newLabel = new SpannableString(TelleLioCore.AppLocalization.Labels.common_new);
                newLabel.SetSpan(new ForegroundColorSpan(new Color(ContextCompat.GetColor(mActivity, Resource.Color.gray_medium_dark))), 0, newLabel.Length(), 0);
                newLabel.SetSpan(new StyleSpan(TelleLioApp.Theme.SubtitleFont.Style), 0, newLabel.Length(), 0);
                tvBuilder.Append(newLabel);
                tvBuilder.Append(new SpannableString(": "));
                SpannableString newServ = new SpannableString(mConsultation.SuggestedService.ServiceName);
                newServ.SetSpan(new ForegroundColorSpan(new Color(ContextCompat.GetColor(mActivity, Resource.Color.gray_medium_dark))), 0, newServ.Length(), 0);
                newServ.SetSpan(new StyleSpan(TelleLioApp.Theme.TextFont.Style), 0, newServ.Length(), 0);
                tvBuilder.Append(newServ);

                tvService.TextFormatted = tvBuilder;
            }

            PanListDown();
        }

        /// <summary>
        /// The ignore button does nothing. Refresh shows a loading dialog and fetches the
        /// consultation again on a thread-pool thread.
        /// </summary>
        public void PromptRefreshConsultation(string pSubject, string pBody)
        {
            mActivity.Alert(pSubject, pBody, TelleLioCore.AppLocalization.Labels.common_ignore, TelleLioCore.AppLocalization.Labels.common_refreshPage, () => { }, () =>
            {
                ProgressDialog progress = StaticHelper.GetLoadingDialog(mActivity);
                ThreadPool.QueueUserWorkItem(async delegate
                {
                    WebHandler webHandler = new WebHandler();
                    BIServiceConsultationReturn ret = await webHandler.GetInAppConsultation(TelleLioApp.Auth, mConsultation.ServiceConsultationId);

                    mActivity.RunOnUiThread(() =>
                    {
                        progress.Dismiss();
                        // A null reply gives the connection-error toast. A reply that failed or
                        // has no consultations gives a toast with the server's message.
                        if (ret != null)
                        {
                            if (ret.Success && ret.Consultations.Count > 0)
                            {
                                // The whole consultation object is replaced, but only SetData runs
                                // afterwards. The address object, photo slots and chat built in
                                // StartSetup are not rebuilt, so the location line keeps the
                                // address built there.
                                mConsultation = ret.Consultations[0];
                                SetData();
                                return;
                            }

                            mActivity.ToastMessage(ret.Message, ToastMessageStatus.Error);
                            return;
                        }

                        mActivity.ToastMessage(TelleLioCore.AppLocalization.Labels.common_connectionError, ToastMessageStatus.Error);
                    });
                });
            });
        }

        private void SetEmptyPhotoViews()
        {
            // Clear Photo Stack
            int childCount = llPhotosStack.ChildCount;
            // Clearing the stack first lets repeated calls rebuild the row without leaving
            // duplicate slots.
            if (childCount > 0)
            {
                llPhotosStack.RemoveAllViews();
            }

            int takenPhotos = 0;
            // Slots are numbered from 1, and each slot's number is stored as its Tag. ViewPhoto
            // subtracts one from the tag to get the array index.
            for (int pic = 1; pic <= mRequestPhotosAllowed; pic++)
            {
                ImageView imageView = new ImageView(mActivity);
                // With MatchParent and weight 1 on every slot, the row's width is split equally
                // among the slots.
                LinearLayout.LayoutParams param = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
                param.SetMargins(5, 0, 5, 0);
                param.Weight = 1;
                imageView.LayoutParameters = param;
                imageView.Background = mActivity.GetDrawable(Resource.Drawable.drop_shadow_banner);
                imageView.SetImageDrawable(mActivity.GetDrawable(Resource.Drawable.icon_cam_res));
                imageView.SetScaleType(ImageView.ScaleType.Center);
                imageView.Tag = pic;
                imageView.Enabled = true;
                imageView.Clickable = true;
                // The image view is declared inside the loop, so each handler captures its own
                // slot.
                imageView.Click += (s, e) =>
                {
                    ViewPhoto(imageView);
                };

                // A bitmap already held for this slot is shown first. For consultations past
                // Requested, it is then replaced by a fresh decode of the photo data.
                if ((mPhotos != null) && (mPhotos.ElementAtOrDefault(pic - 1) != null))
                {
                    imageView.SetImageBitmap(mPhotos.ElementAt(pic - 1));
                }

                // Photos are decoded only when the status is not Requested and the slot number is
                // within the photo list. For example, 2 photos and 3 slots decode slots 1 and 2
                // and leave slot 3 with the camera icon.
                if (mConsultation != null && mConsultation.Status != ConsultationStatus.Requested
                        && mConsultation.Photos != null && pic <= mConsultation.Photos.Count)
                {
                    takenPhotos++;
                    // The stored photo is Base64 text. FromBase64String throws a FormatException
                    // if that text is malformed.
                    byte[] decodedString = Convert.FromBase64String(mConsultation.Photos[pic - 1].Photo);
                    BitmapFactory.Options bitOptions = new BitmapFactory.Options();
                    var placeholderDimension = imageView.MeasuredWidth;
                    bitOptions.OutHeight = imageView.MeasuredHeight;
                    bitOptions.OutWidth = imageView.MeasuredWidth;
                    // The sample size is computed from the slot's measured size, and the decoded
                    // bitmap is kept in mPhotos so the preview can reuse it.
                    bitOptions.InSampleSize = StaticHelper.CalculateInSampleSize(bitOptions, placeholderDimension, placeholderDimension);
                    Bitmap decodedBitMap = BitmapFactory.DecodeByteArray(decodedString, 0, decodedString.Length, bitOptions);
                    imageView.SetImageBitmap(decodedBitMap);
                    mPhotos[pic - 1] = decodedBitMap;
                }

                llPhotosStack.AddView(imageView);
            }

            if (mConsultation.Service != null
                    && mConsultation.Service.InAppConsultationOption != null)
            {
                if (mConsultation.Service.InAppConsultationOption.NumberOfPhotos.HasValue)
                {
                    // The warning appears when fewer photos were decoded than the service's
                    // NumberOfPhotos. For example, 2 decoded photos against a requirement of 3
                    // gives the toast. In Requested status nothing is decoded, so any positive
                    // requirement warns.
                    if (takenPhotos < mConsultation.Service.InAppConsultationOption.NumberOfPhotos.Value)
                    {
                        mActivity.ToastMessage(TelleLioCore.AppLocalization.Messages.consult_incomplete_warning, ToastMessageStatus.Warning, ToastLength.Long);
                    }
                }
            }

            // With no slots the whole photo row is hidden instead of showing as an empty strip.
            if (mRequestPhotosAllowed == 0)
            {
                llPhotosStack.Visibility = ViewStates.Gone;
            }
        }

        private void ViewPhoto(ImageView pImageView)
        {
            int viewedPhoto = (int)pImageView.Tag;

            if (mPhotos != null)
            {
                // The activity's fragment manager is used, not the child manager, so the preview
                // fills a frame owned by the activity. Adding it to the back stack lets the back
                // button close it.
                FragmentManager xFrag = Activity.SupportFragmentManager;
                FragmentTransaction xTrans = xFrag.BeginTransaction();
                xTrans.Replace(Resource.Id.app_consult_preview_frame, new PreviewPhotosFragment(mPhotos.ToList(), viewedPhoto - 1), "Preview");
                xTrans.AddToBackStack("photoPreviewFragment");
                xTrans.Commit();
            }
        }

        private void SetChatWindow()
        {
            var customer = new APPUser();
            customer = new APPUser(mConsultation.Customer);

            // The chat is created with the consultation's customer, id and existing messages.
            mChatFragment = new ChatFragment(customer, null, mConsultation.ServiceConsultationId, mConsultation.Messages, false);
            // The child fragment manager ties the chat's lifecycle to this fragment. The chat is
            // placed in the chat frame found in OnViewCreated.
            FragmentManager xFrag = ChildFragmentManager;
            FragmentTransaction xTrans = xFrag.BeginTransaction();
            xTrans.Add(Resource.Id.layout_appConsult_chat, mChatFragment, "ChatFragment");
            xTrans.Commit();
        }

        #endregion


        #region Controls

        #region Triggers

        public override void OnPause()
        {
            base.OnPause();

            // Runs each time the fragment pauses and passes 0 together with the consultation id.
            Helpers.Data.UpdateLastReadFor(0, mConsultation.ServiceConsultationId);
        }

        #endregion

        #endregion
    }
}
