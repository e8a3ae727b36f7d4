/*
 * A themed button that restyles itself whenever IsPrimary or IsRounded changes. A primary button
 * is filled with the theme action colour. Any other button is white with a 3-pixel action-colour
 * outline. Rounded buttons get a 40-pixel corner radius. The button lower-cases its label both
 * when styled and, through a transformation method, on display. It can also show and dismiss a
 * loading dialog and toggle between enabled and a half-transparent disabled look.
 */
using System;
using Android.Content;
using Android.Widget;
using Android.Graphics;
using Android.Util;
using TelleLio.AndroidAdmin.Helpers;
using Android.Text.Method;
using Android.Annotation;
using Java.Lang;
using Android.Views;
using Android.App;
using Android.Graphics.Drawables;
using Android.Runtime;
using Microsoft.AppCenter.Crashes;


namespace TelleLio.AndroidAdmin
{
    public class LoadingButton : Button
    {
        ThemeHelper.ThemeSetting mTheme;
        bool mIsPrimary { get; set; }
        /// <summary>
        /// The setter restyles at once. Both flags start false, so a newly constructed button is an
        /// outlined, square-cornered secondary button until one of them is set.
        /// </summary>
        public bool IsPrimary
        {
            get
            {
                return mIsPrimary;
            }

            set
            {
                mIsPrimary = value;
                SetUpLayout();
            }
        }

        /// <summary>
        /// Uses LannenixPrimary in place of the action colour. A later IsPrimary or IsRounded set
        /// calls SetUpLayout and replaces this background.
        /// </summary>
        public void SetLannenixPrimary()
        {
            SetBackgroundColor(mTheme.LannenixPrimary);
            SetTextColor(Color.White);


            GradientDrawable cGD = new GradientDrawable();

            cGD.SetShape(ShapeType.Rectangle);
            cGD.SetColor(mTheme.LannenixPrimary);

            // The corner radius follows the current IsRounded value, so for a rounded button set
            // IsRounded before calling this, not after, since setting it afterwards rebuilds the
            // default background.
            if (mIsRounded)
            {
                cGD.SetCornerRadius(40);
            }

            Background = cGD;
        }

        bool mIsRounded { get; set; }
        public bool IsRounded
        {
            get
            {
                return mIsRounded;

            }

            set
            {
                mIsRounded = value;
                SetUpLayout();
            }
        }

        Context mContext;

        ProgressDialog mPageProgressDialog;

        public object mObject;

        public LoadingButton(Context context): base(context)
        {
            mContext = context;
            SetUpLayout();
        }

        public LoadingButton(Context context, IAttributeSet attrs):base(context, attrs)
        {
            mContext = context;
            SetUpLayout();
        }


        /// <summary>
        /// Keeps the dialog returned by StaticHelper.GetLoadingDialog so HideLoading can dismiss
        /// that same instance. Failures are reported to App Center Crashes instead of being thrown
        /// to the caller.
        /// </summary>
        public void ShowLoading()
        {
            try
            {
                mPageProgressDialog = new ProgressDialog(mContext);
                mPageProgressDialog = Helpers.StaticHelper.GetLoadingDialog(mContext);
            }
            catch (System.Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Does nothing if ShowLoading never stored a dialog. Errors during dismiss are reported,
        /// not thrown.
        /// </summary>
        public void HideLoading()
        {
            try
            {
                if (mPageProgressDialog != null)
                {
                    mPageProgressDialog.Dismiss();
                }
            }
            catch (System.Exception ex)
            {
                Crashes.TrackError(ex);
            }

        }


        public void EnableButton()
        {
            this.Alpha = 1.0f;
            this.Clickable = true;
            this.Enabled = true;
        }


        /// <summary>
        /// Greys the button to half opacity and blocks clicks. EnableButton restores full opacity
        /// and clickability.
        /// </summary>
        public void DisableButton()
        {
            this.Alpha = 0.5f;
            this.Clickable = false;
            this.Enabled = false;
        }

        /// <summary>
        /// Re-reads BookItApp.Theme on every call, so a restyle picks up the current theme. The
        /// plain background colour is replaced by the GradientDrawable assigned at the end of each
        /// branch, which carries both the colour or outline and the corners.
        /// </summary>
        private void SetUpLayout()
        {
            mTheme = BookItApp.Theme;

            SetAllCaps(false);

            TextSize = mTheme.TextFontSize;

            SetTypeface(mTheme.SubtitleFont, TypefaceStyle.Normal);


            Background = null;

            if (mIsPrimary)
            {
                SetBackgroundColor(mTheme.ActionColor);
                SetTextColor(mTheme.ActionTextColor);

                GradientDrawable cGD = new GradientDrawable();

                cGD.SetShape(ShapeType.Rectangle);
                cGD.SetColor(mTheme.ActionColor);

                if (mIsRounded)
                {
                    cGD.SetCornerRadius(40);
                }

                Background = cGD;
            }
            else
            {
                SetBackgroundColor(Color.White);
                SetTextColor(mTheme.ActionColor);


                GradientDrawable cGD = new GradientDrawable();

                cGD.SetShape(ShapeType.Rectangle);
                cGD.SetStroke(3, mTheme.ActionColor);
                if (mIsRounded)
                {
                    cGD.SetCornerRadius(40);
                }

                Background = cGD;
            }

            SetTypeface(mTheme.SubtitleFont, TypefaceStyle.Normal);

            // Lower-cases the text already set. Later text is lower-cased on display by the
            // transformation method.
            if (Text != null)
            {
                Text = Text.ToLower();
            }
            
            TransformationMethod = new LoadingButtonTransformationMethod();

        }
    }

    /// <summary>
    /// Displays any source text in lower case. For example, "Save" is drawn as "save", while the
    /// text the button holds is left as set.
    /// </summary>
    public class LoadingButtonTransformationMethod :Java.Lang.Object,ITransformationMethod
    {
        public ICharSequence GetTransformationFormatted(ICharSequence source, View view)
        {
            return new Java.Lang.String(source.ToString().ToLower());
        }

        public void OnFocusChanged(View view, ICharSequence sourceText, bool focused, [GeneratedEnum] FocusSearchDirection direction, Rect previouslyFocusedRect)
        {
        }
    }
}
