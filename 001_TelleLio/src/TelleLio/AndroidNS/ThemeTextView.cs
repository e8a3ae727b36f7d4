using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Widget;
using TelleLio.AndroidNS.Helpers;

namespace TelleLio.AndroidNS
{
    /// <summary>
    /// TextView that takes its font and size from the app theme by its label type; sizes are set
    /// in pixels from the theme's dp values.
    /// </summary>
    public class ThemeTextView : TextView
    {
        LabelType mLabelType = LabelType.Text;
        public LabelType Type
        {
            get => mLabelType;
            set
            {
                mLabelType = value;
                UpdateTheme();
            }
        }

        public ThemeTextView(Context context) : base(context)
        {
            UpdateTheme();
        }

        public ThemeTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            UpdateTheme();
        }

        /// <summary>Title types take the title font, subtitle types the subtitle font; *Text types the text size.</summary>
        void UpdateTheme()
        {
            var theme = BookItApp.Theme;
            if (theme == null)
            {
                return;
            }
            Typeface font = theme.TextFont;
            float size = theme.TextFontSize;
            switch (mLabelType)
            {
                case LabelType.Title:
                    font = theme.TitleFont;
                    size = theme.TitleFontSize;
                    break;
                case LabelType.Subtitle:
                    font = theme.SubtitleFont;
                    size = theme.SubtitleFontSize;
                    break;
                case LabelType.TitleText:
                case LabelType.SubtitleText:
                    font = theme.SubtitleFont;
                    break;
                case LabelType.PrimaryText:
                    SetTextColor(theme.PrimaryColor);
                    break;
            }
            SetTypeface(font, TypefaceStyle.Normal);
            SetTextSize(ComplexUnitType.Px, StaticHelper.ConvertDpToPixels(size, Context));
        }
    }
}
