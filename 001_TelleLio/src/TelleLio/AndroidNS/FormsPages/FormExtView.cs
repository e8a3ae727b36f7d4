/*
 * A Xamarin.Forms WebView that holds an external form's address and turns the page's messages,
 * each an action name with a string payload, into typed callbacks. The assembly attribute binds it
 * to its Android renderer. Cleanup drops every handler at once.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

[assembly: ExportRenderer(typeof(SharedCore.CustomControls.FormExtView), typeof(CustomControls.Android.FormExtViewRenderer))]

namespace SharedCore.CustomControls
{
    /// <summary>
    /// An external form (Uri) shown in a frame by FormExtViewRenderer; the frame's events come back
    /// through InvokeAction: resize (height), validation (isValid), touchstart, touchend, submitted.
    /// </summary>
    public class FormExtView : WebView
    {
        /// <summary>
        /// Bindable backing store for Uri, null by default, so the address can be set through
        /// bindings.
        /// </summary>
        public static readonly BindableProperty UriProperty = BindableProperty.Create(nameof(Uri), typeof(string), typeof(FormExtView), default(string));

        public string Uri
        {
            get { return (string)GetValue(UriProperty); }
            set { SetValue(UriProperty, value); }
        }

        public Action<int> Resize;
        public Action<bool> Validation;
        public Action TouchStart;
        public Action TouchEnd;
        public Action Submitted;

        public Task InvokeAction(string data, string action)
        {
            switch (action)
            {
                case "resize":
                    // The height is parsed with the invariant culture so "120.5" reads the same on
                    // any device locale, then rounded up to 121. Text that does not parse throws.
                    Resize?.Invoke((int)Math.Ceiling(double.Parse(data, System.Globalization.CultureInfo.InvariantCulture)));
                    break;
                case "validation":
                    // bool.Parse accepts "true" or "false" in any letter case and throws on
                    // anything else.
                    Validation?.Invoke(bool.Parse(data));
                    break;
                case "touchstart":
                    TouchStart?.Invoke();
                    break;
                case "touchend":
                    TouchEnd?.Invoke();
                    break;
                case "submitted":
                    Submitted?.Invoke();
                    break;
            }
            // Unknown actions are ignored. All the work is synchronous, so an already completed
            // task is returned.
            return Task.CompletedTask;
        }

        /// <summary>
        /// Nulls every handler, so the view no longer holds references to its subscribers.
        /// </summary>
        public void Cleanup()
        {
            Resize = null;
            Validation = null;
            TouchStart = null;
            TouchEnd = null;
            Submitted = null;
        }
    }
}
