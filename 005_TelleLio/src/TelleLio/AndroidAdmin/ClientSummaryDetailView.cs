/*
 * Fills an already-inflated client summary layout with one client's details, such as the spend
 * figures, late and no-show counts, loyalty, allergy and note counts, a forms link and a profile
 * photo. The class is not itself a view. It looks up child views by id and keeps them in fields.
 * The constructor runs the steps in a fixed order: it binds the views, renders the client, shows
 * any photo already held and wires the tap listeners. It can then download a fresh photo on a
 * worker thread. When the photo arrives it re-renders on the UI thread and writes the updated
 * client back into the shared BookItApp.AllClients list.
 */
using System;
using Android.Content;
using Android.Widget;
using Android.Graphics;
using Android.Util;
using Android.App;
using System.Collections.Generic;
using Android.Views;

using Android;
using Android.Gestures;
using Android.OS;
using Android.Text;
using Java.Util;
using Java.Lang;
using Android.Text.Style;
using Android.Provider;
using SharedCore.Domain;
using Android.Support.Design.Widget;
using Android.Support.V4.App;
using Android.Support.Transitions;
using TelleLio.AndroidAdmin.Listeners;
using TelleLio.AndroidAdmin.Helpers;
using SharedCore.Helpers;
using BookItCore.AppLocalization;

namespace TelleLio.AndroidAdmin
{
    /// <summary>
    /// Holds references to child views of a layout it does not own. The views are bound once in
    /// InitViews and rewritten each time SetUserDetails runs.
    /// </summary>
    public class ClientSummaryDetailView
    {
        /// <summary>
        /// The client currently rendered, set by SetUserDetails. The click handlers and the allergy
        /// and notes text helpers read it.
        /// </summary>
        APPUser mClient;

        ImageView ivProfilePhoto;

        ThemeTextView tvProfileTitle;
        ThemeTextView tvTotalSpend;

        ThemeTextView tvReferral;
        LinearLayout llAllergies;
        ThemeTextView tvAllergies;

        ThemeTextView tvAverageSpend;
        ThemeTextView tvFaveService;

        LinearLayout llLoyaltyLevel;

        ThemeTextView tvLoyaltyLevel;
        ThemeTextView tvLate;
        ThemeTextView tvNoShow;

        LinearLayout llLoyaltyPts;

        ThemeTextView tvLoyaltyPts;
        ThemeTextView tvNotes;

        LinearLayout llFormContainer;

        ImageView ivForm;

        ThemeTextView tvForms;

        /// <summary>
        /// Must run before any other member touches a view field, because every field below stays
        /// null until this lookup fills it. The title starts as subtitle text and SetUserDetails
        /// switches it to title text once a client is shown.
        /// </summary>
        public void InitViews(View pView)
        {
            var theme = BookItApp.Theme;
            ivProfilePhoto = pView.FindViewById<ImageView>(Resource.Id.ivProfilePhoto);

            tvProfileTitle = pView.FindViewById<ThemeTextView>(Resource.Id.tvProfileTitle);
            tvTotalSpend = pView.FindViewById<ThemeTextView>(Resource.Id.tvTotalSpend);

            tvReferral = pView.FindViewById<ThemeTextView>(Resource.Id.tvReferrals);
            llAllergies = pView.FindViewById<LinearLayout>(Resource.Id.llClientAllergiesContainer);
            tvAllergies = pView.FindViewById<ThemeTextView>(Resource.Id.tvAllergies);

            tvAverageSpend = pView.FindViewById<ThemeTextView>(Resource.Id.tvAverageSpend);
            tvFaveService = pView.FindViewById<ThemeTextView>(Resource.Id.tvFavoriteService);

            llLoyaltyLevel = pView.FindViewById<LinearLayout>(Resource.Id.llLoyaltyLevelStatContainer);
            tvLoyaltyLevel = pView.FindViewById<ThemeTextView>(Resource.Id.tvLoyaltyLevel);
            tvLate = pView.FindViewById<ThemeTextView>(Resource.Id.tvLate);
            tvNoShow = pView.FindViewById<ThemeTextView>(Resource.Id.tvNoShow);

            llLoyaltyPts = pView.FindViewById<LinearLayout>(Resource.Id.llLoyaltyPtsStatContainer);
            tvLoyaltyPts = pView.FindViewById<ThemeTextView>(Resource.Id.tvLoyaltyPts);
            tvNotes = pView.FindViewById<ThemeTextView>(Resource.Id.tvNotes);

            llFormContainer = pView.FindViewById<LinearLayout>(Resource.Id.llFormContainer);

            ivForm = pView.FindViewById<ImageView>(Resource.Id.ivForm);

            tvForms = pView.FindViewById<ThemeTextView>(Resource.Id.tvForms);

            tvProfileTitle.Type = LabelType.SubtitleText;
        }
      
        public ClientSummaryDetailView(Activity pContext, View pView, APPUser pUser, bool pDownloadPhoto = true)
        {
            // Views are bound first so SetUserDetails and SetPhoto have non-null fields to write
            // into. The photo shown here is the one already on the user object, which may be null,
            // and in that case the image view is left as the layout defined it.
            InitViews(pView);
            SetUserDetails(pContext, pUser);
            SetPhoto(pUser.Photo);

            //Allergies
            var cListenerAllergies = new LocalOnClickListener();
            cListenerAllergies.HandleOnClick = () =>
            {
                if (mClient != null)
                {
          
                }
            };
            llAllergies.Enabled = true;
            llAllergies.SetOnClickListener(cListenerAllergies);

            //Notes
            var cListenerNotes = new LocalOnClickListener();
            cListenerNotes.HandleOnClick = () =>
            {
                if (mClient != null)
                {
                  
                }
            };
            tvNotes.Enabled = true;
            tvNotes.SetOnClickListener(cListenerNotes);

            var cListenerForms = new LocalOnClickListener();
            // Opens the form list for the client held in mClient at tap time, passing the id and
            // full name. After a photo download this is the refreshed user object.
            cListenerForms.HandleOnClick = () =>
            {
                if (mClient != null)
                {
                    var pBundle = new Bundle();
                    pBundle.PutLong("clientId", mClient.UserId);
                    FormListActivity.OpenActivity(pContext, mClient.UserId, mClient.GetFullName());

                }
            };
            tvForms.Enabled = true;
            tvForms.SetOnClickListener(cListenerForms);

            // When pDownloadPhoto is true the fetch runs on a thread-pool thread so the
            // constructor returns at once. The callback switches back with RunOnUiThread because
            // Android views may only be changed on the UI thread.
            if (pDownloadPhoto)
            {
                System.Threading.ThreadPool.QueueUserWorkItem(async(state) =>
                {
                    await Helpers.Data.DownloadProfilePhotoFor(pUser.UserId, true, BookItApp.Auth, (photo) =>
                    {
                        pContext.RunOnUiThread(() =>
                        {
                            SetPhoto(photo);

                            // Stores the photo on the user before re-rendering and caching, so the
                            // copy placed in AllClients carries it.
                            pUser.Photo = photo;

                            SetUserDetails(pContext, pUser);

                            // Keeps the shared client cache keyed by UserId. A matching entry is
                            // replaced, a missing one is appended, and a null cache is created
                            // holding just this user. For example, a cache of three clients
                            // without this id grows to four.
                            if (BookItApp.AllClients != null)
                            {
                                var cIndex = BookItApp.AllClients.FindIndex(x => x.UserId == pUser.UserId);

                                if (cIndex != -1 && BookItApp.AllClients.Count > cIndex)
                                {
                                    BookItApp.AllClients[cIndex] = pUser;
                                }
                                else
                                {
                                    BookItApp.AllClients.Add(pUser);
                                }

                            }
                            else
                            {
                                var cUsers = new List<APPUser>();
                                cUsers.Add(pUser);

                                BookItApp.AllClients = cUsers;
                            }
                        });
                    }, true);
                });
            }
        }

        public void GoToClientProfile(Activity pContext, APPUser pUser)
        {
        }
        /// <summary>
        /// Sets mClient first because SetAllergiesText, SetNotesText and the forms block below all
        /// read it rather than pUser. It can be called again after the photo download, and it
        /// resets every visibility it touches, so repeated calls give the same result.
        /// </summary>
        void SetUserDetails(Activity pContext,APPUser pUser)
        {
            mClient = pUser;
            tvProfileTitle.Type = LabelType.TitleText;
            tvProfileTitle.SetTextColor(Color.Black);

            tvProfileTitle.Text = string.Format("{0} {1}", pUser.FirstName, pUser.LastName);
            tvTotalSpend.Text = StringFormatHelper.GetCurrency( pUser.TotalSpent);

            tvAverageSpend.Text = StringFormatHelper.GetCurrency( pUser.AverageSpend);
            tvLate.Text = string.Format(Labels.common_countLate, pUser.LateCount.ToString());

            tvReferral.Text = pUser.ReferralCount.ToString();

            tvFaveService.Text = pUser.MostBookedService != null ? pUser.MostBookedService.Name : Labels.usr_svc_nothingBooked;
            tvNoShow.Text = string.Format(Labels.common_countNoShow, pUser.NoShowCount.ToString());

            // Both loyalty containers are shown first and then hidden only when the client has no
            // loyalty level or the current company turns loyalty off. Invisible keeps their space
            // in the layout, while Gone would collapse it.
            llLoyaltyLevel.Visibility = ViewStates.Visible;
            llLoyaltyPts.Visibility = ViewStates.Visible;
            if ( !string.IsNullOrEmpty(pUser.LoyaltyLevel) && BookItApp.CurrentCompany.ShowLoyalty)
            {
                tvLoyaltyLevel.Text = pUser.LoyaltyLevel;
                tvLoyaltyPts.Text = pUser.LoyaltyPoints.ToString() + " PTS";
            }
            else
            {
                llLoyaltyLevel.Visibility = ViewStates.Invisible;
                llLoyaltyPts.Visibility = ViewStates.Invisible;
            }

            SetAllergiesText();
            SetNotesText();

            // Converts 10 dp to pixels for this screen's density and applies the result with the
            // Px unit, so the stat texts are 10 dp on every device.
            var X = StaticHelper.ConvertDpToPixels(Convert.ToInt32( 10), pContext);

            tvTotalSpend.SetTextSize(Android.Util.ComplexUnitType.Px, X);
            tvAverageSpend.SetTextSize(Android.Util.ComplexUnitType.Px, X);
            tvLate.SetTextSize(Android.Util.ComplexUnitType.Px, X);
            tvReferral.SetTextSize(Android.Util.ComplexUnitType.Px, X);
            tvFaveService.SetTextSize(Android.Util.ComplexUnitType.Px, X);
            tvNoShow.SetTextSize(Android.Util.ComplexUnitType.Px, X);
            tvLoyaltyLevel.SetTextSize(Android.Util.ComplexUnitType.Px, X);
            tvLoyaltyPts.SetTextSize(Android.Util.ComplexUnitType.Px, X);
            tvForms.SetTextSize(Android.Util.ComplexUnitType.Px, X);

            // Forms and notes start collapsed on every render. The notes view is not shown again
            // in this method.
            llFormContainer.Visibility = ViewStates.Gone;
            tvNotes.Visibility = ViewStates.Gone;

            // A client with forms gets the forms link, and the loyalty level container is
            // collapsed with Gone, overriding the visibility set above. For example, NumberOfForms
            // 3 shows "3 Forms" in black, in the theme text font and underlined.
            if (mClient.NumberOfForms > 0)
            {
                llFormContainer.Visibility = ViewStates.Visible;
                llLoyaltyLevel.Visibility = ViewStates.Gone;

                Android.Text.SpannableStringBuilder cBuilderForms = new Android.Text.SpannableStringBuilder();

                var activity = new Android.Text.SpannableString(string.Format("{0} Forms", mClient.NumberOfForms));
                activity.SetSpan(new ForegroundColorSpan(Color.Black), 0, activity.Length(), default(SpanTypes));
                activity.SetSpan(new CustomTypefaceSpan(BookItApp.Theme.TextFont), 0, activity.Length(), default(SpanTypes));
                activity.SetSpan(new Android.Text.Style.UnderlineSpan(), 0, activity.Length(), default(SpanTypes));

                cBuilderForms.Append(activity);

                tvForms.TextFormatted = cBuilderForms;
            }
        }
        /// <summary>
        /// Decodes the image bytes and shows them. A null array leaves the current image as it is,
        /// and any decode exception is swallowed, so bad data also leaves the image unchanged.
        /// </summary>
        void SetPhoto(byte[] pPhoto)
        {
            try
            {


                if (pPhoto != null)
                {
                    var cOptions = new Android.Graphics.BitmapFactory.Options();
                    int width = 100;
                    int height = 100;// Set your size accordingly
                    cOptions.OutHeight = height;
                    cOptions.OutWidth = width;
                    // InSampleSize asks the decoder for a downscaled bitmap with far fewer pixels
                    // than the source, which keeps memory low for a small profile image.
                    cOptions.InSampleSize = 10;
                    var cBitmap = Android.Graphics.BitmapFactory.DecodeByteArray(pPhoto, 0, pPhoto.Length, cOptions);

                    ivProfilePhoto.SetImageBitmap(cBitmap);
                }
            }
            catch (System.Exception)
            {
            }
        }
        public void Call(string pNumber)
        {
        }
        
      

        /// <summary>
        /// Shows the allergy count in brackets, in the subtitle font at 10 dp, because
        /// AbsoluteSizeSpan is given true for dip units. A null list counts as zero, so it shows
        /// "(0)", and a list of 2 shows "(2)". mClient must already be set.
        /// </summary>
        void SetAllergiesText()
        {
            string cText = "(" + 0 + ")";

            if (mClient.Allergies != null)
            {
                cText = "(" + mClient.Allergies.Count + ")";
            }

            Android.Text.SpannableStringBuilder cBuilder = new Android.Text.SpannableStringBuilder();
            var cCount = new Android.Text.SpannableString(cText);
            cCount.SetSpan(new CustomTypefaceSpan(BookItApp.Theme.SubtitleFont), 0, cCount.Length(), default(SpanTypes));
            cCount.SetSpan(new AbsoluteSizeSpan(10, true), 0, cCount.Length(), default(SpanTypes));

            cBuilder.Append(cCount);

            tvAllergies.TextFormatted = cBuilder;
        }
        /// <summary>
        /// Same as the allergy text, with the localized view-notes label after the count, e.g. "(4)
        /// " followed by the label. A null notes list gives zero.
        /// </summary>
        void SetNotesText()
        {
            string cText = "(" + 0 + ") " + Labels.usr_viewClientNotes;

            if (mClient.Notes != null)
            {
                cText = "(" + mClient.Notes.Count + ") " + Labels.usr_viewClientNotes;
            }

            Android.Text.SpannableStringBuilder cBuilder = new Android.Text.SpannableStringBuilder();
            var cCount = new Android.Text.SpannableString(cText);
            cCount.SetSpan(new CustomTypefaceSpan(BookItApp.Theme.SubtitleFont), 0, cCount.Length(), default(SpanTypes));
            cCount.SetSpan(new AbsoluteSizeSpan(10, true), 0, cCount.Length(), default(SpanTypes));

            cBuilder.Append(cCount);

            tvNotes.TextFormatted = cBuilder;
        }

        
    }

}
