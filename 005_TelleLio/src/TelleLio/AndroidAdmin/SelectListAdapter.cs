/*
 * Gives SelectListActivity's ListView one layout_selectlist_cell row per SelectListItem, showing
 * the item's title and description. The description view, and the image view when the layout has
 * one, are hidden when the item has no value for them. Rows are reused through convertView, and
 * each item id is simply its position.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;
using Android.Views;
using Android.Widget;
using TelleLio.AndroidAdmin.Domain;

namespace TelleLio.AndroidAdmin
{
    public class SelectListAdapter : BaseAdapter<SelectListItem>
    {
        public List<SelectListItem> mItems;
        private SelectListActivity mContext;

        /// <summary>
        /// The caller's list reference is stored, so this adapter and SelectListActivity read the
        /// same list.
        /// </summary>
        public SelectListAdapter(SelectListActivity c, List <SelectListItem> pItems)
        {
            mItems = pItems;
            mContext = c;
        }

        public override SelectListItem this[int position]
        {
            get { return mItems[position]; }
        }

        public override int Count
        {
            get { return mItems.Count; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// A reused row keeps whatever visibility the previous item left, so each view is set
        /// visible or gone in both branches, not only hidden.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = mItems[position];
            View view = convertView;

            if (view == null) // no view to re-use, create new
            {
                view = mContext.LayoutInflater.Inflate(Resource.Layout.layout_selectlist_cell, null);
            }

            var tvTitle = view.FindViewById<ThemeTextView>(Resource.Id.selectlist_cell_title_textview);
            tvTitle.Type = LabelType.SubtitleText;
            tvTitle.SetTextColor(Android.Graphics.Color.Black);
            var tvValue = view.FindViewById<ThemeTextView>(Resource.Id.selectlist_cell_value_textview);
            tvValue.SetTextColor(Android.Graphics.Color.Black);
            var imgView = view.FindViewById<ImageView>(Resource.Id.selectlist_cell_imageview);

            tvTitle.Text = item.Title;
            tvValue.Text = item.Description;

            if (string.IsNullOrEmpty(item.Description))
            {
                tvValue.Visibility = ViewStates.Gone;
            }
            else 
            {
                tvValue.Visibility = ViewStates.Visible;
            }

            // The code allows for a layout without the image view; when one is found, only its
            // visibility follows whether Image is null.
            if (imgView != null)
            {
                if (item.Image == null)
                {
                    imgView.Visibility = ViewStates.Gone;
                }
                else
                {
                    imgView.Visibility = ViewStates.Visible;
                }
            }
            return view;
        }


    }
}
