/*
 * Builds the rows of a pricing summary list from one or more pricing detail records and binds them
 * to Android views. SetDetails sums each money field across all items and adds rows to a keyed
 * dictionary in display order. Each row gets a cell identifier that GetView uses to pick a layout
 * and a view holder. Count, the indexer, GetItemId and GetItemViewType all read that dictionary's
 * values by position, so they agree with each other only while the rows match the current items.
 * The constructor and both update methods rebuild the rows, while SelectPaymentMethod,
 * MarkChangedDetail and the public promo fields change state that the next GetView shows; coupon
 * and promo rows pass user taps to an IRedeemableAppointmentDelegate.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using TelleLio.AndroidNS;
using TelleLio.AndroidNS.Dependencies;
using TelleLio.AndroidNS.Delegates;
using TelleLio.AndroidNS.Helpers;
using TelleLio.Models;
using TelleLio.Models.Enums;
using TelleLio.Models.Helpers;
using TelleLio.Models.Models;
using TelleLioCore;
using SharedCore.Domain;
using SharedCore.Helpers;

namespace TelleLio.AndroidNS.Adapters
{
    public class PricingAdapter : BaseAdapter<PricingAdapter.DisplayDetail>
    {
        /// <summary>
        /// One display row: a left title, a middle Message that Error replaces when Error is
        /// non-empty, and a right value. CellIdentifier picks the layout in GetView.
        /// </summary>
        public class DisplayDetail
        {
            public string Title { get; set; }
            public string Message { get; set; }
            public string Error { get; set; }
            /// <summary>
            /// Filled only for the PRICE row, from the first item's PreviousSettings. It is shown
            /// as the old value next to RightDetail when the row uses the changed-detail
            /// identifier.
            /// </summary>
            public string OldRightDetail { get; set; }
            public string RightDetail { get; set; }
            /// <summary>
            /// Holds one of the six static identifiers below, not a unique row id. GetItemId
            /// returns it, so several rows share the same id.
            /// </summary>
            public long CellIdentifier { get; set; }
            /// <summary>
            /// Turns the title green in SimpleViewHolder. SetDetails sets it from HasAdminChanged
            /// for PRICE, and MarkChangedDetail can set it for any existing key.
            /// </summary>
            public bool Changed { get; set; }
        }

        /// <summary>
        /// Row kinds compared in GetView and GetItemViewType. Kinds 1 to 4 share the detail layout,
        /// 5 uses the coupon stack and 6 the promo entry layout.
        /// </summary>
        public static long mDetailCellIdentifier = 1;
        public static long mChangedDetailCellIdentifier = 2;
        public static long mSubDetailCellIdentifier = 3;
        public static long mPaymentCellIdentifier = 4;
        public static long mLoyaltyCouponCellIdentifier = 5;
        public static long mPromoCodeCellIdentifier = 6;

        /// <summary>
        /// View type numbers returned by GetItemViewType. Android needs them to lie in 0 to
        /// ViewTypeCount minus 1, which is why ViewTypeCount returns 3.
        /// </summary>
        private const int TYPE_SIMPLE = 0;
        private const int TYPE_COUPON = 1;
        private const int TYPE_PROMO = 2;

        Context mContext;
        ThemeHelper.ThemeSetting mTheme;
        /// <summary>
        /// Row data keyed by fixed names such as "PRICE", "CARD" and "PTS", plus "CHARGE_..." keys
        /// for extra charges. Row position is the order in which Values enumerates. For a
        /// dictionary that is only added to, as SetDetails does, that is the order the keys were
        /// added.
        /// </summary>
        Dictionary<string, DisplayDetail> mCellDetails;

        List<APPPricingDetails> mItems;
        /// <summary>
        /// Compared with zero only. Zero allows the PROMO row, and above zero lets SetDetails show
        /// the no-discount message on the PTS row.
        /// </summary>
        long mStatus;
        bool mHideDetails;

        /// <summary>
        /// When true, SetDetails leaves out the CODE coupon row, and the PROMO row shows the code
        /// entry field instead of the link.
        /// </summary>
        public bool mUsePromoCode = false;
        public bool mIsPromoCodeValid = false;
        /// <summary>
        /// These promo fields are read only when GetView binds the PROMO row. Changing them shows
        /// nothing until that row is bound again.
        /// </summary>
        public string mPromoCodeApplied;
        public string mPromoCodeMessage;

        APPUser mUser;
        APPCompany mCompany;
        bool mPaymentIsRequired;
        /// <summary>
        /// Public and also set by SelectPaymentMethod. Both update methods and SetDetails read it
        /// to fill the CARD row's message and error.
        /// </summary>
        public APPPaymentMethod mSelectedPaymentMethod;

        public IRedeemableAppointmentDelegate mRedeemableAppointmentDelegate;

        /// <summary>
        /// Resets the promo result shown in the entry field without changing mUsePromoCode. An
        /// empty message hides the message line on the next bind.
        /// </summary>
        public void ClearPromoApplied()
        {
            mIsPromoCodeValid = false;
            mPromoCodeMessage = "";
            mPromoCodeApplied = "";
        }

        /// <summary>
        /// Each total is summed again over all items on every read. For example, two items priced
        /// 30 and 20 give mTotalPrice 50. An empty list gives 0, but SetDetails still needs at
        /// least one item for its First() calls.
        /// </summary>
        decimal mTotalPrice { get { return mItems.Sum(x => x.Price); } }
        decimal mTotalAddedMobilePrice { get { return mItems.Sum(x => x.AddedMobilePrice); } }
        decimal mTotalDeposit { get { return mItems.Sum(x => x.Deposit); } }
        decimal mTotalSubTotal { get { return mItems.Sum(x => x.SubTotal); } }
        decimal mTotalBalance { get { return mItems.Sum(x => x.Balance); } }
        decimal mTotalTaxes { get { return mItems.Sum(x => x.TaxesApplied); } }
        decimal mTotalDiscount { get { return mItems.Sum(x => x.Discount); } }
        decimal mTotal { get { return mItems.Sum(x => x.Total); } }
        decimal mTotalTip { get { return mItems.Sum(x => x.Tip); } }
        decimal mTotalPaid { get { return mItems.Sum(x => x.Paid); } }
        decimal mTotalAddOns { get { return mItems.Sum(x => x.AddOnPrice); } }

        /// <summary>
        /// Copies the dictionary values into a new list on each call. The count is the number of
        /// rows SetDetails added.
        /// </summary>
        public override int Count
        {
            get { return mCellDetails.Values.ToList().Count; }
        }

        /// <summary>
        /// Position indexes the values in enumeration order, the same order used by GetView,
        /// GetItemId and GetItemViewType.
        /// </summary>
        public override DisplayDetail this[int position]
        {
            get { return mCellDetails.Values.ToArray()[position]; }
        }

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
        /// Gives the same sum as mTotalDeposit, computed over the current items.
        /// </summary>
        public decimal GetTotalDeposit()
        {
            return mItems.Sum(x => x.Deposit);
        }

        /// <summary>
        /// Reads the theme, user and company from the static TelleLioApp state, then builds the
        /// rows at once. pItems must therefore hold at least one item, and CurrentUser must be set,
        /// because SetDetails reads mUser.HasLoyalty. The optional arguments default to requiring
        /// payment, status 0, no selected method and no delegate.
        /// </summary>
        public PricingAdapter(Context pCtx, List<APPPricingDetails> pItems, bool pPaymentIsReqd = true, long pStatus = 0, APPPaymentMethod pPaymentMethod = null, IRedeemableAppointmentDelegate pRedeemableDelegate = null)
        {
            mContext = pCtx;
            mTheme = TelleLioApp.Theme;
            mRedeemableAppointmentDelegate = pRedeemableDelegate;
            mUser = TelleLioApp.CurrentUser;
            mCompany = TelleLioApp.CurrentCompany;
            mPaymentIsRequired = pPaymentIsReqd;
            mSelectedPaymentMethod = pPaymentMethod;
            mStatus = pStatus;

            mItems = pItems;
            // SetDetails replaces this dictionary anyway. Creating it here only gives the field a
            // value before the first build.
            mCellDetails = new Dictionary<string, DisplayDetail>();

            SetDetails();
        }

        public override int ViewTypeCount
        {
            get
            {
                return 3;
            }
        }


        /// <summary>
        /// Coupon and promo rows get their own types so a recycled view is handed back only to a
        /// row of the same layout. The four detail kinds share type 0 because they use the same
        /// layout and holder.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            DisplayDetail detail = mCellDetails.Values.ToArray()[position];
            if (detail.CellIdentifier == mLoyaltyCouponCellIdentifier)
            {
                return TYPE_COUPON;
            }
            else if (detail.CellIdentifier == mPromoCodeCellIdentifier)
            {
                return TYPE_PROMO;
            }
            else
            {
                return TYPE_SIMPLE;
            }
        }

        /// <summary>
        /// Does nothing when there is no CARD row, that is, when payment is disabled for the
        /// current company; in that case mSelectedPaymentMethod is not stored either. pCard must
        /// not be null. Stripe shows the brand and last four digits, PayPal shows the checkout
        /// label, and any other type keeps the earlier message. The error is cleared in every case.
        /// No redraw is asked for here, so the change shows when the row is next bound.
        /// </summary>
        public void SelectPaymentMethod(APPPaymentMethod pCard)
        {
            if (mCellDetails.ContainsKey("CARD"))
            {
                mSelectedPaymentMethod = pCard;
                if (mSelectedPaymentMethod.Type == PaymentType.Stripe)
                {
                    mCellDetails["CARD"].Message = string.Format("{0} •••• {1}", mSelectedPaymentMethod.Brand, mSelectedPaymentMethod.Last4);
                }
                else if (mSelectedPaymentMethod.Type == PaymentType.PayPal)
                {
                    mCellDetails["CARD"].Message = AppLocalization.Labels.pay_paypalCheckout;
                }
                mCellDetails["CARD"].Error = "";
            }
        }

        /// <summary>
        /// Keeps the current payment requirement and selected method, then rebuilds every row.
        /// Changed flags set through MarkChangedDetail are lost in the rebuild.
        /// </summary>
        public void UpdateSource(List<APPPricingDetails> pItems)
        {
            mItems = pItems;
            SetDetails();
        }

        /// <summary>
        /// pPaymentMethod defaults to null, so calling this without it clears the selection. If
        /// pPaymentIsReqd is true and payment is enabled, the CARD row's required-method error then
        /// comes back.
        /// </summary>
        public void UpdateSourceAndPaymentRequirement(List<APPPricingDetails> pItems, bool pPaymentIsReqd, APPPaymentMethod pPaymentMethod = null)
        {
            mItems = pItems;
            mPaymentIsRequired = pPaymentIsReqd;
            mSelectedPaymentMethod = pPaymentMethod;
            SetDetails();
        }

        /// <summary>
        /// Returns the row kind, not a position-unique id, so rows of the same kind report equal
        /// ids.
        /// </summary>
        public override long GetItemId(int position)
        {
            return mCellDetails.Values.ToArray()[position].CellIdentifier;
        }

        /// <summary>
        /// Finds the row by position, then fills the view in the one branch that matches its
        /// identifier. Each identifier SetDetails assigns has a branch here. A recycled convertView
        /// keeps its holder in Tag. A fresh view gets a new holder stored in Tag, so the next reuse
        /// finds it. mContext must be an Activity for the layout inflater cast to work.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            DisplayDetail item = mCellDetails.Values.ToArray()[position];

            View view = convertView;

            if (item.CellIdentifier == mDetailCellIdentifier)
            {
                SimpleViewHolder holder = new SimpleViewHolder();
                if (view == null)
                {
                    view = ((Activity)mContext).LayoutInflater.Inflate(Resource.Layout.template_list_item_detail, null);
                    view.Tag = holder;
                }
                else
                {
                    holder = view.Tag as SimpleViewHolder;
                }
                // Top-level rows get the light grey background. Sub-detail rows below get white,
                // so breakdown lines stand apart from headline amounts.
                view.Background = mContext.GetDrawable(Resource.Color.tellelio_light_grey);
                holder.SetContent(view, item, false, "", "");
            }


            if (item.CellIdentifier == mChangedDetailCellIdentifier)
            {
                SimpleViewHolder holder = new SimpleViewHolder();
                if (view == null)
                {
                    view = ((Activity)mContext).LayoutInflater.Inflate(Resource.Layout.template_list_item_detail, null);
                    view.Tag = holder;
                }
                else
                {
                    holder = view.Tag as SimpleViewHolder;
                }
                view.Background = mContext.GetDrawable(Resource.Color.tellelio_light_grey);
                // Passes the old and new values, so the holder shows both when each is non-blank.
                // With the PRICE row that is the previous price against the current total or
                // "TBD".
                holder.SetContent(view, item, false, item.OldRightDetail, item.RightDetail);
            }

            if (item.CellIdentifier == mSubDetailCellIdentifier)
            {
                SimpleViewHolder holder = new SimpleViewHolder();
                if (view == null)
                {
                    view = ((Activity)mContext).LayoutInflater.Inflate(Resource.Layout.template_list_item_detail, null);
                    view.Tag = holder;
                }
                else
                {
                    holder = view.Tag as SimpleViewHolder;
                }
                // The background is cleared before the colour is set, so the drawable kept from a
                // recycled grey row does not stay.
                view.Background = null;
                view.SetBackgroundColor(Color.White);
                holder.SetContent(view, item, true);
            }

            if (item.CellIdentifier == mPaymentCellIdentifier)
            {
                SimpleViewHolder holder = new SimpleViewHolder();
                if (view == null)
                {
                    view = ((Activity)mContext).LayoutInflater.Inflate(Resource.Layout.template_list_item_detail, null);
                    view.Tag = holder;
                }
                else
                {
                    holder = view.Tag as SimpleViewHolder;
                }

                view.Background = mContext.GetDrawable(Resource.Color.tellelio_light_grey);
                // Reads the company object captured at construction. SetDetails instead checks
                // TelleLioApp.CurrentCompany.IsPaymentEnabled to decide whether this row exists.
                // When card payment is off, the row is disabled and its detail indicator stays
                // hidden.
                if (mCompany.IsCardPaymentEnabled)
                {
                    view.Enabled = true;
                    holder.SetContent(view, item, false, "", "", true);
                }
                else
                {
                    view.Enabled = false;
                    holder.SetContent(view, item, false, "", "");
                }
                
  
            }

            if (item.CellIdentifier == mLoyaltyCouponCellIdentifier)
            {
                CouponViewHolder holder = new CouponViewHolder();
                if (view == null)
                {
                    view = ((Activity)mContext).LayoutInflater.Inflate(Resource.Layout.template_list_item_coupon_stack, null);
                    view.Tag = holder;
                }
                else
                {
                    holder = view.Tag as CouponViewHolder;
                }
                view.Background = mContext.GetDrawable(Resource.Color.tellelio_light_grey);
                holder.mRedeemablesDelegate = mRedeemableAppointmentDelegate;
                // The coupon holder builds its buttons from the whole item list, not from the
                // row's DisplayDetail. That row carries only its identifier.
                holder.SetContent(view, mItems);
            }

            if (item.CellIdentifier == mPromoCodeCellIdentifier)
            {
                CodeEntryViewHolder holder = new CodeEntryViewHolder();
                if (view == null)
                {
                    view = ((Activity)mContext).LayoutInflater.Inflate(Resource.Layout.template_list_item_coupon, null);
                    view.Tag = holder;
                }
                else
                {
                    holder = view.Tag as CodeEntryViewHolder;
                }
                view.Background = mContext.GetDrawable(Resource.Color.tellelio_light_grey);
                holder.mRedeemablesDelegate = mRedeemableAppointmentDelegate;
                // The promo holder is driven by the adapter's public promo fields rather than by
                // the row's DisplayDetail, which has only an identifier.
                holder.SetContent(view, mUsePromoCode, mPromoCodeApplied, mIsPromoCodeValid, mPromoCodeMessage);
            }

            return view;
        }

        /// <summary>
        /// Unknown keys are ignored. The flag lasts only until the next SetDetails, which rebuilds
        /// every row with Changed as SetDetails sets it.
        /// </summary>
        public void MarkChangedDetail(string pKey)
        {
            if (mCellDetails.ContainsKey(pKey))
            {
                mCellDetails[pKey].Changed = true;
            }
        }

        /// <summary>
        /// Only the first item's PreviousSettings is consulted. With no previous settings the
        /// result is false. The list must not be empty, or First() throws.
        /// </summary>
        public bool HasAdminChanged(AppointmentChanges pChange)
        {
            return mItems.First().PreviousSettings != null && AppointmentChangeHelper.IsChanged(mItems.First().PreviousSettings.WhatChangedInt, pChange);
        }

        /// <summary>
        /// Rebuilds every row from the current items in a fixed order: price, deposit, points,
        /// coupons, payment, promo, mobile fee, discount, add-ons, redeemed package, subtotal, tax,
        /// extra charges, total, tip, paid and balance. Later steps overwrite the PTS row's
        /// message, so the last matching step decides what it says. Each fixed key is added at most
        /// once here, which keeps Dictionary.Add from throwing on duplicates.
        /// </summary>
        public void SetDetails()
        {
            mCellDetails = new Dictionary<string, DisplayDetail>();

            // A single item with HidePrice hides the price for all of them. PRICE, SUBTOTAL, TAX,
            // TOTAL and BALANCE then show "TBD", and the mobile, discount, add-on and redeemed
            // rows are left out. Deposit, tip and paid amounts are still shown.
            bool hideRealPrice = mItems.Any(r => r.HidePrice);

            var isChanged = HasAdminChanged(AppointmentChanges.Price);
            // When an admin change to the price is flagged, the row uses the changed-detail
            // identifier so GetView shows the old and new values.
            mCellDetails.Add("PRICE", new DisplayDetail
            {
                Title = AppLocalization.Labels.common_pricing_price,
                Message = "",
                Error = "",
                OldRightDetail = mItems.First().PreviousSettings != null ? mItems.First().PreviousSettings.Price.GetCurrency() : "",
                RightDetail = hideRealPrice ? "TBD" : mTotalPrice.GetCurrency(),
                CellIdentifier = isChanged ? mChangedDetailCellIdentifier : mDetailCellIdentifier,
                Changed = isChanged
            });

            // A deposit row appears only when the summed deposit is above zero. If prices are
            // hidden, it also needs no item to require full payment.
            if (mTotalDeposit > 0)
            {
                if (!hideRealPrice || (mTotalDeposit > 0 && !mItems.Any(r => r.IsFullPaymentRequired)))
                {
                    mCellDetails.Add("DEPOSIT", new DisplayDetail
                    {
                        Title = AppLocalization.Labels.common_pricing_deposit,
                        Message = "",
                        Error = "",
                        RightDetail = mTotalDeposit.GetCurrency(),
                        CellIdentifier = mDetailCellIdentifier,
                        Changed = false
                    });
                }
            }
           

            // Starts with the no-discounts message. The coupon, discount and status steps below
            // may replace it.
            if (mUser.HasLoyalty)
            {
                mCellDetails.Add("PTS",
                             new DisplayDetail
                             {
                                 Title = AppLocalization.Labels.common_pricing_points,
                                 Message = AppLocalization.Messages.common_pricing_noDiscounts,
                                 Error = "",
                                 RightDetail = mUser.LoyaltyPoints.ToString(),
                                 CellIdentifier = mDetailCellIdentifier,
                                 Changed = false
                             });
            }

            if (!mUsePromoCode)
            {
                // Because && binds tighter than ||, the row is added when coupons exist, some
                // total is above zero and no package is redeemed, or else when any item already
                // has a discount applied. For example, an item with an applied discount but no
                // coupons still gets the row.
                if (mItems.Any(x => x.AvailableCoupons.Count > 0) && (mItems.Any(x => x.Total > 0) && !mItems.Any(x => x.RedeemedPackageId > 0)) || mItems.Any(x => x.AppliedDiscount != null))
                {
                    mCellDetails.Add("CODE",
                                  new DisplayDetail
                                  {
                                      Title = "",
                                      Message = "",
                                      Error = "",
                                      RightDetail = "",
                                      CellIdentifier = mLoyaltyCouponCellIdentifier,
                                      Changed = false
                                  });
                    // The PTS message changes to say discounts are available only when the coupon
                    // row is shown and the user has loyalty.
                    if (mCellDetails.ContainsKey("PTS"))
                    {
                        mCellDetails["PTS"].Message = AppLocalization.Messages.common_pricing_youAreEligibleForDiscounts;
                    }
                }
            }
            


            // The row is added only when the company has payment enabled. Its error asks for a
            // payment method while one is required and none is selected.
            if (TelleLioApp.CurrentCompany.IsPaymentEnabled)
            {
                mCellDetails.Add("CARD",
                                  new DisplayDetail
                                  {
                                      Title = AppLocalization.Labels.common_pricing_payment,
                                      Message = "",
                                      Error = mPaymentIsRequired && mSelectedPaymentMethod == null ? AppLocalization.Messages.pay_paymentMethodRequired : "",
                                      RightDetail = "",
                                      CellIdentifier = mPaymentCellIdentifier,
                                      Changed = false
                                  });
                if (mSelectedPaymentMethod != null)
                {
                    if (mSelectedPaymentMethod.Type == PaymentType.Stripe)
                    {
                        mCellDetails["CARD"].Message = string.Format("{0} •••• {1}", mSelectedPaymentMethod.Brand, mSelectedPaymentMethod.Last4);
                    }
                    else if (mSelectedPaymentMethod.Type == PaymentType.PayPal)
                    {
                        mCellDetails["CARD"].Message = AppLocalization.Labels.pay_paypalCheckout;
                    }
                    mCellDetails["CARD"].Error = "";
                }
            }
            // SelectPaymentMethod changes the CARD row only when it exists, so this call matters
            // only when payment is enabled. It writes the same message and empty error as the
            // block above.
            if (mSelectedPaymentMethod != null)
            {
                SelectPaymentMethod(mSelectedPaymentMethod);
            }
            // The promo entry row needs a delegate to handle its buttons, a status of zero, and no
            // item redeemed from a package.
            if ((mRedeemableAppointmentDelegate != null) && mStatus == 0)
            {
                if (!mItems.Any(x => x.RedeemedPackageId > 0))
                {
                    mCellDetails.Add("PROMO",
                                  new DisplayDetail
                                  {
                                      CellIdentifier = mPromoCodeCellIdentifier
                                  });
                }
            }

            if (!hideRealPrice && mTotalAddedMobilePrice > 0)
            {
                mCellDetails.Add("MOBILE", new DisplayDetail
                {
                    Title = AppLocalization.Labels.common_pricing_mobileFee,
                    Message = "",
                    Error = "",
                    RightDetail = mTotalAddedMobilePrice.GetCurrency(),
                    CellIdentifier = mSubDetailCellIdentifier,
                    Changed = false
                });
            }

            if (!hideRealPrice)
            {
                // Only the first item's applied discount decides whether the discount row appears,
                // but the amount is the sum of discounts over all items. The PTS message then
                // names that first item's discount code.
                if (mItems.First().AppliedDiscount != null)
                {
                    mCellDetails.Add("DISCOUNT", new DisplayDetail
                    {
                        Title = AppLocalization.Labels.common_pricing_discount,
                        Message = "",
                        Error = "",
                        RightDetail = "-" + mTotalDiscount.GetCurrency(),
                        CellIdentifier = mSubDetailCellIdentifier,
                        Changed = false
                    });
                    if (mCellDetails.ContainsKey("PTS"))
                    {
                        mCellDetails["PTS"].Message = string.Format(AppLocalization.Messages.appt_discountApplied, mItems.First().AppliedDiscount.DiscountCode);
                    }
                }
                else
                {
                    // With no discount applied and a status above zero, the PTS message says no
                    // discount was applied. With status zero, any earlier message stays.
                    if (mStatus > 0)
                    {
                        if (mCellDetails.ContainsKey("PTS"))
                            mCellDetails["PTS"].Message = AppLocalization.Messages.appt_noDiscountApplied;
                    }
                }
            }

            if (!hideRealPrice && mTotalAddOns > 0)
            {
                mCellDetails.Add("ADDON", new DisplayDetail
                {
                    Title = AppLocalization.Labels.common_pricing_addOn,
                    Message = "",
                    Error = "",
                    RightDetail = mTotalAddOns.GetCurrency(),
                    CellIdentifier = mSubDetailCellIdentifier,
                    Changed = false
                });
            }

            if (!hideRealPrice)
            {
                // Only the first item's package id is checked. The row shows the whole summed
                // price as negative, because a package covers the price.
                if (mItems.First().RedeemedPackageId > 0)
                {
                    mCellDetails.Add("REDEEMED",
                                  new DisplayDetail
                                  {
                                      Title = AppLocalization.Labels.common_pricing_redeemedFromPackage,
                                      Message = "",
                                      Error = "",
                                      RightDetail = "-" + mTotalPrice.GetCurrency(),
                                      CellIdentifier = mSubDetailCellIdentifier,
                                      Changed = false
                                  });
                }
            }
            mCellDetails.Add("SUBTOTAL", new DisplayDetail
            {
                Title = AppLocalization.Labels.common_pricing_subtotal,
                Message = "",
                Error = "",
                RightDetail = hideRealPrice ? "TBD" : mTotalSubTotal.GetCurrency(),
                CellIdentifier = mSubDetailCellIdentifier,
                Changed = false
            });
            mCellDetails.Add("TAX", new DisplayDetail
            {
                Title = AppLocalization.Labels.common_pricing_tax,
                Message = "",
                Error = "",
                RightDetail = hideRealPrice ? "TBD" : mTotalTaxes.GetCurrency(),
                CellIdentifier = mSubDetailCellIdentifier,
                Changed = false
            });

            // Extra charges from all items are flattened into one sequence, and items whose charge
            // list is null are skipped. Only charges marked for the receipt with an amount above
            // zero get a row, placed between tax and total.
            foreach (var item in mItems.Where(r => r.AdditionalCharges != null).SelectMany(r => r.AdditionalCharges))
            {
                if (item.DefaultDisplayOnReceipt == true && item.ChargeAmount > 0)
                {
                    // Keys come from ChargeId across all items together. The same ChargeId on two
                    // items, both shown on the receipt with an amount above zero, gets a numbered
                    // suffix so each charge keeps its own row.
                    var key = $"CHARGE_{item.ChargeId}";
                    int suffix = 1;
                    // For example, ChargeId 7 appearing three times gives the keys CHARGE_7, then
                    // CHARGE_7_1, then CHARGE_7_2, because the suffix counts up until a free key
                    // is found.
                    while (mCellDetails.ContainsKey(key))
                    {
                        key = $"CHARGE_{item.ChargeId}_{suffix++}";
                    }
                    // Message and Error stay null here. SimpleViewHolder tests Error with
                    // IsNullOrEmpty, so null behaves like an empty error. The display name is
                    // formatted as a sub-detail title, so it needs at least one character.
                    mCellDetails.Add(key, new DisplayDetail
                    {
                        Title = item.ChargeDisplayName,
                        RightDetail = item.ChargeAmount.GetCurrency(),
                        CellIdentifier = mSubDetailCellIdentifier,
                        Changed = false
                    });
                }
            }

            mCellDetails.Add("TOTAL", new DisplayDetail
            {
                Title = AppLocalization.Labels.common_pricing_total,
                Message = "",
                Error = "",
                RightDetail = hideRealPrice ? "TBD" : mTotal.GetCurrency(),
                CellIdentifier = mDetailCellIdentifier,
                Changed = false
            });
            // Tip and paid rows appear only for sums above zero. They come after TOTAL, and paid
            // is shown with a minus sign before the balance.
            if (mTotalTip > 0)
            {
                mCellDetails.Add("TIP", new DisplayDetail
                {
                    Title = AppLocalization.Labels.common_tip,
                    Message = "",
                    Error = "",
                    RightDetail = mTotalTip.GetCurrency(),
                    CellIdentifier = mDetailCellIdentifier,
                    Changed = false
                });
            }

            if (mTotalPaid > 0)
            {
                mCellDetails.Add("PAID", new DisplayDetail
                {
                    Title = AppLocalization.Labels.common_pricing_paid,
                    Message = "",
                    Error = "",
                    RightDetail = "-" + mTotalPaid.GetCurrency(),
                    CellIdentifier = mDetailCellIdentifier,
                    Changed = false
                });
            }
            // The balance is the sum of each item's own Balance, not something worked out from the
            // rows above.
            mCellDetails.Add("BALANCE", new DisplayDetail
            {
                Title = AppLocalization.Labels.common_pricing_balance,
                Message = "",
                Error = "",
                RightDetail = hideRealPrice ? "TBD" : mTotalBalance.GetCurrency(),
                CellIdentifier = mDetailCellIdentifier,
                Changed = false
            });
        }



        /// <summary>
        /// Binds every row kind that uses the detail layout. Its fields are looked up again on
        /// every SetContent call, so a reused holder always points at the views of the layout it is
        /// bound to.
        /// </summary>
        private class SimpleViewHolder : Java.Lang.Object
        {
            public ThemeTextView tvLeftDetail;
            public ThemeTextView tvMiddleDetail;
            public ThemeTextView tvRightDetail;
            public ThemeTextView tvNewRightDetail;
            public ImageView ivDetailIndicator;

            /// <summary>
            /// pSubDetail picks the smaller text style and sentence-case title. pOldData and
            /// pNewData, when both are non-blank, turn the right column into old and new lines.
            /// pShowDetailIndicator shows the indicator image, which only the enabled payment row
            /// asks for.
            /// </summary>
            public void SetContent(View pView, DisplayDetail pItem, bool pSubDetail, string pOldData = "", string pNewData = "", bool pShowDetailIndicator = false)
            {

                tvLeftDetail = pView.FindViewById<ThemeTextView>(Resource.Id.tt_leftData);
                tvMiddleDetail = pView.FindViewById<ThemeTextView>(Resource.Id.tt_midData);
                tvRightDetail = pView.FindViewById<ThemeTextView>(Resource.Id.tt_rightData);
                tvNewRightDetail = pView.FindViewById<ThemeTextView>(Resource.Id.tt_newRightData);
                ivDetailIndicator = pView.FindViewById<ImageView>(Resource.Id.iv_detail_indicator);

                // The indicator and the new-value line are hidden first, so a recycled view does
                // not keep them visible from an earlier row.
                ivDetailIndicator.Visibility = ViewStates.Gone;
                if (pShowDetailIndicator)
                {
                    ivDetailIndicator.Visibility = ViewStates.Visible;
                }

                tvNewRightDetail.Visibility = ViewStates.Gone;
                tvNewRightDetail.Type = LabelType.SubtitleText;
                tvNewRightDetail.SetTextColor(TelleLioApp.Theme.BGSuccess);
                tvLeftDetail.Text = pItem.Title;
                if (pSubDetail)
                {
                    tvLeftDetail.Type = LabelType.Text;
                    // Uppercases the first character and lowercases the rest. For example, "MOBILE
                    // FEE" becomes "Mobile fee". The title must be non-null with at least one
                    // character, or Substring throws.
                    tvLeftDetail.Text = pItem.Title.Substring(0, 1).ToUpper() + pItem.Title.Substring(1).ToLower();
                }
                else
                {
                    tvLeftDetail.Type = LabelType.TitleText;
                    tvLeftDetail.Text = pItem.Title.ToUpper();
                }
                tvMiddleDetail.Text = pItem.Message;
                tvMiddleDetail.TextSize = 10.0f;
                tvMiddleDetail.SetTextColor(TelleLioApp.Theme.BGPending);
                // A non-empty Error takes the place of the Message in the middle column and uses
                // the error colour. This is how the CARD row shows the required-method prompt.
                if (!string.IsNullOrEmpty(pItem.Error))
                {
                    tvMiddleDetail.SetTextColor(TelleLioApp.Theme.BGError);
                    tvMiddleDetail.Text = pItem.Error;
                }

                tvRightDetail.Text = pItem.RightDetail;
                tvRightDetail.Type = LabelType.TitleText;
                if (pSubDetail)
                {
                    tvRightDetail.Type = LabelType.Text;
                }
                // The right column keeps the plain RightDetail unless both old and new values are
                // non-blank.
                if (!string.IsNullOrWhiteSpace(pOldData) && !string.IsNullOrWhiteSpace(pNewData))
                {
                    tvRightDetail.Text = AppLocalization.Labels.common_old + ": " + pOldData;
                    tvNewRightDetail.Text = AppLocalization.Labels.common_new + ": " + pNewData;
                    tvNewRightDetail.Visibility = ViewStates.Visible;
                }
                // A changed row gets a green title and a green right value. When old and new
                // values are shown, the title turns black instead and the right text keeps its
                // current colour. Unchanged rows get black text, except that the right colour is
                // left alone when old and new values are shown.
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
        /// Draws the loyalty coupon row as a stack of buttons, one per distinct coupon. A fresh
        /// button and click handler are created on every bind.
        /// </summary>
        private class CouponViewHolder : Java.Lang.Object
        {
            public ThemeTextView tvLeftDetail;
            public LinearLayout llCouponStack;
            /// <summary>
            /// DiscountIds already drawn in the current bind. It is reset at the start of each
            /// SetContent call, so duplicates are removed within one bind only.
            /// </summary>
            private List<long> mAddedCoupons = new List<long>();

            public IRedeemableAppointmentDelegate mRedeemablesDelegate;


            public void SetContent(View pView, List<APPPricingDetails> pItem)
            {
                tvLeftDetail = pView.FindViewById<ThemeTextView>(Resource.Id.tt_leftData);
                llCouponStack = pView.FindViewById<LinearLayout>(Resource.Id.ll_coupon_stack);

                tvLeftDetail.Type = LabelType.TitleText;

                // Earlier buttons are removed so rebinding a recycled view does not add a second
                // set.
                if (llCouponStack.ChildCount > 0)
                {
                    llCouponStack.RemoveAllViews();
                }

                // Takes coupons only from items with a positive total or an applied discount, and
                // only from items not redeemed from a package. Their coupon lists are then joined
                // in item order.
                var coupons = pItem.Where(x => x.Total > 0 || x.AppliedDiscount != null)
                                   .Where(x => x.RedeemedPackageId == 0)
                                   .SelectMany(x => x.AvailableCoupons)
                                   .ToList();

                mAddedCoupons = new List<long>();
                int numAdded = 0;

                ThemeHelper.ThemeSetting mTheme = TelleLioApp.Theme;
                foreach (var coupon in coupons)
                {
                    LinearLayout ll = new LinearLayout(pView.Context);
                    LinearLayout.LayoutParams couponParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);

                    ll.Orientation = Orientation.Horizontal;
                    ll.LayoutParameters = couponParams;
                    couponParams.BottomMargin = (int)StaticHelper.ConvertDpToPixels(5, pView.Context);

                    LoadingButton couponBtn = new LoadingButton(pView.Context);
                    // The button takes the remaining width through weight 1 and is 40dp tall. The
                    // points label follows it, and a check icon goes in front of it when a
                    // discount is applied.
                    LinearLayout.LayoutParams par = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, (int)StaticHelper.ConvertDpToPixels(40, pView.Context));
                    par.Weight = 1;
                    couponBtn.LayoutParameters = par;
                    par.MarginEnd = (int)StaticHelper.ConvertDpToPixels(10, pView.Context);
                    couponBtn.Text = coupon.DiscountCode;

                    couponBtn.SetTypeface(mTheme.SubtitleFont, TypefaceStyle.Normal);
                    couponBtn.SetTextColor(Color.Black);

                    GradientDrawable drw = new GradientDrawable();
                    drw.SetShape(ShapeType.Rectangle);
                    drw.SetCornerRadius(StaticHelper.ConvertDpToPixels(20, pView.Context));
                    couponBtn.Background = null;
                    // The handler checks the items at tap time. If any item has a discount
                    // applied, a tap undoes the redemption. Otherwise it redeems this coupon. With
                    // no delegate, taps do nothing.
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
                                mRedeemablesDelegate.RedeemCoupon(coupon, couponBtn);
                            }
                        }
                    };

                    ThemeTextView tv = new ThemeTextView(pView.Context);
                    tv.TextAlignment = Android.Views.TextAlignment.TextEnd;
                    tv.Text = string.Format("-{0} PTS", coupon.PointsToRedeem);

                    // When a discount is applied, every coupon row gets the success stroke and a
                    // check icon. Otherwise the stroke uses the action colour. Stroke width is 3
                    // pixels.
                    if (pItem.Any(x => x.AppliedDiscount != null))
                    {
                        drw.SetStroke(3, mTheme.BGSuccess);

                        LinearLayout.LayoutParams checkParams = new LinearLayout.LayoutParams((int)StaticHelper.ConvertDpToPixels(20, pView.Context), (int)StaticHelper.ConvertDpToPixels(20, pView.Context));
                        ImageView checkIndicator = new ImageView(pView.Context);
                        checkIndicator.LayoutParameters = checkParams;
                        checkParams.Gravity = GravityFlags.CenterVertical;
                        checkIndicator.SetColorFilter(mTheme.BGSuccess);
                        checkIndicator.SetScaleType(ImageView.ScaleType.FitCenter);
                        checkIndicator.SetImageDrawable(pView.Context.GetDrawable(Resource.Drawable.ic_complete_white));
                        ll.AddView(checkIndicator);
                    }
                    else
                    {
                        drw.SetStroke(3, mTheme.ActionColor);
                    }

                    couponBtn.Background = drw;
                    ll.AddView(couponBtn);
                    ll.AddView(tv);

                    // For example, coupon DiscountIds 4, 4 and 9 with no discount applied draw two
                    // rows, for 4 and 9. With discount 9 applied, only the row for 9 is drawn.
                    if (!mAddedCoupons.Contains(coupon.DiscountId))
                    {
                        //Last check to ensure we use only actual loyalty coupons - take out promo codes.
                        //Also ensures that someone with two different coupons from two different companies
                        //doesn't result in two identical drawn coupons.
                        if (pItem.All(x => x.AppliedDiscount == null))
                        {
                            mAddedCoupons.Add(coupon.DiscountId);
                            numAdded += 1;
                            llCouponStack.AddView(ll);
                        }
                        else if (pItem.Any(x => x.AppliedDiscount != null && x.AppliedDiscount.DiscountId == coupon.DiscountId))
                        {
                            mAddedCoupons.Add(coupon.DiscountId);
                            numAdded += 1;
                            llCouponStack.AddView(ll);
                        }

                    }

                    // The label is set only when a discount is applied, and only while a coupon is
                    // being drawn. With no coupons, or no discount applied, it keeps the text it
                    // already has. A promo code hides the points label and shows "PROMO". A
                    // loyalty discount shows the loyalty label.
                    if (pItem.Any(x => x.AppliedDiscount != null))
                    {
                        if (pItem.Where(x => x.AppliedDiscount != null).First().AppliedDiscount.IsPromoCode)
                        {
                            tvLeftDetail.Text = "PROMO";
                            tv.Visibility = ViewStates.Gone;
                        }
                        else
                        {
                            tvLeftDetail.Text = AppLocalization.Labels.menu_loyalty.ToUpper();
                            tv.Visibility = ViewStates.Visible;
                        }
                    }


                }
            }
        }

        /// <summary>
        /// Binds the promo row. It shows either a link that opens code entry or the entry field
        /// with its result message, and sends button taps to the delegate.
        /// </summary>
        private class CodeEntryViewHolder : Java.Lang.Object
        {
            public LinearLayout llPromoLink;
            public LinearLayout llPromoEntry;
            public EditText etCode;
            public LoadingButton btnApply;
            public ImageView btnClosePromo;
            public TextView tvMessage;
            public LoadingButton btnShowPromo;
            public IRedeemableAppointmentDelegate mRedeemablesDelegate;

            /// <summary>
            /// pShowEntry comes from mUsePromoCode. The message line shows only for non-blank
            /// messages, in the success colour when pIsPromoValid is true and the error colour
            /// otherwise.
            /// </summary>
            public void SetContent(View pView, bool pShowEntry, string pCodeApplied, bool pIsPromoValid, string pMessage = "")
            {
                llPromoLink = pView.FindViewById<LinearLayout>(Resource.Id.ll_promoLink);
                llPromoEntry = pView.FindViewById<LinearLayout>(Resource.Id.ll_promoEntry);
                etCode = pView.FindViewById<EditText>(Resource.Id.et_code);
                btnApply = pView.FindViewById<LoadingButton>(Resource.Id.btn_redeem);
                btnClosePromo = pView.FindViewById<ImageView>(Resource.Id.btn_cancelPromo);
                tvMessage = pView.FindViewById<TextView>(Resource.Id.tv_message);
                btnShowPromo = pView.FindViewById<LoadingButton>(Resource.Id.btn_promoCode);

                btnApply.IsPrimary = true;
                btnShowPromo.IsTextLink = true;

                // Both panels are hidden first, then exactly one is shown, so a recycled view
                // never shows both.
                llPromoLink.Visibility = ViewStates.Gone;
                llPromoEntry.Visibility = ViewStates.Gone;
                if (pShowEntry == false)
                {
                    llPromoLink.Visibility = ViewStates.Visible;
                }
                else
                {
                    llPromoEntry.Visibility = ViewStates.Visible;
                    etCode.Text = pCodeApplied;
                    tvMessage.Visibility = ViewStates.Gone;
                    if (!string.IsNullOrWhiteSpace(pMessage))
                    {
                        tvMessage.Visibility = ViewStates.Visible;
                        tvMessage.Text = pMessage;
                        if (pIsPromoValid)
                        {
                            tvMessage.SetTextColor(TelleLioApp.Theme.BGSuccess);
                        }
                        else
                        {
                            tvMessage.SetTextColor(TelleLioApp.Theme.BGError);
                        }
                    }
                }

                if (mRedeemablesDelegate != null)
                {
                    // Handlers are attached only when the view has no listener yet. Rebinding a
                    // recycled row therefore does not add another handler that would call the
                    // delegate twice per tap. Each handler reads the holder's current delegate and
                    // code field when tapped.
                    if (!btnApply.HasOnClickListeners)
                    {
                        btnApply.Click += (s, e) => { mRedeemablesDelegate.TryApplyPromoCode(etCode.Text); };
                    }
                    if (!btnClosePromo.HasOnClickListeners)
                    {
                        btnClosePromo.Click += (s, e) => { mRedeemablesDelegate.TogglePromoCode(false); };
                    }
                    if (!btnShowPromo.HasOnClickListeners)
                    {
                        btnShowPromo.Click += (s, e) => { mRedeemablesDelegate.TogglePromoCode(true); };
                    }
                }
            }
        }
    }
}
