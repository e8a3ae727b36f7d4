using System;
using Android.App;
using Android.Graphics;
using Android.Widget;
using BookItCore.AppLocalization;
using TelleLio.AndroidNS.Helpers;

namespace TelleLio.AndroidNS
{
    /// <summary>Dialogs and toasts shown from any screen.</summary>
    public static class ActivityExtensions
    {
        /// <summary>A message with one OK button; the callback runs when it is pressed.</summary>
        public static void Alert(this Activity pActivity, string pTitle, string pBody, Action pCallback = null)
        {
            var dialog = new AlertDialog.Builder(pActivity).Create();
            dialog.SetTitle(pTitle);
            dialog.SetMessage(pBody);
            dialog.SetButton(Labels.common_ok, (c, ev) => pCallback?.Invoke());
            dialog.Show();
        }

        /// <summary>A question with two answers: pOpt1 on the negative button, pOpt2 on the positive one.</summary>
        public static void Alert(this Activity pActivity, string pTitle, string pBody, string pOpt1, string pOpt2, Action pOpt1Callback = null, Action pOpt2Callback = null)
        {
            var dialog = new AlertDialog.Builder(pActivity).Create();
            dialog.SetTitle(pTitle);
            dialog.SetMessage(pBody);
            dialog.SetButton2(pOpt1, (c, ev) => pOpt1Callback?.Invoke());
            dialog.SetButton(pOpt2, (c, ev) => pOpt2Callback?.Invoke());
            dialog.Show();
        }

        /// <summary>The message alert in the app's own dialog view, with its title in the warning style.</summary>
        public static void AlertV2(this Activity pActivity, string pTitle, string pBody, Action pCallback = null)
        {
            var alert = new AlertView(pActivity);
            alert.SetFormattedTitle(new Android.Text.SpannableStringBuilder(pTitle));
            alert.SetFormattedMessage(new Android.Text.SpannableStringBuilder(pBody ?? ""));
            alert.SetAlertType(AlertView.AlertType.Warning);
            alert.SetButtons(new System.Collections.Generic.List<AlertView.AlertButtonOption>
            {
                new AlertView.AlertButtonOption(Labels.common_ok, AlertView.AlertButtonType.Primary, () => pCallback?.Invoke())
            });
            alert.Show();
        }

        /// <summary>An error message under the common error title.</summary>
        public static void AlertError(this Activity pActivity, string pBody, Action pCallback = null)
        {
            pActivity.Alert(Labels.common_error, pBody, pCallback);
        }

        /// <summary>OK runs the callback; Cancel only closes the dialog.</summary>
        public static void AlertPrompt(this Activity pActivity, string pTitle, string pBody, Action pCallback = null)
        {
            var dialog = new AlertDialog.Builder(pActivity).Create();
            dialog.SetTitle(pTitle);
            dialog.SetMessage(pBody);
            dialog.SetButton(Labels.common_ok, (c, ev) => pCallback?.Invoke());
            dialog.SetButton2(Labels.common_cancelBtn, (c, ev) => { });
            dialog.Show();
        }

        /// <summary>A toast near the top, its background coloured by the status from the theme.</summary>
        public static void ToastMessage(this Activity pActivity, string pMessage, ToastMessageStatus pStatus = ToastMessageStatus.Default, ToastLength pDuration = ToastLength.Short)
        {
            var theme = BookItApp.Theme;
            var color = pStatus == ToastMessageStatus.Warning ? theme.BGWarning
                : pStatus == ToastMessageStatus.Success ? theme.BGSuccess
                : pStatus == ToastMessageStatus.Error ? theme.BGError
                : pStatus == ToastMessageStatus.Info ? theme.BGInfo
                : theme.BGDefault;
            var toast = Toast.MakeText(pActivity, pMessage, pDuration);
            var shape = new Android.Graphics.Drawables.GradientDrawable();
            shape.SetColor(color);
            shape.SetCornerRadius(30);
            toast.View.Background = shape;
            toast.View.SetPadding(30, 30, 30, 30);
            var message = (TextView)toast.View.FindViewById(Android.Resource.Id.Message);
            message.SetTypeface(theme.SubtitleFont, TypefaceStyle.Normal);
            message.SetTextSize(Android.Util.ComplexUnitType.Px, StaticHelper.ConvertDpToPixels(theme.TextFontSize, pActivity));
            message.SetTextColor(Color.White);
            toast.SetGravity(Android.Views.GravityFlags.CenterHorizontal | Android.Views.GravityFlags.Top, 0, 40);
            toast.Show();
        }
    }
}
