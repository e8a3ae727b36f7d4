/*
 * Binds one appointment item to an inflated detail card and wires its buttons. The constructor
 * first calls InitViews to look up every child view, then fills the what, who, when and where
 * rows. It also decides whether the form button, the redeem-from-package button and the special
 * request section appear. When the item carries previous settings, it shows old values in the
 * normal rows and new values in extra rows. ThemeTextView is the label type used throughout; it
 * takes its font and size from the app theme and restyles itself each time its Type is assigned.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using TelleLio.AndroidAdmin.Activities;
using TelleLio.AndroidAdmin.Helpers;
using TelleLio.AndroidAdmin.Fragments;
using TelleLio.AndroidAdmin.Delegates;
using BookItCore.AppLocalization;
using SharedCore;
using SharedCore.AuthServices;
using SharedCore.Domain;
using SharedCore.WebServices;
using Data = TelleLio.AndroidAdmin.Helpers.Data;
using SharedCore.Helpers;
using TelleLio.AndroidAdmin.Fragments.Dialog;
using TelleLio.Models.Enums;
using TelleLio.Models.Helpers;
using Font = Android.Graphics.Typeface;

namespace TelleLio.AndroidAdmin
{
    /// <summary>
    /// Holds the views of one appointment detail card. Deriving from Java.Lang.Object lets an
    /// instance be handed to Android APIs that expect a Java object.
    /// </summary>
    public class ServiceDetailView : Java.Lang.Object
    {
        public LinearLayout llForm;
        public Button btnForm;
        public LinearLayout llDivider;
        public ThemeTextView llDividerTitle;
        public Button btnRemoveDetail;
        public LinearLayout llWhat;
        public ThemeTextView tvWhatTitle, tvWhatDetail;
        public LinearLayout llNewWhat;
        public ThemeTextView tvNewWhatDetail;
        public LinearLayout llWhere;
        public ThemeTextView tvWhereTitle, tvWhereDetail;
        public LinearLayout llNewWhere;
        public ThemeTextView tvNewWhereDetail;
        public LinearLayout llWho;
        public ThemeTextView tvWhoTitle, tvWhoDetail;
        public LinearLayout llNewWho;
        public ThemeTextView tvNewWhoDetail;
        public LinearLayout llWhen;
        public ThemeTextView tvWhenTitle, tvWhenDetail;
        public LinearLayout llNewWhen;
        public ThemeTextView tvNewWhenDetail;
        public LinearLayout llSpecialRequest;
        public ImageView ivSpecialRequest;
        public ThemeTextView tvSpecialRequest;
        public LinearLayout llRedeemFromPackage;
        public LoadingButton btnRedeemFromPackage;

        /// <summary>
        /// Must run before any field is used. The constructor calls it first. FindViewById returns
        /// null when an id is missing from pView's layout, and the setup statements below would
        /// then throw.
        /// </summary>
        public void InitViews(View pView)
        {
            var mTheme = BookItApp.Theme;

            llForm = pView.FindViewById<LinearLayout>(Resource.Id.llForm);
            btnForm = pView.FindViewById<Button>(Resource.Id.btnForm);
            llDivider = pView.FindViewById<LinearLayout>(Resource.Id.llDivider);
            llDividerTitle = pView.FindViewById<ThemeTextView>(Resource.Id.llDividerTitle);
            btnRemoveDetail = pView.FindViewById<Button>(Resource.Id.btnRemoveDetail);
            llWhat = pView.FindViewById<LinearLayout>(Resource.Id.llWhat);
            tvWhatTitle = pView.FindViewById<ThemeTextView>(Resource.Id.tvWhatTitle);
            tvWhatDetail = pView.FindViewById<ThemeTextView>(Resource.Id.tvWhatDetail);
            llNewWhat = pView.FindViewById<LinearLayout>(Resource.Id.llNewWhat);
            tvNewWhatDetail = pView.FindViewById<ThemeTextView>(Resource.Id.tvNewWhatDetail);
            llWhere = pView.FindViewById<LinearLayout>(Resource.Id.llWhere);
            tvWhereTitle = pView.FindViewById<ThemeTextView>(Resource.Id.tvWhereTitle);
            tvWhereDetail = pView.FindViewById<ThemeTextView>(Resource.Id.tvWhereDetail);
            llNewWhere = pView.FindViewById<LinearLayout>(Resource.Id.llNewWhere);
            tvNewWhereDetail = pView.FindViewById<ThemeTextView>(Resource.Id.tvNewWhereDetail);
            llWho = pView.FindViewById<LinearLayout>(Resource.Id.llWho);
            tvWhoTitle = pView.FindViewById<ThemeTextView>(Resource.Id.tvWhoTitle);
            tvWhoDetail = pView.FindViewById<ThemeTextView>(Resource.Id.tvWhoDetail);
            llNewWho = pView.FindViewById<LinearLayout>(Resource.Id.llNewWho);
            tvNewWhoDetail = pView.FindViewById<ThemeTextView>(Resource.Id.tvNewWhoDetail);
            llWhen = pView.FindViewById<LinearLayout>(Resource.Id.llWhen);
            tvWhenTitle = pView.FindViewById<ThemeTextView>(Resource.Id.tvWhenTitle);
            tvWhenDetail = pView.FindViewById<ThemeTextView>(Resource.Id.tvWhenDetail);
            llNewWhen = pView.FindViewById<LinearLayout>(Resource.Id.llNewWhen);
            tvNewWhenDetail = pView.FindViewById<ThemeTextView>(Resource.Id.tvNewWhenDetail);
            llSpecialRequest = pView.FindViewById<LinearLayout>(Resource.Id.llSpecialRequest);
            ivSpecialRequest = pView.FindViewById<ImageView>(Resource.Id.ivSpecialRequest);
            tvSpecialRequest = pView.FindViewById<ThemeTextView>(Resource.Id.tvSpecialRequest);
            llRedeemFromPackage = pView.FindViewById<LinearLayout>(Resource.Id.llRedeemFromPackage);
            btnRedeemFromPackage = pView.FindViewById<LoadingButton>(Resource.Id.btnRedeemFromPackage);

            // The form button gets a localized label and the theme's subtitle font in bold.
            btnForm.Text = AppLocalization.Labels.appt_form;
            btnForm.SetTypeface(mTheme.SubtitleFont, TypefaceStyle.Bold);

            // TitleText gives the four row headings the subtitle font at body text size.
            tvWhoTitle.Type = LabelType.TitleText;
            tvWhenTitle.Type = LabelType.TitleText;
            tvWhatTitle.Type = LabelType.TitleText;
            tvWhereTitle.Type = LabelType.TitleText;
            tvWhoTitle.Text = AppLocalization.Labels.appt_who;
            tvWhenTitle.Text = AppLocalization.Labels.appt_when;
            tvWhatTitle.Text = AppLocalization.Labels.appt_what;
            tvWhereTitle.Text = AppLocalization.Labels.appt_where;
            // The new-value rows start hidden; the constructor reveals a row only when the
            // matching field is reported as changed.
            llNewWho.Visibility = ViewStates.Gone;
            llNewWhen.Visibility = ViewStates.Gone;
            llNewWhat.Visibility = ViewStates.Gone;
            llNewWhere.Visibility = ViewStates.Gone;
            // Type is set before the colour because setting Type restyles the label. The
            // PrimaryText style also sets a colour and would replace any colour applied earlier.
            tvNewWhoDetail.Type = LabelType.TitleText;
            tvNewWhenDetail.Type = LabelType.TitleText;
            tvNewWhatDetail.Type = LabelType.TitleText;
            tvNewWhereDetail.Type = LabelType.TitleText;
            // New values are drawn in the theme's success colour so they stand out from the old
            // values shown above them.
            tvNewWhoDetail.SetTextColor(mTheme.BGSuccess);
            tvNewWhenDetail.SetTextColor(mTheme.BGSuccess);
            tvNewWhatDetail.SetTextColor(mTheme.BGSuccess);
            tvNewWhereDetail.SetTextColor(mTheme.BGSuccess);
        }

        /// <summary>
        /// pIndex is non-null only when this item is one of several stacked details; that is when
        /// the divider is shown. pRedeemablesDelegate wires the redeem-from-package button.
        /// </summary>
        public ServiceDetailView(Context pContext, View pView, APPAppointmentItem pItem, int? pIndex = null, IRedeemableAppointmentDelegate pRedeemablesDelegate = null)
        {
            // Captured here so the special request click handler can key cached photos by
            // auth.UserId.
            var auth = BookItApp.Auth;
            InitViews(pView);
            mContext = pContext;
            mAppointment = pItem;
            mRedeemablesDelegate = pRedeemablesDelegate;
            // The divider title is always hidden; only the divider itself depends on pIndex.
            llDividerTitle.Visibility = ViewStates.Gone;

            // StackIndex is assigned only for stacked items, so a standalone card keeps the
            // default 0.
            if (pIndex != null)
            {
                StackIndex = pIndex.Value;
                llDivider.Visibility = ViewStates.Visible;
            }
            else
            {
                llDivider.Visibility = ViewStates.Gone;
            }

            if (pItem.Status == 0) //if the appt was not booked we don't show this option
            {
                llForm.Visibility = ViewStates.Gone;
            }
            else if (pItem.FormDataId == 0) //if the appt doesnt have any form connected we don't show anything
            {
                llForm.Visibility = ViewStates.Gone;

            }
            else
            {
                llForm.Visibility = ViewStates.Visible;
                // The handler is added once per constructed view. It opens the form summary only
                // when mContext is an Activity; otherwise a click does nothing.
                btnForm.Click += delegate
                {
                    if (mContext is Android.App.Activity)
                    {
                        var activity = (mContext as Android.App.Activity);
                        Data.GoToFormSummary(activity, pItem.FormDataId, false);
                    }
                };
            }

            tvWhatDetail.Text = pItem.ServiceName;
            // Without staff the whole who row is hidden. The change block below still reads Staff
            // when the employee is reported as changed.
            if (pItem.Staff == null)
            {
                llWho.Visibility = ViewStates.Gone;
            }
            else
            {
                tvWhoDetail.Text = pItem.Staff.FirstName;
            }

            // Combines the appointment date with its from and to times into a single line.
            tvWhenDetail.Text = StringFormatHelper.GetFullDateAndTimeLine(pItem.AppointmentDate, pItem.TimeFrom, pItem.TimeTo);
            // A mobile appointment with an address shows that address. Otherwise the store
            // location name is shown. If neither applies, tvWhereDetail keeps whatever text the
            // layout gave it.
            if (pItem.IsMobile && pItem.MobileAddress != null) //appointment is mobile
            {
                tvWhereDetail.Text = pItem.MobileAddress.ToString();
            }
            else if (pItem.StoreLocation != null) //appointment is at the store location
            {
                tvWhereDetail.Text = pItem.StoreLocation.LocationName.ToString();
            }

            // Enables redeeming only for packaged appointments that the model still reports as
            // redeemable. In every other case the whole redeem row is hidden below.
            var isRedeemable = pItem.IsPackagedServiceRedeemable();
            btnRedeemFromPackage.Text = AppLocalization.Labels.package_redeemFromPackage.ToLower();
            if (isRedeemable) //appt is from a package and is still redeemable
            {
                btnRedeemFromPackage.Enabled = true;
                // Without a delegate (none passed to the constructor) no click handler is attached.
                if (mRedeemablesDelegate != null)
                {
                    // Each click toggles between redeeming and unredeeming. The flag is flipped
                    // after the delegate call whatever that call does, so two clicks return it to
                    // its start state. A click redeems with true and no package, so the delegate
                    // chooses the package itself.
                    btnRedeemFromPackage.Click += delegate (object sender, EventArgs e)
                    {
                        if (!mRedeemedFromPackage) mRedeemablesDelegate.RedeemFromPackage(pItem, btnRedeemFromPackage, true, null);
                        else mRedeemablesDelegate.UnRedeemFromPackage(pItem,btnRedeemFromPackage);
                        mRedeemedFromPackage = !mRedeemedFromPackage;
                    };

                    // An item already linked to a package purchase is shown as redeemed when the
                    // card loads, using a loading state on the button while the delegate works.
                    if (mAppointment != null)
                    {
                        if (pItem.PackagePurchaseId != null)
                        {
                            btnRedeemFromPackage.ShowLoading();
                            var purchasedPackage = new APPUserPackages();
                            // The item's own RedeemablePackage is preferred. Otherwise a minimal
                            // package record is built from the item's package and purchase ids.
                            if (pItem.RedeemablePackage != null) purchasedPackage = pItem.RedeemablePackage;
                            else if (pItem.PackagePurchaseId != null) purchasedPackage = new APPUserPackages
                            {
                                PackageId = pItem.PackageId.Value,
                                PackagePurchaseId = pItem.PackagePurchaseId.Value
                            };
                            // Set before the call so that the first user click goes to
                            // UnRedeemFromPackage.
                            mRedeemedFromPackage = true;

                            // The load-time call passes false and the known package, whereas a
                            // click passes true and null.
                            mRedeemablesDelegate.RedeemFromPackage(pItem, btnRedeemFromPackage,false, purchasedPackage);

                            // Auto-redeemed packages, and appointments whose Status is above 0,
                            // leave the button disabled, so the preset redemption cannot be
                            // toggled from this card.
                            if (purchasedPackage.AutoRedeem || mAppointment.Status > 0) btnRedeemFromPackage.Enabled = false;
                        }
                    }
                }
            }
            else
            {
                llRedeemFromPackage.Visibility = ViewStates.Gone;
            }

            // The section is shown if there is at least one photo or a non-empty message. Either
            // condition below sets this flag.
            bool showSpecialRequest = false;
            if (pItem.SpecialRequestPhotos != null)
            {
                // An empty list hides only the image; a message can still keep the section
                // visible.
                if (pItem.SpecialRequestPhotos.Count == 0)
                {
                    ivSpecialRequest.Visibility = ViewStates.Gone;
                }
                else
                {
                    showSpecialRequest = true;
                    ivSpecialRequest.Visibility = ViewStates.Visible;
                    if (pItem.SpecialRequestPhotos.Count > 0)
                    {
                        // Only the first photo is decoded for the preview. DecodeByteArray returns
                        // null for bytes it cannot decode, which is why the UI-thread block checks
                        // for null before setting the bitmap.
                        var bitmap = BitmapFactory.DecodeByteArray(pItem.SpecialRequestPhotos.First(), 0,
                            pItem.SpecialRequestPhotos.First().Length);
                        ((Android.App.Activity)mContext).RunOnUiThread(() =>
                        {
                            if (bitmap != null)
                            {
                                ivSpecialRequest.SetImageBitmap(bitmap);
                            }
                        });
                    }
                }
            }
            else
            {
                ivSpecialRequest.Visibility = ViewStates.Gone;
            }

            if (string.IsNullOrEmpty(pItem.SpecialRequestMessage))
            {
                // When there is no message, a localized "no messages" text fills the label, but it
                // does not by itself make the section visible.
                tvSpecialRequest.Text = AppLocalization.Messages.appt_requests_noMessages;
            }
            else
            {
                showSpecialRequest = true;
                tvSpecialRequest.Text = pItem.SpecialRequestMessage;
            }

            if (!showSpecialRequest)
            {
                llSpecialRequest.Visibility = ViewStates.Gone;
            }
            else
            {
                // Tapping the section highlights it, saves the photo list to the cache under the
                // "currentApptPhotos" key for the current user, and then opens
                // SpecialRequestActivity. This happens only when at least one photo is non-null.
                // Any exception is written to the console and nothing opens.
                llSpecialRequest.Click += delegate (object s, EventArgs e)
                {
                    llSpecialRequest.ShowSelectedView(false);
                    try
                    {
                        if (pItem.SpecialRequestPhotos.Any(x => x != null))
                        {
                            DataHelper.SaveCachedListData(pItem.SpecialRequestPhotos, "currentApptPhotos",
                                auth.UserId);
                            TelleLio.AndroidAdmin.SpecialRequestActivity.OpenActivity(pContext,
                                pItem.SpecialAdminInstructions, pItem.SpecialRequestMessage);
                        }
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine(ex);
                    }
                };
            }

            if (pItem.PreviousSettings != null) //this appointment contains new values for the fields
            {
                // AppointmentChangeHelper.IsChanged tests WhatChangedInt once for each kind of
                // change. Several kinds can be reported together, and each one is handled
                // independently below.
                long WhatChanged = pItem.PreviousSettings.WhatChangedInt;
                bool ServiceChanged = AppointmentChangeHelper.IsChanged(WhatChanged, AppointmentChanges.Service);
                bool EmployeeChanged = AppointmentChangeHelper.IsChanged(WhatChanged, AppointmentChanges.Employee);
                bool LocationChanged = AppointmentChangeHelper.IsChanged(WhatChanged, AppointmentChanges.Location);
                bool DateChanged = AppointmentChangeHelper.IsChanged(WhatChanged, AppointmentChanges.AppointmentDate);
                bool StartTimeChanged =
                    AppointmentChangeHelper.IsChanged(WhatChanged, AppointmentChanges.StartTime);
                bool EndTimeChanged = AppointmentChangeHelper.IsChanged(WhatChanged, AppointmentChanges.EndTime);

                // The prefixes end in a colon and two spaces. For example, a service change reads
                // "Old:  Cut" in the normal row and "New:  Colour" in the new-value row, using the
                // localized words.
                string oldLabel = BookItCore.AppLocalization.Labels.common_old + ":  ";
                string newLabel = BookItCore.AppLocalization.Labels.common_new + ":  ";
                if (ServiceChanged)
                {
                    llNewWhat.Visibility = ViewStates.Visible;
                    // The original row's text is overwritten with the previous value, and the
                    // new-value row receives the current one.
                    tvWhatDetail.Text = oldLabel + pItem.PreviousSettings.ServiceName;
                    tvNewWhatDetail.Text = newLabel + pItem.ServiceName;
                }
                if (EmployeeChanged)
                {
                    llNewWho.Visibility = ViewStates.Visible;
                    tvWhoDetail.Text = oldLabel + pItem.PreviousSettings.EmployeeName;
                    // The new row shows the staff member's first and last name, while the
                    // unchanged card showed only the first name. This step requires Staff to be
                    // non-null.
                    tvNewWhoDetail.Text = newLabel + pItem.Staff.FirstName + " " + pItem.Staff.LastName;
                }
                if (LocationChanged)
                {
                    llNewWhere.Visibility = ViewStates.Visible;
                    // For the old location, a non-mobile previous setting with a Location uses
                    // that location. Otherwise the previous mobile address is used, if there is
                    // one. If neither exists, the row keeps the value set earlier.
                    if (pItem.PreviousSettings.Location != null && pItem.PreviousSettings.IsMobile == false)
                    {
                        tvWhereDetail.Text = oldLabel + pItem.PreviousSettings.Location?.ToString();
                    }
                    else if (pItem.PreviousSettings.MobileAddress != null)
                    {
                        tvWhereDetail.Text = oldLabel + pItem.PreviousSettings.MobileAddress.ToString();
                    }
                    // The new location follows the same rule with the current store location name
                    // or mobile address.
                    if (pItem.StoreLocation != null && pItem.IsMobile == false)
                    {
                        tvNewWhereDetail.Text = newLabel + pItem.StoreLocation.LocationName;
                    }
                    else if (pItem.MobileAddress != null)
                    {
                        tvNewWhereDetail.Text = newLabel + pItem.MobileAddress.ToString();
                    }
                }
                // A change to any one of date, start or end rewrites both full lines. For example,
                // moving only the end time still shows the complete old and new date-and-time
                // lines.
                if (DateChanged || StartTimeChanged || EndTimeChanged)
                {
                    llNewWhen.Visibility = ViewStates.Visible;
                    tvWhenDetail.Text = oldLabel + StringFormatHelper.GetFullDateAndTimeLine(pItem.PreviousSettings.AppointmentDate, pItem.PreviousSettings.StartTime
                        , pItem.PreviousSettings.EndTime);
                    tvNewWhenDetail.Text = newLabel + StringFormatHelper.GetFullDateAndTimeLine(pItem.AppointmentDate, pItem.TimeFrom, pItem.TimeTo);
                }
            }
        }

        /// <summary>
        /// Set by the constructor; a null delegate leaves the redeem button enabled but with no
        /// click handler.
        /// </summary>
        public IRedeemableAppointmentDelegate mRedeemablesDelegate;
        public APPAppointmentItem mAppointment;
        /// <summary>
        /// Tracks which action the next redeem click performs: false means redeem, true means
        /// unredeem.
        /// </summary>
        public bool mRedeemedFromPackage = false;
        private Context mContext;
        public int StackIndex;
    }

    /// <summary>
    /// Label that styles itself from BookItApp.Theme. Assigning Type reapplies font and size;
    /// colour is changed only for PrimaryText.
    /// </summary>
    public class ThemeTextView : TextView
    {
        private LabelType mLabelType = LabelType.Text;
        /// <summary>
        /// Each assignment restyles immediately through UpdateTheme, even when the value is
        /// unchanged.
        /// </summary>
        public LabelType Type
        {
            get => mLabelType;
            set
            {
                mLabelType = value;
                UpdateTheme();
            }
        }
        /// <summary>
        /// Captured in the constructors. UpdateTheme does nothing while this is null.
        /// </summary>
        private TelleLio.AndroidAdmin.Helpers.ThemeHelper.ThemeSetting mTheme;

        /// <summary>
        /// Both constructors apply the text font and the text size converted from dp to pixels.
        /// They set mLabelType directly, so UpdateTheme is not called during construction.
        /// </summary>
        public ThemeTextView(Context context) : base(context)
        {
            mTheme = BookItApp.Theme;
            SetTypeface(mTheme.TextFont, TypefaceStyle.Normal);
            mLabelType = LabelType.Text;
            SetTextSize(Android.Util.ComplexUnitType.Px,
                StaticHelper.ConvertDpToPixels(mTheme.TextFontSize, this.Context));
        }

        public ThemeTextView(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs)
        {
            mTheme = BookItApp.Theme;
            SetTypeface(mTheme.TextFont, TypefaceStyle.Normal);
            mLabelType = LabelType.Text;
            SetTextSize(Android.Util.ComplexUnitType.Px,
                StaticHelper.ConvertDpToPixels(mTheme.TextFontSize, this.Context));
        }

        /// <summary>
        /// In each case that assigns TextSize, the later SetTextSize call with pixel units replaces
        /// it. For example, with a title size of 20, the final size is ConvertDpToPixels(20)
        /// pixels.
        /// </summary>
        private void UpdateTheme()
        {
            if (mTheme != null)
            {
                switch (mLabelType)
                {
                    case LabelType.Title:
                        TextSize = mTheme.TitleFontSize;
                        SetTypeface(mTheme.TitleFont, TypefaceStyle.Normal);
                        SetTextSize(Android.Util.ComplexUnitType.Px,
                            StaticHelper.ConvertDpToPixels(mTheme.TitleFontSize, this.Context));
                        break;
                    case LabelType.Subtitle:
                        TextSize = mTheme.SubtitleFontSize;
                        SetTypeface(mTheme.SubtitleFont, TypefaceStyle.Normal);
                        SetTextSize(Android.Util.ComplexUnitType.Px,
                            StaticHelper.ConvertDpToPixels(mTheme.SubtitleFontSize, this.Context));
                        break;
                    case LabelType.Text:
                        TextSize = mTheme.TextFontSize;
                        SetTextSize(Android.Util.ComplexUnitType.Px,
                            StaticHelper.ConvertDpToPixels(mTheme.TextFontSize, this.Context));
                        SetTypeface(mTheme.TextFont, TypefaceStyle.Normal);
                        break;
                    // TitleText pairs the subtitle font with the body text size and leaves
                    // TextSize alone.
                    case LabelType.TitleText:
                        SetTypeface(mTheme.SubtitleFont, TypefaceStyle.Normal);
                        SetTextSize(Android.Util.ComplexUnitType.Px,
                            StaticHelper.ConvertDpToPixels(mTheme.TextFontSize, this.Context));
                        break;
                    case LabelType.SubtitleText:
                        TextSize = mTheme.TextFontSize;
                        SetTypeface(mTheme.SubtitleFont, TypefaceStyle.Normal);
                        SetTextSize(Android.Util.ComplexUnitType.Px,
                            StaticHelper.ConvertDpToPixels(mTheme.TextFontSize, this.Context));
                        break;
                    // PrimaryText is the only style that changes colour, so colours set earlier
                    // are kept for every other type.
                    case LabelType.PrimaryText:
                        SetTextColor(mTheme.PrimaryColor);
                        SetTypeface(mTheme.TextFont, TypefaceStyle.Normal);
                        SetTextSize(Android.Util.ComplexUnitType.Px,
                            StaticHelper.ConvertDpToPixels(mTheme.TextFontSize, this.Context));
                        break;
                    default:
                        //LabelType.Text
                        TextSize = mTheme.TextFontSize;
                        SetTypeface(mTheme.TextFont, TypefaceStyle.Normal);
                        SetTextSize(Android.Util.ComplexUnitType.Px,
                            StaticHelper.ConvertDpToPixels(mTheme.TextFontSize, this.Context));
                        break;
                }
            }
        }
    }
}
