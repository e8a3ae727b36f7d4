/*
 * Lets a view be dragged vertically inside a RelativeLayout by touch. On press it records the
 * offset between the finger and the view's margins. On each move it resets the top margin to keep
 * that offset and then redraws the parent. The view's layout parameters must be
 * RelativeLayout.LayoutParams, or the casts fail.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Lang;

namespace TelleLio.AndroidAdmin.Listeners {
    /// <summary>
    /// A touch listener for the simple notes in Appt details
    /// </summary>
    public class FloatingListOnTouchListener : Java.Lang.Object, View.IOnTouchListener {
        int mXDelta;
        int mYDelta;
        ViewGroup mParentContainer;

        public FloatingListOnTouchListener(ViewGroup pRoot) {
            this.mParentContainer = pRoot;
        }

        bool Android.Views.View.IOnTouchListener.OnTouch(Android.Views.View view, Android.Views.MotionEvent e) {
            var x = (int)e.RawX;
            var y = (int)e.RawY;

            switch (e.Action & Android.Views.MotionEventActions.Mask) {
                case MotionEventActions.Down:
                    var lParams = (Android.Widget.RelativeLayout.LayoutParams)view.LayoutParameters;
                    mXDelta = x - lParams.LeftMargin;
                    // Example: a finger at y 500 over a view with top margin 120 gives mYDelta
                    // 380, and a move to y 560 then sets the top margin to 180.
                    mYDelta = y - lParams.TopMargin;
                    break;
                case MotionEventActions.Up:
                    break;
                case MotionEventActions.PointerDown:
                    break;
                case MotionEventActions.PointerUp:
                    break;
                case MotionEventActions.Move:
                    var layoutParams = (Android.Widget.RelativeLayout.LayoutParams)view.LayoutParameters;
                    layoutParams.TopMargin = y - mYDelta;
                    view.LayoutParameters = layoutParams;
                    break;
            }
            mParentContainer.Invalidate();

            // Returning true, including for Down, keeps the later Move events coming to this
            // listener.
            return true;
        }
    }
}
