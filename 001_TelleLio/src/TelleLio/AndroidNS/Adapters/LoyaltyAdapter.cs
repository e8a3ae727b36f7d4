/*
 * Lists loyalty point balances for LoyaltyActivity, one row per item showing its title and a
 * points line, and reuses recycled rows.
 */
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using SharedCore.Domain;

namespace TelleLio.AndroidNS
{
    public class LoyaltyAdapter : BaseAdapter<APPLoyaltyPoints>
    {
        readonly LoyaltyActivity mContext;
        readonly List<APPLoyaltyPoints> mItems;

        public LoyaltyAdapter(LoyaltyActivity pContext, List<APPLoyaltyPoints> pItems)
        {
            mContext = pContext;
            mItems = pItems;
        }

        public override APPLoyaltyPoints this[int position] => mItems[position];
        public override int Count => mItems.Count;
        /// <summary>
        /// The row position is used as the id.
        /// </summary>
        public override long GetItemId(int position) => position;

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // A recycled row has every field set again, so no text from its previous item remains.
            var view = convertView ?? mContext.LayoutInflater.Inflate(Resource.Layout.row_loyalty_points, parent, false);
            var item = mItems[position];
            var title = view.FindViewById<ThemeTextView>(Resource.Id.tvLoyaltyTitle);
            title.Type = LabelType.Text;
            title.Text = item.Title;
            var points = view.FindViewById<ThemeTextView>(Resource.Id.tvLoyaltyPoints);
            points.Type = LabelType.SubtitleText;
            // For example, 120 points reads as 120, a space and the localized points label.
            points.Text = item.Points + " " + BookItCore.AppLocalization.Labels.common_points;
            return view;
        }
    }
}
