/*
 * Animates a view's margins toward target values by rewriting its layout parameters on each
 * animation frame. Call Set first to choose which margins move and how long the animation takes,
 * then start the animation on the view. With RelativeLayout parameters each margin moves from its
 * current value; any other parameters are cast to LinearLayout.LayoutParams, and the margins grow
 * from zero.
 */
using Android.Content;
using Android.Content.Res;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;

namespace TelleLio.AndroidAdmin.Animations
{
    public class ViewMarginAnimation : Animation
    {
        View mView;

        int mParam;

        int? mNewLeftMargin;
        int? mNewBottomMargin;
        int? mNewRightMargin;
        int? mNewTopMargin;

        public ViewMarginAnimation(View pViewToTransform)
        {
            mView = pViewToTransform;
        }

        /// <summary>
        /// A null margin is left untouched; the duration is in milliseconds and defaults to 500.
        /// </summary>
        public void Set(int? pNewLeftMargin, int? pNewTopMargin, int? pNewRightMargin, int? pNewBottomMargin, int pDuration = 500)
        {
            mNewLeftMargin = pNewLeftMargin;
            mNewBottomMargin = pNewBottomMargin;
            mNewRightMargin = pNewRightMargin;
            mNewTopMargin = pNewTopMargin;
            Duration = pDuration;
        }

        /// <summary>
        /// Each frame moves the margin by interpolatedTime times the distance still left, so the
        /// steps compound. Going from 0 to 100 with frames at 0.5 and 1.0 gives 50 and then 50 + 50
        /// = 100, which reaches the target when the time is 1.
        /// </summary>
        protected override void ApplyTransformation(float interpolatedTime, Transformation t)
        {
            if (mView.LayoutParameters is Android.Widget.RelativeLayout.LayoutParams)
            {
                var tL = (RelativeLayout.LayoutParams)mView.LayoutParameters;

                if (mNewLeftMargin.HasValue)
                    tL.LeftMargin = tL.LeftMargin + (int)((float)(mNewLeftMargin - tL.LeftMargin) * interpolatedTime);

                if (mNewTopMargin.HasValue)
                    tL.TopMargin = tL.TopMargin + (int)((float)(mNewTopMargin - tL.TopMargin) * interpolatedTime);

                if (mNewRightMargin.HasValue)
                    tL.RightMargin = tL.RightMargin + (int)((float)(mNewRightMargin - tL.RightMargin) * interpolatedTime);

                if (mNewBottomMargin.HasValue)
                    tL.BottomMargin = tL.BottomMargin + (int)((float)(mNewBottomMargin - tL.BottomMargin) * interpolatedTime);

                // Setting the parameters again makes the view lay itself out with the new margins.
                mView.LayoutParameters = tL;
            }
            else
            {
                // This branch assumes LinearLayout parameters; any other type fails at the cast.
                LinearLayout.LayoutParams tL = (LinearLayout.LayoutParams)mView.LayoutParameters;

                // The margin is target times time, starting from 0 whatever the current margin is;
                // a target of 40 at time 0.25 gives 10.
                if (mNewLeftMargin.HasValue)
                    tL.LeftMargin = (int)(mNewLeftMargin * interpolatedTime);

                if (mNewTopMargin.HasValue)
                    tL.TopMargin = (int)(mNewTopMargin * interpolatedTime);

                if (mNewRightMargin.HasValue)
                    tL.RightMargin = (int)(mNewRightMargin * interpolatedTime);

                if (mNewBottomMargin.HasValue)
                    tL.BottomMargin = (int)(mNewBottomMargin * interpolatedTime);

                mView.LayoutParameters = tL;
            }
        }
    }
}
