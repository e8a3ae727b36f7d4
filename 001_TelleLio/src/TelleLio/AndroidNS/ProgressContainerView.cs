using Android.Content;
using Android.Views;
using Android.Widget;

namespace TelleLio.AndroidNS
{
    /// <summary>A panel with a label and a progress bar for an upload or booking under way.</summary>
    public class ProgressContainerView : LinearLayout
    {
        readonly ThemeTextView tvLoadingLabel;
        readonly ProgressBar pbProgress;

        public ProgressContainerView(Context context) : base(context)
        {
            Orientation = Orientation.Vertical;
            tvLoadingLabel = new ThemeTextView(context) { Type = LabelType.SubtitleText };
            pbProgress = new ProgressBar(context) { Max = 100 };
            AddView(tvLoadingLabel);
            AddView(pbProgress);
        }

        /// <summary>Shows the panel with the text and the bar back at 0.</summary>
        public void ShowProgress(string progressText)
        {
            tvLoadingLabel.Text = progressText;
            pbProgress.Progress = 0;
            Visibility = ViewStates.Visible;
            Alpha = 1;
        }

        public void ChangeProgressText(string progressText)
        {
            tvLoadingLabel.Text = progressText;
        }

        public void SetProgress(int currentProgress, bool animated)
        {
            pbProgress.Progress = currentProgress;
        }

        public void FinishProgress()
        {
            Alpha = 0;
            Visibility = ViewStates.Gone;
        }
    }
}
