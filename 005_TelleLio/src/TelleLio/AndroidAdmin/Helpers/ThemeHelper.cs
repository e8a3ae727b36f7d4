/*
 * Builds the app's theme settings from an embedded XML resource and applies colors and fonts to
 * views. GetThemeById fills a ThemeSetting with fixed status colors plus values read by key from
 * the parsed XML, loads font files from assets and lowers the font sizes. The view helpers read
 * those settings through BookItApp.Theme, so they assume that object has been built. The remaining
 * static methods derive new colors or walk view hierarchies to set fonts, text colors and tints.
 */
using System;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Support.Design.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using TelleLio.AndroidAdmin.Helpers;
using BookItCore;
using static Android.Support.Design.Widget.TabLayout;
using static SharedCore.Helpers.SharedStaticHelper;
/// <summary>
/// Contains methods relating to setting and changing the look and feel
/// of the app.
/// </summary>
namespace TelleLio.AndroidAdmin.Helpers
{
    /// <summary>
    /// Provides a collection of properties representing color, font and other
    /// UI settings of the app.
    /// Includes methods to build values from the embedded theme resource and apply
    /// them to the app.
    /// </summary>
    public class ThemeHelper
    {

        /// <summary>
        /// Collection of properties representing the look and feel of the app.
        /// </summary>
        public class ThemeSetting
        {
            /// <summary>
            /// A drawable resource id looked up by name. GetIdentifier returns 0 when no drawable
            /// named "theme1" exists.
            /// </summary>
            public int WindowBackground;
            public bool HasLoginBackgroundImage;
            public bool HasMenuBackgroundImage;
            public Color MenuBackgroundColor;
            public int LoginBackground;
            public Color LoginBackgroundColor;
            public Color TitleColor;
            public Color PrimaryColor;
            /// <summary>
            /// This initial value is overwritten by GetThemeById with the XML's PrimaryTextColor.
            /// </summary>
            public Color PrimaryTextColor = new Color(225, 225, 225);
            public Color ActionColor;
            public Color ActionTextColor = new Color(225, 225, 225);
            public Color LoginTextColor;
            public Color NavBarColor;
            public Color NavBarTextColor;
            public Color TabBarColor;
            public Color TabBarTextColor;
            public bool IsStatusBarDefault;

            public Typeface TitleFont;
            public Typeface SubtitleFont;
            public Typeface TextFont;
            /// <summary>
            /// Sizes read from the XML, which GetThemeById then lowers: title and subtitle by 1,
            /// text by 2.
            /// </summary>
            public float TitleFontSize;
            public float SubtitleFontSize;
            public float TextFontSize;
            public Color BGDefault;
            public Color BGInfo;
            public Color BGWarning;
            public Color BGError;
            public Color BGSuccess;
            public Color BGPending;
            public Color LannenixPrimary;
            public int ThemeId;
        }

        /// <summary>
        /// Builds values of the theme properties from the embedded
        /// theme resource.
        /// </summary>
        /// <param name="ctx">An activity context</param>
        /// <returns>
        /// Object representing the look and feel of the app, based on
        /// the embedded theme resource.
        /// </returns>
        public static ThemeSetting GetThemeById( Context ctx )
        {
            ThemeSetting theme = new ThemeSetting();


            // These seven colors are fixed here and are not read from the XML.
            theme.BGDefault = Color.ParseColor("#424242");
            theme.BGInfo = Color.ParseColor("#424242");
            theme.BGWarning = Color.ParseColor("#FF9800");
            theme.BGError = Color.ParseColor("#EF5350");
            theme.BGSuccess = Color.ParseColor("#9CCC65");
            theme.BGPending = Color.ParseColor("#BCC6D3");
            theme.LannenixPrimary = Color.ParseColor("#796eff");
                        
            // The XML is read from SharedCore's assembly and flattened into a key-value
            // dictionary. Every key used below must be present, because indexing a missing key
            // throws KeyNotFoundException, and Color.ParseColor throws on a value it cannot parse.
            var theString = SharedCore.ResourceLoader.GetEmbeddedResourceString(typeof(SharedCore.ResourceLoader).Assembly, "Lannenix.xml");
            var dict = XmlToDictionary(theString);

            theme.TitleColor = Color.ParseColor(dict["TitleColor"]);
            theme.PrimaryColor = Color.ParseColor(dict["PrimaryColor"]);
            theme.PrimaryTextColor = Color.ParseColor(dict["PrimaryTextColor"]);
            theme.ActionColor = Color.ParseColor(dict["ActionColor"]);
            theme.ActionTextColor = Color.ParseColor(dict["ActionTextColor"]);
            theme.NavBarColor = Color.ParseColor(dict["NavBarColor"]);
            theme.NavBarTextColor = Color.ParseColor(dict["NavBarTextColor"]);
            theme.TabBarColor = Color.ParseColor(dict["TabBarColor"]);
            theme.TabBarTextColor = Color.ParseColor(dict["TabBarTextColor"]);

            // TryParse yields false for anything other than "true" or "false" (case-insensitive),
            // so a malformed flag turns the image off rather than failing.
            bool.TryParse(dict["IsBGImage"], out theme.HasMenuBackgroundImage);
            bool.TryParse(dict["IsLoginBGImage"], out theme.HasLoginBackgroundImage);
            bool b = false;
            bool.TryParse(dict["IsBarStyleDefault"], out b);
            theme.MenuBackgroundColor = Color.ParseColor(dict["BackgroundColors"]);
            // The window and login backgrounds both resolve to the same drawable name.
            theme.WindowBackground = ctx.Resources.GetIdentifier("theme1", "drawable", ctx.PackageName);
            theme.LoginBackground = ctx.Resources.GetIdentifier("theme1", "drawable", ctx.PackageName);
            theme.LoginBackgroundColor = Color.ParseColor(dict["LoginBackgroundColors"]);
            theme.LoginTextColor = Color.ParseColor(dict["LoginTextColor"]);

            // Font names map to files under the assets folder; for example, a TitleFontName of "X"
            // loads "fonts/X.ttf".
            theme.TitleFont = Typeface.CreateFromAsset(ctx.Assets, "fonts/" + dict["TitleFontName"] + ".ttf");
            theme.SubtitleFont = Typeface.CreateFromAsset(ctx.Assets, "fonts/" + dict["SubtitleFontName"] + ".ttf");
            theme.TextFont = Typeface.CreateFromAsset(ctx.Assets, "fonts/" + dict["TextFontName"] + ".ttf");
            // A size that fails to parse becomes 0 and, after the reductions below, ends up
            // negative; for example, a text size of 0 becomes -2.
            float.TryParse(dict["TitleFontSize"], out theme.TitleFontSize);
            float.TryParse(dict["SubtitleFontSize"], out theme.SubtitleFontSize);
            float.TryParse(dict["TextFontSize"], out theme.TextFontSize);

            // Example: a TextFontSize of "16" in the XML becomes 14, and a TitleFontSize of "20"
            // becomes 19.
            theme.TitleFontSize -= 1;
            theme.SubtitleFontSize -= 1;
            theme.TextFontSize -= 2;

            return theme;
        }

        /// <summary>
        /// Scales the existing alpha instead of replacing it, and keeps RGB. For example, alpha 255
        /// with pAlpha 0.5 gives Math.Round(127.5), which rounds to the even value 128.
        /// </summary>
        public static Color GetColorWithAlpha(Color pColor, float pAlpha)
        {
            return Color.Argb((int)Math.Round(Color.GetAlphaComponent(pColor) * pAlpha),
                Color.GetRedComponent(pColor), Color.GetGreenComponent(pColor),
                Color.GetBlueComponent(pColor));
        }

        /// <summary>
        /// Recursively applies the theme fonts. Each TextView gets the subtitle font if its current
        /// typeface is bold, and the text font otherwise, plus the theme text size. An EditText
        /// then always gets the subtitle font and black hint text. Any other ViewGroup is descended
        /// into.
        /// </summary>
        public static void SetCustomFont(ViewGroup vg, Context ctx)
        {
            var theme = BookItApp.Theme;
            Typeface textFont = theme.TextFont;
            Typeface subtextFont = theme.SubtitleFont;
            {
                int count = vg.ChildCount;
                for (int i = 0; i < count; i++)
                {
                    var view = vg.GetChildAt(i);

                    if (view is TextView || (view is Button && !(view is LoadingButton) || view is EditText))
                    {
                        ((TextView)view).Typeface = ((TextView)view).Typeface != null && ((TextView)view).Typeface.Style == TypefaceStyle.Bold
                            ? subtextFont : textFont;
                        ((TextView)view).TextSize = theme.TextFontSize;

                        if (view is EditText)
                        {
                            var theTxtView = view as EditText;
                            theTxtView.SetHintTextColor(Color.Black);
                            theTxtView.Typeface = subtextFont;
                        }
                    }
                    else if (view is ViewGroup)
                    {
                        SetCustomFont((ViewGroup)view, ctx);
                    }
                }
            }
        }

        /// <summary>
        /// Inverts each RGB channel and keeps alpha; for example, (200, 50, 0) becomes (55, 205,
        /// 255).
        /// </summary>
        public static Color GetReverseColor(Color pColor)
        {
            byte r = pColor.R;
            byte g = pColor.G;
            byte b = pColor.B;
            byte alpha = pColor.A;

            Color color = new Color((255 - r), (255 - g),
                    (255 - b), (int)alpha);

            return color;
        }

        /// <summary>
        /// Keeps RGB and sets alpha to a fixed 175 out of 255, whatever the input's alpha was.
        /// </summary>
        public static Color GetColorTransparent(Color pColor)
        {
            byte r = pColor.R;
            byte g = pColor.G;
            byte b = pColor.B;
            byte alpha = pColor.A;

            Color color = new Color(r, g, b, (byte)175);

            return color;
        }

        /// <summary>
        /// Tints the selected dot with the primary color and the default dot with BGPending, then
        /// swaps icons as tabs change selection. Mutate gives each drawable its own state, so the
        /// tint does not leak into other uses of the same resource. Only tabs whose selection
        /// changes after this call get an icon. Each event also replaces the tab's custom view with
        /// an empty 10×10-pixel view.
        /// </summary>
        public static void SetDotControlDrawable(TabLayout pTabs, Context pCtx)
        {
            Android.Graphics.Drawables.Drawable selected = pCtx.GetDrawable(Resource.Drawable.selecteditem_dot).Mutate();
            Android.Graphics.Drawables.Drawable defaultDot = pCtx.GetDrawable(Resource.Drawable.tabitem_dot).Mutate();

            selected.SetColorFilter(BookItApp.Theme.PrimaryColor, PorterDuff.Mode.SrcIn);
            selected.SetTint((int)BookItApp.Theme.PrimaryColor);
            defaultDot.SetTint((int)BookItApp.Theme.BGPending);

            pTabs.TabSelected += (object s, TabSelectedEventArgs e) =>
            {
                e.Tab.SetIcon(selected);
                FrameLayout.LayoutParams lpView = new FrameLayout.LayoutParams(10, 10);
                View v = new View(pCtx);
                v.LayoutParameters = lpView;
                v.SetPadding(2, 0, 2, 0);
                e.Tab.SetCustomView(v);
            };

            pTabs.TabUnselected += (object s, TabUnselectedEventArgs e) =>
            {
                e.Tab.SetIcon(defaultDot);
                FrameLayout.LayoutParams lpView = new FrameLayout.LayoutParams(10, 10);
                View v = new View(pCtx);
                v.LayoutParameters = lpView;
                v.SetPadding(2, 0, 2, 0);
                e.Tab.SetCustomView(v);
            };
        }

        /// <summary>
        /// Sets the group's background and recolors its direct children: TextViews get the text
        /// color, and ImageView drawables are mutated and tinted SrcIn. For a Toolbar, each
        /// RelativeLayout child is processed recursively with pIsToolBarChildren true. That pass
        /// also sets the subtitle font, converts its size from dp to pixels, and upper-cases Button
        /// labels.
        /// </summary>
        public static void SetViewColors(Context ctx,
            Color background, Color text, ViewGroup view, bool pIsToolBarChildren = false)
        {
            view.SetBackgroundColor(background);

            for (var c = 0; c < view.ChildCount; c++)
            {
                var child = view.GetChildAt(c);
                if (child is TextView)
                {
                    ((TextView)child).SetTextColor(text);
                }
                else if (child is ImageView) //for the drawables on the text views.
                {

                    var imgView = child as ImageView;
                    if (imgView != null && imgView.Drawable != null)
                    {
                        var drawable = imgView.Drawable.Mutate();
                        drawable.SetColorFilter(new PorterDuffColorFilter(text, PorterDuff.Mode.SrcIn));
                        imgView.SetImageDrawable(drawable);
                    }
                }

                if (pIsToolBarChildren)
                {
                    var txtView = child as TextView;
                    if (txtView != null)
                    {
                        txtView.SetTextColor(text);
                        txtView.SetTypeface(BookItApp.Theme.SubtitleFont, TypefaceStyle.Normal);
                        txtView.SetTextSize(ComplexUnitType.Px,
                            StaticHelper.ConvertDpToPixels(BookItApp.Theme.SubtitleFontSize, ctx));

                        //For the menu buttons in tool bars to appear as capital letters
                        if (child is Button && txtView.Text != null)
                        {
                            txtView.Text = txtView.Text.ToUpper();
                        }
                    }
                }

                // Elevation is set inside the child loop, so a Toolbar with no children keeps its
                // current elevation.
                if (view is Android.Support.V7.Widget.Toolbar)
                {
                    view.Elevation = 5f;

                    //RelativeLayout
                    if (child is RelativeLayout)
                    {
                        SetViewColors(ctx, background, text, (ViewGroup)child, true);
                    }
                }
            }
        }

        /// <summary>
        /// Null image views are skipped; the text-color helper below does the same for null text
        /// views.
        /// </summary>
        private static void SetImageViewTint(Color pColor, ImageView imageView)
        {
            if (imageView != null)
            {
                imageView.SetColorFilter(pColor);
            }
        }

        private static void SetTextViewTextColour(Color pColor, TextView textView)
        {
            if (textView != null)
            {
                textView.SetTextColor(pColor);
            }
        }
    }
}
