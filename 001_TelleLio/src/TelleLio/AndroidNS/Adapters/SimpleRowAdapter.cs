using System;
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;

namespace TelleLio.AndroidNS.Adapters
{
    /// <summary>
    /// Rows of a title and a detail line (row_simple_text), the text of each taken from its item:
    /// the wizard's times and locations, the class and country pickers, the appointment list.
    /// </summary>
    public class SimpleRowAdapter<T> : BaseAdapter<T>
    {
        public List<T> mItems;
        Activity mActivity;
        Func<T, string> mText;
        Func<T, string> mDetail;

        public SimpleRowAdapter(Activity pActivity, List<T> pItems, Func<T, string> pText, Func<T, string> pDetail = null)
        {
            mActivity = pActivity;
            mItems = pItems;
            mText = pText;
            mDetail = pDetail;
        }

        public override T this[int position] => mItems[position];

        public override int Count => mItems.Count;

        public override long GetItemId(int position) => position;

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView ?? mActivity.LayoutInflater.Inflate(Resource.Layout.row_simple_text, null);
            var item = mItems[position];
            var tvText = view.FindViewById<ThemeTextView>(Resource.Id.tvRowText);
            tvText.Type = LabelType.SubtitleText;
            tvText.Text = mText(item);
            var tvDetail = view.FindViewById<ThemeTextView>(Resource.Id.tvRowDetail);
            var detail = mDetail?.Invoke(item);
            tvDetail.Text = detail;
            tvDetail.Visibility = string.IsNullOrEmpty(detail) ? ViewStates.Gone : ViewStates.Visible;
            return view;
        }
    }
}
