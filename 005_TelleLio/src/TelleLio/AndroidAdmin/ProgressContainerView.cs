/*
 * A loading panel that pairs a text label with a progress bar, inflated from gen_progress into
 * this layout. ShowProgress makes it visible and fully opaque with the progress at zero.
 * HideProgress clears the label and progress and collapses it. FinishProgress collapses it but
 * keeps the label and progress, and ResetProgress clears them but leaves it visible.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Widget;
using Android.Util;
using Android.Views;

namespace TelleLio.AndroidAdmin
{
    public class ProgressContainerView : LinearLayout
    {

        Context mContext;

        View mRootView;
        ThemeTextView tvLoadingLabel;
        ProgressBar pbProgress;

        string originalBGColor;
        string originalProgressTintColor;

        public ProgressContainerView(Context context) : base(context)
        {
            init(context);
        }

        public ProgressContainerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            init(context);
        }

        void init(Context context)
        {
            mContext = context;

            // Inflate with this as the root attaches the layout's views directly to this
            // container, so the label and bar are found through the returned view.
            mRootView = Inflate(context, Resource.Layout.gen_progress, this);

            tvLoadingLabel = mRootView.FindViewById<ThemeTextView>(Resource.Id.tvLoadingLabel);
            tvLoadingLabel.Type = LabelType.SubtitleText;
            pbProgress = mRootView.FindViewById<ProgressBar>(Resource.Id.pbProgress);
        }

        public void FinishProgress()
        {
            Alpha = 0;
            Visibility = Android.Views.ViewStates.Gone;
        }

        /// <summary>
        /// Writes the value straight to the progress bar. The bar's configured maximum sets the
        /// scale.
        /// </summary>
        public void SetProgress(int currentProgress, bool animated)
        {
            pbProgress.Progress = currentProgress;
        }

        public void HideProgress()
        {
            tvLoadingLabel.Text = "";

            pbProgress.Progress = 0;
            Alpha = 0;
            Visibility = Android.Views.ViewStates.Gone;
        }

        /// <summary>
        /// Clears the label and bar without changing visibility, for reuse while the panel stays on
        /// screen.
        /// </summary>
        public void ResetProgress()
        {
            tvLoadingLabel.Text = "";
            pbProgress.Progress = 0;
        }

        public void ChangeProgressText(string progressText)
        {
            tvLoadingLabel.Text = progressText;
        }

        public void ShowProgress(string progressText)
        {
            tvLoadingLabel.Text = progressText;
            pbProgress.Progress = 0;

            Visibility = Android.Views.ViewStates.Visible;
            Alpha = 1;
        }

    }
}
