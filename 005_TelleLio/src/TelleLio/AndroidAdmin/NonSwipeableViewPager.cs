/*
 * A ViewPager whose swiping can be turned on and off. Touches reach the pager's own paging logic
 * only while its private Enabled flag is true. Both constructors leave the flag false, so paging
 * by touch stays off until SetPagingEnabled(true) is called.
 */
using System;
using Android.Content;
using Android.Support.V4.View;
using Android.Util;
using Android.Runtime;
using Android.Views;

namespace TelleLio.AndroidAdmin
{
    public class NonSwipeableViewPager : ViewPager
    {
        /// <summary>
        /// This private field hides the inherited View.Enabled property inside this class. The
        /// touch overrides read this field, not the view's enabled state.
        /// </summary>
        bool Enabled;

        public NonSwipeableViewPager(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public NonSwipeableViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Enabled = false; //disable
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            return (this.Enabled == true) ? base.OnTouchEvent(e) : false;
        }

        /// <summary>
        /// Returning false both here and in OnTouchEvent stops the pager from taking swipe
        /// gestures, while child views still receive their touches.
        /// </summary>
        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            return (this.Enabled == true) ? base.OnInterceptTouchEvent(ev) : false;
        }

        public void SetPagingEnabled(bool enabled)
        {
            Enabled = enabled;
        }
    }
}
