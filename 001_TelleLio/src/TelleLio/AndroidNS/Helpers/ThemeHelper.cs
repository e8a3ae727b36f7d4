using System;
using Android.Content;
using Android.Graphics;
using Android.Support.Design.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using static Android.Support.Design.Widget.TabLayout;
using static SharedCore.Helpers.SharedStaticHelper;

namespace TelleLio.AndroidNS.Helpers
{
    /// <summary>
    /// The app's look: the theme read from the embedded theme resource, and helpers that apply it
    /// to views (also callable as extension methods).
    /// </summary>
    public static class ThemeHelper
    {
        /// <summary>Colours, fonts and sizes of the app.</summary>
        public class ThemeSetting
        {
            public bool HasMenuBackgroundImage;
            public Color MenuBackgroundColor;
            public Color LoginBackgroundColor;
            public Color LoginTextColor;
            public Color TitleColor;
            public Color PrimaryColor;
            public Color PrimaryTextColor;
            public Color ActionColor;
            public Color ActionTextColor;
            public Color NavBarColor;
            public Color NavBarTextColor;
            public Color TabBarColor;
            public Color TabBarTextColor;
            public Typeface TitleFont;
            public Typeface SubtitleFont;
            public Typeface TextFont;
            public float TitleFontSize;
            public float SubtitleFontSize;
            public float TextFontSize;
            public Color BGDefault;
            public Color BGInfo;
            public Color BGWarning;
            public Color BGError;
            public Color BGSuccess;
            public Color BGPending;
        }

        /// <summary>
        /// Builds the theme from the embedded theme resource; font names are files under the
        /// assets' fonts folder. Sizes are taken one (text: two) points below the given ones.
        /// </summary>
        public static ThemeSetting GetThemeById(Context ctx)
        {
            var dict = XmlToDictionary(SharedCore.ResourceLoader.GetEmbeddedResourceString(typeof(SharedCore.ResourceLoader).Assembly, "Lannenix.xml"));
            var theme = new ThemeSetting
            {
                BGDefault = Color.ParseColor("#424242"),
                BGInfo = Color.ParseColor("#424242"),
                BGWarning = Color.ParseColor("#FF9800"),
                BGError = Color.ParseColor("#EF5350"),
                BGSuccess = Color.ParseColor("#9CCC65"),
                BGPending = Color.ParseColor("#BCC6D3"),
                TitleColor = Color.ParseColor(dict["TitleColor"]),
                PrimaryColor = Color.ParseColor(dict["PrimaryColor"]),
                PrimaryTextColor = Color.ParseColor(dict["PrimaryTextColor"]),
                ActionColor = Color.ParseColor(dict["ActionColor"]),
                ActionTextColor = Color.ParseColor(dict["ActionTextColor"]),
                NavBarColor = Color.ParseColor(dict["NavBarColor"]),
                NavBarTextColor = Color.ParseColor(dict["NavBarTextColor"]),
                TabBarColor = Color.ParseColor(dict["TabBarColor"]),
                TabBarTextColor = Color.ParseColor(dict["TabBarTextColor"]),
                MenuBackgroundColor = Color.ParseColor(dict["BackgroundColors"]),
                LoginBackgroundColor = Color.ParseColor(dict["LoginBackgroundColors"]),
                LoginTextColor = Color.ParseColor(dict["LoginTextColor"]),
                TitleFont = Typeface.CreateFromAsset(ctx.Assets, "fonts/" + dict["TitleFontName"] + ".ttf"),
                SubtitleFont = Typeface.CreateFromAsset(ctx.Assets, "fonts/" + dict["SubtitleFontName"] + ".ttf"),
                TextFont = Typeface.CreateFromAsset(ctx.Assets, "fonts/" + dict["TextFontName"] + ".ttf"),
            };
            bool.TryParse(dict["IsBGImage"], out theme.HasMenuBackgroundImage);
            float.TryParse(dict["TitleFontSize"], out theme.TitleFontSize);
            float.TryParse(dict["SubtitleFontSize"], out theme.SubtitleFontSize);
            float.TryParse(dict["TextFontSize"], out theme.TextFontSize);
            theme.TitleFontSize -= 1;
            theme.SubtitleFontSize -= 1;
            theme.TextFontSize -= 2;
            return theme;
        }

        /// <summary>
        /// Gives every text view under vg, at any depth, the theme's text size and font: the
        /// subtitle font for bold text and edit fields, the text font otherwise.
        /// </summary>
        public static void SetCustomFont(this ViewGroup vg, Context ctx)
        {
            var theme = BookItApp.Theme;
            for (int i = 0; i < vg.ChildCount; i++)
            {
                var view = vg.GetChildAt(i);
                if (view is TextView textView && !(view is LoadingButton))
                {
                    bool bold = textView.Typeface != null && textView.Typeface.Style == TypefaceStyle.Bold;
                    textView.Typeface = bold || view is EditText ? theme.SubtitleFont : theme.TextFont;
                    textView.TextSize = theme.TextFontSize;
                }
                else if (view is ViewGroup group)
                {
                    SetCustomFont(group, ctx);
                }
            }
        }

        /// <summary>Shows the selected tab as a dot in the primary colour, the others in the pending colour.</summary>
        public static void SetDotControlDrawable(this TabLayout pTabs, Context pCtx)
        {
            var selected = pCtx.GetDrawable(Resource.Drawable.selecteditem_dot).Mutate();
            var defaultDot = pCtx.GetDrawable(Resource.Drawable.tabitem_dot).Mutate();
            selected.SetTint((int)BookItApp.Theme.PrimaryColor);
            defaultDot.SetTint((int)BookItApp.Theme.BGPending);
            pTabs.TabSelected += (s, e) => e.Tab.SetIcon(selected);
            pTabs.TabUnselected += (s, e) => e.Tab.SetIcon(defaultDot);
        }

        /// <summary>
        /// Colours a bar: its background, its direct text children and the icons of its image
        /// children. Relative layouts inside a toolbar are coloured too, their texts in the
        /// subtitle font.
        /// </summary>
        public static void SetViewColors(this Context ctx, Color background, Color text, ViewGroup view, bool pIsToolBarChildren = false)
        {
            view.SetBackgroundColor(background);
            for (var c = 0; c < view.ChildCount; c++)
            {
                var child = view.GetChildAt(c);
                if (child is TextView txtView)
                {
                    txtView.SetTextColor(text);
                    if (pIsToolBarChildren)
                    {
                        txtView.SetTypeface(BookItApp.Theme.SubtitleFont, TypefaceStyle.Normal);
                        txtView.SetTextSize(ComplexUnitType.Px, StaticHelper.ConvertDpToPixels(BookItApp.Theme.SubtitleFontSize, ctx));
                    }
                }
                else if (child is ImageView imgView && imgView.Drawable != null)
                {
                    var drawable = imgView.Drawable.Mutate();
                    drawable.SetColorFilter(new PorterDuffColorFilter(text, PorterDuff.Mode.SrcIn));
                    imgView.SetImageDrawable(drawable);
                }
                if (view is Android.Support.V7.Widget.Toolbar && child is RelativeLayout)
                {
                    SetViewColors(ctx, background, text, (ViewGroup)child, true);
                }
            }
        }
    }
}
