/*
 * Turns a list of pricing records for an appointment into the rows of an Android list showing
 * price, deposit, coupons, fees, discounts, subtotal, tax, total, tip, paid amount and balance.
 * SetDetails runs on construction and on every UpdateSource call. It sums the records, decides
 * which rows apply and stores one DisplayDetail per row in a string-keyed dictionary. The list's
 * count, items, ids, view types and views are all read from that dictionary's values by position.
 * GetView chooses a layout and a view holder from each row's CellIdentifier; the coupon row builds
 * its buttons from the raw records and reports redeem and unredeem taps to a delegate.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.Content;
using Android.Views;
using Android.Widget;
using Android.App;
using Android.Graphics.Drawables;
using Android.Graphics;

using TelleLio.Models.Models;
using SharedCore.Domain;
using SharedCore.Helpers;
using TelleLio.Models.Enums;
using TelleLio.Models.Helpers;

using TelleLioCore;
using TelleLio.AndroidAdmin.Delegates;
using TelleLio.AndroidAdmin.Helpers;


namespace TelleLio.AndroidAdmin.Adapters
{
    /// <summary>
    /// Adapter over rows rebuilt by SetDetails; it exposes the summed tax, total, balance and
    /// deposit to its callers.
    /// </summary>
    public class PricingAdapter : Android.Widget.BaseAdapter<PricingAdapter.DisplayDetail>
    {
        #region Cell Identifiers

        /// <summary>
        /// Row kinds stored in DisplayDetail.CellIdentifier. GetView picks the background and the
        /// SetContent arguments from them, and GetItemId returns them, so several rows can share
        /// one id.
        /// </summary>
        public static long mDetailCellIdentifier = 1;
        public static long mChangedDetailCellIdentifier = 2;
        public static long mSubDetailCellIdentifier = 3;
        public static long mPaymentCellIdentifier = 4;
        public static long mLoyaltyCouponCellIdentifier = 5;

        #endregion

        #region Constants

        /// <summary>
        /// View-type values returned by GetItemViewType. The coupon row uses its own layout, and
        /// every other row shares item_simple, so these two values must stay below ViewTypeCount.
        /// </summary>
        const int TYPE_SIMPLE = 0;
        const int TYPE_COUPON = 1;

        #endregion

        #region Properties

        readonly Context mContext;
        /// <summary>
        /// Rows keyed by names such as "PRICE" or "TAX". Rows are only ever added to it, and
        /// SetDetails replaces it with a new dictionary, so any Changed flag set by
        /// MarkChangedDetail is lost on the next rebuild.
        /// </summary>
        Dictionary<string, DisplayDetail> mCellDetails;
        /// <summary>
        /// Source records; SetDetails and HasAdminChanged call First() on it, so it must hold at
        /// least one record.
        /// </summary>
        List<APPPricingDetails> mItems;
        /// <summary>
        /// Passed to the constructor; when it is above zero and the first record has no applied
        /// discount, SetDetails sets the no-discount message on a PTS row if one exists.
        /// </summary>
        long mStatus;
        bool mHideDetails;
        ThemeHelper.ThemeSetting mTheme;
        APPUser mUser;
        APPCompany mCompany;


        /// <summary>
        /// Read by SetDetails to label the CARD row with the payment source's brand; it is public,
        /// but it only takes effect on the next SetDetails call.
        /// </summary>
        public BITransactionHistory mTransactionHistory;
        /// <summary>
        /// One list row: left title, middle message or error, right amount, and the previous amount
        /// used when a changed price is shown side by side.
        /// </summary>
        public class DisplayDetail
        {
            public string Title { get; set; }
            public string Message { get; set; }
            public string Error { get; set; }
            public string OldRightDetail { get; set; }
            public string RightDetail { get; set; }
            /// <summary>
            /// One of the five static identifiers above; it controls how GetView draws the row.
            /// </summary>
            public long CellIdentifier { get; set; }
            /// <summary>
            /// Colours the title green in SimpleViewHolder.SetContent; SetDetails sets it on PRICE
            /// when the price changed, and MarkChangedDetail can set it later.
            /// </summary>
            public bool Changed { get; set; }
        }

        /// <summary>
        /// Each total re-sums every record on each read, so it always reflects the current mItems.
        /// For example, Price values of 50 and 30 give 80.
        /// </summary>
        decimal mTotalPrice => mItems.Sum(x => x.Price);
        decimal mTotalAddedMobilePrice => mItems.Sum(x => x.AddedMobilePrice);
        decimal mTotalDeposit => mItems.Sum(x => x.Deposit);
        decimal mTotalSubTotal => mItems.Sum(x => x.SubTotal);
        decimal mTotalBalance => mItems.Sum(x => x.Balance);
        decimal mTotalTaxes => mItems.Sum(x => x.TaxesApplied);
        decimal mTotalDiscount => mItems.Sum(x => x.Discount);
        decimal mTotal => mItems.Sum(x => x.Total);
        decimal mTotalTip => mItems.Sum(x => x.Tip);
        decimal mTotalPaid => mItems.Sum(x => x.Paid);
        decimal mTotalAddOns => mItems.Sum(x => x.AddOnPrice);

        /// <summary>
        /// Row count is the number of dictionary entries. SetDetails always adds PRICE, SUBTOTAL,
        /// TAX, TOTAL and BALANCE, so a built list has between 5 and 14 rows.
        /// </summary>
        public override int Count => mCellDetails.Values.ToList().Count;

        /// <summary>
        /// Maps a list position to the position-th value the dictionary yields; GetItemViewType,
        /// GetItemId and GetView index the values the same way.
        /// </summary>
        public override DisplayDetail this[int position] => mCellDetails.Values.ToArray()[position];

        /// <summary>
        /// Handed to the coupon view holder on each GetView, so setting it after construction
        /// affects rows bound afterwards.
        /// </summary>
        public IRedeemableAppointmentDelegate mRedeemableAppointmentDelegate;
        #endregion

        #region Interface Methods

        public decimal GetTotalTax()
        {
            return mTotalTaxes;
        }

        public decimal GetTotal()
        {
            return mTotal;
        }

        public decimal GetTotalBalance()
        {
            return mTotalBalance;
        }

        /// <summary>
        /// Same sum as mTotalDeposit; the DEPOSIT row appears only when this is above zero.
        /// </summary>
        public decimal GetTotalDeposit()
        {
            return mItems.Sum(x => x.Deposit);
        }
        #endregion


        /// <summary>
        /// Captures the app-wide theme, current user and company from TelleLioApp, then builds the
        /// rows at once. pItems must therefore be non-null and non-empty, because SetDetails calls
        /// First() on it.
        /// </summary>
        public PricingAdapter(Context pCtx, List<APPPricingDetails> pItems, long pStatus = 0, BITransactionHistory pTransactionHistory = null, IRedeemableAppointmentDelegate pRedeemableDelegate = null)
        {
            mContext = pCtx;
            mTheme = TelleLioApp.Theme;
            mRedeemableAppointmentDelegate = pRedeemableDelegate;
            mUser = TelleLioApp.CurrentUser;
            mCompany = TelleLioApp.CurrentCompany;
            mTransactionHistory = pTransactionHistory;
            mStatus = pStatus;
            mItems = pItems;
            mCellDetails = new Dictionary<string, DisplayDetail>();
            SetDetails();
        }
        /// <summary>
        /// Two layouts are recycled separately: item_simple for all non-coupon rows and
        /// item_simpleStackedCoupons for the coupon row. Because of this, a recycled view's Tag
        /// always matches the holder type GetView expects.
        /// </summary>
        public override int ViewTypeCount => 2;
        /// <summary>
        /// Returns TYPE_COUPON only for the loyalty coupon row; the changed, sub-detail, payment
        /// and plain rows all share TYPE_SIMPLE.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            DisplayDetail t = mCellDetails.Values.ToArray()[position];
            if (t.CellIdentifier == mLoyaltyCouponCellIdentifier)
            {
                return TYPE_COUPON;
            }
            return TYPE_SIMPLE;
        }
        /// <summary>
        /// Replaces the records and rebuilds the rows from them. Nothing here notifies the list, so
        /// the caller decides when the view redraws.
        /// </summary>
        public async void UpdateSource(List<APPPricingDetails> pItems)
        {
            mItems = pItems;
            SetDetails();
        }

        public override long GetItemId(int position)
        {
            return mCellDetails.Values.ToArray()[position].CellIdentifier;
        }
        /// <summary>
        /// Each branch follows the same pattern: inflate and tag a new holder when there is no
        /// recycled view, otherwise reuse the holder stored in Tag. It then sets the background and
        /// fills the row from the DisplayDetail.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            DisplayDetail detail = mCellDetails.Values.ToArray()[position];

            // Exactly one branch below matches each identifier, so retval is assigned at most once
            // on the inflate path.
            View retval = convertView;
            // Plain row: generic background, no old or new amounts, so SetContent shows
            // RightDetail alone.
            if (detail.CellIdentifier == mDetailCellIdentifier)
            {
                SimpleViewHolder holder = new SimpleViewHolder();
                if (retval == null)
                {
                    retval = ((Activity)mContext).LayoutInflater.Inflate(Resource.Layout.item_simple, null);
                    retval.Tag = holder;
                }
                else
                {
                    holder = retval.Tag as SimpleViewHolder;
                }
                retval.Background = mContext.GetDrawable(Resource.Drawable.background_item_generic);
                holder.SetContent(retval, detail, false, "", "");
            }

            // Changed row, used for PRICE when HasAdminChanged reports a price change. Passing
            // both amounts lets SetContent show "Old: x" above "New: y" when both are non-blank.
            if (detail.CellIdentifier == mChangedDetailCellIdentifier)
            {
                SimpleViewHolder holder = new SimpleViewHolder();
                if (retval == null)
                {
                    retval = ((Activity)mContext).LayoutInflater.Inflate(Resource.Layout.item_simple, null);
                    retval.Tag = holder;
                }
                else
                {
                    holder = retval.Tag as SimpleViewHolder;
                }
                retval.Background = mContext.GetDrawable(Resource.Drawable.background_item_generic);
                holder.SetContent(retval, detail, false, detail.OldRightDetail, detail.RightDetail);
            }
            // Sub-detail row: the background drawable is cleared and replaced by plain white, and
            // SetContent uses the smaller text style and sentence-case title.
            if (detail.CellIdentifier == mSubDetailCellIdentifier)
            {
                SimpleViewHolder holder = new SimpleViewHolder();
                if (retval == null)
                {
                    retval = ((Activity)mContext).LayoutInflater.Inflate(Resource.Layout.item_simple, null);
                    retval.Tag = holder;
                }
                else
                {
                    holder = retval.Tag as SimpleViewHolder;
                }
                // The background is cleared first so a generic drawable left on a recycled view
                // does not remain under the white colour.
                retval.Background = null;
                retval.SetBackgroundColor(Color.White);
                holder.SetContent(retval, detail, true, "", "");
            }
            // Payment row: it is enabled and shows the detail arrow only when the current company
            // has card payment enabled; otherwise it is disabled and shows no arrow.
            if (detail.CellIdentifier == mPaymentCellIdentifier)
            {
                SimpleViewHolder holder = new SimpleViewHolder();
                if (retval == null)
                {
                    retval = ((Activity)mContext).LayoutInflater.Inflate(Resource.Layout.item_simple, null);
                    retval.Tag = holder;
                }
                else
                {
                    holder = retval.Tag as SimpleViewHolder;
                }
                retval.Background = mContext.GetDrawable(Resource.Drawable.background_item_generic);
                if (mCompany.IsCardPaymentEnabled)
                {
                    retval.Enabled = true;
                    holder.SetContent(retval, detail, false, "", "", true);
                }
                else
                {
                    retval.Enabled = false;
                    holder.SetContent(retval, detail, false, "", "");
                }
            }
            // Coupon row: the coupon buttons are built from the raw records, not from the
            // DisplayDetail, which is empty for this row.
            if (detail.CellIdentifier == mLoyaltyCouponCellIdentifier)
            {
                CouponViewHolder holder = new CouponViewHolder();
                if (retval == null)
                {
                    retval = ((Activity)mContext).LayoutInflater.Inflate(Resource.Layout.item_simpleStackedCoupons, null);
                    retval.Tag = holder;
                }
                else
                {
                    holder = retval.Tag as CouponViewHolder;
                }
                retval.Background = mContext.GetDrawable(Resource.Drawable.background_item_generic);
                // The delegate is refreshed on every bind, so a recycled coupon holder always
                // reports taps to the adapter's current delegate.
                holder.mRedeemablesDelegate = mRedeemableAppointmentDelegate;
                holder.SetContent(retval, mItems);
            }

            return retval;

        }

        /// <summary>
        /// Flags an existing row as changed so it is coloured green on the next bind; unknown keys
        /// are ignored. The flag only lasts until SetDetails rebuilds the dictionary.
        /// </summary>
        public void MarkChangedDetail(string pKey)
        {
            if (mCellDetails.ContainsKey(pKey))
            {
                mCellDetails[pKey].Changed = true;
            }
        }

        /// <summary>
        /// Only the first record's previous settings are checked. With no previous settings the
        /// answer is false, so the PRICE row stays a plain row.
        /// </summary>
        public bool HasAdminChanged(AppointmentChanges pChange)
        {
            if (mItems.First().PreviousSettings != null)
            {
                BIAppointmentPrevValues prevSettings = mItems.First().PreviousSettings;

                // The stored change value and the requested change kind are passed to
                // AppointmentChangeHelper.IsChanged, which decides the result.
                long status = prevSettings.WhatChangedInt;
                bool result = AppointmentChangeHelper.IsChanged(status, pChange);
                return result;
            }
            return false;
        }

        #region Helpers
        /// <summary>
        /// Rebuilds every row in display order from the summed records. Optional rows appear only
        /// when their condition holds, while price, subtotal, tax, total and balance always appear.
        /// Each key is added once per rebuild, so Add never meets a duplicate.
        /// </summary>
        public void SetDetails()
        {
            // A new dictionary is used instead of clearing the old one, so every row and Changed
            // flag starts fresh.
            mCellDetails = new Dictionary<string, DisplayDetail>();

            //ADD PRICE DETAILS
            var t = HasAdminChanged(AppointmentChanges.Price);
            // The price row shows the summed price; when the price changed it uses the changed
            // identifier and keeps the first record's previous price as the old amount. For
            // example, a previous price of 60 and a new total of 80 is shown as Old: 60 and New:
            // 80.
            mCellDetails.Add("PRICE", new DisplayDetail
            {
                Title = AppLocalization.Labels.common_pricing_price,
                Message = "",
                Error = "",
                OldRightDetail = mItems.First().PreviousSettings != null ? StringFormatHelper.GetCurrency(mItems.First().PreviousSettings.Price) : "",
                RightDetail = StringFormatHelper.GetCurrency(mTotalPrice),
                CellIdentifier = t ? mChangedDetailCellIdentifier : mDetailCellIdentifier,
                Changed = t,
            });

            //ADD DEPOSIT AMOUNT IF FOUND
            if (mTotalDeposit > 0)
            {
                // Shown only for a positive summed deposit; for deposits of 0 and 0 the row is
                // skipped.
                mCellDetails.Add("DEPOSIT", new DisplayDetail
                {
                    Title = AppLocalization.Labels.common_pricing_deposit,
                    Message = "",
                    Error = "",
                    RightDetail = StringFormatHelper.GetCurrency(mTotalDeposit),
                    CellIdentifier = mDetailCellIdentifier,
                    Changed = false,
                });
            }

            //ADD COUPONS: the appointment's coupons, redeemed or removed through the delegate
            if (mItems.Any(x => x.AvailableCoupons.Count > 0 && x.Total > 0 && x.RedeemedPackageId == 0) || mItems.Any(x => x.AppliedDiscount != null))
            {
                // Placeholder row with empty text. It appears when some record has coupons, a
                // positive total and no redeemed package, or when any record already has a
                // discount applied, so an applied coupon stays visible to be removed.
                mCellDetails.Add("CODE", new DisplayDetail
                {
                    Title = "",
                    Message = "",
                    Error = "",
                    RightDetail = "",
                    CellIdentifier = mLoyaltyCouponCellIdentifier,
                    Changed = false,
                });
            }

            // The card row needs money already paid and a transaction with a payment source; its
            // amount column shows the payment source's brand instead of a price.
            if (mTotalPaid > 0 && mTransactionHistory != null && mTransactionHistory.PaymentSource != null)
            {
                mCellDetails.Add("CARD", new DisplayDetail
                {
                    Title = AppLocalization.Labels.common_pricing_payment,
                    Message = "",
                    Error = "",
                    RightDetail = mTransactionHistory.PaymentSource.Brand,
                    CellIdentifier = mDetailCellIdentifier,
                    Changed = false,
                });
            }

            //ADD MOBILE FEE DETAILS
            if (mTotalAddedMobilePrice > 0)
            {
                // Mobile fee, shown as a sub-detail only when the summed added mobile price is
                // positive.
                mCellDetails.Add("MOBILE", new DisplayDetail
                {
                    Title = AppLocalization.Labels.common_pricing_mobileFee,
                    Message = "",
                    Error = "",
                    RightDetail = StringFormatHelper.GetCurrency(mTotalAddedMobilePrice),
                    CellIdentifier = mSubDetailCellIdentifier,
                    Changed = false,
                });
            }
            //ADD DISCOUNT DETAILS
            if (mItems.First().AppliedDiscount != null)
            {
                // The test looks only at the first record's applied discount, but the amount shown
                // is the discount summed over every record, prefixed with a minus sign.
                mCellDetails.Add("DISCOUNT", new DisplayDetail
                {
                    Title = AppLocalization.Labels.common_pricing_discount,
                    Message = "",
                    Error = "",
                    RightDetail = "-" + StringFormatHelper.GetCurrency(mTotalDiscount),
                    CellIdentifier = mSubDetailCellIdentifier,
                    Changed = false,
                });

                // The discount code comes from the first record; the message is only written if a
                // row keyed PTS is present.
                if (mCellDetails.ContainsKey("PTS"))
                {
                    mCellDetails["PTS"].Message = string.Format(AppLocalization.Messages.appt_discountApplied, mItems.First().AppliedDiscount.DiscountCode);
                }
            }
            else if (mStatus > 0)
            {
                // Reached only when the first record has no applied discount and the status is
                // above zero.
                if (mCellDetails.ContainsKey("PTS"))
                {
                    mCellDetails["PTS"].Message = AppLocalization.Messages.appt_noDiscountApplied;
                }
            }

            //REDEEMED PACKAGE
            if (mItems.First().RedeemedPackageId > 0)
            {
                // When the first record was redeemed from a package, the whole summed price is
                // shown as a negative line.
                mCellDetails.Add("REDEEMED", new DisplayDetail
                {
                    Title = AppLocalization.Labels.common_pricing_redeemedFromPackage,
                    Message = "",
                    Error = "",
                    RightDetail = "-" + StringFormatHelper.GetCurrency(mTotalPrice),
                    CellIdentifier = mSubDetailCellIdentifier,
                    Changed = false,
                });
            }

            //ADD-ON DETAILS
            if (mTotalAddOns > 0)
            {
                // Add-ons appear as a sub-detail only when their summed price is positive.
                mCellDetails.Add("ADDON", new DisplayDetail
                {
                    Title = AppLocalization.Labels.common_pricing_addOn,
                    Message = "",
                    Error = "",
                    RightDetail = StringFormatHelper.GetCurrency(mTotalAddOns),
                    CellIdentifier = mSubDetailCellIdentifier,
                    Changed = false,
                });
            }

            //SUBTOTAL
            mCellDetails.Add("SUBTOTAL", new DisplayDetail
            {
                Title = AppLocalization.Labels.common_pricing_subtotal,
                Message = "",
                Error = "",
                RightDetail = StringFormatHelper.GetCurrency(mTotalSubTotal),
                CellIdentifier = mSubDetailCellIdentifier,
                Changed = false,
            });

            //TAXES
            mCellDetails.Add("TAX", new DisplayDetail
            {
                Title = AppLocalization.Labels.common_pricing_tax,
                Message = "",
                Error = "",
                RightDetail = StringFormatHelper.GetCurrency(mTotalTaxes),
                CellIdentifier = mSubDetailCellIdentifier,
                Changed = false,
            });

            //TOTAL
            mCellDetails.Add("TOTAL", new DisplayDetail
            {
                Title = AppLocalization.Labels.common_pricing_total,
                Message = "",
                Error = "",
                RightDetail = StringFormatHelper.GetCurrency(mTotal),
                CellIdentifier = mDetailCellIdentifier,
                Changed = false,
            });

            //TIP
            if (mTotalTip > 0)
            {
                // Tip and paid rows follow TOTAL only when positive; paid is shown as a negative
                // amount before the final balance row.
                mCellDetails.Add("TIP", new DisplayDetail
                {
                    Title = AppLocalization.Labels.common_tip,
                    Message = "",
                    Error = "",
                    RightDetail = StringFormatHelper.GetCurrency(mTotalTip),
                    CellIdentifier = mDetailCellIdentifier,
                    Changed = false,
                });
            }

            //PAID
            if (mTotalPaid > 0)
            {
                mCellDetails.Add("PAID", new DisplayDetail
                {
                    Title = AppLocalization.Labels.common_pricing_paid,
                    Message = "",
                    Error = "",
                    RightDetail = "-" + StringFormatHelper.GetCurrency(mTotalPaid),
                    CellIdentifier = mDetailCellIdentifier,
                    Changed = false,
                });
            }

            //BALANCE
            mCellDetails.Add("BALANCE", new DisplayDetail
            {
                Title = AppLocalization.Labels.common_pricing_balanceDue,
                Message = "",
                Error = "",
                RightDetail = StringFormatHelper.GetCurrency(mTotalBalance),
                CellIdentifier = mDetailCellIdentifier,
                Changed = false,
            });
        }
        #endregion
        /// <summary>
        /// Fills one item_simple row. The views are looked up again on every call, so the holder
        /// works the same whether it was newly made or taken from a recycled view's Tag.
        /// </summary>
        class SimpleViewHolder : Java.Lang.Object
        {
            public ThemeTextView tvLeftDetail;
            public ThemeTextView tvMiddleDetail;
            public ThemeTextView tvRightDetail;
            public ThemeTextView tvNewRightDetail;
            public ImageView ivDetailIndicator;
            /// <summary>
            /// pSubDetail selects the smaller styles and sentence-case title. The old and new
            /// strings switch on the two-amount display, and pShowDetailIndicator shows the arrow
            /// image.
            /// </summary>
            public void SetContent(View pView, DisplayDetail pItem, bool pSubDetail, string pOldData = "", string pNewData = "", bool pShowDetailIndicator = false)
            {
                //IDENTIFY
                tvLeftDetail = pView.FindViewById<ThemeTextView>(Resource.Id.tvLeftDetail);
                tvMiddleDetail = pView.FindViewById<ThemeTextView>(Resource.Id.tvMiddleDetail);
                tvRightDetail = pView.FindViewById<ThemeTextView>(Resource.Id.tvRightDetail);
                tvNewRightDetail = pView.FindViewById<ThemeTextView>(Resource.Id.tvNewRightDetail);
                ivDetailIndicator = pView.FindViewById<ImageView>(Resource.Id.ivDetailIndicator);

                // Visibility is reset on every call because recycled rows may still show the arrow
                // or the new-amount line from a previous row.
                ivDetailIndicator.Visibility = ViewStates.Gone;
                if (pShowDetailIndicator)
                {
                    ivDetailIndicator.Visibility = ViewStates.Visible;
                }

                // The new-amount line starts hidden in the success colour and is shown only when
                // both old and new data are given.
                tvNewRightDetail.Visibility = ViewStates.Gone;
                tvNewRightDetail.Type = LabelType.SubtitleText;
                tvNewRightDetail.SetTextColor(TelleLioApp.Theme.BGSuccess);

                //CONFIGURE
                tvLeftDetail.Text = pItem.Title;
                // A sub-detail title such as "SUBTOTAL" becomes "Subtotal". The title must be
                // non-empty here, because Substring(0, 1) throws on an empty string. Other rows
                // show their title in upper case.
                if (pSubDetail)
                {
                    tvLeftDetail.Type = LabelType.Text;
                    tvLeftDetail.Text = pItem.Title.Substring(0, 1).ToUpper() + pItem.Title.Substring(1).ToLower();
                }
                else
                {
                    tvLeftDetail.Type = LabelType.TitleText;
                    tvLeftDetail.Text = pItem.Title.ToUpper();
                }

                // The message is drawn small in the pending colour; a non-empty Error replaces it
                // and switches to the error colour.
                tvMiddleDetail.Text = pItem.Message;
                tvMiddleDetail.TextSize = 10;
                tvMiddleDetail.SetTextColor(TelleLioApp.Theme.BGPending);
                if (!string.IsNullOrEmpty(pItem.Error))
                {
                    tvMiddleDetail.SetTextColor(TelleLioApp.Theme.BGError);
                    tvMiddleDetail.Text = pItem.Error;
                }

                tvRightDetail.Text = pItem.RightDetail;
                tvRightDetail.Type = LabelType.TitleText;

                // Sub-detail amounts use plain text style; other rows keep the bolder title style.
                if (pSubDetail)
                {
                    tvRightDetail.Type = LabelType.Text;
                }

                // Both values must be non-blank. Then the right column reads "Old: " plus the old
                // value and the extra line reads "New: " plus the new value, using the localized
                // labels.
                if (!string.IsNullOrWhiteSpace(pOldData) && !string.IsNullOrWhiteSpace(pNewData))
                {
                    tvRightDetail.Text = AppLocalization.Labels.common_old + ": " + pOldData;
                    tvNewRightDetail.Text = AppLocalization.Labels.common_new + ": " + pNewData;
                    tvNewRightDetail.Visibility = ViewStates.Visible;
                }

                // A changed row with no old or new pair gets a green title and amount. With a
                // pair, the green title is set back to black and the amount colour is left as it
                // was. An unchanged row gets a black title, and a black amount when there is no
                // pair.
                if (pItem.Changed)
                {
                    tvLeftDetail.SetTextColor(TelleLioApp.Theme.BGSuccess);
                    if (string.IsNullOrWhiteSpace(pOldData) && string.IsNullOrWhiteSpace(pNewData))
                    {
                        tvRightDetail.SetTextColor(TelleLioApp.Theme.BGSuccess);
                    }
                    else
                    {
                        tvLeftDetail.SetTextColor(Color.Black);
                    }
                }
                else
                {
                    tvLeftDetail.SetTextColor(Color.Black);
                    if (string.IsNullOrWhiteSpace(pOldData) && string.IsNullOrWhiteSpace(pNewData))
                    {
                        tvRightDetail.SetTextColor(Color.Black);
                    }
                }
            }
        }

        /// <summary>
        /// Fills the coupon row with one horizontal entry per distinct coupon: a rounded button
        /// with the code and a points label, plus a check icon when a discount is applied. Taps are
        /// sent to the redeemables delegate.
        /// </summary>
        class CouponViewHolder : Java.Lang.Object
        {
            public ThemeTextView tvLeftDetail;
            public LinearLayout llCouponStack;
            public IRedeemableAppointmentDelegate mRedeemablesDelegate;
            /// <summary>
            /// Ids of coupons already placed in the stack during the current bind; it is reset in
            /// each SetContent so each id is shown at most once.
            /// </summary>
            List<long> mAddedCoupons = new List<long>();

            public void SetContent(View pView, List<APPPricingDetails> pItem)
            {
                //IDENTIFY
                tvLeftDetail = pView.FindViewById<ThemeTextView>(Resource.Id.tvLeftDetail);
                llCouponStack = pView.FindViewById<LinearLayout>(Resource.Id.llCouponStack);
                tvLeftDetail.Type = LabelType.TitleText;

                // Entries from an earlier bind of a recycled view are removed before the stack is
                // rebuilt.
                if (llCouponStack.ChildCount > 0)
                {
                    llCouponStack.RemoveAllViews();
                }

                // Coupons are gathered only from records with a positive total. Records that share
                // a coupon produce it more than once here, and the id check below drops the
                // repeats.
                List<BIServiceDiscount> coupon = pItem.Where(x => x.Total > 0).SelectMany(x => x.AvailableCoupons).ToList();
                mAddedCoupons = new List<long>();

                int count = 0;
                var t = TelleLioApp.Theme;
                foreach (BIServiceDiscount coup in coupon)
                {
                    // Entry container: full width, horizontal, with a small bottom margin in dp
                    // between stacked coupons.
                    LinearLayout vgCoup = new LinearLayout(pView.Context);
                    LinearLayout.LayoutParams lpVg = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
                    vgCoup.Orientation = Orientation.Horizontal;
                    vgCoup.LayoutParameters = lpVg;
                    lpVg.BottomMargin = (int)StaticHelper.ConvertDpToPixels(5, pView.Context);

                    // Button that fills the remaining width through weight 1, is 40 dp tall and
                    // has a 10 dp end margin before the points label.
                    LoadingButton couponBtn = new LoadingButton(pView.Context);
                    LinearLayout.LayoutParams lpBtn = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, (int)StaticHelper.ConvertDpToPixels(40, pView.Context));
                    lpBtn.Weight = 1;
                    couponBtn.LayoutParameters = lpBtn;
                    lpBtn.MarginEnd = (int)StaticHelper.ConvertDpToPixels(10, pView.Context);
                    couponBtn.Text = coup.DiscountCode;
                    couponBtn.SetTypeface(t.SubtitleFont, TypefaceStyle.Normal);
                    couponBtn.SetTextColor(Color.Black);
                    GradientDrawable shape = new GradientDrawable();
                    shape.SetShape(ShapeType.Rectangle);
                    shape.SetCornerRadius(StaticHelper.ConvertDpToPixels(20, pView.Context));
                    couponBtn.Background = null;
                    // With no applied discount on any record, a tap redeems this coupon; otherwise
                    // any tap unredeems. Nothing happens if no delegate is set. The handler
                    // captures this entry's coupon and button.
                    couponBtn.Click += (sender, e) =>
                     {
                         if (mRedeemablesDelegate != null)
                         {
                             if (pItem.Any(x => x.AppliedDiscount != null))
                             {
                                 mRedeemablesDelegate.UnredeemCoupons(couponBtn);
                             }
                             else
                             {
                                 mRedeemablesDelegate.RedeemCoupon(coup, couponBtn);
                             }
                         }
                     };

                    ThemeTextView pts = new ThemeTextView(pView.Context);
                    pts.TextAlignment = TextAlignment.TextEnd;
                    // The points cost is shown as "-{PointsToRedeem} PTS", for example "-200 PTS"
                    // for a cost of 200.
                    pts.Text = string.Format("-{0} PTS", coup.PointsToRedeem);
                    // Once any record has an applied discount, each entry gets a green outline and
                    // a leading check icon; otherwise the outline uses the theme's action colour.
                    if (pItem.Any(x => x.AppliedDiscount != null))
                    {
                        shape.SetStroke(3, t.BGSuccess);
                        LinearLayout.LayoutParams lpIc = new LinearLayout.LayoutParams((int)StaticHelper.ConvertDpToPixels(20, pView.Context), (int)StaticHelper.ConvertDpToPixels(20, pView.Context));
                        ImageView redeemIcon = new ImageView(pView.Context);
                        redeemIcon.LayoutParameters = lpIc;
                        lpIc.Gravity = GravityFlags.CenterVertical;
                        redeemIcon.SetColorFilter(t.BGSuccess);
                        redeemIcon.SetScaleType(ImageView.ScaleType.FitCenter);
                        redeemIcon.SetImageDrawable(pView.Context.GetDrawable(Resource.Drawable.vector_check));
                        vgCoup.AddView(redeemIcon);
                    }
                    else
                    {
                        shape.SetStroke(3, t.ActionColor);
                    }
                    couponBtn.Background = shape;

                    vgCoup.AddView(couponBtn);
                    vgCoup.AddView(pts);

                    // With no discount applied, every distinct coupon is listed; with one applied,
                    // only the coupon whose DiscountId matches is listed. For example, coupons 7,
                    // 9 and 7 with nothing applied show 7 and 9, and with 9 applied show only 9.
                    if (!mAddedCoupons.Contains(coup.DiscountId))
                    {
                        if (pItem.All(x => x.AppliedDiscount == null))
                        {
                            mAddedCoupons.Add(coup.DiscountId);
                            count++;
                            llCouponStack.AddView(vgCoup);
                        }
                        else if (pItem.Any(x => x.AppliedDiscount != null && x.AppliedDiscount.DiscountId == coup.DiscountId))
                        {
                            mAddedCoupons.Add(coup.DiscountId);
                            count++;
                            llCouponStack.AddView(vgCoup);
                        }
                    }
                }
            }
        }
    }
}
