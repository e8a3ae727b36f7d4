/*
 * Supplies the drawer menu's ListView with one inflated row per MenuItem, reusing recycled rows
 * and restyling each one when it is bound.
 */
using System.Collections.Generic;
using Android.Graphics;
using Android.Views;
using Android.Widget;

namespace TelleLio.AndroidAdmin.Adapters
{
    /// <summary>
    /// Rows of the drawer menu: one title per MenuItem.
    /// </summary>
    public class MainMenuAdapter : BaseAdapter<MenuItem>
    {
        private HomeActivity mContext;
        private List<MenuItem> mItems;

        public MainMenuAdapter(HomeActivity pContext, List<MenuItem> pItems)
        {
            mContext = pContext;
            mItems = pItems;
        }

        public override MenuItem this[int position]
        {
            get { return mItems[position]; }
        }

        public override int Count
        {
            get { return mItems.Count; }
        }

        /// <summary>
        /// Returns the item's own Id rather than its position, so click handlers get a stable menu
        /// id whatever the list order.
        /// </summary>
        public override long GetItemId(int position)
        {
            return mItems[position].Id;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // A recycled row is reused as is; style, colour and title are set on every bind so no
            // earlier item's text stays behind.
            View view = convertView ?? mContext.LayoutInflater.Inflate(Resource.Layout.item_menu, null);

            var tvTitle = view.FindViewById<ThemeTextView>(Resource.Id.tvMenuTitle);
            tvTitle.Type = LabelType.SubtitleText;
            tvTitle.SetTextColor(Color.White);
            tvTitle.Text = mItems[position].Title;

            return view;
        }
    }
}
