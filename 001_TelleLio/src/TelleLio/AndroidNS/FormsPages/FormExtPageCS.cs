using System;
using Xamarin.Forms;

namespace SharedCore.CustomControls
{
    /// <summary>
    /// Page holding one external form (FormExtView). The caller sets the handlers after creating
    /// the page; the view's events reach whatever handler is set at the time.
    /// </summary>
    public class FormExtPageCS : ContentPage
    {
        public FormExtView mFormView;

        public Action<int> Resize;
        public Action<bool> Validation;
        public Action TouchStart;
        public Action TouchEnd;
        public Action Submitted;

        public FormExtPageCS()
        {
            mFormView = new FormExtView
            {
                Resize = height => Resize?.Invoke(height),
                Validation = isValid => Validation?.Invoke(isValid),
                TouchStart = () => TouchStart?.Invoke(),
                TouchEnd = () => TouchEnd?.Invoke(),
                Submitted = () => Submitted?.Invoke()
            };
            Content = mFormView;
        }

        public void SetUri(string pUri)
        {
            mFormView.Uri = pUri;
        }
    }
}
