/*
 * Shows alert dialogs and styled toasts from any Activity. Each dialog method builds an
 * AlertDialog, sets its title and message, binds optional callbacks to its buttons and shows it at
 * once. Pressing any button closes the dialog and then runs the bound callback, if one was given.
 * ToastMessage picks a background color from the current theme by status and restyles the platform
 * toast's own text view before showing it.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Widget;
using TelleLio.AndroidAdmin.Helpers;
using BookItCore.AppLocalization;
using SharedCore;

namespace TelleLio.AndroidAdmin
{
    public static class ActivityExtensions
    {
        /// <summary>
        /// One-button info dialog with the OK label from the localized Labels. A null callback
        /// means the button only closes the dialog.
        /// </summary>
        public static void Alert(this Activity pActivity, string pTitle, string pBody, Action pCallback = null)
        {
            var alert = new AlertDialog.Builder(pActivity);
            var dialog = alert.Create();
            dialog.SetTitle(pTitle);
            dialog.SetMessage(pBody);
            dialog.SetButton(Labels.common_ok, (c, ev) =>
            {
                if (pCallback != null)
                {
                    pCallback();
                }
            });
            dialog.Show();
        }

        public static void Alert(this Activity pActivity, string pTitle, string pBody, string pOpt1, string pOpt2, Action pOpt1Callback = null, Action pOpt2Callback = null)
        {
            var alert = new AlertDialog.Builder(pActivity);
            var dialog = alert.Create();
            dialog.SetTitle(pTitle);
            dialog.SetMessage(pBody);
            // pOpt1 takes the negative button slot and pOpt2 the positive one, so the on-screen
            // order follows Android's button placement rather than the argument order.
            dialog.SetButton2(pOpt1, (c, ev) =>
            {
                if (pOpt1Callback != null)
                {
                    pOpt1Callback();
                }
            });

            dialog.SetButton(pOpt2, (c, ev) =>
            {
                if (pOpt2Callback != null)
                {
                    pOpt2Callback();
                }
            });

            dialog.Show();
        }

        public static void AlertPrompt(this Activity pActivity, string pTitle, string pBody, Action pCallback = null)
        {
            var alert = new AlertDialog.Builder(pActivity);
            var dialog = alert.Create();
            dialog.SetTitle(pTitle);
            dialog.SetMessage(pBody);
            dialog.SetButton(Labels.common_ok, (c, ev) =>
            {
                if (pCallback != null)
                {
                    pCallback();
                }
            });
            // The empty handler still lets Cancel close the dialog without running pCallback.
            dialog.SetButton2(Labels.common_cancelBtn, (c, ev) =>
            {
            });
            dialog.Show();
        }

        public static void ToastMessage(this Activity pActivity, string pMessage, ToastMessageStatus pStatus, ToastLength pDuration = ToastLength.Short)
        {
            var toast = Toast.MakeText(pActivity, pMessage, pDuration);
            var color = BookItApp.Theme.BGDefault;
            // Status values without a case keep the BGDefault color set just above.
            switch (pStatus)
            {
                case ToastMessageStatus.Warning:
                    color = BookItApp.Theme.BGWarning;
                    break;
                case ToastMessageStatus.Success:
                    color = BookItApp.Theme.BGSuccess;
                    break;
                case ToastMessageStatus.Error:
                    color = BookItApp.Theme.BGError;
                    break;
                case ToastMessageStatus.Info:
                    color = BookItApp.Theme.BGInfo;
                    break;
                case ToastMessageStatus.Default:
                    color = BookItApp.Theme.BGDefault;
                    break;
            }

            var shape = new Android.Graphics.Drawables.GradientDrawable();
            shape.SetColor(color);
            shape.SetShape(Android.Graphics.Drawables.ShapeType.Rectangle);
            // The corner radius, the padding and the 40 offset are raw pixels, not dp, so they
            // look smaller on denser screens.
            shape.SetCornerRadius(30);

            var textView = toast.View;
            textView.Background = shape;

            // Android.Resource.Id.Message is the text view inside the platform's default toast
            // layout. Its size is the theme's dp value converted to pixels and applied with the Px
            // unit, so it is not scaled twice.
            TextView toastMessage = (TextView)textView.FindViewById(Android.Resource.Id.Message);
            toastMessage.SetTypeface(BookItApp.Theme.SubtitleFont, TypefaceStyle.Normal);
            toastMessage.SetTextSize(Android.Util.ComplexUnitType.Px, StaticHelper.ConvertDpToPixels(BookItApp.Theme.TextFontSize, pActivity));
            toastMessage.SetTextColor(Color.White);

            toast.SetGravity(Android.Views.GravityFlags.CenterHorizontal | Android.Views.GravityFlags.Top, 0, 40);
            textView.SetPadding(30, 30, 30, 30);
            toast.Show();
        }
    }
}
