/*
 * Animates a view's margins toward target values given to Set, changing its layout params on each
 * animation frame. Margins passed as null are left as they are. Views in a RelativeLayout move
 * from their current margins to the target. Views with any other layout params are handled as
 * LinearLayout params and grow from zero to the target.
 */
using Android.Views;
using Android.Views.Animations;
using Android.Widget;

namespace TelleLio.AndroidNS.Animations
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
		/// Stores the targets and the duration in milliseconds. Call it before the animation
		/// starts, since ApplyTransformation reads these fields on every frame.
		/// </summary>
		public void Set (int? pNewLeftMargin, int? pNewTopMargin, int? pNewRightMargin, int? pNewBottomMargin, int pDuration = 500)
		{
			mNewLeftMargin = pNewLeftMargin;
			mNewBottomMargin = pNewBottomMargin;
			mNewRightMargin = pNewRightMargin;
			mNewTopMargin = pNewTopMargin;
			Duration = pDuration;
		}

		protected override void ApplyTransformation(float interpolatedTime, Transformation t)
		{
			if (mView.LayoutParameters is RelativeLayout.LayoutParams)
			{
				var layoutParams = (RelativeLayout.LayoutParams)mView.LayoutParameters;
		    // Each frame adds the given fraction of the remaining distance. Left 0 with target 100
		    // at time 0.5 adds 50; at time 1.0 it adds the remaining 50, so it ends on the target.
		    if (mNewLeftMargin.HasValue)
		        layoutParams.LeftMargin += (int) ((mNewLeftMargin - layoutParams.LeftMargin)*interpolatedTime);
		    if (mNewTopMargin.HasValue)
		        layoutParams.TopMargin += (int) ((mNewTopMargin - layoutParams.TopMargin)*interpolatedTime);
		    if (mNewRightMargin.HasValue)
		        layoutParams.RightMargin += (int) ((mNewRightMargin - layoutParams.RightMargin)*interpolatedTime);
		    if (mNewBottomMargin.HasValue)
		        layoutParams.BottomMargin += (int) ((mNewBottomMargin - layoutParams.BottomMargin)*interpolatedTime);

				// Assigning the params again makes the view lay itself out with the new margins.
				mView.LayoutParameters = layoutParams;
			}
			else
			{
				var layoutParams = (LinearLayout.LayoutParams)mView.LayoutParameters;
		    // Here the margin is the target scaled by time, and the current value is ignored:
		    // target 80 at time 0.25 gives 20.
		    if (mNewLeftMargin.HasValue)
		        layoutParams.LeftMargin = (int) (mNewLeftMargin*interpolatedTime);
		    if (mNewTopMargin.HasValue)
		        layoutParams.TopMargin = (int) (mNewTopMargin*interpolatedTime);
		    if (mNewRightMargin.HasValue)
		        layoutParams.RightMargin = (int) (mNewRightMargin*interpolatedTime);
		    if (mNewBottomMargin.HasValue)
		        layoutParams.BottomMargin = (int) (mNewBottomMargin*interpolatedTime);

				mView.LayoutParameters = layoutParams;
			}
		}

	}
}
