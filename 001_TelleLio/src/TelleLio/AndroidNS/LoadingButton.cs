/*
 * Styles a button from BookItApp.Theme; the button can also hold an item and a loading dialog.
 * Each change to IsPrimary or IsTextLink rebuilds the look through SetUpLayout, so the flags can
 * be set in any order after construction. ShowLoading and HideLoading go in pairs, since only the
 * last dialog shown is kept.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Widget;
using TelleLio.AndroidNS.Helpers;

namespace TelleLio.AndroidNS
{
    /// <summary>
    /// A button styled from the theme (outlined, filled when primary, bare text when a link) that
    /// can show a loading dialog while its action runs.
    /// </summary>
    public class LoadingButton : Button
    {
        bool mIsPrimary;
        public bool IsPrimary
        {
            get => mIsPrimary;
            set
            {
                mIsPrimary = value;
                // Restyles at once, so the new look shows without any further call.
                SetUpLayout();
            }
        }

        bool mIsTextLink;
        public bool IsTextLink
        {
            get => mIsTextLink;
            set
            {
                mIsTextLink = value;
                SetUpLayout();
            }
        }

        /// <summary>The item the button acts on.</summary>
        public object mObject;
        ProgressDialog mProgressDialog;

        public LoadingButton(Context context) : base(context)
        {
            SetUpLayout();
        }

        public LoadingButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            SetUpLayout();
        }

        public void SetValue(object pObject, string pText)
        {
            mObject = pObject;
            Text = pText;
        }

        public void ShowLoading()
        {
            mProgressDialog = Context.GetLoadingDialog();
        }

        public void HideLoading()
        {
            // With no dialog stored this does nothing.
            mProgressDialog?.Dismiss();
            mProgressDialog = null;
        }

        public void EnableButton()
        {
            Alpha = 1.0f;
            Clickable = true;
            Enabled = true;
        }

        public void DisableButton()
        {
            // Half opacity marks the disabled look; EnableButton restores full opacity.
            Alpha = 0.5f;
            Clickable = false;
            Enabled = false;
        }

        void SetUpLayout()
        {
            var theme = BookItApp.Theme;
            // With no theme the button keeps the platform look; the setters run this again, so the
            // button can be styled once a theme exists.
            if (theme == null)
            {
                return;
            }
            SetAllCaps(false);
            TextSize = theme.TextFontSize;
            SetTypeface(theme.SubtitleFont, TypefaceStyle.Normal);
            if (mIsTextLink)
            {
                // A text link drops the background and returns before any shape is built.
                Background = null;
                SetTextColor(theme.ActionColor);
                return;
            }
            var shape = new GradientDrawable();
            shape.SetShape(ShapeType.Rectangle);
            if (mIsPrimary)
            {
                shape.SetColor(theme.ActionColor);
                SetTextColor(theme.ActionTextColor);
            }
            else
            {
                shape.SetColor(Color.White);
                // Secondary buttons are white with a 3-pixel outline in the action colour.
                shape.SetStroke(3, theme.ActionColor);
                SetTextColor(theme.ActionColor);
            }
            Background = shape;
        }
    }
}
