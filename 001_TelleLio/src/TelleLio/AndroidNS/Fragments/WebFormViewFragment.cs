using System.Runtime.CompilerServices;
using Android.OS;
using Android.Views;
using Android.Widget;
using SharedCore.CustomControls;
using Xamarin.Forms.Platform.Android;

namespace TelleLio.AndroidNS.fragments
{
    /// <summary>
    /// A quote form (FormValidationItem.FormUrl) filled in place on the review page: the external
    /// form page (FormExtPageCS) in this fragment. The page's validation and submission reach the
    /// handlers given to NewInstance, its height the handler set on the frame that holds this
    /// fragment (SetItemFormHeightChangeHandler).
    /// </summary>
    public class WebFormViewFragment : Android.Support.V4.App.Fragment
    {
        public const string TAG_NAME = "WebFormViewFragment";

        public delegate void WebFormViewValidationResultHandler(bool isValid);
        public delegate void WebFormViewValidationCallbackHandler();

        FormValidationItem mItem;
        WebFormViewValidationResultHandler mOnSubmitted;
        WebFormViewValidationResultHandler mOnValidation;
        WebFormViewValidationCallbackHandler mOnSubmitAndContinue;
        bool mSubmitOnly;

        /// <summary>
        /// On submission pOnSubmitted gets whether the form was valid; unless pSubmitOnly, the
        /// booking then goes on through pOnSubmitAndContinue.
        /// </summary>
        public static WebFormViewFragment NewInstance(FormValidationItem pItem, WebFormViewValidationResultHandler pOnSubmitted,
            WebFormViewValidationResultHandler pOnValidation, WebFormViewValidationCallbackHandler pOnSubmitAndContinue, bool pSubmitOnly)
        {
            return new WebFormViewFragment
            {
                mItem = pItem,
                mOnSubmitted = pOnSubmitted,
                mOnValidation = pOnValidation,
                mOnSubmitAndContinue = pOnSubmitAndContinue,
                mSubmitOnly = pSubmitOnly
            };
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var frame = new FrameLayout(Activity) { Id = View.GenerateViewId() };

            var page = new FormExtPageCS();
            page.SetUri(mItem.FormUrl);
            page.Validation = isValid =>
            {
                mItem.IsValid = isValid;
                mOnValidation?.Invoke(isValid);
            };
            page.Submitted = () =>
            {
                mOnSubmitted?.Invoke(mItem.IsValid);
                if (!mSubmitOnly)
                {
                    mOnSubmitAndContinue?.Invoke();
                }
            };
            page.Resize = height => View.ReportFormHeight(height);

            ChildFragmentManager.BeginTransaction().Add(frame.Id, page.CreateSupportFragment(Activity)).Commit();
            return frame;
        }
    }

    public static class WebFormViewExtensions
    {
        static readonly ConditionalWeakTable<FrameLayout, System.Action<int>> HeightHandlers = new ConditionalWeakTable<FrameLayout, System.Action<int>>();

        /// <summary>The handler gets the height a web form inside this frame reports.</summary>
        public static void SetItemFormHeightChangeHandler(this FrameLayout pFrame, System.Action<int> pHandler)
        {
            HeightHandlers.AddOrUpdate(pFrame, pHandler);
        }

        /// <summary>Hands a form's height to the handler of the nearest frame around the view that has one.</summary>
        internal static void ReportFormHeight(this View pView, int pHeight)
        {
            for (var view = pView; view != null; view = view.Parent as View)
            {
                if (view is FrameLayout frame && HeightHandlers.TryGetValue(frame, out var handler))
                {
                    handler(pHeight);
                    return;
                }
            }
        }
    }
}
