using Android.Graphics;
using Android.Text;
using Android.Text.Style;

namespace TelleLio.AndroidAdmin
{
    /// <summary>
    /// Span that draws its text in a given typeface (the theme's font files, which a TypefaceSpan
    /// cannot name).
    /// </summary>
    public class CustomTypefaceSpan : MetricAffectingSpan
    {
        private Typeface mTypeface;

        public CustomTypefaceSpan(Typeface pTypeface)
        {
            mTypeface = pTypeface;
        }

        public override void UpdateDrawState(TextPaint ds)
        {
            ds.SetTypeface(mTypeface);
        }

        public override void UpdateMeasureState(TextPaint paint)
        {
            paint.SetTypeface(mTypeface);
        }
    }
}
