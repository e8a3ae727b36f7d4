/*
 * Collects a title, message and button options through setters and builds the Android AlertDialog
 * from them only when Show runs, so the setters must be called first.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Text;

namespace TelleLio.AndroidNS
{
    /// <summary>
    /// A dialog with a formatted title and message and buttons that each run an action and close
    /// the dialog; the alert type is kept for callers that set it.
    /// </summary>
    public class AlertView
    {
        public enum AlertType { Default, Info, Success, Warning, Error }
        public enum AlertButtonType { Default, Primary }

        public class AlertButtonOption
        {
            public string Text;
            public AlertButtonType Type;
            public Action Handler;

            public AlertButtonOption(string pText, AlertButtonType pType, Action pHandler)
            {
                Text = pText;
                Type = pType;
                Handler = pHandler;
            }
        }

        readonly Context mContext;
        SpannableStringBuilder mTitle = new SpannableStringBuilder();
        SpannableStringBuilder mMessage = new SpannableStringBuilder();
        AlertType mType = AlertType.Default;
        /// <summary>
        /// Empty by default, so Show with no options gives a dialog without buttons.
        /// </summary>
        List<AlertButtonOption> mButtons = new List<AlertButtonOption>();

        public AlertView(Context pContext)
        {
            mContext = pContext;
        }

        public void SetFormattedTitle(SpannableStringBuilder pTitle) => mTitle = pTitle;
        public void SetFormattedMessage(SpannableStringBuilder pMessage) => mMessage = pMessage;
        public void SetAlertType(AlertType pType) => mType = pType;
        public void SetButtons(List<AlertButtonOption> pButtons) => mButtons = pButtons;

        /// <summary>The primary option is the positive button, the other options the negative and neutral ones.</summary>
        public void Show()
        {
            var dialog = new AlertDialog.Builder(mContext).Create();
            // Only the plain text of the formatted title and message is shown; any spans are
            // dropped.
            dialog.SetTitle(mTitle.ToString());
            dialog.SetMessage(mMessage.ToString());
            var others = new List<AlertButtonOption>();
            foreach (var option in mButtons)
            {
                // The dialog has a single positive slot, so when several options are primary the
                // last one wins.
                if (option.Type == AlertButtonType.Primary)
                {
                    // Handler may be null, in which case the button only closes the dialog.
                    dialog.SetButton(option.Text, (s, e) => option.Handler?.Invoke());
                }
                else
                {
                    // Non-primary options after the second one are never shown.
                    others.Add(option);
                }
            }
            if (others.Count > 0)
            {
                dialog.SetButton2(others[0].Text, (s, e) => others[0].Handler?.Invoke());
            }
            if (others.Count > 1)
            {
                dialog.SetButton3(others[1].Text, (s, e) => others[1].Handler?.Invoke());
            }
            dialog.Show();
        }
    }
}
