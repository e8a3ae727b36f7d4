using System;
using System.Threading.Tasks;
using Xamarin.Forms;

[assembly: ExportRenderer(typeof(SharedCore.CustomControls.StripeFormView), typeof(CustomControls.Android.StripeFormViewRenderer))]

namespace SharedCore.CustomControls
{
    /// <summary>
    /// The card form page (Stripe or Clover) shown by StripeFormViewRenderer. Its bridge hands the
    /// page's events here: getToken with the card token JSON, showError / removeError with the
    /// field error.
    /// </summary>
    public class StripeFormView : WebView
    {
        public Func<string, Task> GetToken;
        public Action<string> ShowError;
        public Action<string> RemoveError;

        public async Task InvokeAction(string data, string action)
        {
            switch (action)
            {
                case "getToken":
                    if (GetToken != null) await GetToken(data);
                    break;
                case "showError":
                    ShowError?.Invoke(data);
                    break;
                case "removeError":
                    RemoveError?.Invoke(data);
                    break;
            }
        }

        public void Cleanup()
        {
            GetToken = null;
            ShowError = null;
            RemoveError = null;
        }
    }
}
