/*
 * ListView that asks for as much height as its content needs instead of scrolling within a fixed
 * height. It measures with an AT_MOST spec and a very large size, so the parent sees the full
 * height of all rows.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace TelleLio.AndroidAdmin
{
    public class WrappableListView : ListView
    {

        public WrappableListView(Context context) : base(context)
        {
        }

        public WrappableListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public WrappableListView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            // MeasureSpec keeps the mode in its top two bits, so int.MaxValue is shifted right by
            // two to fit the largest allowed size into the remaining bits.
            int heightSpec = MeasureSpec.MakeMeasureSpec(int.MaxValue >> 2,
                                            MeasureSpecMode.AtMost);
            base.OnMeasure(widthMeasureSpec, heightSpec);
        }


    }
}
